/*
 * Hands out its own tickets for atlases and BGM clips and loads them one at a time in Update.
 * Create calls register an asset under a ticket keyed also by file name, and asset-bundle assets
 * queue in mLoadTicket; Update advances the head of that queue through Load, Wait and End, using
 * AtlasDynamicMaker for atlases and CommonAssetBundle for audio. On a download error it shows
 * ErrorWindow, blocks touches and, once the window closes, restarts the same asset. Callers poll
 * Sync or isLoadingAsset, then read the asset with GetAtlasArray or GetAudioClip, and DestroyAsset
 * frees it only after loading has ended.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DynamicAssetMaker : MonoBehaviour {
	
	//================================================================================
	//--------------- define
	//================================================================================
	public enum eAssetType {
		Atlas = 0,
		BGM,
	}
	
	/// <summary>
	/// Ordered so that Update can use &lt;= Load to mean loading has not started yet.
	/// </summary>
	public enum eLoadState{
		Idle	= 0,
		Load,			// 非同期ロード中
		Wait,			// 非同期ロード終了。共有部分の作成待ち
		End,			// 使用可能
	}

	/// <summary>
	/// One registered asset; mAtlasTicket is AtlasDynamicMaker's own ticket and stays 0 for audio.
	/// </summary>
	class clsAssetInfo {
		public	int						mAssetVersion;
		public	eAssetType				mAssetType;
		public	eLoadState				mState;
		public	uint					mAtlasTicket;
		public	string					mFilePath	= string.Empty;
		public	string					mName		= string.Empty;
		public	AudioClip				mAudioClip	= null;
	}
	
	//------------------------------------------ neccessary to edit in the inspector
	public GameObject	m_TouchBlocker;
	
	//================================================================================
	//--------------- singleton
	//================================================================================
	static private DynamicAssetMaker mInstance = null;
	public static DynamicAssetMaker Instance { get { return mInstance; } }

	
	//--------------------------------------------------- Awake
	void Awake() {
		// The first instance to wake stays the singleton.
		if(mInstance == null){
			mInstance = this;
		}
	}//Awake

	//================================================================================
	//--------------- variable
	//================================================================================
	private uint							mTicketNum				= 10000;
	/// <summary>
	/// True while the error window for a failed load is shown; Update does nothing else until it is
	/// cleared.
	/// </summary>
	private	bool							m_bErrorDisp			= false;
	
	/// <summary>
	/// Queue of tickets still loading; only the first entry is processed in each Update.
	/// </summary>
	private	List<uint>						mLoadTicket				= new List<uint>();
	/// <summary>
	/// Maps file name to ticket for both atlases and audio, so a file name registered by either
	/// returns that ticket.
	/// </summary>
	private	Dictionary<string,uint>			mNameTicketDic			= new Dictionary<string,uint>();
	
	/// <summary>
	/// Every live ticket's info; ticket allocation skips numbers already used here.
	/// </summary>
	private	Dictionary<uint,clsAssetInfo>	mAssetDic				= new Dictionary<uint, clsAssetInfo>();
	
	/// <summary>
	/// Maps this manager's ticket to the CommonAssetBundle download handle for audio.
	/// </summary>
	private Dictionary<uint,uint> mHandleDic = new Dictionary<uint, uint>();
	
	/// <summary>
	/// Holds the clip from the most recent successful audio load.
	/// </summary>
	private	AudioClip 						mAudioClip				= null;
	
	//================================================================================
	//--------------- function
	//================================================================================	
	
	//--------------------------------------------------
	public	uint	CreateAtlas( string filePath, int version, AtlasDynamicMaker.eLoadType loadType, clsCommonDefine.eRenderOrder order, float width, float height, int padding, AtlasDynamicMaker.eShader shader ) {
		// 管理チェック
		string lName = Path.GetFileName( filePath );
		// Same file name returns the existing ticket before AtlasDynamicMaker.Create is called.
		if( mNameTicketDic.ContainsKey( lName ) ){
			// Two paths ending in the same file name share one ticket, even when their folders
			// differ.
			return mNameTicketDic[lName];
		}
		
		// create
		uint ticket = AtlasDynamicMaker.Instance.Create( filePath, version, loadType, order, width, height, padding, shader );
		
		// タグ作り
		mTicketNum ++;
		// Tickets start from 10000, so the first one issued is 10001, and any number still in use
		// is skipped.
		while( mAssetDic.ContainsKey( mTicketNum ) ){
			mTicketNum ++;
		}
		
		mNameTicketDic[lName] = mTicketNum;
		clsAssetInfo lNewAsset = new clsAssetInfo();
		lNewAsset.mAssetVersion	= version;
		lNewAsset.mAssetType	= eAssetType.Atlas;
		lNewAsset.mAtlasTicket	= ticket;
		lNewAsset.mName			= lName;
	
		// 非同期データ読み込みと同様に
		if( loadType == AtlasDynamicMaker.eLoadType.Resource || loadType == AtlasDynamicMaker.eLoadType.RSWithTXT ) {
			// Resource loads are usable at once and never enter the load queue.
			lNewAsset.mState		= eLoadState.End;
			// リソースロード情報
			lNewAsset.mFilePath	= filePath;
		} else if( loadType == AtlasDynamicMaker.eLoadType.ABundle || loadType == AtlasDynamicMaker.eLoadType.ABWithTXT ) {
			// Asset-bundle loads are queued so Update drives them; the path becomes a server URL.
			lNewAsset.mState		= eLoadState.Load;
			mLoadTicket.Add( mTicketNum );
			// AS情報
			lNewAsset.mFilePath	= ABInfo.ASSETSERVER_URL + "AssetBundles_Android/" + filePath + ".mrabi";
		}
		
		// The ticket returned is this manager's number, not the one AtlasDynamicMaker returned.
		mAssetDic[mTicketNum] = lNewAsset;
		Debug.Log( "DynamicAssetMaker CreateAtlas filePath:" + filePath + ", ticket:" + mTicketNum );
		
		// Callers use this ticket for Sync, GetAtlasArray, AtlasCopy and DestroyAsset.
		return mTicketNum;
		
	}//CreateAtlas
	
	//--------------------------------------------------
	public	uint	AtlasCopy( uint ticket, clsCommonDefine.eRenderOrder order, AtlasDynamicMaker.eShader shader ){
		// ロード完了チェック
		if( !mAssetDic.ContainsKey( ticket ) ){
			// Returns 0, a number never issued since tickets start above 10000, to signal failure.
			Debug.LogError( "Dont Search Asset" );
			return 0;
		}
		// Only a fully loaded atlas can be copied.
		if( mAssetDic[ticket].mState != eLoadState.End ){
			Debug.LogError( "Dont Load End" );
			return 0;
		}
		
		// atlas copy
		uint lRetTicket = AtlasDynamicMaker.Instance.AtlasCopy( mAssetDic[ticket].mAtlasTicket, order, shader );
		// AtlasDynamicMaker returns 0 when its copy fails, and that 0 is passed on.
		if( lRetTicket == 0 ){
			// atlas copy 失敗
			return 0;
		}
		
		// Each copy gets a fresh ticket of its own, even though it shares the source's path and
		// version.
		mTicketNum ++;
		while( mAssetDic.ContainsKey( mTicketNum ) ){
			mTicketNum ++;
		}
		
		// mName stays empty, so the copy is not registered by file name and DestroyAsset has no
		// name to remove.
		clsAssetInfo lNewAsset = new clsAssetInfo();
		lNewAsset.mFilePath		= mAssetDic[ticket].mFilePath;
		lNewAsset.mAssetVersion	= mAssetDic[ticket].mAssetVersion;
		lNewAsset.mAssetType	= mAssetDic[ticket].mAssetType;
		lNewAsset.mAtlasTicket	= lRetTicket;
		// The state comes from the source atlas's ticket, not from the copy's.
		lNewAsset.mState		= AtlasDynamicMaker.Instance.GetState( mAssetDic[ticket].mAtlasTicket );
		
		mAssetDic[mTicketNum] = lNewAsset;
		Debug.Log( "DynamicAssetMaker AtlasCopy ticket:" + mTicketNum );
		
		return mTicketNum;
		
	}//AtlasCopy

	//--------------------------------------------------
	void Update() {

		// While the error is shown, the first button press closes the window and shows the loading
		// indicator again.
		if( m_bErrorDisp ){
			if(ErrorWindow.Instance.IsPushButton()){
				ErrorWindow.Instance.Close();
				LoadingIndicater.Instance.Activate( true );
			}
			
			// Retrying starts only after the close has finished.
			if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose ){
				// A failed audio download is retried under a new handle that replaces the old one.
				if( mAssetDic[mLoadTicket[0]].mAssetType == eAssetType.BGM ) {
					mHandleDic[mLoadTicket[0]] = CommonAssetBundle.Instance.mDownLoad( mAssetDic[mLoadTicket[0]].mFilePath, mAssetDic[mLoadTicket[0]].mAssetVersion );
				} else {
					// For an atlas the retry is left to AtlasDynamicMaker, whose state for that
					// ticket is reset here.
					AtlasDynamicMaker.Instance.InitState( mAssetDic[mLoadTicket[0]].mAtlasTicket );
				}

				// Clearing the flag lets the next Update go back to polling the head of the queue.
				m_bErrorDisp = false;
				m_TouchBlocker.SetActive(false);
			}
			return;
		}
		
		// Only the oldest queued ticket is worked on; later ones wait until it leaves the queue.
		if( 0 < mLoadTicket.Count ) {
			// The head stays in the queue until its load ends, so a failing asset keeps blocking
			// those behind it.
			uint lTicket = mLoadTicket[0];
			//--------------------------------
			// ロード開始チェック
			//--------------------------------
			if( mAssetDic[lTicket].mState <= eLoadState.Load ) {
				// ASに取りに行く
				if( mAssetDic[lTicket].mAssetType == eAssetType.BGM ) {
					// Audio downloads start here; atlas loads are already running inside
					// AtlasDynamicMaker.
					mHandleDic[lTicket] = CommonAssetBundle.Instance.mDownLoad( mAssetDic[lTicket].mFilePath, mAssetDic[lTicket].mAssetVersion );
					Debug.Log( "======= BGM DownLoad Start =======" );
					// Moving to Wait makes the next Update poll for completion instead of starting
					// again.
					mAssetDic[lTicket].mState = eLoadState.Wait;
				} else {
					mAssetDic[lTicket].mState = eLoadState.Wait;
				}
				// Completion polling starts on the following frame.
				return;
			}

			// Set when the atlas or audio update reports a failed download.
			bool lErr = false;
			//--------------------------------
			// 完了待ち
			//--------------------------------
			switch( mAssetDic[lTicket].mAssetType ) {
			// Atlases take the state AtlasDynamicMaker reports and leave the queue once it is End.
			case eAssetType.Atlas:
				// A true return from UpdateMain marks an error.
				lErr = AtlasDynamicMaker.Instance.UpdateMain();
				mAssetDic[lTicket].mState = AtlasDynamicMaker.Instance.GetState( mAssetDic[lTicket].mAtlasTicket );
				if( mAssetDic[lTicket].mState == eLoadState.End ) {
					// Removal lets the next queued ticket start on the next Update.
					mLoadTicket.Remove( lTicket );
				}
				break;
			case eAssetType.BGM:
				// UpdateAudio moves the ticket to End and removes it from the queue itself on
				// success.
				lErr = UpdateAudio( lTicket );
				break;
			}

			// エラー
			if( lErr && ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				// The error window is opened only when it is not already showing.
				ErrorWindow.Instance.SetText( "通信エラーが発生しました。\n再試行します。" );
				ErrorWindow.Instance.Open();
				// Hiding the loading indicator and blocking touches keep the player on the error
				// window until it is dismissed.
				m_bErrorDisp	= true;
				LoadingIndicater.Instance.Deactivate();
				m_TouchBlocker.SetActive(true);
			}
		}
	}//Update
	
	//--------------------------------------------------
	public float GetLoadInfo() {
		// Counts only queued atlases, so two atlases and one clip still loading give 2.
		int lClount = 0;
		foreach( uint ticket in mLoadTicket ) {
			if( mAssetDic[ticket].mAssetType == eAssetType.Atlas ) {
				lClount ++;
			}
		}
		
		return (float)lClount;
	}//GetLoadInfo
	
	//--------------------------------------------------
	public bool isLoadingAsset() {
		// True while any atlas or audio asset is still queued.
		return mLoadTicket.Count > 0;
	}//isLoadingAsset
	
	//--------------------------------------------------
	public bool Sync( uint ticket ) {
		// An unknown ticket reads as not ready.
		if( !mAssetDic.ContainsKey( ticket ) ) {
			Debug.Log( "Sync Not Ticket" );
			return false;
		}

		//--- 共有部分作成待ちなら先に進まない
		if( mAssetDic[ticket].mState != eLoadState.End ) {
			// Returns false while loading so callers can poll every frame.
			return false;
		}

		// A loaded atlas also needs AtlasDynamicMaker's own completion check; audio is ready once
		// End.
		if( mAssetDic[ticket].mAssetType == eAssetType.Atlas ) {
			//--------------------------------
			// 完了待ち
			//--------------------------------
			return AtlasDynamicMaker.Instance.Sync( mAssetDic[ticket].mAtlasTicket );
		}

		// Reached only by a loaded audio asset.
		return true;
	}//Sync
	
	//--------------------------------------------------
	public	UIAtlas[]	GetAtlasArray( uint ticket ){
		// Returns null for unknown tickets and for audio tickets.
		if( !mAssetDic.ContainsKey( ticket ) ) {
			Debug.Log( "Dont Search Asset." );
			return null;
		}
		
		if( mAssetDic[ticket].mAssetType != eAssetType.Atlas ) {
			Debug.Log( "This Asset isn't Atlas." );
			return null;
		}
		
		// Looked up through the atlas's own ticket in AtlasDynamicMaker.
		return AtlasDynamicMaker.Instance.GetAtlasArray( mAssetDic[ticket].mAtlasTicket );
	}//GetAtlasArray
	
	//--------------------------------------------------
	public	bool	DestroyAsset( uint ticket ){
		// 存在確認
		if( !mAssetDic.ContainsKey( ticket ) ) {
			// Unknown tickets return false.
			Debug.Log( "Dont Search Atlas" );
			return false;
		}
		
		// ロード完了チェック
		if( mAssetDic[ticket].mState != eLoadState.End ) {
			// Assets still loading cannot be destroyed, so the ticket stays queued and registered.
			Debug.Log( "Dont Load End" );
			return false;
		}
		
		// Atlases are freed in AtlasDynamicMaker.
		if( mAssetDic[ticket].mAssetType == eAssetType.Atlas ) {
			AtlasDynamicMaker.Instance.AtlasDestroy( mAssetDic[ticket].mAtlasTicket );
		} else {
			// The shared clip field is cleared whenever any BGM is destroyed.
			mAudioClip = null;
		}
		
		// Logs the path before the entry is removed.
		Debug.Log( "DynamicAssetMaker DestroyAsset ticket:" + ticket + " filepath:" + mAssetDic[ticket].mFilePath );
		// Copies made by AtlasCopy have no name, so only the original frees the file-name entry.
		if( !string.IsNullOrEmpty( mAssetDic[ticket].mName ) ){
			mNameTicketDic.Remove( mAssetDic[ticket].mName );
		}
		// After removal the ticket number can be reused by the allocation loop.
		mAssetDic.Remove( ticket );
		
		return true;
	}//DestroyAsset

	

//	--------------------------------------------------
	public	uint	CreateAudio( string filePath, int version ){
		// 管理チェック
		string lName = Path.GetFileName( filePath );
		// The file-name table is shared with CreateAtlas.
		if( mNameTicketDic.ContainsKey( lName ) ){
			return mNameTicketDic[lName];
		}
		
		// タグ作り
		mTicketNum ++;
		// Same allocation as CreateAtlas: the next unused number above the last issued.
		while( mAssetDic.ContainsKey( mTicketNum ) ){
			mTicketNum ++;
		}
		
		// Registering the name first makes a second request for the same file return this ticket
		// even while it is still loading.
		mNameTicketDic[lName] = mTicketNum;
		clsAssetInfo lNewAsset = new clsAssetInfo();
		lNewAsset.mAssetVersion	= version;
		lNewAsset.mAssetType	= eAssetType.BGM;
		// Audio has no AtlasDynamicMaker ticket.
		lNewAsset.mAtlasTicket	= 0;
		lNewAsset.mName			= lName;
		
		// prefabロード
		lNewAsset.mState		= eLoadState.Load;
		// Audio always loads from an asset bundle, so it is always queued.
		mLoadTicket.Add( mTicketNum );
		
		// The same server URL pattern as bundle atlases.
		lNewAsset.mFilePath	= ABInfo.ASSETSERVER_URL + "AssetBundles_Android/" + filePath + ".mrabi";
		mAssetDic[mTicketNum] = lNewAsset;
		Debug.Log( "DynamicAssetMaker CreateBGM filePath:" + filePath + ", ticket:" + mTicketNum );
		
		return mTicketNum;
		
	}//CreateAudio
	//--------------------------------------------------
	private	bool	UpdateAudio( uint idx ){
		// Called only after Update started the download, so the handle exists.
		if( CommonAssetBundle.Instance.mGetDownLoadState( mHandleDic[idx] ) == CommonAssetBundle.eDownLoadState.end ) {
			// A bundle whose main asset is null still finishes, leaving the clip null.
			if( CommonAssetBundle.Instance.mGetAssetBundle( mHandleDic[idx] ).mainAsset != null ) {
				mAudioClip = CommonAssetBundle.Instance.mGetAssetBundle( mHandleDic[idx] ).mainAsset as AudioClip;
				mAssetDic[idx].mAudioClip = mAudioClip;
			}
			// Tells CommonAssetBundle this download is done.
			CommonAssetBundle.Instance.mLoadEnd( mHandleDic[idx] );
			mAssetDic[idx].mState = eLoadState.End;
			// Leaving the queue lets the next asset start.
			mLoadTicket.Remove( idx );
		} else if( CommonAssetBundle.Instance.mGetDownLoadState( mHandleDic[idx] ) == CommonAssetBundle.eDownLoadState.error ) {
			// An error leaves the ticket at the head of the queue for the retry in Update.
			return true;
		}
		
		return false;
	}//UpdateAudio


	//--------------------------------------------------
	public	AudioClip	GetAudioClip( uint ticket ){
		// Unknown tickets and atlas tickets both give null.
		if( !mAssetDic.ContainsKey( ticket ) ) {
			Debug.Log( "Dont Search Asset." );
			return null;
		}
		
		// Only BGM assets hold a clip.
		if( mAssetDic[ticket].mAssetType != eAssetType.BGM ) {
			Debug.Log( "This Asset isn't AudioClip." );
			return null;
		}
		Debug.Log( "GetAudioClip." );
		// Returns the clip loaded for this ticket, and null until loading ends.
		return mAssetDic[ticket].mAudioClip;
	}//GetAudioClip
}//public class DynamicAssetMaker : MonoBehaviour {
