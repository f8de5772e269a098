  /*
   * Nested battle processes and the enums of the partial BattleMainManager, all reaching the
   * manager through the static s_battleMgr. PROC_CardABLoading gathers the distinct card texture
   * IDs of every unit's leader and nonzero members and hands them to the shared loader.
   * PROC_MoveUnitBackground walks one unit through a small state machine: Init turns it, deploys
   * its members and hides its icon, and ExecLocal moves it from WaitDeploying to WaitMoving to
   * CallUpMembers and then FinishedMoving. PROC_CallbackBackground runs one delegate from Init.
   */
  using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 戦闘のメイン管理クラス
/// </summary>
public partial class BattleMainManager : MonoBehaviour
{
	#region 定義プロセスクラス

	#region 遷移時待ち処理

	//-------------------------------------------------------------
	// カード画像ロード
	//-------------------------------------------------------------
	private class PROC_CardABLoading : PROC_ABLoading
	{
		/// <summary>
		/// Builds the texture list before anything loads, so the process's starting state is fixed
		/// here rather than in Init.
		/// </summary>
		public PROC_CardABLoading()
		{
			// 戦闘ユニットからカード画像リストを取得
			m_cardList = new List<ABVersionParam.eID>();

			foreach( BattleUnit unit in ProcessBase.s_battleMgr.GetUnitManager().unitList )
			{
				// リーダー
				CardParam.eID cardID = (CardParam.eID)unit.unitID;
				CardParam.Element card = CardParam.Get(cardID);

				// Contains keeps the list free of duplicates: two units sharing a card add its
				// texture ID once.
				if ( card != null  && m_cardList.Contains(card.m_CardTextureID) == false)
				{
					m_cardList.Add(card.m_CardTextureID);
				}

				// サポーター
				foreach(int memberID in unit.membersID )
				{
					// Zero marks an empty member slot and is skipped.
					if ( memberID == 0 )
					{
						continue;
					}

					cardID = (CardParam.eID)memberID;
					card = CardParam.Get(cardID);

					if ( m_cardList.Contains(card.m_CardTextureID) == false)
					{
						m_cardList.Add(card.m_CardTextureID);
					}
				}
			}

			// A positive return from Setup means there is something to wait for. Otherwise the
			// process is finished at once, for example when every texture is already in the list's
			// loaded set or the list is empty.
			if ( s_battleMgr.m_ABLoader.Setup(m_cardList) > 0 )
			{
				m_localState = eLocalState.WaitLoading;
			}
			else
			{
				m_localState = eLocalState.FinishedLoading;
			}

		}

	}


	#endregion


	//-------------------------------------------------------------
	// 戦闘ユニット移動
	//-------------------------------------------------------------
	private class PROC_MoveUnitBackground : ProcessBase
	{
		private enum eLocalState
		{
			WaitDeploying,       // 配置待ち
			WaitMoving,          // 移動待ち
			WaitHitEnemyCallback,// 敵にあたった時の表示待ち（イベントに変更済み）
			WaitScrolling,       // 画面スクロールの待ち（イベントに変更済み）
			CallUpMembers,       // 呼び戻し
			FinishedMoving,      // 終了
		}
		
		/// <summary>
		/// The unit being moved. It is resolved once at construction, and Abort checks it for null.
		/// </summary>
		private BattleUnit m_unit;
		private eLocalState m_localState;
		/// <summary>
		/// Declared but not read in this class.
		/// </summary>
		private ProcessBase m_focusProc;
		
		/// <summary>
		/// Target grid cell. With tracks it is the last track point, so the two arrival checks in
		/// WaitMoving agree.
		/// </summary>
		private Vector2 m_destPos;
		private Vector2 m_endPos;
		private float m_stateCnt;
		private float m_waitCnt;
		private RDHTypes.TrackData[] m_tracks;
		private bool m_forceFollow;
		private bool m_forceStop;
		/// <summary>
		/// Passed in by the caller and also set to true in WaitMoving when the unit stops short of
		/// its target.
		/// </summary>
		private bool m_collideEnemy;
		
		/// <summary>
		/// Tracks must hold at least one point, because the last element is read without a length
		/// check. The path is also stored on the unit's current action.
		/// </summary>
		public PROC_MoveUnitBackground(int userID, int deckID, RDHTypes.TrackData[] tracks, bool collideEnemy)
		{
			m_unit = s_battleMgr.GetUnit(userID, deckID);

			m_tracks = tracks;
			m_destPos   = new Vector2((float)tracks[tracks.Length-1].x, (float)tracks[tracks.Length-1].y);
			// Init replaces this state in every path, with either FinishedMoving or WaitDeploying.
			m_localState = eLocalState.WaitMoving;

			m_forceFollow = false;

			m_collideEnemy = collideEnemy;

			m_unit.currentAction.tracks = tracks;
		}

		/// <summary>
		/// Direct-destination form. m_tracks stays null, so ExecLocal later calls BeginMoving with
		/// m_destPos.
		/// </summary>
		public PROC_MoveUnitBackground(BattleUnit unit, Vector2 gridPos, bool collideEnemy, bool forceFollow=false)
		{
			m_unit = unit;
			m_destPos   = gridPos;
			m_localState = eLocalState.WaitMoving;

			m_forceFollow = forceFollow;

			m_collideEnemy = collideEnemy;
		}
		
		override protected void Init()
		{
			Vector2 dif = m_destPos - m_unit.GetGridPos();
			// The distance is measured in grid cells. Target (3,4) from (3,4) gives 0, and the
			// process ends with nothing done; a neighbouring cell gives 1 and goes on.
			if( dif.magnitude < 0.5f ) //　移動がなかったら
			{
				// 終了
				m_localState = eLocalState.FinishedMoving;
				return;
			}

			// Turning needs at least two points. The direction comes from the first step,
			// converted to background space before GridManager.GetDirection.
			if( m_tracks != null && m_tracks.Length > 1 )
			{
				// 方向転換

				Vector2 difBGPos = s_battleMgr.GetGridManager().GridPosToBGPos( new Vector2( (float)m_tracks[1].x, (float)m_tracks[1].y ) )
						 - s_battleMgr.GetGridManager().GridPosToBGPos( new Vector2( (float)m_tracks[0].x, (float)m_tracks[0].y ) );

				m_unit.SetDirection( GridManager.GetDirection( difBGPos ) );
			}

			// 呼び戻し
			bool ret = m_unit.DeployMembers();
			if( ret == false )
			{
				// 配置できない時は配置なし
			}
			
			m_localState = eLocalState.WaitDeploying;
				
			// The movable-area overlay is hidden only when the moving unit is the one the manager
			// currently has selected, matched by both userID and deckID.
			if( s_battleMgr.m_battleUnit != null &&
				s_battleMgr.m_battleUnit.userID == m_unit.userID &&
				s_battleMgr.m_battleUnit.deckID == m_unit.deckID )
			{
				s_battleMgr.HideMovableArea();
			}

			// The icon is hidden while moving; WaitMoving sets its alpha back to 1 on arrival.
			s_battleMgr.GetIconManager().SetAlpha( m_unit, 0f );
		}

		override protected void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.WaitDeploying: //　配置通信待ち
				{
					// Waits until deployment completes before starting movement. Tracks take
					// priority over the bare destination.
					if( m_unit.deployed == true )
					{
						if( m_tracks != null )
						{
							m_unit.BeginMoving( m_tracks);
						}
						else
						{
							m_unit.BeginMoving( m_destPos );
						}

						m_stateCnt = 0f;
						m_localState = eLocalState.WaitMoving; 
					}
				}
				break;

			case eLocalState.WaitMoving : //　動き逹待ち
				//移動待ち
				{
					m_stateCnt += Time.deltaTime;
					// Any state other than Move counts as having stopped.
					if( m_unit.GetState() != BattleUnit.eState.Move ) //　移動終了検知
					{
						if( m_collideEnemy == false )
						{
							// Stopping anywhere but the target counts as a collision. For example,
							// target (5,2) but stopped at (4,2) sets m_collideEnemy.
							if( ( m_tracks != null && m_unit.GetGridPos() != new Vector2( (float)m_tracks[m_tracks.Length-1].x, (float)m_tracks[m_tracks.Length-1].y ) ) ||
								m_unit.GetGridPos() != m_destPos )
							{
								m_collideEnemy = true;
							}
						}

						// 行動前ユニットの座標とアイコン座標の補正
						s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_unit.GetGridPosBeforeMove(), BATTLEICON_OFFSET_X);

						// 行動後ユニットの座標とアイコン座標の補正
						s_battleMgr.SetOffsetBattleIcon_TargetPos(m_unit, m_destPos, BATTLEICON_OFFSET_X);

						// Runs after both icon offsets are set, then the icon is shown again and
						// drawn with the disabled-action colour.
						m_unit.RedeployMembers(true);

						s_battleMgr.GetIconManager().SetAlpha( m_unit, 1f );

						s_battleMgr.GetIconManager().Get(m_unit.userID, m_unit.deckID).SetDisableActionColor();

						m_localState = eLocalState.CallUpMembers;
					}
				}
				break;
				
			// Takes a single call, after which isFinished becomes true.
			case eLocalState.CallUpMembers:
				{
					// 自豪隊の呼び戻し
					m_unit.CallUpMembers();
					m_localState = eLocalState.FinishedMoving;
				}
				break;
			}
		}

		public bool IsForceStop()
		{
			return m_forceStop;
		}

		/// <summary>
		/// Always reports WaitMoveUnit, whatever the local state.
		/// </summary>
		override public eState state
		{
			get
			{
				return eState.WaitMoveUnit;
			}
		}
		
		override public bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.FinishedMoving ); 
			}
		}

		/// <summary>
		/// The base abort runs first. Movement is then cancelled and hit info cleared, unless the
		/// unit is null, which is logged instead.
		/// </summary>
		override public void Abort()
		{
			base.Abort();

			if( m_unit == null )
			{
				Debug.LogError( "Error : PROC_MoveUnitBackground::Abort" );
				return;
			}

			Vector2 currentGridPos = m_unit.GetGridPos();

			m_unit.CancelMoving();
			m_unit.ClearHitInfo();
		}
	}
	
	//-------------------------------------------------------------
	// コールバック
	//-------------------------------------------------------------
	private class PROC_CallbackBackground : ProcessBase
	{
		/// <summary>
		/// Must be non-null: Init invokes it directly and ToString reads its method name.
		/// </summary>
		private Callback m_callback = null;

		public PROC_CallbackBackground(Callback cb)
		{
			m_callback = cb;
		}
		override protected void Init()
		{
			m_callback();
		}

		/// <summary>
		/// Names the process by the callback's method, which makes it readable in logs.
		/// </summary>
		public override string ToString()
		{
			return m_callback.Method.Name;
		}
	}
	#endregion


	//!< ターン情報タイプ
	//-------------------------------------------------------------
	private enum eTurnInfoType : int
	{
		/// <summary>
		/// Values are explicit, 0 through 3, alternating player and enemy turns.
		/// </summary>
		eBattle01_PlayerTurn01 = 0,  // 東の軍：戦闘準備01
		eBattle01_EnemyTurn01  = 1,  // 西の軍：戦闘準備01
		eBattle01_PlayerTurn02 = 2,  // 東の軍：戦場動向01
		eBattle01_EnemyTurn02  = 3,  // 西の軍：戦場動向01
	};
	


	//! モード
	public enum eMode
	{
		None = 0,					//!< なしぃ

		SetUp,
		WaitLoadMapData,			//!< マップデータロード待ち
		WaitLoadData,				//!< サーバデータ受信待ち
		WaitRecieveBattleInfo,      //!< サーバデータ受信待ち
		WaitFirstLoadTurnInfo,      //!< 先頭ターンの情報ロード待ち
		FirstmoveRoulette,			//!< ルーレット演出

		BattleStart,				//!< 戦闘開始演出

		StartEastTurn,				//!< 東軍開始
		EastTurn,					//!< 東軍

		StartWestTurn,				//!< 西軍開始
		WestTurn,					//!< 西軍

		TurnChange,					//!< ターン交代

		BattleFinish,				//!< 戦闘終了
		AskPropose,					//!< プロポーズ

		ResultConfirmation,			//!< 結果確定通信
		ConfirmPlayHistory,			//!< 結果確定通信
		ConfirmPlayHistoryCurrent,			//!< 結果確定通信
		TurnActionsPlayRequest,  //!< ターン再生リクエスト
		TurnActionsPlaying,		 //!< ターン再生中
		TurnActionsFinished,	 //!< ターン再生終了

		OpenReplayWindow,			//!< リプレイウィンドウオープン

		Replay,						//!< リプレイ

		BattleNotStartedYet,		//!< 戦闘は始まらなかった(戦場のリンクPTが足りない)

		WaitFadeOut_BattleInit,		//!< フェードアウト待ち(戦闘エンド演出用)
		ErrorFriendPropose,			//!< プロポーズ可能な時間ではない

		WaitProcess,				//!< プロセスの待ち
		WaitWatchingModeFinish,		// 観戦の終了待ち
		WaitTween,					//!< TweenPositionの待ち
		TestMode,					//!< テストモード（結果送信の完了処理を行わない）
	};


	//! データの再生モード
	public enum eReplayMode
	{
		None,			//!< リプレイではない
		OnlyLog,		//!< ログ記録時（戦闘画面では画面表示される）
		Normal,			//!< 経過ターンの記録から再生
		Continuation,	//!< フレンドの行動ターンの記録から再生
		Current,		//!< 現在のターンから再生
		Skip,			//!< スキップ再生する
	};


	//! 選択モード
	private enum eSelectionMode
	{
		Unknown = 0,
		Grid,
		Object,
		WestSquad,
		EastSquad,
		SelfSquad,
		OppositionSquad,
		UnitOnAttackRange,
	};


	//! 状態
	public enum eState
	{
		None = 0,

		Main,							//!< メイン。コマンド選択へ

		WaitSelectUnit,					//!< ユニット選択待ち
		WaitDoomCntDown,				//!< デビ館のカウントダウンを待ってたり
		WaitInfo,						//!< 戦闘情報表示中
		WaitUnitInfo,					//!< ユニット情報表示中

		WaitCommand,					//!< コマンド選択待ち
		WaitTentativeMove,				//!< 仮の移動先設定待ち

		/// <summary>
		/// The state reported by PROC_MoveUnitBackground for its whole run.
		/// </summary>
		WaitMoveUnit,					//!< ユニット移動演出状況 isFinisedでユニットの移動状況確認したりする
		WaitMoveDecision,				//!< 移動の決定待ち

		WaitAfterMove,					//!< 移動後のコマンド選択待ち

		
		WaitAttackSelection,            //!< 攻撃可能エリア選択待ち 倍率選択もこれ
		WaitAttackTargetSelection,		//!< 攻撃したいユニットのタッチ待ち
		WaitAttackDecision,				//!< 攻撃対象の選択確定待ち
		WaitAttack,						//!< 攻撃演出

		WaitBuildDecision,				//!< 建築スキルの使用選択待ち（使う／使わない）
		WaitBuild,						//!< 建築演出中


		WaitSkill,						//!< スキル演出中
		WaitDeadAnime,					//!< その行動で死んだ演出待ち
		WaitTreasureBox,				//!< 倒して出た宝箱演出待ち
		WaitSkillSelect,				//!< １つスキル選択
		WaitSkillDetail,				//!< 選択したユニットのスキル詳細を見る
		WaitSkillDecision,				//!< スキルを使うか決定待ち
		WaitSkillEffect,				//!< スキルエフェクト演出の待ち
	};
	

	//! コマンドメニュータイプ
	private enum eCommandType
	{
		All = 0,		//!< 全部
		Cancel,			//!< 取り消きり
		Info_Cancel,		// 情報／取消
	};
	//! コマンドメニューのボタンタイプ
	private enum eCommandButton
	{
		Info = 0,		//!< 情報
		Attack,			//!< 攻撃
		Skill,			//!< スキル
		Build,			// 建築
		Wait,			// 待機
		Cancel,			//!< 取り消し

		/// <summary>
		/// Equals the button count: Info through Cancel are 0 to 5, so Max is 6.
		/// </summary>
		Max,
	};

	//!< 状態終了命令の種類
	private enum eFinishEffect : int
	{
		None = 0,
		TurnEnd,
		WaitCharaMessage,
		EndMessage,
		EndBattle,
		Result,
		WaitClose,
	};


	
	//! 攻撃方法を特定する為のタイプ
	public enum eAttackType : int
	{
		None = 0,
		CloseRangeAttack,// 近接戦闘        
		RushAttack,      // 突撃攻撃        
		ShootBowAttack,  // 射撃_弓         
		ShootGunAttack,  // 射撃_銃         
		NinjaAttack,     // 忍者必殺        
		GunCavalryAttack,// 銃兵隊必殺      
	}



	/// <summary>
	/// スキルで使えるプロセスデリゲート
	/// </summary>
	public delegate void Callback();


	//! 隠したいモードのタイプ
	public enum ehiddenUIType
	{
		None,							//!< 無し 
		ThreeWayDL,						//!< 三つ巴のダメージレート
		EnemyIcon,						//!< 敵キャラのアイコン
		PlayerIcon,						//!< プレイヤーキャラのアイコン
		All,							//!< 全て
	};

}
