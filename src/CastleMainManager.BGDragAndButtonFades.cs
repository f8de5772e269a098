/*
 * Handles touches on the castle screen by switching on m_State. A background release selects,
 * moves or places a building and changes state, while a background drag clears m_bTouchEnable so
 * that the release ending it is dropped. Each selection fills a single-entry building list read
 * back through getBuildingObject(). It pushes the state to return to on m_StateStack and sets
 * State to eWaitTween with m_NextState as the target. An empty tap pops that state back. The Fade
 * helpers play button tweens and raise the m_b*ButtonTween flags, which the OnTweenEnd callbacks
 * clear. Store icons, friend-castle buttons and list open/close share the same state machine.
 */
using System.Runtime.CompilerServices;
using System.Linq;
using UnityEngine;

public partial class CastleMainManager : MonoBehaviour
{
	/// <summary>
	/// go is either the background object named "BGObject" or a building collider whose parent
	/// holds the BuildingObject, and the branches below find the tapped building from either
	/// source.
	/// </summary>
	private void OnReleaseBG(GameObject go)
	{

		// OnDragBG clears m_bTouchEnable, so the release that ends a drag is dropped here. Only in
		// eRangeSelection is the flag set again, so the next release is handled; in other states
		// it stays false.
		if (!m_bTouchEnable)
		{
			if (m_State == eState.eRangeSelection) m_bTouchEnable = true;
			return;
		}

		switch (m_State)
		{
		case eState.eBuildPosSelect:
			{
				// During the tutorial, placement only happens at the eMakeJointly_07_TouchDecision
				// step.
				if (TutorialMainManager.Instance != null)
				if (TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.eMakeJointly_07_TouchDecision) return;

				Vector2 touchPos = UICamera.currentTouch.pos;
				Vector2 gridPos = m_GridManager.ScreenPosToGridPos(touchPos);

				// The clamp keeps the footprint inside 0..30 on each axis: a building 3 cells wide
				// touched at grid x 29 is moved to x 27.
				gridPos.x = Mathf.Clamp(gridPos.x, 0.0f, 30.0f - getBuildingObject().GetSize().x);
				gridPos.y = Mathf.Clamp(gridPos.y, 0.0f, 30.0f - getBuildingObject().GetSize().y);

				// The grid manager clamps again for the eLB direction, but the position is applied
				// only if the building still fits with its own current direction.
				gridPos = m_GridManager.ClampObjectPos(gridPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB);

				if (m_GridManager.IsInBounds(gridPos, getBuildingObject().GetSize(), getBuildingObject().GetDirection()))
					getBuildingObject().SetGridPosWithBeginAnimationOff(gridPos);

				// Both managers must accept the spot; the list side may instead accept through
				// IsFitBuilding.
				if (m_BuildingObjectManager.IsPuttable(getBuildingObject())
				    && (m_BuildingObjectList.IsPuttable(getBuildingObject()) || m_BuildingObjectList.IsFitBuilding()))
				{
					dispBuildingMenu();

					if (m_BuildingRotationWindow.activeSelf) m_BuildingRotationList.InitRotation();
				}
				else
				{
					// With the menu open, both build buttons are disabled; otherwise the rotation
					// window's decision is disabled and its rotation reset.
					if (m_BuildingMenu.gameObject.activeSelf)
					{
						m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eBuildRyo);
						m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eBuildHouju);
					}
					else
					{
						// 配置位置を正位置に戻す
						disableDecideBuildingRotationWindow();
						m_BuildingRotationList.InitRotation();
					}
				}
				m_BuildingOffset = Vector2.zero;

				break;
			}

		case eState.eMain:
		case eState.eMapView:
			{
				// This branch reads UICamera.lastTouchPosition, while the placement branch reads
				// UICamera.currentTouch.pos.
				Vector2 gridPos = m_GridManager.ScreenPosToGridPos(UICamera.lastTouchPosition);
				BuildingObject bo = null;
				// The `as` cast gives null when the cell holds no BuildingObject, and the tap is
				// then ignored.
				if (go.name == "BGObject") bo = m_BuildingObjectManager.GetObjectByGridPos(gridPos) as BuildingObject;
				else bo = go.transform.parent.GetComponent<BuildingObject>();

				if (bo != null)
				{
					// The warning tween and cursor are cleared before the selectable checks, so
					// tapping even an unselectable building dismisses them.
					ForceEndTween(m_WarningObject, 70);

					if (m_Cursol != null) { Destroy(m_Cursol.gameObject); m_Cursol = null; }

					if (!bo.IsSelectable()) return;

					// A building being placed or already selected ignores a new tap here.
					if (bo.GetState() == BuildingObject.eState.eMove || bo.GetState() == BuildingObject.eState.eSelected) return;

					// The storehouse is hidden only outside the tutorial.
					if (TutorialMainManager.Instance == null)
					CastleStorehouse.Instance.Hide();

					int id = (int)bo.GetID();

					// The old selection is deselected and the list cleared before the new
					// building is added.
					if (!isBuildingListEmpty())
					{
						getBuildingObject().SetSelected(false);
					}
					clearBuildingList();
					addBuildingList(bo);

					// Buildings waiting on build, destruct or extension are highlighted and lead
					// to eReduceTime; any other state is selected and leads to eEditBuilding.
					switch (getBuildingObject().GetState())
					{
						case BuildingObject.eState.eWaitBuild:
						case BuildingObject.eState.eWaitDestruct:
						case BuildingObject.eState.eWaitExtention:
							getBuildingObject().SetHilighted(true);
							m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
							m_SpriteView.spriteName = "UI_main_button_A_01";
							m_NextState = eState.eReduceTime;
							break;
						default:
							// In the tutorial only the STATIC_EID_FOOD building may be selected;
							// any other one leaves the list empty and returns before any fade or
							// state change.
							if (TutorialMainManager.Instance != null)
							if (id != (int)TutorialMainManager.STATIC_EID_FOOD)
							{
								clearBuildingList();
								return;
							}

							getBuildingObject().SetSelected(true);
							m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
							m_SpriteView.spriteName = "UI_main_button_A_01";
							m_NextState = eState.eEditBuilding;
							break;
					}

					// bOut true fades the main buttons out; in map view the estate display is
					// faded out as well.
					FadeAllButton(true);
					FadeMainViewButton(true);
					if (m_State == eState.eMapView) FadeParam(false);

					m_bBuildSelectEnable = true;

					// The stack holds just the state to come back to, which eEditBuilding and
					// eReduceTime pop on an empty tap.
					m_StateStack.Clear();
					m_StateStack.Push(m_State);

					// m_NextState, set in the switch above, holds the target while State is
					// eWaitTween.
					State = eState.eWaitTween;

					getBuildingObject().PlayPopAnim();
					BuildingParam.Element element = BuildingParam.Get(getBuildingObject().GetID());
					SoundManager.Instance.PlaySe((int)element.m_SEID, 1f, 1f);

					// The tutorial advances after a selection, except at the
					// eWareHouse_00_Explanation step.
					if (TutorialMainManager.Instance != null)
					if (TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.eWareHouse_00_Explanation)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
				}

				break;
			}

		case eState.eEditBuilding:
			{
				Vector2 gridPos = m_GridManager.ScreenPosToGridPos(UICamera.lastTouchPosition);
				BuildingObject bo = null;
				if (go.name == "BGObject") bo = m_BuildingObjectManager.GetObjectByGridPos(gridPos) as BuildingObject;
				else bo = go.transform.parent.GetComponent<BuildingObject>();

				// Tapping another building switches the selection; tapping empty ground or the
				// same building deselects it and returns to the stacked state.
				if ((bo != null) && (bo != getBuildingObject()))
				{
					if (!bo.IsSelectable()) return;

					if (!isBuildingListEmpty())
					{
						getBuildingObject().SetSelected(false);
						clearBuildingList();
					}

					addBuildingList(bo);
					getBuildingObject().PlayPopAnim();

					BuildingParam.Element element = BuildingParam.Get(getBuildingObject().GetID());
					SoundManager.Instance.PlaySe((int)element.m_SEID, 1f, 1f);


					// Waiting buildings are highlighted and move the screen to eReduceTime; idle
					// ones are selected and show the menu; other building states show no menu.
					switch (bo.GetState())
					{
					case BuildingObject.eState.eWaitBuild:
					case BuildingObject.eState.eWaitDestruct:
					case BuildingObject.eState.eWaitExtention:
						getBuildingObject().SetHilighted(true);
						m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
						State = eState.eReduceTime;
						break;
					case BuildingObject.eState.eIdle:
						getBuildingObject().SetSelected(true);
						if (m_State == eState.eEditBuilding)
							m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
						break;
					}

				}
				else
				{
					getBuildingObject().PlayPopAnim();
					getBuildingObject().SetSelected(false);

					// Pop expects the entry pushed when the selection began in eMain or eMapView.
					eState state = m_StateStack.Pop();

					// 画面ボタン表示を消さないようにします
					if (state == eState.eMain)
					{
						FadeAllButton(false);
						m_SpriteView.spriteName = "UI_main_button_A_02";
					}
					else
					{
						m_SpriteView.spriteName = "UI_main_button_A_03";
						FadeParam(true);
					}

					FadeMainViewButton(false);
					m_NextState = state;
					State = eState.eWaitTween;

					m_BuildingMenu.Hide();

					clearBuildingList();

					CastleStorehouse.Instance.Disp();
				}


				break;
			}
		case eState.eMoveBuilding:
			{
				Vector2 gridPos = m_GridManager.ScreenPosToGridPos(UICamera.lastTouchPosition);

				// Releasing outside the grid cancels the move. The building's position and chip
				// state are reverted, all chip states too, and the menu is shown again in
				// eEditBuilding. Grid cells are marked filled again and the lines are hidden.
				if (!m_GridManager.IsInBounds(gridPos))
				{
					getBuildingObject().EndMove(true);
					getBuildingObject().RevertGridPos();
					getBuildingObject().RevertChipState();
					BuildingObject.AllRevertChipState();

					m_BuildingMenu.gameObject.SetActive(true);
					m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
					fadeOutBuildingRotationWindow();

					State = eState.eEditBuilding;
					
					// 施設情報を更新するよ
					m_BuildingObjectManager.ChangeGridFilledArray(getBuildingObject(), true);

					m_GridManager.HideLine();

					return;
				}

				// Inside the grid, the same clamp as placement applies, for example x 29 becomes
				// 27 for a size-3 building.
				Vector2 touchPos = UICamera.currentTouch.pos;
				gridPos = m_GridManager.ScreenPosToGridPos(touchPos);

				gridPos.x = Mathf.Clamp(gridPos.x, 0.0f, 30.0f - getBuildingObject().GetSize().x);
				gridPos.y = Mathf.Clamp(gridPos.y, 0.0f, 30.0f - getBuildingObject().GetSize().y);

				gridPos = m_GridManager.ClampObjectPos(gridPos, getBuildingObject().GetSize(), GridableObject.eDirection.eLB);

				if (m_GridManager.IsInBounds(gridPos, getBuildingObject().GetSize(), getBuildingObject().GetDirection()))
					getBuildingObject().SetGridPosWithBeginAnimationOff(gridPos);

				m_BuildingOffset = Vector2.zero;

				// A valid spot refreshes the move menu or enables the rotation decision; an
				// invalid one disables OK or the decision.
				if (m_BuildingObjectManager.IsPuttable(getBuildingObject())
				    && (m_BuildingObjectList.IsPuttable(getBuildingObject()) || m_BuildingObjectList.IsFitBuilding()))
				{
					if (m_BuildingMenu.gameObject.activeSelf)
					{
						m_BuildingMenu.DispMove(getBuildingObject());
					}
					else { enableDecideBuildingRotationWindow(); m_BuildingRotationList.InitRotation(); }
				}
				else
				{
					if (m_BuildingMenu.gameObject.activeSelf)
					{
						m_BuildingMenu.DisableButton(CastleBuildingMenuController.eAnswor.eOK);
					}
					else { disableDecideBuildingRotationWindow(); m_BuildingRotationList.InitRotation(); }
				}

				break;
			}

		case eState.eReduceTime:
			//建物建設関連です
			{
				// Unlike eEditBuilding, tapping the already highlighted building is handled too,
				// and an idle building moves the screen to eEditBuilding.
				Vector2 gridPos = m_GridManager.ScreenPosToGridPos(UICamera.lastTouchPosition);
				BuildingObject bo = null;
				if (go.name == "BGObject") bo = m_BuildingObjectManager.GetObjectByGridPos(gridPos) as BuildingObject;
				else bo = go.transform.parent.GetComponent<BuildingObject>();


				if (bo != null)
				{
					if (!bo.IsSelectable()) return;

					if (!isBuildingListEmpty())
					{
						getBuildingObject().SetHilighted(false);
						clearBuildingList();
					}

					addBuildingList(bo);
					getBuildingObject().PlayPopAnim();
					BuildingParam.Element element = BuildingParam.Get(getBuildingObject().GetID());
					SoundManager.Instance.PlaySe((int)element.m_SEID, 1f, 1f);

					switch (bo.GetState())
					{
					case BuildingObject.eState.eWaitBuild:
					case BuildingObject.eState.eWaitDestruct:
					case BuildingObject.eState.eWaitExtention:
						getBuildingObject().SetHilighted(true);
						m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
						break;
					case BuildingObject.eState.eIdle:
						getBuildingObject().SetSelected(true);
						m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore);
						State = eState.eEditBuilding;
						break;
					}
				}
				else if (TutorialMainManager.Instance == null)
				{
					// eReduceTime uses the highlight rather than selection, so it is the highlight
					// that is cleared.
					getBuildingObject().SetHilighted(false);

					eState state = m_StateStack.Pop();

					if (state == eState.eMain)
					{
						FadeAllButton(false);
						m_SpriteView.spriteName = "UI_main_button_A_02";
					}
					else
					{
						m_SpriteView.spriteName = "UI_main_button_A_03";
						FadeParam(true);
					}

					FadeMainViewButton(false);
					m_NextState = state;
					State = eState.eWaitTween;

					m_BuildingMenu.Hide();

					clearBuildingList();

					CastleStorehouse.Instance.Disp();
				}


				break;
			}
		// In a friend's castle every selectable building is selected whatever its wait state, and
		// the menu gets m_FriendCardData and true as extra arguments.
		case eState.eFriendMain:
		case eState.eFriendMapView:
		case eState.eFriendBuildingMenu:
		{
			Vector2 gridPos = m_GridManager.ScreenPosToGridPos(UICamera.lastTouchPosition);
			BuildingObject bo = null;
			if (go.name == "BGObject") bo = m_BuildingObjectManager.GetObjectByGridPos(gridPos) as BuildingObject;
			else bo = go.transform.parent.GetComponent<BuildingObject>();


			if (bo != null)
			{
				ForceEndTween(m_WarningObject, 70);
				
				if (m_Cursol != null) {Destroy(m_Cursol.gameObject); m_Cursol = null;}
				
				if (!bo.IsSelectable()) return;

				if (bo.GetState() == BuildingObject.eState.eMove || bo.GetState() == BuildingObject.eState.eSelected) return;

				if (TutorialMainManager.Instance == null)
				CastleStorehouse.Instance.Hide();

				if (!isBuildingListEmpty())
				{
					getBuildingObject().SetSelected(false);
				}

				clearBuildingList();
				addBuildingList(bo);

				BuildingObject.eState state = getBuildingObject().GetState();

				getBuildingObject().SetSelected(true);
				
				m_BuildingMenu.Disp(getBuildingObject(), m_bBuildingStore, m_FriendCardData, true);
				m_SpriteView.spriteName = "UI_main_button_A_01";
				m_NextState = eState.eFriendBuildingMenu;

				FadeBottomFriendButton(true);
				FadeFriendChangeButton(true);
				FadeFriendApplyButton(true);
				FadeRightFriendButton(true);
				FadeLeftFriendButton(true);
				FadeHeader(true);

				FadeFriendViewButton(true);

				m_bBuildSelectEnable = true;

				// Tapping another building while already in eFriendBuildingMenu keeps the original
				// return state instead of pushing the menu state.
				if (m_State != eState.eFriendBuildingMenu)
				{
					m_StateStack.Clear();
					m_StateStack.Push(m_State);
				}
				State = eState.eWaitTween;

				getBuildingObject().PlayPopAnim();
				BuildingParam.Element element = BuildingParam.Get(getBuildingObject().GetID());
				SoundManager.Instance.PlaySe((int)element.m_SEID, 1f, 1f);

				if (TutorialMainManager.Instance != null)
				{
					TutorialMainManager.Instance.gotoNextState();
				}
			}
			else
			{
				// An empty tap with nothing selected changes nothing.
				if (isBuildingListEmpty()) break;
				
				getBuildingObject().SetSelected(false);

				eState state = m_StateStack.Pop();
				
				// Returning to eFriendMain fades every friend control back in; other return states
				// only bring the view button back.
				if (state == eState.eFriendMain)
				{
					FadeBottomFriendButton(false);
					FadeFriendChangeButton(false);
					FadeFriendApplyButton(false);
					
					FadeRightFriendButton(false);
					FadeLeftFriendButton(false);
					FadeHeader(false);
					
					FadeFriendViewButton(false);
				}
				else
				{
					
					FadeFriendViewButton(false);
				}
				m_NextState = state;
				State = eState.eWaitTween;

				m_BuildingMenu.Hide();

				clearBuildingList();
			}
			break;
		}

		case eState.eRangeSelection:
			updateRangeSelection();
			break;

		case eState.eRangeSelectionMoveBuilding:
			// If the press began on the background during a range move, the release is handled as
			// a building release; otherwise a release outside the grid returns to editing. Either
			// way background scrolling is re-enabled and the press flag cleared.
			if (m_bPressBG) OnReleaseBuilding(getBuildingObject().m_ColliderObject);
			else
			{
				Vector2 gridPos = m_GridManager.ScreenPosToGridPos(UICamera.lastTouchPosition);
				if (!m_GridManager.IsInBounds(gridPos))
				{
					returnBuldingEditFromRangeSelectionMove();
				}
			}

			enableBGScroll();
			m_bPressBG = false;

			break;

		case eState.eStartBuildBuilding:
			onReleaseBuildBuilding();
			break;

		default:
			return;
		}
	}

	/// <summary>
	/// Forwards a drag to building dragging during a pressed range move. Otherwise any drag outside
	/// the three start-build states clears m_bTouchEnable, so OnReleaseBG drops the coming release.
	/// </summary>
	private void OnDragBG()
	{
		if (m_State == eState.eRangeSelectionMoveBuilding && m_bPressBG) OnDragBuilding(getBuildingObject().m_ColliderObject);
		else
		{
			switch (m_State)
			{
			case eState.eStartBuildBegin:
			case eState.eStartBuildBuilding:
			case eState.eStartBuildEnd:
				break;
			
			default:
				m_bTouchEnable = false;
				break;
			}
		}
	}

	/// <summary>
	/// Routes the store icons by GameObject name; other names do nothing.
	/// </summary>
	private void OnClickStoreIcon(GameObject go)
	{
		switch (go.name)
		{
		case "ButtonCoin":
			{
			
			// Building touch is locked before paying out, whether or not anything is paid.
			lockBuildingTouch();

				// PayMoney returns the amount paid; only a positive amount starts the collection
				// effect.
				int money = CastleStorehouse.Instance.PayMoney();
				if (money > 0)
				{
					// 利用可能な金庫
					BuildingObject bo = CastleStorehouse.Instance.GetZeniStore();

					// 全体の渡し枚数を決定します
					BuildingParam.Element param = BuildingParam.Get(bo.GetID());
					StoreParam.Element storeParam = StoreParam.Get(param.m_BuildingLv, param.m_Class);
					// Coin count scales with the stored fraction and is clamped to 5..20: money
					// 300 with m_StoreMax 1000 gives 6000/1000 = 6; money 100 gives 2, raised to
					// 5.
					int emitNum = (money * 20) / storeParam.m_StoreMax ;
					emitNum = Mathf.Clamp(emitNum, 5, 20);

					// 建物の中心から開始する
					LaunchGetEstateDirection(GetEstateDirection.eAnim.eZeni, bo.transform.position, bo.transform.lossyScale, emitNum, money);
					m_EstateDisp.UpdateDisp();
					m_bPlayZeniSE = false;

					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
				}
				else
				{
					// With nothing to pay, the warning label is set and its tween is force-ended,
					// reset and played again, so repeated taps restart it.
					m_LabelWarning.text = "建物を建てるか\n城主レベルを上げよう";
					ForceEndTween(m_WarningObject, 70);
					ResetTween(m_WarningObject, true, 70);
					PlayTweenLight(m_WarningObject, true, 70);
				}

			}
			break;

		case "ButtonKome":
			{
			
				lockBuildingTouch();

				int rice = CastleStorehouse.Instance.PayRice();
				if (rice > 0)
				{
					// 利用可能な穀物
					BuildingObject bo = CastleStorehouse.Instance.GetKomeStore();

					// 全体の渡し枚数を決定します
					BuildingParam.Element param = BuildingParam.Get(bo.GetID());
					StoreParam.Element storeParam = StoreParam.Get(param.m_BuildingLv, param.m_Class);
					// Same count as coins, with integer division: rice 900 of 1000 gives 18; rice
					// 2000 gives 40, capped at 20.
					int emitNum = (rice * 20) / storeParam.m_StoreMax ;
					emitNum = Mathf.Clamp(emitNum, 5, 20);

					// 建物の中心から開始する
					LaunchGetEstateDirection(GetEstateDirection.eAnim.eKome, bo.transform.position, bo.transform.lossyScale, emitNum, rice);
					m_EstateDisp.UpdateDisp();
					m_bPlayKomeSE = false;

					if (TutorialMainManager.Instance != null)
					{
						TutorialMainManager.Instance.gotoNextState();
					}
				}
				else
				{
					m_LabelWarning.text = "武将カードを合成するか\n城主レベルを上げよう";
					ForceEndTween(m_WarningObject, 70);
					ResetTween(m_WarningObject, true, 70);
					PlayTweenLight(m_WarningObject, true, 70);
				}
			}
			break;
		}

	}

	/// <summary>
	/// The start position is raised by SEC_INITIAL_ZOOM_IN on y before the effect launches with
	/// emitNum pieces adding addNum.
	/// </summary>
	private void LaunchGetEstateDirection(GetEstateDirection.eAnim id, Vector3 pos, Vector3 size, int emitNum, int addNum)
	{
		pos.y += SEC_INITIAL_ZOOM_IN;
		
		m_GetEstateDirection.SetDeperturePos(pos);

		m_GetEstateDirection.Launch(id, emitNum, addNum);
	}




	/// <summary>
	/// Building drags are handled only in the two placement/move states and in range-move, and in
	/// the tutorial only at the decision step.
	/// </summary>
	private void OnDragBuilding(GameObject go)
	{
		if (m_State 
		    != eState.eBuildPosSelect 
		    && m_State != eState.eMoveBuilding 
		    && m_State != eState.eRangeSelectionMoveBuilding
		   ) return;

		if (TutorialMainManager.Instance != null)
		if (TutorialMainManager.Instance.GetState() != TutorialMainManager.eState.eMakeJointly_07_TouchDecision) return;

		// With no touches left, the background move vector is zeroed and nothing is dragged.
		if (UICamera.touchCount <= 0) { m_BGMove = Vector2.zero; return; }
		

		switch (m_State)
		{
		case eState.eBuildPosSelect:
		case eState.eMoveBuilding:
			dragBuildingNormal(go);
			break;
		case eState.eRangeSelectionMoveBuilding:
			dragBuildingRangeSelection(go);
			break;
		default:
			break;
		}

	}




	/// <summary>
	/// Opens the shop list from the grid cursor; ignored during a tween wait or the tutorial.
	/// </summary>
	private void OnClickGridCursor()
	{
		if (m_State == eState.eWaitTween) return;
		if (TutorialMainManager.Instance != null) return;

		m_SpriteView.spriteName = "UI_main_button_A_01";
		m_NextState = eState.eList;
		OpenList();
		m_List.Setup(CastleListManager.eState.eShopTop);
		m_BGBarrier.EnableCollider();
	}

	//特産物倉庫に移動する
	private void OnClickFriendSpecialityButton()
	{
		// Ignored while tweening, scrolling or in either map view; the visit ID is stored before
		// the load fade starts.
		if (m_State == eState.eWaitTween 
		    || m_State == eState.eWaitBlackBoardFadeOutForScrollDirection
		    || m_State == eState.eWaitScrollDirection
		    || m_State == eState.eMapView
		    || m_State == eState.eFriendMapView)
			return ;
		
		SpecialityTableManager.SetVisitFriendID(m_VisitFriendID);
		LoadAnimManager.Instance.FadeIn();

		State = eState.eWaitFriendSpecialityLoadAnim;
		
		if (TutorialMainManager.Instance != null)
		{
			TutorialMainManager.Instance.gotoNextState();
		}
	}

	//友達の城から自分の城に戻る
	private void OnClickReturnCastleButton()
	{
		// Same guard as the speciality button; the load fade precedes the return.
		if (m_State == eState.eWaitTween 
		    || m_State == eState.eWaitBlackBoardFadeOutForScrollDirection
		    || m_State == eState.eWaitScrollDirection
		    || m_State == eState.eMapView
		    || m_State == eState.eFriendMapView) 
			return ;
		
		LoadAnimManager.Instance.FadeIn();
		
		State = eState.eFriendWaitLoadAnim;
	}

	private void OnClickIineButton()
	{
		if (m_State == eState.eWaitTween 
		    || m_State == eState.eWaitBlackBoardFadeOutForScrollDirection
		    || m_State == eState.eWaitScrollDirection
		    || m_State == eState.eMapView
		    || m_State == eState.eFriendMapView) return;
		
		// When a like was already sent, an error window is opened. The stack is cleared and the
		// current state pushed, so that state is restored when the window closes.
		if (m_bIIne)
		{
			
			ErrorWindow.Instance.SetText("「いいね」を送信済みです。");
			ErrorWindow.Instance.Open();
			m_UIBarrier.SetActive(true);
			m_StateStack.Clear();
			m_StateStack.Push(m_State);
			State = eState.eWaitFriendErrorWindow;
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			
		}
		else
		{
			// Otherwise the like request is started, and the UI barrier and loading indicator
			// block input while it is sent.
			KickLikeSend();
			m_UIBarrier.SetActive(true);
			State = eState.eWaitLikeSend;
			LoadingIndicater.Instance.Activate(true);
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			
			if (TutorialMainManager.Instance != null)
			{
				TutorialMainManager.Instance.gotoNextState();
			}
		}
	}
	
	/// <summary>
	/// eMain shows the player's lord card, looked up by loadManageID, and returns if it is missing.
	/// eFriendMain builds a card from visit data, and a commanderId of -1 means none. The current
	/// state is pushed for the return from the detail view.
	/// </summary>
	private void OnLongToughLordIcon()
	{
		CardData cardData = null;

		if (m_State == eState.eMain)
		{
			// 城主カード情報を拡大表示します
			cardData = UserDataManager.Instance.GetCardManager().GetCardDataByManageId(UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID);
			if (cardData == null) return ;
		}
		else if (m_State == eState.eFriendMain)
		{
			// defaultカードが登録されていないので表示しない
			if (m_RDHTownVisit.commanderId == -1) return ;
			cardData = new CardData((CardParam.eID)m_RDHTownVisit.commanderId, m_RDHTownVisit.commanderLevel, m_RDHTownVisit.commanderBreakCount);
		}

		m_MainObject.SetActive(false);
		CommanderDetailController.Instance.UpdateData(cardData);
		CommanderDetailController.Instance.Disp();
		m_StateStack.Push(m_State);
		State = eState.eCommanderDetail;

		m_GridManager.GetBGManager().StopEffect();
	}

	/// <summary>
	/// bOut true fades out. Only the left, right and bottom helpers raise tween flags; shop, battle
	/// and header tweens set none.
	/// </summary>
	private void FadeAllButton(bool bOut)
	{
		FadeLeftMainButton(bOut);
		FadeRightMainButton(bOut);
		FadeBattleButton(bOut);
		FadeShopButton(bOut);
		FadeHeader(bOut);
		FadeBottomMainButton(bOut);
	}

	private void FadeLeftMainButton(bool bOut)
	{
		PlayTween(m_ButtonQuest,	bOut, 11);
		PlayTween(m_ButtonGPS,		bOut, 11);
		// The search button tweens only when search is open, and the ranking button's y is set
		// first to match.
		if (GlobalData.GetInstance().IsSearchOpen()) PlayTween(m_ButtonSearch, bOut, 11);
		setupRankingY();
		PlayTween(m_ButtonRanking,	bOut, 11);
		
		m_bLeftButtonTween = true;
	}
	
	/// <summary>
	/// Puts the ranking button at y 180 when search is open, else 90, and sets both tween ends to
	/// that y. The tween then leaves its height unchanged.
	/// </summary>
	private void setupRankingY()
	{
		// アニメーションの書き換え（探しましてがあったらランキングボタンを下げる）
		if (m_RankingTween == null) m_RankingTween = m_ButtonRanking.GetComponent<TweenPosition>();
		if (GlobalData.GetInstance().IsSearchOpen())
		{
			m_ButtonRanking.transform.localPosition = new Vector3(m_ButtonRanking.transform.localPosition.x, 180.0f, m_ButtonRanking.transform.localPosition.z);
			m_RankingTween.from.y = 180.0f;
			m_RankingTween.to.y   = 180.0f;
		}
		else
		{
			m_ButtonRanking.transform.localPosition = new Vector3(m_ButtonRanking.transform.localPosition.x, 90.0f, m_ButtonRanking.transform.localPosition.z);
			m_RankingTween.from.y = 90.0f;
			m_RankingTween.to.y   = 90.0f;
		}
	}

	private void FadeLeftFriendButton(bool bOut)
	{
		PlayTween(m_ButtonReturnCastle,	bOut, 11);
		
		m_bLeftButtonTween = true;
	}
	
	private void FadeRightMainButton(bool bOut)
	{
		PlayTween(m_ButtonOther,			bOut, 11);
		PlayTween(m_ButtonFriend,			bOut, 11);
		PlayTween(m_ButtonPresent,			bOut, 11);
		PlayTween(m_ButtonBuildingStore,	bOut, 11);
		PlayTween(m_ButtonSpeciality,		bOut, 11);
		
		m_bRightButtonTween = true;
	}
	private void FadeMainViewButton(bool bOut)
	{
		PlayTween(m_ButtonView, bOut, 11);
		
		m_bViewButtonTween = true;
	}
	
	private void FadeFriendViewButton(bool bOut)
	{
		PlayTween(m_ButtonFriendView, bOut, 11);
		
		m_bViewButtonTween = true;
	}

	private void FadeRightFriendButton(bool bOut)
	{
		PlayTween(m_ButtonFriendSpeciality, bOut, 11);
		
		m_bRightButtonTween = true;
	}
	
	private void FadeBottomMainButton(bool bOut)
	{
		// When the ticker is hidden, nothing is tweened and the bottom flag stays as it was.
		if(SystemDataManager.Instance.hideTerop) return;
		PlayTween(m_TeropObject, bOut, 11);
		
		m_bBottomButtonTween = true;
	}
	
	private void FadeBottomFriendButton(bool bOut)
	{
		// ボタン状態になっていない場合は表示しません
		if (!m_ButtonIine.activeSelf) return ;
		
		PlayTween(m_ButtonIine, bOut, 11);
		
		m_bBottomButtonTween = true;
	}
	
	private void FadeShopButton(bool bOut)
	{
		PlayTween(m_ButtonShop, bOut, 11);
	}
	
	private void FadeBattleButton(bool bOut)
	{
		PlayTween(m_ButtonBattle, bOut, 11);
	}
	
	private void FadeHeader(bool bOut)
	{
		PlayTween(m_Header, bOut, 11);
	}

	private void FadeParam(bool bOut)
	{
		PlayTween(m_EstateDisp.gameObject, bOut, 11);
	}

	/// <summary>
	/// Kills any collection effect, opens the list and waits on the tween with eList as the target.
	/// The background effect and warning are stopped as well.
	/// </summary>
	private void OpenList()
	{
		m_GetEstateDirection.ForceKill();
		m_List.Open();
		m_NextState = eState.eList;
		State = eState.eWaitTween;
		
		m_GridManager.GetBGManager().StopEffect();
		
		ForceEndTween(m_WarningObject, 70);
	}

	/// <summary>
	/// Opens the list without touching state, effects or warning.
	/// </summary>
	public void OpenDefaultList()
	{
		m_List.Open();
	}

	/// <summary>
	/// Refreshes the ticker, player info, estate display and present button before closing. The
	/// present button shows only with a non-empty list. Missions are checked, and the background
	/// effect plays again only when bPlayEffect is true.
	/// </summary>
	private void CloseList(bool bPlayEffect = true)
	{
		m_TeropObject.SetActive(!SystemDataManager.Instance.hideTerop);
		m_Terop.UpdateText(GlobalData.GetInstance().playerLogin.infomsg);
		m_PlayerInfo.UpdateDisp(m_BuildingObjectManager.GetCastleObject().GetID());
		m_EstateDisp.Setup();

		//ミッションの定時確認処理。
		UserDataManager.Instance.GetMissionManager().RegularJudge();
		
		m_ButtonPresent.SetActive((GlobalData.GetInstance().presentList.Count > 0));
		UpdateBadge();

		m_MainObject.SetActive(true);

		m_List.Close();
		State = eState.eWaitTween;

		// パワー不足の建物だった場合は、fuct1で消えている可能性があるので
		m_BuildingObjectManager.CorrectAllAnimFrame();

		if (bPlayEffect)
		{
			m_GridManager.GetBGManager().SetEffectID(UserDataManager.Instance.GetSelectedCastleDataManager().effectID);
			m_GridManager.GetBGManager().PlayEffect();
		}	
		
		// Lvアップで増えた場合のため
		m_GridManager.ChangeGridSize(LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level).grid_num);
		
		// リストのカバーの後でtrue
		SetBalloonBattleActive(true);
		
		// 城メインのタッチを有効にするため
		CastleStorehouse.Instance.Disp();

		// 探し隊ボタンの初期設定（どこからでも戻ってくるのでここの処理でよしとする）
		SetupSearchButton();
	}

	/// <summary>
	/// Tween-end callbacks clear the flags that the Fade helpers raise.
	/// </summary>
	private void OnTweenEndLeftButton()
	{
		m_bLeftButtonTween = false;
	}
	private void OnTweenEndRightButton()
	{
		m_bRightButtonTween = false;
	}
	private void OnTweenEndViewButton()
	{
		m_bViewButtonTween = false;
	}
	private void OnTweenEndTopButton()
	{
		m_bTopButtonTween = false;
	}
	private void OnTweenEndBottomButton()
	{
		m_bBottomButtonTween = false;
	}

	/// <summary>
	/// Scrolls so the selected building sits at screen centre; with no selection nothing moves.
	/// </summary>
	private void SetBGScrollToCenteringBuilding()
	{
		if (isBuildingListEmpty()) return;

		// One cell is added to the grid position before converting to background and then screen
		// coordinates.
		Vector2 gridPos = getBuildingObject().GetGridPos() + Vector2.one;
		Vector2 bgPos = m_GridManager.GridPosToBGPos(gridPos);
		Vector2 screenPos = m_GridManager.BGPosToScreenPos(bgPos);
		// The offset runs from the building to the screen centre: a 1280x720 screen with the
		// building at (500, 300) gives (140, 60), which is scaled before being applied.
		Vector2 screenOffset = new Vector2(Screen.width, Screen.height) * 0.5f - screenPos;
		m_GridManager.SetScroll(screenOffset * m_GridManager.GetPixelSizeAdjustment() * m_GridManager.GetBGScale());
	}
}
