using UnityEngine;

/// <summary>
/// 時間取得: the game's frame clock. Animation lengths and delays are given in frames of
/// FRAME_RATE per second and turned into seconds here.
/// </summary>
public sealed class Frame
{
	public const float FRAME_RATE = 30.0f;	// 1秒あたりのフレーム数

	static Frame m_Instance = null;
	public static Frame Instance { get { return m_Instance; } }

	public static void Create()
	{
		if( m_Instance == null ) {
			m_Instance = new Frame();
		}
	}

	private Frame()
	{
	}

	// フレーム数を秒に変換
	public float FrameToSecond( float frame )
	{
		return frame / FRAME_RATE;
	}
}
