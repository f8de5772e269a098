using System;
using UnityEngine;

/// <summary>
/// Detail page of the expedition table (SearchTableManager.m_Detail): the selected expedition's
/// name and text, the time left when it is time-limited, and the buttons that fit its state
/// (sortie when idle; cancel and shorten while it is out). Their presses go to the manager
/// (OnClickEntryButton, OnClickCancelButton, OnClickForceClearButton). UpdateData(null) shows
/// the page with nothing selected.
/// </summary>
public class SearchTableDetailController : MonoBehaviour
{
	public UILabel		m_LabelTitle;
	public UILabel		m_LabelInfo;
	public UILabel		m_LabelTimeLimit;
	public GameObject	m_ButtonEntry;			// 出撃
	public GameObject	m_ButtonCancel;			// 中止
	public GameObject	m_ButtonForceClear;		// 短縮

	public void UpdateData( SearchData data )
	{
		SearchParam.Element elem = ( data != null ) ? SearchParam.Get( data.eID ) : null;
		if( elem == null )
		{
			m_LabelTitle.text = GameMessage.Get( GameMessage.eID.SearchText_Detail_Title_Invalid );
			m_LabelInfo.text = string.Empty;
			m_ButtonEntry.SetActive( false );
			m_ButtonCancel.SetActive( false );
			m_ButtonForceClear.SetActive( false );
			UpdateTimeLimitText( null );
			return;
		}

		m_LabelTitle.text = elem.m_Name;
		m_LabelInfo.text = elem.m_InfoText;

		bool searching = data.IsSearchNoReturn();
		m_ButtonEntry.SetActive( data.eState == SearchData.State.None );
		m_ButtonCancel.SetActive( searching );
		m_ButtonForceClear.SetActive( searching );

		UpdateTimeLimitText( data );
	}

	/// <summary>Called every frame by the manager: the time left of a time-limited expedition.</summary>
	public void UpdateTimeLimitText( SearchData data )
	{
		if( data == null )
		{
			m_LabelTimeLimit.text = string.Empty;
			return;
		}

		DateTime date;
		if( !UserDataManager.Instance.GetSearchManager().GetTimeLimit( data.eID, out date ) )
		{
			m_LabelTimeLimit.text = GameMessage.Get( GameMessage.eID.SearchText_Detail_TimeLimit_None );
			return;
		}

		TimeSpan rest = date - LocalClock.GetNowTime();
		if( rest <= TimeSpan.Zero )
		{
			m_LabelTimeLimit.text = GameMessage.Get( GameMessage.eID.SearchText_Detail_TimeLimit_End );
			return;
		}

		string str;
		if( rest.Days > 0 )
		{
			str = rest.Days.ToString() + clsCommonDefine.STRING_DAY + rest.Hours.ToString( "D2" ) + clsCommonDefine.STRING_HOUR;
		}
		else if( rest.Hours > 0 )
		{
			str = rest.Hours.ToString() + clsCommonDefine.STRING_HOUR + rest.Minutes.ToString( "D2" ) + clsCommonDefine.STRING_MIN;
		}
		else
		{
			str = rest.Minutes.ToString() + clsCommonDefine.STRING_MIN + rest.Seconds.ToString( "D2" ) + clsCommonDefine.STRING_SEC;
		}
		m_LabelTimeLimit.text = GameMessage.Get( GameMessage.eID.SearchText_Detail_TimeLimit_rest ) + str;
	}
}
