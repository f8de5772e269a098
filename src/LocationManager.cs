/*
 * Runs GPS check-in as a state machine that moves one step on each UpdateMain call. Disp or
 * DebugDisp starts it, and the state then passes through waits and windows until it returns to
 * eEnd. The server callback stores the reply in m_Checkin and at once writes the area,
 * specialities and money into the save data. The money, speciality, building and reward windows
 * that follow therefore only show what has already been applied. Each info window is opened only
 * after the one before it reports closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 位置情報登録（GPSチェックイン）の流れ
/// Disp reads the device position and shows the confirm window; OK checks in at the server, then
/// the money, the speciality items, the buildings opened, the reward and the tweet confirm are shown
/// in turn, and the state ends at eEnd, which the castle main polls. DebugDisp checks in at the
/// registered position of an area (with bAppOnly the area is only recorded here, not sent).
/// </summary>
public class LocationManager : MonoBehaviour
{
	public enum eState
	{
		eWaitLocation,		// 位置取得待ち
		eConfirm,			// 登録確認
		eWaitCheckin,		// 通信待ち
		eMoney,				// 獲得両
		eSPItem,			// 特産物
		eBuilding,			// 建物開放
		eRewardConfirm,		// 報酬受け取り
		eTweetConfirm,		// つぶやき確認
		eError,			// エラー表示
		eEnd,
	}

	public LocationInfoWindow			m_InfoWindow;
	public CastleCharaWindowController	m_CharaWindow;

	/// <summary>
	/// Starts at eEnd, so UpdateMain does nothing until Disp or DebugDisp is called.
	/// </summary>
	private eState m_State = eState.eEnd;
	private float m_Latitude;
	private float m_Longitude;
	/// <summary>
	/// Null from the moment OK is pressed until CallbackCheckin stores the reply. The eWaitCheckin
	/// state waits on this becoming non-null.
	/// </summary>
	private RDHLocationCheckin m_Checkin;
	/// <summary>
	/// Position in m_Checkin.specialityIds of the speciality being shown. NextSPItem reads it to
	/// pick the next one.
	/// </summary>
	private int m_SPItemIndex;

	public eState GetState() {
		return m_State;
	}

	public void Disp() {
		Input.location.Start();
		m_State = eState.eWaitLocation;
	}

	public void DebugDisp( AreaParam.eID id, bool bAppOnly ) {
		AreaGPSParam.Element gps = AreaGPSParam.Get( (int)id );
		// An area with no registered position is recorded locally the same way as bAppOnly. In
		// that path the device clock is the transition time, not the server time.
		if( bAppOnly || gps == null ) {
			LocationSaveManager location = UserDataManager.Instance.GetLocationManager();
			location.AddAreaID( (int)id );
			location.SetLastAreaID( id );
			location.SetTransTime( DateTime.Now );
			m_State = eState.eEnd;
			return;
		}
		m_Latitude = gps.m_Latitude;
		m_Longitude = gps.m_Longitude;
		OpenConfirm();
	}

	public void UpdateMain() {
		switch( m_State )
		{
		case eState.eWaitLocation:
			// Any other status, such as still initializing, leaves the state unchanged and is
			// polled again on the next call.
			if( Input.location.status == LocationServiceStatus.Running ) {
				m_Latitude = Input.location.lastData.latitude;
				m_Longitude = Input.location.lastData.longitude;
				// The location service is stopped as soon as one position has been read.
				Input.location.Stop();
				OpenConfirm();
			}
			else if( Input.location.status == LocationServiceStatus.Failed || Input.location.isEnabledByUser == false ) {
				Input.location.Stop();
				ErrorWindow.Instance.SetText( "位置情報が取得できませんでした。" );
				ErrorWindow.Instance.Open();
				m_State = eState.eError;
			}
			break;
		case eState.eError:
			if( ErrorWindow.Instance.IsPushButton() ) {
				ErrorWindow.Instance.Close();
			}
			if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				m_State = eState.eEnd;
			}
			break;
		case eState.eConfirm:
			switch( m_InfoWindow.GetAnswor() )
			{
			case LocationInfoWindow.eAnsworState.eOK:
				m_InfoWindow.Close();
				// Cleared so that a reply left over from an earlier check-in cannot pass the
				// eWaitCheckin test.
				m_Checkin = null;
				LoadingIndicater.Instance.Activate( true );
				GameServer.Location.Checkin( CallbackCheckin, m_Latitude, m_Longitude, GameServer.eRetry.DialogCancel );
				m_State = eState.eWaitCheckin;
				break;
			case LocationInfoWindow.eAnsworState.eClose:
				m_InfoWindow.Close();
				m_State = eState.eEnd;
				break;
			}
			break;
		// 次の窓は前の窓が閉じきってから開く（Open は閉じた窓にしか効かない）
		case eState.eWaitCheckin:
			// Waits for both the reply and the closing of the confirm window. On a failed reply
			// the callback sets eEnd itself, so this state is left without showing anything.
			if( m_Checkin != null && m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				m_InfoWindow.SetDispState( LocationInfoWindow.eDispState.eMoney );
				m_InfoWindow.m_LabelMoney.text = m_Checkin.zeni.ToString();
				m_InfoWindow.m_LabelGachaP.text = m_Checkin.gainedFriendPoint.ToString();
				m_InfoWindow.Open();
				m_State = eState.eMoney;
			}
			break;
		case eState.eMoney:
			// Only eClose closes the money window, whereas eSPItem below closes on any answer
			// other than eNone.
			if( m_InfoWindow.GetAnswor() == LocationInfoWindow.eAnsworState.eClose ) {
				m_InfoWindow.Close();
			}
			if( m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				// Example: with specialityIds {a, b}, the index goes to 0 (shows a), then 1 (shows
				// b), then 2. Index 2 is past the end, so NextSPItem moves on to the buildings or
				// the reward.
				m_SPItemIndex = 0;
				NextSPItem();
			}
			break;
		case eState.eSPItem:
			if( m_InfoWindow.GetAnswor() != LocationInfoWindow.eAnsworState.eNone ) {
				m_InfoWindow.Close();
			}
			if( m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				m_SPItemIndex++;
				NextSPItem();
			}
			break;
		case eState.eBuilding:
			m_CharaWindow.UpdateMain();
			if( m_CharaWindow.GetAnswer() == CastleCharaWindowController.eAnswer.eClose ) {
				OpenReward();
			}
			break;
		case eState.eRewardConfirm:
			m_CharaWindow.UpdateMain();
			if( m_CharaWindow.GetAnswer() == CastleCharaWindowController.eAnswer.eGetReward ) {
				m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eLocationTweetConfirm );
				m_State = eState.eTweetConfirm;
			}
			break;
		case eState.eTweetConfirm:
			m_CharaWindow.UpdateMain();
			CastleCharaWindowController.eAnswer answer = m_CharaWindow.GetAnswer();
			// Either of these two answers ends the flow. Any other answer keeps the window in this
			// state.
			if( answer == CastleCharaWindowController.eAnswer.eTweet || answer == CastleCharaWindowController.eAnswer.eCancelTweet ) {
				m_CharaWindow.Hide();
				m_State = eState.eEnd;
			}
			break;
		}
	}

	private void OpenConfirm() {
		LocationSaveManager location = UserDataManager.Instance.GetLocationManager();
		AreaParam.Element lastArea = AreaParam.Get( location.GetLastAreaID() );
		m_InfoWindow.SetDispState( LocationInfoWindow.eDispState.eLocation );
		m_InfoWindow.m_LabelLastLocation.text = ( lastArea != null ) ? lastArea.m_Name : "";
		m_InfoWindow.m_LabelCurrentLocation.text = "";
		m_InfoWindow.Open();
		m_State = eState.eConfirm;
	}

	private void CallbackCheckin( RDHBase rd ) {
		LoadingIndicater.Instance.Deactivate();
		// Stored before the result check so that eWaitCheckin can see a reply has arrived. A
		// failed reply changes nothing in the save data.
		m_Checkin = (RDHLocationCheckin)rd;
		if( m_Checkin.IsErrorHappened() || m_Checkin.GetResult() != GameServer.eResult.SUCCESS ) {
			m_State = eState.eEnd;
			return;
		}

		// 登録した地域と獲得物を反映
		LocationSaveManager location = UserDataManager.Instance.GetLocationManager();
		location.AddAreaID( m_Checkin.areaId );
		location.SetLastAreaID( (AreaParam.eID)m_Checkin.areaId );
		location.SetTransTime( m_Checkin.m_param.serverTime );
		if( m_Checkin.specialityIds != null ) {
			foreach( int id in m_Checkin.specialityIds ) {
				location.AddSpecialityID( (SpecialityParam.eID)id );
			}
		}
		// The money is added locally here, using the same value the money window later shows.
		UserDataManager.Instance.GetPlayerDataManager().zeni += m_Checkin.zeni;
	}

	private void NextSPItem() {
		int[] idArray = m_Checkin.specialityIds;
		if( idArray != null && m_SPItemIndex < idArray.Length ) {
			SpecialityParam.Element sp = SpecialityParam.Get( (SpecialityParam.eID)idArray[m_SPItemIndex] );
			m_InfoWindow.SetDispState( LocationInfoWindow.eDispState.eSPItem );
			m_InfoWindow.m_LabelName.text = ( sp != null ) ? sp.m_Name : "";
			m_InfoWindow.Open();
			m_State = eState.eSPItem;
			return;
		}

		// 開放された建物
		if( m_Checkin.buildingIds != null && m_Checkin.buildingIds.Length > 0 ) {
			List<BuildingParam.eID> idList = new List<BuildingParam.eID>();
			foreach( int id in m_Checkin.buildingIds ) {
				idList.Add( (BuildingParam.eID)id );
			}
			m_CharaWindow.SetBuildingIDList( idList );
			m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eLocationBuilding );
			m_CharaWindow.Disp();
			m_State = eState.eBuilding;
			return;
		}
		// Reached once every speciality has been shown and no building was opened.
		OpenReward();
	}

	private void OpenReward() {
		m_CharaWindow.SetLocationInfo( m_Checkin, m_Checkin.areaName );
		m_CharaWindow.SetDispState( CastleCharaWindowController.eDispState.eLocationRewardDisp );
		m_CharaWindow.Disp();
		m_State = eState.eRewardConfirm;
	}
}
