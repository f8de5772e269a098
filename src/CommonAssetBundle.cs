/*
 * Downloads asset bundles one at a time through a ticket queue. mDownLoad only records a request
 * and returns a ticket; a later Update takes the ticket at the head of mLoadTicket and starts a
 * cached WWW download. The mLoadAssetBundle coroutine then watches that download and sets the
 * ticket's state to end or error. Callers poll mGetDownLoadState or mGetLoadInfo with the ticket,
 * take the bundle with mGetAssetBundle, and release everything with mLoadEnd. Five dictionaries
 * keyed by ticket or file name hold the shared state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class CommonAssetBundle : MonoBehaviour {
	public enum eDownLoadState{

		start = 0,	//	start
		access = 1,
		error = 2,
		end = 3
	};
	/// <summary>
	/// 838860800 bytes is 800 * 1024 * 1024; Start applies it to the Unity cache only when
	/// SystemDataManager reports limitCache.
	/// </summary>
	private const int CACHE_MAX = 838860800;		// [Byte] 800MB

	private static CommonAssetBundle mInstance = null;
	public static CommonAssetBundle Instance{
		get{
			return mInstance;
		}
	}



	/// <summary>
	/// Last ticket handed out; it only grows, and it skips numbers still held in mAssetDic.
	/// </summary>
	private uint mTicketNum;

	/// <summary>
	/// Counted from the last change in progress, not from the start, so a slow download that keeps
	/// moving never times out.
	/// </summary>
	private float TIME_OUT_SEC = 10.0f;

	/// <summary>
	/// Holds the WWW for each ticket until mLoadEnd or the error branch of Update disposes it.
	/// </summary>
	private Dictionary<uint, WWW> mWebManageDic = new Dictionary<uint, WWW>();
	private eDownLoadState mDlState= eDownLoadState.end;

	//	----------------------------------------------------------------

	private class clsABInfo{
		public clsABInfo(){}

		public int mVersion;
		public string mURL = string.Empty;
		public eDownLoadState mState;
	};


	private Dictionary<uint, clsABInfo> mAssetDic = new Dictionary<uint, clsABInfo>();
	private Dictionary<uint, AssetBundle> mABDic = new Dictionary<uint, AssetBundle>();
	/// <summary>
	/// FIFO of pending tickets; only index 0 is ever worked on, so downloads never run in parallel.
	/// </summary>
	private List<uint> mLoadTicket = new List<uint>();

	//	ファイル名 - チケット番号
	private Dictionary<string, uint> mNameTicketDic = new Dictionary<string, uint>();



	void Awake(){
		if( mInstance == null){
			mInstance = this;
		}
	}

	/// <summary>
	/// Reads the head ticket when it starts. Update leaves that ticket at the head while its state
	/// is access, so idx stays valid for the whole wait.
	/// </summary>
	IEnumerator mLoadAssetBundle(){
		long startTicks = System.DateTime.Now.Ticks;
		float progressPrev = 0.0f;
		uint idx = mLoadTicket[0];
		
		while(!mWebManageDic[idx].isDone){
			//	タイムアウト管理
			long nowTicks = System.DateTime.Now.Ticks;
			// Example: progress holds at 0.4 from tick T; once more than 10 s pass with no change
			// the ticket goes to error, but any new progress value resets T.
			if( mWebManageDic[idx].progress != progressPrev ){
				startTicks = nowTicks;
				progressPrev = mWebManageDic[idx].progress;
			}
			// DateTime ticks are 100 ns, so 1e7 ticks make one second; 25,000,000 ticks give 2.5
			// s.
			float elapsedSec = (float)(nowTicks - startTicks) / 1e7f;
			if( elapsedSec > TIME_OUT_SEC ){
				Debug.LogWarning("CommonAssetBundle timeout");
				mAssetDic[idx].mState = eDownLoadState.error;
				yield break;
			}
			if( mWebManageDic[idx].error != null ){
				Debug.LogWarning(mWebManageDic[idx].error);
				mAssetDic[idx].mState = eDownLoadState.error;
				yield break;
			}
			yield return 0;
		}

		// A finished request still counts as failed when it reports an error or yields no bundle.
		if( !string.IsNullOrEmpty( mWebManageDic[idx].error)
		 || mWebManageDic[idx].assetBundle == null) {
			if( mWebManageDic[idx].error != null ){
				Debug.LogWarning(mWebManageDic[idx].error);
			}
			mAssetDic[idx].mState = eDownLoadState.error;
			yield break;
		}

		mAssetDic[idx].mState = eDownLoadState.end;
		// The WWW stays in mWebManageDic after success so that mLoadEnd can dispose it with the
		// bundle.
		mABDic[idx] = mWebManageDic[idx].assetBundle;
	}
	
	//	=============================================================================================

	public uint mDownLoad(string url, int version){

		// Duplicates are detected by file name alone. Two URLs that end in the same file name,
		// even with a different path or version, share one ticket.
		string fileName = Path.GetFileName(url);

		if( mNameTicketDic.ContainsKey(fileName) ){
			return mNameTicketDic[fileName];
		}

		mTicketNum++;
		// Skips any number still in use, for example after the uint counter wraps past live
		// tickets.
		while( mAssetDic.ContainsKey(mTicketNum) ){
			mTicketNum++;
		}

		mNameTicketDic[fileName] = mTicketNum;

		//	DL
		clsABInfo Info = new clsABInfo();
		Info.mVersion = version;
		Info.mURL = url;
		Info.mState = eDownLoadState.start;
		// Queued only; the download begins in a later Update, after the ticket reaches the head.
		mLoadTicket.Add(mTicketNum);

		mAssetDic[mTicketNum] = Info;

		return mTicketNum;
	}

	void Update(){

		// Each frame moves at most one ticket forward. While that ticket is in access, the switch
		// matches no case and Update waits.
		if( mLoadTicket.Count <= 0 ){
			return;
		}

		uint idx = mLoadTicket[0];

		//	開始と完了の監視をする
		switch(mAssetDic[idx].mState){
			//	開始
		case eDownLoadState.start:

			mAssetDic[idx].mState = eDownLoadState.access;
			// The version goes both into the query string and into the cache version, so a new
			// version number both changes the URL and bypasses the old cache entry.
			mWebManageDic[idx] = WWW.LoadFromCacheOrDownload( CreateStampedURL( mAssetDic[idx].mURL, mAssetDic[idx].mVersion ), mAssetDic[idx].mVersion );

			//	WWWを待つコルーチン
			StartCoroutine("mLoadAssetBundle");
			break;

			//	終了だったらリストから削除する
		case eDownLoadState.end:
			// Only leaves the queue; the bundle, WWW and info stay until mLoadEnd so the caller
			// can still fetch the bundle.
			mLoadTicket.Remove(idx);
			break;

			//	エラーの場合は単純に終了させる
		case eDownLoadState.error:

			// On failure everything for the ticket is dropped. mGetDownLoadState then returns
			// error, and the file name can be requested again under a new ticket.
			mWebManageDic[idx].Dispose();
			mWebManageDic[idx] = null;
			mWebManageDic.Remove(idx);

			DeleteInfo(idx);
			mLoadTicket.Remove(idx);
			break;
		}
	}

	/// <summary>
	/// Example: ("a.unity3d", 3) gives "a.unity3d?version=3".
	/// </summary>
	public static string CreateStampedURL( string url, int version ){
		System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
		strBuilder.Append( url );
		strBuilder.Append( "?version=" );
		strBuilder.Append( version.ToString() );
		return strBuilder.ToString();
	}

	public eDownLoadState mGetDownLoadState(uint ticket){
		if( mAssetDic.ContainsKey(ticket) ){
			return mAssetDic[ticket].mState;
		}

		// Tickets that are unknown or already released read as error, the same as a failed
		// download.
		return eDownLoadState.error;
	}
	public AssetBundle mGetAssetBundle(uint ticket){
		if( mABDic.ContainsKey(ticket) ){
			return mABDic[ticket];
		}

		return null;
	}

	public float mGetLoadInfo(uint ticket){
		// Returns 0 before the download has started and after the ticket is released.
		if( !mWebManageDic.ContainsKey(ticket) || mWebManageDic[ticket] == null ){
			return 0.0f;
		}
		return mWebManageDic[ticket].progress;
	}

	/// <summary>
	/// Does nothing unless the bundle loaded. Unload(false) frees the bundle but keeps assets
	/// already taken from it.
	/// </summary>
	public void mLoadEnd(uint ticket){
		if( !mABDic.ContainsKey(ticket) ){
			return;
		}
		if( mLoadTicket.Contains(ticket) ){
			mLoadTicket.Remove(ticket);
		}

		mABDic[ticket].Unload(false);
		mABDic[ticket] = null;
		mABDic.Remove(ticket);

		mWebManageDic[ticket].Dispose();
		mWebManageDic[ticket] = null;
		mWebManageDic.Remove(ticket);

		DeleteInfo(ticket);
	}

	private void DeleteInfo(uint ticket){
		// Requires the ticket to be in mAssetDic. The file name is derived from the stored URL the
		// same way mDownLoad derived it.
		string fileName = Path.GetFileName( mAssetDic[ticket].mURL );
		
		if( mNameTicketDic.ContainsKey(fileName) ){
			mNameTicketDic.Remove(fileName);
		}
		
		mAssetDic.Remove(ticket);
	}

	private void Start(){
		//端末依存の設定
		if (SystemDataManager.Instance.limitCache) {
			setMaximumAvailableDiskSpace ();
		}
	}
	
	/// <summary>
	/// assetBundleCacheの容量を最大容量以下にする
	/// </summary>
	public static void setMaximumAvailableDiskSpace(){
		Caching.maximumAvailableDiskSpace = CACHE_MAX;
	}
}
