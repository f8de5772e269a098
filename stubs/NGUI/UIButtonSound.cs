// NGUI stand-in: UIButtonSound, plays its clip when its trigger happens (through an AudioSource on the main
// camera's object; the engine stand-in makes no sound).
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;

	void OnHover(bool isOver)
	{
		if (enabled && (isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut))
			Play();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease))
			Play();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Play();
	}

	void Play()
	{
		Camera cam = Camera.main;
		if (audioClip == null || cam == null)
			return;
		AudioSource source = cam.GetComponent<AudioSource>();
		if (source == null)
			source = cam.gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(audioClip, volume);
	}
}
