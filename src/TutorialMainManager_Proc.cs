/*
 * Runs one step of the castle tutorial's state machine each time Proc is called, after first
 * waiting for a mask atlas to finish loading. Each case handles one m_State value, and most follow
 * one of two shapes. In the first, a one-time setup runs while isInitializeInProc is true and then
 * clears the flag. In the second, CharaMessageProc, a window answer or a manager state is polled
 * until it allows gotoNextState, SkipNextState or an end routine. Setup steps often aim a circular
 * touch scope by filling nextTouchablePos and nextTouchableSize before StartCircleScope. Jumps
 * write m_State directly before calling gotoNextState, and finished tutorials store eEnd as an int
 * in a PlayerDataManager field.
 */
using UnityEngine;

/// <summary>
/// 城チュートリアルメインマネージャー.
/// 内部処理(State毎).
/// </summary>
public partial class TutorialMainManager : MonoBehaviour {
	/// <summary>
	/// Every call first resolves the pending mask atlas, then dispatches on m_State. No case runs
	/// until that atlas load has synced. Each case is written to be polled repeatedly: setup blocks
	/// guard themselves with isInitializeInProc, and the waiting branches simply return when their
	/// condition is not met yet.
	/// </summary>
	private void Proc() {
		// マスク画像読み込みだけ先にやる
		if (this.mbLoadingMaskAtlas) {
			// 読み込み待ち
			if (!DynamicAssetMaker.Instance.Sync( this.m_MaskAtlasHandle ) ) {
				// 抜けます
				return;
			}

			// アトラス登録が終わったら黒画像読み込み待ちへ
			UIAtlas[] aResult = DynamicAssetMaker.Instance.GetAtlasArray( this.m_MaskAtlasHandle );

			// 黒テクスチャ設定
			this.m_MaskBG.atlas = aResult[0];
			this.m_MaskBG.spriteName = "maskTex0000";
			// Black with alpha 145/255 (about 0.57), so the mask darkens the screen without hiding
			// it completely.
			this.m_MaskBG.color		= new Color( 0.0f, 0.0f, 0.0f, 145f/255f );
			
			// Clearing the flag makes this atlas block a one-time step. Later calls go straight to
			// the switch and never fetch the atlas again.
			this.mbLoadingMaskAtlas = false;
		}
		
		// Cases that do nothing only wait for m_State to be changed by other code. Proc itself
		// never leaves those states.
		switch(this.m_State){
		/*---------------------------------------
			●プロローグpart1
		---------------------------------------*/
		case eState.ePrologue_00_Explanation:
			// Both conditions must hold for the setup path. While either is false, including while
			// the castle is not yet in eMain, control falls through to the else-if and
			// CharaMessageProc(false) is polled instead.
			if (this.isInitializeInProc && CastleMainManager.Instance.GetState() == CastleMainManager.eState.eMain) {
				// Two-phase startup. On the call where the fade-in has ended, the castle data is
				// fixed and a fade-out is started. On a later call where the fade-out has ended,
				// the opening message is shown and the init flag is cleared.
				if (LoadAnimManager.Instance.IsEndFadeIn()) {
					//ゲーム進行に入ったのでダウンロードした城に決定する
					CastleMainManager.Instance.SetCastleDataFromAdminToolData();
					// The castle scale and the cherry-blossom effect are applied in the same call
					// as FadeOut, so they happen under the fade rather than after the message
					// opens.
					LoadAnimManager.Instance.FadeOut();

					//城の拡大率変更
					CastleMainManager.Instance.GetGridManager().m_ScalingPanel.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);

					// 桜エフェクト再生
					PlayCherryBlossomsEffect();
				}
				else if (LoadAnimManager.Instance.IsEndFadeOut()) {
					// The loading indicator stays up until the fade-out completes, then the first
					// prologue message (1001_0000) is opened.
					LoadingIndicater.Instance.Deactivate();
					//FadeOutが完了したら説明表示
					m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1001_0000;
					CharaMessage.Instance.SetUp( m_charaMesIndex, true, false, true );
					CharaMessage.Instance.Open();
					m_BarrierFront.SetActive( false );
					// Clearing isInitializeInProc here is what switches this state from the
					// startup phase to polling CharaMessageProc in later calls.
					this.isInitializeInProc = false;
				}
			}
			else if (CharaMessageProc(false)) {
				// The prologue message has finished according to CharaMessageProc(false), so the
				// tutorial moves on.
				this.gotoNextState();
			}
			break;
		case eState.ePrologue_001_Explanation:
			// One-time setup: m_fadeBlack is made fully transparent, the big GG object is shown
			// with its appear effect, and message 1002_0000 is opened.
			if (this.isInitializeInProc) {
				// 画面を黒くするテクスチャをアルファ0にする
				m_fadeBlack.alpha = 0.0f;
				
				// 黄金GG表示
				m_BigGG.SetActive(true);
				// フラグ生成エフェクト
				m_BigGG.GetComponent<TweenScale>().Reset();
				// Both tweens are reset before being enabled, so the scale and alpha animations
				// replay from their start values each time this state is entered rather than
				// resuming where they stopped.
				m_BigGG.GetComponent<TweenAlpha>().Reset();
				m_BigGG.GetComponent<TweenScale>().enabled = true;
				m_BigGG.GetComponent<TweenAlpha>().enabled = true;
				// The appear sound is started in the same call as the tweens so that audio and
				// animation begin together.
				PlayBigGGAppearSe();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1002_0000;
				CharaMessage.Instance.SetUp( m_charaMesIndex, true, false, true );
				CharaMessage.Instance.Open();
				m_BarrierFront.SetActive( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(true)) {
				this.gotoNextState();
			}
			break;
		case eState.ePrologue_002_Explanation:
			// A message-only step: it holds until CharaMessageProc(true) returns true, then
			// advances.
			if( CharaMessageProc(true) ) {
				this.gotoNextState();
			}
			break;
		case eState.ePrologue_003_Explanation:
			// Same as the previous step: it waits on CharaMessageProc(true) and then advances.
			if (CharaMessageProc(true)) {
				this.gotoNextState();
			}
			break;
		case eState.ePrologue_01_FadeOut:
			// Nothing happens until the character message window reports eOpen. Close is then
			// requested once and the state advances in the same call, so Close is issued only
			// once.
			if (CharaMessage.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
				CharaMessage.Instance.Close();
				this.gotoNextState();
			}
			break;
		case eState.ePrologue_02_Explanation:
			// Opens message 1006_0000. Unlike the neighbouring steps it does not touch the GG
			// effect, and it waits with CharaMessageProc(false).
			if (this.isInitializeInProc) {
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1006_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				m_BarrierFront.SetActive( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.ePrologue_03_Explanation:
			// Repeats the GG appear sequence from ePrologue_001_Explanation, but hides the circle
			// scope with HideCircleScope(false) instead of deactivating m_BarrierFront.
			if (this.isInitializeInProc) {
				// 画面を黒くするテクスチャをアルファ0にする
				m_fadeBlack.alpha = 0.0f;
				
				// 黄金GG表示
				m_BigGG.SetActive(true);
				// フラグ生成エフェクト
				m_BigGG.GetComponent<TweenScale>().Reset();
				// The alpha tween is reset as well as the scale tween, so both replay from the
				// beginning.
				m_BigGG.GetComponent<TweenAlpha>().Reset();
				m_BigGG.GetComponent<TweenScale>().enabled = true;
				m_BigGG.GetComponent<TweenAlpha>().enabled = true;
				PlayBigGGAppearSe();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1007_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(true)) {
				this.gotoNextState();
			}
			break;
		case eState.ePrologue_031_Explanation:
			// A message-only step; it advances when CharaMessageProc(true) returns true.
			if (CharaMessageProc(true)) {
				this.gotoNextState();
			}
			break;

		/*---------------------------------------
		 	●ガチャ
		---------------------------------------*/
		case eState.eGacha_00_Explanation:
			// WaitCallAPIProc is called on every pass of this state, before the message is
			// checked, so any pending API handling keeps running while the message is shown.
			WaitCallAPIProc();
			if (CharaMessageProc(false)) {
				// Clears m_bGGAppearEffect when leaving. The if is equivalent to assigning false
				// unconditionally.
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eGacha_01_TouchBattle:
			// eGacha_01_TouchBattle has no per-call work here and stays until m_State is changed
			// outside Proc.
			break;
		case eState.eGacha_02_TouchGacha:
			if (this.isInitializeInProc) {
				// The scope target comes from CastleMainManager.GetButtonPos keyed by the current
				// state. Its diameter is SCOPE_END_SIZE indexed by the state's int value, used for
				// both axes, so the scope is always circular. Every state that calls
				// StartCircleScope needs an entry in that array at its enum position.
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eGacha_03_Explanation:
			// The API wait runs every call. The message is only set up once the load animation's
			// fade-out has ended, and until then CharaMessageProc(false) is polled through the
			// else-if.
			WaitCallAPIProc();
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				// The black backdrop is shown before message 1010_0000 opens, and the touch scope
				// is hidden while the explanation is on screen.
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1010_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eGacha_04_TouchRGacha:
			// eGacha_04_TouchRGacha does no per-call work and waits for an outside change of
			// m_State.
			break;
		case eState.eGacha_05_TouchYes:
			if (this.isInitializeInProc) {
				// While the gacha confirm window is still opening, its close button is greyed on
				// each call if the button exists. Once the window is open, the scope is placed on
				// m_ButtonRyo and the init flag is cleared, which ends the polling.
				if (ShopGachaManager.Instance.m_ConfirmWindow.GetWindowState() == CommonWindowController.eWindowState.eOpening) {
					if (ShopGachaManager.Instance.m_ConfirmWindow.m_ButtonClose != null) {
						SetObjectColor(ShopGachaManager.Instance.m_ConfirmWindow.m_ButtonClose.gameObject, Color.gray);
					}
				}
				else if (ShopGachaManager.Instance.m_ConfirmWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
					this.nextTouchablePos = ShopGachaManager.Instance.m_ConfirmWindow.m_ButtonRyo.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					// m_bDispScope is cleared after StartCircleScope, as in the other
					// confirm-window states.
					this.m_bDispScope = false;
					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eGacha_06_TouchClose:
			// First call opens message 1011_0000 and hides the scope. Once that message finishes,
			// the black board and a confirm dialog are opened, but this case itself does not call
			// gotoNextState.
			if (this.isInitializeInProc) {
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1011_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			// 説明が終わった
			else if (CharaMessageProc(false)) {
				// The black board goes on the NguiFrontGame layer before the dialog is opened.
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );

				//後処理でダイアログが閉じる前にガチャそのものを閉じるのでその順を遵守するタイミングにてダイアログを開く
				ConfirmWindow.Instance.SetSubTitle( "確認" );
				// The dialog gets fixed Japanese sub-title and body text plus the standard Yes/No
				// labels before Open is called, so it appears fully filled in.
				ConfirmWindow.Instance.SetText( "この武将でよろしいですか？" );
				ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
				ConfirmWindow.Instance.SetNoButtonText(  ConfirmWindow.eButtonText.eNo );
				ConfirmWindow.Instance.Open();
			}
			break;
		case eState.eGacha_07_Explanation:
			// WaitCallAPIProc runs every call alongside the message poll.
			WaitCallAPIProc();
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;

		/*---------------------------------------
			●攻略(城)
		---------------------------------------*/
		case eState.eIAffairs_00_Explanation:
			// Same shape as the other explanation steps, but m_bGGAppearEffect is passed as the
			// third SetUp argument, so the GG effect flag set elsewhere controls how this message
			// opens.
			if (this.isInitializeInProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1013_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, m_bGGAppearEffect, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				// The GG effect flag is cleared after use so later messages do not pick it up.
				if (m_bGGAppearEffect) {
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eIAffairs_01_TouchIcon:
			// eIAffairs_01_TouchIcon waits here without per-call work.
			break;
		case eState.eIAffairs_02_Explanation:
			// Setup is deferred until the fade-out has ended. Until then, CharaMessageProc(false)
			// is polled through the else-if.
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1014_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				// This step leaves through SkipNextState instead of gotoNextState.
				this.SkipNextState();
			}
			break;
		case eState.eIAffairs_04_Explanation:
			// These IAffairs states have no per-call work in Proc and are left when m_State is
			// changed elsewhere.
			break;
		case eState.eIAffairs_05_TouchGG:
			break;
		case eState.eIAffairs_06_Explanation:
			// A message-only step that advances once CharaMessageProc(false) returns true.
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eIAffairs_07_TouchDecision:
			break;
		case eState.eIAffairs_08_TouchYes:
			// Same handling as the gacha confirm: the No button is greyed while the shared
			// ConfirmWindow opens, and once it is open the scope is centred on m_ButtonYes.
			if (this.isInitializeInProc) {
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpening) {
					// m_ButtonNo is passed straight to SetObjectColor without .gameObject, unlike
					// the close buttons elsewhere.
					SetObjectColor(ConfirmWindow.Instance.m_ButtonNo, Color.gray);
				}
				else if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
					this.nextTouchablePos = ConfirmWindow.Instance.m_ButtonYes.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.m_bDispScope = false;
					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eIAffairs_10_DispScroll:
			// The API wait runs each call, and the step ends only when CastleMainManager is back
			// in eMain.
			WaitCallAPIProc();
			if (CastleMainManager.Instance.GetState() == CastleMainManager.eState.eMain) {
				this.gotoNextState();
			}
			break;

		/*---------------------------------------
			●食料生産(城)
		---------------------------------------*/
		case eState.eMakeFarm_00_Explanation:
			// This explanation deactivates m_BarrierFront rather than calling HideCircleScope, and
			// passes the GG flag into SetUp.
			if (this.isInitializeInProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1018_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, m_bGGAppearEffect, true);
				CharaMessage.Instance.Open();
				m_BarrierFront.SetActive(false);
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				if (m_bGGAppearEffect) {
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eMakeFarm_00_TouchShop:
			// eMakeFarm_00_TouchShop waits without per-call work.
			break;
		case eState.eMakeFarm_01_TouchFood:
			// Waits for the castle list screen (eList) before aiming the scope at the food button
			// from GetButtonPos. Until then each call does nothing.
			if (this.isInitializeInProc && CastleMainManager.Instance.GetState() == CastleMainManager.eState.eList) {
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eMakeFarm_02_TouchFarm:
			// All three must hold: init pending, the list showing eShopMeal, and the fade-out
			// finished. That ensures the farm button's position is read after the shop screen has
			// settled.
			if (this.isInitializeInProc && CastleMainManager.Instance.m_List.GetState() == CastleListManager.eState.eShopMeal && LoadAnimManager.Instance.IsEndFadeOut()) {
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eMakeFarm_03_TouchDecision:
			// The scope is fixed on m_ButtonArray[1], the second building-menu button, once the
			// castle reaches eBuildPosSelect. If the button order changes, this index must change
			// with it.
			if (this.isInitializeInProc && CastleMainManager.Instance.GetState() == CastleMainManager.eState.eBuildPosSelect) {
				this.nextTouchablePos = CastleMainManager.Instance.m_BuildingMenu.m_ButtonArray[1].transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;

		/*---------------------------------------
			●時間短縮(城)
		---------------------------------------*/
		case eState.eReduceTime_000_ZoomToFarm:
			// Opens message 1019_0000 with the black backdrop and hidden scope, then waits for it
			// to finish.
			if (this.isInitializeInProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1019_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if ( CharaMessageProc( false ) ) {
				this.gotoNextState();
			}
			break;
		case eState.eReduceTime_00_Explanation:
			// A second explanation, 1020_0000, set up the same way as the previous step.
			if (this.isInitializeInProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1020_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if ( CharaMessageProc( false ) ) {
				this.gotoNextState();
			}
			break;
		case eState.eReduceTime_01_TouchFarm:
			// eReduceTime_01_TouchFarm waits with no per-call work.
			break;
		case eState.eReduceTime_011_TouchExtension:
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				// Finds the building-menu button whose answer is eExtention. The loop breaks
				// before incrementing, so index is that button's position; if it is the third
				// button, index ends at 2.
				int index = 0;
				foreach (CastleBuildingMenuButtonController menuButton
					in CastleMainManager.Instance.m_BuildingMenu.m_ButtonArray)
				{
					if (menuButton.GetAnswer() == CastleBuildingMenuController.eAnswor.eExtention)
						break;

					index++;
				}
				// The scope is placed on whichever slot the search found, so the target follows
				// the menu layout instead of a fixed index.
				this.nextTouchablePos = CastleMainManager.Instance.m_BuildingMenu.m_ButtonArray[index].transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eReduceTime_012_TouchOK:
			if (this.isInitializeInProc) {
				// Until the extension confirm window is open, its close button is greyed on every
				// call if present. On the call where it is open, the scope goes on the Ryo cost
				// label, the close button is greyed once more and the init flag is cleared.
				if (CastleMainManager.Instance.m_BuildExtentionConfirmWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
					this.nextTouchablePos = CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_TextRyoCost.gameObject.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.m_bDispScope = false;
					if (CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose != null) {
						SetObjectColor(CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose.gameObject, Color.gray);
					}
					this.isInitializeInProc = false;
				}
				else if (CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose != null) {
					SetObjectColor(CastleMainManager.Instance.m_BuildExtentionConfirmWindow.m_ButtonClose.gameObject, Color.gray);
				}
			}
			break;
		case eState.eReduceTime_013_Explanation:
			// A message-only step that advances when CharaMessageProc(false) returns true.
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eReduceTime_014_TouchFarm:
			if (this.isInitializeInProc) {
				// The target is the object at the fixed grid cell (GRID_TARGET_POS_X,
				// GRID_TARGET_POS_Y). Its world position is read once and used as the scope
				// centre.
				this.nextTouchablePos = CastleMainManager.Instance.GetObjectManager().GetObjectByGridPos(new Vector2(GRID_TARGET_POS_X, GRID_TARGET_POS_Y)).transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eReduceTime_02_TouchRT:
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				// Same search as the extension step, but for the eReduceTime answer. index is the
				// first button position with that answer.
				int index = 0;
				foreach (CastleBuildingMenuButtonController menuButton
					in CastleMainManager.Instance.m_BuildingMenu.m_ButtonArray)
				{
					if (menuButton.GetAnswer() == CastleBuildingMenuController.eAnswor.eReduceTime)
						break;

					index++;
				}
				this.nextTouchablePos = CastleMainManager.Instance.m_BuildingMenu.m_ButtonArray[index].transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eReduceTime_03_TouchRyo:
			if (this.isInitializeInProc) {
				// Greys m_BackButton while the reduce-time window is opening. Aiming also needs
				// the castle to be in eWaitConfirmReduceTime, so a window that is open while the
				// castle is in another state leaves both branches idle.
				if (CastleMainManager.Instance.m_ReduceTimeConfirmWindow.GetWindowState() == CommonWindowController.eWindowState.eOpening) {
					SetObjectColor(CastleMainManager.Instance.m_ReduceTimeConfirmWindow.m_BackButton.gameObject, Color.gray);
				}
				else if (CastleMainManager.Instance.m_ReduceTimeConfirmWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen
					&&	 CastleMainManager.Instance.GetState() == CastleMainManager.eState.eWaitConfirmReduceTime) {
					this.nextTouchablePos = CastleMainManager.Instance.m_ReduceTimeConfirmWindow.m_TextCost.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.m_bDispScope = false;
					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eReduceTime_04_Explanation:
			// A message-only step that advances when CharaMessageProc(false) returns true.
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eReduceTime_05_GetKomeRyo:
			if (this.isInitializeInProc) {
				//終端処理待ち状態にしておく
				this.isInitializeInProc = false;
				// m_State is overwritten before gotoNextState is called, so the advance proceeds
				// from eRequestFriend_02_LevelUp rather than from this step.
				m_State = eState.eRequestFriend_02_LevelUp;
				this.gotoNextState();
			}
			break;

		/*---------------------------------------
			●共同生産(城)
		---------------------------------------*/
		case eState.eMakeJointly_00_Explanation:
			if (this.isInitializeInProc) {
				// Uses the black board on the NguiFrontGame layer instead of DispBlackEffect, then
				// opens message 1035_0000 with the GG flag.
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiFrontGame );
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1035_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, m_bGGAppearEffect, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				// When the message ends, m_State is set to eMakeJointly_03_TouchGoldMine before
				// gotoNextState, so progress continues from that state.
				m_State = eState.eMakeJointly_03_TouchGoldMine;
				this.gotoNextState();
			}
			break;
		case eState.eMakeJointly_01_TouchShop:
			// eMakeJointly_01_TouchShop waits with no per-call work.
			break;

		case eState.eMakeJointly_02_TouchCommerce:
			// Waits for the castle list (eList) before placing the scope on the commerce button.
			if (this.isInitializeInProc && CastleMainManager.Instance.GetState() == CastleMainManager.eState.eList)
			{
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;

		case eState.eMakeJointly_03_TouchGoldMine:
			// Needs the list in eShopCommerce and the fade-out finished before the gold-mine
			// button position is read.
			if (this.isInitializeInProc && CastleMainManager.Instance.m_List.GetState() == CastleListManager.eState.eShopCommerce && LoadAnimManager.Instance.IsEndFadeOut()) {
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eMakeJointly_04_TouchYes:
			// Once the ConfirmWindow is open, the scope is only hidden. No target is set for this
			// step.
			if (this.isInitializeInProc && ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			break;
		case eState.eMakeJointly_041_Explanation:
			if (CharaMessageProc(false)) {
				// When this explanation ends, StopTutorial is called instead of advancing to
				// another state.
				StopTutorial();
			}
			break;
		case eState.eMakeJointly_05_TouchPartner:
			if (this.isInitializeInProc) {
				// WaitCallAPIProc is only called while setup is pending. Setup itself waits until
				// the load animation stops playing.
				WaitCallAPIProc();
				if (!LoadAnimManager.Instance.IsPlaying()) {
					// Casts the cooperation-building list controller out of m_ListControllerArray
					// by the eShopBuildingCooper index. An entry of another type would throw
					// InvalidCastException.
					FriendTableListController listController = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eShopBuildingCooper];
					// The sort controls, back button and close button are greyed and their
					// colliders disabled, so only the list can be touched.
					// eMakeJointly_06_TouchSelect restores every one of them, so the two blocks
					// must stay matched.
					SetObjectColor(listController.m_SortObject, Color.gray);
					foreach (var collider in listController.m_SortObject.GetComponentsInChildren<BoxCollider>()) {
						collider.enabled = false;
					}
					SetObjectColor(CastleMainManager.Instance.m_List.m_BackButton.gameObject, Color.gray);
					CastleMainManager.Instance.m_List.m_BackButton.GetComponent<BoxCollider>().enabled = false;
					SetObjectColor(CastleMainManager.Instance.m_List.m_CloseButton.gameObject, Color.gray);
					CastleMainManager.Instance.m_List.m_CloseButton.GetComponent<BoxCollider>().enabled = false;
					HideCircleScope( false );

					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eMakeJointly_06_TouchSelect:
			// The controller is fetched on every call, even on calls where the setup condition
			// below is false.
			FriendTableListController friendListController = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eShopBuildingCooper];
			// Waits for the balloon on the friend list to be open, then aims the scope at its
			// m_Button1.
			if (this.isInitializeInProc && friendListController.m_Balloon.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
				this.nextTouchablePos = friendListController.m_Balloon.m_Button1.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				// Restores white colour and enabled colliders on everything
				// eMakeJointly_05_TouchPartner disabled.
				SetObjectColor(friendListController.m_SortObject, Color.white);
				foreach (var collider in friendListController.m_SortObject.GetComponentsInChildren<BoxCollider>()) {
					collider.enabled = true;
				}
				SetObjectColor(CastleMainManager.Instance.m_List.m_BackButton.gameObject, Color.white);
				CastleMainManager.Instance.m_List.m_BackButton.GetComponent<BoxCollider>().enabled = true;
				SetObjectColor(CastleMainManager.Instance.m_List.m_CloseButton.gameObject, Color.white);
				CastleMainManager.Instance.m_List.m_CloseButton.GetComponent<BoxCollider>().enabled = true;
				this.isInitializeInProc = false;
			}
			break;
		case eState.eMakeJointly_07_TouchDecision:
			// Only hides the scope once the castle reaches eBuildPosSelect.
			if (this.isInitializeInProc && CastleMainManager.Instance.GetState() == CastleMainManager.eState.eBuildPosSelect) {
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			break;
		case eState.eMakeJointly_071_Explanation:
			if (CharaMessageProc(false)) {
				// As with eMakeJointly_041_Explanation, the end of this message calls
				// StopTutorial.
				StopTutorial();
			}
			break;
		case eState.eMakeJointly_08_Explanation:
			// Opens message 1037_0000 over the black backdrop and deactivates m_BarrierFront.
			if (this.isInitializeInProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1037_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				m_BarrierFront.SetActive( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;

		/*---------------------------------------
			●加勢申請(城)
		---------------------------------------*/
		case eState.eRequestFriend_00_TouchYes:
			// Waits for the friend application window to be open, then centres the scope on the
			// window's own transform.
			if (this.isInitializeInProc && CastleMainManager.Instance.m_FriendApplicationWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
				this.nextTouchablePos = CastleMainManager.Instance.m_FriendApplicationWindow.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();

				// m_bSetArrow is turned on and m_bDispScope cleared, and the black board goes on
				// the NguiHeightGame layer.
				this.m_bSetArrow = true;
				this.m_bDispScope = false;
				
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

				this.isInitializeInProc = false;
			}
			break;
		case eState.eRequestFriend_01_Explanation:
			// WaitCallAPIProc runs every call, including the call that opens message 1038_0000.
			WaitCallAPIProc();
			if (this.isInitializeInProc) {
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1038_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eRequestFriend_02_LevelUp:
			if (this.isInitializeInProc) {
				// Marks the joint-production tutorial finished: eEnd is stored as an int in
				// makeJointlyTutorialState before KickTutorialProgress.
				m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().makeJointlyTutorialState = (int)m_State;
				KickTutorialProgress();
				this.isInitializeInProc = false;
			}
			break;

		/*---------------------------------------
		 	●収穫物受取(城)
		---------------------------------------*/
		case eState.eCollect_00_Explanation:
			// Clears the GG flag when the message ends, then advances.
			if (CharaMessageProc(false)) {
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eCollect_01_TouchRiceHouse:
			if (this.isInitializeInProc) {
				// Scope on the storehouse rice button.
				this.nextTouchablePos = CastleStorehouse.Instance.m_ButtonKome.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eCollect_02_TouchMoneyHouse:
			if (this.isInitializeInProc) {
				// Scope on the storehouse money button.
				this.nextTouchablePos = CastleStorehouse.Instance.m_ButtonZeni.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eCollect_03_Explanation:
			// A message-only step that advances when CharaMessageProc(false) returns true.
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;

		/*---------------------------------------
			●軍師ミッションチュートリアル[城スクロール]
		---------------------------------------*/
		case eState.eMission_00_DispDummyMissionScroll:
			// eMission_00_DispDummyMissionScroll waits with no per-call work.
			break;
		case eState.eMission_01_DispMissionScroll:
			// Advances as soon as the scroll controller's character window reports eOpen. The flag
			// is cleared first so the next state starts its own setup.
			if (this.isInitializeInProc && 
				CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.GetWindowState() == CastleCharaWindowController.eWindowState.eOpen) {

				this.isInitializeInProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eMission_02_Explanation:
			// eMission_02_Explanation does nothing here.
			break;
		case eState.eMission_03_TouchMission:
			// Hides the scope once the scroll controller reaches eDispClearMissionMessage.
			if (this.isInitializeInProc && CastleMainManager.Instance.castleScrollDirectionController.state == CastleScrollDirectionController.eState.eDispClearMissionMessage) {
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			break;
		case eState.eMission_04_DispDetail:
			if (this.isInitializeInProc) {
				// Until the reward-confirm state is reached, the right and close buttons are
				// greyed each call. On that state they are greyed once more, the right button's
				// collider is disabled and the scope is aimed at m_ButtonLeft.
				if (CastleMainManager.Instance.castleScrollDirectionController.state == CastleScrollDirectionController.eState.eDispClearMissionGetRewardConfirm) {
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.gameObject, Color.gray);
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonClose.gameObject, Color.gray);
					CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.GetComponent<BoxCollider>().enabled = false;
					this.nextTouchablePos = CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonLeft.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.m_bDispScope = false;
					this.isInitializeInProc = false;
				}
				else {
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.gameObject, Color.gray);
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonClose.gameObject, Color.gray);
				}
			}
			break;
		case eState.eMission_05_GetReward:
			if (this.isInitializeInProc) {
				// Like the previous step, but waits for eDispClearMissionContributionConfirm,
				// shows m_Arrow instead of a scope, and calls WaitCallAPIProc only while still
				// waiting.
				if (CastleMainManager.Instance.castleScrollDirectionController.state == CastleScrollDirectionController.eState.eDispClearMissionContributionConfirm) {
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.gameObject, Color.gray);
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonClose.gameObject, Color.gray);
					CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.GetComponent<BoxCollider>().enabled = false;
					HideCircleScope( false );
					this.m_Arrow.SetActive(true);
					this.isInitializeInProc = false;
				}
				else {
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonRight.gameObject, Color.gray);
					SetObjectColor(CastleMainManager.Instance.castleScrollDirectionController.m_CharaWindow.m_ButtonClose.gameObject, Color.gray);
					WaitCallAPIProc();
				}
			}
			break;
		case eState.eMission_06_Confirm:
			// eMission_06_Confirm has no conditions and advances on the first call it sees.
			this.gotoNextState();
			break;
		case eState.eMission_07_LevelUp:
			break;
		case eState.eMission_08_Explanation:
			if (CharaMessageProc(true)) {
				// Jumps to eChapter01_END before gotoNextState, so the advance proceeds from that
				// state.
				m_State = eState.eChapter01_END;
				this.gotoNextState();
			}
			break;
		
		/*---------------------------------------
			●GPSチュートリアル(GPSにて呼ばれる部分を全てオーバーライド)
		---------------------------------------*/
		case eState.eGPS_00_OpenReport:
			// Holds until the ErrorWindow reports a button press, then closes it and advances.
			if (ErrorWindow.Instance.IsPushButton()) {
				ErrorWindow.Instance.Close();
				this.gotoNextState();
			}
			break;
		case eState.eGPS_01_Explanation:
			// Clears the GG flag when the message ends, then advances.
			if (CharaMessageProc(false)) {
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eGPS_02_TouchGPS:
			if (this.isInitializeInProc) {
				// Opens the location window and advances in the same call without waiting for it.
				CastleMainManager.Instance.OpenLocationWindow();
				this.isInitializeInProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eGPS_03_DispWindow:
			if (this.isInitializeInProc) {
				// Until the location manager reaches eConfirm, only the barrier is managed. Once
				// it does, the scope is centred on the location manager's transform and the black
				// board is shown on NguiHeightGame.
				if(CastleMainManager.Instance.m_LocationManager.GetState() != LocationManager.eState.eConfirm)
				{
					//確認ウィンドウまでは何も処理をしない
					if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen ||
					    ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
					{
						//ダイアログの出ている間はタッチを止める
						if (m_BarrierFront.activeSelf)
						{
							m_BarrierFront.SetActive(false);
						}
					} else if (!m_BarrierFront.activeSelf)
					{
						m_BarrierFront.SetActive(true);
					}
				} else {
					this.nextTouchablePos = CastleMainManager.Instance.m_LocationManager.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();


					this.m_bDispScope = false;
					
					CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );

					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eGPS_031_Explanation:
			// Before the character message opens, the barrier is toggled the same way as in
			// eGPS_03_DispWindow. Once the message is open, the barrier is forced off and the
			// message is polled.
			if (CharaMessage.Instance.GetWindowState() != CommonWindowController.eWindowState.eOpen)
			{
				//説明表示開始前は何も処理をしない
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen ||
				    ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen)
				{
					//ダイアログの出ている間はタッチを止める
					if (m_BarrierFront.activeSelf)
					{
						m_BarrierFront.SetActive(false);
					}
				} else if (!m_BarrierFront.activeSelf)
				{
					m_BarrierFront.SetActive(true);
				}
			}
			else
			{
				m_BarrierFront.SetActive(false);
				if (CharaMessageProc(false)) {
					//チュートリアル終了準備
					StopTutorial();
				}
			}
			break;
		case eState.eGPS_04_GetZeni:
			// eGPS_04_GetZeni only runs the API wait each call.
			WaitCallAPIProc();
			break;
		case eState.eGPS_05_GetSpecial:
			// Waits for the location manager's eSPItem state and then centres the scope on the
			// location manager.
			if (this.isInitializeInProc && CastleMainManager.Instance.m_LocationManager.GetState() == LocationManager.eState.eSPItem)
			{
				this.nextTouchablePos = CastleMainManager.Instance.m_LocationManager.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.m_bDispScope = false;
				this.isInitializeInProc = false;
			}
			break;
		case eState.eGPS_051_GetBuilding:
			if (this.isInitializeInProc && CastleMainManager.Instance.m_LocationManager.GetState() == LocationManager.eState.eBuilding)
			{
				// On eBuilding the scope goes on the location character window's close button.
				this.nextTouchablePos = CastleMainManager.Instance.m_LocationManager.m_CharaWindow.m_ButtonClose.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.m_bDispScope = false;

				this.isInitializeInProc = false;
			}
			break;
		case eState.eGPS_052_GetReward:
			if (this.isInitializeInProc && CastleMainManager.Instance.m_LocationManager.GetState() == LocationManager.eState.eRewardConfirm)
			{
				// On eRewardConfirm the scope goes on the right button.
				this.nextTouchablePos = CastleMainManager.Instance.m_LocationManager.m_CharaWindow.m_ButtonRight.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.m_bDispScope = false;
				this.isInitializeInProc = false;
			}
			break;
		case eState.eGPS_053_TouchConfirm:
			if (this.isInitializeInProc && CastleMainManager.Instance.m_LocationManager.GetState() == LocationManager.eState.eTweetConfirm)
			{
				// On eTweetConfirm the scope goes on the left button, and the right button's back
				// and text sprites are greyed.
				this.nextTouchablePos = CastleMainManager.Instance.m_LocationManager.m_CharaWindow.m_ButtonLeft.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.m_bDispScope = false;
				CastleMainManager.Instance.m_LocationManager.m_CharaWindow.m_SpriteRightButtonBack.color = Color.gray;
				CastleMainManager.Instance.m_LocationManager.m_CharaWindow.m_SpriteRightButtonText.color = Color.gray;

				this.isInitializeInProc = false;
			}
			break;
		case eState.eGPS_06_LevelUp:
			if (this.isInitializeInProc)
			{
				//終端処理待ち状態にしておく
				this.isInitializeInProc = false;
				
				// When unrockBuilding is set, m_State is replaced with eGPS_061_Explanation before
				// gotoNextState, so the advance proceeds from that state. The flag is reset
				// afterwards in both cases so it does not carry over.
				if (this.unrockBuilding)
				{
					//建物解放の説明を出す
					this.m_State = eState.eGPS_061_Explanation;
				}
				this.gotoNextState();
				//建物解放フラグの初期化
				this.unrockBuilding = false;
			}
			break;
		//建物解放の説明
		case eState.eGPS_061_Explanation:
			if (this.CharaMessageProc(false))
			{
				// Stores eEnd in gpsTutorialState, kicks progress, then re-enables the background
				// panel.
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState = (int)this.m_State;
				KickTutorialProgress();
				
				EnableBGPanel();
			}
			break;
		
		case eState.eGPS_07_Explanation:
			if (this.CharaMessageProc(false))
			{
				// Same ending as eGPS_061_Explanation, reached without the building explanation.
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().gpsTutorialState = (int)this.m_State;
				KickTutorialProgress();
				
				EnableBGPanel();
			}
			break;
		/*---------------------------------------
			●名前入力(タイトル)
		---------------------------------------*/
		case eState.eInputInfo_00_Explanation:
			// Clears the GG flag when the message ends, then advances.
			if (CharaMessageProc(false)) {
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eInputInfo_01_InputName:
			if (isInitializeInProc) {
				string placeHolderText = string.Empty;
				// Random.Range with int bounds excludes the upper value, so randIndex is 0 or 1
				// and one of the two default names is always chosen.
				int randIndex = UnityEngine.Random.Range(0, 2);
				switch(randIndex){
				case 0:
					placeHolderText = GameMessage.Get(GameMessage.eID.DefaultName1);
					break;
				case 1:
					placeHolderText = GameMessage.Get(GameMessage.eID.DefaultName2);
					break;
				}

				// ブラックボード表示する(画面操作不可)
				CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

				m_NameInputWindow.SetDefaultText(placeHolderText);
				m_NameInputWindow.Open();
				isInitializeInProc = false;
			}
			else {
				// Only an eComplete answer stores the text and starts closing. The state advances
				// on whichever later call sees the window fully eClose.
				TitleNameInputWindow.eAnswer answer = m_NameInputWindow.GetAnswer();
				if (answer == TitleNameInputWindow.eAnswer.eComplete) {
					m_newPlayerName = m_NameInputWindow.GetInputText();
					m_NameInputWindow.Close();
				}

				if (m_NameInputWindow.GetWindowState() == CommonWindowController.eWindowState.eClose) {
					this.gotoNextState();
				}
			}
			break;
		case eState.eInputInfo_011_Explanation:
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eInputInfo_012_InputPref:
			// On eDecide the prefecture is stored as an int and the window closed immediately, so
			// the eClose check below usually passes in the same call.
			TitlePrefSelectWindow.eAnswer prefSelectAnswer = m_PrefSelectWindow.GetAnswer();
			if (prefSelectAnswer == TitlePrefSelectWindow.eAnswer.eDecide) {
				m_newPref = (int)m_PrefSelectWindow.GetSelectedPref();
				m_PrefSelectWindow.CloseImmediate();
			}

			if (m_PrefSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose) {
				this.gotoNextState();
			}
			break;
		case eState.eInputInfo_013_waitProfileEntry:
			// eInputInfo_013_waitProfileEntry only runs the API wait.
			WaitCallAPIProc();
			break;
		case eState.eInputInfo_014_waitAskAppVersion:
			WaitCallAPIProc();

			if (isInitializeInProc) {
				// Advances once GameServer has no pending calculation request, hiding the loading
				// indicator first.
				if (!GameServer.IsCalcRequest()) {
					LoadingIndicater.Instance.Deactivate();
					isInitializeInProc = false;
					this.gotoNextState();
				}
			}
			break;



		case eState.eInputInfo_02_Explanation:
			if (CharaMessageProc(false)) {
				// Jumps to eReduceTime_05_GetKomeRyo before gotoNextState, so the advance proceeds
				// from that step.
				this.m_State = eState.eReduceTime_05_GetKomeRyo;
				this.gotoNextState();
			}
			break;
		case eState.eInputInfo_021_SelectCorps:
			TitleCorpsSelectWindow.eAnswer corpsSelectAnswer = m_CorpsSelectWindow.GetAnswer();
			// Only an eEast or eWest answer is stored in m_SelectCorps and closes the window.
			if (corpsSelectAnswer == TitleCorpsSelectWindow.eAnswer.eEast || corpsSelectAnswer == TitleCorpsSelectWindow.eAnswer.eWest) {
				m_SelectCorps = corpsSelectAnswer;
				m_CorpsSelectWindow.Close();
			}

			if (m_CorpsSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose) {
				// The state is advanced before kickCorpsChange is called.
				gotoNextState();
				kickCorpsChange();
			}
			break;
		case eState.eInputInfo_022_Explanation:
			WaitCallAPIProc();

			if (isInitializeInProc) {
				if (!GameServer.IsCalcRequest()) {
					// When no request is pending, m_BarrierHi and the black board are hidden and
					// the flow jumps via eInputInfo_05_Explanation.
					m_BarrierHi.SetActive(false);
					CommonBlackBoardController.Instance.Hide();
					isInitializeInProc = false;
					this.m_State = eState.eInputInfo_05_Explanation;
					this.gotoNextState();
				}
			}
			break;

		case eState.eInputInfo_03_AskInviteID:
			if (isInitializeInProc) {
				// The black board is shown on NguiHeightGame first, then the invite confirm window
				// is opened.
				CommonBlackBoardController.Instance.Disp( clsCommonDefine.eLayer.NguiHeightGame );
				m_InviteConfirmWindow.Open();
				isInitializeInProc = false;
			}
			else {
				// The answer is recorded in m_InvitaionCodeParam.code: Yes stores null and No
				// stores an empty string. After the window closes, null advances normally, while
				// non-null resets code to null and jumps via eInputInfo_04_InputInviteID.
				TitleInviteConfirmWindow.eAnswer inviteConfirmAnswer = m_InviteConfirmWindow.GetAnswer();
				if (inviteConfirmAnswer == TitleInviteConfirmWindow.eAnswer.eYes) {
					m_InvitaionCodeParam.code = null;
					m_InviteConfirmWindow.Close();
				}
				else if (inviteConfirmAnswer == TitleInviteConfirmWindow.eAnswer.eNo) {
					m_InvitaionCodeParam.code = string.Empty;
					m_InviteConfirmWindow.Close();
				}

				if (m_InviteConfirmWindow.GetWindowState() == CommonWindowController.eWindowState.eClose) {
					if (m_InvitaionCodeParam.code == null) {
						this.gotoNextState();
					}
					else {
						m_InvitaionCodeParam.code = null;
						m_State = eState.eInputInfo_04_InputInviteID;
						this.gotoNextState();
					}
				}
			}
			break;
		case eState.eInputInfo_04_InputInviteID:
			TitleInviteWindow.eAnswer inviteAnswer = m_InviteWindow.GetAnswer();
			// eClose leaves code null, while eComplete stores the typed invite code. Either way
			// the state advances once the window is fully closed.
			if (inviteAnswer == TitleInviteWindow.eAnswer.eClose) {
				m_InvitaionCodeParam.code = null;
				m_InviteWindow.Close();
			}
			else if (inviteAnswer == TitleInviteWindow.eAnswer.eComplete) {
				//登用コード指定可
				string inputInviteCode = m_InviteWindow.GetInputText();
				m_InvitaionCodeParam.code = inputInviteCode;
				m_InviteWindow.Close();
			}

			if (m_InviteWindow.GetWindowState() == CommonWindowController.eWindowState.eClose) {
				this.gotoNextState();
			}
			break;
		case eState.eInputInfo_05_Explanation:
			WaitCallAPIProc();
			if (isInitializeInProc) {
				// The message is only shown when no invite code was entered (code is null). The
				// init flag is cleared either way, so with a code present CharaMessageProc is
				// polled without this step having opened a message.
				if (m_InvitaionCodeParam.code == null) {
					CommonBlackBoardController.Instance.Hide();
					DispBlackEffect();

					m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1028_0000;
					CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
					CharaMessage.Instance.Open();
					HideCircleScope( false );
				}
				isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		//最終確認
		case eState.eInputInfo_051_SelectRetry:
			// No resets the code and jumps via eInputInfo_04_InputInviteID for re-entry. Yes jumps
			// via eInputInfo_03_AskInviteID.
			ConfirmWindow.eAnswer confirmAnswer = ConfirmWindow.Instance.GetAnswer();
			if (confirmAnswer == ConfirmWindow.eAnswer.eNo) {
				ConfirmWindow.Instance.Close();
				//入力し直し
				m_InvitaionCodeParam.code = null;
				m_State = eState.eInputInfo_04_InputInviteID;
				this.gotoNextState();
			}
			else if (confirmAnswer == ConfirmWindow.eAnswer.eYes) {
				ConfirmWindow.Instance.Close();
				//確認ダイアログに戻る。
				m_State = eState.eInputInfo_03_AskInviteID;
				this.gotoNextState();
			}
			break;
		case eState.eInputInfo_06_LevelUp:
			if (isInitializeInProc) {
				// The first call only turns off the barrier. Later calls advance once the castle
				// returns to eMain.
				m_BarrierFront.SetActive(false);

				isInitializeInProc = false;
			}
			else if (CastleMainManager.Instance.GetState() == CastleMainManager.eState.eMain) {
				this.gotoNextState();
			}
			break;
		case eState.eInputInfo_07_Explanation:
			if (this.CharaMessageProc(false))
			{
				// Stores eABDownloading rather than eEnd in tutorialState before kicking progress.
				this.m_State = eState.eABDownloading;
				UserDataManager.Instance.GetPlayerDataManager().tutorialState = (int)this.m_State;
				KickTutorialProgress();
			}
			break;

			/*---------------------------------------
			   	●フレンド手伝いチュートリアル
			---------------------------------------*/
		case eState.eFriendCastle_00_Explanation:
			// Clears the GG flag when the message ends, then advances.
			if (CharaMessageProc(false)){
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eFriendCastle_01_TouchFriendIcon:
			break;
		case eState.eFriendCastle_011_TouchFriendList:
			break;
		case eState.eFriendCastle_02_TouchFriend:
			// The friend-table controller is looked up every call by the eFriendTable index.
			FriendTableListController listController7 = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eFriendTable];
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				this.nextTouchablePos = listController7.m_ButtonArray[0].transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();

				// The draggable panel is disabled after the scope is placed, so the list cannot
				// scroll the first entry away from the position that was just captured.
				listController7.m_DraggablePanel.enabled = false;
				this.isInitializeInProc = false;
			}
			break;
		case eState.eFriendCastle_03_TouchGoOnTrip:
			FriendTableListController listController6 = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eFriendTable];
			// Waits for the friend balloon to be open, then targets its m_Button1.
			if (this.isInitializeInProc && listController6.m_Balloon.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
				this.nextTouchablePos = listController6.m_Balloon.m_Button1.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eFriendCastle_04_Explanation:
			// The API wait runs every call. The message opens only after the fade-out has ended.
			WaitCallAPIProc();
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1041_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				// Marks the friend-castle tutorial ended (eEnd in friendCastleTutorialState) and
				// kicks progress.
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState = (int)this.m_State;
				KickTutorialProgress();
			}
			break;
		case eState.eFriendCastle_041_SetPref:
			TitlePrefSelectWindow.eAnswer prefSSAnswer = m_PrefSelectWindow.GetAnswer();
			// Closing without a choice stores -1 in m_newPref. Deciding stores the selected
			// prefecture. The state advances once the window reaches eClose.
			if (prefSSAnswer == TitlePrefSelectWindow.eAnswer.eClose) {
				m_newPref = -1;
				m_PrefSelectWindow.Close();
			}
			else if (prefSSAnswer == TitlePrefSelectWindow.eAnswer.eDecide) {
				m_newPref = (int)m_PrefSelectWindow.GetSelectedPref();
				m_PrefSelectWindow.Close();
			}

			if (m_PrefSelectWindow.GetWindowState() == CommonWindowController.eWindowState.eClose) {
				this.gotoNextState();
			}
			break;
		case eState.eFriendCastle_042_Explanation:
			break;
		case eState.eFriendCastle_05_TouchSpecialty:
			break;
		case eState.eFriendCastle_06_TouchItem:
		// Both states fall through to the same handling: once the speciality detail window is
		// open, the scope is placed on its explanation label.
		case eState.eFriendCastle_07_TouchConfirm:
			if (this.isInitializeInProc && SpecialityTableManager.Instance.m_DetailWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
				this.nextTouchablePos = SpecialityTableManager.Instance.m_DetailWindow.m_LabelExplain.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.m_bDispScope = false;
				this.isInitializeInProc = false;
			}
			break;
		case eState.eFriendCastle_08_TouchClose:
			break;
		case eState.eFriendCastle_09_TouchReturn:
			if (isInitializeInProc) {
				// Scope on the return-to-castle button.
				this.nextTouchablePos = CastleMainManager.Instance.m_ButtonReturnCastle.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eFriendCastle_10_LevelUp:
			break;
		case eState.eFriendCastle_11_Explanation:
			if (this.CharaMessageProc(false)) {
				// Stores eEnd in friendCastleTutorialState and re-enables the background panel.
				// Unlike the other ending states here, KickTutorialProgress is not called.
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().friendCastleTutorialState = (int)this.m_State;
				EnableBGPanel();
			}
			break;
			
		case eState.eUnitEnpower_04_Explanation:
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				// The town BGM starts in the same call that opens message 1063_0000, after the
				// fade-out ends.
				SoundManager.Instance.PlayBgm( (int)clsCommonDefine.eBgmIdx.TownDayTest, 1.0f, 1.0f, 1.0f );
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1063_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, m_bGGAppearEffect, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				// Clears the GG flag and records eEnd in enpowerTutorialState before kicking
				// progress.
				this.m_bGGAppearEffect = false;
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().enpowerTutorialState = (int)this.m_State;
				KickTutorialProgress();
			}
			break;
				
		/*---------------------------------------
			●別城に移動できます(城選択)
		---------------------------------------*/
		case eState.eCastleSelect_00_Explanation:
			// Clears the GG flag when the message ends, then advances.
			if (this.CharaMessageProc(false)) {
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				// 続けて解説をキック
				this.gotoNextState();
			}
			break;
		case eState.eCastleSelect_01_TouchCastleIcon:
			break;
		case eState.eCastleSelect_02_Explanation:
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eCastleSelect_03_TouchUpdate:
			break;
		case eState.eCastleSelect_04_Explanation:
			if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eCastleSelect_05_TouchMove:
			break;
		case eState.eCastleSelect_06_TouchYes:
			if (this.isInitializeInProc) {
				// The No button is greyed on every call. Only once the window is open is its
				// collider disabled and the scope aimed at Yes.
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
					SetObjectColor(ConfirmWindow.Instance.m_ButtonNo, Color.gray);
					ConfirmWindow.Instance.m_ButtonNo.GetComponent<BoxCollider>().enabled = false;
					this.nextTouchablePos = ConfirmWindow.Instance.m_ButtonYes.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.m_bDispScope = false;
					this.isInitializeInProc = false;
				}
				else {
					SetObjectColor(ConfirmWindow.Instance.m_ButtonNo, Color.gray);
				}
			}
			break;
		case eState.eCastleSelect_07_Explanation:
			if (this.isInitializeInProc) {
				// Setup waits for eMain, calling WaitCallAPIProc only while it waits. The message
				// end records eEnd in newCastleTutorialState.
				if (CastleMainManager.Instance.GetState() == CastleMainManager.eState.eMain) {
					DispBlackEffect();

					m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1048_0000;
					CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
					CharaMessage.Instance.Open();
					HideCircleScope( false );
					this.isInitializeInProc = false;
				}
				else {
					this.WaitCallAPIProc();
				}
			}
			else if (CharaMessageProc(false)) {
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().newCastleTutorialState = (int)this.m_State;
				KickTutorialProgress();
			}
			break;

		/*---------------------------------------
			●部隊編成チュートリアル
		---------------------------------------*/
		case eState.eUnitEdit_00_Explanation:
			// Clears the GG flag when the message ends, then advances.
			if (CharaMessageProc(false)) {
				if( m_bGGAppearEffect ){
					m_bGGAppearEffect = false;
				}
				this.gotoNextState();
			}
			break;
		case eState.eUnitEdit_001_AskStartTutorial:
			// Yes jumps via eUnitEdit_003_Explanation. No advances normally and then re-enables
			// the background panel.
			ConfirmWindow.eAnswer styAnswer = ConfirmWindow.Instance.GetAnswer();
			if (styAnswer == ConfirmWindow.eAnswer.eYes) {
				ConfirmWindow.Instance.Close();
				m_State = eState.eUnitEdit_003_Explanation;
				this.gotoNextState();
			}
			else if (styAnswer == ConfirmWindow.eAnswer.eNo) {
				ConfirmWindow.Instance.Close();
				this.gotoNextState();
				EnableBGPanel();
			}
		
			break;
		case eState.eUnitEdit_002_Explanation:
			// Setup waits for the fade-out, and CharaMessageProc is polled until then.
			if (isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1042_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eUnitEdit_0021_TouchBattle:
			break;
		case eState.eUnitEdit_0022_TouchBTable:
			if (this.isInitializeInProc) {
				// The scope position is taken from GetButtonPos for this state.
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eUnitEdit_003_Explanation:
			if (isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1043_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				isInitializeInProc = false;
			}
			else if (this.CharaMessageProc(false)) {
				// Progress is kicked and m_bSkipBattle set before jumping via
				// eBattle_44_TouchReturnCastle.
				KickTutorialProgress();
				m_bSkipBattle = true;
				m_State = eState.eBattle_44_TouchReturnCastle;
				this.gotoNextState();
			}
			break;
		case eState.eUnitEdit_01_Explanation:
			if (this.CharaMessageProc(false)) {
				// Opens the battle top screen before advancing, in the same call the message ends.
				CastleMainManager.Instance.OpenBattleTop();
				
				this.gotoNextState();
			}
			break;
		case eState.eUnitEdit_02_TouchEdit:
			if (this.isInitializeInProc) {
				// Scope on the edit button from GetButtonPos.
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eUnitEdit_03_Explanation:
			// The API wait runs every call. Setup waits for the fade-out.
			WaitCallAPIProc();
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				DispBlackEffect();
				
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1051_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eUnitEdit_04_TouchBusho:
			break;
		case eState.eUnitEdit_041_TouchBusho:
			break;
		case eState.eUnitEdit_05_TouchReturn:
			if (isInitializeInProc) {
				// Advances immediately on entry.
				this.isInitializeInProc = false;
				this.gotoNextState();
			}
			break;

		/*---------------------------------------
		 	●攻略チュートリアル
		---------------------------------------*/
		case eState.eBattleTable_00_Explanation:
			if (CharaMessageProc(false)) {
				// Leaves through SkipNextState.
				SkipNextState();
			}
			break;
		case eState.eBattleTable_01_TouchBattle:
			break;
		case eState.eBattleTable_02_TouchTable:
			if (this.isInitializeInProc) {
				// Scope on the table button from GetButtonPos.
				this.nextTouchablePos = CastleMainManager.Instance.GetButtonPos(this.m_State);
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattleTable_03_Explanation:
			// Setup waits for the fade-out, with the API wait running every call.
			WaitCallAPIProc();
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1053_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eBattleTable_04_TouchList:
			break;
		case eState.eBattleTable_05_TouchCorps:
			break;

		/*---------------------------------------
			●合戦準備部隊
		---------------------------------------*/
		case eState.eBUnitSelect_00_Explanation:
			// The API wait runs each call. Message 1054_0000 opens after the fade-out.
			WaitCallAPIProc();
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1054_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eBUnitSelect_01_TouchUnit:
			break;
		case eState.eBUnitSelect_02_TouchDecision:
			break;
		case eState.eBUnitSelect_03_TouchYes:
			if (this.isInitializeInProc) {
				// Same handling as the other confirm windows: No is greyed while opening, and the
				// scope goes on Yes once the window is open.
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpening) {
					SetObjectColor(ConfirmWindow.Instance.m_ButtonNo, Color.gray);
				}
				else if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
					this.nextTouchablePos = ConfirmWindow.Instance.m_ButtonYes.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.m_bDispScope = false;
					this.isInitializeInProc = false;
				}
			}
			break;

		/*---------------------------------------
			●助っ人
		---------------------------------------*/
		case eState.eHelperSelect_00_Explanation:
			// After the fade-out, the helper list's sort, back and close controls are greyed and
			// made untouchable before the message opens. eHelperSelect_03_TouchYes restores them.
			this.WaitCallAPIProc();
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut()) {

				FriendTableListController listController = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleHelperList];
				SetObjectColor(listController.m_SortObject, Color.gray);
				foreach (var collider in listController.m_SortObject.GetComponentsInChildren<BoxCollider>()) {
					collider.enabled = false;
				}
				SetObjectColor(CastleMainManager.Instance.m_List.m_BackButton.gameObject, Color.gray);
				CastleMainManager.Instance.m_List.m_BackButton.GetComponent<BoxCollider>().enabled = false;
				SetObjectColor(CastleMainManager.Instance.m_List.m_CloseButton.gameObject, Color.gray);
				CastleMainManager.Instance.m_List.m_CloseButton.GetComponent<BoxCollider>().enabled = false;

				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1051_0003;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false))
			{
				// Hides the scope and clears the flag again before advancing.
				HideCircleScope( false );
				this.isInitializeInProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eHelperSelect_01_TouchButton:
			break;
		case eState.eHelperSelect_02_TouchHelper:
			// Hides the scope on every call while in this state.
			HideCircleScope( false );
			break;
		case eState.eHelperSelect_03_TouchYes:
			if (this.isInitializeInProc) {
				// The scope targets the Yes button of the helper unit detail window. The controls
				// disabled in eHelperSelect_00_Explanation are restored to white with colliders
				// on.
				FriendTableListController listController = (FriendTableListController)CastleMainManager.Instance.m_List.m_ListControllerArray[(int)CastleListManager.eState.eBattleHelperList];
				this.nextTouchablePos = listController.m_UnitDetailWindow.m_buttonYes.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.m_bDispScope = false;
				SetObjectColor(listController.m_SortObject, Color.white);
				foreach (var collider in listController.m_SortObject.GetComponentsInChildren<BoxCollider>()) {
					collider.enabled = true;
				}
				SetObjectColor(CastleMainManager.Instance.m_List.m_BackButton.gameObject, Color.white);
				CastleMainManager.Instance.m_List.m_BackButton.GetComponent<BoxCollider>().enabled = true;
				SetObjectColor(CastleMainManager.Instance.m_List.m_CloseButton.gameObject, Color.white);
				CastleMainManager.Instance.m_List.m_CloseButton.GetComponent<BoxCollider>().enabled = true;
				this.isInitializeInProc = false;
			}
			break;

		/*---------------------------------------
			●合戦チュートリアル
		---------------------------------------*/
		case eState.eBattle_00_Explanation:
			this.WaitCallAPIProc();
			// Needs the fade-out done and BattleMainManager.isEndProc true. Inside, the mode must
			// be EastTurn or WestTurn, and any other mode keeps waiting.
			if (this.isInitializeInProc && LoadAnimManager.Instance.IsEndFadeOut() && BattleMainManager.Instance.isEndProc) {

				//戦場開幕ダイアログの表示（スクロール表示）
				if (BattleMainManager.Instance.mode == BattleMainManager.eMode.EastTurn ||
					BattleMainManager.Instance.mode == BattleMainManager.eMode.WestTurn)
				{
					// The background panel is disabled and NoClipAdjust turned on.
					// eBattle_44_TouchReturnCastle reverses both.
					BattleMainManager.Instance.m_bgPanel.enabled = false;
					BattleMainManager.Instance.GetGridManager().NoClipAdjust = true;
					
					DispBlackEffect();

					// 戦場操作説明
					ScrollDirectionController.Instance.SetForwardText(string.Empty, -355f);
					ScrollDirectionController.Instance.SetMiddleText("合戦の基本操作", -190);
					ScrollDirectionController.Instance.SetEndText(string.Empty, - 15f);

					ScrollDirectionController.Instance.m_SpriteText.gameObject.SetActive(false);

					// The scroll is started and the state advanced in the same call.
					ScrollDirectionController.Instance.Begin(false, true);
					
					this.isInitializeInProc = false;
					gotoNextState();
				}
			}
			break;
		case eState.eBattle_001_Explanation:
			if (isInitializeInProc) {
				// 黒背景を非表示で説明へ
				HideBlackEffect();

				// もし戦場開幕ダイアログが出ていた場合は閉じさせる
				if( ScrollDirectionController.Instance.IsPlay() ){
					ScrollDirectionController.Instance.PauseOff();
				}

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1055_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				m_BarrierFront.SetActive( false );
				// Scope collision is switched on for the duration of the message.
				SetScopeCollision( true );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eBattle_0011_CenteringUnit:
			if (isInitializeInProc) {
				// Advances only once the battle camera reports centering has ended.
				if (BattleMainManager.Instance.centeringEnd) {
					this.isInitializeInProc = false;
					this.gotoNextState();
				}
			}
			break;

		case eState.eBattle_002_Explanation:
			if (isInitializeInProc) {
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1055_0001;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				m_BarrierFront.SetActive( false );
				SetScopeCollision( true );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eBattle_01_Explanation:
			// Waits for the previous character message to be fully closed before opening
			// 1056_0000. Until then CharaMessageProc(false) is polled.
			if (this.isInitializeInProc && CharaMessage.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose) {

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1056_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				m_BarrierFront.SetActive( false );
				SetScopeCollision( true );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eBattle_02_TouchPlayerUnit:
			if (this.isInitializeInProc) {
				if (BattleMainManager.Instance.centeringEnd) {
					// Targets the first player unit once centering has ended.
					this.nextTouchablePos = m_playerUnit[0].transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eBattle_03_Explanation:
			break;
		case eState.eBattle_04_TouchMovePos:
			if (this.isInitializeInProc) {
				if (BattleMainManager.Instance.centeringEnd) {
					// The move offset is flipped on Y for the West side. For an offset of (1, 2),
					// West uses (1, -2), and the target is the map chip at the unit's grid
					// position plus that vector.
					Vector2 moveVector = new Vector2(
						(float)STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_X,
						(float)STATIC_BATTLE01_EASTTURN01_MOVE_OFFSET_Y);
					if (BattleMainManager.Instance.ownCorps == BattleUtil.eCorps.West) {
						moveVector.y *= -1;
					}
					this.nextTouchablePos = BattleMainManager.Instance.GetMapChipManager().Get(m_playerUnit[0].GetGridPos() + moveVector).transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eBattle_05_Explanation:
			break;
		case eState.eBattle_14_TouchAttackCommand:
			if (this.isInitializeInProc) {
				// The scope goes on the first BoxCollider found under the attack command object.
				this.nextTouchablePos = BattleMainManager.Instance.m_commandAttacks.GetComponentInChildren<BoxCollider>().gameObject.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_15_TouchAttackTarget:
			if (this.isInitializeInProc) {
				// Targets the first enemy unit.
				this.nextTouchablePos = m_enemyUnit[0].transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_16_TouchYes:
			if (this.isInitializeInProc) {
				// The scope goes on the first BoxCollider under the decide command.
				this.nextTouchablePos = BattleMainManager.Instance.m_commandDecide.GetComponentInChildren<BoxCollider>().gameObject.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_161_Explanation:
			if (this.isInitializeInProc) {
				// Advances immediately on entry.
				this.isInitializeInProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_1611_Explanation:
			if (CharaMessageProc(false)) {
				// Jumps via eBattle_1614_TouchWait after the message ends.
				m_State = eState.eBattle_1614_TouchWait;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_1615_TouchAuto:
			if (this.isInitializeInProc) {
				// Scope on the auto button.
				this.nextTouchablePos = BattleMainManager.Instance.m_buttonAuto.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_162_TouchTurnEnd:
			if (this.isInitializeInProc) {
				// Unlike some other confirm states, the No button is greyed on the open path as
				// well, and its collider is disabled there.
				if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpening) {
					SetObjectColor(ConfirmWindow.Instance.m_ButtonNo, Color.gray);
				}
				else if (ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen) {
					SetObjectColor(ConfirmWindow.Instance.m_ButtonNo, Color.gray);
					ConfirmWindow.Instance.m_ButtonNo.GetComponent<BoxCollider>().enabled = false;
					this.nextTouchablePos = ConfirmWindow.Instance.m_ButtonYes.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();
					this.m_bDispScope = false;
					this.isInitializeInProc = false;
				}
			}
			break;
		case eState.eBattle_1621_Explanation:
			// Setup waits until the battle reports pauseProc. The message end clears pauseProc to
			// let the battle continue.
			if (isInitializeInProc && BattleMainManager.Instance.pauseProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1057_0002;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				BattleMainManager.Instance.pauseProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_17_Explanation:
			// Same pause handshake as eBattle_1621_Explanation: it opens only when paused and
			// unpauses when the message ends.
			if (isInitializeInProc &&
				BattleMainManager.Instance.pauseProc) {

				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1058_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				BattleMainManager.Instance.pauseProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_18_AttackEnemy:
			if (isInitializeInProc) {
				// Advances immediately on entry.
				this.isInitializeInProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_19_Explanation:
			// Uses the same pause handshake, then jumps via eBattle_24_EnemyMove.
			if (isInitializeInProc && BattleMainManager.Instance.pauseProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1059_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );

				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				BattleMainManager.Instance.pauseProc = false;
				this.m_State = eState.eBattle_24_EnemyMove;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_25_Explanation:
			// Opens only on the player's turn, outside replay mode, with the battle's processing
			// finished.
			if (isInitializeInProc &&
				BattleMainManager.Instance.isMyTurn &&
				BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.None &&
				BattleMainManager.Instance.isEndProc) {

				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1060_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );

				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eBattle_26_TouchPlayerUnit:
			// Targets the first player unit once isEndProc is true.
			if (this.isInitializeInProc && BattleMainManager.Instance.isEndProc) {
				this.nextTouchablePos = m_playerUnit[0].transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_27_TouchMovePos:
			if (this.isInitializeInProc) {
				// The target is the chip at the unit's current grid position, with no offset.
				this.nextTouchablePos = BattleMainManager.Instance.GetMapChipManager().Get(m_playerUnit[0].GetGridPos()).transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_30_Explanation:
			break;
		case eState.eBattle_31_TouchSkillCommand:
			if (this.isInitializeInProc) {
				// Scope on the first BoxCollider under the skill command.
				this.nextTouchablePos = BattleMainManager.Instance.m_commandSkill.GetComponentInChildren<BoxCollider>().gameObject.transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_32_TouchSkillUse:
			if (this.isInitializeInProc && BattleMainManager.Instance.m_SkillInfoWindow.disp) {
				// Once the skill info window is displayed, the scope goes on its second button
				// (index 1).
				this.nextTouchablePos = BattleMainManager.Instance.m_SkillInfoWindow.m_Buttons[1].transform.position;
				this.nextTouchableSize = new Vector2(
					SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
				);
				this.StartCircleScope();
				this.isInitializeInProc = false;
			}
			break;
		case eState.eBattle_33_Explanation:
			// Same pause handshake: it waits for pauseProc, then clears it when the message ends.
			if (this.isInitializeInProc && BattleMainManager.Instance.pauseProc) {
				DispBlackEffect();

				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1061_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(false)) {
				BattleMainManager.Instance.pauseProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_34_EnemyAttack:
			if (isInitializeInProc) {
				this.isInitializeInProc = false;
				// Jumps via eBattle_40_TouchAttackTarget on the first call.
				this.m_State = eState.eBattle_40_TouchAttackTarget;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_41_TouchYes:
			// eBattle_41_TouchYes only runs the API wait.
			this.WaitCallAPIProc();
			break;
		case eState.eBattle_42_Explanation:
			if (isInitializeInProc) {
				// Opens message 1062_0000 without waiting for any battle condition.
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1062_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (this.CharaMessageProc(false)) {
				this.gotoNextState();
			}
			break;
		case eState.eBattle_43_DispWinEffect:
			if (this.isInitializeInProc) {
				// Advances immediately on entry.
				this.isInitializeInProc = false;
				this.gotoNextState();
			}
			break;
		case eState.eBattle_44_TouchReturnCastle:
			if (this.isInitializeInProc &&
				BattleMainManager.Instance.m_resultWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen) {

				// With the result window open, eWait only hides the scope. ePersonal places the
				// scope on the return button and restores the background panel and clip adjustment
				// turned off in eBattle_00_Explanation.
				if (BattleMainManager.Instance.m_resultWindow.dispState == BattleResultWindow.eDispState.eWait)
				{
					HideCircleScope( false );
				}
				else if (BattleMainManager.Instance.m_resultWindow.dispState == BattleResultWindow.eDispState.ePersonal) {
					this.nextTouchablePos = BattleMainManager.Instance.m_resultWindow.m_buttonReturn.transform.position;
					this.nextTouchableSize = new Vector2(
						SCOPE_END_SIZE[(int)this.m_State], SCOPE_END_SIZE[(int)this.m_State]
					);
					this.StartCircleScope();

					BattleMainManager.Instance.m_bgPanel.enabled = true;
					BattleMainManager.Instance.GetGridManager().NoClipAdjust = false;

					this.isInitializeInProc = false;
				}
			}
			break;



		/*---------------------------------------
			●特殊武将カード
		---------------------------------------*/
		case eState.eSpecialBusho_00_Explanation:
			// Opens message 1070_0000 with the GG flag and polls it with CharaMessageProc(true).
			if (this.isInitializeInProc) {
				DispBlackEffect();
				
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1070_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, m_bGGAppearEffect, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;
			}
			else if (CharaMessageProc(true)) {
				this.gotoNextState();
			}
			break;
		case eState.eSpecialBusho_01_Explanation:
			// The icon layout runs whenever m_SPIcon is inactive and activates it, so it normally
			// runs once. With n cards below 6, x = 64 - 64*(n%6), y = 48 and the background is
			// (112 + 128*(n%6)) by 240. For example, n = 3 gives x = -128 and width 496. With 6 or
			// more, x = -256, y = 112 and the background is 720 by 368.
			if (!m_SPIcon.activeSelf) {
				m_SPIcon.SetActive( true );

				int specialCardNum = DispSPGetCardNum;
				int vy = specialCardNum < 6 ?  48 : 112; 
				m_UnitIconGrid.transform.localPosition = new Vector3( specialCardNum < 6 ? 64 - (64 * ( specialCardNum % 6)) : -256  , vy, 0.0f );

				m_UnitIconBG.transform.localScale = new Vector3( specialCardNum < 6 ? 112 + ((64+64) * ( specialCardNum % 6)) : 720 , 240 + ( specialCardNum < 6 ? 0 : (64+64) ), 1.0f );
			}
			if (this.isInitializeInProc) {
				DispBlackEffect();
				
				m_charaMesIndex = CharaMessageParam.eID.eCharaMessage_1071_0000;
				CharaMessage.Instance.SetUp(m_charaMesIndex, true, false, true);
				CharaMessage.Instance.Open();
				HideCircleScope( false );
				this.isInitializeInProc = false;

			}
			else if (this.CharaMessageProc(false)) {
				// Clears the GG flag, stores eEnd in specialBushoTutorialState and kicks progress.
				this.m_bGGAppearEffect = false;
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().specialBushoTutorialState = (int)this.m_State;
				KickTutorialProgress();
			}
			break;

		/*---------------------------------------
			●国庫
		---------------------------------------*/
		case eState.eWareHouse_00_Explanation:
			if (this.CharaMessageProc(false)) {
				// Ends the warehouse tutorial in a single message step: eEnd goes into
				// warehouseTutorialState.
				this.m_bGGAppearEffect = false;
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().warehouseTutorialState = (int)this.m_State;
				KickTutorialProgress();
			}
			break;

		/*---------------------------------------
			●調略
		---------------------------------------*/
		case eState.eSearch_00_Explanation:
			if (this.CharaMessageProc(false)) {
				// Ends the search tutorial, hiding the black board before kicking progress.
				this.m_bGGAppearEffect = false;
				this.m_State = eState.eEnd;
				UserDataManager.Instance.GetPlayerDataManager().searchTutorialState = (int)this.m_State;
				CommonBlackBoardController.Instance.Hide();
				KickTutorialProgress();
			}

			break;
		}
	}
}
