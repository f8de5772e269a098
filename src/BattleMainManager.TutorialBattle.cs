/*
 * Stands in for server replies during the scripted tutorial battle and the versus-CPU battle,
 * filling response objects locally from live unit state. Tutorial_Getturninfo picks one of six
 * SetTurnInfo_Battle01 builders from m_mode and the turn number. Each builder fills data.m_param
 * with a fixed turn number, empty towers, a scripted history of acts and a snapshot of the units
 * in m_unitManager.unitList. Most builders also write skillpoint back onto the live units, so
 * later builders can see values left by earlier ones. VSCPU_Getfieldcondition chooses the CPU
 * battle entry, sets up the first turn, invokes its callback, then creates the units and requests
 * turn info.
 */
using UnityEngine;
using RDHTypes;

public partial class BattleMainManager : MonoBehaviour 
{ 
    /// <summary>
    /// Runs when the support-bonus request answers. In TestMode it returns at once, so the loading
    /// indicator stays on and no return to the castle happens. In every other mode the error check
    /// and the result check lead to the same steps below.
    /// </summary>
    private void callbackSetSupportBonus(RDHBase rd)
	{
		if (mode == eMode.TestMode)
		{
			return;
		}

		// The cast requires rd to be an RDHLocal_BattleSet_Support_Bonus; any other type throws
		// InvalidCastException before the indicator is hidden.
		RDHLocal_BattleSet_Support_Bonus result = (RDHLocal_BattleSet_Support_Bonus)rd;
		if (result.IsErrorHappened())
		{
		}
		else if (result.GetResult() != 0)
		{
		}
        // The indicator is hidden before ReturnToCastle(true), and the tutorial or title handling
        // runs only after that call.
        LoadingIndicater.Instance.Deactivate();
        ReturnToCastle(true);

        // チュートリアルプロジェクトの場合はタイトルに戻らないので、ここで戻しておく
        if( TutorialMainManager.Instance != null )
        {
            TutorialMainManager.Instance.gotoNextState();
        }
        else
        {
            // タイトルに戻る指示が出ていたら戻す
            if( LocalClock.IsReturnTitle() )
            {
                // Reached only when no TutorialMainManager instance exists and LocalClock reports
                // a pending return to the title.
                m_MoveState = 4;
            }
        }


    }



    /// <summary>
    /// Returns true only when all three checks pass. m_mode must be one of the seven listed modes,
    /// isEndProc must be set, and replayMode on the static Instance must be None. That last check
    /// reads Instance, not this object. Example: m_mode EastTurn with isEndProc true gives true
    /// outside a replay and false during one. Any other m_mode gives false whatever isEndProc is.
    /// </summary>
    public bool IsReturnTitleEnable()
    {
        if( m_mode == eMode.SetUp
        || m_mode == eMode.StartEastTurn
        || m_mode == eMode.EastTurn
        || m_mode == eMode.StartWestTurn
        || m_mode == eMode.WestTurn
        || m_mode == eMode.BattleNotStartedYet
        || m_mode == eMode.WaitFadeOut_BattleInit )
        {
            if( isEndProc && Instance.replayMode == eReplayMode.None )
            {
                return true;
            }
        }

        return false;
    }




    // チュートリアル戦闘用の通信処理
    private RDHBattleGetturninfo Tutorial_Getturninfo( int fieldId, bool initData, int turn = 0 )
	{
        // A turn of 0, which is also the default, means the current m_turnCount.
        if( turn == 0 )
        {
            turn = m_turnCount;
        }

        // Starts from a response parsed from empty JSON, and the chosen builder fills its m_param
        // through the ref parameter.
        RDHBattleGetturninfo data = new RDHBattleGetturninfo("{}",null );

        eTurnInfoType turnInfoType = eTurnInfoType.eBattle01_PlayerTurn01 ;
        // While the first turn info is awaited, the turn number is ignored. initData true picks
        // the three-unit turn-0 Init builder, and false picks the four-unit turn-1 Start builder.
        if ( m_mode == eMode.WaitFirstLoadTurnInfo )
        {
            if( initData )
            {
                SetTurnInfo_Battle01_Init( ref data );
            }
            else
            {
                SetTurnInfo_Battle01_Start( ref data );
            }
        }
        else
        {
            // ターンに応じた色々な情報をセットしていこう
            turnInfoType += ( turn - 1 ) ;

            // turnInfoType is eBattle01_PlayerTurn01 moved by turn - 1, so turn 1 selects
            // PlayerTurn01 and turn 3 selects the enum value two steps later. Which case that is
            // depends on how the enum is declared. If the sum matches none of the four cases, no
            // builder runs and data returns as constructed.
            switch( turnInfoType )
            {
               case eTurnInfoType.eBattle01_PlayerTurn01:         { SetTurnInfo_Battle01_PlayerTurn01( ref data ) ;    break; }
               case eTurnInfoType.eBattle01_EnemyTurn01:          { SetTurnInfo_Battle01_EnemyTurn01( ref data ) ;     break; }
               case eTurnInfoType.eBattle01_PlayerTurn02:         { SetTurnInfo_Battle01_PlayerTurn02( ref data ) ;    break; }
               case eTurnInfoType.eBattle01_EnemyTurn02:          { SetTurnInfo_Battle01_EnemyTurn02( ref data ) ;     break; }
            }
        }


        // The builders also change skillpoint on live units, so building a turn has side effects
        // even when the caller does not keep the result.
        return data ;
	}

    /// <summary>
    /// チュートリアル戦闘用の通信処理
    /// </summary>
	/// <param name = "callback">GameServer.Callback</param>
	/// <param name = "fieldId">フィールドID</param>
	/// <param name = "turn">ターン</param>
	private void Tutorial_Gethistory( GameServer.Callback callback , int fieldId, int turn )
	{
		// Passes initData false, so while m_mode is WaitFirstLoadTurnInfo this always runs the
		// Start builder, whatever turn is.
		Tutorial_Getturninfo( fieldId, false, turn ) ;
	}

    /// <summary>
	/// チュートリアル専用 ( メッセージ設定 )
	/// </summary>
	/// <param name="callback"></param>
	/// <param name="message"></param>
	/// <param name="deckId"></param>
	public static void Tutorial_Setmessage( GameServer.Callback callback, string message, int deckId )
	{
		// Builds an empty response from empty JSON and hands it back synchronously, so the
		// caller's callback runs before this method returns.
		RDHBattleSetmessage rd = new RDHBattleSetmessage( "{}" , null );

		// callback must be non-null here, because Invoke on a null delegate throws
		// NullReferenceException.
		callback.Invoke( rd );
	}

	/// <summary>
	/// チュートリアル専用 ( アクション設定 )
	/// </summary>
	/// <param name="callback"></param>
	/// <param name="playerId"></param>
	/// <param name="deckId"></param>
	/// <param name="fieldId"></param>
	/// <param name="tracks"></param>
	/// <param name="act"></param>
	/// <param name="turn"></param>
	public static void Tutorial_Setact( GameServer.Callback callback, int playerId, int deckId, int fieldId, RDHTypes.TrackData[] tracks , RDHTypes.ActData act, int turn )
	{
		// The response is built the same way as in Tutorial_Setmessage and is delivered
		// synchronously at the end.
		RDHBattleSetact rd = new RDHBattleSetact( "{}" , null ) ;
        BattleHistory replayHistory = new BattleHistory();

        // Records the act, deck and player in a BattleHistory entry in the same shape the tutorial
        // builders use for history.
        replayHistory.act = act;
        replayHistory.deckId = deckId;
        replayHistory.playerId = playerId;

        // Null and zero-length inputs both give a zero-length tracks array, so
        // replayHistory.tracks is never null.
        if (tracks != null && tracks.Length > 0)
        {
            replayHistory.tracks = new TrackData[tracks.Length];
            // Copies into a new array of the same length, so the record does not share the
            // caller's array object.
            System.Array.Copy(tracks, replayHistory.tracks, tracks.Length);
        }
        else
        {
            replayHistory.tracks = new TrackData[0];
        }

        switch ((GameServer.eAct)act.act)
        {
            case GameServer.eAct.Attack:
                break;

            case GameServer.eAct.Skill:
                break;

            case GameServer.eAct.Tower:
                break;
        }
        // Unlike Tutorial_Setmessage, a null callback is tolerated and the method then returns
        // without output.
        if (callback != null)
        {
            callback.Invoke(rd);
        }

    }





	/// <summary>
    /// チュートリアル用
    /// </summary>
	/// <param name="data"></param>
	private void SetTurnInfo_Battle01_Init( ref RDHBattleGetturninfo  data )
	{
        // Builds the turn-0 snapshot. It has no history, no towers, no initial units and only the
        // first three entries of unitList.
        data.m_param.serverVersion = 0;
        data.m_param.turn = 0;
        data.m_param.towers = new TowerData[0];
        // east_hp stays at its default {0, 0}, while west_hp is set to fixed values near the end
        // of this method.
        data.m_param.east_hp = new int[2];
        data.m_param.resultCode = 0;
        data.m_param.initial_towers = new TowerData[0];
        data.m_param.initial_units = new BattleUnitData[0];
        data.m_param.history = new BattleHistory[0];
        data.m_param.units = new BattleUnitData[3];

        // The index runs from 0 to 2, so unitList must hold at least three entries.
        for (int i = 0; i < 3; i++)
        {
            data.m_param.units[i] = new BattleUnitData();
            BattleUnit unit = m_unitManager.unitList[i];
            {
                // Writes 2 onto the live unit, and the snapshot's sp copies it below, so every
                // Init unit reports 2.
                unit.skillpoint = 2;
            }
            if (unit != null)
            {
                // deck_cards has the same length as cardData. Slots whose card is null stay null
                // rather than being skipped, so card indices keep their positions.
                data.m_param.units[i].deck_cards = new BattleUnitCard[unit.cardData.Length];
                for (int j = 0; j < unit.cardData.Length; j++)
                {
                    if (unit.cardData[j] != null)
                    {
                        data.m_param.units[i].deck_cards[j] = new BattleUnitCard();
                        data.m_param.units[i].deck_cards[j].cardId = (int)unit.cardData[j].cardID;
                        data.m_param.units[i].deck_cards[j].lv = unit.cardData[j].lv;
                    }
                }

                data.m_param.units[i].deck_id = unit.deckID;
                // deck_name joins the unit name and deck ID, so a unit named "A" with deckID 3
                // gives "A3".
                data.m_param.units[i].deck_name = unit.name + unit.deckID;
                data.m_param.units[i].hp = unit.HP;
                data.m_param.units[i].name = unit.userName;
                data.m_param.units[i].playerId = unit.userID;
                data.m_param.units[i].playerLv = unit.userLv;
                // side is the numeric value of corps. The later builders compare that corps
                // against BattleUtil.eCorps.East.
                data.m_param.units[i].side = (int)unit.corps;
                data.m_param.units[i].sp = unit.skillpoint;
                data.m_param.units[i].statusChange = new StatusChange();
                data.m_param.units[i].statusChangeTurn = new StatusChangeTurn();
                // The grid position's components are cast to int, which truncates toward zero.
                data.m_param.units[i].x = (int)unit.GetGridPos().x;
                data.m_param.units[i].y = (int)unit.GetGridPos().y;
            }
        }

        data.m_param.west_hp = new int[] { 474, 474 };
        // serverTime takes the local clock because no server is involved.
        data.m_param.serverTime = System.DateTime.Now;
    }
	/// <summary>
    /// チュートリアル用
    /// </summary>
    /// <param name="data"></param>
    private void SetTurnInfo_Battle01_Start( ref RDHBattleGetturninfo  data )
	{
        // Builds the turn-1 snapshot from the first four units with an empty history. It also sums
        // HP per side, which Init does not do.
        data.m_param.serverVersion = 0;
        data.m_param.turn = 1;
        data.m_param.towers = new TowerData[0];
        data.m_param.resultCode = 0;
        data.m_param.initial_towers = new TowerData[0];
        data.m_param.history = new BattleHistory[0];
        data.m_param.units = new BattleUnitData[4];

        int player_hp   = 0;
        int enemy_hp    = 0;
        int player_max_hp   = 0;
        int enemy_max_hp    = 0;

        // The index runs from 0 to 3, so unitList must hold at least four entries.
        for (int i = 0; i < 4; i++)
        {
            data.m_param.units[i] = new BattleUnitData();
            BattleUnit unit = m_unitManager.unitList[i];
            {
                unit.skillpoint = 2;
            }
            if (unit != null)
            {
                data.m_param.units[i].deck_cards = new BattleUnitCard[unit.cardData.Length];
                for (int j = 0; j < unit.cardData.Length; j++)
                {
                    if (unit.cardData[j] != null)
                    {
                        data.m_param.units[i].deck_cards[j] = new BattleUnitCard();
                        data.m_param.units[i].deck_cards[j].cardId = (int)unit.cardData[j].cardID;
                        data.m_param.units[i].deck_cards[j].lv = unit.cardData[j].lv;
                    }
                }

                data.m_param.units[i].deck_id = unit.deckID;
                data.m_param.units[i].deck_name = unit.name + unit.deckID;
                data.m_param.units[i].hp = unit.HP;
                data.m_param.units[i].name = unit.userName;
                data.m_param.units[i].playerId = unit.userID;
                data.m_param.units[i].playerLv = unit.userLv;
                data.m_param.units[i].side = (int)unit.corps;
                data.m_param.units[i].sp = unit.skillpoint;
                data.m_param.units[i].statusChange = new StatusChange();
                data.m_param.units[i].statusChangeTurn = new StatusChangeTurn();
                data.m_param.units[i].x = (int)unit.GetGridPos().x;
                data.m_param.units[i].y = (int)unit.GetGridPos().y;

                // Units whose corps is East add to east_hp, and every other corps adds to west_hp.
                // Example: East units at 300/400 and 200/200 give east_hp {500, 600}.
                if( unit.corps == BattleUtil.eCorps.East )
                {
                    player_hp += unit.HP ;
                    player_max_hp += unit.maxHP ;
                }
                else
                {
                    enemy_hp  += unit.HP ;
                    enemy_max_hp += unit.maxHP ;
                }
            }
        }

        data.m_param.initial_units = new BattleUnitData[0];
        data.m_param.east_hp = new int[] { player_hp, player_max_hp };
        data.m_param.west_hp = new int[] { enemy_hp,  enemy_max_hp };
        data.m_param.serverTime = System.DateTime.Now;
    }

	/// <summary>
    /// チュートリアル用
    /// </summary>
    /// <param name="data"></param>
	private void SetTurnInfo_Battle01_PlayerTurn01( ref RDHBattleGetturninfo  data )
	{
        // Builds turn 2 with two scripted history entries, an attack by the first player unit and
        // a move by the second. It is followed by the usual four-unit snapshot.
        BattleUnit unit ;

        int player_hp   = 0;
        int enemy_hp    = 0;
        int player_max_hp   = 0;
        int enemy_max_hp    = 0;

		// 手番
		int turnDir = ownCorps == BattleUtil.eCorps.West ? -1 : 1 ;


        data.m_param.serverVersion = 0;
        data.m_param.turn = 2;
        data.m_param.towers = new TowerData[0];
        data.m_param.resultCode = 0;
        data.m_param.initial_towers = new TowerData[0];
        data.m_param.history = new BattleHistory[2];


		{// [0]はウルミが初期位置で自分の攻撃( relaxイベント枠 )
            
			// 現在の自分( ターン 0 の時は無視される )
			data.m_param.history[0] = new BattleHistory();
			unit = GetPlayerUnit()[0] ;
			data.m_param.history[0].act = new ActData();
			// As the comments in the EnemyTurn02 builder show, act 1 is an attack, 0 a move or
			// wait and 2 a skill.
			data.m_param.history[0].act.act = 1;
			data.m_param.history[0].act.actParam = 0 ;
			data.m_param.history[0].act.deckCardId = 0;

			// 攻撃した座標と
			unit = m_unitManager.GetUnit( LocalSaveDataManager.Instance.GetSystemData().playerID+TWGRP_StateWnd)[0] ;
			// The act's coordinates come from the unit looked up by the ID playerID +
			// TWGRP_StateWnd, so the act points at that unit's square.
			data.m_param.history[0].act.x = (int)unit.GetGridPos().x;
			data.m_param.history[0].act.y = (int)unit.GetGridPos().y;
		
			// 攻撃した結果.
			data.m_param.history[0].results = new ActResult[1];
            // The single result records damage 200 and remainHp 0. Its hp and playerId belong to
            // the unit looked up by that ID, not to the attacker.
            data.m_param.history[0].results[0] = new ActResult();
			// ダメージ
			data.m_param.history[0].results[0].damage = 200 ;
			// 残りのhp
			data.m_param.history[0].results[0].remainHp = 0;
			// 攻撃を受けた側の受けた後のhp
			data.m_param.history[0].results[0].hp = unit.HP;

			// 攻撃を受けたのは
			data.m_param.history[0].results[0].playerId = unit.userID;
			data.m_param.history[0].results[0].deckId = 0;

			// 攻撃した側
			unit = GetPlayerUnit()[0] ;
			// unit is switched back to the first player unit, so deckId and playerId describe the
			// attacker.
			data.m_param.history[0].deckId   = unit.deckID;
			// 討伐報酬
			data.m_param.history[0].drops = new DropData[1];
			// There is one drop entry. kome and zeni are zero, and the cardId is given as a
			// literal.
			data.m_param.history[0].drops[0] = new DropData();
			data.m_param.history[0].drops[0].kome = 0 ;
			data.m_param.history[0].drops[0].zeni = 0;
			data.m_param.history[0].drops[0].cardId = 70000;
			data.m_param.history[0].message = null;
			// 攻撃した側
			data.m_param.history[0].playerId = unit.userID;
			// 移動経路
			data.m_param.history[0].tracks = new TrackData[0];
		}

		{// [1]はロボが移動待機
            


            // 現在の自分( ターン 0 の時は無視される )
			data.m_param.history[1] = new BattleHistory();
			// The second entry uses the player's second unit (index 1) with act 0. The act keeps
			// its current square, and a single track step records where it moves.
			unit = GetPlayerUnit()[1] ;
			data.m_param.history[1].act = new ActData();
			data.m_param.history[1].act.act = 0;
			data.m_param.history[1].act.actParam = 0 ;
			data.m_param.history[1].act.deckCardId = 0;


            // チュートリアル時は、初期位置からどうするか、というのをセットしているだけ
    		data.m_param.history[1].act.x = (int)unit.GetGridPos().x;
			data.m_param.history[1].act.y = (int)unit.GetGridPos().y;
		
			data.m_param.history[1].results = new ActResult[0];
            data.m_param.history[1].deckId   = unit.deckID;
			data.m_param.history[1].drops = new DropData[0];
			data.m_param.history[1].message = null;
			data.m_param.history[1].playerId = unit.userID;

			// 移動した移動経路
			data.m_param.history[1].tracks = new TrackData[1];
			data.m_param.history[1].tracks[0] = new TrackData();
			// ロボの向きで移動
			data.m_param.history[1].tracks[0].x = data.m_param.history[1].act.x + ( TutorialMainManager.STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_X_01  * turnDir );
			data.m_param.history[1].tracks[0].y = data.m_param.history[1].act.y + ( TutorialMainManager.STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_Y_01  * turnDir );
        }

		// The snapshot records units at their current squares, not at the destination of the move
		// in history[1].
		data.m_param.units = new BattleUnitData[4];

		for (int i = 0; i < 4; i++)
        {
            data.m_param.units[i] = new BattleUnitData();
            unit = m_unitManager.unitList[i];
            {
                // skillpoint is set to 2 again, as in Init and Start, before sp copies it.
                unit.skillpoint = 2;
            }
            if (unit != null)
            {
                data.m_param.units[i].deck_cards = new BattleUnitCard[unit.cardData.Length];
                for (int j = 0; j < unit.cardData.Length; j++)
                {
                    if (unit.cardData[j] != null)
                    {
                        data.m_param.units[i].deck_cards[j] = new BattleUnitCard();
                        data.m_param.units[i].deck_cards[j].cardId = (int)unit.cardData[j].cardID;
                        data.m_param.units[i].deck_cards[j].lv = unit.cardData[j].lv;
                    }
                }

                data.m_param.units[i].deck_id = unit.deckID;
                data.m_param.units[i].deck_name = unit.name + unit.deckID;
                data.m_param.units[i].hp = unit.HP;
                data.m_param.units[i].name = unit.userName;
                data.m_param.units[i].playerId = unit.userID;
                data.m_param.units[i].playerLv = unit.userLv;
                data.m_param.units[i].side = (int)unit.corps;
                data.m_param.units[i].sp = unit.skillpoint;
                data.m_param.units[i].statusChange = new StatusChange();
                data.m_param.units[i].statusChangeTurn = new StatusChangeTurn();
                data.m_param.units[i].x = (int)unit.GetGridPos().x;
                data.m_param.units[i].y = (int)unit.GetGridPos().y;

                if( unit.corps == BattleUtil.eCorps.East )
                {
                    player_hp += unit.HP ;
                    player_max_hp += unit.maxHP ;
                }
                else
                {
                    enemy_hp  += unit.HP ;
                    enemy_max_hp += unit.maxHP ;
                }
            }
        }

        data.m_param.initial_units  = new BattleUnitData[0];
        data.m_param.east_hp        = new int[] { player_hp, player_max_hp };
        data.m_param.west_hp        = new int[] { enemy_hp,  enemy_max_hp };
        data.m_param.serverTime     = System.DateTime.Now;
    }

	/// <summary>
    /// チュートリアル用
    /// </summary>
	/// <param name="data"></param>
	private void SetTurnInfo_Battle01_EnemyTurn01( ref RDHBattleGetturninfo  data )
	{
        // Builds turn 3 with one scripted move by the unit found through playerID +
        // TWGRP_SkillWnd, and a snapshot in which that unit already stands at its destination.
        BattleUnit unit;

        int player_hp   = 0;
        int enemy_hp    = 0;
        int player_max_hp   = 0;
        int enemy_max_hp    = 0;


		// 手番
		int turnDir = ownCorps == BattleUtil.eCorps.West ? -1 : 1 ;

        data.m_param.serverVersion = 0;
        data.m_param.turn = 3;
        data.m_param.towers = new TowerData[0];
        data.m_param.resultCode = 0;
        data.m_param.initial_towers = new TowerData[0];
        data.m_param.history = new BattleHistory[1];

		{// [0]はクトリアが前進する
            
			// 現在の自分( ターン 0 の時は無視される )
			data.m_param.history[0] = new BattleHistory();
			// GetUnit's result is indexed at [0], so at least one unit must match that ID.
			unit = m_unitManager.GetUnit( LocalSaveDataManager.Instance.GetSystemData().playerID+TWGRP_SkillWnd)[0] ;
			data.m_param.history[0].act = new ActData();
			data.m_param.history[0].act.act = 0;	// 移動 ( 待機 )
			data.m_param.history[0].act.actParam = 0 ;
			data.m_param.history[0].act.deckCardId = 0;


            data.m_param.history[0].deckId   = unit.deckID;
			data.m_param.history[0].drops = new DropData[0];
			data.m_param.history[0].message = null;
			data.m_param.history[0].playerId = unit.userID;
			data.m_param.history[0].results = new ActResult[0];
			
            {
				// 攻撃した座標と
				data.m_param.history[0].act.x = (int)unit.GetGridPos().x + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_X_01 * turnDir ) ;
				data.m_param.history[0].act.y = (int)unit.GetGridPos().y + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_Y_01 * turnDir );
			
				// 移動経路
				data.m_param.history[0].tracks = new RDHTypes.TrackData[1];
				data.m_param.history[0].tracks[0] = new TrackData();
				data.m_param.history[0].tracks[0].x = (int)unit.GetGridPos().x + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_X_01 * turnDir ) ;
				data.m_param.history[0].tracks[0].y = (int)unit.GetGridPos().y + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_Y_01 * turnDir );
            }

		}

		data.m_param.units = new BattleUnitData[4];

		for (int i = 0; i < 4; i++)
        {
            data.m_param.units[i] = new BattleUnitData();
			unit = m_unitManager.unitList[i] ;
            {
                // Every unit's skillpoint is raised to 5 from this turn on, and sp copies it.
                unit.skillpoint = 5;
            }
            if (unit != null)
            {
                data.m_param.units[i].deck_cards = new BattleUnitCard[unit.cardData.Length];
                for (int j = 0; j < unit.cardData.Length; j++)
                {
                    if (unit.cardData[j] != null)
                    {
                        data.m_param.units[i].deck_cards[j] = new BattleUnitCard();
                        data.m_param.units[i].deck_cards[j].cardId = (int)unit.cardData[j].cardID;
                        data.m_param.units[i].deck_cards[j].lv = unit.cardData[j].lv;
                    }
                }

                data.m_param.units[i].deck_id = unit.deckID;
                data.m_param.units[i].deck_name = unit.name + unit.deckID;
                data.m_param.units[i].hp = unit.HP;
                data.m_param.units[i].name = unit.userName;
                data.m_param.units[i].playerId = unit.userID;
                data.m_param.units[i].playerLv = unit.userLv;
                data.m_param.units[i].side = (int)unit.corps;
                data.m_param.units[i].sp = unit.skillpoint;
                data.m_param.units[i].statusChange = new StatusChange();
                data.m_param.units[i].statusChangeTurn = new StatusChangeTurn();

                // クトリアは移動しておく
				if( unit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID+TWGRP_SkillWnd)
				{
					data.m_param.units[i].x = (int)unit.GetGridPos().x + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_X_01 * turnDir ) ;
					data.m_param.units[i].y = (int)unit.GetGridPos().y + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN01_MOVE_OFFSET_Y_01 * turnDir );
				}
				else
				{
					data.m_param.units[i].x = (int)unit.GetGridPos().x;
					data.m_param.units[i].y = (int)unit.GetGridPos().y;
				}

                if( unit.corps == BattleUtil.eCorps.East )
                {
                    player_hp += unit.HP ;
                    player_max_hp += unit.maxHP ;
                }
                else
                {
                    enemy_hp  += unit.HP ;
                    enemy_max_hp += unit.maxHP ;
                }
            }
        }

        data.m_param.initial_units = new RDHTypes.BattleUnitData[0];
        data.m_param.east_hp = new int[] { player_hp, player_max_hp };
        data.m_param.west_hp = new int[] { enemy_hp,  enemy_max_hp };
        data.m_param.serverTime = System.DateTime.Now;
    }

	/// <summary>
    /// チュートリアル用
    /// </summary>
    /// <param name="data"></param>
	private void SetTurnInfo_Battle01_PlayerTurn02( ref RDHBattleGetturninfo  data )
	{
        // Builds turn 4, in which the first player unit uses its first skill on itself. It is
        // followed by a four-unit snapshot.
        data.m_param.serverVersion = 0;
        data.m_param.turn = 4;
        data.m_param.towers = new TowerData[0];
        data.m_param.resultCode = 0;
        data.m_param.initial_towers = new TowerData[0];
        data.m_param.history = new BattleHistory[1];

		{// [0]はウルミが初期位置で特技を使う
            
			// 現在の自分( ターン 0 の時は無視される )
			data.m_param.history[0] = new BattleHistory();
			BattleUnit unit = GetPlayerUnit()[0] ;
			data.m_param.history[0].act = new ActData();
			data.m_param.history[0].act.act = 2;			// 特技
			// actParam is the unit's first skill ID, and deckCardId reads cardData[0], so that
			// slot must not be null.
			data.m_param.history[0].act.actParam = unit.GetSkill1ID() ;	// 特技ＩＤ
			data.m_param.history[0].act.deckCardId = (int)unit.cardData[0].cardID;

			// 攻撃した座標と
			data.m_param.history[0].act.x = (int)unit.GetGridPos().x ;
			data.m_param.history[0].act.y = (int)unit.GetGridPos().y ;
		
			// 攻撃した結果.
			data.m_param.history[0].results = new ActResult[1];
			// The target is the user itself. Damage is 0, and both remainHp and hp are its current
			// HP.
			data.m_param.history[0].results[0] = new ActResult();
			// ダメージ
			data.m_param.history[0].results[0].damage = 0 ;
			// 残りのhp
			data.m_param.history[0].results[0].remainHp = unit.HP;
			// 攻撃を受けた側の受けた後のhp
			data.m_param.history[0].results[0].hp = unit.HP;

			// 攻撃を受けたのは
			data.m_param.history[0].results[0].playerId = unit.userID;
			data.m_param.history[0].results[0].deckId = 0;

            data.m_param.history[0].results[0].statusChange = new StatusChange();
            // The result carries an atk status change of 1.5 for the skill's effect.
            data.m_param.history[0].results[0].statusChange.atk = 1.5f;

			// スキル使った側の値 
			data.m_param.history[0].deckId   = unit.deckID;
			// 討伐報酬
			data.m_param.history[0].drops = new DropData[0];
			data.m_param.history[0].message = null;
			// 攻撃した側
			data.m_param.history[0].playerId = unit.userID;

			// The single track step is the unit's own square, so the skill is used without moving.
			data.m_param.history[0].tracks = new RDHTypes.TrackData[1];
			data.m_param.history[0].tracks[0] = new TrackData();
			data.m_param.history[0].tracks[0].x = (int)unit.GetGridPos().x ;
			data.m_param.history[0].tracks[0].y = (int)unit.GetGridPos().y ;
		}

              
        data.m_param.units = new BattleUnitData[4];

        int player_hp   = 0;
        int enemy_hp    = 0;
        int player_max_hp   = 0;
        int enemy_max_hp    = 0;

		for (int i = 0; i < 4; i++)
        {
            data.m_param.units[i] = new BattleUnitData();
            BattleUnit unit = m_unitManager.unitList[i];
            {
                // skillpoint is set to 5 on the live unit. sp below is written as the literal 5
                // rather than read back, and both give the same value.
                unit.skillpoint = 5;
            }
            if (unit != null)
            {
                data.m_param.units[i].deck_cards = new BattleUnitCard[unit.cardData.Length];
                for (int j = 0; j < unit.cardData.Length; j++)
                {
                    if (unit.cardData[j] != null)
                    {
                        data.m_param.units[i].deck_cards[j] = new BattleUnitCard();
                        data.m_param.units[i].deck_cards[j].cardId = (int)unit.cardData[j].cardID;
                        data.m_param.units[i].deck_cards[j].lv = unit.cardData[j].lv;
                    }
                }

                data.m_param.units[i].deck_id = unit.deckID;
                data.m_param.units[i].deck_name = unit.name + unit.deckID;
                data.m_param.units[i].hp = unit.HP;
                data.m_param.units[i].name = unit.userName;
                data.m_param.units[i].playerId = unit.userID;
                data.m_param.units[i].playerLv = unit.userLv;
                data.m_param.units[i].side = (int)unit.corps;
                data.m_param.units[i].sp = 5;
                data.m_param.units[i].statusChange = new StatusChange();
                data.m_param.units[i].statusChangeTurn = new StatusChangeTurn();

                data.m_param.units[i].x = (int)unit.GetGridPos().x;
                data.m_param.units[i].y = (int)unit.GetGridPos().y;

                if( unit.corps == BattleUtil.eCorps.East )
                {
                    player_hp += unit.HP ;
                    player_max_hp += unit.maxHP ;
                }
                else
                {
                    enemy_hp  += unit.HP ;
                    enemy_max_hp += unit.maxHP ;
                }

            }
        }

        data.m_param.initial_units = new BattleUnitData[0];
        data.m_param.east_hp = new int[] { player_hp, player_max_hp };
        data.m_param.west_hp = new int[] { enemy_hp,  enemy_max_hp };
        data.m_param.serverTime = System.DateTime.Now;

    }

	/// <summary>
    /// チュートリアル用
    /// </summary>
	/// <param name="data"></param>
	private void SetTurnInfo_Battle01_EnemyTurn02( ref RDHBattleGetturninfo  data )
	{
        // Builds turn 5. First the enemy unit moves and attacks the first player unit for half its
        // HP, then that player unit attacks back for 250. This is the last scripted turn.
        BattleUnit unit ;

        int player_hp   = 0;
        int enemy_hp    = 0;
        int player_max_hp   = 0;
        int enemy_max_hp    = 0;


        data.m_param.serverVersion = 0;
        data.m_param.turn = 5;
        data.m_param.towers = new TowerData[0];
        data.m_param.resultCode = 0;
        data.m_param.initial_towers = new TowerData[0];
        data.m_param.initial_units = new BattleUnitData[0];
        data.m_param.history = new BattleHistory[2];

		// turnDir is computed the same way as in the earlier builders and scales the WESTTURN02
		// offsets below.
		int turnDir = ownCorps == BattleUtil.eCorps.West ? -1 : 1 ;

		{// [0]はクトリアが前進する
        
            // 現在の自分( ターン 0 の時は無視される )
			data.m_param.history[0] = new BattleHistory();
			// The attacker is the unit found through playerID + TWGRP_SkillWnd. unit is reassigned
			// three times in this block, so each field reads whichever unit is current at that
			// point.
			unit = m_unitManager.GetUnit( LocalSaveDataManager.Instance.GetSystemData().playerID+TWGRP_SkillWnd)[0] ;
			data.m_param.history[0].act = new ActData();
			data.m_param.history[0].act.act = 1;	// アタック
			data.m_param.history[0].act.actParam = 0 ;	// 攻撃ではダミー
			data.m_param.history[0].act.deckCardId = 0;	// 攻撃ではダミー

			// 自分のデッキ
			data.m_param.history[0].deckId   = unit.deckID;
			data.m_param.history[0].drops = new DropData[0];
			data.m_param.history[0].message = null;
			data.m_param.history[0].playerId = unit.userID;

			
            data.m_param.history[0].results = new ActResult[1];
            data.m_param.history[0].results[0] = new ActResult();

			// 攻撃対象の場所
			unit = GetPlayerUnit()[0] ;
			// 攻撃した座標と（対象が死んでいる前提をいれる）
			data.m_param.history[0].act.x = (int)unit.GetGridPos().x;
			data.m_param.history[0].act.y = (int)unit.GetGridPos().y;
            // Damage and remaining HP both use integer division of the target's HP. For example,
            // HP 301 gives damage 150 and remainHp 150, because the odd point is dropped from
            // both.
            data.m_param.history[0].results[0].damage = unit.HP/2 ;
			data.m_param.history[0].results[0].remainHp = unit.HP/2;
			data.m_param.history[0].results[0].hp = unit.HP;
			data.m_param.history[0].results[0].playerId = unit.userID;
			data.m_param.history[0].results[0].deckId = 0;
			// The attack carries one track step, the attacker's current square plus the WESTTURN02
			// offset times turnDir.
			data.m_param.history[0].tracks = new RDHTypes.TrackData[1];		// ダミーが１回入る

			// 移動経路
			data.m_param.history[0].tracks[0] = new TrackData();
			// クトリアが初期位置で移動済み
            unit = m_unitManager.GetUnit( LocalSaveDataManager.Instance.GetSystemData().playerID+TWGRP_SkillWnd )[0] ;
            data.m_param.history[0].tracks[0].x = (int)unit.GetGridPos().x + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN02_MOVE_OFFSET_X_00  * turnDir );
            data.m_param.history[0].tracks[0].y = (int)unit.GetGridPos().y + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN02_MOVE_OFFSET_Y_00  * turnDir );
        }

        {// [1]はウルミが攻撃
        
            // 現在の自分( ターン 0 の時は無視される )
			data.m_param.history[1] = new BattleHistory();
            // The second entry is an attack by the first player unit. Its act coordinates are that
            // unit's own square.
            unit = GetPlayerUnit()[0] ;
			data.m_param.history[1].act = new ActData();
			data.m_param.history[1].act.act = 1;	// アタック
			data.m_param.history[1].act.actParam = 0 ;	// 攻撃ではダミー
			data.m_param.history[1].act.deckCardId = 0;	// 攻撃ではダミー

			// 攻撃した座標と
            data.m_param.history[1].act.x = (int)unit.GetGridPos().x;
			data.m_param.history[1].act.y = (int)unit.GetGridPos().y;
		

			
            data.m_param.history[1].results = new ActResult[1];
            data.m_param.history[1].results[0] = new ActResult();

			// 攻撃対象の場所
            unit = m_unitManager.GetUnit( LocalSaveDataManager.Instance.GetSystemData().playerID+TWGRP_SkillWnd )[0] ;
	        // The result targets the enemy unit with damage 250 and remainHp 0, while hp records
	        // that unit's HP before the attack.
	        data.m_param.history[1].results[0].damage = 250 ;
			data.m_param.history[1].results[0].remainHp = 0;
			data.m_param.history[1].results[0].hp = unit.HP;
			data.m_param.history[1].results[0].playerId = unit.userID;
			data.m_param.history[1].results[0].deckId = 0;

			// unit is switched back to the player unit, so deckId and playerId describe the
			// attacker.
			unit = GetPlayerUnit()[0] ;
			data.m_param.history[1].deckId   = unit.deckID;
		
            // 報酬
			data.m_param.history[1].drops = new DropData[1];
			// The single drop gives zeni 100 with no kome and no card.
			data.m_param.history[1].drops[0] = new DropData();
			data.m_param.history[1].drops[0].kome = 0;
			data.m_param.history[1].drops[0].zeni = 100;
			data.m_param.history[1].drops[0].cardId = 0;


			data.m_param.history[1].message = null;
			data.m_param.history[1].playerId = unit.userID;
			data.m_param.history[1].tracks = new RDHTypes.TrackData[0];
			

        }

		data.m_param.units = new BattleUnitData[4];

		for (int i = 0; i < 4; i++)
        {
            data.m_param.units[i] = new BattleUnitData();
            // This builder does not write skillpoint, so sp reports whatever value the unit holds,
            // such as the 5 set by the earlier builders.
            unit = m_unitManager.unitList[i];
 
            if (unit != null)
            {
                data.m_param.units[i].deck_cards = new BattleUnitCard[unit.cardData.Length];
                for (int j = 0; j < unit.cardData.Length; j++)
                {
                    if (unit.cardData[j] != null)
                    {
                        data.m_param.units[i].deck_cards[j] = new BattleUnitCard();
                        data.m_param.units[i].deck_cards[j].cardId = (int)unit.cardData[j].cardID;
                        data.m_param.units[i].deck_cards[j].lv = unit.cardData[j].lv;
                    }
                }

                data.m_param.units[i].deck_id = unit.deckID;
                // Here deck_name is userName, unlike the name plus deckID used by the other
                // builders.
                data.m_param.units[i].deck_name = unit.userName;
                data.m_param.units[i].hp = unit.HP;
                data.m_param.units[i].name = unit.userName;
                data.m_param.units[i].playerId = unit.userID;
                data.m_param.units[i].playerLv = unit.userLv;
                data.m_param.units[i].side = (int)unit.corps;
                data.m_param.units[i].sp = unit.skillpoint;
                data.m_param.units[i].statusChange = new StatusChange();
                data.m_param.units[i].statusChangeTurn = new StatusChangeTurn();

                if( unit.userID == LocalSaveDataManager.Instance.GetSystemData().playerID+TWGRP_SkillWnd)
				{
					// The offset is scaled by turnDir here, as in the history entry above,
					// so on either side the two positions agree.
					data.m_param.units[i].x = (int)unit.GetGridPos().x + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN02_MOVE_OFFSET_X_00 * turnDir ) ;
					data.m_param.units[i].y = (int)unit.GetGridPos().y + ( TutorialMainManager.STATIC_BATTLE01_WESTTURN02_MOVE_OFFSET_Y_00 * turnDir ) ;
				}
				else
				{
					data.m_param.units[i].x = (int)unit.GetGridPos().x;
					data.m_param.units[i].y = (int)unit.GetGridPos().y;
				}
                
                // The HP sums read the live HP before the attacks in this turn's history, so they
                // do not yet include the scripted damage.
                if( unit.corps == BattleUtil.eCorps.East )
                {
                    player_hp += unit.HP ;
                    player_max_hp += unit.maxHP ;
                }
                else
                {
                    enemy_hp  += unit.HP ;
                    enemy_max_hp += unit.maxHP ;
                }

            }
        }

        data.m_param.initial_units = new RDHTypes.BattleUnitData[0];
        data.m_param.east_hp = new int[] { player_hp, player_max_hp };
        data.m_param.west_hp = new int[] { enemy_hp,  enemy_max_hp };
        data.m_param.serverTime = System.DateTime.Now;

        // Turn1の処理が全て終わった
        isFinished = true;

    }

    /// <summary>
    /// Read-only view of m_currentCPUBattle. It holds whatever VSCPU_Getfieldcondition last stored.
    /// </summary>
    public cpu_battle_list.Element currentCPUBattle { get { return m_currentCPUBattle; } }

    // VS CPU戦で初期化時にコールされる
    public void VSCPU_Getfieldcondition( GameServer.Callback callback , int fieldId )
	{
		// The response starts from empty JSON, and only map_id is filled before it is handed to
		// the callback.
		RDHBattleGetfieldcondition rd = new RDHBattleGetfieldcondition("{}", null );

		// プレイアブル用
        if( debugBattleMode )
        {
            // In debugBattleMode the CPU battle is always the CpuBattle_110 entry, whatever the
            // regulation says.
            cpu_battle_list.Element cpuBattle = cpu_battle_list.Get( cpu_battle_list.eID.CpuBattle_110 );
            m_currentCPUBattle = cpuBattle;
        }
        else
        {
            // Otherwise the regulation's battle_id is cast straight to the CPU battle ID enum.
            cpu_battle_list.Element cpuBattle = cpu_battle_list.Get((cpu_battle_list.eID)BattleEntryInfo.regulation.battle_id);            
            m_currentCPUBattle = cpuBattle;
        }

        // A turn_max of 0 or less is replaced by the chosen entry's m_Turn, while a positive value
        // is kept.
        if (BattleEntryInfo.regulation.turn_max < 1) BattleEntryInfo.regulation.turn_max = m_currentCPUBattle.m_Turn;

        // The first-turn setup runs only when m_turnCount is still 0, so a resumed battle keeps
        // its turn and starting side.
        if( m_turnCount == 0 )
        {
            // ターンの最初の数字は1
            m_turnCount = 1 ; 

            // 先手の陣営を決める
            if (BattleEntryInfo.regulation.side_first == 0)
            {
                // Random.Range with ints excludes the upper bound, so i runs from 0 to
                // TWGRP_StateWnd - 1. An odd i gives side 1 and an even i gives side 2; for
                // example, i = 3 gives 1.
                int i = UnityEngine.Random.Range(0, TWGRP_StateWnd);
                BattleEntryInfo.regulation.side_first = ((i & 1) == 1) ? 1 : 2;
                // The chosen side is stored to player data right away, and Save(false) follows, so
                // a restart keeps the same first side.
                BattleEntryInfo.StoreToPlayerData();
            }

            Save(false);
        }
        rd.m_param.map_id = m_currentCPUBattle.m_MapID;


        // The list is cleared first, so only the stored actions for turnHistories[turnCount]
        // remain. If that entry is null, the list stays empty.
        m_actionHistories.Clear();
        var turnHist = turnHistories[turnCount];
        if (turnHist!= null)
        {
            foreach (var act in turnHist.actions)
            {
                m_actionHistories.Add(act);
            }
        }

		// The callback runs before CreateUnitsForVsCPU and GetTurnInfo are called in this method.
		callback.Invoke( rd );

        // CPU戦のユニットを生成
        this.CreateUnitsForVsCPU();

        // Turn info is requested only after the units are created, so the request can read the new
        // unit list.
        this.GetTurnInfo(); 
    }

}
