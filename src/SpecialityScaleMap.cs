/*
 * Controls the zoomed-in map: scroll bars set to a prefecture's map position, the owned-point
 * markers, the prefecture layer and the tap collider. Init hides everything at once and clears the
 * selection. FadeIn shows the scroll bars, scrolls to a prefecture and fades sprites in over 0.75
 * seconds, while FadeOut zeroes alpha directly with no tween. A tapped prefecture object is held
 * as the selection until ResetSelect.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialityScaleMap : MonoBehaviour 
{
	private enum eState
	{
		eOwn,	// 配置されている都道府県が表示される
		eAll,	// すべての都道府県が表示される
	}

	public UIScrollBar			m_ScrollBarH;
	public UIScrollBar			m_ScrollBarV;
	public SpecialityPoint		m_ScalePoint;
	public SpecialityJapanMap	m_ScaleJapanMap;
	public BoxCollider                      m_MapSetCollider;

	private const float HIDE_TIME = 0.0f;
	private const float FADE_TIME_IN = 0.75f;
	private const float FADE_TIME_OUT = 0.0f;


	/// <summary>
	/// Object last tapped on the zoomed map; null means no selection.
	/// </summary>
	private GameObject			m_PrefObj;

	//-----------------------------------------
	// 特産品の位置にスクロールバーを設定する
	// pos		= 進捗位置
	//-----------------------------------------
	public void SetScroll(Vector2 pos)
	{
		// Each bar takes one component of the position as its scroll value.
		m_ScrollBarH.scrollValue = pos.x;
		m_ScrollBarV.scrollValue = pos.y;
    }

	public void SetPoint(List<AreaParam.eID> areaList)
	{
		m_ScalePoint.SetPoint(areaList);
	}

	//-----------------------------------------
	// 配置できるオブジェクトを表示するかする。
	// bActive		= true にすると配置できるオブジェクトを表示する
	//              = false にすると表示しない
	// prefList		= 下の日本地図に表示する都道府県の排列(Null可)
	//-----------------------------------------
	public void SetActivePoint( bool bActive, List<AreaParam.ePref> prefList = null )
	{
		m_ScalePoint.SetActivePoint( bActive );
		// Hiding the points also hides every prefecture chip, while showing them with a null list
		// leaves the chips as they were.
		if( bActive == false )
		{
			m_ScaleJapanMap.Reset();
		}
		else
		{
			if( prefList != null )
			{
				m_ScaleJapanMap.SetPref(prefList);
			}
			
		}
	}

	public void SetPref(List<AreaParam.ePref> prefList)
	{
		m_ScaleJapanMap.SetPref(prefList);
    }

	//-----------------------------------------
	// 表示を初期化
	//-----------------------------------------
	public void Init()
	{
		TweenAlphaAll(gameObject, HIDE_TIME, 0.0f);

		m_ScrollBarH.gameObject.SetActive(false);
		m_ScrollBarV.gameObject.SetActive(false);
		
        m_MapSetCollider.enabled = false;
		ResetSelect();

		SetActivePoint( false );
	}

	//-----------------------------------------
	// スクロールバーの位置を県の位置に合わせる
	// prefID		= 県ID
	//-----------------------------------------
	public void SetScroll(PrefParam.eID prefID)
	{
		PrefParam.Element elem = PrefParam.Get(prefID);
		SetScroll(elem.m_MapPos);
	}

	//-----------------------------------------
	// ポイントと都道府県を表示する
	// prefID		= ズームする県のID(スクロールバーの位置合わせ用)
	//-----------------------------------------
	public void FadeIn(PrefParam.eID prefID)
	{
		m_ScrollBarH.gameObject.SetActive(true);
		m_ScrollBarV.gameObject.SetActive(true);

		// Same lookup as SetScroll(prefID), done before the sprites start fading in.
		PrefParam.Element elem = PrefParam.Get(prefID);
		SetScroll(elem.m_MapPos);

		TweenAlphaAll(gameObject, FADE_TIME_IN, 1.0f);

        m_MapSetCollider.enabled = true;
	}

	//-----------------------------------------
	// ポイントと都道府県を非表示にする
	//-----------------------------------------
	public void FadeOut()
	{
		UISprite[] goSprites = gameObject.GetComponentsInChildren<UISprite>();

		foreach (UISprite goSprite in goSprites)
		{
			// Alpha is set directly rather than tweened, unlike FadeIn.
			goSprite.alpha = 0.0f;
		}

		m_ScrollBarH.gameObject.SetActive(false);
		m_ScrollBarV.gameObject.SetActive(false);

        m_MapSetCollider.enabled = false;
	}

	//-----------------------------------------
	// すべてのスプライトのアルファを強制で設定する
	// gameObject	= ゲームオブジェクト
	// fAlpha		= アルファ値
	//-----------------------------------------
	protected TweenAlpha TweenAlphaAll(GameObject _goObj, float _fTime, float _fAlpha)
	{
		TweenAlpha tweenAlpha = null;

		UISprite[] goSprites = _goObj.GetComponentsInChildren<UISprite>();

		foreach (UISprite goSprite in goSprites)
		{
			tweenAlpha = TweenAlpha.Begin(goSprite.gameObject, _fTime, _fAlpha);
		}

		// Returns the last tween begun, or null when there are no sprites.
		return tweenAlpha;
	}

    public void OnClickScalePref(GameObject go)
    {
        m_PrefObj = go;
    }

	public void ResetSelect()
	{
		m_PrefObj = null;
	}

	public bool IsSelected()
	{
		return m_PrefObj != null;
	}

	public void EnableCollider()
	{
		// GetComponentsInChildren covers this object and its active children.
		Collider[] colliders = GetComponentsInChildren<Collider>();

		foreach (var col in colliders)
		{
			col.enabled = true;
		}
	}

	public void DisableCollider()
	{
		Collider[] colliders = GetComponentsInChildren<Collider>();

		foreach (var col in colliders)
		{
			col.enabled = false;
		}
	}

	public void SetMapAtlas(UIAtlas atlas)
	{
		m_ScaleJapanMap.SetMapAtlas(atlas);
	}

}
