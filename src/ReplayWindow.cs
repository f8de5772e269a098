/*
 * Drives the battle replay panel: a scrollable list with one row per recorded turn, a marker on
 * the chosen turn, play/pause and previous/next buttons, and a button that either returns to the
 * battle or to the castle. BeforeOpen builds the rows from BattleMainManager's turn histories.
 * Picking a turn goes through Change, which only records the turn and starts a fade-out.
 * UpdateMain then steps m_mode from FadeOut to FadeIn to Main: once the screen is covered it tears
 * down battle processing and replays the histories from that turn. In Main it keeps the buttons,
 * the highlighted row and the marker in step with the live battle. In minimumMode no rows are
 * built and the mode machine is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReplayWindow : CommonWindowController
{
    // 定数 //.
    private const float HEIGHT = -25.0f;
    /// <summary>
    /// Rows start at Y_OFFS and move down by HEIGHT for each turn, so the row for turn 3 sits at 0
    /// + 2 * -25 = -50.
    /// </summary>
    private const float Y_OFFS = 0.0f;
    /// <summary>
    /// The marker sits MARKER_Y_OFFS away from its row: for turn 3 it goes to -5 + 2 * -25 = -55.
    /// </summary>
    private const float MARKER_Y_OFFS = -5f;

    // カスタム関係 //.
    enum eMode
    {
        Close = 0,
        Main,
        FadeOut,
        FadeIn,
    };

    public GameObject m_prefab;
    public GameObject m_root;
    public GameObject m_itemRoot;
    public UISprite m_spriteReturn;
    public UISprite m_spriteCurrent;
    public UISprite m_spritePlay;
    public GameObject m_ContentsRoot;
    public GameObject m_ReturnBattleButton;
    public GameObject m_BottomButtons;
    public UIButton m_buttonNext;
    public UIButton m_buttonPrev;
    public UIDraggablePanel m_DraggablePanel;
    public GameObject m_LeftAnchor;
    public GameObject m_LeftButton;
    public GameObject[] m_RBattleButtonSprite;

    /// <summary>
    /// Starts as Close, the enum default, which UpdateMain's switch ignores until Change calls
    /// FadeOut.
    /// </summary>
    eMode m_mode;
    /// <summary>
    /// Mirrors BattleMainManager.pauseProc: apart from BeforeOpen it is written only when
    /// UpdateButton finds the two out of step.
    /// </summary>
    public bool pause { get; private set; }

    /// <summary>
    /// 1-based turn shown by the marker.
    /// </summary>
    private int turn { get; set; }

    protected Color DEF_COLOR = Color.white;
    protected Color CUR_COLOR = new Color(234f / 255f, 1f, 0f);    //#EAFF00

    private readonly string SPRITE_PLAY = "UI_battle_replay_02a";
    private readonly string SPRITE_PAUSE = "UI_battle_replay_02";
    private readonly string SPRITE_RETURN_TO_CASTLE = "UI_main_button_R_12";
    private readonly string SPRITE_RETURN_TO_BATTLE = "UI_battle_button_replay";

    /// <summary>
    /// Set in watching mode so that the first finished fade-in forces a pause; the FadeIn branch
    /// clears it.
    /// </summary>
    private bool m_procPauseForWatchingMode;

    /// <summary>
    /// Rows in turn order, one for each turn that has a history, so a skipped turn leaves no row.
    /// </summary>
    private List<ReplayItem> m_list = new List<ReplayItem>();

    //簡易リプレイモード
    public bool minimumMode { get; set; }

    /// <summary>
    /// Seconds spent in FadeOut; past 0.5 the loading indicator is switched on.
    /// </summary>
    private float m_stateCnt;

    protected override void BeforeOpen()
    {
        // The return button is hidden in CPU battles and shown otherwise.
        if (BattleEntryInfo.vsCPU == true)
        {
            m_ReturnBattleButton.SetActive( false );
        }
        else
        {
            m_ReturnBattleButton.SetActive( true );
        }

        // Watching mode opens paused, with the pause sprite and the return-to-castle sprite; the
        // sprite name later decides what OnClickReturnToBattle does.
        if(BattleMainManager.Instance.watchingMode)
        {
            m_procPauseForWatchingMode = true;
            m_spritePlay.spriteName = SPRITE_PAUSE;
            m_spriteReturn.spriteName = SPRITE_RETURN_TO_CASTLE;
            pause = true;
        }
        else
        {
            m_procPauseForWatchingMode = false;
            m_spritePlay.spriteName = SPRITE_PLAY;
            m_spriteReturn.spriteName = SPRITE_RETURN_TO_BATTLE;
            pause = false;
        }

        // Minimum mode only tweens in the return button and returns early: no rows are built and
        // m_stateCnt is not reset.
        if (minimumMode == true)
        {
            OpenReturnBattleButton();
            m_BottomButtons.SetActive( false );
            m_ContentsRoot.SetActive( false );
            return;
        }

        m_BottomButtons.SetActive( true );
        m_ContentsRoot.SetActive( true );

        // JustClose destroys the row objects, so here only the list is emptied before it is
        // rebuilt.
        m_list.Clear();

        // マーカー位置修正.
        Vector3 pos = m_spriteCurrent.transform.localPosition;
        // The marker is reset to the first row's height; Change moves it to the chosen turn later.
        pos.y = MARKER_Y_OFFS;
        m_spriteCurrent.transform.localPosition = pos;

        // turnHistories is indexed by turn number, from 1 up to maxTurn inclusive; a null entry
        // gets no row.
        for (int i = 1; i <= BattleMainManager.Instance.maxTurn; i++)
        {
            BattleEntryInfo.TurnHistory history = BattleMainManager.Instance.turnHistories[i];
            if (history == null) continue;
            
            BattleEntryInfo.eSide side = BattleEntryInfo.GetTurnSide(i);

            GameObject obj = Instantiate(m_prefab) as GameObject;
            obj.transform.parent = m_itemRoot.transform;

            ReplayItem item = obj.GetComponent<ReplayItem>();
            // The last turn of a battle that is not finished is labelled as still thinking and
            // drawn in NEW_COLOR.
            if (i == BattleMainManager.Instance.maxTurn && !BattleMainManager.Instance.isFinished)
            {
                // 現在のターン3※思考中.
                if (side == BattleEntryInfo.eSide.East) {
                    item.Set(gameObject, i, "東軍  思考中", item.NEW_COLOR);
                } else {
                    item.Set(gameObject, i, "西軍  思考中", item.NEW_COLOR);
                }
            }
            // 他のターン3.
            else if (side == BattleEntryInfo.eSide.East) {
                item.Set(gameObject, i, "東軍  ターン" + i, item.DEF_COLOR);
            } else {
                item.Set(gameObject, i, "西軍  ターン" + i, item.DEF_COLOR);
            }

            m_list.Add(item);

            Vector3 p = obj.transform.localPosition;
            // Row i is placed (i - 1) steps below the first row: turn 4 gives 0 + 3 * -25 = -75.
            p.y = Y_OFFS + (i - 1) * HEIGHT;
            obj.transform.localPosition = p;
        }

        m_stateCnt = 0f;
    }

    protected override void BeforeClose()
    {

    }

    /// <summary>
    /// Destroys every row object and clears minimumMode, so the next open shows the full list
    /// unless the caller sets it again.
    /// </summary>
    protected override void JustClose()
    {
        if (m_list != null)
        {
            foreach (ReplayItem item in m_list)
            {
                Destroy(item.gameObject);
            }
            m_list.Clear();
        }

        minimumMode = false;
    }

    protected override void JustOpen()
    {
        gameObject.transform.localScale = Vector3.one;

        // In full mode, Change(1) starts a fade-out and a replay from the first turn.
        if (minimumMode == false)
        {
            Change(1);
        }

        m_DraggablePanel.Press( false );
    }

    // 表示ON .
    public void DispOn()
    {
        // Re-activates each part explicitly, since DispOff only deactivates m_root.
        m_root.SetActive(true);
        m_ReturnBattleButton.SetActive( true );
        m_ContentsRoot.SetActive( true );
        m_BottomButtons.SetActive( true );

		// 既存のボタンをオフにする.
		BattleMainManager.Instance.m_rightButtons2.SetActive( false );
		// ボタンが飛んでくる.
		BattleMainManager.PlayTween( BattleMainManager.Instance.m_rightButtons2,true,106 );


		// The return button always tweens in; the bottom buttons and the contents window only do
		// so outside minimum mode.
		OpenReturnBattleButton();
        if( minimumMode == false)
        {
			OpenBottomButton();
			OpenContentsWindow();
		}
    }
    
    // 表示OFF .
    public void DispOff()
    {
        m_root.SetActive(false);
    }
    
    public void OnClickPlay()
    {
		// Clicks are ignored unless the window is fully open.
		if( m_WindowState != eWindowState.eOpen ) return;

        // Toggles the cached pause value, which UpdateButton keeps in step with pauseProc.
        Pause(!pause);
    }

    /// <summary>
    /// Pausing shows the player list in Normal replay mode; resuming hides it, resets the unit
    /// colours and recentres the scroll when there is a current unit.
    /// </summary>
    public void Pause(bool val)
    {
        if (val) 
        {
            if (BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.Normal) {
                BattleMainManager.Instance.m_playerListWindow.DispOn();
            }
        } else {
            if (BattleMainManager.Instance.replayMode == BattleMainManager.eReplayMode.Normal) {
                BattleMainManager.Instance.m_playerListWindow.DispOff();
                BattleMainManager.Instance.ResetAllUnitColor();
                if (BattleMainManager.Instance.GetCurrentUnit() != null) {
                    BattleMainManager.Instance.SetBGScrollToCenteringBuilding();
                }
            }
        }

        // The pause property is not set here: UpdateButton sees that it differs from pauseProc and
        // adopts it, which also runs the icon and barrier switch.
        BattleMainManager.Instance.pauseProc = val;
        Debug.Log("Pause : " + val);
        UpdateButton();
    }

    private void UpdateButton()
    {
        // On a change, unit icons are shown at alpha 1 and the barrier is hidden while paused, and
        // the reverse while playing. This is skipped if StopPlayUnitMoveProc returns true or a
        // skill is playing.
        if (pause != BattleMainManager.Instance.pauseProc) {
            pause = BattleMainManager.Instance.pauseProc;
            // アニメ中以外であれば顔アイコン、バリアを再表示する
            if(    BattleMainManager.Instance.StopPlayUnitMoveProc(pause) == false
                && BattleMainManager.Instance.IsPlayUseSkillProc() == false)
            {
                // ユニットアイコンを表示
                BattleMainManager.Instance.GetUnitManager().SetAllBattleIconAlpha( BattleMainManager.Instance.GetIconManager(), pause ? 1: 0 );
                // バリアを表示
                BattleMainManager.Instance.m_BGBarrierFF.gameObject.SetActive( pause == false );
            }

            // In watching mode the update button is shown only while paused.
            if (BattleMainManager.Instance.watchingMode) {
                if (pause) {
                    BattleMainManager.Instance.DispUpdateButton();
                } else {
                    BattleMainManager.Instance.HideUpdateButton();
                }
            }
        }


        // The sprite name is assigned only when it differs from the wanted one.
        if (pause) {
            //一時停止中

            //停止ボタン出す
            if(m_spritePlay.spriteName != SPRITE_PAUSE)
            {
                m_spritePlay.spriteName = SPRITE_PAUSE;
            }
        } else {
            //プレイ中
            if (m_spritePlay.spriteName != SPRITE_PLAY)
            {
                m_spritePlay.spriteName = SPRITE_PLAY;
            }
        }


        // Prev is disabled on turn 1 and Next when the turn equals the number of rows.
        m_buttonPrev.isEnabled = (turn == 1) ? false : true;
        m_buttonNext.isEnabled = (turn == m_list.Count) ? false : true;
    }

    void OnClickNext()
    {
        // Turn changes are refused while GameServer.IsCalcRequest() is true or while the window is
        // not fully open.
        if( GameServer.IsCalcRequest() ) return;
		if( m_WindowState != eWindowState.eOpen ) return;
        Change(turn + 1);
    }

    void OnClickPrev()
    {
        if (GameServer.IsCalcRequest()) return;
		if( m_WindowState != eWindowState.eOpen ) return;
        Change(turn - 1);
    }

    void OnClickItem(GameObject go)
    {
        if (GameServer.IsCalcRequest()) return;
		if( m_WindowState != eWindowState.eOpen ) return;
        ReplayItem item = go.GetComponent<ReplayItem>();

        // The clicked row carries its own turn number, so the row's position in the list does not
        // matter.
        Change(item.turn);
    }

    /// <summary>
    /// Only records the turn, updates the display and starts the fade-out; the replay itself runs
    /// later in UpdateMain's FadeOut branch.
    /// </summary>
    void Change(int _turn)
    {
        // The turn is clamped to 1..maxTurn: Change(0) gives 1, and Change(maxTurn + 1) gives
        // maxTurn.
        if (_turn < 1) _turn = 1;
        if (_turn > BattleMainManager.Instance.maxTurn) _turn = BattleMainManager.Instance.maxTurn;

        FadeOut();
        turn = _turn;

        // The resource display starts from the start values and is brought to the state before the
        // chosen turn: turn 1 passes 0, and apple starts at 0.
        long zeni = (long)BattleMainManager.Instance.m_EStateDispController.StartZeni;
        long kome = (long)BattleMainManager.Instance.m_EStateDispController.StartKome;
        long apple = 0;
        BattleMainManager.Instance.GetEStateTargetTurn( ref zeni, ref kome, ref apple, turn - 1 );

        BattleMainManager.Instance.m_EStateDispController.UpdateDisp( (int)apple, true, false, zeni, kome );

        // Every row is reset to the default colour first, so only one row stays highlighted.
        foreach (ReplayItem item in m_list)
        {
            item.SetColor(DEF_COLOR);
        }

        // The row is looked up by its turn, since a skipped history leaves no row.
        if (m_list.Count > 0)
        {
            ReplayItem cur = m_list.Find(x => x.turn == turn);
            if (cur != null) cur.SetColor(CUR_COLOR);
        }

        m_buttonPrev.isEnabled = (turn == 1) ? false : true;
        m_buttonNext.isEnabled = (turn == m_list.Count) ? false : true;

        // マーカー位置修正.
        Vector3 pos = m_spriteCurrent.transform.localPosition;
        // For turn 5 the marker goes to -5 + -25 * 4 = -105.
        pos.y = (MARKER_Y_OFFS) + HEIGHT * (turn - 1);
        m_spriteCurrent.transform.localPosition = pos;
    }

    // 簡易リプレイモード制御orレギュラーモード制御.
    protected override void UpdateMain()
    {

        // Minimum mode skips the mode machine entirely.
        if (minimumMode == true)
        {
            // mode 制御は行わない。  
            if (m_LeftAnchor.transform.localPosition.x == 0)
            {
                // The left anchor is pushed one screen width to the left; after that its x is no
                // longer 0, so this happens once.
                m_LeftAnchor.transform.localPosition = new Vector3(Screen.width * -1, m_LeftAnchor.transform.localPosition.y, 0f);
            }
            return;
        }

        switch(m_mode)
        {
            case eMode.FadeOut:
                m_stateCnt += Time.deltaTime;
                // The loading indicator appears only when the fade takes longer than half a
                // second.
                if ( m_stateCnt > 0.5f ) {
                    if ( !LoadingIndicater.Instance.IsHide() ) {
                        LoadingIndicater.Instance.Activate( true );
                    }
                }

                // With the screen covered, running processes, effects and unused assets are
                // cleared before PlayTurnHistories rebuilds the battle from the chosen turn up to
                // maxTurn in Normal mode.
                if (IsFinishedFade() == true)
                {
                    BattleMainManager.Instance.AbortProc();
                    BattleMainManager.Instance.ClearProc();
                    BattleMainManager.Instance.DeleteEffect();
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();

                    BattleMainManager.Instance.PlayTurnHistories(turn, BattleMainManager.Instance.maxTurn, BattleMainManager.eReplayMode.Normal);
                    // 再生開始
                    FadeIn();
                    DispOn();
                }

                break;
            case eMode.FadeIn:
                if (IsFinishedFade() == true)
                {
                    // The play/pause sprite from before the jump decides the state after it. If it
                    // showed play, playback resumes, except for the one forced pause in watching
                    // mode. If it showed pause, playback stays paused.
                    if ( m_spritePlay.spriteName != SPRITE_PAUSE ) {
                        if(m_procPauseForWatchingMode)
                        {
                            m_procPauseForWatchingMode = false;
                            // ポーズ
                            Pause(true);
                        }
                        else
                        {
                            Pause( false );
                        }
                    }
                    else
                    {
                        Pause( true );
                    }

                    // The watching-mode flag is cleared on every path, so the forced pause happens
                    // at most once for each open.
                    if(m_procPauseForWatchingMode){
                        m_procPauseForWatchingMode = false;
                    }

                    LoadingIndicater.Instance.Deactivate();

                    m_mode = eMode.Main;
                }
                break;
            case eMode.Main:
                // Main syncs the buttons each frame and follows the live turn whenever the battle
                // is in an East or West turn.
                UpdateButton();
                if (turn != BattleMainManager.Instance.turnCount) {
                    if (  BattleMainManager.Instance.mode == BattleMainManager.eMode.EastTurn || BattleMainManager.Instance.mode == BattleMainManager.eMode.WestTurn) {
                        // The code waits until a row exists for the live turn. Here the list index
                        // is taken as turn - 1.
                        if (m_list.Count < BattleMainManager.Instance.turnCount) {
                            break;
                        }

                        if (turn > 0) {
                            m_list[turn - 1].SetColor(DEF_COLOR);
                        }
                        turn = BattleMainManager.Instance.turnCount;

                        // マーカー位置修正.
                        Vector3 pos = m_spriteCurrent.transform.localPosition;
                        pos.y = (MARKER_Y_OFFS) + HEIGHT * (turn-1);
                        m_spriteCurrent.transform.localPosition = pos;
                        m_list[turn - 1].SetColor(CUR_COLOR);
                        // The panel scrolls when the marker falls below the panel's height plus
                        // -60. Example: a panel at y 0 and turn 5 give -105 - 60 = -165, so it
                        // scrolls by 165, the clip moves by -165 and the panel moves by +165.
                        float draggerPos = m_DraggablePanel.transform.localPosition.y + pos.y;
                        float hight = draggerPos - (60);
                        if (hight < 0f)
                        {
                            hight *= -1f;
                            UIPanel panel = m_DraggablePanel.panel;
                            m_DraggablePanel.Scroll(hight);
                            Vector4 pm2 = panel.clipRange;
                            pm2.y -= hight;
                            panel.clipRange = pm2;
                            Vector3 pm1 = panel.transform.localPosition;
                            pm1.y += hight;
                            panel.transform.localPosition = pm1;
                            m_DraggablePanel.RestrictWithinBounds(false);
                        }
                        
                    }
                }

                // The controls are hidden while a skill plays or the blackboard is shown, and
                // shown again once both have ended.
                if ( m_ContentsRoot.activeSelf )
                {
                    if(BattleMainManager.Instance.IsPlayUseSkillProc() || CommonBlackBoardController.Instance.isDisplayed)
                    {
                        m_ReturnBattleButton.SetActive( false );
        		        m_ContentsRoot.SetActive( false );
                        m_BottomButtons.SetActive( false );
                    }
                }
                else if ( BattleMainManager.Instance.IsPlayUseSkillProc() == false && CommonBlackBoardController.Instance.isDisplayed == false)
                {
                    m_ReturnBattleButton.SetActive( true );
                    m_ContentsRoot.SetActive( true );
                    m_BottomButtons.SetActive( true );
                }

                break;
        }
    }

    #region Animation Control

    /// <summary>
    /// Sets FadeOut mode and resets the timer, and starts LoadAnimManager's FadeIn unless it has
    /// already ended.
    /// </summary>
    void FadeOut()
    {
        m_mode = eMode.FadeOut;
        m_stateCnt = 0f;

        if (LoadAnimManager.Instance.IsEndFadeIn() == false)
        {
            LoadAnimManager.Instance.FadeIn();
        }
    }

    /// <summary>
    /// Sets FadeIn mode and starts LoadAnimManager's FadeOut unless it has already ended.
    /// </summary>
    void FadeIn()
    {

        m_mode = eMode.FadeIn;

        if (LoadAnimManager.Instance.IsEndFadeOut() == false)
        {
            LoadAnimManager.Instance.FadeOut();
        }
    }

    /// <summary>
    /// Returns true as soon as either LoadAnimManager fade has ended, so a fade that has already
    /// ended counts as finished at once.
    /// </summary>
    bool IsFinishedFade()
    {
        return (LoadAnimManager.Instance.IsEndFadeIn() || LoadAnimManager.Instance.IsEndFadeOut());
    }

    void OnClickReturnToBattle()
    {
        if( GameServer.IsCalcRequest() )
        {
            return;
        }

		if( m_WindowState != eWindowState.eOpen ) return;

        // The sprite set in BeforeOpen picks the action: it either closes the window and returns
        // to the battle, or returns to the castle.
        if (m_spriteReturn.spriteName == SPRITE_RETURN_TO_BATTLE)
        {
            Close();
            BattleMainManager.Instance.ReturnToBattle();
        }
        else
        {
            BattleMainManager.Instance.OnClickReturnToCastle();
        }
    }

    #endregion

    #region Button Tween Control

    /// <summary>
    /// Resets the tween before playing it, so the button flies in from its start each time; the
    /// close methods only play the tween in reverse.
    /// </summary>
    public void OpenReturnBattleButton()
    {
		BattleMainManager.ResetTween( m_ReturnBattleButton,true,130 );
		BattleMainManager.PlayTween(m_ReturnBattleButton,true,130);
    }

    public void CloseReturnBattleButton()
	{
		BattleMainManager.PlayTween(m_ReturnBattleButton,false,130);
    }

    public void OpenBottomButton()
    {
		BattleMainManager.PlayTween(m_BottomButtons,true,131);
    }

    public void CloseBottomButton()
	{
		BattleMainManager.PlayTween(m_BottomButtons,false,131);
    }

    public void OpenContentsWindow()
    {
		BattleMainManager.PlayTween(m_ContentsRoot,true,132);
    }

    public void CloseContentsWindow()
	{
		BattleMainManager.PlayTween(m_ContentsRoot,false,132);
    }

    #endregion
}
