/*
 * Lights a square ring of grid cells showing the area added when a grid grows from one size to
 * another. Setup caches the child sprites once and hides them, SetSize places and turns on the
 * sprites for the ring, and Disp and Hide show or clear it.
 */
using UnityEngine;

// 点滅用マス目クラス
public class CastleGridFlicker : MonoBehaviour
{
	private UISprite[] m_SpriteArray;
	private Vector2 m_Offset;

	// 初期化
	public void Setup(float width)
	{
		// Only the first call does anything, so a later call with another width is ignored.
		if (m_SpriteArray != null)
		{
			return;
		}

		// SpriteをGetする
		m_SpriteArray = GetComponentsInChildren<UISprite>();
		
		// スプライトを幅にあわせて初期化
		Vector3 scale = Vector3.one * width;
		foreach (UISprite sprite in m_SpriteArray)
		{
			sprite.cachedTransform.localScale = scale;
			sprite.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);

		// スプライト調整オフセット
		m_Offset = new Vector3(-width * 0.0515625f, -width * 0.009375f);
    }

	// 点滅パターンの作成
	public void SetSize(int currentSize, int nextSize)
	{
		GridManager gridManager = CastleMainManager.Instance.GetGridManager();

		// Both sizes are centred in a 30-cell span. Example: currentSize 20 and nextSize 24 give
		// lastsp 4, lastfp 25, nextsp 2, nextfp 27, so rows 4 to 5 light columns 4 to 26, rows 26
		// to 27 light columns 4 to 27, and each cell is mirrored across the diagonal.
		int p = 30 - currentSize;
		int lastsp = p / 2;
		int lastfp = 30 - lastsp;
		lastsp -= 1;
		int q = 30 - nextSize;
		int nextsp = q / 2;
		int nextfp = 30 - nextsp;
		nextsp -= 1;
		int idx = 0;

		// 上線と左線
		for (int i=nextsp+2; i<lastsp+2; i++)
		{
			for (int j=nextsp+2; j<nextfp; j++)
			{
				//  点灯するマス
				m_SpriteArray[idx].cachedTransform.localPosition = (gridManager.GridPosToBGPos(new Vector2(i, j)) + m_Offset);
				m_SpriteArray[idx].cachedGameObject.SetActive(true);
				++idx;

				// 対称形にマスを追加 (左上1マスが被っていたときだけ除外)
				if (i != j)
				{
					m_SpriteArray[idx].cachedTransform.localPosition = (gridManager.GridPosToBGPos(new Vector2(j, i)) + m_Offset);
					m_SpriteArray[idx].cachedGameObject.SetActive(true);
					++idx;
				}
			}
		}

		// 下線と右線
		for (int i=lastfp+1; i<nextfp+1; i++)
		{
			for (int j=nextsp+2; j<nextfp+1; j++)
			{
				//  点灯するマス
				m_SpriteArray[idx].cachedTransform.localPosition = (gridManager.GridPosToBGPos(new Vector2(i, j)) + m_Offset);
				m_SpriteArray[idx].cachedGameObject.SetActive(true);
				++idx;

				// 対称形にマスを追加 (左上1マスが被っていたときだけ除外)
				if (i != j)
				{
					m_SpriteArray[idx].cachedTransform.localPosition = (gridManager.GridPosToBGPos(new Vector2(j, i)) + m_Offset);
					m_SpriteArray[idx].cachedGameObject.SetActive(true);
					++idx;
				}
			}
		}
	}

	// 表示
	public void Disp()
	{
		gameObject.SetActive(true);
	}

	// 非表示
	public void Hide()
	{
		foreach (UISprite sprite in m_SpriteArray)
		{
			sprite.cachedGameObject.SetActive(false);
		}

		gameObject.SetActive(false);
	}

}
