/*
 * Runs the overview Japan map: it turns a tap on a district collider into blinking prefectures and
 * a selected prefecture, fades all its sprites in and out, and forwards scaling and atlas calls.
 * SetPref shows owned prefectures on the SpecialityJapanMap and enables only the district
 * colliders that have one. OnClickDistrict then blinks a district only if one of its prefectures
 * is shown, stores the blinking list and representative prefecture, and tells the collect window.
 * EndBlink later stops that blinking using the stored list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialityMap : MonoBehaviour 
{
	public SpecialityJapanMap	m_JapanMap;
	public SpecialityCollectWindow m_CollectWindow;

	public SpecialityMapScalar	m_Scalar;
	public Collider[]			m_Collider;

	private const float DISP_TIME = 0.0f;
	private const float FADE_TIME_IN = 0.75f;
	private const float FADE_TIME_OUT = 0.5f;

	/// <summary>
	/// Representative prefecture of the last district tapped; read through GetSelectPrefID and not
	/// cleared by EndBlink.
	/// </summary>
	private PrefParam.eID m_SelectPrefID = PrefParam.eID.eInvalid;

	/// <summary>
	/// Prefectures currently blinking, or null when none.
	/// </summary>
	private List<PrefParam.eID> m_BlinkPrefList = null;

	public PrefParam.eID GetSelectPrefID()
	{
		return m_SelectPrefID;
	}

	//-----------------------------------------
	// 日本地図を設定
	// map			= 日本地図のゲームオブジェクト
	//-----------------------------------------
	public void SetMap(GameObject map)
	{
		m_JapanMap = map.GetComponent<SpecialityJapanMap>();
		m_JapanMap.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_JapanMap.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	//-----------------------------------------
	// 地方を押した
	//-----------------------------------------
	public void OnClickDistrict(GameObject go)
	{
		// タッチされた地方にある県をすべて取得
		List<PrefParam.eID> prefList = null;

		// ブロックへとべる都道府県
		PrefParam.eID blockActivePref = PrefParam.eID.eInvalid;

		// Each collider's object name picks the district's prefectures and one prefecture to jump
		// to; Kyusyu and Okinawa both use e_KyusyuOkinawa and differ only in the flag passed. An
		// unknown name leaves both values unset, so nothing happens.
		switch (go.name)
		{
		case "Hokkaido":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_Hokkaido, false);
			blockActivePref = PrefParam.eID.ePref_Hokkaido;
			break;

		case "Tohoku":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_Tohoku, false);
			blockActivePref = PrefParam.eID.ePref_Akita;
			break;

		case "KantoKoushin":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_KantoKoshinnetsu, false);
			blockActivePref = PrefParam.eID.ePref_Tokyo;
			break;

		case "Hokuriku":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_Hokuriku, false);
			blockActivePref = PrefParam.eID.ePref_Ishikawa;
			break;

		case "Tokai":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_Tokai, false);
			blockActivePref = PrefParam.eID.ePref_Aichi;
			break;

		case "Kansai":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_Kansai, false);
			blockActivePref = PrefParam.eID.ePref_Kyoto;
			break;

		case "Chugoku":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_Chugoku, false);
			blockActivePref = PrefParam.eID.ePref_Shimane;
			break;

		case "Shikoku":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_Shikoku, false);
			blockActivePref = PrefParam.eID.ePref_Tokushima;
			break;

		case "Kyusyu":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_KyusyuOkinawa, false);
			blockActivePref = PrefParam.eID.ePref_Kumamoto;
			break;
		
		case "Okinawa":
			prefList = PrefParam.GetDistrictPref (AreaParam.eDistrict.e_KyusyuOkinawa, true);
			blockActivePref = PrefParam.eID.ePref_Okinawa;
			break;
		}


		// 必要な要素が揃っていれば
		if (prefList != null && blockActivePref != PrefParam.eID.eInvalid)
		{
			// A district with no shown prefecture is ignored: no blink and no change of selection.
			if (m_JapanMap.IsActivePref (prefList))
			{
				foreach (PrefParam.eID p in prefList)
				{
					m_JapanMap.PlayBlink(p);
				}
				m_BlinkPrefList = prefList;

				// The window reads this selection later, and EndBlink uses it together with the
				// blinking list to stop every prefecture of the district, plus Kagoshima's second
				// sprite when that prefecture is the one selected.
				m_SelectPrefID = blockActivePref;
				m_CollectWindow.SetBlink ();
				m_CollectWindow.SetScaleScroll ();
			}
			
		}
	}

	//-----------------------------------------
	// 表示を初期化
	//-----------------------------------------
	public void Init()
	{
		// Zero duration sets every sprite to opaque at once.
		TweenAlphaAll(gameObject, 0.0f, 1.0f);
	}
	//-----------------------------------------
	// 表示する
	//-----------------------------------------
	public void FadeIn()
	{
		TweenAlphaAll(gameObject, FADE_TIME_IN, 1.0f);
	}

	//-----------------------------------------
	// 非表示にする
	//-----------------------------------------
	public void FadeOut()
	{
		TweenAlphaAll(gameObject, FADE_TIME_OUT, 0.0f);
	}

	//-----------------------------------------
	// すべてのスプライトのアルファを強制で設定する
	// gameObject	= ゲームオブジェクト
	// fAlpha		= アルファ値
	//-----------------------------------------
	protected TweenAlpha TweenAlphaAll(GameObject _goObj, float _fTime, float _fAlpha)
	{
		TweenAlpha tweenAlpha = null;

		// Returns the last tween begun, or null when the object has no sprites.
		UISprite[] goSprites = _goObj.GetComponentsInChildren<UISprite>();

		foreach (UISprite goSprite in goSprites)
		{
			tweenAlpha = TweenAlpha.Begin(goSprite.gameObject, _fTime, _fAlpha);
		}

		return tweenAlpha;
	}

   	public void Reset()
	{
		m_JapanMap.Reset ();
	}
	public void SetPref(List<AreaParam.ePref> prefList)
	{
		m_JapanMap.SetPref (prefList);
		enableDistrictCollider (prefList);
	}

    public void ScaleBegin(Vector3 position)
	{
        m_Scalar.Begin(position);
	}

    public void ScaleReset()
	{
        m_Scalar.Reset();
	}

	public void EndBlink()
	{
		if (m_BlinkPrefList != null)
		{
			foreach (PrefParam.eID p in m_BlinkPrefList)
			{
				// The selected prefecture is skipped here and ended once after the loop, whether
				// or not a list was stored.
				if (p != GetSelectPrefID ())
				{
					m_JapanMap.EndBlink (p);
				}
			}
			m_BlinkPrefList = null;
		}
		m_JapanMap.EndBlink (GetSelectPrefID ());
	}

	public void SetMapAtlas(UIAtlas atlas)
	{
		m_JapanMap.SetMapAtlas(atlas);
	}

	//-----------------------------------------
	// 取得できた都道府県から取得できる地方に当たり判定をつける
	// prefList		= 取得できた都道府県リスト
	//-----------------------------------------
	private void enableDistrictCollider(List<AreaParam.ePref> prefList)
	{
		List<AreaParam.eDistrict> districtList = new List<AreaParam.eDistrict>();

		// Okinawa is tracked apart from the district list because it has its own collider, the
		// last one.
		bool isExitOkinawa = false;

		foreach (AreaParam.ePref pref in prefList)
		{
			if (pref == AreaParam.ePref.e_Okinawa)
			{
				// 沖縄が入っている
				isExitOkinawa = true;
				// Skipping Okinawa keeps it from enabling the Kyusyu-Okinawa district collider by
				// itself; a list holding only e_Okinawa enables just the last collider.
				continue;
			}

			PrefParam.Element param = PrefParam.Get((PrefParam.eID)pref);

			if (districtList.Contains(param.m_District) == false)
			{
				districtList.Add(param.m_District);
			}
		}
		
		for (int i = 0; i < m_Collider.Length; ++i)
		{
			// 沖縄
			if (i == m_Collider.Length - 1)
			{
				m_Collider[i].enabled = isExitOkinawa;
			}
			else
			{
				// Collider index i stands for the district whose integer value is i, so collider
				// order must follow AreaParam.eDistrict.
				m_Collider[i].enabled = districtList.Contains((AreaParam.eDistrict)i);
			}
		}
	}

	//-----------------------------------------
	// リストに地方にある県が含まれていない時はfalseを返す
	// prefList		= 取得できた都道府県リスト
    // district		= 地方を構成する都道府県
    // return		= 地方を構成するIDを含むならtrue,含まないならfalse
	//-----------------------------------------
	private bool checkDistrict(List<AreaParam.ePref> prefList, List<AreaParam.ePref> district)
	{
		return false;
	}
}
