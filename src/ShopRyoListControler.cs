/*
 * Lists purchasable shop items in a scrolling grid and runs a purchase as a chain of server calls
 * followed by a store purchase. In window mode, the list must already be filled by SetItemList
 * before setup. In full-screen mode, the list is fetched from the server first. A button press
 * stores the selected index and sends Prepare_Purchase. Its callback requests a payload, and the
 * payload callback starts the store purchase. AfterUpdateMain then polls the purchase flags each
 * frame and opens a result dialog. m_State gates which step is active, and m_Answer is read once
 * by the owner through GetAnswer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ShopRyoListControler : CastleMenuListController
{
	public	enum eAnswer
	{
		eNone = 0,
		eUpdateRyo,
		eBack,
	}
	
	/// <summary>
	/// Only eMain allows a return to the title.
	/// </summary>
	public enum eState
	{
		eWaitShopGetList = 0,
		eMain,
		eWaitShopPreparePurchase,
		eWaitShopGetPayLoad,
		eWaitShopGetProductData,
		eWaitShopParchaseProduct,
		eSuccess,

		eErrorShopGetList,
		eErrorShopGetPayLoad,
		eErrorShopParchaseProduct,
	};

	/// <summary>
	/// Sixteen cells are recycled across rows of four, and each row is 245 units tall.
	/// </summary>
	private const int	CELLNUM			= 16;
	private const int	CELLHEIGHT		= 245;
	private const int	CELLMAXPERLINE	= 4;	// 最大数.
	private const int	CELLCHANGEOFFSET= -200;
	
	public ShopRyoCellController[] m_ButtonArray = null;	// ポン菓子の数だけ登録.
	public GameObject m_TouchBlocker = null;				// タッチブロッカー.
	public bool	m_bWindow = true;	// フェードが必要なのかどうかの判定.

	/// <summary>
	/// A 492-unit-high clip fits two 245-unit rows, which is eight cells at four per row.
	/// </summary>
	readonly Vector4 CLIPRANGE = new Vector4(0, 0, 900, 492);
	// クリッピングの範囲.
	
	private eAnswer m_Answer = eAnswer.eNone;				// 回答.
	
	private eState	m_State = eState.eMain;					// 状態.

	private List<RDHTypes.ShopItem>	m_ItemList = new List<RDHTypes.ShopItem>();		// 商品一覧リスト.
	/// <summary>
	/// Used as an index into m_ItemList by every purchase step, so it must stay unchanged until the
	/// purchase finishes.
	/// </summary>
	private int	m_SelectedIndex;														// 選択した商品のインデックス.
	private string m_PayLoad;

	/// <summary>
	/// Replaces the whole list and keeps only the items whose platform value is 2.
	/// </summary>
	public void SetItemList(RDHTypes.ShopItem[] itemArray)
	{
		m_ItemList.Clear();
		
		foreach(RDHTypes.ShopItem inItem in itemArray)
		{
			// 商品一覧データリストにAndroid用のデータを格納.
			if(inItem.platform == 2)
			{
				m_ItemList.Add(inItem);
			}
		}
	}
	
	/**
	 * セットアップ後に呼ばれる関数.
	 */
	protected override void AfterSetup(CastleListManager.eState state)
	{
		// The same object serves several list states, so it deactivates itself for every state
		// other than eShopRyo.
		if(state != CastleListManager.eState.eShopRyo)
		{
			this.gameObject.SetActive(false);
			return;
		}
		else
		{
			this.gameObject.SetActive(true);
		}

		m_Answer = eAnswer.eNone;

		// 窓かフルスクリーンか.
		if(m_bWindow == false)
		{
			// ローディング稼働.
			LoadingIndicater.Instance.Activate(true);
			
			// 商品一覧を取得.
			KickShopGetList();
			
			// 状態を変更.
			m_State = eState.eWaitShopGetList;
		}
		else
		{
			// サーバーで受け取ったShopItemListを使用して表示を作成する.
			SetupRoop(m_ItemList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET , CLIPRANGE, ListControler.ScrollType.eVertical);
			
			// セルの更新.
			UpdateCell();
			
			// 状態を変更.
			m_State = eState.eMain;
			
			// 矢印の座標更新.
			if(m_ItemList.Count > 8)
			{
				m_ArrowController.Disp();
				m_ArrowController.m_DraggeblePanel = m_DraggablePanel;
			}
			else
			{
				m_ArrowController.Hide();
				m_ArrowController.m_DraggeblePanel = null;
			}
		}
	}
	
	/**
	 * メイン中に呼ばれる関数
	 */
	protected override void AfterUpdateMain()
	{
		// ステートによって分岐.
		switch(m_State)
		{
		case eState.eWaitShopGetList:
			break;
			
		case eState.eMain:
			break;
		case eState.eWaitShopPreparePurchase:
			break;
		case eState.eWaitShopGetPayLoad:
			break;
			
		case eState.eWaitShopGetProductData:
			break;
			
		case eState.eWaitShopParchaseProduct:
			// 購入がキャンセルされたかどうか.
			if(IABAccess.Instance.IsPurchaseCancelled == true)
			{
				LoadingIndicater.Instance.Deactivate();
				ErrorWindow.Instance.SetText("購入を中止しました。");
				// 購入成功か失敗かの状態を作成.
				ErrorWindow.Instance.Open();
				m_State = eState.eErrorShopParchaseProduct;
			}
			// 購入に失敗したかどうか.
			else if(IABAccess.Instance.IsPurchaseFailed == true || IABAccess.Instance.IsPurchaseNotSupported == true)
			{
				LoadingIndicater.Instance.Deactivate();
				ErrorWindow.Instance.SetText("購入に失敗しました。");
				// 購入成功か失敗かの状態を作成.
				ErrorWindow.Instance.Open();
				m_State = eState.eErrorShopParchaseProduct;
			}
			// 購入待機中かどうか.
			else if(IABAccess.Instance.IsWaitingPurchase == true)
			{
				// 待機中なので、特別すること無し.
			}
			// 購入に成功しているかどうか・
			else if(IABAccess.Instance.IsPurchaseSucceeded == true)
			{
				LoadingIndicater.Instance.Deactivate();
				ErrorWindow.Instance.SetText("購入に成功しました。");
				// 購入成功か失敗かの状態を作成.
				ErrorWindow.Instance.Open();

				// The item at m_SelectedIndex is reported with its product id and price.
				m_State = eState.eSuccess;
				
				// 課金データを送る.
				//eventType/itemId/itemName/amount/count
				FoxPlugin.addParameter("_sku", m_ItemList[m_SelectedIndex].productId);
				FoxPlugin.addParameter("_price", m_ItemList[m_SelectedIndex].price.ToString());
				FoxPlugin.sendLtv(2393, LocalSaveDataManager.Instance.GetSystemData().playerID.ToString());
				FoxPlugin.sendEventPurchase("Android", null, null, null, m_ItemList[m_SelectedIndex].productId, m_ItemList[m_SelectedIndex].name, m_ItemList[m_SelectedIndex].price, 1, "JPY");
			}
			break;
			
		case eState.eSuccess:
			// エラーウィンドウから、帰ってきたかどうか.
			if(ErrorWindow.Instance.IsPushButton() == true)
			{
				// 閉じたら.
				ErrorWindow.Instance.Close();

				m_TouchBlocker.SetActive(false);

				// 回答を設定.
				m_Answer = eAnswer.eUpdateRyo;

				// ＳＥ再生.
				SoundManager.Instance.PlaySe(8, 1.0f, 1.0f);
				
				m_State = eState.eMain;

			}
			break;
			
		case eState.eErrorShopParchaseProduct:
			// エラーウィンドウから、帰ってきたかどうか.
			if(ErrorWindow.Instance.IsPushButton() == true)
			{
				// 閉じたら.
				ErrorWindow.Instance.Close();
				
				m_TouchBlocker.SetActive(false);
				
				m_State = eState.eMain;
			}
			break;
			
		case eState.eErrorShopGetPayLoad:
			// エラーウィンドウから、帰ってきたかどうか.
			if(ErrorWindow.Instance.IsPushButton() == true)
			{
				// 閉じたら.
				ErrorWindow.Instance.Close();
				
				m_TouchBlocker.SetActive(false);
				
				m_State = eState.eMain;
			}
			break;
		}
	}

	/**
	 * 商品一覧取得要求を飛ばす関数(Base)
	 */
	private void KickShopGetList()
	{
		GameServer.Shop.Get_List(CallbackShopGetList, GameServer.eRetry.DialogCancel, null);
	}
	
	/**
	 * 商品一覧取得時に呼ばれる関数
	 */
	private void CallbackShopGetList(RDHBase rd)
	{
		// On an error or a result that is not SUCCESS, the answer becomes eBack so the owner
		// leaves the screen.
		RDHShopGet_List	tempRD = (RDHShopGet_List)rd;
		if(tempRD.IsErrorHappened() == true){
			m_Answer = eAnswer.eBack;
			return;
		}
		if(tempRD.GetResult() != GameServer.eResult.SUCCESS){
			m_Answer = eAnswer.eBack;
			return;
		}

		// 商品分類からポン菓子(リスクガード(2))データのみ格納.
		SetItemList(tempRD.shopItems);

		// シェアアイテムの一覧を設定
		SetupRoop(m_ItemList.Count, CELLNUM, CELLHEIGHT, CELLMAXPERLINE, CELLCHANGEOFFSET , CLIPRANGE, ListControler.ScrollType.eVertical);
		// After the list is rebuilt, the loading indicator stops and the fade-out runs.
		UpdateCell();

		// ローディング停止.
		LoadingIndicater.Instance.Deactivate();

		// フェードアウトさせる.
		LoadAnimManager.Instance.FadeOut();
		
		// 状態を変更.
		m_State = eState.eMain;
		
		// 矢印の座標更新.
		if(m_ItemList.Count > 8)
		{
			m_ArrowController.Disp();
		}
		else
		{
			m_ArrowController.Hide();
		}
	}

	/**
	 * ペイロード取得要求を飛ばす関数(Base)
	 */
	private void KickShopGetPayload()
	{
		GameServer.Shop.Get_Payload(CallbackShopPayLoad, GameServer.eRetry.DialogCancel, null);
	}
	
	/**
	 * ペイロード取得時に呼ばれる関数
	 */
	private void CallbackShopPayLoad(RDHBase rd)
	{
		RDHShopGet_Payload	tempRD = (RDHShopGet_Payload)rd;
		if(tempRD.IsErrorHappened() == true)
		{
			// Every error path must hide the loading indicator and the touch blocker and return to
			// eMain, otherwise the screen stays locked.
			LoadingIndicater.Instance.Deactivate();
			// The loading indicator and touch blocker are switched on in OnClickButton.
			m_TouchBlocker.SetActive(false);
			m_State = eState.eMain;
			return;
		}
		
		if(tempRD.GetResult() != GameServer.eResult.SUCCESS){
			LoadingIndicater.Instance.Deactivate();
			m_TouchBlocker.SetActive(false);
			m_State = eState.eMain;
			return;
		}
		
		// ペイロードを保存.
		m_PayLoad = tempRD.payload;
		
		// 購入処理へ移行.
		KickShopParchaceProduct();
		
		// 待ち状態へ移行.
		m_State = eState.eWaitShopParchaseProduct;
	}

	/**
	 * 商品データ取得要求を飛ばす関数.
	 */
	private void KickShopGetProductData()
	{
	}

	/**
	 * 購入準備を飛ばす関数.
	 */
	private void KickShopPrepareParchace()
	{
		GameServer.Shop.Prepare_Purchase(CallbackShopPrepareParchace, m_ItemList[m_SelectedIndex].productId,
		                                 2, GameServer.eRetry.DialogCancel, null);
	}
	
	/**
	 * 購入準備時に呼ばれるコールバック
	 */
	private void CallbackShopPrepareParchace(RDHBase rd)
	{
		// A failure at the prepare step cancels the whole purchase and unlocks the screen, like
		// the payload error paths.
		if(rd.IsErrorHappened() == true || rd.GetResult() != GameServer.eResult.SUCCESS)
		{
			// エラー起動時には行わない処理
			LoadingIndicater.Instance.Deactivate();
			m_TouchBlocker.SetActive(false);
			
			m_State = eState.eMain;
			
			return;
		}
		
		KickShopGetPayload();
		
		m_State = eState.eWaitShopGetPayLoad;
	}

	/**
	 * 商品の購入要求を飛ばす関数(GooglePlay)
	 */
	private void KickShopParchaceProduct()
	{
		// Google Playで購入を呼び出す
		IABAccess.Instance.PurchaseProduct(m_ItemList[m_SelectedIndex].productId, m_PayLoad);
	}
	
	/**
	 * セル更新時に呼ばれる関数
	 */
	protected override void UpdateCell()
	{
		// 表示させるボタンをインデックス取得.
		int	dispNum	    = m_ItemList.Count;
		int currentLoop = this.GetCurrentLoopNum();
		// Each scroll loop moves the first shown item by one row of four. For example, at loop 2,
		// button i shows item 8 + i, and buttons past the end of the list are hidden.
		int cellIndex   = currentLoop * CELLMAXPERLINE;
		
		for(int i = 0; i < m_ButtonArray.Length;i++)
		{
			int	arrayIndex = cellIndex+i;

			// アイテムを持っているか.
			if(arrayIndex < dispNum)
			{
				// 説明等.
				m_ButtonArray[i].gameObject.SetActive(true);
				UpdateButtonDisp(m_ButtonArray[i], m_ItemList[arrayIndex]);
			}
			else
			{
				m_ButtonArray[i].gameObject.SetActive(false);
			}
		}
	}
	
	/**
	 * ボタンの表示を更新します(商品表示)
	 */
	private void UpdateButtonDisp(ShopRyoCellController button, RDHTypes.ShopItem param)
	{
		button.SetRyo(param.quantity);
		button.SetCost(param.price);
	}
	
	/**
	 * 消去時に呼ばれる
	 */
	protected override void AfterDelete()
	{
		// 回答を無しに設定.
		m_Answer = eAnswer.eNone;

		// 外れるようにする.
		m_DraggablePanel.restrictWithinPanel = true;
		m_DraggablePanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
	}
	
	/**
	 * ボタンをおした際に呼ばれる関数.
	 */
	private void OnClickButton(GameObject go)
	{
		// The pressed button's position is found first and then offset by the current row. For
		// example, button 5 at loop 1 selects item 9.
		int index = -1;
		
		// チェック.
		for(int i = 0;i < m_ItemList.Count;i++)
		{
			if(go == m_ButtonArray[i].gameObject)
			{
				index = i;
				break;
			}
		}
		
		// NOTE：　CELLMAXPERLINE は 4.
		index += CELLMAXPERLINE*GetCurrentLoopNum();
		
		// 選択したインデックスを保存.
		m_SelectedIndex = index;
		
		// 購入の処理を飛ばす.
		KickShopPrepareParchace();
		
		// 操作できないようにする.
		m_TouchBlocker.SetActive(true);

		// ローディングを回す.
		LoadingIndicater.Instance.Activate(true);
	}
	
	/// <summary>
	/// Read-and-reset: each answer is returned once, and later calls return eNone.
	/// </summary>
	public override int GetAnswer()
	{
		eAnswer answer = m_Answer;
		m_Answer = eAnswer.eNone;
		return (int)answer;
	}
	
	/**
	 * タイトルボタンを押せるかどうかの取得.
	 */
	public override bool IsReturnTitleEnable()
	{
		return (m_State == eState.eMain);
	}
}
