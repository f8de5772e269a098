/*
 * Drives the battle screen's row of player-unit buttons, one per party unit sorted by deckID,
 * showing each unit's number sprite, frame, special-unit icon and turns left until its first skill
 * is ready. Init builds the row from BattleMainManager's player units, and UpdateButton,
 * UpdateAllButton and OnTweenEnd later restyle buttons as units act, die or the turn owner
 * changes. Clicks are turned into selection or move-confirm requests pushed to BattleMainManager.
 * When there are more units than fit on screen, arrow calls scroll the row with a position tween
 * while Update keeps the panel's clip range in step. Buttons are matched to units by userID and
 * deckID.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePlayerSettingController : MonoBehaviour
{
	readonly string[] FRAME_NAME = { "UI_battle_but_001", "UI_battle_but_002" };

	const	int		PLAYER_MAX			=  11;	//プレイヤー最大数

	const	int		DISP_NUM			=   6;	//画面内表示キャラ数
	const	float	BUTTON_SIZE			=  96f;	//ボタンサイズ

	const	int		SKILL_TURN_UNDISP	=  -1;	//スキルターン非表示
	const	int		SKILL_TURN_SEALED	=  -2;	//スキル封印中

	[System.SerializableAttribute]
	public class PlayerUnitButton
	{
		/// <summary>
		/// One on-screen unit button; partyData holds the unit it shows, written only through the
		/// unit setter.
		/// </summary>
		public UIButton		m_button;
		public UISprite		m_base;
		public UISprite[]	m_number;
		public UILabel		m_skillTurn;
		public UILabel		m_skillTurnNum;
		public UISprite 	m_light;
		public UISprite 	m_SPIcon;
		private BattleUnit partyData;
		/// <summary>
		/// Must be assigned before SetSkillTurnStr is called with SKILL_TURN_SEALED, since that
		/// branch reads partyData.corps to choose the text color.
		/// </summary>
		public BattleUnit unit {
		    set {
		        partyData = value;
		    }
		}
		
		// --------------------------------------
		// カラー設定
		// --------------------------------------
		public void setNumberColor(Color color)
		{
			// The second digit sprite is optional, so single-sprite buttons only recolor the
			// first.
			m_number[0].color = color;
			if(m_number.Length > 1)
				m_number[1].color = color;
		}

		// --------------------------
		// 使用可能スキルターン表示
		// --------------------------
		public void SetSkillTurnStr(int turn, float alpha = 0)
		{
			if(turn == SKILL_TURN_UNDISP)
			{
				m_skillTurnNum.gameObject.SetActive(false);
				m_skillTurn.text = "----";
				m_skillTurn.transform.localScale = new Vector3(12f, 12f, 0f);
				m_skillTurn.transform.localPosition = new Vector3(0f, -19f, -1f);
				m_skillTurn.color = new Color(1f, 1f, 1f, alpha);
				m_skillTurn.effectStyle = UILabel.Effect.None;
			}
			else if(turn == SKILL_TURN_SEALED)
			{
				m_skillTurnNum.gameObject.SetActive(false);
				m_skillTurn.text = "スキル封印";
				m_skillTurn.transform.localScale = new Vector3(10f, 12f, 0f);
				m_skillTurn.transform.localPosition = new Vector3(0f, -19f, -1f);

				if(partyData.corps == BattleUtil.eCorps.East)
					m_skillTurn.color = new Color(1f, 0.6039216f, 0.6039216f);
				else
					m_skillTurn.color = new Color(0.6039216f, 0.6039216f, 0.6039216f);

				m_skillTurn.effectStyle = UILabel.Effect.Outline;
			}
			else if(turn == 0)
			{
				m_skillTurnNum.gameObject.SetActive(false);
				m_skillTurn.text = "発動可能";
				m_skillTurn.transform.localScale = new Vector3(12f, 12f, 0f);
				m_skillTurn.transform.localPosition = new Vector3(0f, -19f, -1f);
				m_skillTurn.color = Color.yellow;
				// These tweens are the only ones started here; SetSkillTurnLabel resets and
				// disables them before each call, so they run only while the skill is ready.
				m_skillTurn.GetComponent<TweenScale>().enabled = true;
				m_skillTurn.GetComponent<TweenColor>().enabled = true;
				m_skillTurn.effectStyle = UILabel.Effect.None;
			}
			else
			{
				m_skillTurnNum.gameObject.SetActive(true);
				m_skillTurnNum.text = turn.ToString();
				m_skillTurn.text = "ターン";
				// A two-digit count such as 12 narrows the "ターン" text to scale 10 and moves it to
				// x=9, while 3 keeps scale 12 at x=6, so the label clears the wider number.
				if(turn >= 10) {
					m_skillTurn.transform.localScale = new Vector3(10f, 12f, 0f);
					m_skillTurn.transform.localPosition = new Vector3(9f, -19f, -1f);
				} else {
					m_skillTurn.transform.localScale = new Vector3(12f, 12f, 0f);
					m_skillTurn.transform.localPosition = new Vector3(6f, -19f, -1f);
				}
				m_skillTurn.color = Color.black;
				m_skillTurn.effectStyle = UILabel.Effect.Outline;
			}
		}
	}
	
	public PlayerUnitButton[]	m_PlayerUnitButton;
	public UIDraggablePanel		m_Panel;
	public UIGrid				m_grid;
	public TweenPosition		m_tween;
	public TweenPosition		m_MoveTween;
	public GameObject[]			m_Arrows;
	public UISprite				m_SpriteBG;

	/// <summary>
	/// Atlas for the number sprites; stays null until SetNumberAtlasArray is called, and Init skips
	/// all number setup while it is null.
	/// </summary>
	UIAtlas		m_NumberAtlas;
	int			m_playerUnitNum;
	bool		m_bAllUpdate;
	bool		m_bAllUpdateEndAction;

	BattleUnit[] m_PlayerUnits;

	/// <summary>
	/// True while the row is shown; OnTweenEnd sets it from the slide direction, and
	/// UpdateAllButton defers its work while it is false.
	/// </summary>
	public bool disp {
	    get;
	    set;
	}


	void Start()
	{
		m_NumberAtlas	= null;
		// The panel stays hidden until Init activates it.
		gameObject.SetActive(false);
		disp			= false;
		m_bAllUpdate	= false;
	}

	// ------------------------------------
	// 初期化
	// ------------------------------------
	public void Init()
	{
		// Copies the units into a list sorted by ascending deckID, so button i and
		// m_PlayerUnits[i] always refer to the same unit for every later index-based lookup.
		BattleUnit[] playerUnit = BattleMainManager.Instance.GetPlayerUnit();
		m_playerUnitNum = playerUnit != null ? playerUnit.Length : 0;

		List<BattleUnit> units = new List<BattleUnit>();
		if (playerUnit != null) {
		    foreach (BattleUnit unit in playerUnit) {
		        units.Add(unit);
		    }
		    units.Sort((BattleUnit a, BattleUnit b) => {
		        return a.deckID - b.deckID;
		    });
		    m_PlayerUnits = units.ToArray();
		    playerUnit = m_PlayerUnits;
		}

		for(int i=0; i<m_playerUnitNum; ++i)
		{
			m_PlayerUnitButton[i].m_button.gameObject.SetActive(true);
			m_PlayerUnitButton[i].m_light.gameObject.SetActive(false);
			m_PlayerUnitButton[i].m_base.color = Color.white;
			if(BattleMainManager.Instance.isMyTurn)
				m_PlayerUnitButton[i].m_base.spriteName = "UI_battle_but_003";
			else
				m_PlayerUnitButton[i].m_base.spriteName = FRAME_NAME[(int)playerUnit[0].corps];

			// 番号
			if(m_NumberAtlas != null)
			{
				m_PlayerUnitButton[i].m_number[0].atlas = m_NumberAtlas;
				if(m_PlayerUnitButton[i].m_number.Length > 1)
					m_PlayerUnitButton[i].m_number[1].atlas = m_NumberAtlas;

				// Worked numbers: East unit at index 3 gives numberID 3 and sprite suffix "03"; a
				// West unit at index 3 gives 3+11=14; an allied unit gives 10, or 21 if West.
				int numberID = i;
				if(playerUnit[i].isAllied)
					numberID = PLAYER_MAX - 1;//PLAYER_MAXにしてしまうと、ウェストキャラの次の番号が11になってしまうための対応
				if(playerUnit[i].corps == BattleUtil.eCorps.West)
					numberID += PLAYER_MAX;

				// Indexes 9 and 10 use the two-sprite layout for a non-allied unit, moving and
				// narrowing the first digit and turning on the second; an allied unit there uses a
				// single wide sprite instead.
				if(i >= PLAYER_MAX - 2)
				{
					if(!playerUnit[i].isAllied)
					{
						string number00 = ((numberID >= PLAYER_MAX) ? "11" : "00");
						string number09 = ((numberID >= PLAYER_MAX) ? "20" : "09");
						m_PlayerUnitButton[i].m_number[0].transform.localPosition = new Vector3(-8f, 10f, -2f);
						m_PlayerUnitButton[i].m_number[0].transform.localScale    = new Vector3(24f, 32f, 1f);
						m_PlayerUnitButton[i].m_number[1].gameObject.SetActive(true);
						m_PlayerUnitButton[i].m_number[0].spriteName = "UI_battle_number_0000" + number00;
						m_PlayerUnitButton[i].m_number[1].spriteName = "UI_battle_number_0000" + number09;
					}
					else // アリード10
					{
						if(m_PlayerUnitButton[i].m_number.Length > 1)
						{
							m_PlayerUnitButton[i].m_number[0].transform.localPosition = new Vector3(0, 10f, -2f);
							m_PlayerUnitButton[i].m_number[0].transform.localScale    = new Vector3(32f, 32f, 1f);
							m_PlayerUnitButton[i].m_number[1].gameObject.SetActive(false);
						}
						m_PlayerUnitButton[i].m_number[0].spriteName = "UI_battle_number_0000" + (numberID).ToString("D2");
					}
				}
				else
					m_PlayerUnitButton[i].m_number[0].spriteName = "UI_battle_number_0000" + (numberID).ToString("D2");
				
				m_PlayerUnitButton[i].setNumberColor(Color.white);
			}
			
			foreach(UILabel label in m_PlayerUnitButton[i].m_button.GetComponentsInChildren<UILabel>())
				label.alpha = 1f;

			foreach(UISprite sprite in m_PlayerUnitButton[i].m_button.GetComponentsInChildren<UISprite>())
				sprite.alpha = 1f;

			m_PlayerUnitButton[i].m_button.collider.enabled		= true;
			// The unit is assigned before SetSkillTurnLabel so a sealed-skill label can read its
			// corps.
			m_PlayerUnitButton[i].unit							= playerUnit[i];
			SetSkillTurnLabel(playerUnit[i], i);
			m_PlayerUnitButton[i].m_SPIcon.gameObject.SetActive(playerUnit[i].spUnit);
		}
		// Buttons past the party size up to PLAYER_MAX are hidden; m_PlayerUnitButton must hold at
		// least PLAYER_MAX entries.
		for(int i=m_playerUnitNum; i<PLAYER_MAX; ++i)
			m_PlayerUnitButton[i].m_button.gameObject.SetActive(false);

		// ユニットの待機終了の表示設定
		for(int i=0; i<m_playerUnitNum; ++i)
			UpdateButton(m_PlayerUnits[i], m_PlayerUnits[i].enteredMove | m_PlayerUnits[i].enteredAction);
		
		bool bArrow = false;
		// Scrolling, arrows and background are enabled only when the party exceeds the six visible
		// slots.
		if(m_playerUnitNum > DISP_NUM)
			bArrow = true;

		for(int i=0; i<2; ++i)
		{
			//矢印の表示切替
			m_Arrows[i].SetActive(bArrow);
		}
		m_SpriteBG.gameObject.SetActive(bArrow);

		//ドラッグの許可を出すかどうか
		m_Panel.enabled = bArrow;

		if(bArrow)
		{
			m_Panel.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
			// The grid is shifted left by half the row width so the first button sits left of
			// center: with six slots it moves -48*5 = -240; with four units and no scrolling,
			// -48*3 = -144.
			m_grid.transform.localPosition = new Vector3(-BUTTON_SIZE / 2 * (DISP_NUM - 1), 0f, 0f);
		}
		else
		{
			m_Panel.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.None;
			m_grid.transform.localPosition = new Vector3(-BUTTON_SIZE / 2 * (m_playerUnitNum - 1), 0f, 0f);
		}

		gameObject.SetActive(true);
		
		m_grid.Reposition();
	}

	// アトラステクスチャの配列
	public void SetNumberAtlasArray(UIAtlas[] atlas)
	{
		// Only the first atlas in the array is used.
		m_NumberAtlas = atlas[0];
	}

	// ------------------------------------
	//プレイヤーユニットボタン
	// ------------------------------------
	void OnClickPlayerUnitButton(GameObject go)
	{
		//動いている間は押させない
		if(m_tween.enabled)		return;

		if(BattleMainManager.Instance.isEndProc == false)		return;

		if(BattleMainManager.Instance.isFinished)				return;

		if(BattleMainManager.Instance.state == BattleMainManager.eState.WaitSelectUnit)		return;

		int playerUnitButtonNum = 0;

		// Maps the clicked GameObject's name to the button index, which equals the index into the
		// deckID-sorted m_PlayerUnits.
		switch(go.name)
		{
		case "PU01Button":	playerUnitButtonNum = 0;	break;
		case "PU02Button":	playerUnitButtonNum = 1;	break;
		case "PU03Button":	playerUnitButtonNum = 2;	break;
		case "PU04Button":	playerUnitButtonNum = 3;	break;
		case "PU05Button":	playerUnitButtonNum = 4;	break;
		case "PU06Button":	playerUnitButtonNum = 5;	break;
		case "PU07Button":	playerUnitButtonNum = 6;	break;
		case "PU08Button":	playerUnitButtonNum = 7;	break;
		case "PU09Button":	playerUnitButtonNum = 8;	break;
		case "PU10Button":	playerUnitButtonNum = 9;	break;
		case "PU11Button":	playerUnitButtonNum = 10;	break;
		}

		// 死んでいたら拒否
		if(m_PlayerUnits[playerUnitButtonNum].isDead)
			return;


		//ボタンのライトを消す
		for(int i=0; i<m_playerUnitNum; ++i)
			m_PlayerUnitButton[i].m_light.gameObject.SetActive(false);

		//ライトを付ける
		m_PlayerUnitButton[playerUnitButtonNum].m_light.gameObject.SetActive(true);
		
		// 仮移動中ならクリックされたユニットによって、キャンセル・新規選択
		BattleUnit	battleUnit = BattleMainManager.Instance.GetCurrentUnit();
		// With a unit already current: clicking that same unit, if it has neither moved nor acted
		// and a tentative move is pending, stores its current grid cell as its before-position and
		// pushes the after-move step; clicking another unit, unless the current one is mid-move,
		// unselects it and selects the clicked one.
		if(battleUnit != null)
		{
			if(m_PlayerUnits[playerUnitButtonNum].userID == battleUnit.userID
			&& m_PlayerUnits[playerUnitButtonNum].deckID == battleUnit.deckID) {
				if(!battleUnit.enteredAction && !battleUnit.enteredMove && (BattleMainManager.Instance.state == BattleMainManager.eState.WaitTentativeMove)) {
					battleUnit.SetBeforePos(battleUnit.GetGridPos());
					BattleMainManager.Instance.PushProc_AfterMove();
				}
			} else if(battleUnit.GetState() != BattleUnit.eState.Move) {
				BattleMainManager.Instance.PushProc_UnSelectUnit(true);
				BattleMainManager.Instance.PushProc_SelectUnit(m_PlayerUnits[playerUnitButtonNum], true, true);
			}
		} else {
			// With no current unit, the clicked unit is simply selected.
			BattleMainManager.Instance.PushProc_SelectUnit(m_PlayerUnits[playerUnitButtonNum], true, true);
		}
	}

	// --------------------------------------
	// ボタンフレーム更新
	// --------------------------------------
	public void UpdateButton(BattleUnit unit, bool endAction)
	{
		// Units not in m_PlayerUnits are ignored.
		int id = SearchID(unit);
		if(id == -1)	return;

		m_PlayerUnitButton[id].m_base.color = Color.white;

		if(unit.isDead)
		{	
			// A dead unit is always drawn as finished, besides getting the dimmed dead look.
			if(!endAction)	endAction = true;
			SetDispDeadIcon(id);
		}

		// Outside the player's own turn every button uses the finished frame, so only a live unit
		// on the player's turn that has not finished gets the colored corps frame.
		if(endAction || !BattleMainManager.Instance.isMyTurn)
		{
			m_PlayerUnitButton[id].m_base.spriteName = "UI_battle_but_003";
			m_PlayerUnitButton[id].setNumberColor(new Color(0.49803922f, 0.49803922f, 0.49803922f, 0.45f));
			m_PlayerUnitButton[id].m_SPIcon.color = new Color(0.76862746f, 0.76862746f, 0.76862746f);
		}
		else
		{
			m_PlayerUnitButton[id].m_base.spriteName = FRAME_NAME[(int)BattleMainManager.Instance.ownCorps];
			m_PlayerUnitButton[id].setNumberColor(Color.white);
			m_PlayerUnitButton[id].m_SPIcon.color = Color.white;
		}
		m_PlayerUnitButton[id].m_light.gameObject.SetActive(false);
	}

	// --------------------------
	// 使用可能スキルターン表示
	// --------------------------
	private void SetSkillTurnLabel(BattleUnit unit, int id)
	{
		// Both tweens are reset and stopped first, so a label that was ready stops animating
		// unless it is still ready.
		m_PlayerUnitButton[id].m_skillTurn.GetComponent<TweenScale>().Reset();
		m_PlayerUnitButton[id].m_skillTurn.GetComponent<TweenScale>().enabled = false;
		m_PlayerUnitButton[id].m_skillTurn.GetComponent<TweenColor>().Reset();
		m_PlayerUnitButton[id].m_skillTurn.GetComponent<TweenColor>().enabled = false;

		if(unit.isDead)
		{
			m_PlayerUnitButton[id].SetSkillTurnStr(SKILL_TURN_UNDISP, 0.5f);
			return;
		}

		BattleSkillParam.Element	element;

		// The label depends on the skill-1 entry matching the unit's intelligence; with none, the
		// dashes are shown at full alpha.
		element = BattleSkillParam.GetByIntelligence((BattleSkillParam.eID)unit.GetSkill1ID(), unit.intelligence);
		if(element == null)
		{
			// 賢さに対応するスキルがなければ非表示
			m_PlayerUnitButton[id].SetSkillTurnStr(SKILL_TURN_UNDISP, 1f);
		}
		else if(unit.GetStatusChange().seal_skill > 0)
		{
			//スキル封印中
			m_PlayerUnitButton[id].SetSkillTurnStr(SKILL_TURN_SEALED);
		}
		else
		{
			// Worked example: a skill needing 5 points with 2 held shows 3 turns; 5 or more held
			// shows the ready text.
			if(unit.skillpoint >= element.m_SkillPoint)
				m_PlayerUnitButton[id].SetSkillTurnStr(0);
			else
				m_PlayerUnitButton[id].SetSkillTurnStr(element.m_SkillPoint - unit.skillpoint);
		}
	}

	// ------------------------------------
	// パーティー内の座標ユニットIDを検索
	// ------------------------------------
	int SearchID(BattleUnit unit)
	{
		// Returns the index in m_PlayerUnits whose userID and deckID both match, or -1 when
		// nothing matches or the list was never built.
		if(m_PlayerUnits == null)		return -1;

		int id = 0;
		foreach(BattleUnit charaUnit in m_PlayerUnits) {
			if(charaUnit.userID == unit.userID && charaUnit.deckID == unit.deckID)		break;
			++id;
		}
		if(id >= m_PlayerUnits.Length)		return -1;

		return id;
	}

	/// <summary>
	/// Dims every label and sprite on the button to 0.45 alpha and disables its collider, so a dead
	/// unit's button no longer takes clicks.
	/// </summary>
	private void SetDispDeadIcon(int id)
	{
		foreach(UILabel label in m_PlayerUnitButton[id].m_button.GetComponentsInChildren<UILabel>())
			label.alpha = 0.45f;

		foreach(UISprite sprite in m_PlayerUnitButton[id].m_button.GetComponentsInChildren<UISprite>())
			sprite.alpha = 0.45f;

		m_PlayerUnitButton[id].setNumberColor(new Color(0f, 0f, 0f, 0.45f));
		m_PlayerUnitButton[id].m_button.collider.enabled = false;
		m_PlayerUnitButton[id].m_SPIcon.color = new Color(0.76862746f, 0.76862746f, 0.76862746f, 0.45f);
	}

	// --------------------------------------
	// ボタンフレーム更新
	// --------------------------------------
	public void UpdateAllButton(bool endAction)
	{
		// While hidden, the refresh is only flagged. m_bAllUpdate is set here, applied when the
		// panel is shown again before our own turn begins, and cleared by Start and Delete.
		if(disp)
		{
			for(int i=0; i<m_playerUnitNum; ++i)
				UpdateButton(m_PlayerUnits[i], endAction);
		}
		else
		{
			m_bAllUpdate = true;
			m_bAllUpdateEndAction = endAction;
		}
	}

	// --------------------------------------
	//ボタンライトの更新
	// --------------------------------------
	public void UpdateButtonLight(BattleUnit unit, bool disp)
	{
		// Only the first button matching by userID and deckID is changed; lights on other buttons
		// are left as they are.
		for(int i=0; i<m_playerUnitNum; ++i)
		{
			if(unit.userID == m_PlayerUnits[i].userID
			&& unit.deckID == m_PlayerUnits[i].deckID)
			{
				m_PlayerUnitButton[i].m_light.gameObject.SetActive(disp);
				break;
			}
		}
	}

	// --------------------------------------
	//矢印ボタンを押した時
	// --------------------------------------
	public void StartMoveTween(int id)
	{
		if (!m_Panel.enabled) {
			return;
		}

		switch(id)
		{
		case 0:
			// 前に進む。範囲外の判別
			if(m_Panel.transform.localPosition.x == 0f)		return;
			break;
		case 1: case 2: case 3: case 4:
			// 後ろに戻る。範囲外の判別
			if(m_Panel.transform.localPosition.x >= -BUTTON_SIZE * id)		return;
			break;
		default:
			if(m_Panel.transform.localPosition.x < -BUTTON_SIZE * (m_playerUnitNum-1 - (m_playerUnitNum - DISP_NUM)))		return;
			break;
		}

		m_MoveTween.from    = m_MoveTween.transform.localPosition;

		// Target x centers button id, then clamps to [-(units-6)*96, 0]. With 9 units and id 5:
		// 240-480 = -240, inside the -288 limit; id 0 gives 240, clamped to 0.
		float x = (DISP_NUM - 1) * BUTTON_SIZE / 2 - BUTTON_SIZE * id;
		if( x > 0f )
			x = 0f;
		else if( x < -(m_playerUnitNum-DISP_NUM) * BUTTON_SIZE)
			x = -(m_playerUnitNum-DISP_NUM) * BUTTON_SIZE;
		
		m_MoveTween.to      = new Vector3(x, m_MoveTween.from.y, m_MoveTween.from.z);

		m_MoveTween.Play(true);	// tween始める
	}

	//ボタン情報だけ、この子に渡す
	public BattleUnit[] GetPlayerUnits()
	{
		// Returns the same sorted array used for button indexes, not a copy.
		return m_PlayerUnits;
	}

	// --------------------------------------
	// TweenPosition 終了時
	// --------------------------------------
	void OnTweenEnd(UITweener tween)
	{
		// A forward slide ends with the row hidden; a reverse slide ends with it shown and
		// refreshes every button from its unit's current state.
		if(tween.direction == AnimationOrTween.Direction.Forward)
		{
			disp = false;
		}
		else
		{
			disp = true;

			// 表示中に勇者の状態 変更チェック
			for(int i=0; i<m_playerUnitNum; ++i)
			{
				// 使用可能なスキルターン数の更新
				SetSkillTurnLabel(m_PlayerUnits[i], i);

				// Alphas are restored to 1 before the dead check so a revived unit loses the
				// dimming, while dead units get it again just below.
				foreach(UILabel label in m_PlayerUnitButton[i].m_button.GetComponentsInChildren<UILabel>())
					label.alpha = 1f;

				foreach(UISprite sprite in m_PlayerUnitButton[i].m_button.GetComponentsInChildren<UISprite>())
					sprite.alpha = 1f;

				if(!m_PlayerUnits[i].isDead)
					continue;

				// 死んでいたら「死んでいるフレーム」に
				int id = SearchID(m_PlayerUnits[i]);
				if(id == -1)		continue;

				m_PlayerUnitButton[id].m_base.color = Color.white;
				SetDispDeadIcon(id);
			}

			// A refresh recorded by UpdateAllButton while hidden is replayed now, but only outside
			// the player's own turn.
			if(m_bAllUpdate)
			{
				m_bAllUpdate = false;
				if(!BattleMainManager.Instance.isMyTurn)	// our turn's start has set each button
					UpdateAllButton(m_bAllUpdateEndAction);
			}
		}
	}

	// --------------------------------------
	//移動TweenPosition更新時
	// --------------------------------------
	void Update()
	{
		// While the scroll tween runs, the clip range's x follows the negated tween x each frame;
		// y, width and height are kept.
		if(m_MoveTween.enabled)
		{
			Vector4 vecBeforeClipRange = m_Panel.GetComponent<UIPanel>().clipRange;
			float xMove = (m_MoveTween.transform.localPosition.x * -1f);
			m_Panel.GetComponent<UIPanel>().clipRange = new Vector4(xMove, vecBeforeClipRange.y, vecBeforeClipRange.z, vecBeforeClipRange.w);
		}
	}

	// --------------------------------------
	// 移動TweenPosition終了時
	// --------------------------------------
	void OnMoveTweenEnd(UITweener tween)
	{
		// Applies the final tween position once more, since Update stops doing so once the tween
		// is disabled.
		Vector4 vecBeforeClipRange = m_Panel.GetComponent<UIPanel>().clipRange;
		float xMove = (m_MoveTween.transform.localPosition.x * -1f);
		m_Panel.GetComponent<UIPanel>().clipRange = new Vector4(xMove, vecBeforeClipRange.y, vecBeforeClipRange.z, vecBeforeClipRange.w);
	}

	// ------------------------------------
	// 終了
	// ------------------------------------
	public void Delete()
	{
		// Returns to the same state Start sets and clears the atlas from each used button's number
		// sprites, so Init must follow SetNumberAtlasArray again before numbers reappear.
		m_NumberAtlas	= null;
		gameObject.SetActive(false);
		disp			= false;
		m_bAllUpdate	= false;

		for(int i=0; i<m_playerUnitNum; ++i)
		{
			for(int j=0; j<m_PlayerUnitButton[i].m_number.Length; ++j)
				m_PlayerUnitButton[i].m_number[j].atlas = null;
		}
	}
}
