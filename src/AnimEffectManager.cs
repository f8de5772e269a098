/*
 * Keeps effects in a registry keyed by ids from a counter, polls each effect's finished flag every
 * frame, and destroys and unregisters those that report done. Public calls address effects by id
 * and ignore unknown ids. IsPlaying returns false for an unknown id, which includes ids already
 * removed after their effect finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimEffectManager : MonoBehaviour
{
	protected int m_ID = 0;

	protected Dictionary<int,AnimEffectBase> m_effList = new Dictionary<int,AnimEffectBase>();
	
	/// <summary>
	/// Pre-increment makes the first id 1, so 0 never identifies an effect.
	/// </summary>
	protected int MakeID()
	{
		return ++this.m_ID;
	}
	
	void Awake() {
	}
	
	void Start() {
	}
	
	protected int Add( AnimEffectBase eff )
	{
		int id = MakeID();
		this.m_effList[id] = eff;
		return id;
	}

	protected void Update()
	{
		// Finished ids are collected and removed after the loop because a Dictionary cannot be
		// modified while it is being enumerated; the list is only allocated when something
		// finishes.
		List<int> removeIDs = null;
		foreach(KeyValuePair<int, AnimEffectBase> item in this.m_effList)
		{
			AnimEffectBase eff = item.Value;
			if( eff.finished == true )
			{
				// 再生完了したので破棄.
				eff.Destroy();
				if( removeIDs == null )
				{
					removeIDs = new List<int>();
				}
				removeIDs.Add( item.Key );
			}
		}

		// 再生完了したので破棄.
		if( removeIDs != null )
		{
			foreach( int id in removeIDs )
			{
				this.m_effList.Remove( id );
			}
		}

	}
	/**
	 *	エフェクトは再生中か.
	 */
	public bool IsPlaying( int id )
	{
		if( this.m_effList.ContainsKey( id ) )
		{
			return ( this.m_effList[id].finished == false );
		}
		return false;
	}

	/**
	 *	エフェクトの非アクティブ化.
	 */
	public void Deactivate( int id )
	{
		if( this.m_effList.ContainsKey( id ) )
		{
			this.m_effList[id].Deactivate();
		}
	}

	/**
	 *	エフェクトの破棄.
	 */
	public void Destroy( int id )
	{
		if( this.m_effList.ContainsKey( id ) )
		{
			this.m_effList[id].Destroy();
			this.m_effList.Remove( id );
		}
	}

	/**
	 *	エフェクトを破棄します
	 */
	public void DestroyAll()
	{
		List<int> removeIDs = null;
		foreach(KeyValuePair<int, AnimEffectBase> item in this.m_effList)
		{
			AnimEffectBase eff = item.Value;
			{
				// 破棄.
				eff.Destroy();
				if( removeIDs == null )
				{
					removeIDs = new List<int>();
				}
				removeIDs.Add( item.Key );
			}
		}

		// 破棄.
		if( removeIDs != null )
		{
			foreach( int id in removeIDs )
			{
				this.m_effList.Remove( id );
			}
		}
	}
}
