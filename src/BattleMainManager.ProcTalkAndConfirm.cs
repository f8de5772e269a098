/*
 * Runs two kinds of frame-by-frame battle processes built on ProcessBase: a scripted talk sequence
 * and a set of modal confirmation or error dialogs. PROC_Talk walks a list of cpu_talk elements.
 * SetNextStep dispatches the next element into a local state, and ExecLocal polls that state each
 * frame until it calls SetNextStep again, finishing through WaitEndClose and then EndProc. The
 * dialog processes share PROC_ConfirmCommon, which hides the player list and log windows when a
 * dialog opens and restores only those it hid once the dialog has closed. The talk process and
 * each dialog subclass report completion through isFinished, and their Abort overrides tear down
 * what is still on screen.
 */
using UnityEngine;
using System;
using System.Linq;

public partial class BattleMainManager 
{
	private partial class PROC_Talk : ProcessBase
	{
		/// <summary>
		/// States shared by SetNextStep and ExecLocal; isFinished is true only in EndProc.
		/// </summary>
		enum eLocalState
		{
			StartProc,
			Loading,
			Talk,
			BGM,
			SE,
			WaitClose,
			GridFocus,
			WaitCnt,
			AskSkip,
			WaitEndClose,
			EndProc,
		}

		// 次の処理へすすむ
		bool SetNextStep()
		{
			bool bRet = false;
			// The previous element's window is asked to close first, so a following Talk element
			// waits in Loading or WaitClose until the window reports eClose.
			CharaMessage.Instance.Close();

			// Once every element has been dispatched, the process only waits for the window to
			// finish closing and then runs the end-of-talk cleanup.
			if( m_talkIndex >= m_talkElem.Count )
			{
				m_localState = eLocalState.WaitEndClose;
			}
			else
			{
				cpu_talk.Element elem = m_talkElem[m_talkIndex];
				switch( elem.m_Type )
				{
					case cpu_talk.eType.Talk:
						m_mesId = 0;

						// ローディングしてる前のAB刈り取っとく
						Destroy_AB();

						// 会話中はスキップボタンを押せないようにする
						{
							BoxCollider BColl = s_battleMgr.m_buttonSkipBTalk.GetComponent<BoxCollider>();
							BColl.enabled = false;

							UISprite Sprite = s_battleMgr.m_buttonSkipBTalk.tweenTarget.GetComponent<UISprite>();
							Sprite.color = Color.gray;
						}

						// This element skips both the card lookup and the asset load; WaitClose
						// resets the portraits to their defaults before opening the window.
						if( elem.m_CardID == cpu_talk.CardID_withEmission )
						{
							// ロードなしでいい場合
							// テクスチャをそのままリソースとして利用する時はカードのテーブルを見ないようにする
							m_localState = eLocalState.WaitClose;
						}
						else
						{
							// The card ID selects a card row, and that row's texture ID selects
							// the bundle entry; folder plus file name and version identify the
							// 512x512 atlas to build.
							CardParam.Element cardParam = CardParam.Get(( CardParam.eID )elem.m_CardID);
							m_ABElem = ABVersionParam.Get(cardParam.m_CardTextureID);

							m_ABHandle = DynamicAssetMaker.Instance.CreateAtlas(
								m_ABElem.m_FolderName + m_ABElem.m_FileName, m_ABElem.m_Version,
								AtlasDynamicMaker.eLoadType.ABundle, clsCommonDefine.eRenderOrder.GeneralIconHeight, 512, 512, 0, AtlasDynamicMaker.eShader.ZOff);

							// ExecLocal polls Sync on this handle each frame until the load
							// completes.
							m_localState = eLocalState.Loading;
						}
						break;

					case cpu_talk.eType.BGM:
						// 一旦停めてから
						s_battleMgr.StopBGM();
						// 0以下の場合はタクティカルＢＧＭを再生しない
						if( elem.m_BGMID > 0 )
						{
							SoundManager.Instance.PlayBgm(elem.m_BGMID);

							// イベント終了後に元のＢＧＭに戻す
							m_CurrentBGM = elem.m_BGMID;
						}
						m_localState = eLocalState.BGM;
						break;

					case cpu_talk.eType.SE:
						// とりあえず何もしない
						m_localState = eLocalState.SE;
						break;

					case cpu_talk.eType.Focus:
						{
							// The first player unit is the default target, so at least one player
							// unit must exist; a non-own party ID moves the focus to the first
							// enemy with that party ID, and the default stays if no enemy matches.
							Vector2 gridPos = s_battleMgr.GetPlayerUnit()[0].GetGridPos();
							if( elem.m_FocusPartyID != cpu_talk.PartyID_Own )
							{
								BattleUnit[] enemies = s_battleMgr.GetUnitManager().GetEnemyList(s_battleMgr.ownCorps).ToArray();
								foreach( var enemy in enemies )
								{
									if( enemy.partyID == elem.m_FocusPartyID )
									{
										gridPos = enemy.GetGridPos();
										break;
									}
								}
							}

							// ExecLocal's GridFocus case drives this process with Exec each frame
							// and moves on once it reports isFinished.
							m_focusProc = new PROC_GridFocusing(gridPos, 0.5f, BattleMainManager.UNIT_CENTERING_SEC, BattleMainManager.UNIT_CENTERING_SEC);
							m_localState = eLocalState.GridFocus;
						}
						break;

					case cpu_talk.eType.Wait:
						// The counter adds Time.deltaTime, so m_Wait is in seconds: with m_Wait
						// 1.5 the next element starts on the first frame where the sum reaches
						// 1.5.
						m_StateCnt = 0.0f;
						m_WaitCnt = elem.m_Wait;
						m_localState = eLocalState.WaitCnt;
						break;
				}
				// The index advances for every element type, so afterwards m_talkIndex - 1 is the
				// element just started, which ExecLocal reads.
				m_talkIndex++;
			}
			return( bRet );
		}

		protected override void ExecLocal()
		{
			// The element last dispatched by SetNextStep; this relies on SetNextStep having run at
			// least once before the first ExecLocal.
			cpu_talk.Element elem = m_talkElem[m_talkIndex - 1];

			switch( m_localState )
			{
				case eLocalState.Loading:
					// Sync returning false means the bundle is still loading, so the state is kept
					// and polled again next frame.
					if(!DynamicAssetMaker.Instance.Sync(m_ABHandle))
					{
						// ロード中
						break;
					}

					// ロード完了
					// キャラボイスがメッセージウインドウの座標を使っているので、
					// メッセージが表示できるタイミングになるまで待つ
					if( CharaMessage.Instance.GetWindowState() != CommonWindowController.eWindowState.eClose )
					{
						break;
					}

					// Only the first atlas built for the handle is used for the portrait.
					UIAtlas[] atlasHandle = DynamicAssetMaker.Instance.GetAtlasArray(m_ABHandle);

					CharaMessage.Instance.SetUp(elem);
					// The sprite name is the bundle file name plus "0000", so a file name "abc"
					// gives the sprite "abc0000".
					CharaMessage.Instance.SetBushoAtlas(atlasHandle[0], m_ABElem.m_FileName+"0000");
					CharaMessage.Instance.Open();

					m_localState = eLocalState.Talk;
					break;

				case eLocalState.GridFocus:
					if( m_focusProc.isFinished == true )
					{
						// 終了処理が走った
						SetNextStep();
					}
					else
					{
						m_focusProc.Exec();
					}
					break;

				case eLocalState.WaitClose:
					// Waits for the previous window to finish closing before reopening it with
					// this element's text and the default portraits.
					if( CharaMessage.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
					{
						resetCharaMessage();
						CharaMessage.Instance.SetUp(elem);
						CharaMessage.Instance.Open();
						m_localState = eLocalState.Talk;
					}
					break;

				case eLocalState.Talk:
					// eEnd means the player has finished this message, so the next element is
					// dispatched.
					if( CharaMessage.Instance.GetAnswer() == CharaMessage.eAnswer.eEnd )
					{
						SetNextStep();
					}
					else
					{
						BoxCollider BColl = s_battleMgr.m_buttonSkipBTalk.GetComponent<BoxCollider>();
						// Toggles the skip button every frame: it is disabled and grayed while the
						// window is not fully open or a portrait tween is playing, and enabled and
						// white again once the window is open with no tween running.
						if( BColl.enabled == true )
						{
							if( CharaMessage.Instance.GetWindowState() != CommonWindowController.eWindowState.eOpen ||
								CharaMessage.Instance.IsCharaTweenPlaying() == true )
							{
								// 会話中はスキップボタンを押せないようにする
								BColl.enabled = false;

								UISprite Sprite = s_battleMgr.m_buttonSkipBTalk.tweenTarget.GetComponent<UISprite>();
								Sprite.color = Color.gray;
							}
						}
						else
						{
							if( BColl.enabled == false &&
								CharaMessage.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen &&
								CharaMessage.Instance.IsCharaTweenPlaying() == false )
							{
								// スキップボタンを押せるようにする
								BColl.enabled = true;

								UISprite Sprite = s_battleMgr.m_buttonSkipBTalk.tweenTarget.GetComponent<UISprite>();
								Sprite.color = Color.white;
							}
						}
					}
					break;

				case eLocalState.BGM:
				case eLocalState.SE:
					// These states have nothing to wait for, so the next element is dispatched on
					// the following frame.
					SetNextStep();
					break;

				case eLocalState.WaitCnt:
					m_StateCnt += Time.deltaTime;
					if( m_StateCnt >= m_WaitCnt )
					{
						SetNextStep();
					}
					break;

				case eLocalState.AskSkip:
				{
					// The answer is polled each frame; a Yes skips the rest of the talk, while a
					// No only closes the dialog.
					ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
					if( answer == ConfirmWindow.eAnswer.eYes )
					{
						ConfirmWindow.Instance.Close();

						// The blackboard is hidden here only while m_startBattle is false.
						if( m_startBattle == false )
						{
							CommonBlackBoardController.Instance.Hide();
						}

						CharaMessage.Instance.VisibleObject();
						// The window is closed without waiting, and WaitEndClose then runs the
						// end-of-talk cleanup once it reports eClose, so the remaining elements
						// are never dispatched.
						CharaMessage.Instance.CloseImmediate();

						m_localState = eLocalState.WaitEndClose;
					}
					else if( answer == ConfirmWindow.eAnswer.eNo )
					{
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
					}

					// Once the dialog reports eClose, the skip button and the hidden units come
					// back and the state saved by OnClickBattleTalkSkip is restored, so the
					// interrupted step resumes.
					if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
					{
						// バトルスキップボタン戻す
						s_battleMgr.m_buttonSkipBTalk.gameObject.SetActive(true);

						// ユニットとステータスを再表示する
						CharaMessage.Instance.VisibleObject();

						m_localState = m_prelocalState;
					}
				}
				break;

				case eLocalState.WaitEndClose:
					// End-of-talk cleanup runs only after the message window has fully closed;
					// Abort repeats the same steps without waiting.
					if( CharaMessage.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
					{
						resetCharaMessage();

						Destroy_AB();

						// フェード終了時にフェードボタンが再表示されてしまうので、再び消しておく
						s_battleMgr.DispTurnUI();
						PlayTween(s_battleMgr.m_leftButtons2, false, TWGRP_L_Buttons2);
						s_battleMgr.m_buttonSkipBTalk.gameObject.SetActive(false);

						// BGをもう一度復活させる。
						s_battleMgr.m_bgPanel.enabled = true;

						// マップ視点移動バグ対策
						s_battleMgr.GetGridManager().NoClipAdjust = false;

						// イベント終了後のBGMを再生
						if( m_CurrentBGM != 0 )
						{
							s_battleMgr.PlayBGM();
						}

						m_localState = eLocalState.EndProc;
					}
					break;
			}
		}

		// 会話ウィンドウの後始末
		private void resetCharaMessage()
		{
			// 画像をデフォルトに戻す
			for (int i = 0; i < CharaMessage.Instance.m_SpriteCharaArray.Length; i++)
			{
				// Each portrait slot goes back to the common atlas and the default sprite at the
				// same index, so JiiSpriteName must have at least as many entries as
				// m_SpriteCharaArray.
				CharaMessage.Instance.m_SpriteCharaArray[i].atlas = s_battleMgr.commonAtlasHi;
				CharaMessage.Instance.m_SpriteCharaArray[i].spriteName = CharaMessage.JiiSpriteName[i];
				CharaMessage.Instance.m_SpriteCharaArray[i].MakePixelPerfect();
			}

			// スキップボタンの透明度を戻しておく
			UIPanel panel = s_battleMgr.m_buttonSkipBTalk.GetComponent<UIPanel>();
			// Restores the skip button panel to full opacity.
			panel.alpha = 1.0f;
		}

		// AB削除処理
		private void Destroy_AB()
		{
			// A handle of 0 means nothing is loaded; resetting it to 0 after destroying makes
			// repeated calls harmless, which matters because SetNextStep, WaitEndClose and Abort
			// all call this.
			if( m_ABHandle == 0 )
			{
				return;
			}
			DynamicAssetMaker.Instance.DestroyAsset(m_ABHandle);
			m_ABHandle = 0;
		}

		// 戦場会話スキップボタンのデリゲート関数
		public void OnClickBattleTalkSkip()
		{
			// Taps are ignored while a portrait tween plays, matching the disabled button state
			// set in ExecLocal.
			if( CharaMessage.Instance.IsCharaTweenPlaying() == true )
			{
				// 演出中はスキップできないようにする
				return;
			}

			// ボタンを表示時に押せないようにする
			s_battleMgr.m_buttonSkipBTalk.gameObject.SetActive(false);

			// ユニットとステータスを消しておく
			CharaMessage.Instance.UnVisibleObject();

			// ブラックボードを表示して
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			// 確認ウィンドウを表示する
			ConfirmWindow.Instance.SetText("会話をスキップしますか？");
			ConfirmWindow.Instance.Open();

			// The current state is saved so AskSkip can return to it when the player answers No.
			m_prelocalState = m_localState;
			m_localState = eLocalState.AskSkip;
		}

		public override void Abort()
		{
			base.Abort();
			// Unlike WaitEndClose, Abort does not wait for the window; it closes it if needed and
			// runs the same cleanup at once.
			if( CharaMessage.Instance.GetWindowState() != CommonWindowController.eWindowState.eClose )
			{
				CharaMessage.Instance.Close();
			}

			resetCharaMessage();

			Destroy_AB();

			// フェード終了時にフェードボタンが再表示されてしまうので、再び消しておく
			s_battleMgr.DispTurnUI();
			PlayTween(s_battleMgr.m_leftButtons2, false, TWGRP_L_Buttons2);
			s_battleMgr.m_buttonSkipBTalk.gameObject.SetActive(false);

			// BGをもう一度復活させる。
			s_battleMgr.m_bgPanel.enabled = true;

			// マップ視点移動バグ対策
			s_battleMgr.GetGridManager().NoClipAdjust = false;

			// イベント終了後のBGMを再生
			if( m_CurrentBGM != 0 )
			{
				s_battleMgr.PlayBGM();
			}
		}

		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.EndProc);
			}
		}
	}

	/// <summary>
	/// Base for the dialog processes: HideSideUI must run before the dialog opens and DispSideUI
	/// after it closes, because the two flags record which side windows were actually hidden.
	/// </summary>
	private class PROC_ConfirmCommon : ProcessBase
	{
		private bool m_bHidePlayerList = false;
		private bool m_bHideLog = false;

		public PROC_ConfirmCommon()
		{
		}

		protected void HideSideUI()
		{
			// Flags are cleared first so a window that was already hidden is never reshown later.
			m_bHidePlayerList = false;
			m_bHideLog = false;

			if( s_battleMgr.m_playerListWindow.m_root.activeSelf == true )
			{
				s_battleMgr.m_playerListWindow.DispOff();
				m_bHidePlayerList = true;
			}
			if( s_battleMgr.m_logWindow.m_root.activeSelf == true )
			{
				s_battleMgr.m_logWindow.DispOff();
				m_bHideLog = true;
			}
		}

		protected void DispSideUI()
		{
			if( m_bHidePlayerList )
			{
				s_battleMgr.m_playerListWindow.DispOn();
			}
			// The log window comes back only when the battle is not against the CPU, even if it
			// was hidden.
			if( m_bHideLog && BattleEntryInfo.vsCPU == false )
			{
				s_battleMgr.m_logWindow.DispOn();
			}
			// Clearing the flags makes a second DispSideUI call do nothing.
			m_bHidePlayerList = false;
			m_bHideLog = false;
		}
	}
	// ほとんどのウィンドウは出したときに、一部のコンポーネントを消しており、閉じた時に復活させる
	// 確認/エラーのような、本人からの出す要求がなく出るいくつかのウィンドウにそれをやらせる
	// あとそれぞれ処理が微妙に違うので、共通化できず別実装しているのもある

	// 自分のターンなら、メッセージを表示するだけの処理
	private class PROC_ConfirmOneMessage : PROC_ConfirmCommon
	{
		enum eLocalState
		{
			Confirm,
			EndProc,
		}

		eLocalState m_localState = eLocalState.Confirm;
		string m_Message;
		
		public PROC_ConfirmOneMessage(string str)
		{
			m_Message = str;
		}

		protected override void Init()
		{
			// Off-turn or after the battle ends, the process finishes at once without showing
			// anything or hiding the side UI.
			if( s_battleMgr.isMyTurn == false ||
				s_battleMgr.isFinished == true )
			{
				// 自分のターンではない または 戦闘が終了していたら何もしない
				m_localState = eLocalState.EndProc;
				return;
			}

			HideSideUI();

			// ブラックボードを表示して
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			ErrorWindow.Instance.SetText(m_Message);
			ErrorWindow.Instance.Open();

			m_localState = eLocalState.Confirm;
		}

		protected override void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.Confirm:
				// Both checks run in the same frame: the button press starts the close, and the
				// process finishes on the first frame the window reports eClose.
				if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen &&
					ErrorWindow.Instance.IsPushButton() == true )
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					DispSideUI();
					m_localState = eLocalState.EndProc;
				}
				break;
			}
		}

		public override void Abort()
		{
			// After the dialog has closed this does nothing, so DispSideUI never runs twice.
			if( m_localState == eLocalState.Confirm )
			{
				base.Abort();
				ErrorWindow.Instance.ForceClose();
				DispSideUI();
			}
		}

		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.EndProc);
			}
		}
	}

	// 全滅を実施した場合
	private class PROC_ConfirmAutoNextTurn : PROC_ConfirmCommon
	{
		enum eLocalState
		{
			Confirm,
			EndProc,
		}

		eLocalState m_localState = eLocalState.Confirm;

		public PROC_ConfirmAutoNextTurn()
		{
		}

		protected override void Init()
		{
			// This dialog appears only on the player's own turn in a CPU battle that is still
			// running; otherwise m_waitConfirmProc is cleared immediately so the battle manager
			// can continue.
			if( s_battleMgr.isMyTurn == false ||
				BattleEntryInfo.vsCPU == false ||
				s_battleMgr.isFinished == true )
			{
				// 自分のターンではない または 戦闘が終了していたら何もしない
				m_localState = eLocalState.EndProc;
				s_battleMgr.m_waitConfirmProc = false;
				return;
			}

			BattleUnit[] playerUnits = s_battleMgr.GetPlayerUnit();

			HideSideUI();

			// ブラックボードを表示して
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleCPUConfirm01);
			ConfirmWindow.Instance.SetText( GameMessage.eID.BattleCPUConfirm02 );
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();
			m_localState = eLocalState.Confirm;

			// The tutorial advances once when the dialog opens and again on Yes.
			if( TutorialMainManager.Instance != null )
			{
				TutorialMainManager.Instance.gotoNextState();
			}
		}

		protected override void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.Confirm:
				// Answers are read only while the window is fully open, so input during the open
				// or close animation is ignored.
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
					switch( answer )
					{
					case ConfirmWindow.eAnswer.eYes:
						if( TutorialMainManager.Instance != null )
						{
							TutorialMainManager.Instance.gotoNextState();
						}
						// Yes turns on the player AI, updates the auto button to match and plays
						// the bottom button tween with the new setting.
						s_battleMgr.m_enablePlayerAI = true;
						s_battleMgr.ChangeAutoButtonState(s_battleMgr.m_enablePlayerAI);
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						PlayTween(s_battleMgr.m_bottomButtons, s_battleMgr.m_enablePlayerAI, TWGRP_D_Buttons);
						break;
					case ConfirmWindow.eAnswer.eNo:
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						break;
					}
				}
				// Both Yes and No end here once the window reports eClose, which also releases
				// m_waitConfirmProc.
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					DispSideUI();
					m_localState = eLocalState.EndProc;
					s_battleMgr.m_waitConfirmProc = false;
				}
				break;
			}
		}

		public override void Abort()
		{
			if( m_localState == eLocalState.Confirm )
			{
				base.Abort();
				ConfirmWindow.Instance.ForceClose();
				DispSideUI();
			}
		}

		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.EndProc);
			}
		}
	}

	// ターン強制終了　自分が操作可能なユニットがあれば出る
	private class PROC_ConfirmForceNextTurn : PROC_ConfirmCommon
	{
		enum eLocalState
		{
			Confirm,
			EndProc,
		}

		eLocalState m_localState = eLocalState.Confirm;

		public PROC_ConfirmForceNextTurn()
		{
		}

		protected override void Init()
		{
			// Unlike the previous dialog, this one also appears after the battle has ended, as
			// long as it is the player's turn in a CPU battle.
			if( s_battleMgr.isMyTurn == false ||
				BattleEntryInfo.vsCPU == false )
			{
				// 自分のターンではない または CPU戦でなければ何もしない
				m_localState = eLocalState.EndProc;
				s_battleMgr.m_waitConfirmProc = false;
				return;
			}

			BattleUnit[] playerUnits = s_battleMgr.GetPlayerUnit();
			bool bMoveEnable = false;

			// 行動していないユニット
			foreach(BattleUnit unit in playerUnits)
			{
				// A unit counts as still able to act if it is alive and has neither moved nor
				// acted; finding one is enough to stop the search.
				if(( unit.enteredMove == false )	// 移動行動していないユニット
				&& ( unit.enteredAction == false )	// 行動アクティビティをしていないユニット
				&& ( unit.isDead == false ))
				{
					bMoveEnable = true;
					break;
				}
			}

			HideSideUI();

			// ブラックボードを表示して
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleCPUConfirm01);
			// Message 03 is shown when at least one such unit exists, otherwise message 06.
			ConfirmWindow.Instance.SetText( (bMoveEnable)?(GameMessage.eID.BattleCPUConfirm03):(GameMessage.eID.BattleCPUConfirm06) );
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();

			m_localState = eLocalState.Confirm;
		}

		protected override void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.Confirm:
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
					switch( answer )
					{
					case ConfirmWindow.eAnswer.eYes:
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						// Yes ends the player's turn right away, before the window finishes
						// closing.
						s_battleMgr.ChangeTurn();
						if( TutorialMainManager.Instance != null )
						{
							TutorialMainManager.Instance.gotoNextState();
						}
						break;
					case ConfirmWindow.eAnswer.eNo:
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						break;
					}
				}
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					DispSideUI();
					m_localState = eLocalState.EndProc;
					s_battleMgr.m_waitConfirmProc = false;
				}
				break;
			}
		}

		public override void Abort()
		{
			if( m_localState == eLocalState.Confirm )
			{
				base.Abort();
				ConfirmWindow.Instance.ForceClose();
				DispSideUI();
			}
		}

		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.EndProc);
			}
		}
	}

	// オートON⇒画面戻り選択のやつ
	private class PROC_ConfirmExitCPU : PROC_ConfirmCommon
	{
		enum eLocalState
		{
			Confirm,
			EndProc,
		}

		eLocalState m_localState = eLocalState.Confirm;

		public PROC_ConfirmExitCPU()
		{
		}

		protected override void Init()
		{
			// No turn or battle-state check here: this dialog always opens.
			HideSideUI();

			// ブラックボードを表示して
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleCPUConfirm04);
			ConfirmWindow.Instance.SetText(GameMessage.eID.BattleCPUConfirm05);
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();

			m_localState = eLocalState.Confirm;
		}

		protected override void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.Confirm:
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
					switch( answer )
					{
					case ConfirmWindow.eAnswer.eYes:
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						// Yes returns to the castle with true; the castle-return dialog below
						// passes false.
						s_battleMgr.ReturnToCastle(true);
						if( TutorialMainManager.Instance != null )
						{
							TutorialMainManager.Instance.gotoNextState();
						}
						break;
					case ConfirmWindow.eAnswer.eNo:
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						break;
					}
				}
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					DispSideUI();
					m_localState = eLocalState.EndProc;
					s_battleMgr.m_waitConfirmProc = false;
				}
				break;
			}
		}

		public override void Abort()
		{
			if( m_localState == eLocalState.Confirm )
			{
				base.Abort();
				ConfirmWindow.Instance.ForceClose();
				DispSideUI();
			}
		}

		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.EndProc);
			}
		}
	}

	// 城へ戻りますかの処理
	private class PROC_ConfirmReturnToCastle : PROC_ConfirmCommon
	{
		enum eLocalState
		{
			Confirm,
			WaitEndClose,
			EndProc,
		}

		eLocalState m_localState = eLocalState.Confirm;
		bool m_prevPauseState = false;

		public PROC_ConfirmReturnToCastle()
		{
			// Saves the pause flag and clears it while the dialog is shown; WaitEndClose puts the
			// saved value back.
			m_prevPauseState = s_battleMgr.pauseProc;
			BattleMainManager.Instance.pauseProc = false;
		}

		protected override void Init()
		{
			HideSideUI();

			// ブラックボードを表示して
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			ConfirmWindow.Instance.SetSubTitle(GameMessage.eID.BattleReturnToCastle);
			ConfirmWindow.Instance.SetText(GameMessage.eID.BattleConfirmReturnToCastle);
			ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
			ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
			ConfirmWindow.Instance.Open();

			m_localState = eLocalState.Confirm;
		}

		protected override void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.Confirm:
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen )
				{
					ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
					switch( answer )
					{
					case ConfirmWindow.eAnswer.eYes:
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						// Both answers move to WaitEndClose, so the cleanup runs only after the
						// window has fully closed.
						m_localState = eLocalState.WaitEndClose;
						s_battleMgr.ReturnToCastle(false);
						if( TutorialMainManager.Instance != null )
						{
							TutorialMainManager.Instance.gotoNextState();
						}
						break;
					case ConfirmWindow.eAnswer.eNo:
						ConfirmWindow.Instance.Close();
						CommonBlackBoardController.Instance.Hide();
						m_localState = eLocalState.WaitEndClose;
						break;
					}
				}
				break;
			case eLocalState.WaitEndClose:
				if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					// The side UI is restored only once the battle has started.
					if( s_battleMgr.mode != eMode.BattleNotStartedYet )
					{
						DispSideUI();
					}
					// Restores the pause flag saved in the constructor.
					BattleMainManager.Instance.pauseProc = m_prevPauseState;
					m_localState = eLocalState.EndProc;
					s_battleMgr.m_waitConfirmProc = false;
				}
				break;
			}
		}

		public override void Abort()
		{
			if( m_localState == eLocalState.Confirm )
			{
				base.Abort();
				ConfirmWindow.Instance.ForceClose();
				CommonBlackBoardController.Instance.Hide();
				if( s_battleMgr.mode != eMode.BattleNotStartedYet )
				{
					DispSideUI();
				}
				s_battleMgr.EnableUpdateButton();
			}
			// Whatever the state, Abort finishes the process and releases m_waitConfirmProc, so
			// the battle manager never waits on an aborted dialog.
			m_localState = eLocalState.EndProc;
			s_battleMgr.m_waitConfirmProc = false;
		}

		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.EndProc);
			}
		}
	}

	// アップデートでエラーが起きた時の処理
	private class PROC_BattleIsUpToDate : PROC_ConfirmCommon
	{
		enum eLocalState
		{
			Confirm,
			Exit,
		}

		eLocalState m_localState = eLocalState.Confirm;

		public PROC_BattleIsUpToDate()
		{
		}

		protected override void Init()
		{
			HideSideUI();

			// ブラックボードを表示して
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiHeightGame);

			ErrorWindow.Instance.SetText(GameMessage.eID.BattleIsUpToDate);
			ErrorWindow.Instance.Open();

			m_localState = eLocalState.Confirm;
		}

		protected override void ExecLocal()
		{
			switch( m_localState )
			{
			case eLocalState.Confirm:
				if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen &&
					ErrorWindow.Instance.IsPushButton() == true )
				{
					ErrorWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				}
				if( ErrorWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose )
				{
					if( s_battleMgr.mode != eMode.BattleNotStartedYet )
					{
						DispSideUI();
					}
					// After the error is dismissed, the update button is disabled with 1.5 as its
					// argument before the process exits.
					s_battleMgr.DisableUpdateButton(1.5f);
					m_localState = eLocalState.Exit;
				}
				break;
			}
		}

		public override void Abort()
		{
			if( m_localState == eLocalState.Confirm )
			{
				base.Abort();
				ErrorWindow.Instance.ForceClose();
				CommonBlackBoardController.Instance.Hide();
				if( s_battleMgr.mode != eMode.BattleNotStartedYet )
				{
					DispSideUI();
				}
				// An abort while the error is still open re-enables the update button.
				s_battleMgr.EnableUpdateButton();
			}
			m_localState = eLocalState.Exit;
		}

		public override bool isFinished
		{
			get
			{
				return (m_localState == eLocalState.Exit);
			}
		}
	}
}
