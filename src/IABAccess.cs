using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Google Play課金アクセスクラス: the game's wrapper over the store plug-in (Prime31.GoogleIAB).
/// A product bought in the store is reported to the game's server (Shop.Purchase_At_Google_Play), which grants
/// the ryo, and only then consumed in the store. A purchase the store still holds (bought, but not reported or not
/// consumed, e.g. the app was closed on the way) is found by checkPurchaseQuery and reported the same way.
/// The Is* flags tell the state of the last PurchaseProduct or checkPurchaseQuery.
/// </summary>
public class IABAccess
{
	private enum eState
	{
		eNone = 0,
		eWaiting,
		eSucceeded,
		eFailed,
		eCancelled,
		eNotSupported,
	}

	private static IABAccess mInstance = null;

	public static IABAccess Instance
	{
		get
		{
			if( mInstance == null )
			{
				mInstance = new IABAccess();
			}
			return mInstance;
		}
	}

	private eState m_State = eState.eNone;

	// Purchases to report to the server and consume, in order; the first is the one in progress.
	private List<Prime31.GooglePurchase> m_ReportList = new List<Prime31.GooglePurchase>();

	private IABAccess()
	{
		Prime31.GoogleIAB.purchaseSucceededEvent += purchaseSucceeded;
		Prime31.GoogleIAB.purchaseFailedEvent += purchaseFailed;
		Prime31.GoogleIAB.queryInventorySucceededEvent += queryInventorySucceeded;
		Prime31.GoogleIAB.consumePurchaseSucceededEvent += consumePurchaseSucceeded;
		Prime31.GoogleIAB.consumePurchaseFailedEvent += consumePurchaseFailed;
	}

	public bool IsWaitingPurchase		{ get { return ( m_State == eState.eWaiting ); } }
	public bool IsPurchaseSucceeded		{ get { return ( m_State == eState.eSucceeded ); } }
	public bool IsPurchaseFailed		{ get { return ( m_State == eState.eFailed ); } }
	public bool IsPurchaseCancelled		{ get { return ( m_State == eState.eCancelled ); } }
	public bool IsPurchaseNotSupported	{ get { return ( m_State == eState.eNotSupported ); } }

	//購入
	public void PurchaseProduct( string productId, string payload )
	{
		m_State = eState.eWaiting;
		Prime31.GoogleIAB.purchaseProduct( productId, payload );
	}

	//未処理の購入の確認(商品IDのリスト)
	public void checkPurchaseQuery( ArrayList productIdList )
	{
		m_State = eState.eWaiting;
		Prime31.GoogleIAB.queryInventory( (string[])productIdList.ToArray( typeof(string) ) );
	}

	//******************************************************************
	//コールバック系
	//******************************************************************
	void purchaseSucceeded( Prime31.GooglePurchase purchase )
	{
		m_ReportList.Add( purchase );
		KickPurchaseReport();
	}

	void purchaseFailed( string error, int response )
	{
		Debug.Log( "IABAccess purchase failed: " + response + " " + error );
		if( response == Prime31.GoogleIAB.RESPONSE_USER_CANCELED )
		{
			m_State = eState.eCancelled;
		}
		else if( response == Prime31.GoogleIAB.RESPONSE_BILLING_UNAVAILABLE )
		{
			m_State = eState.eNotSupported;
		}
		else
		{
			m_State = eState.eFailed;
		}
	}

	void queryInventorySucceeded( List<Prime31.GooglePurchase> purchases )
	{
		if( purchases.Count == 0 )
		{
			m_State = eState.eNone;
			return;
		}
		m_ReportList.AddRange( purchases );
		KickPurchaseReport();
	}

	// The server grants the ryo for the first purchase of the list.
	private void KickPurchaseReport()
	{
		Prime31.GooglePurchase purchase = m_ReportList[0];
		GameServer.Shop.Purchase_At_Google_Play( CallbackPurchaseReport, purchase.productId, purchase.purchaseToken, GameServer.eRetry.DialogRetry );
	}

	private void CallbackPurchaseReport( RDHBase rd )
	{
		if( rd.IsErrorHappened() || rd.GetResult() != GameServer.eResult.SUCCESS )
		{
			// Not consumed: the store keeps it, and the next checkPurchaseQuery reports it again.
			m_ReportList.Clear();
			m_State = eState.eFailed;
			return;
		}

		RDHShopPurchase_At_Google_Play result = (RDHShopPurchase_At_Google_Play)rd;
		UserDataManager.Instance.GetPlayerDataManager().ryo = result.limitedRyo + result.unlimitedRyo;

		Prime31.GoogleIAB.consumeProduct( m_ReportList[0].productId );
	}

	void consumePurchaseSucceeded( Prime31.GooglePurchase purchase )
	{
		m_ReportList.RemoveAt( 0 );
		if( m_ReportList.Count > 0 )
		{
			KickPurchaseReport();
			return;
		}
		m_State = eState.eSucceeded;
	}

	void consumePurchaseFailed( string error )
	{
		Debug.Log( "IABAccess consume failed: " + error );
		m_ReportList.Clear();
		m_State = eState.eFailed;
	}
}
