/*
 * Manages one event character's dialog art, keeping one texture atlas per emotion and one icon
 * atlas per character ID, each loaded asynchronously through DynamicAssetMaker by handle. The
 * calls must run in order: Initialize, then LoadChara and LoadIcon to start loads, then poll
 * IsEndChara and IsEndIcon until they return true, then CreateAtlas to fetch the loaded atlases
 * and apply them to the character window's sprites. A handle of uint.MaxValue marks an empty slot
 * across all methods. ReleaseAll destroys every loaded asset and resets the slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastleEventChara : MonoBehaviour
{
	// =========================================================================
	// public static variables
	// =========================================================================
	public static readonly string EVENT_EMISSION_FILENAME_PREFIX = "UI_navi_cha_";

	/// <summary>
	/// Suffix per emotion slot, appended after prefix and two-digit ID; for example folder +
	/// "UI_navi_cha_07" + "_good" for character 7, slot 1. eJoy never reads its own entry, because
	/// it loads from entry 0.
	/// </summary>
	public static readonly string[] EVENT_EMISSION_FILENAME =
	{
		"_fun",
		"_good",
		"_ang",
		"_sad",
		null,
		"_shork"
	};

	public static readonly string EVENT_ICON_FILENAME = "_icon";

	// =========================================================================
	// private variables
	// =========================================================================
	private Vector2 EVENT_EMISSION_SIZE = new Vector2(256.0f, 256.0f);
	private Vector2 EVENT_ICON_SIZE = new Vector2(64.0f, 64.0f);

	/// <summary>
	/// Six slots, one per emission index used by EVENT_EMISSION_FILENAME; the loops run to
	/// eEmission.eMax.
	/// </summary>
	private UIAtlas[] m_EmissionAtlas = new UIAtlas[6]; 
	/// <summary>
	/// Load handles matching m_EmissionAtlas by index; an atlas is only fetched for a slot whose
	/// handle is not uint.MaxValue.
	/// </summary>
	private uint[] m_EmissionHandle = new uint[6];

	/// <summary>
	/// Keyed by event character ID; holds a handle from LoadIcon and an atlas that stays null until
	/// CreateAtlas fills it.
	/// </summary>
	private Dictionary<int,ICON_DATA> m_IconDataDictionary = new Dictionary<int, ICON_DATA>();

	// =========================================================================
	// public functions
	// =========================================================================
	// 初期化
	public void Initialize()
	{
		// Marks every slot empty without destroying anything, so calling it while assets are held
		// drops their handles; release first.
		for(uint i=0; i<(uint)CharaMessageParam.eEmission.eMax; i++)
		{
			m_EmissionAtlas[i] = null;
			m_EmissionHandle[i] = uint.MaxValue;
		}

		m_IconDataDictionary.Clear();
	}

	// アイコンデータのロード
	public bool LoadIcon(List<int> iEventCharaIdArray)
	{
		bool bLoad = false;

		ABVersionParam.Element element = ABVersionParam.Get(ABVersionParam.eID.eABVersion_EventChara_001);

		// IDs already in the dictionary are skipped, so duplicates in the list start only one
		// load; returns true if at least one new load began.
		foreach(int charaId in iEventCharaIdArray)
		{
			if(m_IconDataDictionary.ContainsKey(charaId) == false)
			{
				string iconName = element.m_FolderName + EVENT_EMISSION_FILENAME_PREFIX + charaId.ToString("D2") + EVENT_ICON_FILENAME;

				uint handle = DynamicAssetMaker.Instance.CreateAtlas(iconName, element.m_Version, AtlasDynamicMaker.eLoadType.ABundle, 
					clsCommonDefine.eRenderOrder.CommonTexHeight, EVENT_ICON_SIZE.x, EVENT_ICON_SIZE.y, 0, AtlasDynamicMaker.eShader.ZOff);

				ICON_DATA data = new ICON_DATA();
				data.m_uHandle = handle;
				data.m_Atlas = null;

				m_IconDataDictionary.Add(charaId, data);

				bLoad = true;
			}
		}

		return bLoad;
	}

	// キャラデータのロード
	public bool LoadChara(CharaMessageParam.eEmission eEmission, int iEventCharaId)
	{
		bool bLoad = false;

		ABVersionParam.Element element = ABVersionParam.Get(ABVersionParam.eID.eABVersion_EventChara_001);

		// eJoy shares slot 0 with the first emotion, so the check and the load both use slot 0 for
		// it. A slot already holding a handle is kept even if iEventCharaId differs, so
		// ReleaseChara must run before switching characters.
		if(m_EmissionHandle[eEmission == CharaMessageParam.eEmission.eJoy ? 0 : (int)eEmission] == uint.MaxValue)
		{
			//喜びの感情とパニックとデメリットの感情場合は一緒
			if(eEmission == CharaMessageParam.eEmission.eJoy)
			{
				string name = element.m_FolderName + EVENT_EMISSION_FILENAME_PREFIX + iEventCharaId.ToString("D2") + EVENT_EMISSION_FILENAME[0];

				m_EmissionHandle[0] = DynamicAssetMaker.Instance.CreateAtlas(name, element.m_Version, AtlasDynamicMaker.eLoadType.ABundle,
					clsCommonDefine.eRenderOrder.CommonTexHeight, EVENT_EMISSION_SIZE.x, EVENT_EMISSION_SIZE.y, 0, AtlasDynamicMaker.eShader.ZOff);
			}
			else
			{
				string name = element.m_FolderName + EVENT_EMISSION_FILENAME_PREFIX + iEventCharaId.ToString("D2") + EVENT_EMISSION_FILENAME[(int)eEmission];

				m_EmissionHandle[(int)eEmission] = DynamicAssetMaker.Instance.CreateAtlas(name, element.m_Version, AtlasDynamicMaker.eLoadType.ABundle,
					clsCommonDefine.eRenderOrder.CommonTexHeight, EVENT_EMISSION_SIZE.x, EVENT_EMISSION_SIZE.y, 0, AtlasDynamicMaker.eShader.ZOff);
			}

			bLoad = true;
		}

		return bLoad;
	}
	
	// すべての解放
	public void ReleaseAll()
	{
		ReleaseChara();
		ReleaseIcon();
	}

	// キャラデータの解放
	public void ReleaseChara()
	{
		for(uint i=0; i<(uint)CharaMessageParam.eEmission.eMax; i++)
		{
			if(m_EmissionHandle[i] != uint.MaxValue)
			{
				DynamicAssetMaker.Instance.DestroyAsset(m_EmissionHandle[i]);

				m_EmissionHandle[i] = uint.MaxValue;
				m_EmissionAtlas[i] = null;
			}
		}
	}

	// アイコンデータの解放
	public void ReleaseIcon()
	{
		// Only the dictionary is cleared here; fetched icon atlases are dropped with it, and
		// GetIcon on any ID afterwards throws.
		foreach(KeyValuePair<int,ICON_DATA> pair in m_IconDataDictionary)
		{
			if(pair.Value.m_uHandle != uint.MaxValue)
			{
				DynamicAssetMaker.Instance.DestroyAsset(pair.Value.m_uHandle);
			}
		}

		m_IconDataDictionary.Clear();
	}

	// アイコンデータが読み込まれ終了か
	public bool IsEndIcon()
	{
		// Returns true on an empty dictionary, and false as soon as any handle reports its load
		// unfinished.
		foreach(KeyValuePair<int,ICON_DATA> pair in m_IconDataDictionary)
		{
			if(DynamicAssetMaker.Instance.Sync(pair.Value.m_uHandle) == false)
			{
				return false;
			}
		}

		return true;
	}

	// キャラデータが読み込まれ終了か
	public bool IsEndChara()
	{
		for(uint i=0; i<(uint)CharaMessageParam.eEmission.eMax; i++)
		{
			//喜びの感情とパニックとデメリットの感情場合は一緒
			if(i == (uint)CharaMessageParam.eEmission.eJoy)
			{
				continue;
			}

			if(m_EmissionHandle[i] == uint.MaxValue)
			{
				continue;
			}

			if(DynamicAssetMaker.Instance.Sync(m_EmissionHandle[i]) == false)
			{
				return false;
			}
		}

		return true;
	}

	// アトラスの作成
	public void CreateAtlas()
	{
		for(uint i=0; i<(uint)CharaMessageParam.eEmission.eMax; i++)
		{
			//喜びの感情とパニックとデメリットの感情場合は一緒
			if(i == (uint)CharaMessageParam.eEmission.eJoy)
			{
				continue;
			}

			if(m_EmissionHandle[i] != uint.MaxValue && m_EmissionAtlas[i] == null)
			{
				// Takes the first atlas of the handle's array; slots already fetched are left
				// alone, so repeated calls are cheap.
				m_EmissionAtlas[i] = DynamicAssetMaker.Instance.GetAtlasArray(m_EmissionHandle[i])[0];
			}
		}

		// ICON_DATA is a struct and a dictionary cannot be written to while it is enumerated, so
		// the entries are copied into a new dictionary with the atlas filled, then swapped in.
		Dictionary<int, ICON_DATA> iconDataDictionary = new Dictionary<int, ICON_DATA>();

		foreach(KeyValuePair<int,ICON_DATA> pair in m_IconDataDictionary)
		{
			ICON_DATA data = new ICON_DATA();
			data.m_uHandle = pair.Value.m_uHandle;

			if(pair.Value.m_Atlas == null)
			{
				data.m_Atlas = DynamicAssetMaker.Instance.GetAtlasArray(pair.Value.m_uHandle)[0];
			}
			else
			{
				data.m_Atlas = pair.Value.m_Atlas;
			}

			iconDataDictionary.Add(pair.Key, data);
		}

		m_IconDataDictionary = iconDataDictionary;
		
		
		// ダイアログへのアトラスの適用
		UISprite[] spriteEventChara = CastleCharaWindowController.Instance.m_Chara.m_SpriteEventCharaArray;
		
		// The window's sprite array is indexed by emotion and must have at least eMax entries;
		// eJoy takes slot 0's atlas. Each sprite shows the frame named after the atlas texture
		// plus "0000".
		for(uint i=0; i<(uint)CharaMessageParam.eEmission.eMax; i++)
		{
			int num = 0;

			if(i == (uint)CharaMessageParam.eEmission.eJoy)
			{
				if(m_EmissionAtlas[0] != null)
				{
					spriteEventChara[i].atlas = m_EmissionAtlas[0];
					spriteEventChara[i].spriteName = spriteEventChara[i].atlas.spriteMaterial.mainTexture.name + num.ToString("D4");
				}
			}
			else
			{
				if(m_EmissionAtlas[i] != null)
				{
					spriteEventChara[i].atlas = m_EmissionAtlas[i];
					spriteEventChara[i].spriteName = spriteEventChara[i].atlas.spriteMaterial.mainTexture.name + num.ToString("D4");
				}
			}
		}
	}
	
	// アトラス取得
	public UIAtlas GetEmission(CharaMessageParam.eEmission eEmission)
	{
		return m_EmissionAtlas[(int)eEmission];
	}
	
	// アイコンアトラス取得
	public UIAtlas GetIcon(int eventCharaId)
	{
		// Throws KeyNotFoundException for an ID never passed to LoadIcon, and returns null before
		// CreateAtlas has run.
		return m_IconDataDictionary[eventCharaId].m_Atlas;
	}

	// =========================================================================
	// structs
	// =========================================================================
	private struct ICON_DATA
	{
		public UIAtlas	m_Atlas;
		public uint		m_uHandle;
	}
}
