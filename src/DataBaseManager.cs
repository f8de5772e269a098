using UnityEngine;

/// <summary>
/// Loads the master data: every table the game reads (texts, levels, cards, buildings, areas,
/// missions, the enemy tables...) from xlsDB in the resources, each into its own class. The
/// title starts Load and waits for GetLoadState to turn eLoaded, or eError when a table could not
/// be read, after which it offers to load again.
/// </summary>
public class DataBaseManager
{
	public enum eLoadState
	{
		eNone = 0,
		eLoading,
		eLoaded,
		eError,
	}

	private delegate void LoadFunc( TextAsset text );

	private class Table
	{
		public string m_File;
		public LoadFunc m_Load;
		public Table( string file, LoadFunc load ) { m_File = file; m_Load = load; }
	}

	// The texts come first: the other tables' loaders may already ask for messages.
	private static readonly Table[] TABLES = new Table[]
	{
		new Table( "strings",					GameMessage.Load ),
		new Table( "ABVersionParam",			ABVersionParam.Load ),
		new Table( "LevelParam",				LevelParam.Load ),
		new Table( "ItemParam",					CardParam.Load ),
		new Table( "commander_level",			CardLevelParam.Load ),
		new Table( "commander_evolution",		CardEvolutionParam.Load ),
		new Table( "commander_param_curve",		CardParamCurveParam.Load ),
		new Table( "BattleJobParam",			BattleJobParam.Load ),
		new Table( "BattleSkillParam",			BattleSkillParam.Load ),
		new Table( "BuildingParam",				BuildingParam.Load ),
		new Table( "BuildingAnimParam",			BuildingAnimParam.Load ),
		new Table( "BuildingDirectionParam",	BuildingDirectionParam.Load ),
		new Table( "CastleEffectParam",			CastleEffectParam.Load ),
		new Table( "BGParam",					BGParam.Load ),
		new Table( "CharaMessageParam",			CharaMessageParam.Load ),
		new Table( "CitySkillParam",			CitySkillParam.Load ),
		new Table( "CitySkillParam_Battle",		CitySkillParam_Battle.Load ),
		new Table( "ClanParam",					ClanParam.Load ),
		new Table( "StoreParam",				StoreParam.Load ),
		new Table( "PrefParam",					PrefParam.Load ),
		new Table( "AreaParam",					AreaParam.Load ),
		new Table( "area_points",				AreaGPSParam.Load ),
		new Table( "SpecialityParam",			SpecialityParam.Load ),
		new Table( "MissionParam",				MissionParam.Load ),
		new Table( "SearchParam",				SearchParam.Load ),
		new Table( "cpu_battle_list",			cpu_battle_list.Load ),
		new Table( "cpu_battle_list_talk",		cpu_battle_list_talk.Load ),
		new Table( "cpu_battle_talk",			cpu_talk.Load ),
		new Table( "cpu_party_list",			cpu_party_list.Load ),
		new Table( "cpu_special_busho",			cpu_special_busho.Load ),
		new Table( "cpu_building_unit",			cpu_building_unit.Load ),
		new Table( "cpu_battle_drop_card",		cpu_battle_drop_card.Load ),
		new Table( "cpu_battle_drop_zeni",		cpu_battle_drop_zeni.Load ),
		new Table( "cpu_battle_drop_kome",		cpu_battle_drop_kome.Load ),
	};

	private static DataBaseManager m_Instance = null;
	public static DataBaseManager instanse
	{
		get
		{
			if( m_Instance == null )
			{
				m_Instance = new DataBaseManager();
			}
			return m_Instance;
		}
	}

	private eLoadState m_LoadState = eLoadState.eNone;

	public eLoadState GetLoadState()
	{
		return m_LoadState;
	}

	/// <summary>
	/// Reads every table again. A table that is not there stops the load with eError; the tables
	/// read before it keep their new contents.
	/// </summary>
	public void Load()
	{
		m_LoadState = eLoadState.eLoading;
		foreach( Table table in TABLES )
		{
			TextAsset text = Resources.Load( ABInfo.FLODER_DATABASE + table.m_File, typeof( TextAsset ) ) as TextAsset;
			if( text == null )
			{
				Debug.LogError( "DataBaseManager: " + ABInfo.FLODER_DATABASE + table.m_File + " not found" );
				m_LoadState = eLoadState.eError;
				return;
			}
			table.m_Load( text );
		}
		m_LoadState = eLoadState.eLoaded;
	}
}
