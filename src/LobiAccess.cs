/*
 * Keeps one static instance through which callers read or clear a stored player ID and open the
 * community chat via LobiCommunityBridge.
 */
using UnityEngine;

//Lobiアクセスクラス
public class LobiAccess : MonoBehaviour {

	//-----------------------------------------
	//■ 変数
	//----------------------------------------- 

	protected int received_player_id;

	//-----------------------------------------
	//■ メソッド
	//-----------------------------------------
	public static LobiAccess mInstance = null;
	public static LobiAccess Instance { get { return mInstance; } }

	void Awake()
	{
		// Only the first instance to wake is kept, and later ones leave Instance unchanged.
		if( mInstance == null ) mInstance = this;
	}

	//プレイヤーIDの取得
	public int GetReceivedPlayerID()
	{
		return received_player_id;
	}

	//プレイヤーIDリセット
	public void ResetReceivedPlayerID()
	{
		received_player_id = 0;
	}

	//起動
	public void Setup()
	{
	}

	//チャット開始
	public void StartChat()
	{
		LobiCommunityBridge.officialCommunityHandler();
	}
}
