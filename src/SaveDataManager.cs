using UnityEngine;

/// <summary>
/// Subclasses turn their state into JSON and back. Passing false for save allows an export that
/// differs from the saved form.
/// </summary>
public abstract class SaveDataManager
{
	/// <summary>
	/// データのJson文字列を出力
	/// </summary>
	public abstract string ExportJson(bool save = true);

	/// <summary>
	/// データをJson文字列から取り込む
	/// </summary>
	public abstract void ImportJson(string json);
}
