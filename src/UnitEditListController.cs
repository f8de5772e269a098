/*
 * Drives a recycling scroll list of unit cards shared by the unit edit, card upgrade, card table,
 * lord select and obtained-card screens. SetUp picks the grid layout for m_DataState and fills
 * m_CardList, either from the player's cards through CreateCardList or from a list handed in
 * through SetCardList. It then sizes the scroll with m_ButtonNum and sorts, and the sort redraws
 * every cell. Each cell shows a card, an empty slot or nothing. The Set*CardArray calls record
 * which cards are in use elsewhere so that UpdateSelectedDisp can grey those cells out and label
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;
using System.Linq;

/// <summary>
/// ユニットエディット用リストコントローラ
/// </summary>
public class UnitEditListController : ListControlerLight
{
	// 備考
	// ユニットリストより移動してきたので、関数の中にはユニットリストで使われていない機能も存在するので注意！

	// 武将の並び方
	public enum eSortState
	{
		/// <summary>
		/// eLevel through eName run from 0 to 10 and line up by index with the eleven SORTTYPE
		/// labels. eMax and eID sit past the end of that array, so they have no label.
		/// </summary>
		eInvalid = -1,
		eLevel = 0,
		eCost,
		eRarity,
		eSoldier,
		eAttack,
		eDefence,
		eInteligence,
		eJob,
		eFamily,
		eGet,
		eName,
		eMax,
		eID,        //カードIDでのソートを追加
	};
	/// <summary>
	/// ソート用デリゲート
	/// </summary>
	/// <param name="data1"></param>
	/// <param name="data2"></param>
	/// <returns></returns>
	private delegate int SortComparer( CardData data1, CardData data2 );

	/// <summary>
	/// Chooses both the grid layout in SetUp and where the list comes from. eGetCardTable is the
	/// only state that does not build its list from the player's cards.
	/// </summary>
	public enum eDataState
	{
		eCardEnpower,
		eCardTable,
		eUnitEdit,
		eLordSelect,
		eGetCardTable,
	};

	public enum eDispState
	{
		eIcon,	// アイコン
		eText	// テキスト
	};

	// ユニットエディット上下左右ボタンオフセット
	const int CELLCHANGEOFFSET_ICON = 200;

	/// <summary>
	/// Status labels that UpdateSelectedDisp writes on greyed-out cells. Only the first matching
	/// check's label is shown.
	/// </summary>
	readonly string SORTIE_TEXT = "出撃";
	readonly string ENPOWERBASE_TEXT = "ベース";
	readonly string ENPOWERMATERIAL_TEXT = "素材";
	readonly string SALE_TEXT = "選択中";
	readonly string LORD_TEXT = "内政官";
	readonly string SEARCH_TEXT = "探索中";

	/// <summary>
	/// Labels ordered to match eSortState values 0 to 10, so a label's index can be used as the
	/// sort state.
	/// </summary>
	public static readonly string[] SORTTYPE = { "Lv.順", "コスト順", "レア度順", "兵力順", "武力順", "防御力順", "知力順", "兵科順","武家順","入手順", "50音順" };

	eDispState m_DispState = eDispState.eIcon;

	public eDataState m_DataState = eDataState.eUnitEdit;

	/// <summary>
	/// The cards in display order. It is replaced by CreateCardList or SetCardList, and it is
	/// reordered in place by Sort.
	/// </summary>
	List<CardData> m_CardList;						// 表示中従者リスト

	/// <summary>
	/// Cards listed here are matched against m_CardList by managementID, not by reference. The same
	/// holds for the other arrays below.
	/// </summary>
	CardData[] m_SortieCardArray;					// 出撃中従者リスト

	CardData m_EnpowerBaseCard;						// ベース従者
	CardData[] m_EnpowerMaterialCardArray;			// 素材従者
	CardData[] m_SaleCardArray;						// 売却従者
	CardData[] m_LordCardArray;						// 内政官従者
	CardData[] m_SearchCardArray;					// 探索従者

	eSortState m_SortState = eSortState.eInvalid;	// ソート状態

	public UIGrid m_GridIcon;
	public UnitEditListButtonController[] m_ButtonIconArray;

	/// <summary>
	/// The button set the cell methods index into. SetUp assigns it, so the cell methods need SetUp
	/// to run first.
	/// </summary>
	UnitEditListButtonController[] m_CurrentDispButtonArray;

	public UILabel m_LabelIconNum;	//保持数カウンタ

	/// <summary>
	/// Total number of cells to scroll through. It can exceed m_CardList.Count, and the extra
	/// indexes are drawn as empty slots.
	/// </summary>
	int m_ButtonNum = 0;					// リストボタンの数

	/// <summary>
	/// True when the upgrade base card allows limit break. In eCardEnpower this selects which cards
	/// CreateCardList keeps and turns on the material lock in UpdateSelectedDisp.
	/// </summary>
	bool m_bLimitbreak = false;

	bool m_bFavoriteDisable = false;			//お気に入り状態のカードを使えないようにする
	bool m_bDisableAll = false;					//全てのカードが使えないようにする


	//-------------------------------------------

	int CELLNUM_ICON = 21;
	/// <summary>
	/// Layout defaults that SetUp overwrites for every data state before SetupRoop uses them.
	/// </summary>
	int CELLHEIGHT_ICON = 134;
	int CELLMAXPERLINE_ICON = 3;
	Vector4 CLIPRANGE = new Vector4(155f, -20, 420, 505);


	/// <summary>
	/// カードデータ.
	/// <summary>
	public UnitEditListButtonController[] currentDispButtonArray
	{
		get { return m_CurrentDispButtonArray; }
	}

	/// <summary>
	/// Takes effect on the next UpdateSelectedDisp or UpdateCard. Nothing is redrawn here, and the
	/// same applies to the other setters.
	/// </summary>
	public void SetFavoriteDisable( bool flg )
	{
		m_bFavoriteDisable = flg;
	}

	public void SetDisableAll(bool bFlag)
	{
		m_bDisableAll = bFlag;
	}

	public void BackupScroll()
	{
		m_DraggablePanel.backupPanel();
	}

	public void ResumeScroll()
	{
		m_DraggablePanel.resumePanel();
	}

	public void ResetScroll()
	{
		m_DraggablePanel.resetPanel();
	}

	/// <summary>
	/// リストの手動指定.
	/// <summary>
	public void SetCardList(List<CardData> list)
	{
		m_CardList = list;
	}

	/// <summary>
	/// UnitEditReplace.cs からのセットアップ
	///	他、複数からセットアップ.
	/// <summary>
	public void SetUp( UnitEditListController.eSortState sortState = UnitEditListController.eSortState.eLevel )
	{
		// Overload for non-friend lists, so the card list is built from the player's own cards
		// unless the state is eGetCardTable.
		SetUp(false, sortState);
	}

	public void SetUp( bool bFriend, UnitEditListController.eSortState sortState = UnitEditListController.eSortState.eLevel )
	{
		// CardEnpower		カード強化画面ベースカード選択（限界突破を含む）
		// CardTable		カード管理画面
		// UnitEdit			ユニットエディット
		// LordSelect		領主選択（ユニットエディットとは処理が変わらないが、念のためにデータタイプ生成）

		switch ( m_DataState )
		{
			// These three states share one layout of four cells per line. The card table states
			// use eight per line.
			case eDataState.eCardEnpower:
			case eDataState.eUnitEdit:
			case eDataState.eLordSelect:
				CELLNUM_ICON = 32;
				CELLHEIGHT_ICON = 105;
				CELLMAXPERLINE_ICON = 4;
				CLIPRANGE = new Vector4(155f, -20, 420, 505);
				break;
			case eDataState.eCardTable:
				CELLNUM_ICON = 64;
				CELLHEIGHT_ICON = 112;
				CELLMAXPERLINE_ICON = 8;
				CLIPRANGE = new Vector4(155f, -20, 420, 505);
				break;
			case eDataState.eGetCardTable:
				CELLNUM_ICON = 64;
				CELLHEIGHT_ICON = 112;
				CELLMAXPERLINE_ICON = 8;
				CLIPRANGE = new Vector4(0f, 29, 900, 410);
				break;
		}

		// For eGetCardTable, m_CardList must already be set through SetCardList, because its Count
		// is read directly here.
		if ( m_DataState != eDataState.eGetCardTable )
		{
			if( bFriend )
			{
				//フレンド従者
				m_CardList = new List<CardData>();
				// The friend list is created empty, so the button count is 0 and the counter label
				// shows dashes.
				m_ButtonNum = m_CardList.Count;
				if(m_LabelIconNum != null)
				{
					m_LabelIconNum.text = "---" + "/" + "---";
				}
			}
			else
			{
				// 限界突破を含まない従者のみ
				m_bLimitbreak = false;
				CreateCardList();
			}
		}
		else
		{
			// ゲットカードですので・・・渡されたリストの数で表示する（再表示は Sort で行う）
			m_ButtonNum = m_CardList.Count;
		}

		// "アイコン/テキスト" 変更
		m_DispState = eDispState.eIcon;

		// Every button is reset before SetupRoop rebuilds the scroll, so no cell keeps data from
		// an earlier list.
		m_GridIcon.gameObject.SetActive(true);

		// ListButtonController.Setup
		foreach(UnitEditListButtonController button in m_ButtonIconArray)
		{
			button.Setup();
		}

		m_CurrentDispButtonArray = m_ButtonIconArray;

		// m_ButtonNum has to be final before this call, because it fixes how many data indexes the
		// scroll covers.
		SetupRoop( m_ButtonNum , CELLNUM_ICON , CELLHEIGHT_ICON , CELLMAXPERLINE_ICON , CELLCHANGEOFFSET_ICON , CLIPRANGE , ListControler.ScrollType.eVertical);

		// 並び方の入れ替えにつき、リセット
		m_SortState = sortState;

		// ここで、内部のリストを入れ替えている
		Sort( sortState );
	}

	public void CreateCardList()
	{
		// Rebuilt from scratch each call, so the sort order is lost until Sort runs again.
		m_CardList = new List<CardData>();

		CardData[] cardDataArray = UserDataManager.Instance.GetCardManager().GetAllCardArray();

// スポット作成 いつもの処理(1)
		if( TutorialMainManager.Instance != null && TutorialMainManager.Instance.GetState() == TutorialMainManager.eState.eUnitEdit_03_Explanation )
		{
			// During that tutorial step, cards are taken in array order if they are the listed
			// commander or have rarity 2 or more. The loop stops after the second match, so at
			// most two cards are listed.
			int commanderNum = 0;
			foreach ( CardData data in cardDataArray )
			{
				CardParam.Element cardParam = CardParam.Get( data.cardID );

				if ( data.cardID == CardParam.eID.eCommander_01000_001 || cardParam.m_Rarity >= 2 )
				{
					m_CardList.Add( data );
					commanderNum++;
					if ( commanderNum > 1 ) break;
				}
			}
		}
		else
		{
			// Outside eCardEnpower every card is kept. In eCardEnpower, limit-break mode keeps
			// only eCommander_10000_002 cards, and normal mode keeps every other card.
			foreach ( CardData data in cardDataArray )
			{
				//カード強化以外では、いつも通り全て表示
				//カード強化では、限界突破状態に応じて表示
				if ( m_DataState != eDataState.eCardEnpower ||
					( m_bLimitbreak && data.cardID == CardParam.eID.eCommander_10000_002 ) ||
					( !m_bLimitbreak && data.cardID != CardParam.eID.eCommander_10000_002 ) )
				{
					m_CardList.Add( data );
				}
			}
		}


		//従者のMax数をとってくる
		LevelParam.Element element = LevelParam.Get( UserDataManager.Instance.GetPlayerDataManager().level );
		// The capacity is the level's commander_max plus extra capacity. For example, 80 plus 20
		// gives a limit of 100.
		int commanderLimit = element.commander_max + GlobalData.GetInstance().playerGet.extraCommanderCapacity;
		int hasCommander = UserDataManager.Instance.GetCardManager().GetCardNum();
		// 従者の所持数と、最大数を比較
		if ( commanderLimit >= hasCommander )
		{
			// When the player holds no more cards than the limit, the grid shows the full
			// capacity. For example, a limit of 100 with 80 cards owned gives 100 cells, the last
			// 20 empty, and a white counter. Owning 105 gives 105 cells and a red counter.
			m_ButtonNum = commanderLimit;
			if ( m_LabelIconNum != null )
			{
				m_LabelIconNum.color = Color.white;
			}
		}
		else
		{
			m_ButtonNum = hasCommander;
			if ( m_LabelIconNum != null )
			{
				m_LabelIconNum.color = Color.red;
			}
		}

		//カード強化のときは、カードデータは指定数
		if( m_DataState == eDataState.eCardEnpower )
		{
			// In the upgrade screen, this overrides the capacity so that no empty slots appear
			// after the filtered cards.
			m_ButtonNum = m_CardList.Count;
		}


		if ( m_LabelIconNum != null )
		{
// スポット作成 いつもの処理(2)
			if( TutorialMainManager.Instance != null )
			{
				// While a tutorial manager exists, the lord select and unit edit counters show a
				// fixed owned count of 1 or 2 instead of the real number.
				switch ( m_DataState )
				{
// スポット作成 領主選択(1)
					case eDataState.eLordSelect:
						m_LabelIconNum.text = "1" + "/" + commanderLimit.ToString();
					break;
// スポット作成 ユニット編集(1)
					case eDataState.eUnitEdit:
						m_LabelIconNum.text = "2" + "/" + commanderLimit.ToString();
					break;
					default:
					m_LabelIconNum.text = hasCommander.ToString() + "/" + commanderLimit.ToString();
					break;
				}
			}
			else m_LabelIconNum.text = hasCommander.ToString() + "/" + commanderLimit.ToString();
		}
	}

	/// <summary>
	/// 再セットアップ.
	/// <summary>
	public void SetupRoop()
	{
		SetupRoop( m_ButtonNum , CELLNUM_ICON , CELLHEIGHT_ICON , CELLMAXPERLINE_ICON , CELLCHANGEOFFSET_ICON , CLIPRANGE , ListControler.ScrollType.eVertical );
	}

	/// <summary>
	/// 再描画.
	/// <summary>
	public void UpdateCard()
	{
		UpdateCell();
	}


	/// <summary>
	/// セルの描画処理
	/// <summary>
	protected override void UpdateCell()
	{
		// Each visible cell is mapped to its data index through GetDataIndex, and each cell's lock
		// state is then refreshed once more over all cells.
		for ( int index = 0 ; index < m_CellArray.Length ; index++ )
		{
			UpdateCell( index , GetDataIndex( index ) );
		}

		UpdateSelectedDisp();
	}

	/// <summary>
	/// セル単位の更新処理
	/// <summary>
	protected override void UpdateCell( int cellIndex , int dataIndex )
	{
		// The three branches show a card while the index is within m_CardList, an empty slot while
		// it is within m_ButtonNum, and hide the cell beyond that.
		int prevIndex = dataIndex;
		if ( prevIndex < m_CardList.Count )
		{
			m_CurrentDispButtonArray[cellIndex].SetDisp( true );
			m_CurrentDispButtonArray[cellIndex].SetEmpty( false );
			( (UnitEditIconListButtonController)m_CurrentDispButtonArray[cellIndex] ).UpdateData( m_CardList[prevIndex] , m_SortState );
		}
		else if( dataIndex < m_ButtonNum )
		{
			// This is reached when the capacity exceeds the card count, for example data index 85
			// in a 100-cell list of 80 cards.
			m_CurrentDispButtonArray[cellIndex].SetDisp( true );
			m_CurrentDispButtonArray[cellIndex].SetEmpty( true );
		}
		else
		{
			// These are recycled cells whose data index is past m_ButtonNum, so they are hidden
			// rather than drawn as empty.
			m_CurrentDispButtonArray[cellIndex].SetDisp( false );
		}

		// The lock state is recomputed per cell, so a card's status label follows its cell as the
		// scroll recycles cells.
		UpdateSelectedDisp( cellIndex , dataIndex );
	}

	/// <summary>
	/// キャラクタ選択状態の更新.
	/// <summary>
	public void UpdateSelectedDisp()
	{
		for ( int index = 0 ; index < m_CellArray.Length ; index++ )
		{
			UpdateSelectedDisp( index , GetDataIndex( index ) );
		}
	}

	private void UpdateSelectedDisp( int cellIndex , int dataIndex )
	{
		//初期化
		m_CurrentDispButtonArray[cellIndex].SetActiveDisp( true );
		// Every cell starts active with no label, and later checks only ever turn cells off. A
		// cell matching no check therefore ends up selectable.
		m_CurrentDispButtonArray[cellIndex].SetStateText( null );

		//限界突破素材としてセットされてるか、空じゃないときは、全種別選べない
		if ( m_bLimitbreak && m_EnpowerMaterialCardArray != null )
		{
			// When no material slot holds a card with a nonzero managementID, the lock stays true
			// and cells stay active. Once one material is chosen, every card cell goes inactive,
			// which limits limit break to a single material.
			bool bLimitbreakLock = true;
			foreach ( CardData material in m_EnpowerMaterialCardArray )
			{
				if ( material != null && material.managementID != 0 )
				{
					bLimitbreakLock = false;
					break;
				}
			}

			if ( dataIndex < m_CardList.Count )
			{
				m_CurrentDispButtonArray[cellIndex].SetActiveDisp( bLimitbreakLock );
			}
		}

		//強化ベースが限界Lvの時
		if ( m_EnpowerBaseCard != null && CardUtil.JudgeMaxLevel( m_EnpowerBaseCard ) && dataIndex < m_CardList.Count )
		{
			// A base card at maximum level makes every card cell inactive, while empty slots are
			// left alone.
			m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
		}


		//①表示中のセル数よりも、リストが小さいとき
		if ( cellIndex < m_CardList.Count )
		{
			// The status checks below run only when both cellIndex and dataIndex fall below the
			// card count.
			if ( dataIndex >= m_CardList.Count )
			{
				return;
			}

			//強化ベースのとき
			if ( m_EnpowerBaseCard != null && m_CardList[dataIndex].managementID == m_EnpowerBaseCard.managementID )
			{
				// The checks return at the first match, so a card is labelled by the earliest list
				// it appears in: base, sortie, material, sale, lord, search, then favorite.
				m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
				m_CurrentDispButtonArray[cellIndex].SetStateText( ENPOWERBASE_TEXT );
				return;
			}

			//出撃表示チェック
			if ( m_SortieCardArray != null )
			{
				for ( int i = 0 ; i < m_SortieCardArray.Length ; i++ )
				{
					// A null sortie slot is compared as managementID 0 rather than skipped. The
					// material check below works the same way.
					if ( m_CardList[dataIndex].managementID == ( m_SortieCardArray[i] == null ? 0 : m_SortieCardArray[i].managementID ) )
					{
						m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
						m_CurrentDispButtonArray[cellIndex].SetStateText( SORTIE_TEXT );
						return;
					}
				}
			}

			//強化素材表示チェック
			if ( m_EnpowerMaterialCardArray != null )
			{
				for ( int i = 0 ; i < m_EnpowerMaterialCardArray.Length ; i++ )
				{
					if ( m_CardList[dataIndex].managementID == ( m_EnpowerMaterialCardArray[i] == null ? 0 : m_EnpowerMaterialCardArray[i].managementID ) )
					{
						m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
						m_CurrentDispButtonArray[cellIndex].SetStateText( ENPOWERMATERIAL_TEXT );
						return;
					}
				}
			}

			//売却表示チェック
			if ( m_SaleCardArray != null )
			{
				for ( int i = 0 ; i < m_SaleCardArray.Length ; i++ )
				{
					if ( m_SaleCardArray[i] != null && m_CardList[dataIndex].managementID == m_SaleCardArray[i].managementID )
					{
						m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
						m_CurrentDispButtonArray[cellIndex].SetStateText( SALE_TEXT );
						return;
					}
				}
			}

			//内政官表示チェック
			if ( m_LordCardArray != null )
			{
				for ( int i = 0 ; i < m_LordCardArray.Length ; i++ )
				{
					if ( m_LordCardArray[i] != null && m_CardList[dataIndex].managementID == m_LordCardArray[i].managementID )
					{
						m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
						m_CurrentDispButtonArray[cellIndex].SetStateText( LORD_TEXT );
						return;
					}
				}
			}

			//捜索表示チェック
			if ( m_SearchCardArray != null )
			{
				for ( int i = 0 ; i < m_SearchCardArray.Length ; i++ )
				{
					if ( m_SearchCardArray[i] != null && m_CardList[dataIndex].managementID == m_SearchCardArray[i].managementID )
					{
						m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
						m_CurrentDispButtonArray[cellIndex].SetStateText( SEARCH_TEXT );
						return;
					}
				}
			}

			//お気に入り表示チェック
			if( m_bFavoriteDisable && m_CardList[dataIndex].isFavorite )
			{
				// The favorite lock depends on SetFavoriteDisable. The label literal here is not
				// one of the readonly label fields.
				m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
				m_CurrentDispButtonArray[cellIndex].SetStateText( "保護中" );
				return;
			}

			//設定により、全てのカードが使えないときは素材としてセットされていても
			//素材でないと表示しているので、この位置で、条件で見られてければならない。
			if( m_bDisableAll )
			{
				// This greys the cell out but sets no label. It is reached only by cards that
				// matched none of the labelled checks above.
				m_CurrentDispButtonArray[cellIndex].SetActiveDisp( false );
			}
		}
	}


	/// <summary>
	/// 出撃中従者のセット.
	/// <summary>
	public void SetSortieCardArray( CardData[] dataArray )
	{
		m_SortieCardArray = dataArray;
	}

	/// <summary>
	/// 強化ベース従者のセット.
	/// <summary>
	public bool SetEnpowerBaseCard( CardData data )
	{
		// Returns true only when the base card's limit-break state changed and the whole list was
		// rebuilt. Callers can use this to tell that the visible cards were replaced.
		bool bReturn = false;
		m_EnpowerBaseCard = data;

		// 限界突破情報保持
		bool bLimitbreak = false;
		// A null base clears the base card and counts as not limit-breakable, so clearing it after
		// a limit-break base also triggers a rebuild.
		if ( data != null )
		{
			bLimitbreak = CardUtil.JudgeLimitBreakEnable( data );
		}

		// 指定した武将の限界突破状態に応じて、一覧を更新する時の処理
		if ( bLimitbreak != m_bLimitbreak )
		{
			m_bLimitbreak = bLimitbreak;

			//再構築
			SetEnpowerMaterialCardArray( null );
			// The order matters here. Materials are cleared first because they came from the old
			// filter. The list is then rebuilt, the scroll is resized to the new m_ButtonNum, the
			// previous sort is reapplied and the cells are redrawn.
			CreateCardList();
			SetupRoop( m_ButtonNum , CELLNUM_ICON , CELLHEIGHT_ICON , CELLMAXPERLINE_ICON , CELLCHANGEOFFSET_ICON , CLIPRANGE , ListControler.ScrollType.eVertical );
			Sort( m_SortState );
			UpdateCard();

			bReturn = true;
		}

		return bReturn;
	}

	/// <summary>
	/// 強化素材従者のセット.
	/// <summary>
	public void SetEnpowerMaterialCardArray( CardData[] dataArray )
	{
		m_EnpowerMaterialCardArray = dataArray;
	}

	/// <summary>
	/// 売却従者のセット.
	/// <summary>
	public void SetSaleCardArray( CardData[] dataArray )
	{
		m_SaleCardArray = dataArray;
	}

	/// <summary>
	/// 内政官従者のセット.
	/// <summary>
	public void SetLordCardArray( CardData[] data )
	{
		m_LordCardArray = data;
	}

	/// <summary>
	/// 捜索従者のセット.
	/// <summary>
	public void SetSearchCardArray( CardData[] data )
	{
		m_SearchCardArray = data;
	}

	/// <summary>
	/// 押された従者のデータ検索.
	/// <summary>
	public CardData GetPushedButtonData( GameObject button )
	{
		// The pressed GameObject is found by a linear search over the current cells and then
		// translated to a data index.
		for ( int i = 0 ; i < m_CurrentDispButtonArray.Length ; i++ )
		{
			if ( button == m_CurrentDispButtonArray[i].gameObject )
			{
				int index = GetDataIndex( i );
				if ( m_CardList.Count > index )
				{
					return m_CardList[index];
				}

				// Null means the pressed button is an empty slot past the card list, while the
				// null at the end means the object is not one of this list's cells.
				return null;
			}
		}
		return null;
	}

	/// <summary>
	/// スクロール位置初期化.
	/// <summary>
	private void ResetScrollPos()
	{
		m_DraggablePanel.ResetPosition();
	}

	/// <summary>
	/// スクロールドラッグの強制終了.
	/// <summary>
	public void ForceDragEnd()
	{
		m_DraggablePanel.Press( false );
	}

	public UIPanel GetPanel()
	{
		return m_DraggablePanel.panel;
	}


	/// <summary>
	/// 従者の並び替え.
	/// <summary>
	public void Sort( eSortState state )
	{
		// The chosen state is stored first so that UpdateCard, through UpdateCell, passes it to
		// each button.
		m_SortState = state;

		// ID順
		SortCardList( eSortState.eID , ref m_CardList );
		// The swap sort below moves items only when the comparer returns a positive value, so it
		// keeps the order of ties. Sorting by ID, then level, then job, then the chosen key gives
		// a final order by that key, with ties broken by job, then level, then ID, wherever the
		// comparers return 0 for equal keys.
		SortCardList( eSortState.eLevel , ref m_CardList );
		SortCardList( eSortState.eJob , ref m_CardList );
		SortCardList( m_SortState , ref m_CardList );

		// 再描画
		UpdateCard();
	}

	private void SortCardList( eSortState state , ref List<CardData> list )
	{
		SortComparer sort;
		// Any state without its own comparer, including eID, eMax and eInvalid, falls back to
		// ordering by card ID.
		switch ( state )
		{
			case eSortState.eAttack:
				sort = this.CompareForAttack;
				break;
			case eSortState.eCost:
				sort = this.CompareForCost;
				break;
			case eSortState.eDefence:
				sort = this.CompareForDeffence;
				break;
			case eSortState.eFamily:
				sort = this.CompareForFamily;
				break;
			case eSortState.eGet:
				sort = this.CompareForGet;
				break;
			case eSortState.eInteligence:
				sort = this.CompareForIntelligence;
				break;
			case eSortState.eJob:
				sort = this.CompareForJob;
				break;
			case eSortState.eLevel:
				sort = this.CompareForLevel;
				break;
			case eSortState.eRarity:
				sort = this.CompareForRarity;
				break;
			case eSortState.eSoldier:
				sort = this.CompareForSoldier;
				break;
			case eSortState.eName:
				sort = this.CompareForName;
				break;
			case eSortState.eID:
			default:
				sort = this.CompareForID;
				break;
		}

		// 並び替え
		for ( int c = 0 ; c < list.Count ; c++ )
		{
			// Each pass bubbles the largest remaining item to the end, so the work grows with the
			// square of the list length. An empty or one-item list is left as it is.
			for ( int i = 0 ; i < ( list.Count - c - 1 ) ; i++ )
			{
				int comp = sort.Invoke( list[i] , list[i + 1] );
				// A positive result means data1 belongs after data2. For example, CompareForLevel
				// with lv 5 then lv 10 gives 10 - 5 = 5, so the two swap and the higher level
				// comes first.
				if ( comp > 0 )
				{
					CardData data = list[i];
					list[i] = list[i + 1];
					list[i + 1] = data;
				}
			}
		}
	}

	private int CompareForAttack( CardData data1 , CardData data2 )
	{
		// Subtracting data1 from data2 sorts from highest to lowest, and equal values return 0,
		// which keeps their earlier order. The other stat comparers work the same way.
		return data2.attack - data1.attack;
	}

	private int CompareForCost( CardData data1 , CardData data2 )
	{
		return data2.cost - data1.cost;
	}

	private int CompareForDeffence( CardData data1 , CardData data2 )
	{
		return data2.defence - data1.defence;
	}

	private int CompareForFamily( CardData data1 , CardData data2 )
	{
		CardParam.Element card1 = CardParam.Get( data1.cardID );
		CardParam.Element card2 = CardParam.Get( data2.cardID );
		// The family and job comparers subtract data2's value from data1's, so lower values come
		// first.
		return card1.m_Family1 - card2.m_Family1;
	}

	private int CompareForGet( CardData data1 , CardData data2 )
	{
		// Equal dates return -1, never 0, so two cards with the same date are never swapped.
		return data1.getDate > data2.getDate ? 1 : -1;
	}

	private int CompareForIntelligence( CardData data1 , CardData data2 )
	{
		return data2.inteligence - data1.inteligence;
	}

	private int CompareForJob( CardData data1 , CardData data2 )
	{
		CardParam.Element card1 = CardParam.Get( data1.cardID );
		CardParam.Element card2 = CardParam.Get( data2.cardID );
		return card1.m_JobType - card2.m_JobType;
	}

	private int CompareForLevel( CardData data1 , CardData data2 )
	{
		return data2.lv - data1.lv;
	}

	private int CompareForRarity( CardData data1 , CardData data2 )
	{
		CardParam.Element card1 = CardParam.Get( data1.cardID );
		CardParam.Element card2 = CardParam.Get( data2.cardID );
		return card2.m_Rarity - card1.m_Rarity;
	}

	private int CompareForSoldier( CardData data1 , CardData data2 )
	{
		return data2.soldier - data1.soldier;
	}

	private int CompareForName( CardData data1 , CardData data2 )
	{
		CardParam.Element card1 = CardParam.Get( data1.cardID );
		CardParam.Element card2 = CardParam.Get( data2.cardID );
		// String.Compare here is culture-sensitive, and a null m_Kana sorts before any non-null
		// string.
		return String.Compare( card1.m_Kana , card2.m_Kana );
	}

	// カードIDでのソート
	private int CompareForID( CardData data1 , CardData data2 )
	{
		// Ascending by card ID. This is the first pass Sort makes, so it acts as the final
		// tie-breaker.
		return data1.cardID - data2.cardID;
	}

	/// <summary>
	/// 表示状態のタイプ.
	/// </summary>
	public eDispState GetDispState()
	{
		return m_DispState;
	}

	public void Delete()
	{
		//画面非表示時などに画像のメモリを解放する
		foreach ( UnitEditIconListButtonController button in m_ButtonIconArray )
		{
			// Each button is set back to active before Setup, so the next display does not start
			// with a greyed-out cell.
			button.SetActiveDisp( true );
			button.Setup();
		}
	}

	/// <summary>
	/// リスト化されてるカードをそのまま渡してやる
	/// <summary>
	public CardData[] GetCardDataArray()
	{
		// ToArray returns a new array, so callers can change it without reordering m_CardList.
		return m_CardList.ToArray();
	}

	/// <summary>
	/// ソートタイプの取得.
	/// <summary>
	public eSortState GetSortState()
	{
		return m_SortState;
	}
}
