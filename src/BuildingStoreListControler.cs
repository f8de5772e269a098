/*
 * Shows the player's stored buildings as a recycled, vertically scrolling grid, and drives the
 * dialogs opened from it through a state machine polled on each update. AfterSetup loads the
 * storage list, sizes the loop and binds the cells. Tapping a cell opens the info window. Its
 * answer either hands the selection up as a put request or leads to a discard confirmation, which
 * refunds the destroy cost and rebuilds the list. The count button starts the capacity purchase,
 * with its gem shortage and age checks. Results go upward through GetAnswer, which the owner reads
 * once.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using RDHTypes;
using static GameServer;

public class BuildingStoreListControler : CastleMenuListController {

	/// <summary>
	/// Only eMain allows returning to the title. Each dialog path ends by setting eMain again and
	/// hiding the touch blocker.
	/// </summary>
	private eState m_State = eState.eMain;

	public BuildingStoreCellController[] m_ButtonArray;

	public BuildingStoreListInfoWindow m_InfoWindow;
	public UILabel m_LabelFontBuf;
	public GameObject m_TouchBlocker;

	public GameObject m_SortObject;

	public UILabel m_LabelBuildingNum;

	/// <summary>
	/// A snapshot taken from the storage manager in AfterSetup. Cell binding and the selection both
	/// index into this list, so it is reloaded after a delete.
	/// </summary>
	private List<BuildingStorageData> m_BuildingDataList = new List<BuildingStorageData>();

	/// <summary>
	/// A one-shot result for the owning menu: GetAnswer returns it and resets it to eNone.
	/// </summary>
	private eAnswer m_Answer = eAnswer.eNone;
	
	public enum eAnswer {
		eNone = -1,
		ePut,
		eRyoShop,
		eUpdateEstateDisp,
	};

	public enum eState {
		eMain = 0,
		eBuildingDetail,
		eConfirmStashBuilding,
		eIncleaseLimit,
		eErrorShortGem,
		eConfirmAdult,
		eErrorNormal,
	};

	/// <summary>
	/// Set when a cell is tapped. It is read by the discard flow and by GetSelectedStorageData, and
	/// it is not cleared when the dialogs close.
	/// </summary>
	private BuildingStorageData m_SelectedStorageData = null;
	
	private readonly Vector4 CLIPRANGE = new Vector4( 0.0f, 0.0f, 900.0f, 492.0f );
	private readonly int CELLNUM = 20;
	private readonly int CELLHEIGHT = 245;
	private readonly int CELLMAXPERLINE = 4;
	private readonly int CELLCHANGEOFFSET = 360;

	/// <summary>
	/// Base sizes by sprite size class, indexed by class minus one. The class returned by
	/// BuildingAtlasLoader must therefore be 1 to 4.
	/// </summary>
	private readonly Vector2[] SPRITE_SIZE_ARRAY = new Vector2[] {
		new Vector2(82.0f, 82.0f),
		new Vector2(95.0f, 95.0f),
		new Vector2(108.0f, 108.0f),
		new Vector2(120.0f, 120.0f),
	};

	// Use this for initialization
	void Start () {
	}

	protected override void AfterSetup( CastleListManager.eState state ) {
		// Any other list state hides this list and its sort control and skips loading entirely.
		if( state != CastleListManager.eState.eBuildingStore ) {
			gameObject.SetActive( false );
			m_SortObject.SetActive( false );
			return;
		}

		gameObject.SetActive( true );

		m_BuildingDataList = UserDataManager.Instance.GetBuildingStoreManager().GetAll();

		SetupRoop( m_BuildingDataList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET, CLIPRANGE, ScrollType.eVertical);
		// Arrows appear only when there are more than two full rows. With 4 per row, 9 buildings
		// show them and 8 do not.
		if( m_BuildingDataList.Count > CELLMAXPERLINE * 2 ) {
			m_ArrowController.Disp();
			m_ArrowController.m_DraggeblePanel = m_DraggablePanel;
		} else {
			m_ArrowController.Hide();
			m_ArrowController.m_DraggeblePanel = null;
		}

		UpdateCell();

		UpdateFontBuf();

		// Shows the stored count over the storage capacity, for example "7/20".
		m_LabelBuildingNum.text = m_BuildingDataList.Count.ToString() + "/" + UserDataManager.Instance.GetBuildingStoreManager().GetCapacity().ToString();

		m_Answer = eAnswer.eNone;
		m_State = eState.eMain;

		m_SortObject.SetActive( true );

		// Fades out only once a fade-in has finished.
		if( LoadAnimManager.Instance.IsEndFadeIn() == true ) {
			LoadAnimManager.Instance.FadeOut();
		}
	}

	/// <summary>
	/// Concatenates every stored building's name, with no separator, into m_LabelFontBuf. An empty
	/// list leaves the text empty.
	/// </summary>
	void UpdateFontBuf() {
		StringBuilder stringBuilder = new StringBuilder();
		foreach( BuildingStorageData data in m_BuildingDataList ) {
			BuildingParam.Element param = BuildingParam.Get( (BuildingParam.eID)data.buildingId );
			stringBuilder.Append( param.m_Name );
		}

		m_LabelFontBuf.text = stringBuilder.ToString();
	}

	protected override void AfterUpdateMain() {
		// Polled on each update. Each case waits on its dialog's answer or window state and then
		// moves to the next state.
		switch( m_State ) {
		case eState.eMain:
			break;
		case eState.eBuildingDetail:
			if( m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen ) {
				BuildingStoreListInfoWindow.eAnswerState answer = m_InfoWindow.GetAnswerState();
				if( answer == BuildingStoreListInfoWindow.eAnswerState.eClose ) {
					m_InfoWindow.Close();
					CommonBlackBoardController.Instance.Hide();
				} else if( answer == BuildingStoreListInfoWindow.eAnswerState.eSet ) {
					m_Answer = eAnswer.ePut;

					m_InfoWindow.Close();
					CommonBlackBoardController.Instance.Hide();
					m_TouchBlocker.SetActive( false );
					m_State = eState.eMain;
				} else if( answer == BuildingStoreListInfoWindow.eAnswerState.eStash ) {
					// The two messages differ only by whether current zeni plus the refund stays
					// within the level's trade_max. The discard itself happens later, in
					// eConfirmStashBuilding.
					BuildingParam.Element param = BuildingParam.Get((BuildingParam.eID)m_SelectedStorageData.buildingId);
					LevelParam.Element level = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );

					m_InfoWindow.Close();

					ConfirmWindow.Instance.SetSubTitle("削除確認");
					if ( level.trade_max >= ( UserDataManager.Instance.GetPlayerDataManager().zeni + param.m_DestroyCost ) ) {
						ConfirmWindow.Instance.SetText("本当に建物を捨てますか？\n捨てると [FF0000]" + param.m_DestroyCost + "両[-]\n回収できます。");
					} else {
						ConfirmWindow.Instance.SetText("建物を捨てると [FF0000]" + param.m_DestroyCost + "両[-]\n回収しますが所持上限を超えます。\n超えた分は切り捨てられますが、\n本当に建物を捨てますか？");
					}
					ConfirmWindow.Instance.SetYesButtonText(ConfirmWindow.eButtonText.eYes);
					ConfirmWindow.Instance.SetNoButtonText(ConfirmWindow.eButtonText.eNo);
					ConfirmWindow.Instance.Open();
					m_State = eState.eConfirmStashBuilding;
				}
			} else if( m_InfoWindow.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
			}
			break;
		case eState.eConfirmStashBuilding:
			if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eOpen ) {
				ConfirmWindow.eAnswer answer = ConfirmWindow.Instance.GetAnswer();
				if( answer == ConfirmWindow.eAnswer.eNo ) {
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				} else if( answer == ConfirmWindow.eAnswer.eYes ) {
					// Order matters here. The refund reads m_SelectedStorageData before Delete
					// removes it from storage, and Setup reloads the list afterwards.
					UserDataManager.Instance.GetMissionManager().OnEndBuildingDestroy();

					BuildingParam.Element param = BuildingParam.Get((BuildingParam.eID)m_SelectedStorageData.buildingId);
					UserDataManager.Instance.GetPlayerDataManager().AddZeni( param.m_DestroyCost );

					UserDataManager.Instance.GetBuildingStoreManager().Delete(m_SelectedStorageData);

					// リスト再作成
					Setup( CastleListManager.eState.eBuildingStore );
					
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
					
					// These are set after the Setup call because AfterSetup resets both fields.
					// Assigning them first would lose them if the rebuild runs it.
					m_Answer = eAnswer.eUpdateEstateDisp;
					// The state stays here so that the window-closed branch below releases the
					// blocker and returns to eMain.
					m_State = eState.eConfirmStashBuilding;
				}
			} else if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
			}
			break;
		case eState.eIncleaseLimit:
			UseGemConfirmWindow.eAnswerState incleaseAnswer = UseGemConfirmWindow.Instance.GetAnswerState();
			if( incleaseAnswer == UseGemConfirmWindow.eAnswerState.eClose ) {
				m_TouchBlocker.SetActive( false );
				UseGemConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_State = eState.eMain;
			} else if( incleaseAnswer == UseGemConfirmWindow.eAnswerState.eYes ) {
				UseGemConfirmWindow.Instance.Close();
				m_TouchBlocker.SetActive( true );
				// Compares ryo with the first entry of playerLogin.bldgStorage. Falling short
				// opens the shop prompt instead of calling the server.
				if( UserDataManager.Instance.GetPlayerDataManager().ryo < GlobalData.GetInstance().playerLogin.bldgStorage[0] ) {
					ConfirmWindow.Instance.SetText("宝玉が足りません。\nお店で購入しますか？");
					ConfirmWindow.Instance.SetSubTitle("宝玉不足");
					ConfirmWindow.Instance.SetYesButtonText( ConfirmWindow.eButtonText.eYes );
					ConfirmWindow.Instance.SetNoButtonText( ConfirmWindow.eButtonText.eNo );
					ConfirmWindow.Instance.Open();
					
					m_State = eState.eErrorShortGem;
				} else {
					// While the request runs, the state stays eIncleaseLimit. Only the callback
					// moves it back to eMain, after removing the loading indicator.
					LoadingIndicater.Instance.Activate(true);
					GameServer.Player.Increase_Building_Storage_Capacity( new Callback( delegate(RDHBase rd) {
						LoadingIndicater.Instance.Deactivate();
						if( rd.IsErrorHappened() == false ) {
							RDHPlayerIncrease_Building_Storage_Capacity input = (RDHPlayerIncrease_Building_Storage_Capacity)rd;
							eResult result = (eResult)input.resultCode;
							// Storage settings are refreshed for any non-error response, before
							// the result code is checked. Capacity, ryo and the count label change
							// only on SUCCESS.
							GlobalData.GetInstance().UpdateStorageExtra(input.bldgStorage);
							if( result == eResult.SUCCESS ) {
								RDHTypes.Player player = GlobalData.GetInstance().playerGet;
								player.extraBldgStorCapacity = input.extraBldgStorCapacity;
								GlobalData.GetInstance().playerGet = player;
								// Ryo becomes the sum of the limited and unlimited amounts the
								// server returns.
								UserDataManager.Instance.GetPlayerDataManager().ryo = input.limitedRyo + input.unlimitedRyo;
								m_LabelBuildingNum.text = m_BuildingDataList.Count.ToString() + "/" + UserDataManager.Instance.GetBuildingStoreManager().GetCapacity().ToString();
								m_Answer = eAnswer.eUpdateEstateDisp;
							}
						}
						
						// Runs whether or not the request failed, so the callback always clears
						// the dialog layer and the touch blocker.
						CommonBlackBoardController.Instance.Hide();
						m_State = eState.eMain;
						m_TouchBlocker.SetActive( false );
					}),
						(eRetry.DialogCancel)
					);
				}
			}
			break;
		case eState.eErrorShortGem:
			// Yes with the adult flag already set hands eRyoShop to the owner. Without the flag,
			// the prompt only closes, and the closed-window check below then opens the age
			// confirmation.
			ConfirmWindow.eAnswer state = ConfirmWindow.Instance.GetAnswer();
			if( state == ConfirmWindow.eAnswer.eNo ) {
				ConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
			} else if( state == ConfirmWindow.eAnswer.eYes ) {
				if( SystemDataManager.Instance.adult == true ) {
					ConfirmWindow.Instance.Close();
					CommonBlackBoardController.Instance.Hide();
				
					m_TouchBlocker.SetActive( false );
					
					m_Answer = eAnswer.eRyoShop;
					m_State = eState.eIncleaseLimit;
				} else {
					ConfirmWindow.Instance.Close();
				}
			}

			// Checked on every pass whatever the answer was, so it reacts whenever ConfirmWindow
			// reports eClose while this state is active.
			if( ConfirmWindow.Instance.GetWindowState() == CommonWindowController.eWindowState.eClose ) {
				ChargeConfirmWindow.Instance.Open();
				m_State = eState.eConfirmAdult;
			}
			break;
		case eState.eConfirmAdult:
			ChargeConfirmWindow.eAnswerState ageState = ChargeConfirmWindow.Instance.GetAnswerState();
			if( ageState == ChargeConfirmWindow.eAnswerState.eYes ) {
				// The adult flag is saved only when the box is checked. Yes still requests the
				// shop either way.
				if( ChargeConfirmWindow.Instance.IsCheckedAdult() == true ) {
					SystemDataManager.Instance.adult = true;
					LocalSaveDataManager.Instance.Save();
				}
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
			
				m_TouchBlocker.SetActive( false );

				m_Answer = eAnswer.eRyoShop;
				m_State = eState.eIncleaseLimit;
			} else if( ageState == ChargeConfirmWindow.eAnswerState.eClose || 
			           ageState == ChargeConfirmWindow.eAnswerState.eNo ) {
				ChargeConfirmWindow.Instance.Close();
				CommonBlackBoardController.Instance.Hide();
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
			}
			break;
		case eState.eErrorNormal:
			// Waits for the button of the capacity-limit error that OnClickNumButton opens.
			if( ErrorWindow.Instance.IsPushButton() == true ) {
				CommonBlackBoardController.Instance.Hide();
				ErrorWindow.Instance.Close();
				m_TouchBlocker.SetActive( false );
				m_State = eState.eMain;
			}
			break;
		}
	}

	protected override void UpdateCell() {
		// Rebinds every pooled cell to the data index the loop currently maps it to.
		for( int i = 0; i < m_ButtonArray.Length; i++ ) {
			int dataIndex = GetDataIndex( i );
			UpdateCell( i, dataIndex );
		}
	}

	protected override void UpdateCell( int cellIndex, int dataIndex ) {
		// Cells mapped to an index at or past the list count are hidden. With 3 buildings, only
		// the cells mapped to indices 0 through 2 stay visible.
		if( dataIndex < m_BuildingDataList.Count ) {
			m_ButtonArray[cellIndex].gameObject.SetActive( true );
			UpdateButtonDisp( m_ButtonArray[cellIndex], (BuildingParam.eID)m_BuildingDataList[dataIndex].buildingId );
		} else {
			m_ButtonArray[cellIndex].gameObject.SetActive( false );
		}
	}
	
	void UpdateButtonDisp(BuildingStoreCellController button, BuildingParam.eID id) {
		BuildingParam.Element param = BuildingParam.Get(id);

		UIAtlas atlas = BuildingAtlasLoader.GetInstance().GetAtlas(param, BuildingAtlasLoader.Usage.eUI);
		int spriteSize = BuildingAtlasLoader.GetInstance().GetSpriteSize(param);

		// 通常時とかぶってるから一回契る
		button.SetTextureName( null );
		
		button.SetAtlas(atlas);
		button.SetTextureName(param.m_BuildingTextureID);
		
		Vector4 clipUV = BuildingUtil.CalcClippedGeometry(spriteSize, atlas.GetSprite(param.m_BuildingTextureID));
		// Class 2 picks 95×95. With clipUV.z at 0.5 and w at 0.8, the scale becomes 47.5×76.
		Vector2 textureSize = SPRITE_SIZE_ARRAY[spriteSize-1];
		textureSize.x *= clipUV.z;
		textureSize.y *= clipUV.w;
		button.SetTextureSize( textureSize );

		// 米
		button.SetMeal( param.m_Meal );
		// 人口
		button.SetPopulation( param.m_Commerce );
		// Lv
		button.SetLv( param.m_BuildingLv );
		// 建物名
		button.SetBuildingName(param.m_Name);
	}

	/// <summary>
	/// Hides the sort control, resets the loop, then restores containment and momentum-and-spring
	/// dragging on the draggable panel.
	/// </summary>
	protected override void AfterDelete() {
		m_SortObject.SetActive( false );
		ResetLoop();
		m_DraggablePanel.restrictWithinPanel = true;
		m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
	}
	
	void OnClickButton( GameObject go ) {
		// Finds which pooled button was tapped. That cell position is then converted to a data
		// index with GetDataIndex before the list is read.
		int index = -1;
		for( int i = 0; i < m_BuildingDataList.Count; i++ ) {
			if( go == m_ButtonArray[i].gameObject ) {
				index = i;
				break;
			}
		}

		// Clears the new marker on the tapped cell's view only. No stored data changes here.
		m_ButtonArray[index].SetNewIconDisp( false );

		index = GetDataIndex( index );

		m_SelectedStorageData = m_BuildingDataList[index];
		
		m_InfoWindow.SetupData((BuildingParam.eID)m_BuildingDataList[index].buildingId);
		m_InfoWindow.Open();
		CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);

		m_TouchBlocker.SetActive( true );

		m_State = eState.eBuildingDetail;
	}

	void OnClickNumButton () {
		// Once extra capacity reaches the third bldgStorage entry, an error is shown instead of
		// the purchase dialog.
		if( GlobalData.GetInstance().playerGet.extraBldgStorCapacity >= GlobalData.GetInstance().playerLogin.bldgStorage[2] ) {
			ErrorWindow.Instance.SetText("これ以上建物倉庫を\n拡張できません。");
			ErrorWindow.Instance.Open();
			m_TouchBlocker.SetActive( true );
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			m_State = eState.eErrorNormal;
		} else {
			UseGemConfirmWindow.Instance.SetupData(UseGemConfirmWindow.eDispState.eBuildingStoreLimitInclease);
			UseGemConfirmWindow.Instance.Open();
			CommonBlackBoardController.Instance.Disp(clsCommonDefine.eLayer.NguiFrontGame);
			m_State = eState.eIncleaseLimit;
		}
	}

	/// <summary>
	/// Reading the answer consumes it, so a second call in the same frame returns eNone.
	/// </summary>
	public override int GetAnswer() {
		eAnswer answer = m_Answer;
		m_Answer = eAnswer.eNone;
		return (int)answer;
	}

	public override bool IsReturnTitleEnable() {
		return (m_State == eState.eMain);
	}
	
	public BuildingStorageData GetSelectedStorageData() {
		return m_SelectedStorageData;
	}
}
