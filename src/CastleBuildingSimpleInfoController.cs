/*
 * Shows a popup for one castle building with its level and name, and then either its rice and
 * money output with a production countdown or, for money and rice storehouses, a storage gauge.
 * One of the two SetupData overloads fills the labels, picks a display state and places the popup
 * by footprint size. Update then runs each frame: it redraws the countdown when the seconds digit
 * changes or refreshes the gauge, and moves the popup after the transform given to SetTarget. With
 * bFriend true, output uses the lord card's skill factors, no countdown runs and stores show as
 * empty. The other path reads live castle stock and can start the countdown.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Popup over a castle building showing level and name, then either its production with a countdown
/// or, for storehouses, a storage gauge.
/// </summary>
public class CastleBuildingSimpleInfoController : MonoBehaviour
{
	/// <summary>
	/// Decides what Update refreshes each frame: eNormal drives the countdown, and the two store
	/// states drive the gauge.
	/// </summary>
	private enum eDispState {
		eNormal,
		eZeniStore,
		eKomeStore,
		eBuild,
	}
	private eDispState m_DispState;
	public GameObject			m_Object;					/// ウィンドウ全体のオブジェクト
	public UILabel				m_TextLevel;				/// Lvテキストのコンポーネント
	public UILabel				m_TextBuildingName;			/// 名前テキストのコンポーネント
	public GameObject			m_NormalObject;				/// 通常時のオブジェクト
	public UILabel				m_TextMoneyNum;				/// 金生成量テキストのコンポーネント
	public UISprite				m_SpriteSkillMoney;			/// 金生成量スプライトのコンポーネント
	public UILabel				m_TextRiceNum;				/// 米生成量テキストのコンポーネント
	public UISprite				m_SpriteSkillRice;			/// 米生成量スプライトのコンポーネント
	public GameObject			m_TimeObject;				/// 生成時間のオブジェクト
	public UILabel				m_LabelTimeNum;				/// 生成時間テキストのコンポーネント
	public GameObject			m_CautionObject;			/// 生成キャンセルのオブジェクト
	public GameObject			m_StoreObject;				/// 貯蔵時のオブジェクト
	public CommonGageController m_StoreGage;				/// 貯蔵ゲージ
	public UILabel				m_LabelStoreNum;			/// 貯蔵量のラベル
	public UISprite				m_SpriteStoreIcon;			/// 貯蔵アイコンのスプライト
	public UISprite				m_SpriteStoreGageBar;		/// 貯蔵ゲージバーのスプライト
	
	private bool		m_bProduct;							/// 生産しているかどうか
	private bool		m_bFriend;							/// 城主か城主でないかどうか
	private DateTime	m_NextProductTime;					/// 次の生成時間
	private int			m_ProductInterval;					/// 生成時間
	private int			m_ProductMeal;						/// 米の生成数
	private int			m_ProductMoney;						/// 金の生成数
	/// <summary>
	/// Holds the remaining time last shown; Update compares its seconds with a fresh reading to
	/// decide whether to rebuild the label.
	/// </summary>
	private TimeSpan	m_SpanBuf;							/// 時間のバッファ
	private int			m_BuildingLv;						/// 建物LV
	private Transform	m_Target;							/// 対象

	private readonly string SPRITE_NAME_BAR_RYO		= "UI_main_maki_01a";								/// 貯蔵ゲージの金のスプライト名
	private readonly string SPRITE_NAME_ICON_RYO	= "UI_main_ryo_00";									/// 貯蔵アイコンの金のスプライト名
	private readonly string SPRITE_NAME_BAR_KOME	= "UI_main_maki_01b";								/// 貯蔵ゲージの米のスプライト名
	private readonly string SPRITE_NAME_ICON_KOME	= "UI_main_tawara_00";								/// 貯蔵アイコンの米のスプライト名

	/**
	 * 城主の場合のデータセット
	 */
	public void SetupData(BuildingData data, CardData lordData, bool bFriend) {
		// Stored before branching because Update reads it to stop the live gauge refresh in this
		// view.
		m_bFriend = bFriend;

		// With bFriend false the owner overload runs, and lordData is never read.
		if (!bFriend) {
			SetupData(data);
			return;
		}

		BuildingParam.Element buildingParam = BuildingParam.Get(data.GetID());
		m_TextBuildingName.text = buildingParam.m_Name;
		m_BuildingLv 			= buildingParam.m_BuildingLv;
		m_TextLevel.text		= "Lv." + m_BuildingLv;

		switch (buildingParam.m_Class) {
			case BuildingParam.eBuildingClass.eMoneyStore:
				m_DispState = eDispState.eZeniStore;
				m_bProduct = false;
				m_NormalObject.SetActive(false);
				m_StoreObject.SetActive(true);
				m_SpriteStoreGageBar.spriteName = SPRITE_NAME_BAR_RYO;
				m_SpriteStoreIcon.spriteName 	= SPRITE_NAME_ICON_RYO;
				// Passing true shows the gauge at zero of the level's maximum instead of the
				// castle's current stock.
				UpdateStoreGage(true);
				break;
			case BuildingParam.eBuildingClass.eRiceStore:
				m_DispState = eDispState.eKomeStore;
				m_bProduct = false;
				m_NormalObject.SetActive(false);
				m_StoreObject.SetActive(true);
				m_SpriteStoreGageBar.spriteName = SPRITE_NAME_BAR_KOME;
				m_SpriteStoreIcon.spriteName 	= SPRITE_NAME_ICON_KOME;
				UpdateStoreGage(true);
				break;
			default:
				m_DispState = eDispState.eNormal;
				m_NormalObject.SetActive(true);
				m_StoreObject.SetActive(false);

				// 米の生産量を計算
				float fCoefficientForKome = 1.0f;
				// A lord card with level 0 or below leaves the factor at 1.0, so the plain output
				// shows in white with no skill icon.
				if (lordData.lv > 0) {
					fCoefficientForKome = CitySkillParam.CalcKomeCoefficient(data, lordData);
				}

				m_ProductMeal = data.CalcKomeProduct(fCoefficientForKome);
				m_TextRiceNum.text	= m_ProductMeal.ToString();
				
				// Green text and the skill icon appear only when the bonus factor raises output
				// above 1.
				if (fCoefficientForKome > 1.0f) {
					m_TextRiceNum.color = Color.green;
					m_SpriteSkillRice.gameObject.SetActive(true);
				} else {
					m_TextRiceNum.color = Color.white;
					m_SpriteSkillRice.gameObject.SetActive(false);
				}

				// 金の生産量を計算
				float fCoefficientForZeni = 1.0f;
				if (lordData.lv > 0) {
					fCoefficientForZeni = CitySkillParam.CalcZeniCoefficient(data, lordData);
				}

				m_ProductMoney = data.CalcZeniProduct(fCoefficientForZeni);
				m_TextMoneyNum.text = m_ProductMoney.ToString();

				if (fCoefficientForZeni > 1.0f) {
					m_TextMoneyNum.color = Color.green;
					m_SpriteSkillMoney.gameObject.SetActive(true);
				} else {
					m_TextMoneyNum.color = Color.white;
					m_SpriteSkillMoney.gameObject.SetActive(false);
				}

				// The countdown never runs in this view, so both the timer and the caution object
				// stay hidden.
				m_bProduct = false;
				m_TimeObject.SetActive(false);
				m_CautionObject.SetActive(false);
				break;
		}

		// Places the popup by footprint size: 1, 4, 9 or 16 tiles; any other count leaves the last
		// position in place.
		switch (buildingParam.m_GridNum) {
		case 1:
			m_Object.transform.localPosition = OFFSET_1;
			break;
		case 4:
			m_Object.transform.localPosition = OFFSET_2;
			break;
		case 9:
			m_Object.transform.localPosition = OFFSET_3;
			break;
		case 16:
			m_Object.transform.localPosition = OFFSET_4;
			break;
		}
	}

	/**
	 * 配置物の通常時のデータセット
	 */
	public void SetupData(BuildingData data) {
		// Clearing the flag lets Update keep the store gauge in step with live castle stock.
		m_bFriend = false;

		BuildingParam.Element buildingParam = BuildingParam.Get(data.GetID());
		m_TextBuildingName.text	= buildingParam.m_Name;
		m_BuildingLv 			= buildingParam.m_BuildingLv;
		m_TextLevel.text		= "Lv." + m_BuildingLv;

		switch (buildingParam.m_Class) {
			case BuildingParam.eBuildingClass.eMoneyStore:
				m_DispState = eDispState.eZeniStore;
				m_bProduct = false;
				m_NormalObject.SetActive(false);
				m_StoreObject.SetActive(true);
				m_SpriteStoreGageBar.spriteName = SPRITE_NAME_BAR_RYO;
				m_SpriteStoreIcon.spriteName 	= SPRITE_NAME_ICON_RYO;
				UpdateStoreGage(false);
				break;
			case BuildingParam.eBuildingClass.eRiceStore:
				m_DispState = eDispState.eKomeStore;
				m_bProduct = false;
				m_NormalObject.SetActive(false);
				m_StoreObject.SetActive(true);
				m_SpriteStoreGageBar.spriteName = SPRITE_NAME_BAR_KOME;
				m_SpriteStoreIcon.spriteName 	= SPRITE_NAME_ICON_KOME;
				UpdateStoreGage(false);
				break;
			default:
				m_DispState = eDispState.eNormal;
				m_NormalObject.SetActive(true);
				m_StoreObject.SetActive(false);
				
				// 米の生産量を計算
				float fCoefficientForKome = CitySkillParam.CalcKomeCoefficient(data);
				// Here the factor decides only the colour and the icon; the amount comes from
				// CalcKomeProduct called without it.
				m_ProductMeal = data.CalcKomeProduct();
				m_TextRiceNum.text = m_ProductMeal.ToString();

				if (fCoefficientForKome > 1.0f) {
					m_TextRiceNum.color = Color.green;
					m_SpriteSkillRice.gameObject.SetActive(true);
				} else {
					m_TextRiceNum.color = Color.white;
					m_SpriteSkillRice.gameObject.SetActive(false);
				}

				// 金の生産量を計算
				float fCoefficientForZeni = CitySkillParam.CalcZeniCoefficient(data);
				m_ProductMoney = data.CalcZeniProduct();
				m_TextMoneyNum.text = m_ProductMoney.ToString();

				if (fCoefficientForZeni > 1.0f) {
					m_TextMoneyNum.color = Color.green;
					m_SpriteSkillMoney.gameObject.SetActive(true);
				} else {
					m_TextMoneyNum.color = Color.white;
					m_SpriteSkillMoney.gameObject.SetActive(false);
				}
				
				// Only states 2 and 3 with a positive production time run a countdown.
				if (data.state == 2 ||
				    data.state == 3) {
					// For example, state 2 with a production time of 60 starts a countdown, but
					// state 2 with a production time of 0 does not.
					m_bProduct = buildingParam.m_ProductTime > 0;
				} else {
					m_bProduct = false;
				}
				
				if (m_bProduct) {
					m_TimeObject.SetActive(true);
					m_CautionObject.SetActive(false);
					
					// The target time and the interval are kept so that Update can roll the target
					// forward after each production.
					m_NextProductTime = data.NextProductTime;
					m_ProductInterval = buildingParam.m_ProductTime;

					// The first remaining time is taken now so the label is filled before the
					// first Update.
					m_SpanBuf = m_NextProductTime - LocalClock.GetNowTime();
					
					UpdateTime();
				} else {
					m_TimeObject.SetActive(false);
					m_CautionObject.SetActive(false);
				}
				break;
		}

		// Same footprint placement as the other overload.
		switch (buildingParam.m_GridNum) {
		case 1:
			m_Object.transform.localPosition = OFFSET_1;
			break;
		case 4:
			m_Object.transform.localPosition = OFFSET_2;
			break;
		case 9:
			m_Object.transform.localPosition = OFFSET_3;
			break;
		case 16:
			m_Object.transform.localPosition = OFFSET_4;
			break;
		}
	}
	
	/**
	 * 時間の更新
	 */
	private void UpdateTime () {
		// 最大値に達していたら止める
		if (m_ProductMeal > 0 && CastleStorehouse.Instance.IsRicePoolFilled() &&
		    m_ProductMoney > 0 && CastleStorehouse.Instance.IsMoneyPooiFilled()) {
			// Production stops only when the building makes both rice and money and both pools are
			// full. A building that makes only one kind never stops here, because both amounts
			// must be positive.
			if (m_TimeObject.activeSelf) {
				m_TimeObject.SetActive(false);
				m_CautionObject.SetActive(true);
			}
			return;
		}

		// Brings the timer back and hides the caution once either pool has room again.
		if (!m_TimeObject.activeSelf) {
			m_TimeObject.SetActive(true);
			m_CautionObject.SetActive(false);
		}

		StringBuilder sb = new StringBuilder();
		
		// Shows the two largest nonzero units, e.g. 1 day 3 hours, or 5 minutes without seconds
		// when seconds are 0.
		TimeSpan dateNow = m_SpanBuf;
		// With days present, minutes are never shown; for example, 1 day 0 hours 5 minutes reads
		// as just the day part.
		if (dateNow.Days > 0) {		// 日
			sb.Append(dateNow.Days.ToString());
			sb.Append(clsCommonDefine.STRING_DAY);
			if (dateNow.Hours > 0) {
				sb.Append(dateNow.Hours.ToString());
				sb.Append(clsCommonDefine.STRING_HOUR);
			}
		} else if (dateNow.Hours > 0) {		// 時
			sb.Append(dateNow.Hours.ToString());
			sb.Append(clsCommonDefine.STRING_HOUR);
			if (dateNow.Minutes > 0) {
				sb.Append(dateNow.Minutes.ToString());
				sb.Append(clsCommonDefine.STRING_MIN);
			}
		} else if (dateNow.Minutes > 0) {	// 分
			sb.Append(dateNow.Minutes.ToString());
			sb.Append(clsCommonDefine.STRING_MIN);
			if (dateNow.Seconds > 0) {
				sb.Append(dateNow.Seconds.ToString());
				sb.Append(clsCommonDefine.STRING_SEC);
			}
		} else {							// 秒
			// Under one minute only seconds appear, including 0 at the exact moment of production.
			sb.Append(dateNow.Seconds.ToString());
			sb.Append(clsCommonDefine.STRING_SEC);
		}
			
		m_LabelTimeNum.text = sb.ToString();
	}
	
	/// <summary>
	/// Runs each frame after SetupData has picked m_DispState; before that, the default eNormal
	/// with m_bProduct false does nothing but follow the target.
	/// </summary>
	protected void Update () {
		switch (m_DispState) {
			case eDispState.eNormal:
				if (!m_bProduct) {	// 生産していない時は何もしない
					break;
				}
				
				// 更新時刻を過ぎていたら、更新時刻を次回の時刻として、時間を計る
				TimeSpan date = m_NextProductTime - LocalClock.GetNowTime();
				// The label is rebuilt only when the seconds digit changes, not every frame.
				if (date.Seconds != m_SpanBuf.Seconds) {
					// Once the time has passed, the target moves forward by one interval and the
					// countdown goes on from there.
					if (date.TotalSeconds < 0) {
						// For example, with an interval of 3600 and a target passed one second
						// ago, the target moves an hour ahead and the label shows about 59 minutes
						// 59 seconds.
						m_NextProductTime = m_NextProductTime.AddSeconds(m_ProductInterval);
						m_SpanBuf = m_NextProductTime - LocalClock.GetNowTime();
					} else {
						m_SpanBuf = date;
					}
					
					UpdateTime();
				}
				break;
			case eDispState.eZeniStore:
			case eDispState.eKomeStore:
				// The friend view keeps the zero reading set up by UpdateStoreGage(true) instead
				// of showing live stock.
				if (!m_bFriend) {
					UpdateStoreGage();
				}
				break;
		}

		// Follows the target in x and y only; the popup's own z is kept.
		if (m_Target != null) {
			// Only x and y are copied from the target, so the popup keeps its own depth.
			Vector3 vec = transform.position;
			vec.x = m_Target.position.x;
			vec.y = m_Target.position.y;
			transform.position = vec;
		}
	}
	
	/**
	 * 貯蔵ゲージの更新
	 */
	private void UpdateStoreGage() {
		// Reads the stock of the selected castle; the storehouse level in m_BuildingLv picks the
		// capacity row.
		CastleDataManager castleManager = UserDataManager.Instance.GetSelectedCastleDataManager();
		int nowStore = 0;
		// maxStore starts at 1 so the gauge fraction never divides by zero when the state is
		// neither store type.
		int maxStore = 1;
		switch (m_DispState) {
			case eDispState.eKomeStore:
				nowStore = (int)castleManager.kome;
				maxStore = StoreParam.Get(m_BuildingLv, BuildingParam.eBuildingClass.eRiceStore).m_StoreMax;
				break;
			case eDispState.eZeniStore:
				nowStore = (int)castleManager.zeni;
				maxStore = StoreParam.Get(m_BuildingLv, BuildingParam.eBuildingClass.eMoneyStore).m_StoreMax;
				break;
		}
		// For example, 1500 stored with a maximum of 2000 fills the gauge to 0.75 and shows
		// "1500/2000".
		m_StoreGage.AdjustSize((float)nowStore / (float)maxStore);
		m_LabelStoreNum.text = nowStore.ToString() + "/" + maxStore.ToString();
		
	}
	
	/// <summary>
	/// With false this falls through to the live reading; with true the gauge is drawn empty
	/// against the level's capacity.
	/// </summary>
	private void UpdateStoreGage(bool bfriend) {
		if (!bfriend) {
			UpdateStoreGage();
			return;
		}

		// The current amount stays 0 in every branch, so only the maximum depends on the store
		// type.
		int nowStore = 0;
		int maxStore = 1;
		
		switch (m_DispState) {
		case eDispState.eKomeStore:
			nowStore = 0;
			maxStore = StoreParam.Get(m_BuildingLv, BuildingParam.eBuildingClass.eRiceStore).m_StoreMax;
			break;
		case eDispState.eZeniStore:
			nowStore = 0;
			maxStore = StoreParam.Get(m_BuildingLv, BuildingParam.eBuildingClass.eMoneyStore).m_StoreMax;
			break;
		}
		m_StoreGage.AdjustSize((float)nowStore / (float)maxStore);
		m_LabelStoreNum.text = nowStore.ToString() + "/" + maxStore.ToString();
	}
	
	/**
	 * 追従する対象の設定
	 */
	public void SetTarget(Transform target) {
		// A null target stops the popup from following in Update.
		m_Target = target;
	}

	// 座標調整
	private readonly Vector3 OFFSET_1 = new Vector3(80f, 120f, 0f);	//  小さな配置物（1マス）のオフセット
	/// <summary>
	/// Larger footprints push the popup higher and closer in x; for example, a 16-tile building
	/// sits at (10, 300).
	/// </summary>
	private readonly Vector3 OFFSET_2 = new Vector3(50f, 180f, 0f);	//  中くらいの配置物（4マス）のオフセット
	private readonly Vector3 OFFSET_3 = new Vector3(25f, 240f, 0f);	//  大きな配置物（9マス）のオフセット
	private readonly Vector3 OFFSET_4 = new Vector3(10f, 300f, 0f);	//  すごく大きな配置物（16マス）のオフセット
}
