// NGUI stand-in: BetterList<T>, NGUI's growable list with its items open as buffer[0..size).
using System.Collections.Generic;

/// <summary>
/// Grows from 8 slots by doubling; NGUI's BetterList allocates at least 32.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i)
			yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			System.Array.Resize(ref buffer, buffer == null ? 8 : buffer.Length * 2);
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		for (int i = 0; i < size; ++i)
		{
			if (EqualityComparer<T>.Default.Equals(buffer[i], item))
			{
				--size;
				System.Array.Copy(buffer, i + 1, buffer, i, size - i);
				buffer[size] = default(T);
				return true;
			}
		}
		return false;
	}

	public void Clear()
	{
		if (buffer != null)
			System.Array.Clear(buffer, 0, size);
		size = 0;
	}
}
