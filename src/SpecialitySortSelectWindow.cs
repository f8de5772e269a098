/*
 * Lets the player choose how specialities are filtered: own items, friends' items, one prefecture
 * or one district. The choice lives in m_SortData, and SetSortParam loads a saved choice. Each
 * click handler replaces the choice through a SetSortState method that first clears every
 * highlight with resetSortType and then lights the chosen button. The caller polls GetAnswor for
 * Decide or Close, reads the result with GetSortData, and uses IsDiffSortData to tell whether it
 * changed from an earlier copy. Both blockers are active only while the window is open.
 */
using UnityEngine;

public class SpecialitySortSelectWindow : CommonWindowController 
{
    public enum SortType:int{
        eMine = 0,
        eFriend,
        ePref,
        eDistrict,
    };

    /// <summary>
    /// Value type, so GetSortData hands out a copy that later clicks do not change.
    /// </summary>
    public struct SortData{
        public SortType m_eSortType;
        public AreaParam.ePref m_eSelectedPref;
        public AreaParam.eDistrict m_SelectedDistrict;
    };


    private const int DISTRICT_MERGIN = 2;

	public enum eAnswer
	{
		eNone		= 0,
		eDecide		= 1,
		eClose		= 2,
	}
    /// <summary>
    /// Current filter; only the field matching m_eSortType is meaningful, and resetSortType clears
    /// the others.
    /// </summary>
    private SortData m_SortData;

    //ボタン
    public UISprite m_SpriteButtonMine;     //配置アイテム
    public UIButton m_ButtonFriend;         //友達フレンド
    public UISprite m_SpriteButtonFriend;     //友達フレンド
    public UISprite[] m_SpriteButtonArray;     //地方のボタン
    public UIButton[] m_ButtonArray;     //都道府県のボタン
    public UISprite[] m_SpriteButtonBackArray;     //都道府県のボタン

    /// <summary>
    /// Highlighted and plain sprite names shared by every filter button.
    /// </summary>
    private readonly string SPRITENAME_BUTTON_ON = "UI_main_button_11";
    private readonly string SPRITENAME_BUTTON_OFF = "UI_main_button_13";

    //ウィンドウ全体
	private eAnswer m_Answor = eAnswer.eNone;

    public Collider m_Blocker;
    public Collider m_CollectBlocker;

    public GameObject m_BlackBoard;

    public eAnswer GetAnswor()
	{
		// One-shot read: the answer is cleared so a click is handled once.
		eAnswer ans = m_Answor;
		m_Answor = eAnswer.eNone;
		return ans;
	}

    public SortData GetSortData()
    {
        return m_SortData;
    }

    public bool IsDiffSortData( SortData sortData )
    {
        // Any differing field counts as a change, including the prefecture or district field not
        // used by the current type.
        return m_SortData.m_eSortType != sortData.m_eSortType || m_SortData.m_eSelectedPref != sortData.m_eSelectedPref || m_SortData.m_SelectedDistrict != sortData.m_SelectedDistrict;
    }

    protected override void BeforeOpen()
    {
		m_Answor = eAnswer.eNone;
        m_Blocker.enabled = true;
        m_CollectBlocker.gameObject.SetActive( true );
	}

    protected override void BeforeClose()
    {
		m_Answor = eAnswer.eNone;
	}

	protected override void JustClose()
	{
        m_Blocker.enabled = false;
        m_CollectBlocker.gameObject.SetActive( false );
	}

    public void SetSortParam( SortData sortData )
    {
        m_SortData = sortData;

        // The switch reapplies highlights for the loaded type; a type outside the four cases
        // leaves the sprites unchanged while m_SortData keeps the new value.
        switch( m_SortData.m_eSortType )
        {
            case SortType.eMine:
                SetSortStateMine();
                break;

            case SortType.eFriend:
                SetSortStateFriend();
                break;

            case SortType.ePref:
                SetSortStatePref( m_SortData.m_eSelectedPref );
                break;

            case SortType.eDistrict:
                SetSortState( m_SortData.m_SelectedDistrict );
                break;
        }
    }

    //-----------------------------------------
   // 配置アイテムを選択した状態にする
   // return		= なし
   //-----------------------------------------
   private void SetSortStateMine()
   {
       resetSortType();

       m_SpriteButtonMine.spriteName = SPRITENAME_BUTTON_ON;

       m_SortData.m_eSortType = SortType.eMine;
   }

   //-----------------------------------------
   // 友達アイテムを選択した状態にする
   // return		= なし
   //-----------------------------------------
   private void SetSortStateFriend()
   {
       resetSortType();

       m_SpriteButtonFriend.spriteName = SPRITENAME_BUTTON_ON;

       m_SortData.m_eSortType = SortType.eFriend;
   }

    //-----------------------------------------
    // 都道府県を選択した状態にする
    // ePref		= ボタンが押された都道府県
    // return	    = なし
    //-----------------------------------------
    private void SetSortStatePref(AreaParam.ePref ePref)
    {
        resetSortType();

        //都道府県は０番目にe_Invalidが入る為　１にする
        m_SpriteButtonBackArray[(int)ePref + 1].spriteName = SPRITENAME_BUTTON_ON;

        m_SortData.m_eSortType = SortType.ePref;
        m_SortData.m_eSelectedPref = ePref;
    }

    //-----------------------------------------
    // 地方を選択した状態にする
    // region		= ボタンが押された地方
    // return		= なし
    //-----------------------------------------
    public void SetSortState(AreaParam.eDistrict district)
    {
        resetSortType();

        // The sprite slot is the district's integer value plus one; the all-districts button
        // passes e_Invalid through the same path.
        m_SpriteButtonArray[(int)district + 1].spriteName = SPRITENAME_BUTTON_ON;

        m_SortData.m_eSortType = SortType.eDistrict;
        m_SortData.m_SelectedDistrict = district;
    }

    //-----------------------------------------
    // 地方の選択を外し、未選択状態にする
    // return		= なし
    //-----------------------------------------
    private void resetSortType()
    {
        //セットしているデータを初期化
        m_SortData.m_eSortType = SortType.eMine;
        // The selection falls back to eMine with no prefecture or district, and the calling
        // SetSortState method then overwrites the fields it needs.
        m_SortData.m_eSelectedPref = AreaParam.ePref.eInvalid;
        m_SortData.m_SelectedDistrict = AreaParam.eDistrict.e_Invalid;

        //スプライトを初期化
        m_SpriteButtonMine.spriteName = SPRITENAME_BUTTON_OFF;
        m_SpriteButtonFriend.spriteName = SPRITENAME_BUTTON_OFF;
        foreach( UISprite sprite in m_SpriteButtonArray )
        {
            sprite.spriteName = SPRITENAME_BUTTON_OFF;
        }
        foreach( UISprite sprite in m_SpriteButtonBackArray )
        {
            sprite.spriteName = SPRITENAME_BUTTON_OFF;
        }
    }

    //-----------------------------------------
    // 所持している特産品を表示する
    // args			= 所持している特産品を表示する
    // return		= なし
    //-----------------------------------------
    private void OnClickButtonMine(GameObject go)
    {
        SetSortStateMine();
    }

    //-----------------------------------------
    // 友達の設置した特産品を表示する
    // args			= 友達の設置した特産品を表示する
    // return		= なし
    //-----------------------------------------
    private void OnClickButtonFriend(GameObject go)
    {
        SetSortStateFriend();
    }

    //-----------------------------------------
    // 地方のボタンがクリックした時の処理
    // go			= なし
    // return		= なし
    //-----------------------------------------
    private void OnClickButtonDistrict(GameObject go)
    {
        // Button names map to districts; ButtonZenkoku stores eDistrict as the type with e_Invalid
        // as the district, and unknown names change nothing.
        switch (go.name)
        {
            case "ButtonZenkoku":
                SetSortState(AreaParam.eDistrict.e_Invalid);
                break;
            case "ButtonHokkaidou":
                SetSortState(AreaParam.eDistrict.e_Hokkaido);
                break;

            case "ButtonTohoku":
                SetSortState(AreaParam.eDistrict.e_Tohoku);
                break;

            case "ButtonKantoKoshinnetsu":
                SetSortState(AreaParam.eDistrict.e_KantoKoshinnetsu);
                break;

            case "ButtonHokuriku":
                SetSortState(AreaParam.eDistrict.e_Hokuriku);
                break;

            case "ButtonTokai":
                SetSortState(AreaParam.eDistrict.e_Tokai);
                break;

            case "ButtonKansai":
                SetSortState(AreaParam.eDistrict.e_Kansai);
                break;

            case "ButtonChugoku":
                SetSortState(AreaParam.eDistrict.e_Chugoku);
                break;

            case "ButtonShikoku":
                SetSortState(AreaParam.eDistrict.e_Shikoku);
                break;

            case "ButtonKyushuOkinawa":
                SetSortState(AreaParam.eDistrict.e_KyusyuOkinawa);
                break;
        }
    }

    //-----------------------------------------
    // 都道府県のボタンがクリックした時の処理
    // go			= なし
    // return		= なし
    //-----------------------------------------
    private void OnClickButton(GameObject go)
    {
		switch (go.name)
		{
			case "ButtonClose":
				m_Answor = eAnswer.eClose;
				break;

			case "ButtonDecide":
				m_Answor = eAnswer.eDecide;
				break;

			default:
                //都道府県のセットメソッドを呼ぶ
                for( int i = 0; i < m_ButtonArray.Length; i++ )
                {
                    if( go == m_ButtonArray[i].gameObject )
                    {
                        SetSortStatePref( (AreaParam.ePref)(i - 1) );       //誤差があるため直し
                        break;
                    }
                }
            break;
		}
    }

    public void DispFriendButton( bool bDisp )
    {
        // Hiding the friend button does not change a friend selection already held in m_SortData.
        m_ButtonFriend.gameObject.SetActive( bDisp );
    }

}
