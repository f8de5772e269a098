using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Members of BattleMainManager that its other pieces and the battle windows use as its own: the
/// tween helpers, the tween group tables, the atlas setters called by clsBattleManage, and the
/// procedures behind the replay, centering and skip calls.
/// </summary>
public partial class BattleMainManager : MonoBehaviour
{
	//------------------------------------------------------------------
	// Tweenグループ（名前付き）
	//------------------------------------------------------------------
	/// <summary>
	/// Tween groups of the result scroll (BattleResultScrollController).
	/// </summary>
	public static class INDEX_MARK
	{
		public const int eFadeIn = TWGRP_ResultScroll_Disp;
		public const int eExpansion = TWGRP_ResultScroll_Open;
		public const int eAlpha = TWGRP_ResultScroll_STAlpha;
		public const int eScaleUp = TWGRP_ResultScroll_STScale;
	}

	/// <summary>
	/// Tween groups of the information layers (the first-move roulette fades in with GameInfo).
	/// </summary>
	public static class eUIDepth
	{
		public const int GameInfo = 190;
	}

	/// <summary>
	/// Tween groups of the button roots; the player view buttons are the bottom buttons.
	/// </summary>
	public enum eButtonRoot
	{
		PlayerView = TWGRP_D_Buttons,
	}

	// ユニットの位置入れ替え選択中（移動を取り消すと解除）
	public bool m_isSelectChangePosInBattleUnit;
	public BattleUnit m_selectChangePosInBattleUnit;

	//------------------------------------------------------------------
	// Tween
	//------------------------------------------------------------------
	/// <summary>
	/// Plays every tweener of the group on the object and its children.
	/// </summary>
	public static void PlayTween(GameObject go, bool forward, int tweenGroup)
	{
		UITweener.PlaySetting setting = new UITweener.PlaySetting();
		setting.forward = forward;
		setting.tweenGroup = tweenGroup;
		go.BroadcastMessage("Play", setting, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Puts every tweener of the group on the object and its children back to its start.
	/// </summary>
	public static void ResetTween(GameObject go, bool forward, int tweenGroup)
	{
		UITweener.PlaySetting setting = new UITweener.PlaySetting();
		setting.forward = forward;
		setting.tweenGroup = tweenGroup;
		go.BroadcastMessage("ForceReset", setting, SendMessageOptions.DontRequireReceiver);
	}

	//------------------------------------------------------------------
	// clsBattleManage から
	//------------------------------------------------------------------
	public int GetMoveState()
	{
		return m_MoveState;
	}

	public void Delete()
	{
		m_MoveState = -1;
	}

	private BattleGridManager FindGridManager()
	{
		// clsBattleManage sets the atlases while the battle object is still inactive, before Start.
		if (m_GridManager == null)
		{
			m_GridManager = GetComponentInChildren<BattleGridManager>(true);
		}
		return m_GridManager;
	}

	public void SetBGAtlas(UIAtlas atlas)
	{
		FindGridManager().SetBGAtlas(atlas);
	}

	private void SetFixedBGAtlas(UIAtlas atlas)
	{
		m_spriteFixedBG.atlas = atlas;
		m_spriteFixedBG.spriteName = m_loadBGName;
	}

	public void SetAtlasMapChip00(UIAtlas atlas)
	{
		FindGridManager().GetComponentInChildren<BattleObjectBuilder>(true).SetAtlasMapChip00(atlas);
	}

	public void SetAtlasUnit00(UIAtlas atlas)
	{
		FindGridManager().GetComponentInChildren<BattleObjectBuilder>(true).SetAtlasUnit00(atlas);
	}

	public void SetAtlasUnit01(UIAtlas atlas)
	{
		FindGridManager().GetComponentInChildren<BattleObjectBuilder>(true).SetAtlasUnit01(atlas);
	}

	/// <summary>
	/// Frees the atlases this manager loaded itself and destroys the battle, for the return to the
	/// title.
	/// </summary>
	public void DestructForReturnTitle()
	{
		uint[] handles = new uint[] { m_bgHandle, m_fixedBgHandle, m_generalIconHandle, m_skillIconHandle, m_playerNumberHandle };
		foreach (uint handle in handles)
		{
			if (handle != 0)
			{
				DynamicAssetMaker.Instance.DestroyAsset(handle);
			}
		}
		m_bgHandle = m_fixedBgHandle = m_generalIconHandle = m_skillIconHandle = m_playerNumberHandle = 0;

		Destroy(gameObject);
		mInstance = null;
	}

	//------------------------------------------------------------------
	// 戦場情報
	//------------------------------------------------------------------
	/// <summary>
	/// Asks for the field condition; CallbackLoadBattleInfo loads the map and the turn info from it.
	/// </summary>
	private void LoadBattleInfo()
	{
		if (BattleEntryInfo.vsCPU)
		{
			VSCPU_Getfieldcondition(CallbackLoadBattleInfo, BattleEntryInfo.battleFieldId);
		}
		else
		{
			GameServer.Battle.Getfieldcondition(CallbackLoadBattleInfo, BattleEntryInfo.battleFieldId, GameServer.eRetry.DialogRetryAll);
			LoadingIndicater.Instance.Activate(false);
		}
	}

	/// <summary>
	/// Turns the battle's rendering back on after a window drawn over it has closed.
	/// </summary>
	private void DispOn()
	{
		clsNguiRenderSupport.DispOn(gameObject);
	}

	//------------------------------------------------------------------
	// リプレイ
	//------------------------------------------------------------------
	/// <summary>
	/// Replay button: stashes the live state of the units, puts the battle UI away and opens the
	/// replay window once the fade has ended (eMode.OpenReplayWindow). ReturnToBattle undoes it.
	/// </summary>
	private void OnClickReplay()
	{
		replayMode = eReplayMode.Normal;
		m_unitManager.StashCurrentInfo();

		m_logWindow.DispOff();
		m_playerListWindow.DispOff();
		PlayTween(m_rightButtons, true, TWGRP_R_Buttons);
		PlayTween(m_leftButtons, true, TWGRP_L_Buttons);
		PlayTween(m_bottomButtons, true, TWGRP_D_Buttons);
		HideUpdateButton();

		FadeOut();
		SetMode(eMode.OpenReplayWindow);
	}

	//------------------------------------------------------------------
	// 実行中の処理
	//------------------------------------------------------------------
	private List<ProcessBase> GetCurrentProcs()
	{
		if (m_currentProcIndex >= 0 && m_currentProcIndex < m_procList.Count)
		{
			return m_procList[m_currentProcIndex];
		}
		return new List<ProcessBase>();
	}

	/// <summary>
	/// A unit walk still running is jumped to its end. True when there was one.
	/// </summary>
	private bool SkipUnitMove()
	{
		bool skipped = false;
		foreach (ProcessBase proc in GetCurrentProcs())
		{
			PROC_MoveUnit move = proc as PROC_MoveUnit;
			if (move != null && !move.isFinished)
			{
				move.Resume();
				skipped = true;
			}
		}
		return skipped;
	}

	/// <summary>
	/// Skips the running steps that can be skipped (attack, dying, skill, whole map, countdown and
	/// recovery staging).
	/// </summary>
	private void SkipCurrentProc()
	{
		foreach (ProcessBase proc in GetCurrentProcs())
		{
			if (proc.isFinished)
			{
				continue;
			}
			if (proc is PROC_AttackToTarget)
			{
				((PROC_AttackToTarget)proc).Skip();
			}
			else if (proc is PROC_DeadAnime)
			{
				((PROC_DeadAnime)proc).Skip();
			}
			else if (proc is PROC_UseSkill)
			{
				((PROC_UseSkill)proc).Skip();
			}
			else if (proc is PROC_WholeMapViewing)
			{
				((PROC_WholeMapViewing)proc).Skip();
			}
			else if (proc is PROC_DoomCountDown)
			{
				((PROC_DoomCountDown)proc).Skip();
			}
			else if (proc is PROC_WholeRecovery)
			{
				((PROC_WholeRecovery)proc).Skip();
			}
		}
	}

	/// <summary>
	/// Pausing a replay jumps a running unit walk to its end; resuming hides the icon again of a
	/// unit that has not begun walking. True while such a walk is in the running steps.
	/// </summary>
	public bool StopPlayUnitMoveProc(bool pause)
	{
		bool found = false;
		foreach (ProcessBase proc in GetCurrentProcs())
		{
			PROC_MoveUnit move = proc as PROC_MoveUnit;
			if (move != null && !move.isFinished)
			{
				if (pause)
				{
					move.Resume();
				}
				else
				{
					move.ResumePlay();
				}
				found = true;
			}
		}
		return found;
	}

	public bool IsPlayUseSkillProc()
	{
		foreach (ProcessBase proc in GetCurrentProcs())
		{
			if (proc is PROC_UseSkill && !proc.isFinished)
			{
				return true;
			}
		}
		return false;
	}

	//------------------------------------------------------------------
	// センタリング
	//------------------------------------------------------------------
	/// <summary>
	/// Pans the field so the cell comes to the middle of the screen over sec seconds; centeringEnd
	/// is set once the pan runs.
	/// </summary>
	public void SetTargetGridCentering(Vector2 grid, float sec)
	{
		PushProc(new PROC_GridFocusing(grid, 0.5f, 0.5f, sec));
	}

	/// <summary>
	/// Moves the field at once so the unit (the current one when none is given) stands at xRatio of
	/// the screen width, in the middle of its height. Used while the steps are paused.
	/// </summary>
	public void SetBGScrollToCenteringBuilding(BattleUnit unit = null, float xRatio = 0.5f)
	{
		if (unit == null)
		{
			unit = GetCurrentUnit();
		}
		if (unit == null)
		{
			return;
		}
		Vector2 screenPos = GetGridManager().GridPosToScreenPos(unit.GetGridPos());
		Vector2 clipScale = new Vector2(GetGridManager().m_RistrictPanel.clipRange.z / (float)Screen.width,
										GetGridManager().m_RistrictPanel.clipRange.w / (float)Screen.height);
		Vector2 delta = new Vector2((float)Screen.width * xRatio, (float)Screen.height * 0.5f) - screenPos;
		Vector2 position = new Vector2(m_bgPanel.transform.localPosition.x + delta.x * clipScale.x,
									   m_bgPanel.transform.localPosition.y + delta.y * clipScale.y);
		m_bgPanel.transform.localPosition = position;
		UIPanel panel = m_bgPanel.GetComponent<UIPanel>();
		Vector4 clipRange = panel.clipRange;
		clipRange.x = -position.x;
		clipRange.y = -position.y;
		panel.clipRange = clipRange;
		centeringEnd = true;
	}
}
