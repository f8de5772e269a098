/*
 * Drives the battle screen's command UI and unit information panels. It lays out and animates the
 * root and attack command buttons for the acting unit, and picks which of the east or west status
 * windows shows a unit or its target. It also toggles the input barrier and selection modes, and
 * chooses CPU-battle talk IDs from the talk table for the current regulation, recording finished
 * talks in player data before saving. Most command-list display methods first set a GameObject
 * active and then call PlayTween with a group constant; their hide methods only play the reverse
 * tween. The acting unit (m_battleUnit), the current target, m_mode and replayMode are shared
 * state read throughout, so display calls assume they are already set for the turn.
 */
using UnityEngine;
using System;

// 戦闘画面統制クラス
//*
//戦闘画面時のBattleMainという戦闘シーンの全てを司るクラスになってます
//戦闘シーンの制御
//戦闘勝利の制御
//戦闘画面の入力行動はここにあるすべてに対して制御してあります
//*
public partial class BattleMainManager : MonoBehaviour
{
	// コメントの表示状態をリセットする
	private void SetDispTurnComment(int turn)
	{
		// Walks turns 1 through turn inclusive, so index 0 of turnHistories is never read and the
		// array must hold at least turn + 1 entries. Messages are passed in turn order, then
		// action order; for example, turn 3 replays turns 1, 2 and 3.
		for(int i = 1; i <= turn; ++i)
		{
			// Turns with no history or no recorded actions are skipped rather than treated as
			// errors.
			if(turnHistories[i] == null
			|| turnHistories[i].actions == null
			|| turnHistories[i].actions.Length == 0)
			{
				continue;
			}
			
			for(int j = 0; j < turnHistories[i].actions.Length; ++j)
			{
				RDHTypes.BattleHistory history  = turnHistories[i].actions[j];
				BattleUnit unit = GetUnit(history.playerId, history.deckId);
				// Only actions whose unit still resolves from its player and deck IDs, belongs to
				// ownCorps and carries a non-empty message are passed on, so the other side's
				// messages are never restored here.
				if(unit == null
				|| unit.corps != ownCorps
				|| string.IsNullOrEmpty( history.message ) )
				{
					continue;
				}
				
				m_iconManager.SetMessage(unit, history.message, false);
			}
		}
	}

    // 自動クリップを設定する
    private void SetAutoClipSetting( bool flg )
    {
        // Dragging and auto clipping are switched together. true enables the background panel and
        // clears NoClipAdjust, while false disables the panel and sets NoClipAdjust, so the two
        // always hold opposite states.
        if( flg )
        {
            m_bgPanel.enabled = true;        //Drag
            m_GridManager.NoClipAdjust = false;
        }
        else
        {
            m_bgPanel.enabled = false;       //Drag
            m_GridManager.NoClipAdjust = true;
        }
    }

    // 戦闘会話情報を取得する
    // 戦闘開始時の会話
    private int GetFirstBattleTalk( BattleUnit[] list )
    {
        // 0 means no talk; every early exit and a search that finds nothing return it.
        int talkID = 0;

        // CPU戦時のみ
        if( BattleEntryInfo.vsCPU == false )
        {
            // Talks only occur against the CPU, so any other battle always gets 0 here.
            return talkID;
        }

        // 会話終了フラグを参照
        bool[] finished = UserDataManager.Instance.GetPlayerDataManager().finishedBattleTalk;

        // 試合IDから戦闘会話データを取得
        cpu_battle_list_talk.Element param = cpu_battle_list_talk.Get((cpu_battle_list_talk.eID)BattleEntryInfo.regulation.id);

        // 終了フラグが降りてない会話を探す、いれば格納
        if (param != null)
        {
            // Each slot i pairs m_BattleTalkID, m_BattleTalkPartyID and the player's finished flag
            // at the same index, so finished must be at least as long as the talk list.
            for (int i = 0; i < param.m_BattleTalkID.Length; i++)
            {
                // 終了していたらスキップ
                if (finished[i] == true)
                {
                    continue;
                }

                // 会話指定されている場合
                if (param.m_BattleTalkID[i] > 0)
                {
                    // 戦場にいるかどうか
                    foreach (BattleUnit unit in list)
                    {
                        // A slot fires only if a unit of its party is in the given list, and the
                        // first unfinished slot with a present party wins. Example: IDs [0, 12,
                        // 15] with finished [false, true, false] and slot 2's party on the field
                        // give 15, since slot 0 has no talk and slot 1 is done.
                        if (unit.partyID == param.m_BattleTalkPartyID[i])
                        {
                            talkID = param.m_BattleTalkID[i];
                            // This break only leaves the foreach; the check below ends the outer
                            // loop.
                            break;
                        }
                    }

                    if (talkID != 0)
                    {
                        break;
                    }
                }
            }
        }

        return talkID;
    }

	// 死亡時の会話
    private int GetDeadBattleTalk( BattleUnit target )
    {
        // Unlike the opening talk, no vsCPU check or finished flag applies, so a death talk is
        // returned whenever the table has a matching entry for the regulation.
        int talkID = 0;
		
        // 試合IDから戦闘会話データを取得
        cpu_battle_list_talk.Element param = cpu_battle_list_talk.Get((cpu_battle_list_talk.eID)BattleEntryInfo.regulation.id);

        if (param != null)
        {
            // The first slot with a positive death-talk ID whose party matches the dead unit is
            // used. The loop length comes from m_BattleTalkID while m_BattleDTalkID is read at the
            // same index.
            for (int i = 0; i < param.m_BattleTalkID.Length; i++)
            {
				// 死亡時会話があり、パーティ名が一致する場合
				if(param.m_BattleDTalkID[i] > 0 && target.partyID == param.m_BattleTalkPartyID[i])
				{
					talkID = param.m_BattleDTalkID[i];
					break;
				}
            }
        }

        return talkID;
    }



    // 開始時会話の終了フラグ
    private void SaveTalk( int id )
    {
        // 会話終了フラグを参照
        bool[] finished = UserDataManager.Instance.GetPlayerDataManager().finishedBattleTalk;

        // 試合IDから戦闘会話データを取得
        cpu_battle_list_talk.Element param = cpu_battle_list_talk.Get((cpu_battle_list_talk.eID)BattleEntryInfo.regulation.id);

        // 開幕の会話なら何もしない
        if (param.m_StartBattleTalkID != id)
        {
            // 終了フラグオン
            for( int i=0;i<finished.Length;i++)
            {
                // Marks only the first slot whose talk ID equals id and writes the array back to
                // player data. If no slot matches, nothing is flagged, but the save below still
                // runs.
                if (param.m_BattleTalkID[i] == id)
                {
                    finished[i] = true;
                    UserDataManager.Instance.GetPlayerDataManager().finishedBattleTalk = finished;
                    break;
                }
            }
            
            // セーブ
            LocalSaveDataManager.Instance.Save(0);
        }
    }

    // ルートコマンドリストの表示
    private void DispRootCommandList(eCommandType type)
    {
        // Command buttons are shown only during an east or west turn; in any other mode the call
        // does nothing, not even activating the list.
        if (m_mode != eMode.EastTurn && m_mode != eMode.WestTurn)
            return;

        m_rootCommandList.SetActive(true);
        switch (type)
        {
            // Full command set: Info, Skill, Wait and Cancel always, plus Attack only when
            // SetButtonAttackDisp finds an enemy in range. isBuild is fixed to false, so the
            // layout uses 4 or 5 slots and never the 6-slot order with Build.
            case eCommandType.All:
                // コマンドを表示
                m_commandInfo.SetActive(true);
                m_commandSkill.SetActive(true);
                m_commandWait.SetActive(true);
                m_commandBack.SetActive(true);
                var isAttack = this.SetButtonAttackDisp();
                var isBuild = false;

                var pos_count = 4;
                if (isAttack == true)
                    pos_count++;

                // Example: with an attack target, pos_count is 5 and the buttons land at -2W, -W,
                // 0, W and 2W (W = BUTTON_STANDARD_W), in the order Info, Attack, Skill, Wait,
                // Cancel.
                var pos = CreateButtonsPosition(pos_count);
                SetButtonsPosition(pos, pos_count, isAttack, isBuild);
				
				// スキルライト無効化
				m_commandSkillBLight.enabled = false;
				
				// スキルライト有効化チェック
				CardParam.Element cardParam = CardParam.Get(m_battleUnit.cardData[0].cardID);
				// The highlight considers only the first card's first battle skill, looked up at
				// the unit's intelligence; a null result leaves the highlight off.
				BattleSkillParam.Element skillParam = BattleSkillParam.GetByIntelligence(cardParam.m_BattleSkill1, m_battleUnit.intelligence);

				// 武将スキルがNullでないこと、シーリング状態の確認、スキルポイントが足りていること
				if( skillParam != null
                    && m_battleUnit.GetStatusChange().seal_skill == 0
				    && m_battleUnit.skillpoint >= skillParam.m_SkillPoint )
				{
					// Lit only when the skill exists, seal_skill is 0 and the skill points cover
					// its cost; for example, 30 points against a cost of 30 qualifies.
					m_commandSkillBLight.enabled = true;
				}
                break;

            // Info-and-cancel view: every button but Info and Cancel is hidden, and the two sit at
            // -W/2 and +W/2 with delay slots 0 and 1.
            case eCommandType.Info_Cancel:
                m_commandAttacks.SetActive(false);
                m_commandInfo.SetActive(true);
                m_commandSkill.SetActive(false);
                m_commandSkillBLight.enabled = false;
                m_commandBuild.SetActive(false);
                m_commandWait.SetActive(false);
                m_commandBack.SetActive(true);

                this.SetButtonXPosition(eCommandButton.Info, -0.5f * BUTTON_STANDARD_W, 0);
                this.SetButtonXPosition(eCommandButton.Cancel, 0.5f * BUTTON_STANDARD_W, 1); 
                break;

            case eCommandType.Cancel:
                m_commandAttacks.SetActive(false);
                m_commandInfo.SetActive(false);
                m_commandSkill.SetActive(false);
                m_commandSkillBLight.enabled = false;
                m_commandBuild.SetActive(false);
                m_commandWait.SetActive(false);
                m_commandBack.SetActive(true);
                // Only Cancel remains, placed at the origin by setting localPosition directly
                // instead of through its tween.
                m_commandBack.transform.localPosition = new Vector2(0f, 0f);
                break;
        }
        // The list tween plays after the button tweens are configured, and the current unit's
        // members are deployed on every path that reaches here.
        PlayTween(m_rootCommandList, true, TWGRP_RootCommandList);
        if (GetCurrentUnit() != null)
        {
            GetCurrentUnit().DeployMembers();
        }
    }

    private bool SetButtonAttackDisp()
    {
        var isAttack = false;
        // GetAttackRange is indexed [x][y], and a cell value of 0 or more means the cell is in
        // range. The scan stops at the first in-range cell that holds an enemy of this unit's
        // corps.
        var attack_range = m_battleUnit.GetAttackRange(true);
        for (int i = 0; i < attack_range.Length; i++)
        {
            for (int j = 0; j < attack_range[i].Length; j++)
            {
                if (attack_range[i][j] >= 0 && m_unitManager.IsExistEnemyUnitInGrid(new Vector2(i,j),m_battleUnit.corps))
                {
                    isAttack = true;
                    break;
                }
            }
            if (isAttack)
            {
                break;
            }
        }

        // The Attack button appears only if an enemy is reachable and the unit has not already
        // entered an action. Otherwise it is hidden and false is returned, which drops Attack from
        // the layout.
        if (!m_battleUnit.enteredAction && isAttack)
        {
            m_commandAttacks.SetActive(true);

            // 攻撃不可状態ならボタンを無効化
            UIButton button = m_commandAttacks.GetComponentInChildren<UIButton>();
            UISprite btnSprite = m_commandAttacks.GetComponentInChildren<UISprite>();
            // A disable_attack value of exactly 1 keeps the button visible but disabled and gray;
            // any other value restores it to enabled and white.
            if (m_battleUnit.GetStatusChange().disable_attack == 1)
            {
                button.enabled = false;
                btnSprite.color = Color.gray;
            }
            else
			{
                button.enabled = true;
                btnSprite.color = Color.white;
            }

            return true;
        }
        m_commandAttacks.SetActive(false);
        return false;
    }

    // 建設コマンドの表示
    private bool SetButtonBuildDisp()
    {
        var isBuild = false;
        // Build is offered only on a cell with no building object whose map value is 30 or 31, and
        // never for cavalry, which overrides the map check.
        if (!IsBuildingObjectExists(m_battleUnit.GetGridPos()))
        {
            var buildingtype = BattleMapData.instance.getMapData((int)m_battleUnit.GetGridPos().x, (int)m_battleUnit.GetGridPos().y);
            if (buildingtype == 30 || buildingtype == 31)
            {
                isBuild = true;
            }
        }

        if (m_battleUnit.jobType == CardParam.eJobType.eCavalry)
        {
            isBuild = false;
        }

        // The button's active state is set on both paths, so visibility and the return value
        // always agree.
        if (isBuild)
        {
            m_commandBuild.gameObject.SetActive(true);
            return true;
        }
        else
        {
            m_commandBuild.gameObject.SetActive(false);
            return false;
        }
    }

    private float[] CreateButtonsPosition(int len)
    {
        float[] ret_pos = new float[len];

        // Returns x offsets centred on 0 and spaced by BUTTON_STANDARD_W (W). Even counts straddle
        // the centre: len 4 gives -1.5W, -0.5W, 0.5W and 1.5W.
        if (len % 2 == 0)
        {
            float offset_pos = BUTTON_STANDARD_W * 0.5f;
            for (int i = 0; i < len / 2; i++)
            {
                ret_pos[len / 2 - (i + 1)] = -1 * offset_pos;
                ret_pos[len / 2 + i] = offset_pos;

                offset_pos += BUTTON_STANDARD_W;
            }
        }
        else
        {
            // Odd counts put the middle button at 0, but the outward offset doubles each step
            // instead of growing by W. len 3 gives -W, 0, W and len 5 gives -2W, -W, 0, W, 2W,
            // while len 7 would place the outer pair at ±4W.
            ret_pos[len / 2] = 0.0f;

            float offset_pos = BUTTON_STANDARD_W;

            for (int i = 0; i < len / 2; i++)
            {
                ret_pos[len / 2 - (i + 1)] = -1 * offset_pos;
                ret_pos[len / 2 + (i + 1)] = offset_pos;

                offset_pos *= 2;
            }
        }

        return ret_pos;
    }

    private void SetButtonsPosition(float[] x_pos, int len, bool isAttack, bool isBuild)
    {
        // Fixes the left-to-right order: Info is always first and Cancel always last. len 6 holds
        // both Attack and Build, len 5 holds one of them chosen by isAttack, and any other len
        // falls to the 4-button order, so x_pos must match len.
        eCommandButton[] buttons = new eCommandButton[len];

        buttons[0] = eCommandButton.Info;

        if (len == 6)
        {
            buttons[1] = eCommandButton.Attack;
            buttons[2] = eCommandButton.Skill;
            buttons[3] = eCommandButton.Build;
            buttons[4] = eCommandButton.Wait;
            buttons[5] = eCommandButton.Cancel;
        }
        else if (len == 5)
        {
            if (isAttack)
            {
                buttons[1] = eCommandButton.Attack;
                buttons[2] = eCommandButton.Skill;
                buttons[3] = eCommandButton.Wait;
                buttons[4] = eCommandButton.Cancel;
            }
            else
            {
                buttons[1] = eCommandButton.Skill;
                buttons[2] = eCommandButton.Build;
                buttons[3] = eCommandButton.Wait;
                buttons[4] = eCommandButton.Cancel;
            }
        }
        else
        {
            buttons[1] = eCommandButton.Skill;
            buttons[2] = eCommandButton.Wait;
            buttons[3] = eCommandButton.Cancel;
        }

        for (int i = 0; i < len; i++)
        {
            // The index doubles as the delay slot, so buttons slide in one after another from left
            // to right.
            SetButtonXPosition(buttons[i], x_pos[i], i);
        }
    }

    // コマンドボタンの移動
    private void SetButtonXPosition(eCommandButton command, float x, int number)
    {
        TweenPosition tween = null;
        Vector2 to = new Vector2(x, 0.0f);

        // Only configures the button's TweenPosition. Commands without a case, such as Max, leave
        // tween null and change nothing.
        switch (command)
        {
            case eCommandButton.Info:
                tween = m_commandInfo.GetComponent<TweenPosition>();
                break;
            case eCommandButton.Attack:
                tween = m_commandAttacks.GetComponent<TweenPosition>();
                break;
            case eCommandButton.Skill:
                tween = m_commandSkill.GetComponent<TweenPosition>();
                break;
            case eCommandButton.Build:
                tween = m_commandBuild.GetComponent<TweenPosition>();
                break;
            case eCommandButton.Wait:
                tween = m_commandWait.GetComponent<TweenPosition>();
                break;
            case eCommandButton.Cancel:
                tween = m_commandBack.GetComponent<TweenPosition>();
                break;
        }
        if (tween != null)
        {
            // Each button rises 150 units to y 0 at its x, with forward and reverse delays of 12.5
            // ms per slot; for example, slot 3 waits 0.0375 s.
            tween.from = to + new Vector2(0.0f, -150.0f);
            tween.to = to + new Vector2(0.0f, 0.0f);
            tween.forwardDelay = number * (12.5f / 1000.0f);
            tween.reverceDelay = number * (12.5f / 1000.0f);
        }
    }

    private void HideRootCommandList()
    {
        PlayTween(m_rootCommandList, false, TWGRP_RootCommandList);
    }

    // 指定したコマンドのみ閉じる
    private void HideRootCommandList(eCommandButton command)
    {
        // Max hides the whole list. Skill reverse-tweens every sibling button and leaves the Skill
        // button itself showing; the remaining commands do nothing here.
        if (command == eCommandButton.Max)
        {
            PlayTween(m_rootCommandList, false, TWGRP_RootCommandList);
        }
        else
        {
            switch (command)
            {
                case eCommandButton.Info:
                    break;
                case eCommandButton.Attack:
                    break;
                case eCommandButton.Skill:
                    PlayTween(m_commandAttacks, false, TWGRP_RootCommandList);
                    PlayTween(m_commandBuild, false, TWGRP_RootCommandList);
                    PlayTween(m_commandWait, false, TWGRP_RootCommandList);
                    PlayTween(m_commandInfo, false, TWGRP_RootCommandList);
                    PlayTween(m_commandBack, false, TWGRP_RootCommandList);
                    break;
                case eCommandButton.Build:
                    break;
                case eCommandButton.Wait:
                    break;
                case eCommandButton.Cancel:
                    break;
            }
        }
    }

    private void DispAttackCommandList()
    {
        m_attackCommandList.SetActive(true);
        PlayTween(m_attackCommandList, true, TWGRP_AttackCommandList);

        //*
        //部隊の攻撃タイプによってコマンドの表示先を変える
        //*
        var jobType = m_battleUnit.jobType;
        // Close-range attack is always available. Each job adds at most one bow, gun or rush
        // button at x 48, with close range moved to x -48; lancers and ninja get close range
        // alone, centred at 0.
        m_commandCloseRangeAttack.gameObject.SetActive(true);
        // A job type without a case leaves the bow, gun and rush buttons in whatever active state
        // and position the previous call left them.
        switch (jobType)
        {
            case CardParam.eJobType.eArcher:
                m_commandRushAttack.gameObject.SetActive(false);
                m_commandShootBowAttack.gameObject.SetActive(true);
                m_commandShootGunAttack.gameObject.SetActive(false);

                m_commandCloseRangeAttack.transform.localPosition = new Vector2(-48.0f, 0.0f);
                m_commandShootBowAttack.transform.localPosition = new Vector2(48.0f, 0.0f);
                break;

            case CardParam.eJobType.eArtillery:
                m_commandRushAttack.gameObject.SetActive(false);
                m_commandShootBowAttack.gameObject.SetActive(false);
                m_commandShootGunAttack.gameObject.SetActive(true);

                m_commandCloseRangeAttack.transform.localPosition = new Vector2(-48.0f, 0.0f);
                m_commandShootGunAttack.transform.localPosition = new Vector2(48.0f, 0.0f);
                break;

            case CardParam.eJobType.eCavalry:
                m_commandRushAttack.gameObject.SetActive(true);
                m_commandShootBowAttack.gameObject.SetActive(false);
                m_commandShootGunAttack.gameObject.SetActive(false);

                m_commandCloseRangeAttack.transform.localPosition = new Vector2(-48.0f, 0.0f);
                m_commandRushAttack.transform.localPosition = new Vector2(48.0f, 0.0f);
                break;

            case CardParam.eJobType.eLancer:
                m_commandRushAttack.gameObject.SetActive(false);
                m_commandShootBowAttack.gameObject.SetActive(false);
                m_commandShootGunAttack.gameObject.SetActive(false);

                m_commandCloseRangeAttack.transform.localPosition = new Vector2(0.0f, 0.0f);
                break;

            case CardParam.eJobType.eNinja:
                m_commandRushAttack.gameObject.SetActive(false);
                m_commandShootBowAttack.gameObject.SetActive(false);
                m_commandShootGunAttack.gameObject.SetActive(false);

                m_commandCloseRangeAttack.transform.localPosition = new Vector2(0.0f, 0.0f);
                break;
        }
    }
    
    // 攻撃コマンドリストを閉じる
    private void HideAttackCommandList()
    {
        PlayTween(m_attackCommandList, false, TWGRP_AttackCommandList);
    }

    private void DispDecideCancelCommand()
    {
        // Shows the decide/cancel list with both parts and the standard tween group.
        DispDecideCancelCommand(true, true, TWGRP_DecideCancelCommandList);
    }

    private void DispDecideCancelCommand(bool dispDecide, bool dispCancel, int tweentype)
    {
        m_DecideCancelCommandList.SetActive(true);

        PlayTween(m_DecideCancelCommandList, true, TWGRP_DecideCancelCommandList);
    }

    private void HideDecideCancelCommand()
    {
        PlayTween(m_DecideCancelCommandList, false, TWGRP_DecideCancelCommandList);
    }

    // 攻撃対象にできるかどうかを判別
    private bool CheckAttackTarget(BattleUnit unit, BattleUnit target, bool isCloseAttack = false)
    {
        int i, j, x, y;
        int[][] attack_range;
        // Only a living unit of another corps can be a target.
        if (target.isDead == false && target.corps != unit.corps)
        {
            attack_range = unit.GetAttackRange(true);
            int target_size_x = (int)target.GetSize().x;
            int target_size_y = (int)target.GetSize().y;
            int target_grid_pos_x = (int)target.GetGridPos().x;
            int target_grid_pos_y = (int)target.GetGridPos().y;

            // Checks every cell of the target's footprint, starting at its grid position; for
            // example, a 2x2 target at (3,4) tests (3,4), (3,5), (4,4) and (4,5). Cells off the
            // map are skipped, and the first in-range cell returns true.
            for (i = 0; i < target_size_x; i++)
            {
                for (j = 0; j < target_size_y; j++)
                {
                    x = target_grid_pos_x + (int)i;
                    y = target_grid_pos_y + (int)j;
                    if (x >= 0 && y >= 0 && x < BattleMapData.instance.mapWidth && y < BattleMapData.instance.mapHeight)
                    {
                        if (attack_range[x][y] >= 0)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    // コマンドバリアの設置
    private void EnableCommandBarrier()
    {
        // The barrier object and its BoxCollider are switched on together; DisableCommandBarrier
        // switches both off in the same order.
        m_BGBarrierCommand.SetActive(true);
        m_BGBarrierCommand.GetComponent<BoxCollider>().enabled = true;
    }

    public void DisableCommandBarrier()
    {
        m_BGBarrierCommand.SetActive(false);
        m_BGBarrierCommand.GetComponent<BoxCollider>().enabled = false;
    }

    // 選択モードの変更(bool)
    private void ChangeSelectionMode(eSelectionMode mode)
    {
        ChangeSelectionMode(mode, true);
    }

    // 選択モードの変更(bool)
    private void ChangeSelectionMode(eSelectionMode mode, bool flag)
    {
        // Setting the same mode again is ignored, so the selection flags are only touched on a
        // real change. The new mode is stored before the switch, even when the case below ends up
        // changing nothing.
        if (m_selectionMode == mode)
        {
            return;
        }
        else
        {
            m_selectionMode = mode;
        }
        
        Debug.Log(" ====================== |SelectionMode Change:"+mode+"| ====================== ");
        
        switch (mode)
        {
            // Grid mode inverts flag: with the default true, unit selection is turned off.
            case eSelectionMode.Grid:
                SelectionEnable(!flag);
                break;
            case eSelectionMode.Object:
                SelectionEnable(flag);
                break;
            case eSelectionMode.WestSquad:
                SelectionEnable(flag, BattleUtil.eCorps.West);
                break;
            case eSelectionMode.EastSquad:
                SelectionEnable(flag, BattleUtil.eCorps.East);
                break;
            // Enables the corps opposite the acting unit; a non-West unit, Neutral included,
            // selects West. With no acting unit, nothing is toggled.
            case eSelectionMode.OppositionSquad:
                if(m_battleUnit != null)
                {
                    if( m_battleUnit.corps == BattleUtil.eCorps.West)
                    {
                        SelectionEnable(flag, BattleUtil.eCorps.East);
                    }
                    else
                    {
                        SelectionEnable(flag, BattleUtil.eCorps.West);
                    }
                }
                break;
            // Always enables selection, whatever flag holds.
            case eSelectionMode.UnitOnAttackRange:
                SelectionEnable(true);
                break;
        }
    }

    public void SelectionEnable(bool flag, BattleUtil.eCorps corps)
    {
        m_unitManager.SelectionEnable(flag, corps);     
    }

    public void SelectionEnable(bool flag)
    {
        // Unlike the corps overload, this one returns quietly while m_unitManager is null.
        if (m_unitManager == null)
        {
            return;
        }

        m_unitManager.SelectionEnable(flag);
    }

    // ユニットのステータス情報を表示
    private void DispUnitStatus()
    {
        // The short overloads reach the three-argument version for the current unit, with reset
        // and dispAttackMark both false.
        DispUnitStatus(GetCurrentUnit());
    }

    private void DispUnitStatus(BattleUnit unit)
    {
        DispUnitStatus(unit, false, false);
    }

    public void DispUnitStatus(BattleUnit unit, bool reset, bool dispAttackMark = false)
    {
        if (unit == null)
        {
            return;
        }

        BattleUnitStatusWindow window = GetUnitStatusWindow(unit);
        // The window is chosen by the unit's corps. If it still holds a different unit, that
        // unit's members are called up before the window is reused.
        if (window.unit != null && window.unit != unit)
        {
            window.unit.CallUpMembers();
        }
        window.gameObject.SetActive(true);
        // リプレイ以外の通常状態なら
        if (replayMode == eReplayMode.Normal)
        {
            // 攻撃ターゲットを確認
            BattleUnit target = GetCurrentTargetUnit();
            // 順番有無
            bool turn = true;

            // スキル決定待ちなら否定
            if (m_state == eState.WaitSkillDecision )
            {
                turn = false;
            }

            // 攻撃対象がいない、または反撃・攻撃不可なら反応しない
            if (target == null || target.GetStatusChange().disable_counter > 0 || target.GetStatusChange().disable_attack > 0)
            {
                turn = false;
            }

            // UpdateInfo receives turn true only when no skill decision is pending and a target
            // exists whose disable_counter and disable_attack are both 0 or less. Its return value
            // is not used here.
            var dispAttack = window.UpdateInfo(unit, target, turn, false);
        }
        else
        {
            // リプレイ時は表記なし
            window.UpdateInfo(unit, null, false, dispAttackMark);
        }
		
        // Only Normal units open the window; other types are updated but not opened here, while
        // members are deployed for every unit.
        if (unit.UnitType == BattleUnit.eUnitType.Normal)
        {
            window.Open(reset);
        }
        unit.DeployMembers();

        // The selection sound plays only when replayMode is not Normal.
        if (replayMode != eReplayMode.Normal)
        {
            unit.PlaySelectSe();
        }
    }

    // ユニット情報パネルに突っ込む情報
    public void DispActWindow(BattleUnit unit, GameServer.eAct act, BattleSkillParam.Element elem)
    {
        // Writes act and skill info into the same corps-based window that DispUnitStatus uses for
        // this unit.
        BattleUnitStatusWindow window = GetUnitStatusWindow(unit);
        window.SetActInfo(act, elem);
    }

    // ユニット情報が表示されているか
    public bool IsDispUnitStatus(BattleUnit unit)
    {
        var window = GetUnitStatusWindow(unit);
        // The shown unit is matched by userID and deckID, not by reference. The result is true
        // only when the window is fully open and not mid-tween, using disp/tweening for Normal
        // units and sub_disp/sub_tweening otherwise.
        if (window.unit != null && window.unit.userID == unit.userID && window.unit.deckID == unit.deckID)
        {
            if (unit.UnitType == BattleUnit.eUnitType.Normal)
            {
                if (window.disp && !window.tweening)
                {
                    return true;
                }
            }
            else
            {
                if (window.sub_disp && !window.sub_tweening)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsDispTargetUnitStatus(BattleUnit unit)
    {
        // Unlike IsDispUnitStatus, the window's current unit is not compared; only the given
        // unit's type selects the main or sub flags.
        var window = GetTargetUnitStatusWindow();

        if (unit.UnitType == BattleUnit.eUnitType.Normal)
        {
            if (window.disp && !window.tweening)
            {
                return true;
            }
        }
        else
        {
            if (window.sub_disp && !window.sub_tweening)
            {
                return true;
            }
        }
        return false;
    }

    public BattleUnitStatusWindow GetUnitStatusWindow(BattleUnit unit)
    {
        // East units use the east window, and West or any other non-Neutral corps the west window.
        // A Neutral unit takes the side opposite the target object: an East target gives west, any
        // other target corps gives east, and no target gives west.
        if (unit.corps == BattleUtil.eCorps.Neutral)
        {
            if (m_targetObject != null)
            {
                if (m_targetObject.corps == BattleUtil.eCorps.East)
                {
                    return m_westUnitStatusWindow;
                }
                else
                {
                    return m_eastUnitStatusWindow;
                }
            }
            else
            {
                return m_westUnitStatusWindow;
            }
        }
        else if (unit.corps == BattleUtil.eCorps.East)
        {
            return m_eastUnitStatusWindow;
        }
        else
        {
            return m_westUnitStatusWindow;
        }
    }

    private BattleUnitStatusWindow GetTargetUnitStatusWindow()
    {
        // A Neutral target is shown opposite the acting unit: an East unit gives west and any
        // other gives east, while no acting unit gives west.
        if (m_targetObject != null && m_targetObject.corps == BattleUtil.eCorps.Neutral)
        {
            if (m_battleUnit != null)
            {
                if (m_battleUnit.corps == BattleUtil.eCorps.East)
                {
                    return m_westUnitStatusWindow;
                }
                else
                {
                    return m_eastUnitStatusWindow;
                }
            }
            else
            {
                return m_westUnitStatusWindow;
            }
        }
        else
        {
            // Otherwise the target goes opposite the acting unit. A Neutral acting unit follows
            // the target's own corps, and with no acting unit the side opposite ownCorps is used.
            if (m_battleUnit != null)
            {
                if (m_battleUnit.corps == BattleUtil.eCorps.West)
                {
                    return m_eastUnitStatusWindow;
                }
                else if (m_battleUnit.corps == BattleUtil.eCorps.East)
                {
                    return m_westUnitStatusWindow;
                }
                else
                {
                    if (m_targetObject.corps == BattleUtil.eCorps.East)
                    {
                        return m_eastUnitStatusWindow;
                    }
                    else
                    {
                        return m_westUnitStatusWindow;
                    }
                }
            }
            else
            {
                if (ownCorps == BattleUtil.eCorps.East)
                {
                    return m_westUnitStatusWindow;
                }
                else
                {
                    return m_eastUnitStatusWindow;
                }
            }
        }
    }

    private void HideUnitStatus()
    {
        // The short overloads use the current unit, and callupMembers defaults to true.
        HideUnitStatus(true, true);
    }

    private void HideUnitStatus(bool dispSideButons)
    {
        HideUnitStatus(GetCurrentUnit(), dispSideButons, true);
    }

    private void HideUnitStatus(bool dispSideButons, bool callupMembers)
    {
        HideUnitStatus(GetCurrentUnit(), dispSideButons, callupMembers);
    }

    public void HideUnitStatus(BattleUnit unit, bool dispSideButons, bool callupMembers)
    {
        if (unit == null)
        {
            return;
        }
        // Closes the corps-based window for the unit and, when requested, calls up the unit's
        // members.
        BattleUnitStatusWindow window = GetUnitStatusWindow(unit);
        window.Close();

        if (callupMembers && unit != null)
        {
            unit.CallUpMembers();
        }
    }

    private void DispTargetUnitStatus()
    {
        DispTargetUnitStatus(GetCurrentTargetUnit(), false);
    }

    public void DispTargetUnitStatus(BattleUnit unit, bool reset)
    {
        if (unit == null)
        {
            return;
        }
        BattleUnitStatusWindow window = GetTargetUnitStatusWindow();
        // Any unit already in the target window has its members called up, even when the same unit
        // is being shown again.
        if (window.unit != null)
        {
            window.unit.CallUpMembers();
        }
        window.gameObject.SetActive(true);
        if (replayMode == eReplayMode.Normal)
        {
            // In normal mode the current unit is passed alongside the target with turn true. The
            // value UpdateInfo returns drives the damage gauge on the target's icon, which is set
            // to full alpha.
            BattleUnit target = GetCurrentUnit();
            var dispAttack = window.UpdateInfo(unit, target, true, false);

            m_iconManager.SetAlpha(unit, 1.0f);
            m_iconManager.SetDamageGageDisp(unit, true, dispAttack);
        }
        else
        {
            window.UpdateInfo(unit, null, false, false);
        }

        // As with the unit window, only Normal units actually open it.
        if (unit.UnitType == BattleUnit.eUnitType.Normal)
        {
            window.Open(reset);
        }
    }

    private void HideTargetUnitStatus()
    {
        HideTargetUnitStatus(true);
    }

    private void HideTargetUnitStatus(bool dispSideButons)
    {
        BattleUnitStatusWindow window = GetTargetUnitStatusWindow();
        if (window.unit != null)
        {
            window.unit.CallUpMembers();
        }
        window.Close();

        // The gauge hidden belongs to GetCurrentTargetUnit(), not to the window's unit, so the
        // target should still be set when this runs.
        if(GetCurrentTargetUnit() != null)
        {
            m_iconManager.SetDamageGageDisp(GetCurrentTargetUnit(), false, 0);
        }
    }

    // ユニット詳細ウィンドウを表示
    private void DispUnitDetailWindow(BattleUnit unit, bool isCallByTouchUnit)
    {
        // do not display a detail window at beginning and ending
        if( !isFinished && !BattleEntryInfo.vsCPU )
        {
            // コール元が部隊をタップした時以外はこうなる
            if( isCallByTouchUnit == false )
            {
                // Outside CPU battles and before the battle has finished, a detail window not
                // opened by tapping a unit is refused while the time label reads "1" or "--:--".
                if( m_battleStatus.m_labelTime.text == "1" || m_battleStatus.m_labelTime.text == "--:--" )
                {
                    return;
                }
            }
        }


        // The barrier is raised in normal play, or when watchingMode and continuationWatch are
        // both set. HideUnitDetailWindow lifts it under the same test, so the two conditions must
        // stay in step.
        if (replayMode == eReplayMode.Normal || (watchingMode == true && continuationWatch == true))
        {
            // 他の操作を受け付けないように、バリアを張る
            EnableCommandBarrier();
        }

        m_UnitDetailWindow.gameObject.SetActive(true);
        m_UnitDetailWindow.UpdateInfo(unit, false);
        m_UnitDetailWindow.Open();
        // The log and player list are hidden while the detail window is open;
        // CallbackCloseUnitDetailWindow brings them back.
        m_logWindow.DispOff();
        m_playerListWindow.DispOff();
    }

    private void HideUnitDetailWindow()
    {
        // The barrier is removed under the same conditions in which it was raised.
        if (replayMode == eReplayMode.Normal || (watchingMode == true && continuationWatch == true))
        {
            // 他の操作を受け付けない状態を解除
            DisableCommandBarrier();
        }
        // Close is skipped when the window does not report itself as shown.
        if (m_UnitDetailWindow.disp)
        {
            m_UnitDetailWindow.Close();
        }
    }

    // コールバック
    // ユニット詳細ウィンドウを閉じたら呼んでもらう
    public void CallbackCloseUnitDetailWindow()
    {
        m_logWindow.DispOn();
        // The player list comes back only in normal mode, while the log window is always restored.
        if( replayMode == eReplayMode.Normal )
            m_playerListWindow.DispOn();
    }

    // 戦闘演出アイコンの表示
    public void DispBattleAnimeIcon()
    {
        m_battleAnimeIcon.SetActive(true);
        // The icon is activated before its show tween; HideBattleAnimeIcon only plays the reverse
        // tween and does not deactivate it.
        PlayTween(m_battleAnimeIcon, true, TWGRP_BattleAnimeIcon);
    }

    // 戦闘演出アイコンの非表示
    private void HideBattleAnimeIcon()
    {
        PlayTween(m_battleAnimeIcon, false, TWGRP_BattleAnimeIcon);
    }

    // ユニットスキル表示を閉じる
    private void HideUnitSkill()
    {
        m_UnitSkillWindow.Close();
    }

    // ユニットスキル表示を開く
    private void DispUnitSkill(bool reset)
    {
        // Nothing opens without a current unit; the window is activated before UpdateInfo and
        // Open.
        if (GetCurrentUnit() == null)
        {
            return;
        }
        m_UnitSkillWindow.gameObject.SetActive(true);
        m_UnitSkillWindow.UpdateInfo(GetCurrentUnit());
        m_UnitSkillWindow.Open(reset);
    }

    // スキル名のウインドウを閉じる
    public void HideSkillName() {
        m_SkillNameWindow.Close();
    }

    // スキル名のウインドウを開く（スキル名、スキル説明）
    public void DispSkillString(string name, string explain) {
        // Activates, fills and opens the skill-name window in that order; HideSkillName only
        // closes it.
        m_SkillNameWindow.gameObject.SetActive(true);
        m_SkillNameWindow.UpdateInfo(name, explain);
        m_SkillNameWindow.Open();
    }

	// 連携スキルエフェクトのメッセージの作成
	// 作成する内容は行動前であることを前提としていますので、行動後で使うときは見直しが必要です。
	public void DispSkillMessage(BattleSkillParam.Element elem, RDHTypes.StatusChange sc)
	{
		// Needs an acting unit for the position. Skills with no element, or whose area is
		// SkillAllRange_All, show no message.
		if(m_battleUnit == null)
		{
			return;
		}
		
		if(elem == null
		|| elem.m_AreaID == BattleSkillParam.SkillAllRange_All)
		{
			return;
		}
		
        // The message sits at the unit's grid position converted to background space, shifted by
        // one xAxis plus one yAxis step and then 2 units up.
        Vector3 pos = (Vector3)Instance.GetGridManager().GridPosToBGPos( m_battleUnit.GetGridPos() );
        Vector3 add_pos = (Vector3)( Instance.GetGridManager().xAxis + Instance.GetGridManager().yAxis );
		// エフェクト位置は少し上あたり
		pos = pos + add_pos + new Vector3(0, 2.0f, 0);
		
		string message = string.Empty;
		Color labelcol = BattleUtil.LABELCOLOR_DOWN;
		BattleUnitMessage.eMoveType move_type = BattleUnitMessage.eMoveType.NoMove;
		// 射程変更チェック
		if(sc.skill_range != 0)
		{
			// A positive skill_range gives the up-colour message moving from under to up; a
			// negative one gives the down-colour message moving the other way.
			if(sc.skill_range > 0)
			{
				message = "射程拡大中！";
				labelcol = BattleUtil.LABELCOLOR_UP;
				move_type = BattleUnitMessage.eMoveType.FromUnder_ToUp;
			}
			else
			{
				message = "射程縮小中！";
				labelcol = BattleUtil.LABELCOLOR_DOWN;
				move_type = BattleUnitMessage.eMoveType.FromUp_ToUnder;
			}
			int handler = m_animEffectManager.ActivateUnitMessageEffect(pos, Instance.m_battleEffectRoot, message, labelcol, 0.0f, true,  move_type);

			// Each effect's handler is kept in m_MessageHandler so that HideMessageHandle can
			// deactivate it.
			m_MessageHandler.Add(handler);
		}
		
		// 範囲変更チェック
		if(sc.skill_area != 0)
		{
			if(sc.skill_area > 0)
			{
				message = "範囲拡大中！";
				labelcol = BattleUtil.LABELCOLOR_UP;
				move_type = BattleUnitMessage.eMoveType.FromUnder_ToUp;
			}
			else
			{
				message = "範囲縮小中！";
				labelcol = BattleUtil.LABELCOLOR_DOWN;
				move_type = BattleUnitMessage.eMoveType.FromUp_ToUnder;
			}
			// The fifth argument is 1.5 when a range message was also issued and 0.0 otherwise.
			// For example, skill_range -1 with skill_area 2 issues both messages, and the area one
			// gets 1.5.
			int handler = m_animEffectManager.ActivateUnitMessageEffect(pos, Instance.m_battleEffectRoot, message, labelcol, sc.skill_range != 0 ? 1.5f : 0.0f, true,  move_type);
			
			m_MessageHandler.Add(handler);
		}

	}
	
    // 変化メッセージの制御処理
	public void HideMessageHandle()
	{
        // Deactivates every stored effect, then clears the list, so a second call finds nothing
        // left.
        foreach (int find in m_MessageHandler)
		{
			m_animEffectManager.Deactivate(find);
		}

        m_MessageHandler.Clear();
	}

    // 移動可能エリアの表示
    private void DispMovableArea(bool movable, bool dispVisible = false)
    {
        // Only computed for an acting unit during an east or west turn.
        if (m_battleUnit == null || (m_mode != eMode.EastTurn && m_mode != eMode.WestTurn))
        {
            return;
        }

        // 移動可能エリアを取得
        m_MovableAreaArray = m_battleUnit.GetMovableArea(true, movable);

        // The attack range is built over every movable cell, and both arrays are kept in fields.
        // Visibility is computed from the unit's own cell and its scoutArea.
        m_AttackRangeArray = m_battleUnit.GetAllAttackRange(m_MovableAreaArray);

        var visibleArray = m_battleUnit.GetVisibleRange((int)m_battleUnit.GetGridPos().x, (int)m_battleUnit.GetGridPos().y, m_battleUnit.scoutArea);

        this.DispMovableArea(m_MovableAreaArray, m_AttackRangeArray, movable, dispVisible, visibleArray);
    }
}
