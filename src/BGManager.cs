/*
 * Tracks background and castle effect ids for the player in parallel lists: owned, marked old,
 * opened (unlocked), and opened but not yet notified. Ids are opened by level thresholds in
 * OnLevelUp, which reads the BGParam and CastleEffectParam tables, and by reward payloads and
 * mission or search histories. An id already in an opened list is not added to it again.
 * ImportJson and ExportJson convert all eight lists to and from JSON integer arrays. BGParam must
 * be loaded before Initialize or OnLevelUp, because GetIDList returns null until then.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;

public class BGManager
{
	/// <summary>
	/// Owned backgrounds; AddBG keeps entries unique, while ImportJson can bring in duplicates.
	/// </summary>
	private List<BGParam.eID> m_BGList;
	/// <summary>
	/// Backgrounds the player has marked as seen; GetNewBGNum counts opened ids missing from here.
	/// </summary>
	private List<BGParam.eID> m_OldBGList;
	/// <summary>
	/// Unlocked backgrounds, filled by level, reward and correction calls.
	/// </summary>
	private List<BGParam.eID> m_OpenedBGList = new List<BGParam.eID>();
	/// <summary>
	/// Level-unlocked backgrounds waiting to be shown to the player; cleared only by
	/// CrearNotNotifiedBGList.
	/// </summary>
	private List<BGParam.eID> m_NotNotifiedBGList = new List<BGParam.eID>();

	private List<CastleEffectParam.eID> m_EffectList;
	private List<CastleEffectParam.eID> m_OldEffectList;
	private List<CastleEffectParam.eID> m_OpenedEffectList = new List<CastleEffectParam.eID>();
	private List<CastleEffectParam.eID> m_NotNotifiedEffectList = new List<CastleEffectParam.eID>();

	//**************************************************
	// public.
	//**************************************************
	public BGManager()
	{
		m_BGList = new List<BGParam.eID>();
		m_OldBGList = new List<BGParam.eID>();
		m_EffectList = new List<CastleEffectParam.eID>();
		m_OldEffectList = new List<CastleEffectParam.eID>();

		m_OpenedBGList = new List<BGParam.eID>();
		m_NotNotifiedBGList = new List<BGParam.eID>();
		m_OpenedEffectList = new List<CastleEffectParam.eID>();
		m_NotNotifiedEffectList = new List<CastleEffectParam.eID>();
	}
	
	public void Initialize()
	{
		// Replays the unlock rules at the current level. Ids already opened (for example from
		// ImportJson) are skipped, so only ids not opened yet are added, and those can also be
		// queued for notification.
		this.OnLevelUp(UserDataManager.Instance.GetPlayerDataManager().level);
	}

	//**************************************************
	// set / get.
	//**************************************************
	public void ImportJson(string bgData, string oldBGData
		, string openedBGData, string notNotifiedBGData
		, string effectData, string oldEffectData
		, string openedEffectData, string notNotifiedEffectData)
	{
		IList jsonList;

		// Each string must be a JSON integer array such as "[1,1001]". Values are cast to the enum
		// unchecked and appended to the list's current contents, so nothing loaded earlier is
		// removed.
		jsonList = JsonMapper.ToObject<int[]>(bgData);
		foreach (int val in jsonList)
		{
			this.m_BGList.Add((BGParam.eID)val);
		}
		jsonList = JsonMapper.ToObject<int[]>(oldBGData);
		foreach (int val in jsonList)
		{
			this.m_OldBGList.Add((BGParam.eID)val);
		}
		jsonList = JsonMapper.ToObject<int[]>(openedBGData);
		foreach (int val in jsonList)
		{
			this.m_OpenedBGList.Add((BGParam.eID)val);
		}
		jsonList = JsonMapper.ToObject<int[]>(notNotifiedBGData);
		foreach (int val in jsonList)
		{
			this.m_NotNotifiedBGList.Add((BGParam.eID)val);
		}

		jsonList = JsonMapper.ToObject<int[]>(effectData);
		foreach (int val in jsonList)
		{
			this.m_EffectList.Add((CastleEffectParam.eID)val);
		}
		jsonList = JsonMapper.ToObject<int[]>(oldEffectData);
		foreach (int val in jsonList)
		{
			this.m_OldEffectList.Add((CastleEffectParam.eID)val);
		}
		jsonList = JsonMapper.ToObject<int[]>(openedEffectData);
		foreach (int val in jsonList)
		{
			this.m_OpenedEffectList.Add((CastleEffectParam.eID)val);
		}
		jsonList = JsonMapper.ToObject<int[]>(notNotifiedEffectData);
		foreach (int val in jsonList)
		{
			this.m_NotNotifiedEffectList.Add((CastleEffectParam.eID)val);
		}
	}

	public void ExportJson(out string bgJson, out string oldBGJson
		, out string openedBGJson, out string notNotifiedBGJson
		, out string effectJson, out string oldEffectJson
		, out string openedEffectJson, out string notNotifiedEffectJson)
	{
		// One scratch list is reused for every output and cleared in between, so each string holds
		// only its own list; e.g. m_BGList {1,1001} gives "[1,1001]".
		List<int> valueList = new List<int>();

		foreach (BGParam.eID val in this.m_BGList)
		{
			valueList.Add((int)val);
		}
		bgJson = JsonMapper.ToJson(valueList.ToArray());
		valueList.Clear();
		foreach (BGParam.eID val in this.m_OldBGList)
		{
			valueList.Add((int)val);
		}
		oldBGJson = JsonMapper.ToJson(valueList.ToArray());
		valueList.Clear();
		foreach (BGParam.eID val in this.m_OpenedBGList)
		{
			valueList.Add((int)val);
		}
		openedBGJson = JsonMapper.ToJson(valueList.ToArray());
		valueList.Clear();
		foreach (BGParam.eID val in this.m_NotNotifiedBGList)
		{
			valueList.Add((int)val);
		}
		notNotifiedBGJson = JsonMapper.ToJson(valueList.ToArray());
		valueList.Clear();

		foreach (CastleEffectParam.eID val in this.m_EffectList)
		{
			valueList.Add((int)val);
		}
		effectJson = JsonMapper.ToJson(valueList.ToArray());
		valueList.Clear();
		foreach (CastleEffectParam.eID val in this.m_OldEffectList)
		{
			valueList.Add((int)val);
		}
		oldEffectJson = JsonMapper.ToJson(valueList.ToArray());
		valueList.Clear();
		foreach (CastleEffectParam.eID val in this.m_OpenedEffectList)
		{
			valueList.Add((int)val);
		}
		openedEffectJson = JsonMapper.ToJson(valueList.ToArray());
		valueList.Clear();
		foreach (CastleEffectParam.eID val in this.m_NotNotifiedEffectList)
		{
			valueList.Add((int)val);
		}
		notNotifiedEffectJson = JsonMapper.ToJson(valueList.ToArray());
	}
	
	public void AddBG(BGParam.eID id)
	{
		if (!IsOwnBG(id)) {
			m_BGList.Add(id);
		}
    }

    public bool IsOwnBG(BGParam.eID id)
	{
		return m_BGList.Contains(id);
    }

    public int GetOwnBGNum()
	{
		return m_BGList.Count;
    }

    public void MarkOldBG(BGParam.eID id)
	{
		if (!m_OldBGList.Contains(id)) {
			m_OldBGList.Add(id);
		}
    }

    public bool IsOldBG(BGParam.eID id)
	{
		return m_OldBGList.Contains(id);
    }

    /// <summary>
    /// Counts opened ids not marked old. The owned list is not consulted; e.g. opened {1,2,1001}
    /// and old {1} gives 2.
    /// </summary>
    public int GetNewBGNum()
	{
		int num = 0;

		BGParam.eID[] bgIds = m_OpenedBGList.ToArray();
		foreach (BGParam.eID id in bgIds)
		{
			if (!m_OldBGList.Contains(id))
			{
				++num;
			}
		}

		return num;
    }

    public void AddEffect(CastleEffectParam.eID id)
	{
		if (!IsOwnEffect(id)) {
			m_EffectList.Add(id);
		}
    }

    public bool IsOwnEffect(CastleEffectParam.eID id)
	{
		return m_EffectList.Contains(id);
    }

    public int GetOwnEffectNum()
	{
		return m_EffectList.Count;
    }

    public void MarkOldEffect(CastleEffectParam.eID id)
	{
		if (!m_OldEffectList.Contains(id)) {
			m_OldEffectList.Add(id);
		}
    }

    public bool IsOldEffect(CastleEffectParam.eID id)
	{
		return m_OldEffectList.Contains(id);
    }

    /// <summary>
    /// Same counting rule as GetNewBGNum, applied to castle effects.
    /// </summary>
    public int GetNewEffectNum()
	{
		int num = 0;

		CastleEffectParam.eID[] effectIds = m_OpenedEffectList.ToArray();
		foreach (CastleEffectParam.eID id in effectIds)
		{
			if (!m_OldEffectList.Contains(id))
			{
				++num;
			}
		}

		return num;
    }

	/// <summary>
	/// For every table row with its display flag set, opens the id when 0 &lt;= OpenLordLv &lt;=
	/// lv; a negative OpenLordLv is never opened by level. Only ids with OpenLordLv above 1 are
	/// queued for notification. With lv 5, a row at level 3 is opened and queued, and a row at
	/// level 1 is opened silently.
	/// </summary>
	public void OnLevelUp(int lv)
	{
		//**************************************************
		//You will get rewards if you become specific lordLv.
		//**************************************************

		// bg.
		List<BGParam.eID> lordList = BGParam.GetIDList();

		foreach (BGParam.eID id in lordList)
		{
			BGParam.Element elem = BGParam.Get(id);

			// Invalid display flag.
			if (!elem.m_DispFlag)
			{
				continue;
			}

			// Not contained.
			if ((elem.m_OpenLordLv >= 0) && (elem.m_OpenLordLv <= lv) && (!m_OpenedBGList.Contains(id))) {
				m_OpenedBGList.Add(id);

				// Also added the not-notified-list.
				if ((elem.m_OpenLordLv > 1) && elem.m_DispFlag) {
					m_NotNotifiedBGList.Add(id);
				}
			}
		}

		// effect.
		List<CastleEffectParam.eID> effectList = CastleEffectParam.GetIDList();

		// Same level rule and notification threshold as the background loop above.
		foreach (CastleEffectParam.eID id in effectList)
		{
			CastleEffectParam.Element elem = CastleEffectParam.Get(id);

			// Invalid display flag.
			if (!elem.m_DispFlag)
			{
				continue;
			}
			
			// Not contained.
			if ((elem.m_OpenLordLv >= 0) && (elem.m_OpenLordLv <= lv) && (!m_OpenedEffectList.Contains(id))) {
				m_OpenedEffectList.Add(id);

				// Also added the not-notified-list.
				if ((elem.m_OpenLordLv > 1) && elem.m_DispFlag) {
					m_NotNotifiedEffectList.Add(id);
				}
			}
		}
	}

	/// <summary>
	/// Reward ids are opened only when their table lookup succeeds. Unlike OnLevelUp, this does not
	/// check the display flag and does not queue a notification.
	/// </summary>
	public void OnGetMissionReward(RDHMissionGetreward rdh)
	{
		// bg.
		BGParam.Element bgElem = BGParam.Get((BGParam.eID)rdh.bgId);
		if (bgElem != null && !m_OpenedBGList.Contains((BGParam.eID)rdh.bgId)) {
			m_OpenedBGList.Add((BGParam.eID)rdh.bgId);
		}
		// effect.
		CastleEffectParam.Element effectElem = CastleEffectParam.Get((CastleEffectParam.eID)rdh.effectId);
		if (effectElem != null && !m_OpenedEffectList.Contains((CastleEffectParam.eID)rdh.effectId)) {
			m_OpenedEffectList.Add((CastleEffectParam.eID)rdh.effectId);
		}
	}

	/// <summary>
	/// Same lookup-then-open rule as the single reward handler, applied to every id in both arrays.
	/// </summary>
	public void OnGetMissionReward(RDHTypes.SearchRewardData rdh)
	{
		foreach(int i in rdh.bgIds) {
			// bg.
			BGParam.Element bgElem = BGParam.Get((BGParam.eID)i);
			if(bgElem != null && !m_OpenedBGList.Contains((BGParam.eID)i)) {
				this.m_OpenedBGList.Add((BGParam.eID)i);
			}
		}
		
		foreach(int i in rdh.effectIds) {
			// effect.
			CastleEffectParam.Element effectElem = CastleEffectParam.Get((CastleEffectParam.eID)i);
			if(effectElem != null && !this.m_OpenedEffectList.Contains((CastleEffectParam.eID)i)) {
				this.m_OpenedEffectList.Add((CastleEffectParam.eID)i);
			}
		}
	}

	public void OnGetPresent(RDHPresent_BoxTake rdh)
	{
		// bg.
		BGParam.Element bgElem = BGParam.Get((BGParam.eID)rdh.bgId);
		if (bgElem != null && !m_OpenedBGList.Contains((BGParam.eID)rdh.bgId)) {
			m_OpenedBGList.Add((BGParam.eID)rdh.bgId);
		}
		// effect.
		CastleEffectParam.Element effectElem = CastleEffectParam.Get((CastleEffectParam.eID)rdh.effectId);
		if (effectElem != null && !m_OpenedEffectList.Contains((CastleEffectParam.eID)rdh.effectId)) {
			m_OpenedEffectList.Add((CastleEffectParam.eID)rdh.effectId);
		}
	}

	/// <summary>
	/// Rebuilds openings from the server mission list. Missions absent from MissionParam are
	/// skipped, only missions whose reward field equals 1 open anything, and eInvalid reward ids
	/// are ignored.
	/// </summary>
	public void CorrectMissionClear(RDHMissionGetlist rdh)
	{
		foreach (RDHTypes.Mission json in rdh.missions)
		{
			MissionParam.Element dest = MissionParam.Get((MissionParam.eID)json.id);

			// If unable to get dest.
			if (dest == null)
			{
				continue;
			}

			// Open if the reward status is 1.
			if ((json.reward == 1) && (dest.m_RewardBGID != BGParam.eID.eInvalid) && !m_OpenedBGList.Contains(dest.m_RewardBGID)) {
				m_OpenedBGList.Add(dest.m_RewardBGID);
			}
			if ((json.reward == 1) && (dest.m_RewardEffectID != CastleEffectParam.eID.eInvalid) && !m_OpenedEffectList.Contains(dest.m_RewardEffectID)) {
				m_OpenedEffectList.Add(dest.m_RewardEffectID);
			}
		}
	}

	/// <summary>
	/// Opens one mission's reward ids without checking any reward status; unknown missions do
	/// nothing.
	/// </summary>
	public void CorrectMissionClear(MissionParam.eID id)
	{
		// Get instance.
		MissionParam.Element dest = MissionParam.Get(id);

		// If unable to get.
		if (dest == null)
		{
			return;
		}

		if ((dest.m_RewardBGID != BGParam.eID.eInvalid) && !m_OpenedBGList.Contains(dest.m_RewardBGID)) {
			m_OpenedBGList.Add(dest.m_RewardBGID);
		}
		if ((dest.m_RewardEffectID != CastleEffectParam.eID.eInvalid) && !m_OpenedEffectList.Contains(dest.m_RewardEffectID)) {
			m_OpenedEffectList.Add(dest.m_RewardEffectID);
		}
	}

	/// <summary>
	/// Treats json.depth as the number of cleared roots and opens rewards from roots 0 to depth-1;
	/// e.g. depth 2 covers roots 0 and 1. depth must not exceed m_RootDataList's length.
	/// </summary>
	public void CorrectSearchClear(RDHSearchGet_Histories rdh)
	{
		foreach(RDHTypes.SearchHistory json in rdh.histories) {
			SearchParam.Element dest = SearchParam.Get((SearchParam.eID)json.search_id);

			for(int depth = 0; depth < json.depth; ++depth) {
				SearchParam.RootData root = dest.m_RootDataList[depth];
				if((root.m_RewardBGID != BGParam.eID.eInvalid) && !m_OpenedBGList.Contains(root.m_RewardBGID)) {
					m_OpenedBGList.Add(root.m_RewardBGID);
				}
				if((root.m_RewardEffectID != CastleEffectParam.eID.eInvalid) && !m_OpenedEffectList.Contains(root.m_RewardEffectID)) {
					m_OpenedEffectList.Add(root.m_RewardEffectID);
				}
			}
		}
	}

	/// <summary>
	/// Overloaded on the id type, so the same name answers for backgrounds and effects.
	/// </summary>
	public bool IsOpend(BGParam.eID id)
	{
		return this.m_OpenedBGList.Contains(id);
	}

	public bool IsOpend(CastleEffectParam.eID id)
	{
		return this.m_OpenedEffectList.Contains(id);
	}

	/// <summary>
	/// Returns a copy, so a later CrearNotNotifiedBGList does not empty an array the caller is
	/// still showing.
	/// </summary>
	public BGParam.eID[] GetNotNotifiedBGArray()
	{
		return m_NotNotifiedBGList.ToArray();
	}

	public void CrearNotNotifiedBGList()
	{
		m_NotNotifiedBGList.Clear();
	}

	public CastleEffectParam.eID[] GetNotNotifiedEffectList()
	{
		return m_NotNotifiedEffectList.ToArray();
	}

	public void CrearNotNotifiedEffectList()
	{
		m_NotNotifiedEffectList.Clear();
	}
}
