/*
 * Runs the speciality collection window, tying together the list, the main map and the scale map,
 * and reports user choices through an answer that GetAnswer returns once and then clears.
 * Selecting a speciality starts a timed sequence that advances only when UpdateMain is called,
 * using Time.deltaTime. SetBlink starts a 0.25 s blink, after which the scale map fades in. Its
 * collider and the buttons are enabled after a further 1.25 s, and a pick on the scale map then
 * raises eJumpMap. Sort changes go through UpdateSortData, which refilters the list, resets
 * selection and scroll, and rewrites the count label.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialityCollectWindow : CommonWindowController
{
	public enum eAnswer
	{
		eNone,
		eDecide,		// 決定ボタン
		eClose,			// 閉じるボタン

		eJumpMap,		// スケールマップで選択したか
		eDetail,		// ロングタッチで詳細表示へ行くか

	}

	/// <summary>
	/// Pending answer; clicks set it, and GetAnswer returns it once and resets it to eNone.
	/// </summary>
	protected eAnswer m_Answor;

	enum State
	{
		eMain,

		eBlinkAnim,
		eWaitMapScale,
		eMapScale,		//スケールマップを出している間
	}
	
	/// <summary>
	/// Starts as eMain, the enum's default, and moves through the blink, wait and scale states only
	/// inside UpdateMain; OnClickMapReturn puts it back to eMain.
	/// </summary>
	private State m_eState;

	private const float BLINK_TIME = 0.25f;		//点滅時間
	private const float SCALE_TIME = 1.25f;		//点滅が消えてからタイマーを何秒待つか
	private float m_fBlinkTimer = 0.0f;
	private float m_fScaleTimer = 0.0f;

	public SpecialitySortSelectWindow m_SortSelectWindow;		//ソートウィンドウ
	public SpecialityCollectListController m_List;
	public SpecialityMap m_SpecialityMap;
	public UILabel m_LabelSortType;
	public UILabel m_LabelCollectNum;
	public UILabel m_LabelSpecialityName;
	public UILabel m_LabelReturn;
	public UILabel m_LabelInfo;
	public SpecialityScaleMap m_ScaleMap;
	public UIScrollBar m_MapScrollH;
	public UIScrollBar m_MapScrollV;

	public GameObject m_Return;

	public UIButton m_ReturnBtn;
	public UIButton m_InfoBtn;

	protected TweenAlpha m_fadeIn;
	protected TweenAlpha m_fadeOut;
	protected SpecialitySortSelectWindow.SortData m_SortData = new SpecialitySortSelectWindow.SortData();
	/// <summary>
	/// Two local positions for the return button, chosen by whether the info button is shown.
	/// </summary>
	private readonly Vector3 ENABLE_GOOGLE_MAPS_POS = new Vector3(180, -200, -80);
	private readonly Vector3 DISABLE_GOOGLE_MAPS_POS = new Vector3(270, -200, -80);


	public void Setup(SpecialitySortSelectWindow sortSelectWindow, UILabel label)
	{
		m_SortSelectWindow = sortSelectWindow;
		m_LabelSortType = label;

		m_LabelSortType.text = GameMessage.Get(GameMessage.eID.Speciality_Sort_All);
		m_LabelReturn.text = GameMessage.Get(GameMessage.eID.Speciality_Map_Return_Btn);
		m_LabelInfo.text = GameMessage.Get(GameMessage.eID.Speciality_Map_Info_Btn);

		// Default sort is all districts; UpdateSortData refilters only when the sort window's data
		// differs from this.
		m_SortData.m_eSortType = SpecialitySortSelectWindow.SortType.eDistrict;
		m_SortData.m_eSelectedPref = AreaParam.ePref.eInvalid;
		m_SortData.m_SelectedDistrict = AreaParam.eDistrict.e_Invalid;

		EnableButton(false);

		// The fade-in and fade-out tweens are told apart by tweenGroup; both must exist on this
		// object for BeforeOpen and BeforeClose to play them.
		TweenAlpha[] taAry = gameObject.GetComponents<TweenAlpha>();
		for (int i=0; i<taAry.Length; i++)
		{
			if      (taAry[i].tweenGroup == 91)		m_fadeIn  = taAry[i];
			else if (taAry[i].tweenGroup == 92)		m_fadeOut = taAry[i];
		}

        // The info button appears only when GlobalData's map flag is on, and the return button
        // moves to the matching stored position.
        if (GlobalData.GetInstance().IsGoogleMapOpen())
        {
            m_Return.transform.localPosition = ENABLE_GOOGLE_MAPS_POS;
            m_InfoBtn.gameObject.SetActive(true);
        }
        else
        {
            m_Return.transform.localPosition = DISABLE_GOOGLE_MAPS_POS;
            m_InfoBtn.gameObject.SetActive(false);
        }
        
	}


	/// <summary>情報ボタン:戻るボタン:有効化・無効化</summary>
	public void EnableButton(bool bEnabled, bool bFinish = false)
	{
		if (bEnabled) {
			m_ReturnBtn.defaultColor = Color.white;
			m_InfoBtn.defaultColor = Color.white;
		} else {
			m_ReturnBtn.defaultColor = Color.gray;
			m_InfoBtn.defaultColor = Color.gray;
		}

		m_ReturnBtn.isEnabled = bEnabled;
		m_InfoBtn.isEnabled = bEnabled;

		TweenColor returnColor = m_ReturnBtn.GetComponent<TweenColor>();
		TweenColor infoColor = m_InfoBtn.GetComponent<TweenColor>();
		// Disabling with bFinish shortens the colour tween to 0.01 s so the buttons switch at
		// once; every other call uses 0.15 s.
		if (!bEnabled && bFinish) {
			returnColor.duration = 0.01f;
			infoColor.duration = 0.01f;
		} else {
			returnColor.duration = 0.15f;
			infoColor.duration = 0.15f;
		}
	}

	public void SetMapAtlas(UIAtlas atlas)
	{
		m_SpecialityMap.SetMapAtlas(atlas);
		m_ScaleMap.SetMapAtlas(atlas);
	}

	public void SetFriendSpecialityIDList(List<int> idList) {
		m_List.SetFriendSpecialityIDList(idList);
	}

	public void SetupList(bool bFriend)
	{
		m_List.SetUp(bFriend);
	}

	public void SetAtlasArray(UIAtlas[] atlas)
	{
		m_List.SetAtlasArray(atlas);
	}
	
	public eAnswer GetAnswer()
	{
		eAnswer eAns = m_Answor;
		m_Answor = eAnswer.eNone;
		return eAns;
	}
	
	protected override void BeforeOpen()
	{
		m_fadeIn.Play(true);
		m_fadeIn.Reset();
		m_Answor = eAnswer.eNone;
	}

	protected override void BeforeClose()
	{
		m_fadeOut.Play(true);
		m_fadeOut.Reset();
		m_Answor = eAnswer.eNone;

		// Resets the list's scroll loop as the window closes.
		m_List.resetLoop();
	}

	protected override void JustClose()
	{
	}

	/// <summary>
	/// Both timers restart, so each new selection gets the full blink and wait times.
	/// </summary>
	public void SetBlink()
	{
		m_fBlinkTimer = 0.0f;
		m_fScaleTimer = 0.0f;
		m_eState = State.eBlinkAnim;
	}

	public void SetScaleScroll()
	{
		m_ScaleMap.SetScroll(m_SpecialityMap.GetSelectPrefID());
	}

	private void OnClickButton(GameObject go)
	{
		// Buttons are told apart by GameObject name; any other name leaves the answer unchanged.
		switch (go.name) {
			case "ButtonClose":
				m_Answor = eAnswer.eClose;
				break;

			case "ButtonDecide":
				m_Answor = eAnswer.eDecide;
				break;
		}
	}

	private void OnClickSortButton()
	{
		m_SortSelectWindow.Open();
	}

	/// <summary> マップ上特産を押された時の処理 </summary>
	private void OnClickMapButton()
	{
		// 拡大マップ表示待機中はボタンクリックを無効化
		if (m_eState == State.eWaitMapScale) {
			return;
		}

		setJumpMap();
	}

	public virtual void OpenURL()
	{
		// Does nothing when no speciality is selected.
		SpecialityParam.eID id = m_List.GetSelectID();
		if (id != SpecialityParam.eID.eInvalid) {
			SpecialityParam.Element element = SpecialityParam.Get(id);
			Application.OpenURL(element.m_MapURL);
		}
	}

	private void OnClickMapReturn()
	{
		// Return is blocked only while waiting for the scale map; it still works during the blink
		// and scale states.
		if (m_eState == State.eWaitMapScale) {
			return;
		}

		returnMapFunc();

		EnableButton(false);

		m_eState = State.eMain;
	}

	public void SetScroll(Vector2 scroll)
	{
		m_ScaleMap.SetScroll(scroll);
	}

	/// <summary>
	/// Reapplies the current sort through UpdateSortData, then resets the main map.
	/// </summary>
	public void Reset()
	{
		UpdateSortData(m_SortData);
		m_SpecialityMap.Reset();
	}

	public void SetPrefArea(List<AreaParam.ePref> prefList, List<AreaParam.eID> areaList)
	{
        m_ScaleMap.SetPoint(areaList);
		m_SpecialityMap.SetPref(prefList);
		m_ScaleMap.SetPref(prefList);
	}

	public void SetPrefName(SpecialityParam.eID specialityID)
	{
		// An unowned speciality shows the unknown-name message. An owned one whose element is
		// missing leaves the label unchanged.
		if(specialityID != SpecialityParam.eID.eInvalid) {
			if (m_List.IsHaveSpeciality(specialityID)) {
				SpecialityParam.Element element = SpecialityParam.Get(specialityID);
				if (element != null) {
					m_LabelSpecialityName.text = element.m_Name;
				}
			} else {
				m_LabelSpecialityName.text = GameMessage.Get(GameMessage.eID.Speciality_Unknown_Name);
			}
		}else {
			m_LabelSpecialityName.text = GameMessage.Get(GameMessage.eID.Speciality_NoSelect_Name);
		}
	}

	/// <summary>
	/// Refilters the list only when the sort window reports data that differs from m_SortData. It
	/// then copies the window's data and relabels by sort type.
	/// </summary>
	public virtual void UpdateSortData(SpecialitySortSelectWindow.SortData sortData)
	{
		if (m_SortSelectWindow.IsDiffSortData(m_SortData)) {
			m_SortData = m_SortSelectWindow.GetSortData();
			switch (m_SortData.m_eSortType) {
				case SpecialitySortSelectWindow.SortType.eMine: {
					m_LabelSortType.text = GameMessage.Get(GameMessage.eID.Speciality_Sort_Mine);
					m_List.AbstractMine();
				}
					break;
				case SpecialitySortSelectWindow.SortType.eFriend: {
					m_LabelSortType.text = GameMessage.Get(GameMessage.eID.Speciality_Sort_Friend);
					m_List.AbstractFriend();
				}
					break;
				case SpecialitySortSelectWindow.SortType.ePref: {
					// Prefecture and district names come from AreaUtil tables indexed by enum
					// value.
					m_LabelSortType.text = AreaUtil.PREF_NAME[(int)m_SortData.m_eSelectedPref];
					m_List.AbstractPref(m_SortData.m_eSelectedPref);
				}
					break;
				case SpecialitySortSelectWindow.SortType.eDistrict: {
					if (m_SortData.m_SelectedDistrict == AreaParam.eDistrict.e_Invalid) {
						m_LabelSortType.text = GameMessage.Get(GameMessage.eID.Speciality_Sort_All);
					} else {
						m_LabelSortType.text = AreaUtil.DISTRICT_NAME[(int)m_SortData.m_SelectedDistrict];
					}
					m_List.Abstract(m_SortData.m_SelectedDistrict);
				}
					break;
			}

			m_SpecialityMap.Reset();
			FadeInMap();
		}

		// Runs on every call: the selection is cleared, the loop is reset and then resized to the
		// new count, and the cells are repainted.
		m_List.ResetSelect();
		m_List.ResetScrooll();
		m_List.UpdateScroll();
		m_List.UpdateDisp();

		EnableButton(false);

		// For example, 4 owned among 12 shown gives "4/12".
		m_LabelCollectNum.text = m_List.GetHaveNum().ToString() + "/" + m_List.GetDispListNum().ToString();
		SetPrefName(SpecialityParam.eID.eInvalid);
	}

	/// <summary>
	/// Puts both maps back to their initial state with the scale map not clickable.
	/// </summary>
	public void InitFade()
	{
		m_SpecialityMap.ScaleReset();
		m_SpecialityMap.Init();
		m_ScaleMap.Init();
		m_ScaleMap.DisableCollider();

	}
	/// <summary>
	/// Shows the main map and hides the scale map and its points, with the scale map's collider
	/// off.
	/// </summary>
	public void FadeInMap()
	{
		m_SpecialityMap.ScaleReset();
		m_SpecialityMap.FadeIn();
		m_ScaleMap.DisableCollider();
		m_ScaleMap.FadeOut();
		m_ScaleMap.SetActivePoint(false, null);
	}

	public void ResetScale()
	{
		m_SpecialityMap.ScaleReset();
	}

	public void FadeInScale(PrefParam.eID prefID)
	{
		m_SpecialityMap.FadeOut();
		m_ScaleMap.FadeIn(prefID);
	}

	public SpecialityParam.eID GetSpecialityID()
	{
		return m_List.GetSelectID();
	}

	/// <summary>
	/// Clears the scale map's pick before raising eJumpMap.
	/// </summary>
	private void setJumpMap()
	{
		m_ScaleMap.ResetSelect();
		m_Answor = eAnswer.eJumpMap;
	}

	/// <summary>
	/// Sends the current selection to the list again so the area highlights are rebuilt, then
	/// returns to the main map.
	/// </summary>
	protected virtual void returnMapFunc()
	{
		m_List.SetSelectDisp(m_List.GetSelectID());	//見た目のアレが切り替わるの的なアレ
		FadeInMap();
	}


	public bool IsWaitMapScale()
	{
		return m_eState == State.eWaitMapScale;
	}

	public bool IsBlinkAnim()
	{
		return m_eState == State.eBlinkAnim;
	}

	public SpecialitySortSelectWindow.SortData GetSortData()
	{
		return m_SortData;
	}

	public void OpenDetail()
	{
		m_Answor = eAnswer.eDetail;
	}

	public bool IsHave()
	{
		return m_List.IsHave();
	}

	public void UpdateMain()
	{
		switch (m_eState) {
			case State.eMain:
				break;

			// After BLINK_TIME the blink ends, the selected speciality's prefectures are marked on
			// the scale map, and the scale map fades in over the main map.
			case State.eBlinkAnim:
				m_fBlinkTimer += Time.deltaTime;
				if (m_fBlinkTimer >= BLINK_TIME) {
					m_SpecialityMap.EndBlink();
					dispScaleMap();
					FadeInScale(m_SpecialityMap.GetSelectPrefID());
					m_eState = State.eWaitMapScale;
				}
				break;

			case State.eWaitMapScale:
				m_fScaleTimer += Time.deltaTime;
				// After SCALE_TIME the scale map becomes clickable and the buttons are enabled.
				if (m_fScaleTimer >= SCALE_TIME) {
					m_ScaleMap.EnableCollider();
					EnableButton(true);
					m_eState = State.eMapScale;
				}
				break;

			case State.eMapScale:
				// The jump answer is raised on each call while the scale map reports a selection.
				if (m_ScaleMap.IsSelected()) {
					setJumpMap();
				}
				break;
		}
	}

	/// <summary>
	/// Marks the prefectures holding the selected speciality on the scale map; the area list is
	/// filled, but only the prefectures are passed on.
	/// </summary>
	protected virtual void dispScaleMap()
	{
		//選ばれた特産の情報をエリアマップに表示
		if(m_List != null) {
			List<AreaParam.ePref> prefList = new List<AreaParam.ePref>();
			List<AreaParam.eID> areaList = new List<AreaParam.eID>();

			m_List.getPrefAreaList(m_List.GetSelectID(), ref prefList, ref areaList);

			m_ScaleMap.SetActivePoint(true, prefList);
		}
	}

}
