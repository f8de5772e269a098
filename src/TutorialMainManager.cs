/*
 * Static checks read each feature's tutorial progress from the player data and decide whether that
 * tutorial should start, rewriting the stored value to a starting step or to eEnd as they go.
 * Instance methods drive the server calls made inside the tutorial: the flying-get gacha list and
 * draw, profile set, side change and invitation code. Each callback deactivates the loading
 * indicator and, on failure, sets m_State to an earlier step and calls gotoNextState so the flow
 * re-enters from there. KickTutorialProgress reports eight of the stored progress values to the
 * server, and Delete tears down the tutorial UI and restores BGM and ryo.
 */
using UnityEngine;
using RDHTypes;

public partial class TutorialMainManager : MonoBehaviour { 

	/// <summary>
	/// Returns true only when mInstance is null and the main state lies between
	/// ePrologue_00_Explanation and eReduceTime_01_TouchFarm in eState order. Two cases inside that
	/// range return false instead: the gacha steps, and a set cpuBattleClear[999] flag. Both mark
	/// the main tutorial eEnd and save locally, so later calls also return false.
	/// </summary>
	static public bool IsStartNextChapter()
	{
		bool bRet = false;

		if (mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().tutorialState;
			if(state >= eState.ePrologue_00_Explanation && state <= eState.eReduceTime_01_TouchFarm ){
				// A player stopped partway through the gacha steps is not resumed; the state is
				// forced to eEnd so the next story can be reached.
				if(state >= eState.eGacha_00_Explanation && state <= eState.eGacha_03_Explanation ){
					//チュートリアル途中なので次のストーリーに行けるようにフラグだけいれておく
					UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)eState.eEnd;
					LocalSaveDataManager.Instance.Save();
					bRet = false;
				}
				else{
					bool[] cpuBattleClear = UserDataManager.Instance.GetPlayerDataManager().cpuBattleClear;
					// The null check keeps a missing flag array on the resume path (true) rather
					// than the end path.
					if(cpuBattleClear != null && cpuBattleClear[999]){
						UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)eState.eEnd;
						LocalSaveDataManager.Instance.Save();
						bRet = false;
					}
					else{
						bRet = true;
					}
				}
			}
		}
		return bRet;
	}

	/// <summary>
	/// Only an exact eEnd counts as finished; every other value, including 0, returns false.
	/// </summary>
	static public bool IsEndMainTutorial()
	{
		eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().tutorialState;
		if(state == eState.eEnd){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true while the stored GPS state is below eGPS_05_GetSpecial. A stored 0 is moved to
	/// eGPS_01_Explanation, while an in-progress value is kept, so the tutorial resumes where it
	/// stopped. At or past the threshold the value is set to eEnd. Only the in-memory player data
	/// changes here; nothing is saved or sent.
	/// </summary>
	static public bool IsStartGPSTutorial()
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState;
			if(state < eState.eGPS_05_GetSpecial){
				if(UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState == 0){
					UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState = (int)eState.eGPS_01_Explanation;
				}
				bRet = true;
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Same pattern as the GPS check, with eMakeJointly_06_TouchSelect as the threshold and
	/// eMakeJointly_02_TouchCommerce as the first step for a stored 0.
	/// </summary>
	static public bool IsStartMakeJointlyTutorial()
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState;
			if(state < eState.eMakeJointly_06_TouchSelect){
				if(UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState == 0){
					UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState = (int)eState.eMakeJointly_02_TouchCommerce;
				}
				bRet = true;
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Same pattern, with eFriendCastle_08_TouchClose as the threshold and
	/// eFriendCastle_01_TouchFriendIcon as the first step for a stored 0.
	/// </summary>
	static public bool IsStartFriendCastleTutorial()
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState;
			if(state < eState.eFriendCastle_08_TouchClose){
				if(UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState == 0){
					UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState = (int)eState.eFriendCastle_01_TouchFriendIcon;
				}
				bRet = true;
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Unlike the other checks, this one uses &lt;= and always overwrites the value, not only when
	/// it is 0. Any stored value up to eUnitEnpower_04_Explanation, including 0, is set to exactly
	/// that step.
	/// </summary>
	static public bool IsStartEnpowerTutorial()
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState;
			if(state <= eState.eUnitEnpower_04_Explanation){
				UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState = (int)eState.eUnitEnpower_04_Explanation;
				bRet = true;
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Same pattern, with eCastleSelect_07_Explanation as the threshold and
	/// eCastleSelect_00_Explanation as the first step for a stored 0.
	/// </summary>
	static public bool IsStartNewCastleTutorial()
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState;
			if(state < eState.eCastleSelect_07_Explanation){
				if(UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState == 0){
					UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState = (int)eState.eCastleSelect_00_Explanation;
				}
				bRet = true;
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Returns true only if some CPU battle cleared through a completed mission awards a special
	/// busho whose ID is in cardID. When no match is found, the state is left untouched and false
	/// is returned, so the check runs again on a later call. An empty cardID never matches.
	/// </summary>
	static public bool IsStartSpecialBushoTutorial( CardParam.eID[] cardID )
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState;
			if(state <= eState.eSpecialBusho_01_Explanation){
				bool isExistClearCPUBattle = false;
				System.Collections.Generic.List<int> clearCPUBattleIDList = new System.Collections.Generic.List<int>();
				MissionManager missionManager = UserDataManager.Instance.GetMissionManager();

				// The key collection is copied into an int array so that it can be walked by
				// index.
				var missionKeys = MissionParam.GetKeys();
				int[] missionArray = new int[missionKeys.Count]; 
				missionKeys.CopyTo( missionArray, 0 );
				for(int i = 0; i < missionKeys.Count; i++){
					MissionParam.eID missionID = (MissionParam.eID)missionArray[i];
					MissionParam.Element missionParam = MissionParam.Get( missionID );
					if(missionParam != null){
						if(missionParam.m_ConditionID == (int)MissionParam.eCondition.eID_cleardCPU){
							MissionManager.eSuccessState successState = missionManager.GetSuccessState(missionID);
							// Only missions whose success state is eWaitComplete or later count,
							// so a mission that is only in progress adds no battle IDs.
							if(successState >= MissionManager.eSuccessState.eWaitComplete){
								for(int j = 0; j < missionParam.m_ClearCPUBattleIDList.Count; j++){
									int cpuBattleID = missionParam.m_ClearCPUBattleIDList[j];
									// Zero or negative entries in the battle list are skipped.
									if(cpuBattleID > 0){
										clearCPUBattleIDList.Add(cpuBattleID);
									}
								}
							}
						}
					}
				}
				// The isExistClearCPUBattle flag breaks out of all three nested loops at the first
				// match, because a single match is enough.
				foreach(int cpuBattleID in clearCPUBattleIDList){
					cpu_special_busho.Element[] cpuSpecialBushoList = cpu_special_busho.Get(cpuBattleID);
					foreach(cpu_special_busho.Element cpuSpecialBusho in cpuSpecialBushoList){
						foreach(CardParam.eID id in cardID){
							if(cpuSpecialBusho.m_bushoID == (int)id){
								isExistClearCPUBattle = true;
								break;
							}
						}
						if(isExistClearCPUBattle){
							break;
						}
					}
					if(isExistClearCPUBattle){
						break;
					}
				}
				if(isExistClearCPUBattle){
					if(UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState == 0){
						UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState = (int)eState.eSpecialBusho_01_Explanation;
					}
					bRet = true;
				}
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Any value below eEnd restarts the warehouse tutorial from eWareHouse_00_Explanation rather
	/// than from a saved step. Otherwise eEnd is written back.
	/// </summary>
	static public bool IsStartWarehouseTutorial()
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState;
			if(state < eState.eEnd){
				UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState = (int)eState.eWareHouse_00_Explanation;
				bRet = true;
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Same restart-from-first-step rule as the warehouse check, using eSearch_00_Explanation.
	/// </summary>
	static public bool IsStartSearchTutorial()
	{
		bool bRet = false;

		if(mInstance == null){
			eState state = (eState)UserDataManager.Instance.GetPlayerDataManager().searchTutorialState;
			if(state < eState.eEnd){
				UserDataManager.Instance.GetPlayerDataManager().searchTutorialState = (int)eState.eSearch_00_Explanation;
				bRet = true;
			}
			else{
				UserDataManager.Instance.GetPlayerDataManager().searchTutorialState = (int)eState.eEnd;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Draws one card ID by weight from the list stored in CallBackGetFlyinggetList, so that call
	/// must have succeeded first. Each item holds [0] = card ID and [1] = weight. For weights 30,
	/// 0, 70, rateMax is 100; a roll of 45 misses [0,30), skips the zero-weight item, and hits
	/// [30,100), giving the third ID. If no item matches, for example with an empty list,
	/// eCommander_00001_000 is returned.
	/// </summary>
	public CardParam.eID GetGachaID()
	{
		m_gacha_id[0] = CardParam.eID.eCommander_00001_000;
		int len = m_RDHGachaFlyingget_List.items.Length;
		int rateMax = 0;
		for(int i = 0; i < len; i ++){
			rateMax += m_RDHGachaFlyingget_List.items[i][1];
		}

		int randNum = (int)Random.Range(0f, (float)rateMax);
		int offset = 0;
		for(int i = 0; i < len; i ++){
			// Zero-weight items can never be picked and do not move the offset.
			if(m_RDHGachaFlyingget_List.items[i][1] == 0) continue;
			if(randNum >= offset && randNum < offset + m_RDHGachaFlyingget_List.items[i][1]){
				m_gacha_id[0] = (CardParam.eID)m_RDHGachaFlyingget_List.items[i][0];
				break;
			}
			offset += m_RDHGachaFlyingget_List.items[i][1];
		}

		return m_gacha_id[0];
	}


	void PlayBigGGAppearSe()
	{
		SoundManager.Instance.PlaySe(SoundManager.eSE.Tutorial_SE_0001, 1f, 1f);
	}


	/// <summary>
	/// Creates the particle effect only when no handle is held, so repeated calls do not stack
	/// effects. It returns silently if the effect parameter or the asset version entry is missing.
	/// </summary>
	void PlayCherryBlossomsEffect()
	{
		if( m_EffectHandle != uint.MaxValue ) return;

		CastleEffectParam.Element castleEffectParam = CastleEffectParam.Get( CastleEffectParam.eID.eEffect_00001_001 );
		if(castleEffectParam == null) {
			return;
		}

		ABVersionParam.Element abVersionParam = null;
		abVersionParam = ABVersionParam.Get( castleEffectParam.m_ABID );
		if( abVersionParam == null )	{
			return;
		}
		m_EffectHandle = EffectManagerEx.Instance.Create(	abVersionParam.m_FileName, 
														abVersionParam.m_Version,
														clsCommonDefine.eLayer.EffectMiddleGame,
														EffectManagerEx.eType.Particles,
														Vector3.zero);
	}

	void DeleteCherryBlossomsEffect()
	{
		// The handle is reset to uint.MaxValue after deletion so that a later play call can create
		// the effect again.
		if(m_EffectHandle != uint.MaxValue){
			EffectManagerEx.Instance.Delete( m_EffectHandle );
			m_EffectHandle = uint.MaxValue;
		}
	}


	/// <summary>
	/// Progress is reported only for a battle that was actually played. The skip flag is cleared
	/// either way, so it affects just one battle.
	/// </summary>
	public void KickEndBattle()
	{
		if(!m_bSkipBattle){
			KickTutorialProgress();
		}
		m_bSkipBattle = false;
	}	

	/// <summary>
	/// The flags are sent in this order: main, GPS, warehouse, friend castle, new castle, enpower,
	/// special busho, search. The call uses no retry.
	/// </summary>
	public static void KickTutorialProgress()
	{
		GameServer.Player.Tutorial_Progress(
			new GameServer.Callback(CallbackTutorialProgress),
			new GameServer.Player.Tutorial_ProgressParam(){ 
			flag1 = UserDataManager.Instance.GetPlayerDataManager().tutorialState,
			flag2 = UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState,
			flag3 = UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState,
			flag4 = UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState,
			flag5 = UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState,
			flag6 = UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState,
			flag7 = UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState,
			flag8 = UserDataManager.Instance.GetPlayerDataManager().searchTutorialState
			},
			GameServer.eRetry.None);
	}

	/// <summary>
	/// The result is cast and checked, but neither branch takes any action.
	/// </summary>
	static void CallbackTutorialProgress( RDHBase rd )
	{
		RDHPlayerTutorial_Progress rdh = (RDHPlayerTutorial_Progress)rd;
		if( rdh.IsErrorHappened() == false ){
			if(rdh.GetResult() != GameServer.eResult.SUCCESS){
			}
		}
	}

	private void KickGetFlyingGetGachaRewardsList()
	{
		GameServer.Gacha.Flyingget_List(
			new GameServer.Callback( this.CallBackGetFlyinggetList ),
			GameServer.eRetry.DialogRetry,
			null);
	}

	private void CallBackGetFlyinggetList( RDHBase rd )
	{
		// The response is kept in a field because GetGachaID reads its items later.
		m_RDHGachaFlyingget_List = (RDHGachaFlyingget_List)rd;
		
		LoadingIndicater.Instance.Deactivate();
		// On any error, m_State is set back to ePrologue_031_Explanation before gotoNextState, so
		// the flow moves on from that step instead of showing the gacha message.
		if( (m_RDHGachaFlyingget_List.IsErrorHappened() == true) ||
			(m_RDHGachaFlyingget_List.GetResult() != GameServer.eResult.SUCCESS) ){
			m_State = eState.ePrologue_031_Explanation;
			gotoNextState();
			return;
		}

		DispBlackEffect();
		m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1009_0000;
		CharaMessage.Instance.SetUp(m_charaMesIndex, true, m_bGGAppearEffect, true);
		CharaMessage.Instance.Open();

		HideCircleScope(false);
	}


	private void KickGetFlyingGetGacha(int id)
	{
		GameServer.Gacha.Flyingget(
			new GameServer.Callback( this.CallBackFlyinggetGacha ),
			new int[] { id },
			GameServer.eRetry.DialogRetry,
			null);
	}

	private void CallBackFlyinggetGacha( RDHBase rd )
	{
		m_RDHGachaFlyingget = (RDHGachaFlyingget)rd;
		
		LoadingIndicater.Instance.Deactivate();

		bool isRetryEveIfFailed = false;
		if( m_RDHGachaFlyingget.IsErrorHappened() == true ) {
			isRetryEveIfFailed = true;
		}else if( m_RDHGachaFlyingget.GetResult() != GameServer.eResult.SUCCESS ){
			GameServer.eResult eResult = m_RDHGachaFlyingget.GetResult();
			// These three results are treated as an ordinary end of the draw: no cards are added,
			// and the flow goes on to the message like a success. Any other result, or a transport
			// error, sends the flow back to eGacha_06_TouchClose.
			bool isEndProcess =	( eResult == GameServer.eResult.GACHA_FLYING_GET_LIMIT_EXCEEDED ) ||
				( eResult == GameServer.eResult.GACHA_COUNT_EXCEEDED ) ||
				( eResult == GameServer.eResult.GACHA_FLYING_CARD_NOT_EXIST );

			if( isEndProcess == false ) {
				isRetryEveIfFailed = true;
			}
		}else{
			RDHTypes.DeckCard[] cards = m_RDHGachaFlyingget.commanders;
			// Each returned commander is added to the local card manager.
			foreach( RDHTypes.DeckCard item in cards ) {
				// 英傑獲得履歴の追加
				CardData heroData = new CardData(item);
				UserDataManager.Instance.GetCardManager().Add(heroData);
			}
		}

		if( isRetryEveIfFailed == true ) {
			m_State = eState.eGacha_06_TouchClose;
			gotoNextState();
			return;
		}

		DispBlackEffect();
		m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1012_0000;
		CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
		CharaMessage.Instance.Open();

		HideCircleScope(false);
	}



	private void KickPlayerProfileSet()
	{
		GameServer.Player.SetParam setParam;

		// The new name and prefecture come from the tutorial input fields. Gender and the current
		// zeni and kome are sent with them, zeni and kome cast to int.
		setParam = new GameServer.Player.SetParam();
		setParam.name = m_newPlayerName;
		setParam.gender = UserDataManager.Instance.GetPlayerDataManager().gender;
		setParam.location = m_newPref;
		setParam.zeni = (int)UserDataManager.Instance.GetPlayerDataManager().zeni;
		setParam.food = (int)UserDataManager.Instance.GetPlayerDataManager().kome;
		GameServer.Player.Set(new GameServer.Callback(CallBackPlayerProfileSet),setParam,GameServer.eRetry.DialogRetry);
	}

	private void CallBackPlayerProfileSet(RDHBase rd)
	{
		RDHPlayerSet rdh = (RDHPlayerSet)rd;
		LoadingIndicater.Instance.Deactivate();

		if( rdh.IsErrorHappened() == true || rdh.GetResult() != GameServer.eResult.SUCCESS ){
			// An NG_WORD result sends the player back to the input explanation step; any other
			// failure goes to eInputInfo_011_Explanation. The local name and prefecture are
			// updated only on success.
			if(rdh.GetResult() == GameServer.eResult.NG_WORD){
				m_State = eState.eInputInfo_00_Explanation;
				gotoNextState();
			}else{
				m_State = eState.eInputInfo_011_Explanation;
				gotoNextState();
			}
		}else{
			UserDataManager.Instance.GetPlayerDataManager().name = m_newPlayerName;
			UserDataManager.Instance.GetPlayerDataManager().pref = m_newPref;
			gotoNextState();
		}
	}


	private void KickCheckVersion()
	{
		// resType is passed to the version check unchanged.
		int resType = 2;
		GameServer.App.Check_Version( 
			delegate(RDHBase rd){
				if(!rd.IsErrorHappened()) {
					RDHAppCheck_Version rdh = ( RDHAppCheck_Version )rd;

					GameServer.eResult rsc = (GameServer.eResult)rdh.resultCode;

					// Only APPLYING has an effect, setting Version.IsApplying; SUCCESS and
					// OUTDATED do nothing, and neither does an error.
					switch( rsc )
					{
					case GameServer.eResult.SUCCESS:
						break;
					case GameServer.eResult.OUTDATED:
						break;
					case GameServer.eResult.APPLYING:
						Version.IsApplying = true;//メンテ中であることを表すフラグ
						break;
					}
				}
			}
			,"2.7.1",
			resType,
			GameServer.eRetry.None);
	}

	private void kickCorpsChange()
	{
		LoadingIndicater.Instance.Activate(true);
		
		GameServer.Player.Change_SideParam prm;
		prm = new GameServer.Player.Change_SideParam();
		// East maps to side 1 and West to side 2. Any other answer leaves side at its default
		// value.
		if(m_SelectCorps == TitleCorpsSelectWindow.eAnswer.eEast){
			prm.side = 1;
		}else if(m_SelectCorps == TitleCorpsSelectWindow.eAnswer.eWest){
			prm.side = 2;
		}

		GameServer.Player.Change_Side(new GameServer.Callback(callbackCorpsChange),prm,GameServer.eRetry.None);
	}

	private void callbackCorpsChange(RDHBase rd)
	{
		RDHPlayerChange_Side rdh = (RDHPlayerChange_Side)rd;
		LoadingIndicater.Instance.Deactivate();
	
		// PLAYER_SAME_SIDE_SPECIFIED is treated like success and falls through to store the side.
		// Other failures move the flow to eReduceTime_05_GetKomeRyo.
		if( rd.IsErrorHappened() == true || rd.GetResult() != GameServer.eResult.SUCCESS ){
			// 予期せぬエラーです
			if( rd.GetResult()			!= GameServer.eResult.PLAYER_SAME_SIDE_SPECIFIED )
			{
				m_State = eState.eReduceTime_05_GetKomeRyo;
				gotoNextState();
				return;
			}
		}

		// The enum value of the selected answer is stored, not the 1 or 2 sent to the server.
		GlobalData.GetInstance().playerGet.side = (int)m_SelectCorps;
	}

	private void KickInvitationCode()
	{
		// The two results in this filter are exactly the ones that CallBackInvitationCode handles
		// with its own retry dialog.
		System.Collections.Generic.List<GameServer.eResult> fltr = new System.Collections.Generic.List<GameServer.eResult>();
		fltr.Add(GameServer.eResult.INVALID_PARAMETERS);
		fltr.Add(GameServer.eResult.INVITATION_CODE_ALREADY_USED);

		GameServer.Player.Enter_Invitation_Code(
			new GameServer.Callback(CallBackInvitationCode),
			m_InvitaionCodeParam.code,
			GameServer.eRetry.DialogCancel, fltr);
	}

	private void CallBackInvitationCode( RDHBase rd )
	{
		m_RDHPlayerEnter_Invitation_Code = (RDHPlayerEnter_Invitation_Code)rd;
		
		LoadingIndicater.Instance.Deactivate();
		if( m_RDHPlayerEnter_Invitation_Code.IsErrorHappened() == true ||
			m_RDHPlayerEnter_Invitation_Code.GetResult() != GameServer.eResult.SUCCESS){

			// For the two filtered results, a yes/no dialog is opened and m_State is set to
			// eInputInfo_051_SelectRetry without calling gotoNextState, so the flow waits for the
			// player's answer. Any other failure returns to eInputInfo_03_AskInviteID.
			if(m_RDHPlayerEnter_Invitation_Code.GetResult() == GameServer.eResult.INVALID_PARAMETERS ||
				m_RDHPlayerEnter_Invitation_Code.GetResult() == GameServer.eResult.INVITATION_CODE_ALREADY_USED)
			{

				switch(m_RDHPlayerEnter_Invitation_Code.GetResult()){
				case GameServer.eResult.INVALID_PARAMETERS:
					ConfirmWindow.Instance.SetText("入力された招待IDが間違っています。\nもう一度IDを入力しますか？");
					break;
				case GameServer.eResult.INVITATION_CODE_ALREADY_USED:
					ConfirmWindow.Instance.SetText("入力された招待IDはすでに使われています。\nもう一度IDを入力しますか？");
					break;
				}
				ConfirmWindow.Instance.SetSubTitle("確認");
				ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
				ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);

				ConfirmWindow.Instance.Open();
				HideCircleScope(false);

				m_State = eState.eInputInfo_051_SelectRetry;
			}else{
				m_State = eState.eInputInfo_03_AskInviteID;
				gotoNextState();
			}
			return;
		}

		CommonBlackBoardController.Instance.Hide();
		DispBlackEffect();
		m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1028_0000;
		CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
		CharaMessage.Instance.Open();
		HideCircleScope(false);
	}



	public void AdjustRetryAPI() {
		// m_bRetryAPI is set only in these gacha and mission steps, and it is never cleared here.
		if(m_State == eState.eGacha_07_Explanation ||
			m_State == eState.eMission_05_GetReward ||
			m_State == eState.eMission_06_Confirm ||
			m_State == eState.eMission_07_LevelUp ||
			m_State == eState.eMission_08_Explanation
		){
			m_bRetryAPI = true;
		}
	}

	public void SkipMissionClear() {

		// Applies the first mission's reward on top of fixed base values. With a zeni reward of
		// 100, zeni becomes 600; ryo becomes INIT_RYO minus 515. If the mission entry is missing,
		// the currencies are left as they are, but the jump to eChapter01_END still happens.
		MissionParam.Element missionParam = MissionParam.Get(MissionParam.eID.eMission_00001);
		if(missionParam != null){
			UserDataManager.Instance.GetPlayerDataManager().zeni = 500 + missionParam.m_RewardZeni;
			UserDataManager.Instance.GetPlayerDataManager().kome = 200 + missionParam.m_RewardRice;
			UserDataManager.Instance.GetPlayerDataManager().ryo = INIT_RYO - 500 - 15;
		}

		m_State = eState.eChapter01_END;
		gotoNextState ();
	}

	void onClickBarrierHi()
	{
		// The commander detail is closed and the barrier hidden only during the two gacha touch
		// steps.
		if(TutorialMainManager.Instance.GetState() == eState.eGacha_05_TouchYes ||
			TutorialMainManager.Instance.GetState() == eState.eGacha_06_TouchClose ){
			CommanderDetailController.Instance.OnClickCloseButton_Proc();
			m_BarrierHi.gameObject.SetActive(false);
		}
	}

	public void Delete()
	{
		EnableBGPanel();
		HideCircleScope(false);
		// A handle of 0 means no mask atlas is held, so the asset is destroyed at most once.
		if(m_MaskAtlasHandle != 0){
			DynamicAssetMaker.Instance.DestroyAsset( m_MaskAtlasHandle );
			m_MaskAtlasHandle = 0;
		}

		foreach(UnitIcon unitIcon in m_UnitIcons){
			unitIcon.m_spriteChara.atlas = null;//透明picture対応
		}

		checkTutorial = false;
		isStartTutorial = false;
		this.gameObject.SetActive(false);
		HideBlackEffect();
		CharaMessage.Instance.Close();
		
		// The black board stays visible when the tutorial began at the search step. m_startState
		// is then reset to eLoad for the next run.
		if(m_startState != eState.eSearch_00_Explanation){
			CommonBlackBoardController.Instance.Hide();
		}
		m_startState = eState.eLoad;
		
		ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(true);
		
		// Town BGM is restored only when the castle scene manager exists. Day and night pick
		// different tracks, and any other day state leaves the BGM stopped.
		if( CastleMainManager.Instance != null ) {
			SoundManager.Instance.StopBgm(1f);
			if( clsCastleManage.GetDayState() == LocalClock.eDayState.eDay ) {
				SoundManager.Instance.PlayBgm( (int)clsCommonDefine.eBgmIdx.TownDay, 1f, 1f, 1f);
			} else if( clsCastleManage.GetDayState() == LocalClock.eDayState.eNight ) {
				SoundManager.Instance.PlayBgm( (int)clsCommonDefine.eBgmIdx.TownNight, 1f, 1f, 1f);
			}
		}
		// Sets the confirm window's No button back to the No text with white color.
		ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
		SetObjectColor(ConfirmWindow.Instance.m_ButtonNo.gameObject, Color.white);

		//初期化していないはずのryo値が残っていたことがあったので終了時に初期値を入れておく
		UserDataManager.Instance.GetPlayerDataManager().ryo = m_InitialRyo;
	}
}
