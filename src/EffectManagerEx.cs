/*
 * Loads effect prefabs from asset bundles on demand, instantiates them under this object and gives
 * callers a numeric ticket for each instance. Create stores a clsEffectData under a new ticket. If
 * the prefab is already cached in mDicRefLoadData it instantiates at once; otherwise it queues the
 * ticket in mLoadTicket, and Update moves that queue through CommonAssetBundle one head ticket at
 * a time, calling SetEffect when the prefab arrives. Callers poll Sync or IsContain until the
 * instance exists, then use GetEffect, Activate or Deactivate, and finish with Delete or the
 * automatic removal in Update. Loaded prefabs are reference-counted per name, and the last Delete
 * of a non-Undead effect unloads its prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManagerEx : MonoBehaviour 
{
	//--------------------------------------------------------------
	//!@brief 変数
	//--------------------------------------------------------------

	//管理番号
	private uint mTicketNum = 0;
	/// <summary>
	/// Handle of the single download in flight; one handle is enough because Update only ever loads
	/// for the head of mLoadTicket.
	/// </summary>
	private uint mAssetHandle;
	
	//ロード予定番号リスト
	private List<uint>mLoadTicket = new List<uint>();
	
	//エフェクト情報
	class clsEffectData
	{
		/// <summary>
		/// Per-ticket record: mObj and mEff stay null until SetEffect runs. mState goes from Wait
		/// to End directly on a cache hit, or through Load for the ticket that starts the download.
		/// </summary>
		public GameObject mObj;
		public EffectBase mEff;
		public string mName = string.Empty;
		public string mAssetPath = string.Empty;
		public int mAssetVersion;
		public Vector3 mPosition = Vector3.zero;
		public clsCommonDefine.eLayer mLayer = clsCommonDefine.eLayer.EffectMiddleGame;
		public eType mType = eType.Particles;
		public eLoadState mState = eLoadState.Wait;
		public bool m_autoPlay = false;
		public bool m_autoKill = false;
		/// <summary>
		/// Set by Delete on a ticket that is not loaded yet, so Update removes the effect once it
		/// is instantiated with an EffectBase.
		/// </summary>
		public bool m_forceKill = false;
		public object[] m_params = null;
	}
	
	//ロード完了したエフェクトのデータ
	class clsRefEffect
	{
		/// <summary>
		/// Number of live instances made from this prefab; SetEffect adds one and Delete removes
		/// one.
		/// </summary>
		public int mRefNum = 0;
		public UnityEngine.Object mObj;
	}
	
	private Dictionary<uint,clsEffectData>mDicEffectData = new Dictionary<uint,clsEffectData>();
	/// <summary>
	/// Prefab cache by effect name; an entry exists only after its bundle has produced the prefab.
	/// </summary>
	private Dictionary<string,clsRefEffect>mDicRefLoadData = new Dictionary<string,clsRefEffect>();
	/// <summary>
	/// Names whose download has started but not finished; the entry is removed when the bundle
	/// yields the prefab.
	/// </summary>
	private Dictionary<string,bool>mDicLoadReq = new Dictionary<string,bool>();
	
	private enum eLoadState
	{
		Wait,
		Load,
		End,
	}
	
	static EffectManagerEx mInstance = null;
	public static EffectManagerEx Instance
	{
		get
		{
			return mInstance;
		}
	}
	
    private void Awake()
    {
		// Only the first instance to wake becomes the singleton; later ones don't replace it.
		if(mInstance == null)
		{
			mInstance = this;
		}
	}
	//--------------------------------------------------------------
	//!@brief エフェクト生成
	//!@param effectName ファイル名
	//!@param pos
	//!@return チケット
	//--------------------------------------------------------------
	public uint Create(string effectName, int version, clsCommonDefine.eLayer layer, eType type, Vector3 pos)
	{
		return Create(effectName, version, layer ,type ,pos, false, false, null);
	}
	public uint Create(string effectName, int version, clsCommonDefine.eLayer layer, eType type, Vector3 pos, params object[] objs)
	{
		return Create(effectName, version, layer ,type ,pos, false, false, objs);
	}
	public uint Create(string effectName, int version, clsCommonDefine.eLayer layer, eType type, Vector3 pos, bool autoPlay, bool autoKill, params object[] objs)
	{
		mTicketNum++;
		// Skips tickets still in use: with 5 and 6 live and mTicketNum at 4, it becomes 5, then 6,
		// then 7. In the default unchecked context the counter wraps from uint.MaxValue to 0.
		while(mDicEffectData.ContainsKey(mTicketNum))
		{
			mTicketNum++;
		}
		
		clsEffectData set = new clsEffectData();
		set.mName = effectName;
		set.mPosition = pos;
		set.mType = type;
		set.mLayer = layer;
		set.mAssetVersion = version;
		set.m_autoPlay = autoPlay;
		set.m_autoKill = autoKill;

		set.m_params = objs;

		// Cache hit: the effect is instantiated before Create returns, so the ticket is already
		// End and Sync is true at once.
		if(mDicRefLoadData.ContainsKey(set.mName))
		{
			SetEffect(set);
		}else
		{
			// Asset path is the asset server URL, a fixed folder, the effect name and the bundle
			// extension.
			set.mAssetPath = ABInfo.ASSETSERVER_URL+ "AssetBundles_Android/Effect/"+set.mName+ ".mrabi";
			mLoadTicket.Add(mTicketNum);
		}
		
		mDicEffectData[mTicketNum] = set;
		
		return mTicketNum;
	}
	
	//--------------------------------------------------------------
	//!@brief エフェクトの読み込み完了チェック
	//!@param ticket 通し番号
	//!@retval bool ロード完了
	//--------------------------------------------------------------
	public bool Sync(uint ticket)
	{
		if(!mDicEffectData.ContainsKey(ticket))
		{
			Debug.LogError("Effect Sync Not Ticket");
			return false;
		}
		// True only after SetEffect has run; an unknown or already deleted ticket logs an error
		// and gives false.
		return mDicEffectData[ticket].mState == eLoadState.End;
	}
	
	//--------------------------------------------------------------
	//!@brief エフェクトの取得
	//!@param ticket 通し番号
	//--------------------------------------------------------------
	public GameObject GetEffect(uint ticket)
	{
		if(!mDicEffectData.ContainsKey(ticket))
		{
			Debug.LogError("Effect GetEffect Not Ticket");
			return null;
		}
		// Null while the ticket is still loading.
		return mDicEffectData[ticket].mObj;
	}

	//--------------------------------------------------------------
	//!@brief エフェクトの削除
	//!@param ticket 通し番号
	//--------------------------------------------------------------
	public void Delete(uint ticket)
	{
		if(!mDicEffectData.ContainsKey(ticket))
		{
			Debug.Log("Effect Delete Not Ticket:"+ticket);
			return;
		}
		// Before loading ends, Delete only flags the record, so the download still completes and
		// Update deletes the effect afterwards.
		if(!Sync(ticket))
		{
			mDicEffectData[ticket].m_forceKill = true;
			return;
		}
		
		GameObject.Destroy(mDicEffectData[ticket].mObj);
		clsRefEffect load = mDicRefLoadData[mDicEffectData[ticket].mName];
		load.mRefNum--;
		// Undead prefabs stay cached even at zero references, so later Creates skip the download.
		// Others are destroyed with allowDestroyingAssets true, which Unity needs to unload an
		// asset, and dropped from the cache so the next Create reloads them.
		if(mDicEffectData[ticket].mType!=eType.Undead &&
			load.mRefNum <= 0)
		{
			UnityEngine.Object.DestroyImmediate(load.mObj, true);
			mDicRefLoadData.Remove(mDicEffectData[ticket].mName);
		}
			
		mDicEffectData.Remove(ticket);
	}
	
	//--------------------------------------------------------------
	//!@brief 更新
	//--------------------------------------------------------------
    private void Update()
    {
		bool bEnd = false;
		// Repeats while the head ticket finishes this frame. Example: three Creates of one name
		// queue A, B and C; in the frame A's download ends, A is instantiated, then B and C hit
		// the cache, and the loop stops on the empty queue.
		do{
			bEnd = false;
			if(mLoadTicket.Count>0)
			{
				clsEffectData set = mDicEffectData[mLoadTicket[0]];
				if(set.mState == eLoadState.Wait)
				{
					// While the head waits, a cache hit instantiates it; otherwise it starts a
					// download unless one for the same name is already in flight, in which case it
					// keeps waiting.
					if(mDicRefLoadData.ContainsKey(set.mName))
					{
						SetEffect(set);
						mLoadTicket.Remove(mLoadTicket[0]);
						bEnd = true;
					}else if(!mDicLoadReq.ContainsKey(set.mName))
					{
						mDicLoadReq[set.mName] = true;
						set.mState = eLoadState.Load;
						mAssetHandle = CommonAssetBundle.Instance.mDownLoad(set.mAssetPath, set.mAssetVersion);
					}
				}else if(CommonAssetBundle.Instance.mGetDownLoadState( mAssetHandle ) == CommonAssetBundle.eDownLoadState.end)
				{
					if( CommonAssetBundle.Instance.mGetAssetBundle( mAssetHandle ) != null )
					{
						clsRefEffect weapon = new clsRefEffect();
						
						// The prefab is taken from the bundle by effect name; the new entry starts
						// at zero references and SetEffect raises it to one.
						weapon.mObj = CommonAssetBundle.Instance.mGetAssetBundle( mAssetHandle ).Load(set.mName);

						mDicRefLoadData[set.mName] = weapon;
						
						mDicLoadReq.Remove(set.mName);
						
						SetEffect(set);
						// The handle is released only after the prefab is taken from the bundle.
						CommonAssetBundle.Instance.mLoadEnd( mAssetHandle );
						mLoadTicket.Remove(mLoadTicket[0]);
						bEnd = true;
					}else
					{
						// The returned handle replaces mAssetHandle, so later frames check the
						// new download.
						mAssetHandle = CommonAssetBundle.Instance.mDownLoad(set.mAssetPath, set.mAssetVersion);
					}
				}
				else if(CommonAssetBundle.Instance.mGetDownLoadState( mAssetHandle ) == CommonAssetBundle.eDownLoadState.error)
				{
					// On error the same path and version are requested again, and a warning is
					// logged on each retry.
					mAssetHandle = CommonAssetBundle.Instance.mDownLoad(set.mAssetPath, set.mAssetVersion);
					Debug.LogWarning("AssetBundle Error "+set.mAssetPath);
				}
			}
		}while(bEnd);
		
		//ゲームオブジェクトで自動削除するもの
		List<uint>del = null;
		// Tickets are collected first and deleted afterwards, because Delete removes entries from
		// mDicEffectData, which can't change during this foreach.
		foreach(KeyValuePair<uint,clsEffectData> pair in mDicEffectData) {
			clsEffectData g = pair.Value;
			if(g.mEff != null)
			{
				// Automatic removal needs both autoKill and autoPlay plus an effect that is
				// neither active nor alive; forceKill removes regardless. Records without an
				// EffectBase are never picked.
				if( (g.m_autoKill && g.m_autoPlay) || g.m_forceKill)
				{
					if((!g.mEff.IsActive() && !g.mEff.IsAlive()) || g.m_forceKill)
					{
						if(del==null)del= new List<uint>();
						
						del.Add(pair.Key);						
					}
				}
			}
		}
		if(del!=null)
		{
			foreach( uint t in del )
			{
				// Every collected ticket has an EffectBase, so it is loaded and Delete destroys it
				// instead of only flagging it.
				Delete(t);
			}
		}
	}
    
	private void SetEffect(EffectManagerEx.clsEffectData data)
    {
		
		// Needs the cache entry to exist; the count goes up before the instance is made, and
		// Delete later brings it back down.
		mDicRefLoadData[data.mName].mRefNum++;
		// Placed at the stored position with no rotation and parented under the manager object.
		data.mObj = Instantiate(mDicRefLoadData[data.mName].mObj, data.mPosition, Quaternion.identity) as GameObject;
		data.mObj.transform.parent = this.gameObject.transform;
		data.mState = eLoadState.End;
		data.mEff = data.mObj.GetComponent<EffectBase>();
		// GetComponentsInChildren includes the root transform, so the layer change below covers
		// the root too.
		Transform[]childs = data.mObj.GetComponentsInChildren<Transform>();
		
		// Params are handed over before Activate, so an auto-played effect starts with them.
		if(data.m_params != null && data.mEff != null)
		{
			data.mEff.SetParams(data.m_params);
		}
		
		// Only layers above EffectMiddleEdit are pushed down to the children; lower layers keep the
		// prefab's own layers.
		if(data.mLayer > clsCommonDefine.eLayer.EffectMiddleEdit)
		{
			foreach(Transform t in childs)
			{
				t.gameObject.layer = (int)data.mLayer;
			}
		}
		
		if(data.m_autoPlay && (data.mEff!=null))
		{
			data.mEff.Activate();
		}
    }
	
	//--------------------------------------------------------------
	//!@brief エフェクトの生成アクティブ化
	//!@param ticket 通し番号
	//-------------------------------------------------------------- 
	public void Activate(uint ticket)
	{
		if(!mDicEffectData.ContainsKey(ticket))
		{
			Debug.Log("Effect Delete Not Ticket");
			return;
		}
		// Does nothing while the ticket is loading or when the prefab has no EffectBase, so
		// callers should wait for Sync first.
		if(mDicEffectData[ticket].mEff == null)
		{
			Debug.Log("Effect Not Exist");
			return;
		}
		mDicEffectData[ticket].mEff.Activate();
	}
	
	//--------------------------------------------------------------
	//!@brief エフェクトの生成디스어블
	//!@param ticket 通し番号
	//--------------------------------------------------------------
	public void Deactivate(uint ticket)
	{
		if(!mDicEffectData.ContainsKey(ticket))
		{
			Debug.Log("Effect Delete Not Ticket");
			return;
		}
		if(mDicEffectData[ticket].mEff == null)
		{
			Debug.Log("Effect Not Exist");
			return;
		}
		mDicEffectData[ticket].mEff.Deactivate();
	}
	
	//--------------------------------------------------------------
	//!@brief エフェクトが存在しているか
	//!@param ticket 通し番号
	//!@retval bool 読み込み完了の場合はエフェクトが存在しているか
	//--------------------------------------------------------------
	public bool IsContain(uint ticket)
	{
		if(!mDicEffectData.ContainsKey(ticket))
		{
			return false;
		}
		// Gives true while the ticket is still loading, and false for unknown tickets or for
		// loaded prefabs without an EffectBase.
		if( mDicEffectData[ticket].mState == eLoadState.End && mDicEffectData[ticket].mEff == null)
		{
			return false;
		}
		return true;
	}
	
	//--------------------------------------------------------------
	//!@brief エフェクトが再生終了しているか
	//!@param ticket 通し番号
	//!@retval bool 再生終了しているか
	//--------------------------------------------------------------
	public bool IsEffEnd(uint ticket)
	{
		if(!mDicEffectData.ContainsKey(ticket))
		{
			// An unknown or deleted ticket counts as ended; a ticket still loading, or loaded
			// without an EffectBase, gives false.
			return true;
		}
		if(mDicEffectData[ticket].mEff != null && !mDicEffectData[ticket].mEff.IsAlive())
		{
			return true;
		}
		return false;
	}
	
	//--------------------------------------------------------------
	//!@brief エフェクトの種類
	//--------------------------------------------------------------
	public enum eType
	{
		Particles,
		/// <summary>
		/// Its prefab stays cached after the last instance is deleted.
		/// </summary>
		Undead,  //自動では削除しない
	}
}
