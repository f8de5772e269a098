/*
 * Draws and animates the battle icon that hangs over one unit: coloured frame, HP gauge, player
 * number, face sprite, five status up/down icons, doom counter, message bubble and target cursor.
 * SetUp has to run first, because it stores the unit and the two parent transforms that almost
 * every other method reads, and it initialises each sub-display through the Set* methods. HP
 * changes come in through ChangeGageDisp (animated), SetHPGageDisp (immediate), and
 * SetDamageGageDisp or SetPingpongAnim (preview overlays). Update then advances the gauge slide,
 * the status-icon shrink follow-up and the blinking preview from counters those calls share.
 * DynamicOptimize and StaticOptimize move the icon between a moving root and a static root as
 * tweens and messages start and end, and presses on icons or the message open the skill record
 * window or replay the unit's recorded action.
 */
using UnityEngine;
using RDHTypes;

public class BattleUnitIcon : MonoBehaviour
{
	private const float MESSAGEWINDOW_MIN_W = 64;	//メッセージウィンドウの最小Ｘサイズ
	private const float MESSAGEWINDOW_MAX_W = 240;	//メッセージウィンドウの最大Ｘサイズ
	private const float ICON_R = 42;				//アイコンの円運動の半径
	private const float ICON_START_RADIAN = 4.2760570f;				//アイコンの円運動の開始ラジアン（5.890f:左端、0.8513f:右上、6.4319f:右下）（5.2266:右斜め下）（4.276:左斜め下）
	private const float ICON_END_RADIAN = 0.0f;						//アイコンの円運動の終了ラジアン
	/// <summary>
	/// This floor is applied only while HP is above 0, so a living unit never shows an empty bar;
	/// at 0 HP the gauge may still reach 0.
	/// </summary>
	public const float MIN_GAGE_DISP = 0.02f;						//HPゲージ最小表示の値
	/// <summary>
	/// Update compares this against accumulated Time.deltaTime, so it is in seconds: the preview
	/// steps to its next fill every 0.15 s.
	/// </summary>
	private const float m_pingpongChangeCnt = 0.15f;              //ダメージ確定してるときのゲージ点滅間隔
	// Layer of the up/down icons (NguiLowGame). SkillRecordWindow lifts them by four layers, to
	// NguiFrontGame, while its popup is open and puts them back here when it closes.
	public const int LAYER_NUM = (int)clsCommonDefine.eLayer.NguiLowGame;

	private readonly Color TARGET_COLOR = new Color( 1,1,0,1 );				//ターゲットカーソルの色
	private readonly Color EAST_COLOR = new Color(1.0f, 0.39215686274509803921568627450f, 0.23529411764705882352941176470f);			//東の色
	private readonly Color WEST_COLOR = new Color(0.30196078431372549019607843137f, 0.78431372549019607843137254901f, 1.0f);			//西の色

	public UISprite m_SpriteFrame;
	/// <summary>
	/// Three layers. Index 0 is the live HP fill. Index 1 is a complementary fill of 1 minus gauge
	/// 0, showing the lost part. Index 2 is a damage or heal preview whose depth, colour and invert
	/// are set per case.
	/// </summary>
	public UISprite[] m_SpriteGage;
	public UISprite m_SpriteArrow;
	public UISprite m_MessageWindow;
	
	/// <summary>
	/// Slots 0 to 4 are param up, param down, tolerance up, tolerance down and abnormal state, as
	/// named in OnPressSkillIcon; IsSCRoughTypeExist treats even slots as "up" and odd slots as
	/// "down".
	/// </summary>
	public SkillIcon[] m_UpDownIcon;
	public UISprite m_SpriteBack;
	public GameObject m_Target;
	public UISprite m_TargetCircle;
	public UISprite m_TargetWord;
	public UISprite m_PlayerCircle;
	
	public UISprite m_SpriteFace;
	/// <summary>
	/// Element 0 carries the number. Element 1 is only turned on for the two-sprite form used from
	/// deck 9 upward on non-allied units.
	/// </summary>
	public UISprite[] m_SpriteNumber;
	public UISprite m_SpriteSkillUsable;
	public UILabel m_LabelPlayerName;
	public TweenScale m_MessageTween;
	public UILabel m_Message;

	public TweenPosition m_tweenPos;				//移動用トゥイーン
	public TweenAlpha m_tweenAlphaTarget;			//評価アイコンのフェード（α）
	public TweenRotation m_tweenRotationPCircle;	//プレイヤーサークルの回転

	public GameObject m_DoomObj;				//終焉状態用のルート
	public UISprite m_DoomIcon;					//終焉状態用のアイコン
	public UILabel m_DoomLabel;					//終焉状態用のアイコン

	/// <summary>
	/// Frames left in the gauge slide. ChangeGageDisp resets it to 20 and Update decrements it once
	/// per frame after the wait.
	/// </summary>
	private int m_ChangeCnt = 30;					//ゲージ変化のアニメーション遷移カウント
	private float m_currentAmount;					//現在表示ゲージ量
	/// <summary>
	/// Frames Update idles before the slide starts; ChangeGageDisp sets it to 15, so a slide takes
	/// 35 frames in total.
	/// </summary>
	private int m_WaitCnt;							//アニメーション切り替え用カウント
	/// <summary>
	/// Zero means no effect is held; DeleteEffect and OnReleaseSkillIcon deactivate a nonzero
	/// handle and clear it back to zero.
	/// </summary>
	private int m_EffHandle;						//攻撃中のエフェクトハンドル
	/// <summary>
	/// Signed per-frame step of the slide, equal to (target - start) / 20.
	/// </summary>
	float m_amountVelocity;							//ゲージ変化の値
	float m_targetAmount;							//ゲージ変化の終端値
	RDHTypes.StatusChange m_statusChange;			//能力変化
	/// <summary>
	/// True from ChangeGageDisp until the slide ends; SetHPGageDisp clears it so an immediate value
	/// is not overwritten by a running slide.
	/// </summary>
	bool m_bUpdate;									//更新処理を行うか？

	bool m_bPingpongAnim;                           //ゲージがピコピコしてるか
	float m_pingpongCnt;							//ピコピコの間隔保持
	int m_pingpongIndex;							//ピコピコの表示ゲージ配列のインデックス
	/// <summary>
	/// Built by SetPingpongAnim and cycled by Update. It is null whenever the blinking is off, so
	/// Update may only read it while m_bPingpongAnim is true.
	/// </summary>
	float[] m_pingpongAmount;						//ピコピコのゲージ反映値（HPゲージ−表示予定値、表示予定値の順に格納）

	/// <summary>
	/// Counted down in seconds by Update; while it is above zero the status-icon follow-up and
	/// everything after it in Update are skipped.
	/// </summary>
	float m_waitDelay;								// アクション前に少し待ってからbattleIcon演出を開始するためのタイマー
	bool m_bTweenAlphaPlay;							// 特技発動時などにicon表示する演出フラグ
	bool m_bDragStarted;							// ドラッグ開始有無フラグ
	bool m_bClickEnabled;							// クリック可否フラグ
	/// <summary>
	/// Parent used while the icon moves or animates; DynamicOptimize reparents to it.
	/// </summary>
	private Transform m_moveRoot;
	/// <summary>
	/// Parent used while the icon is at rest; StaticOptimize reparents to it.
	/// </summary>
	private Transform m_noMoveRoot;
	private BattleUnit m_unit;						// 自分のユニットへの参照

	/// <summary>
	/// ResetMessage and the skill case of OnClickMessage restore the bubble from this value and
	/// then clear it.
	/// </summary>
	string m_pastMessage;							// ドラッグ中に退避するメッセージを保持しておく変数

	// Properties
	public bool tweenAlphaPlay { get { return m_bTweenAlphaPlay; } }

	public BattleUtil.eCorps corps{ get;set; }		//陣営
	public int userID{ get;set;}					//自プレイヤーならば自プレイヤーのユーザーID、他プレイヤーならばランダム
	public int deckID{get;set;}						//プレイヤー技のデッキID

	/// <summary>
	/// True while a ChangeGageDisp slide is pending or running. It turns false when the slide
	/// completes or SetHPGageDisp overrides it.
	/// </summary>
	public bool IsEnableUpdate()
	{
		return m_bUpdate;
	}

	/// <summary>
	/// Reads only the frame's alpha, which the setter keeps in step with the other parts. Other
	/// methods here treat 0 as "hidden": the message text stays transparent and presses are
	/// ignored.
	/// </summary>
	public float alpha
	{
		get
		{
			return m_SpriteFrame.alpha;
		}
		set
		{
			m_SpriteFrame.alpha = value;
			m_SpriteGage[0].alpha = value;
			m_SpriteGage[1].alpha = value;
			m_SpriteGage[2].alpha = value;
			m_SpriteArrow.alpha = value;
			m_MessageWindow.alpha = value;
			
			m_SpriteBack.alpha = value;
			m_TargetCircle.alpha = value;
			m_TargetWord.alpha = value;
			m_PlayerCircle.alpha = value;
			
			m_SpriteFace.alpha = value;
			m_SpriteNumber[0].alpha = value;
			// The second digit is faded only while it is active, so a hidden second digit keeps
			// whatever alpha it last had.
			if(m_SpriteNumber[1].gameObject.activeSelf == true)
			{
				m_SpriteNumber[1].alpha = value;
			}
			m_LabelPlayerName.alpha = value;
			m_Message.alpha = value;

			m_DoomIcon.alpha = value;
			m_DoomLabel.alpha = value;

			// Every up/down icon is faded, including ones whose root is currently inactive.
			foreach ( var icon in m_UpDownIcon )
			{
				icon.alpha = value;
			}
		}
	}

	/// <summary>
	/// Assignment order matters here. m_unit must be set before SetPUPIcon, which reads the unit's
	/// job and side. SetPUPIcon stores the status change that SetDoomCnt reads next. SetCorps sets
	/// corps before SetPlayerIconDisp chooses the circle sprite from it. The flags are reset last,
	/// which also cancels any slide state left from an earlier use.
	/// </summary>
	public void SetUp( BattleUnit unit, UIAtlas[] atlas, UIAtlas[] numberAtlas, Transform moveRoot, Transform noMoveRoot )
	{
		m_unit		= unit;
		m_moveRoot	= moveRoot;
		m_noMoveRoot = noMoveRoot;

		this.userID = unit.userID;
		this.deckID = unit.deckID;
		// Only the local player's own unit is put on the moving root here; every other unit stays
		// where it is until a tween or message moves it.
		if( LocalSaveDataManager.Instance.GetSystemData().playerID == unit.userID )
		{
			// プレイヤーの場合はカメラターゲットに設定
			DynamicOptimize();
		}

		// A fresh StatusChange goes through the full icon check instead of the null path, so the
		// icons reflect its values and m_statusChange is non-null for SetDoomCnt.
		SetPUPIcon( new RDHTypes.StatusChange() );
		SetDoomCnt(0);

		SetCorps( unit.corps, unit.UnitType );
		SetName( unit.userName, unit.userID);

		// メッセージ表示を切る
		SetMessage( null );

		//HPゲージ設定
		SetHPGageDisp( (float)unit.HP / (float)unit.maxHP, unit.HP );
		m_SpriteGage[0].gameObject.SetActive( true );
		m_SpriteGage[1].gameObject.SetActive( false );
		m_SpriteGage[2].gameObject.SetActive( false );

		// プレイヤー表示の設定
		if( this.SetPlayerIconDisp( unit ) == false )
		{
			m_Target.SetActive(false);
			m_PlayerCircle.gameObject.SetActive( false );

			m_SpriteNumber[0].gameObject.SetActive( false );
		}
		else
		{
			// プレイヤー番号表示を有効化
			m_SpriteNumber[0].gameObject.SetActive( true );
			m_SpriteNumber[0].atlas = numberAtlas[0];
			// Rendered width of the name label, scale times relative size. The digits are placed
			// just right of the name using this width.
			float DispNameLength = m_LabelPlayerName.transform.localScale.x * m_LabelPlayerName.relativeSize.x;

			// プレイヤー番号を右端表示し、9プレイヤー以上なら左右を分けて表示する。
			if( m_unit.deckID >= 9 && m_unit.isAllied == false )
			{
				DispNameLength-=8;
				m_SpriteNumber[0].transform.localScale = new Vector3( 24, 32, 0 );
				m_SpriteNumber[1].gameObject.SetActive( true );
				m_SpriteNumber[1].transform.localPosition = new Vector3(m_LabelPlayerName.transform.localPosition.x + DispNameLength + 22, -24,0);
				m_SpriteNumber[1].atlas = numberAtlas[0];
			}

			m_SpriteNumber[0].transform.localPosition = new Vector3(m_LabelPlayerName.transform.localPosition.x + DispNameLength + 8, -24,0);
		}

		// 建造物の場合、UITexture1がそのまま使われているため、顔アイコンをここで処理する
		if( unit.UnitType == BattleUnit.eUnitType.Normal )
		{
			// 顔アイコンにIDから属性、ジョブを取得してテクスチャをセット
			CardParam.Element param					= CardParam.Get( (CardParam.eID)unit.unitID );
			this.m_SpriteFace.atlas		= SmallIconLoader.GetInstance().GetIcon( (CardParam.eID)unit.unitID );
			this.m_SpriteFace.spriteName	= CardUtil.CreateCardIconTextureName( param.m_IconTextureID );		
		}
		else
		{
			// Building faces depend on type and side. A tower that is neither East nor West gets
			// the neutral sprite, and a headquarters on any side other than East takes the west
			// sprite.
			switch( unit.UnitType )
			{
			case BattleUnit.eUnitType.Headquarters:
				{
					if( unit.corps == BattleUtil.eCorps.East )
					{
						this.m_SpriteFace.spriteName = BattleBuildingObject.IconSpriteName_eastHead;
					}
					else
					{
						this.m_SpriteFace.spriteName = BattleBuildingObject.IconSpriteName_westHead;
					}

					break;
				}

			case BattleUnit.eUnitType.Tower:
				{
					if( unit.corps == BattleUtil.eCorps.East )
					{
						this.m_SpriteFace.spriteName = BattleBuildingObject.IconSpriteName_eastTower;
					}
					else if( unit.corps == BattleUtil.eCorps.West )
					{
						this.m_SpriteFace.spriteName = BattleBuildingObject.IconSpriteName_westTower;
					}
					else
					{
						this.m_SpriteFace.spriteName = BattleBuildingObject.IconSpriteName_NeutralTower;
					}
					break;
				}

			case BattleUnit.eUnitType.FoodStorehouse:
				{
					// 兵糧庫は兵糧アイコン表示
					this.m_SpriteFace.atlas		= BattleMainManager.Instance.commonAtlasHi;
					this.m_SpriteFace.spriteName = "UI_main_tawara_00";
					
					break;
				}
			}
		}

		// The skill-usable mark is computed from the unit's current state rather than forced off.
		SetDispSkillSprite( unit, false );

		m_bUpdate		   = false;		// 更新フラグ OFF
		m_bTweenAlphaPlay  = false;		// αトゥイーン再生フラグ OFF
		m_bDragStarted	   = false;		// ドラッグ開始フラグ OFF
		m_bClickEnabled	   = false;		// クリック可否フラグ OFF

		m_bPingpongAnim	   = false;		// ピコピコアニメを無効化しておく
	}

	/// <summary>
	/// Handle 0 means nothing is held. Clearing it after Deactivate makes a second call do nothing.
	/// </summary>
	public void DeleteEffect()
	{
		// エフェクトを削除する
		if( m_EffHandle != 0 )
		{
			BattleMainManager.Instance.m_animEffectManager.Deactivate( m_EffHandle );
			m_EffHandle = 0;
		}
	}

	/// <summary>
	/// Builds a two-digit sprite code. Allied units always start from 10, and West adds 11 to the
	/// base. For example, East deck 3 gives "UI_battle_number_000003", West deck 3 gives 14, and an
	/// allied West unit gives 21.
	/// </summary>
	public void SetPlayerNumber( int num )
	{
		if( m_SpriteNumber[0].gameObject.activeSelf == false ) return;

		int number = num;
		if( m_unit.isAllied == true ) number = 10;
		
		if( corps == BattleUtil.eCorps.West ) number += 11;
		
		// The split test uses the raw num, not the adjusted number. For a non-allied unit at 9 or
		// above, the sprite pair depends only on whether number reaches 11. East num 9 gives
		// sprites 00 and 09, and West num 9 (number 20) gives 11 and 20.
		if( num >= 9 )
		{
			if( m_unit.isAllied == false )
			{
				string num0 = number >= 11 ? "11" : "00";
				string num1 = number >= 11 ? "20" : "09";
				
				m_SpriteNumber[0].transform.localScale = new Vector3( 24, 32, 1 );
				
				m_SpriteNumber[1].gameObject.SetActive( true );
				
				m_SpriteNumber[0].spriteName = "UI_battle_number_0000" + num0;
				m_SpriteNumber[1].spriteName = "UI_battle_number_0000" + num1;
			}
			else
			{
				// Allied units always get a single sprite, code 10 or 21, formatted by D2.
				m_SpriteNumber[0].spriteName = "UI_battle_number_0000" + number.ToString( "D2");
			}
		}
		else
		{
			m_SpriteNumber[0].spriteName = "UI_battle_number_0000" + number.ToString( "D2");
		}
	}

	// Tween実行通知
	public void StartTweenAnime()
	{
		m_tweenPos.enabled = true;
		// 移動開始時には手前来てなければならない
		DynamicOptimize();
	}
	/// <summary>
	/// Disables the tween and snaps the tweened object back to local zero. If the message bubble is
	/// still closing (its tween running in reverse), the icon stays on the moving root;
	/// TweenEnd_WindowAnime moves it to the static root when a reverse run finishes.
	/// </summary>
	public void StopTweenAnime()
	{
		m_tweenPos.enabled = false;

		// ユニットを納められる場所# = Y0にする
		m_tweenPos.transform.localPosition = Vector3.zero;

		if( m_MessageTween.enabled == true &&
			m_MessageTween.direction == AnimationOrTween.Direction.Reverse )
		{
			return;
		}
			StaticOptimize();
	}

	/// <summary>
	/// Stores sc, which SetDoomCnt and the tween methods later read, and shows each icon slot that
	/// IsSCRoughTypeExist accepts for its values. A null sc hides every slot and leaves
	/// m_statusChange null, so SetDoomCnt then hides the doom root. PlayCancelStatusIconTween and
	/// PlayIconTween need it non-null.
	/// </summary>
	public void SetPUPIcon( RDHTypes.StatusChange sc )
	{
		this.m_statusChange = sc;
		if( this.m_statusChange == null )
		{
			for( int i = 0 ; i < m_UpDownIcon.Length ; i++ )
			{
				m_UpDownIcon[i].root.SetActive(false);
			}
			return;
		}
		
		{
			// The job parameter set depends on whether the unit is on the player's own side. When
			// the normal attack range is 1, any range change is zeroed so no range icon appears.
			BattleJobParam.Element param = BattleJobParam.Get(m_unit.jobType, (m_unit.corps == BattleMainManager.Instance.ownCorps) ? BattleEntryInfo.playerFactorTypeID : BattleEntryInfo.enemyFactorTypeID);
			if(param.m_normalAttackRange == 1 && sc.range != 0) sc.range = 0;
	}

		// The position order must match BattleSkillParam.ROUGH_TYPE and UPDOWN_TYPE, which
		// IsSCRoughTypeExist indexes by the same position. PlayCancelStatusIconTween builds the
		// same 25-entry order.
		float[] scArray =
		{
			sc.atk,sc.def,sc.mobility,sc.range,sc.archer,sc.spear,sc.horse,sc.gun,sc.ninja,sc.gun_horse,
			sc.skill, sc.recovery,sc.seal_skill,sc.disable_counter,sc.disable_attack, sc.doomCnt, sc.ambush, sc.disable_recovery,
			sc.scoutArea,
			sc.skill_range,
			sc.skill_area,
			sc.prevent_seal_skill,
			sc.prevent_disable_counter,
			sc.prevent_disable_attack,
			sc.prevent_deadly_blow
		};

		for( int i = 0 ; i < m_UpDownIcon.Length ; i++ )
		{
			m_UpDownIcon[i].root.SetActive(IsSCRoughTypeExist(scArray,i));
		}
		
		// Toggling the whole object refreshes the icon after the slots changed.
		Optimize();
	}

	/// <summary>
	/// ダメージ残り回数を反映する
	/// </summary>
	/// <param name="cnt"></param>
	public void SetDoomCnt( int cnt )
	{
		if (m_statusChange == null || m_statusChange.doomCnt == 0)
		{
			m_DoomObj.SetActive(false);
			return;
		}

		if (m_statusChange.doomCnt > 0 || m_statusChange.doomCnt == BattleSkillParam.DoomCnt_DieNum)
		{
			if (m_statusChange.doomCnt == BattleSkillParam.DoomCnt_DieNum)
			{
				m_DoomLabel.text = "0";
			}
			else 
			{
				m_DoomLabel.text = "" + cnt;
			}

			if( cnt > 1 )
			{
				m_DoomLabel.color = Color.white;
			}
			else
			{
				m_DoomLabel.color = Color.red;
			}

			m_DoomObj.SetActive(true);
		}

		return;
	}

	/// <summary>
	/// Decides whether icon slot type should show for the values in sc_m. Slots 0 and 1 map to
	/// rough category 0, slots 2 and 3 to category 1, and slot 4 to category 2; an index outside 0
	/// to 4 falls back to category 0. Even slots look for an increase, odd slots for a decrease.
	/// Positions whose UPDOWN_TYPE is 5, or whose value is 0, never count.
	/// </summary>
	private bool IsSCRoughTypeExist(float[] sc_m, int type)
	{
		int SC_type = 0;
		switch( type )
		{
		case 0:
		case 1:
			SC_type	= 0;
			break;
			
		case 2:
		case 3:
			SC_type	= 1;
			break;
		case 4:
			SC_type	= 2;
			break;
		}

		for( int j = 0 ; j < sc_m.Length ; j++ )
		{
			if( BattleSkillParam.UPDOWN_TYPE[j] == 5 )
			{
				continue;
			}

			if( sc_m[j] == 0 ) continue;
			if( BattleSkillParam.ROUGH_TYPE[j] == SC_type )
			{
				// The state slot shows for any nonzero entry of its category, whatever its
				// direction.
				if(type == 4 && sc_m[j] != 0){
					return true;
				}
				int param = 1;
				// UPDOWN_TYPE 6 ignores the array value and asks the unit for its scout-area
				// status: positive lights the even slot, negative the odd slot, and 0 neither.
				if( BattleSkillParam.UPDOWN_TYPE[j] == 6 ){
					param = m_unit.GetScoutAreaStatus();
					if(param > 0 && (type % 2) == 0)
					{
						return true;
					}else if(param < 0 && (type % 2) == 1){
						return true;
					}
				}
				else
				{
					// Type 0 must exceed 1 to count as up and type 1 must exceed 0; both count as
					// down only when negative. A type 0 value of 0.5 therefore lights neither
					// slot.
					if( BattleSkillParam.UPDOWN_TYPE[j] == 0 )
					{
						param = 1;
					}
					else if( BattleSkillParam.UPDOWN_TYPE[j] == 1 )
					{
						param = 0;
					}
					if( BattleSkillParam.UPDOWN_TYPE[j] == 0 ||
						BattleSkillParam.UPDOWN_TYPE[j] == 1 )
					{
						if( sc_m[j] > param && (type % 2) == 0)
						{
							return true;
						}
						else if( sc_m[j] < 0 && (type % 2) == 1)
						{
							return true;
						}
					}
					else if( BattleSkillParam.UPDOWN_TYPE[j] == 2 ||
						BattleSkillParam.UPDOWN_TYPE[j] == 3 )
					{
						if( sc_m[j] < 0 && (type % 2) == 0)
						{
							return true;
						}
						else if( sc_m[j] > 0 && (type % 2) == 1)
						{
							return true;
						}
					}
					else if( j == 11 ||
							j == 21 ||
							j == 22 ||
							j == 23 ||
							j == 24 )
					{
						if( type % 2 == 0)
						{
							return true;
						}
					}
					else
					{
						if(type == 4){
							return true;
						}
					}
				}

			}
		}

		return false;
	}

	/// <summary>
	/// Given a skill's cancel settings, finds which current changes it would cancel. Each cancelled
	/// value is zeroed in a local copy and marked UP or DOWN in the returned array, which uses the
	/// 25-entry order with NONE elsewhere. Icons that were showing but would not show for the
	/// reduced values are shrunk away. m_statusChange must be non-null and is not modified.
	/// </summary>
	public eChangeStatus[] PlayCancelStatusIconTween( BattleSkillParam.Element elem )
	{
		int i = 0;
		
		float[] scArray =
		{
			m_statusChange.atk,m_statusChange.def,m_statusChange.mobility,m_statusChange.range,m_statusChange.archer,m_statusChange.spear,
			m_statusChange.horse,m_statusChange.gun,m_statusChange.ninja,m_statusChange.gun_horse,m_statusChange.skill,
			m_statusChange.recovery, m_statusChange.seal_skill, m_statusChange.disable_counter, m_statusChange.disable_attack, m_statusChange.doomCnt , m_statusChange.ambush, m_statusChange.disable_recovery,
			m_statusChange.scoutArea,
			m_statusChange.skill_range,
			m_statusChange.skill_area,
			m_statusChange.prevent_seal_skill,
			m_statusChange.prevent_disable_counter,
			m_statusChange.prevent_disable_attack,
			m_statusChange.prevent_deadly_blow
		};
		
		// Positions match scArray; scout area and the four prevent flags are filled with a literal
		// 0.
		int[] cancelArray =
		{
			elem.m_AtkCngCancel,elem.m_DefCngCancel,elem.m_MovCngCancel,elem.m_RanCngCancel,elem.m_ArcCngCancel,
			elem.m_LanCngCancel,elem.m_CavCngCancel,elem.m_GunCngCancel,elem.m_NinCngCancel,elem.m_GCaCngCancel,
			elem.m_SklCngCancel,
			elem.m_RecCngCancel,
			elem.m_SSkCngCancel,
			elem.m_DCtCngCancel,
			elem.m_DAkCngCancel,
			elem.m_DomCngCancel,
			elem.m_AmbCngCancel,
			elem.m_DRcCngCancel,
			0,
			elem.m_SRgCngCancel,			// 射程アイコン
			elem.m_SArCngCancel,
			0,
			0,
			0,
			0
		};


		eChangeStatus[] changeCancelArray = new eChangeStatus[scArray.Length];


		// キャンセル中のアイコンをチェック
		for( i = 0; i < scArray.Length; i++ )
		{
			// Types 5 and above are left as NONE and keep their values.
			if( BattleSkillParam.UPDOWN_TYPE[i] >= 5 )
			{
				// ここは処理しない。（キャンセルアイコン処理時に通過するもの）
				continue;
			}
			
			// Baseline for the up test: type 0 must exceed 1 and type 1 must exceed 0, as in
			// IsSCRoughTypeExist.
			int stateParam = 1;
			switch( BattleSkillParam.UPDOWN_TYPE[i] )
			{
			case 0:
				stateParam = 1;
				break;
			case 1:
				stateParam = 0;
				break;
			}
			
			// 変化値を判定しキャンセル判定
			if( BattleSkillParam.UPDOWN_TYPE[i] == 0 ||
				BattleSkillParam.UPDOWN_TYPE[i] == 1 )
			{
				// UPしている場合はキャンセルか
				if( scArray[i] > stateParam )
				{
					// Up or All cancels an increase. The entry is marked UP and the down test is
					// skipped.
					if( cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.Up || 
						cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.All )
					{
						scArray[i] = 0;
						changeCancelArray[i] = eChangeStatus.UP;
						continue;
					}
				}
				// DOWNしている場合は
				if( scArray[i] < 0 )
				{
					if( cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.Down || 
					   cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.All )
					{
						scArray[i] = 0;
						changeCancelArray[i] = eChangeStatus.DOWN;
						continue;
					}
				}
			}
			else if( BattleSkillParam.UPDOWN_TYPE[i] == 2 ||
				BattleSkillParam.UPDOWN_TYPE[i] == 3 )
			{
				// DOWNしている場合はキャンセルか
				if( scArray[i] < 0 )
				{
					if( cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.Up || 
					   cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.All )
					{
						scArray[i] = 0;
						changeCancelArray[i] = eChangeStatus.UP;
						continue;
					}
				}
				if( scArray[i] > 0 )
				{
					if( cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.Down || 
					   cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.All )
					{
						scArray[i] = 0;
						changeCancelArray[i] = eChangeStatus.DOWN;
						continue;
					}
				}
			}
			else
			{
				// Any remaining type cancels only when its value is exactly 1, through Down or
				// All, and is marked DOWN.
				if( scArray[i] == 1 )
				{
					if( cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.Down || 
						cancelArray[i] == (int)BattleSkillParam.eChangeCancelState.All )
					{
						scArray[i] = 0;
						changeCancelArray[i] = eChangeStatus.DOWN;
						continue;
					}
				}
				
			}
		}
		
		// Counts the icons that shrink, so each one starts a little later than the last.
		int cnt = 0;
		// 変更値が初期化されたやつのアイコンを消す
		for( i = 0 ; i < m_UpDownIcon.Length ; i++ )
		{
			bool exist	= IsSCRoughTypeExist(scArray,i);
			// Only icons active in the hierarchy that the reduced values no longer justify are
			// animated; icons that still apply are left untouched.
			if( !exist && m_UpDownIcon[i].root.activeInHierarchy == true )
			{
				m_bTweenAlphaPlay = true;
				
				// The n-th shrinking icon waits 2.0 + 0.25n seconds: 2.0 for the first, 2.25 for
				// the second and 2.5 for the third. Each shrinks from scale 1 to 0 over 0.8 s.
				m_UpDownIcon[i].root.GetComponent<TweenScale>().forwardDelay = 2.0f + 0.25f * cnt;
				m_UpDownIcon[i].root.GetComponent<TweenScale>().reverceDelay = 2.0f + 0.25f * cnt;
				m_UpDownIcon[i].root.GetComponent<TweenScale>().duration = 0.8f;
				m_UpDownIcon[i].root.GetComponent<TweenScale>().from	= new Vector3( 1,1,1 );
				m_UpDownIcon[i].root.GetComponent<TweenScale>().to	= new Vector3( 0,0,0 );
				// Playing forward and then resetting restarts the tween from its new from value.
				m_UpDownIcon[i].root.GetComponent<TweenScale>().Play(true);
				m_UpDownIcon[i].root.GetComponent<TweenScale>().Reset();
				cnt++;
			}
		}
		
		// The 2.5 s hold keeps Update from following the icons until it elapses; Update then maps
		// their scale to alpha and hides those that reach zero.
		if( m_bTweenAlphaPlay )
		{
			m_waitDelay = 2.5f;
			DynamicOptimize();
		}

		return changeCancelArray;
	}
	
	/// <summary>
	/// Compares current changes, new changes and the skill element field by field, over 19
	/// positions in an order different from the 25-entry arrays. Returns true when dispCount ended
	/// above zero. Tolerance effects only examine positions 6 to 12 (archer through gun_horse), and
	/// power effects only the rest.
	/// </summary>
	public bool PlayIconTween( BattleSkillParam.Element elem , BattleSkillParam.eDispUnitEffect eff, RDHTypes.StatusChange newSC )
	{
		float[] scArray =
		{
			m_statusChange.atk,			m_statusChange.def,			m_statusChange.mobility,	m_statusChange.range,		m_statusChange.skill_range,
			m_statusChange.skill_area,	m_statusChange.archer,		m_statusChange.spear,		m_statusChange.horse,		m_statusChange.gun,
			m_statusChange.skill,		m_statusChange.ninja,		m_statusChange.gun_horse,	m_statusChange.recovery,	m_statusChange.seal_skill,
			m_statusChange.disable_counter,m_statusChange.disable_attack,m_statusChange.scoutArea,	m_statusChange.disable_recovery
		};
		
		float[] newScArray =
		{
			newSC.atk,			newSC.def,			newSC.mobility,		newSC.range,		newSC.skill_range,
			newSC.skill_area,	newSC.archer,		newSC.spear,		newSC.horse,		newSC.gun,
			newSC.skill,		newSC.ninja,		newSC.gun_horse,	newSC.recovery,		newSC.seal_skill,
			newSC.disable_counter,newSC.disable_attack, newSC.scoutArea, newSC.disable_recovery
		};
		
		// Positions 14, 15, 16 and 18 take single bits of m_StateChange (1, 2, 8 and 64), so each
		// is either 0 or that bit's value.
		float[] bSScArray =
		{
			elem.m_Attack, elem.m_Diffence,  elem.m_Move,  elem.m_Range,  elem.m_ChangeSRange,   elem.m_ChangeSArea,  elem.m_Archer, elem.m_Lancer, elem.m_Cavalry, elem.m_Gunner, elem.m_Skill,
			elem.m_Ninja, elem.m_GunCavalry, elem.m_Cure, elem.m_StateChange & (int)(1), elem.m_StateChange & (int)(2), elem.m_StateChange & (int)(8), elem.m_ScoutArea, elem.m_StateChange & (int)(64)
		};
		
		int dispCount = 0;
		// 変更値を動かすアイコンをチェック
		for( int i = 0 ; i < scArray.Length; i++ )
		{
			if( ( eff == BattleSkillParam.eDispUnitEffect.UpTolerance || eff == BattleSkillParam.eDispUnitEffect.DownTolerance ) &&
					( i < 6 || i > 12))
			{
				continue;
			}
			
			if( ( eff == BattleSkillParam.eDispUnitEffect.PowerUp || eff == BattleSkillParam.eDispUnitEffect.PowerDown ) &&
					( i >= 6 && i <= 12))
			{
				continue;
			}
			
			
			// Skips positions with no current change and no skill value, and positions the new
			// change already sets.
			if( scArray[i] == 0 && bSScArray[i] == 0 ) continue;
			
			if( newScArray[i] != 0 ) continue;
			int stateParam = 1;
			// Positions 2 to 5 (mobility, range, skill range, skill area) and 13 (recovery) use a
			// baseline of 0; the rest use 1.
			if( i == 13 ||
			    ( i > 1 && i < 6 ) )
			{
				stateParam = 0;
			}
			// 変化値を判定しキャンセル判定
			int iconIndex = 0;
			// Positions 14 to 16 (seal, disable counter, disable attack) fall outside this test
			// and are never counted.
			if( i < 14 ||
			    i > 16 )
			{
				// Same-direction pairs are skipped and only opposite directions go on. For
				// example, a current atk of 1.5 against a skill atk of -0.2 is opposite.
				if( scArray[i] > stateParam && bSScArray[i]  > stateParam )
				{
					continue;
				}
				if( scArray[i] < 0 && bSScArray[i]  < 0 )
				{
					continue;
				}
				if( ( scArray[i] > stateParam && bSScArray[i]  < 0 ) ||
				    ( scArray[i] < 0 	&& bSScArray[i]  > stateParam ) )
				{
					// スキル評価上昇、下降演出判定
					if( i < 6 || i > 12 )
					{
						// なんか担当予定じゃない特技演出は処理しない
						if( i == 17 )
						{
							if( bSScArray[i] > 1 && eff == BattleSkillParam.eDispUnitEffect.PowerDown ){
								continue;
							}
							else if( bSScArray[i] < 2 && eff == BattleSkillParam.eDispUnitEffect.PowerUp ){
								continue;
							}
						}
						else
						{
							if( bSScArray[i] > stateParam && eff == BattleSkillParam.eDispUnitEffect.PowerDown )
							{
								continue;
							}
							if( bSScArray[i] < 0 && eff == BattleSkillParam.eDispUnitEffect.PowerUp )
							{
								continue;
							}
						}
					}
					else
					{
						// 耐性上昇、下降演出判定
						if( bSScArray[i] < 0 && eff == BattleSkillParam.eDispUnitEffect.PowerDown )
						{
							continue;
						}
						if( bSScArray[i] > stateParam && eff == BattleSkillParam.eDispUnitEffect.PowerUp )
						{
							continue;
						}
					}
					
					iconIndex = GetIconIndex(i);
					if( iconIndex == -1 )
					{
						continue;
					}
					dispCount++;
					continue;
				}
			}
		}

		
		if( m_bTweenAlphaPlay )
		{
			m_waitDelay = 2.5f;
			DynamicOptimize();
		}
		
		
		return ( dispCount > 0 );
	}

	private int GetIconIndex( int id )
	{
		int index	= -1;

		return index;
	}

	void SetIconTween( int id, Vector3 from, Vector3 to, int index )
	{
		if( id == -1 )
		{
			return;
		}

		m_bTweenAlphaPlay = true;
	}
	
	/// <summary>
	/// Clears the hold and the flag, so Update stops following the status icons next frame. Icons
	/// already at scale 0 are not deactivated by this call.
	/// </summary>
	public void SkipStatusIconTween()
	{
		m_waitDelay = 0;
		m_bTweenAlphaPlay = false;
	}
	
	/// <summary>
	/// Colours the frame, back and arrow by side, with a third scheme for any side that is neither
	/// East nor West. This also undoes the grey set by SetDisableActionColor. Building faces are
	/// set again, and here any non-East tower takes the west tower sprite.
	/// </summary>
	public void SetCorps( BattleUtil.eCorps s_corps, BattleUnit.eUnitType unitType )
	{
		this.corps = s_corps;
		switch( this.corps )
		{
		case BattleUtil.eCorps.East:
			this.m_SpriteFrame.color			= new Color(1.0f, 0.12156862745098039215686274509804f, 0.09411764705882352941176470588235f);
			this.m_SpriteBack.color		= new Color(1.0f, 0.31372549019607843137254901960784f, 0.31372549019607843137254901960784f);
			this.m_SpriteArrow.color		= new Color(1.0f, 0.12156862745098039215686274509804f, 0.09411764705882352941176470588235f);
			break;

		case BattleUtil.eCorps.West:
			this.m_SpriteFrame.color			= new Color(0.06274509803921568627450980392157f, 0.54901960784313725490196078431373f, 1.0f);
			this.m_SpriteBack.color		= new Color(0.31372549019607843137254901960784f, 0.31372549019607843137254901960784f, 1.0f);
			this.m_SpriteArrow.color		= new Color(0.06274509803921568627450980392157f, 0.54901960784313725490196078431373f, 1.0f);
			break;
			
		default:
			this.m_SpriteFrame.color			= new Color(0.06274509803921568627450980392157f, 0.76862745098039215686274509803922f, 0.13725490196078431372549019607843f);
			this.m_SpriteBack.color		= new Color(0.15686274509803921568627450980392f, 0.76862745098039215686274509803922f, 0.15686274509803921568627450980392f);
			this.m_SpriteArrow.color		= new Color(0.06274509803921568627450980392157f, 0.76862745098039215686274509803922f, 0.13725490196078431372549019607843f);
			break;
		}

		// 建造物の場合、UITexture1がそのまま使われているため、顔アイコンをここで処理する
		if( unitType != BattleUnit.eUnitType.Normal )
		{
			switch( unitType )
			{
			case BattleUnit.eUnitType.Headquarters:
				{
					if( this.corps == BattleUtil.eCorps.East )
					{
						this.m_SpriteFace.spriteName	= BattleBuildingObject.IconSpriteName_eastHead;
					}
					else
					{
						this.m_SpriteFace.spriteName	= BattleBuildingObject.IconSpriteName_westHead;
					}

					break;
				}
					
			case BattleUnit.eUnitType.Tower:
				{
					if( this.corps == BattleUtil.eCorps.East )
						{	this.m_SpriteFace.spriteName = BattleBuildingObject.IconSpriteName_eastTower; }
					else
						{	this.m_SpriteFace.spriteName = BattleBuildingObject.IconSpriteName_westTower; }
					
					break;
				}
			
			case BattleUnit.eUnitType.FoodStorehouse:
				{
					this.m_SpriteFace.atlas = BattleMainManager.Instance.commonAtlasHi;
					this.m_SpriteFace.spriteName = "UI_main_tawara_00";
						break;
				}
			}
		}
	}

	/// <summary>
	/// A down arrow is unrotated at (0, -43). Otherwise the arrow is turned 35 degrees about Z and
	/// moved to (24, -36).
	/// </summary>
	public void SetArrow( bool isDownVec )
	{
		if( isDownVec )
		{
			m_SpriteArrow.transform.localRotation	= Quaternion.Euler( Vector3.zero );
			m_SpriteArrow.transform.localPosition	= new Vector2( 0, -43 );
		}
		else
		{
			m_SpriteArrow.transform.localRotation	= Quaternion.Euler( new Vector3( 0, 0, 35 ) );
			m_SpriteArrow.transform.localPosition	= new Vector2( 24, -36 );
		}
	}

	// ゲージの変化量を反映する
	public void ChangeGageDisp( float value, int HP )
	{
		if( HP > 0 && value < MIN_GAGE_DISP ) value = MIN_GAGE_DISP;
		
		m_WaitCnt = 15;
		m_ChangeCnt = 20;
		m_bUpdate = true;
		m_currentAmount = m_SpriteGage[0].fillAmount;
		m_targetAmount = value;

		// Both branches give the same signed step, (value - current) / 20; equal values give a
		// step of 0, which still runs the full 35 frames.
		if( m_currentAmount >= value )
		{
			m_amountVelocity = -1.0f * (m_currentAmount - value) / ((float)m_ChangeCnt);
		}
		else
		{
			m_amountVelocity = ( value - m_currentAmount) / ((float)m_ChangeCnt);
		}
	}

	// ゲージの変化量を即時反映する
	public void SetHPGageDisp( float value, int HP )
	{
		if( m_bUpdate ) m_bUpdate = false;
		
		if( HP > 0 && value < MIN_GAGE_DISP ) value = MIN_GAGE_DISP;
		
		m_SpriteGage[0].fillAmount = value;
	}

	// ダメージ反映のアニメーション
	public void SetDamageGageDisp( float value, bool dispDamage, Color color )
	{
		if( m_bPingpongAnim )
		{
			m_bPingpongAnim				= false;
			m_pingpongAmount			= null;
		}

		if( dispDamage )
		{
			// HPがゲージよりも低く、かつHP/最大HP　が　ゲージよりも高い場合
			if( m_SpriteGage[0].fillAmount < 1.0f && value > 0 )
			{
				m_SpriteGage[1].gameObject.SetActive( true );
				m_SpriteGage[1].fillAmount = 1.0f - m_SpriteGage[0].fillAmount;
			}
			
			// ダメージ減らす場合は
			if( value > 0 )
			{
				m_SpriteGage[2].gameObject.SetActive( true );
				m_SpriteGage[2].depth = 86;
				m_SpriteGage[2].color = color;
				m_SpriteGage[2].invert = true;
				m_SpriteGage[2].GetComponent<TweenAlpha>().from = 0.0f;

				// With gauge 0.6 and damage 0.25, the inverted fill is 1 - 0.6 + 0.25 = 0.65, so
				// the visible preview ends at 0.35 from the full side; the result is clamped to
				// [0.02, 1].
				m_SpriteGage[2].fillAmount = 1.0f - m_SpriteGage[0].fillAmount + value;

				if( m_SpriteGage[2].fillAmount < MIN_GAGE_DISP )
				{	m_SpriteGage[2].fillAmount = MIN_GAGE_DISP;	}

				if( m_SpriteGage[2].fillAmount > 1.0f )
				{	m_SpriteGage[2].fillAmount = 1.0f;	}
			}
			// ダメージ増やす場合
			else if( value < 0 )
			{
				m_SpriteGage[2].gameObject.SetActive( true );
				m_SpriteGage[2].depth = 84;
				m_SpriteGage[2].color = new Color(0.0f, 1.0f, 0.5529411764705883f);
				m_SpriteGage[2].invert = false;
				m_SpriteGage[2].GetComponent<TweenAlpha>().from = 0.0f;

				// With gauge 0.6 and healing 0.2 (value -0.2), the fill becomes 0.8, clamped to
				// [0.02, 1].
				m_SpriteGage[2].fillAmount = m_SpriteGage[0].fillAmount + -1.0f * value;
				
				if( m_SpriteGage[2].fillAmount < MIN_GAGE_DISP )
				{	m_SpriteGage[2].fillAmount = MIN_GAGE_DISP;	}
				
				if( m_SpriteGage[2].fillAmount > 1.0f )
				{	m_SpriteGage[2].fillAmount = 1.0f;	}
			}

		}
		else
		{
			m_SpriteGage[1].gameObject.SetActive( false );
			m_SpriteGage[2].gameObject.SetActive( false );
		}
	}

	// ダメージ反映のアニメーション
	public void SetPingpongAnim( int damage, int atkCnt, int atkCntMax )
	{
		if( atkCnt > 0 || atkCntMax > 0 )
		{
			float damageValue = (float)damage / m_unit.maxHP;

			// HPがゲージよりも低く、かつHP/最大HP　が　ゲージよりも高い場合
			if( m_SpriteGage[0].fillAmount < 1.0f && damageValue > 0 )
			{
				m_SpriteGage[1].gameObject.SetActive( true );
				m_SpriteGage[1].fillAmount = 1.0f - m_SpriteGage[0].fillAmount;
			}

			m_bPingpongAnim = true;
			int prev = 0;
			// With atkCnt 1 and atkCntMax 3 the array has 3 entries, for 1, 2 and 3 hits, after
			// which Update wraps back to 1 hit; the trailing decrement never feeds an entry.
			if( atkCntMax > atkCnt )
			{
				m_pingpongAmount = new float[((atkCntMax - atkCnt) + 1)];
				prev = atkCnt;
				for( int i = 0; i < ((atkCntMax - atkCnt) + 1); i++ )
				{
					m_pingpongAmount[i] = 1.0f - m_SpriteGage[0].fillAmount + damageValue * prev;

					if( m_pingpongAmount[i] < MIN_GAGE_DISP )
					{	m_pingpongAmount[i] = MIN_GAGE_DISP;	}
					
					if( m_pingpongAmount[i] > 1.0f )
					{	m_pingpongAmount[i] = 1.0f;	}

					if( i < atkCntMax - atkCnt )
					{
						prev++;
					}
					else
					{
						prev--;
					}
				}
			}
			else
			{
				// With atkCnt 2 the array holds 0, 1 and 2 hits. The zero-hit first entry skips
				// the 0.02 floor, so a full gauge starts the cycle at 0.
				m_pingpongAmount = new float[atkCnt+1];

				for( int i = 0; i < atkCnt+1; i++ )
				{
					m_pingpongAmount[i] = 1.0f - m_SpriteGage[0].fillAmount + damageValue * prev;
					
					if( i > 0 && m_pingpongAmount[i] < MIN_GAGE_DISP )
					{	m_pingpongAmount[i] = MIN_GAGE_DISP;	}
					
					if( m_pingpongAmount[i] > 1.0f )
					{	m_pingpongAmount[i] = 1.0f;	}
					
					if( i < atkCnt )
					{
						prev++;
					}
					else
					{
						prev--;
					}
				}
			}
			
			// The preview takes the colour of the map tile under the unit, with 1 added to its
			// alpha.
			Color tile =BattleMainManager.Instance.GetMapChipManager().Get( m_unit.GetGridPos() ).m_spriteOverride.color + new Color( 0,0,0,1);
			m_SpriteGage[2].gameObject.SetActive( true );
			m_SpriteGage[2].depth = 86;
			m_SpriteGage[2].color		= tile;
			m_SpriteGage[2].invert		= true;
			// The alpha tween restarts from 0.5, and the first fill is shown at once instead of
			// after the first 0.15 s.
			m_SpriteGage[2].GetComponent<TweenAlpha>().from	= 0.5f;
			m_SpriteGage[2].GetComponent<TweenAlpha>().Reset();
			m_SpriteGage[2].fillAmount = m_pingpongAmount[0];
		}
		else
		{
			m_bPingpongAnim = false;
			m_pingpongAmount = null;
			m_SpriteGage[1].gameObject.SetActive( false );
			m_SpriteGage[2].gameObject.SetActive( false );
		}
		m_pingpongIndex = 0;
		m_pingpongCnt = 0;
	}

	/// <summary>
	/// ターゲットカーソル表示
	/// </summary>
	/// <param name="unit"></param>
	/// <param name="flg"></param>
	/// <param name="isTweenAlpha"></param>
	public void SetTargetDisp( BattleUnit unit, bool flg, bool isTweenAlpha )
	{
		if( flg && unit.isDead ) return;

		if( flg )
		{
			if( isTweenAlpha == true )
			{
				m_TargetWord.GetComponent<TweenScale>().enabled = false;
				m_TargetWord.enabled = false;
				m_TargetCircle.color = TARGET_COLOR;
				m_tweenAlphaTarget.Reset();
				m_tweenAlphaTarget.enabled = true;
			}
			else
			{
				m_TargetWord.GetComponent<TweenScale>().enabled = true;
				m_TargetWord.enabled = true;
				m_TargetCircle.color = TARGET_COLOR;
				m_tweenAlphaTarget.enabled = false;
			}

			DynamicOptimize();
		}
		else if( m_Target.gameObject.activeSelf ) // false になるのは外す時だけにしておく
		{
			this.StaticOptimize();
			this.SetPlayerIconDisp( unit );
		}
		
		m_Target.gameObject.SetActive( flg );
	}

	// プレイヤー表示更新（ユニット位置移動、ターゲット選択解除後）
	public bool SetPlayerIconDisp( BattleUnit unit )
	{
		if( LocalSaveDataManager.Instance.GetSystemData().playerID == unit.userID )
		{
			m_Target.SetActive(false);

			// プレイヤーサークルの回転を止める
			m_tweenRotationPCircle.Reset();
			m_tweenRotationPCircle.enabled = false;

			m_PlayerCircle.gameObject.SetActive( true );
			
			if( this.corps == BattleUtil.eCorps.East  )
			{
				m_PlayerCircle.spriteName = "UI_battle_ui_008";
			}
			else
			{
				m_PlayerCircle.spriteName = "UI_battle_ui_009";
			}

			return true;
		}
		
		// ダミープレイヤー
		if( unit.dummy_player_unit && BattleMainManager.Instance.ownCorps == this.corps )
		{
			m_Target.SetActive(false);
			
			// プレイヤーサークルの回転を止める
			m_tweenRotationPCircle.Reset();
			m_tweenRotationPCircle.enabled = false;
			
			m_PlayerCircle.gameObject.SetActive( true );
			
			if( this.corps == BattleUtil.eCorps.East  )
			{
				m_PlayerCircle.spriteName = "UI_battle_ui_010";
			}
			else
			{
				m_PlayerCircle.spriteName = "UI_battle_ui_011";
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// The frame width becomes name width + 88, keeping its height, so a 120-wide name gives a
	/// frame 208 wide.
	/// </summary>
	public void SetName( string name, int userID )
	{
		m_LabelPlayerName.text = name;
		
		// サイズから名前の長さを算出
		float DispNameLength = m_LabelPlayerName.transform.localScale.x * m_LabelPlayerName.relativeSize.x;
		
		Vector2 virtualAreaSize = new Vector2( DispNameLength + 88, m_SpriteFrame.transform.localScale.y );

		// 用意されたスプライトのスケーリング
		m_SpriteFrame.transform.localScale = virtualAreaSize;
	}

	/// <summary>
	/// Always disables the window collider, so IsActMessageDisp reads false and ResetMessage does
	/// nothing until SetActMessage turns it back on. An empty message with withAnime plays the
	/// scale tween in reverse and leaves hiding to TweenEnd_WindowAnime; without withAnime it hides
	/// at once. A non-empty message sizes the window to text width + 36.
	/// </summary>
	public void SetMessage( string message, bool withAnime = false )
	{
		m_MessageWindow.GetComponent<BoxCollider>().enabled = false;

		// 初期化
		if( string.IsNullOrEmpty( message ) == true )
		{
			// アニメーション付きで終わる
			if( withAnime == true )
			{
				this.m_MessageTween.Play( false );
				this.m_MessageTween.Reset();
				return;
			}

			m_MessageTween.gameObject.SetActive(false);
			
			m_Message.gameObject.SetActive( false );
			m_Message.text = null;
			m_MessageWindow.gameObject.SetActive( false );
		}
		else
		{
			m_MessageTween.gameObject.SetActive(true);

			{
				m_Message.gameObject.SetActive( true );
				m_Message.text = message;
				// While the icon is hidden (alpha 0), the text is kept transparent so it does not
				// appear on its own.
				if( this.alpha == 0.0f )
				{
					m_Message.color = new Color( 1, 1, 1, 0 );
				}
				else
				{
					m_Message.color = Color.white;
				}
				
				// ウィンドウサイズ算出用
				float width = m_Message.transform.localScale.x * m_Message.relativeSize.x;
				Vector2 virtualAreaSize = new Vector2( width + 36.0f, m_MessageWindow.transform.localScale.y );
				
				m_MessageWindow.gameObject.SetActive( true );
				
				m_MessageWindow.transform.localScale = virtualAreaSize;

				// The pop-open runs only if the icon is visible and the tween is idle. The icon is
				// lifted to the moving root first, and the window turns green.
				if( withAnime == true && 
				    m_MessageTween.enabled == false &&
				    this.alpha != 0.0f )
				{
					this.DynamicOptimize();

					this.m_MessageTween.Play( true );
					this.m_MessageTween.Reset();
					this.m_MessageWindow.color = Color.green;
				}
				
				// userID and deckID are concatenated with no separator in this log line.
				Debug.Log( "SetMessage id =" + m_unit.userID + m_unit.deckID + ", message = " + message + ", window.color = " + this.m_MessageWindow.color );
			}
		}
	}

	/// <summary>
	/// Ignored while the icon is hidden, so a hidden icon keeps its previous window colour.
	/// </summary>
	public void SetMessageColor( Color color )
	{
		if( this.alpha != 0.0f )
		{
			this.m_MessageWindow.color = color;
		}
	}

	/// <summary>
	/// Saves the current text for ResetMessage before replacing it, even when message is empty. A
	/// non-empty message enables the collider, which IsActMessageDisp reports as an action message,
	/// and pops the window only if its tween is idle.
	/// </summary>
	public void SetActMessage( string message, Color color )
	{
		m_pastMessage		= m_Message.text;		// 元のメッセージを保持しておく

		if( string.IsNullOrEmpty( message ) )
		{
			// メッセージ初期化
			m_MessageTween.gameObject.SetActive( false );
			
			m_Message.gameObject.SetActive( false );
			m_Message.text = null;
			m_MessageWindow.gameObject.SetActive( false );

			// アクションメッセージ中はOFF
			m_MessageWindow.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			m_MessageTween.gameObject.SetActive( true );
			
			m_Message.gameObject.SetActive( true );
			m_Message.text = message;
			m_Message.color = color;
			
			// ウィンドウサイズ算出用
			float width = m_Message.transform.localScale.x * m_Message.relativeSize.x;
			Vector2 virtualAreaSize = new Vector2( width + 36.0f, m_MessageWindow.transform.localScale.y );
			
			m_MessageWindow.gameObject.SetActive( true );
			
			m_MessageWindow.transform.localScale = virtualAreaSize;
			
			// Collider有効化
			m_MessageWindow.GetComponent<BoxCollider>().enabled = true;
			
			if( !m_MessageTween.enabled )
			{
				this.DynamicOptimize();

				m_MessageTween.Play( true );
				m_MessageTween.Reset();
			}
		}
	}
	
	// メッセージを呼び出し前に戻す
	public void ResetMessage()
	{
		if( this.m_MessageWindow.GetComponent<BoxCollider>().enabled == false ) return;

		SetMessage( m_pastMessage, string.IsNullOrEmpty(m_pastMessage)?true:false );
		m_pastMessage = string.Empty;
	}
	
	/// <summary>
	/// Only the end of a reverse (closing) run hides the bubble and returns the icon to the static
	/// root; a forward finish changes nothing.
	/// </summary>
	private void TweenEnd_WindowAnime( UITweener tween )
	{
		if( tween.direction == AnimationOrTween.Direction.Reverse )
		{
			m_MessageTween.gameObject.SetActive(false);
			
			m_Message.gameObject.SetActive( false );
			m_Message.text = null;
			m_MessageWindow.gameObject.SetActive( false );
			this.StaticOptimize();
		}
	}

	public bool IsActMessageDisp()
	{
		return m_MessageWindow.GetComponent<BoxCollider>().enabled;
	}

	/// <summary>
	/// The usable mark shows only when the unit is alive, has a first skill, that skill's data
	/// exists for its intelligence, skills are not sealed and the cost is at most the current
	/// skillpoint. For example, cost 3 with skillpoint 3 shows it. forceUnDisp hides it regardless.
	/// </summary>
	public void SetDispSkillSprite( BattleUnit unit, bool forceUnDisp )
	{
		if (forceUnDisp == false) 
		{
			bool isActiveObj		= false;
			int skillID				= unit.GetSkill1ID();
			if( skillID != 0 && unit.isDead == false)
			{
				BattleSkillParam.Element data	= BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)skillID, unit.intelligence);
				if(data != null && unit.GetStatusChange().seal_skill == 0 && data.m_SkillPoint <= unit.skillpoint )
				{
					isActiveObj	= true;
				}
			}
			
			m_SpriteSkillUsable.gameObject.SetActive( isActiveObj );
		} 
		else
		{
			m_SpriteSkillUsable.gameObject.SetActive( false );
		}
	}

	// 行動済みの時に灰色にする
	public void SetDisableActionColor()
	{
		if( m_SpriteFrame.alpha == 1.0f )		m_SpriteFrame.color		= Color.gray;
		if( m_SpriteArrow.alpha == 1.0f )		m_SpriteArrow.color		= Color.gray;

		if( m_PlayerCircle.alpha == 1.0f )		m_PlayerCircle.color		= Color.gray;
		if( m_SpriteBack.alpha == 1.0f )		m_SpriteBack.color		= new Color(0.5019607843137255f, 0.5019607843137255f, 0.5019607843137255f);
		if( m_SpriteNumber[0].alpha == 1.0f )	m_SpriteNumber[0].color	= new Color(0.6784313725490196f, 0.6784313725490196f, 0.6784313725490196f);
	}

	// 行動可能に戻す場合
	public void SetEnableActionColor()
	{
		if( m_SpriteFrame.alpha == 1.0f )
		{	SetCorps( m_unit.corps, m_unit.UnitType );	}
		
		if( m_PlayerCircle.alpha == 1.0f )	m_PlayerCircle.color		= Color.white;
		if( m_SpriteNumber[0].alpha == 1.0f )	m_SpriteNumber[0].color	= Color.white;
	}

	/// <summary>
	/// Deactivating and reactivating the object makes it and its children run their disable and
	/// enable handlers.
	/// </summary>
	public void Optimize()
	{
		gameObject.SetActive( false );
		gameObject.SetActive( true );
	}

	/// <summary>
	/// カメラに対してダイナミックオプティマイズさせる親を移動
	/// </summary>
	public void DynamicOptimize()
	{
		// Returns early when already on the moving root, so repeated calls do not toggle the
		// object again.
		if( this.transform.parent == this.m_moveRoot ) return;
		
		this.transform.parent = this.m_moveRoot;
		this.Optimize();
	}

	/// <summary>
	/// カメラに対して不動オプティマイズさせる親を移動
	/// </summary>
	public void StaticOptimize()
	{
		// Returns early when already on the static root.
		if( this.transform.parent == this.m_noMoveRoot ) return;

		this.transform.parent = this.m_noMoveRoot;
		this.Optimize();
	}

	/// <summary>
	/// Runs three independent jobs each frame: the gauge slide, counted in frames; the status-icon
	/// shrink follow-up, timed in seconds; and the blinking preview, also in seconds.
	/// </summary>
	void Update()
	{
		if( m_bUpdate == true )
		{
			if( m_WaitCnt > 0 )
			{
				m_WaitCnt--;
				// Returning here also skips the icon follow-up and the blinking for this frame.
				return;
			}
			else
			{
				{
					m_ChangeCnt--;
					m_currentAmount += m_amountVelocity;

					m_SpriteGage[0].fillAmount = m_currentAmount;
					
					if( m_SpriteGage[0].fillAmount < 0 )
					{
						m_SpriteGage[0].fillAmount = 0;
					}
					
					if( m_SpriteGage[0].fillAmount > 1.0f )
					{
						m_SpriteGage[0].fillAmount = 1.0f;
					}
				}
				// On the last step the exact target replaces the accumulated value.
				if( m_ChangeCnt <= 0 )
				{
					m_bUpdate = false;
					m_SpriteGage[0].fillAmount = m_targetAmount;
				}
			}
		}
		
		if( m_bTweenAlphaPlay )
		{
			if( m_waitDelay > 0.0f )
			{
				m_waitDelay -= Time.deltaTime;
				
				if( m_waitDelay < 0.0f )
				{
					m_waitDelay = 0.0f;
				}
				
				// This early return also pauses the blinking preview for the rest of the hold.
				return;
			}

			bool result = true;
			for( int i = 0; i < this.m_UpDownIcon.Length; i++ )
			{
				if( this.m_UpDownIcon[i].root.GetComponent<TweenScale>().enabled )
				{
					result = false;
					
					// Each icon's alpha follows its Y scale, capped at 1 and halved below 0.8, so
					// a scale of 0.6 gives alpha 0.3.
					float alpha = this.m_UpDownIcon[i].root.transform.localScale.y;
					if( alpha > 1.0f )
					{
						alpha = 1.0f;
					}

					if( alpha < 0.8f )
					{
						alpha *= 0.5f;
					}
					this.m_UpDownIcon[i].alpha = alpha;
				}
			}

			// Once no icon's scale tween is enabled, the follow-up ends and icons whose X scale
			// reached 0 are deactivated.
			if( result == true )
			{
				m_bTweenAlphaPlay = false;
				
				for( int i = 0; i < this.m_UpDownIcon.Length; i++ )
				{
					if( this.m_UpDownIcon[i].root.transform.localScale.x == 0 )
					{
						this.m_UpDownIcon[i].root.SetActive( false );
					}
				}
			}
		}

		if( m_bPingpongAnim == true )
		{
			m_pingpongCnt += Time.deltaTime;
			if( m_pingpongCnt >= m_pingpongChangeCnt )
			{
				m_pingpongCnt = 0;
				m_pingpongIndex++;
				// Wraps to the first entry, so the preview loops until SetPingpongAnim or
				// SetDamageGageDisp turns it off.
				if( m_pingpongIndex >= m_pingpongAmount.Length )
				{
					m_pingpongIndex = 0;
				}

				m_SpriteGage[2].fillAmount = m_pingpongAmount[m_pingpongIndex];
			}
		}
	}

	/// <summary>
	/// Per-field result of PlayCancelStatusIconTween; NONE is the default for fields that were not
	/// cancelled.
	/// </summary>
	public enum eChangeStatus
	{
		NONE,
		UP,
		DOWN,
	}

	[System.Serializable]
	public class SkillIcon
	{
		public GameObject root;
		public UISprite sprite;
		public eChangeStatus changeStatus { get; set; }
		public Color color { get; set; }
		/// <summary>
		/// Write-only; forwards the value to the sprite's alpha.
		/// </summary>
		public float alpha
		{
			set
			{
				this.sprite.alpha = value;
			}
		}
	}

	/// <summary>
	/// ユニット上から押下時
	/// </summary>
	/// <param name="go"></param>
	private void OnPressSkillIcon( GameObject go )
	{
		if( UICamera.currentTouchID > 0 ) return;
		
		if( this.alpha == 0 ) return;

		BattleMainManager bm = BattleMainManager.Instance;
		if( bm.replayMode == BattleMainManager.eReplayMode.Normal )
		{
			if( !bm.m_replayWindow.pause ) return;
		}
		else if( BattleMainManager.Instance.state != BattleMainManager.eState.Main &&
		         BattleMainManager.Instance.state != BattleMainManager.eState.WaitSelectUnit )
		{
			return;
		}

		BattleMainManager.Instance.GetUnitManager().SetAllBattleIconAlpha( BattleMainManager.Instance.GetIconManager(), 0.0f );
		this.alpha = 1.0f;
		foreach( SkillIcon icon in m_UpDownIcon )
		{
			icon.root.GetComponent<TweenColor>().enabled = false;
			icon.sprite.color = Color.white;
		}

		BattleSkillParam.eStatusChangRoughType roughType = BattleSkillParam.eStatusChangRoughType.ParamUp;
		switch( go.name )
		{
		case "UpDownIcon_param_up":
			roughType = BattleSkillParam.eStatusChangRoughType.ParamUp;
			this.m_UpDownIcon[0].root.GetComponent<TweenColor>().Play( true );
			this.m_UpDownIcon[0].root.GetComponent<TweenColor>().Reset();
			break;
		case "UpDownIcon_param_down":
			roughType = BattleSkillParam.eStatusChangRoughType.ParamDown;
			this.m_UpDownIcon[1].root.GetComponent<TweenColor>().Play( true );
			this.m_UpDownIcon[1].root.GetComponent<TweenColor>().Reset();
			break;
		case "UpDownIcon_tole_up":
			roughType = BattleSkillParam.eStatusChangRoughType.ToleranceUp;
			this.m_UpDownIcon[2].root.GetComponent<TweenColor>().Play( true );
			this.m_UpDownIcon[2].root.GetComponent<TweenColor>().Reset();
			break;
		case "UpDownIcon_tole_down":
			roughType = BattleSkillParam.eStatusChangRoughType.ToleranceDown;
			this.m_UpDownIcon[3].root.GetComponent<TweenColor>().Play( true );
			this.m_UpDownIcon[3].root.GetComponent<TweenColor>().Reset();
			break;
		case "UpDownIcon_state":
			roughType = BattleSkillParam.eStatusChangRoughType.AbnormalState;
			this.m_UpDownIcon[4].root.GetComponent<TweenColor>().Play( true );
			this.m_UpDownIcon[4].root.GetComponent<TweenColor>().Reset();
			break;
		}

		// If the window is already open for another category, it is refilled in place. If it is
		// closed, the view scrolls to the unit and the window opens. Any other state, or the same
		// category, does nothing.
		if( BattleMainManager.Instance.m_skillRecordWindow.GetWindowState() == CommonWindowController.eWindowState.eOpen &&
		    BattleMainManager.Instance.m_skillRecordWindow.dispType != roughType )
		{
			BattleMainManager.Instance.m_skillRecordWindow.SetUp( m_unit, roughType );
		}
		else
		{
			if( BattleMainManager.Instance.m_skillRecordWindow.GetWindowState() != CommonWindowController.eWindowState.eClose ) return;

			// West units are centred at 0.75 of the view and all others at 0.25.
			BattleMainManager.Instance.SetBGScrollToCenteringBuilding( m_unit, this.m_unit.corps == BattleUtil.eCorps.West ? 0.75f : 0.25f );

			BattleMainManager.Instance.m_skillRecordWindow.SetUp( m_unit, roughType );
			BattleMainManager.Instance.m_skillRecordWindow.Open();
		}
	}

	/// <summary>
	/// 取扱説明ウィンドウ表示中に行動アイコンをクリックできなくと面倒なので、CollliderのON/OFFで動作しないようにしてる。
	/// OnReleaseで押下処理のイベントを強制的に発火させる
	/// </summary>
	/// <param name="go"></param>
	private void OnReleaseSkillIcon( GameObject go )
	{
		m_bClickEnabled = false;

		if( m_EffHandle != 0 )
		{
			BattleMainManager.Instance.m_animEffectManager.Deactivate( m_EffHandle );
			m_EffHandle = 0;
		}
	}
	
	/// <summary>
	/// スキル記録ウィンドウが開けるため、処理するためにメソッドだけ作成しておく
	/// </summary>
	/// <param name="go"></param>
	private void OnDragSkillIcon( GameObject go )
	{
		return;
	}

	/// <summary>
	/// メッセージ押下時に特技確認画面を開くので削除しておく
	/// </summary>
	/// <param name="go"></param>
	private void OnClickMessage( GameObject go )
	{
		BattleMainManager bm = BattleMainManager.Instance;
		
		RDHTypes.ActData actData = bm.GetTurnAct( m_unit.userID, m_unit.deckID, bm.turnCount );
		if( actData != null )
		{
				Color msgColor = this.m_unit.corps == BattleUtil.eCorps.East ? BattleUtil.LABELCOLOR_UP : BattleUtil.LABELCOLOR_DOWN;
				Vector2 pos = new Vector2( (m_unit.GetGridPos().x + actData.x) / 2.0f,
				                           (m_unit.GetGridPos().y + actData.y) / 2.0f );

				Vector2 targetPos = new Vector2( actData.x, actData.y );
				BattleUnit targetUnit = bm.GetUnitByGridPos( targetPos, -1, false );
	
				switch( actData.act )
				{
				case 0:	// 待機
					bm.PushProc_UnSelectUnit( true );		// アクション可能なユニットをアクション無しにした際の、３ウェイマークの待機行動の矢印表示
					this.ResetMessage();
					break;
				case 1:	// 攻撃
					// An attack with no unit at the target cell does nothing, and the action
					// message stays up.
					if( targetUnit == null )
					{
						break;
					}
					bm.DispAttackRange( targetPos );
					m_unit.SetDirection( targetPos);
					bm.SetCurrentTargetUnit( targetUnit );
					bm.DispUnitStatus( m_unit, false, false );
					bm.DispActWindow( m_unit, (GameServer.eAct)actData.act, null ); 
					bm.DispTargetUnitStatus( targetUnit , false );
					bm.DispBattleAnimeIcon();
					BattleMainManager.PlayTween(bm.m_3wayDLMark.gameObject, false, 155 );

					bm.PushProc_GridFocusing( pos );

					this.ResetMessage();

					break;
				case 2:	// 特技
				{
					// 一旦メッセージを「移動しました！」に戻し直す
					SetMessage(m_pastMessage);
					m_pastMessage = string.Empty;

					BattleSkillParam.Element element		= BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)actData.actParam, m_unit.intelligence);
					m_unit.battleSkillParam				= element;
					bm.GetUnitManager().SetAllBattleIconAlpha( bm.GetIconManager(), 0.0f );
					
					int areaID							= m_unit.skillAreaID;
					// All-range skills shift areaID by the element's target type and keep the
					// unit's facing; other skills turn the unit toward the target cell.
					if( areaID == BattleSkillParam.SkillAllRange_All )
					{
						areaID							+= (int)element.m_TargetType;
					}
					else
					{
						// 回転方向の設定（優先的に座標情報で回転させる）
						m_unit.SetDirection( new Vector2( actData.x, actData.y ) );
					}
	
					bm.DispSkillArea( areaID, targetPos, true, element );

					// Area IDs below 2 are the only ones that set a current target, and only when
					// the skill deals damage through either rate.
					if( areaID < 2 )
					{
						// 単体、全体しかスキル表示が無い
						if( targetUnit != null )
						{
							// ダメージ計算が入ったら抜く
							if( element.m_DamageRate > 0 || element.m_PDamageRate > 0 )
							{
								bm.SetCurrentTargetUnit( targetUnit );
								bm.DispUnitStatus( m_unit, false, true );
								bm.DispTargetUnitStatus( targetUnit , false );
							}
						}
					}
						
					bm.DispActWindow( m_unit, (GameServer.eAct)actData.act, element ); 
					
					// 複数体に作用する場合は、個別ユニットを指定しない。
					if( areaID != BattleSkillParam.SkillAllRange_All )
					{
						bm.PushProc_GridFocusing( pos );
					}


					break;
				}
				}
		}
	}

}
