/*
 * Sort-type picker dialog built on CommonWindowController. Button clicks routed by GameObject name
 * to OnClickButton either change the selected sort state or record Decide or Close as the answer.
 * Changing the state repaints the button backgrounds so only the chosen one shows the ON sprite. A
 * caller polls GetAnswor, which returns the answer once and resets it to eNone, then reads
 * GetSelectedSortState. The open and close hooks clear the answer and toggle m_Blocker, so touches
 * behind the dialog are blocked while it is shown.
 */
using UnityEngine;

public class UnitEditSortSelectController : CommonWindowController
{
	//--------------------------------------------------------
	/**
	 * @brief	選択肢.
	 */
	public enum eAnswer
	{
		eNone = 0,		//!< なし.
		eDecide,		//!< 決定.
		eClose,			//!< キャンセル.
	};

	//----------------------------------------------
	// 非公開メンバー.
	//----------------------------------------------
	eAnswer m_Answor = eAnswer.eNone;						/**< 選ばれた選択肢. */
	/// <summary>
	/// Holds the last value passed to SetSortState, whether it came from a button or the caller. It
	/// is not reset when the dialog opens or closes.
	/// </summary>
	UnitEditListController.eSortState m_SelectedSortState;	/**< ソートタイプ. */

	/**
	 *	ボタンの背景.
	 *		選択状態が分かりやすいように画像表示してます。
	 */
	public UISprite[] m_SpriteButtonBackArray;

	/**
	 * 画面へのタッチ防止.
	 */
	public Collider m_Blocker;

	readonly string SPRITENAME_BUTTON_ON = "UI_main_button_11";
	readonly string SPRITENAME_BUTTON_OFF = "UI_main_button_13";


	/**
	 * @brief 結果を取得する.
	 * @return 結果.
	 */
	public eAnswer GetAnswor()
	{
		eAnswer answer = this.m_Answor;
		this.m_Answor = eAnswer.eNone;
		return answer;
	}



	/**
	 * 選択状態を取得する.
	 */
	public UnitEditListController.eSortState GetSelectedSortState()
	{
		return m_SelectedSortState;
	}


	//------------------------------------------------------
	// このダイアログ独自の処理.
	//------------------------------------------------------
	protected override void BeforeOpen()
	{
		// 結果を破棄.
		this.m_Answor = eAnswer.eNone;

		// タッチ防止.
		m_Blocker.enabled = true;
	}
	protected override void BeforeClose()
	{
		// 結果を破棄.
		this.m_Answor = eAnswer.eNone;
	}
	protected override void JustClose()
	{
		// タッチ防止OFF.
		m_Blocker.enabled = false;
	}
	//------------------------------------------------------

	/// <summary>
	/// ソートタイプの変更.
	/// </summary>
	/// <param name="state">ソートタイプ</param>
	public void SetSortState(UnitEditListController.eSortState state)
	{
		// 選択背景初期化.
		foreach( var val in m_SpriteButtonBackArray )
		{
			if(val != null)
			{
				val.spriteName = SPRITENAME_BUTTON_OFF;
			}
		}

		// eMax highlights no button and leaves every background OFF. Any other state is used
		// directly as an index into m_SpriteButtonBackArray, so that array's order must follow the
		// eSortState enum.
		if (state != UnitEditListController.eSortState.eMax)
		{
			// 表示更新.
			m_SpriteButtonBackArray[(int)state].spriteName = SPRITENAME_BUTTON_ON;
		}

		m_SelectedSortState = state;
	}




	//--------------------
	void OnClickButton( GameObject go )
	{
		// A name not listed here leaves both the sort state and the answer unchanged.
		switch( go.name )
		{
			// ソートタイプ変更.
		case "ButtonAttack":
			SetSortState(UnitEditListController.eSortState.eAttack);
			break;
		case "ButtonCost":
			SetSortState(UnitEditListController.eSortState.eCost);
			break;
		case "ButtonDefence":
			SetSortState(UnitEditListController.eSortState.eDefence);
			break;
		case "ButtonFamily":
			SetSortState(UnitEditListController.eSortState.eFamily);
			break;
		case "ButtonGet":
			SetSortState(UnitEditListController.eSortState.eGet);
			break;
		case "ButtonInteligence":
			SetSortState(UnitEditListController.eSortState.eInteligence);
			break;
		case "ButtonJob":
			SetSortState(UnitEditListController.eSortState.eJob);
			break;
		case "ButtonLevel":
			SetSortState(UnitEditListController.eSortState.eLevel);
			break;
		case "ButtonRarity":
			SetSortState(UnitEditListController.eSortState.eRarity);
			break;
		case "ButtonSoldier":
			SetSortState(UnitEditListController.eSortState.eSoldier);
			break;
		case "ButtonName":
			SetSortState(UnitEditListController.eSortState.eName);
			break;

			// 終了.
		case "ButtonClose":
			this.m_Answor = eAnswer.eClose;
			break;
		case "ButtonDecide":
			this.m_Answor = eAnswer.eDecide;
			break;
		}
	}
	//--------------------
}
