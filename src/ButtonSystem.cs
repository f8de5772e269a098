/*
 * Forwards clicks to CommonInput and, timing in Update, reports one long press when a press lasts
 * a second on the object last set by ButtonSystemPush.
 */
using UnityEngine;

public class ButtonSystem : MonoBehaviour
{
	// ボタン長押し間隔
	private const float interval = 1.0f;
	// ボタン
	private GameObject mObject = null;
	// 長押し
	private bool mIsPressed = false;
	// 押下時間
	private float mTotalTime = 0.0f;

	// ボタン処理
	public void ButtonSystemClickOn(GameObject obj)
	{
		CommonInput.Instance.ButtonOn(obj);
	}
	public void ButtonSystemPush(GameObject obj)
	{
		mObject = obj;
	}

	// 長押し処理
	// isPressed - 押されているか
	void OnPress(bool isPressed)
	{
		// Press and release both restart timing; a release before one second stops Update from
		// reporting.
		mTotalTime = 0.0f;
		mIsPressed = isPressed;
	}

	void Update()
	{
		// 押されている間
		if(mIsPressed && mObject != null)
		{
			mTotalTime += Time.deltaTime;
			// 一定時間を超えたら
			if(mTotalTime >= interval)
			{
				CommonInput.Instance.ButtonPushLong(mObject);
				// 処理終了
				mIsPressed = false;
			}
		}
	}
}
