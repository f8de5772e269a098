/*
 * Holds a player's card collection as three lists: owned card instances, management IDs of cards
 * flagged as new, and card-type IDs ever acquired. Cards arrive from server responses, from raw
 * structures, or from JSON written by ExportJson, and ImportJson reads all three lists back. Add
 * flags a card as new and records its type as acquired, while Remove and MarkOldCard drop the new
 * flag. Lookups by management ID stop at the first matching card.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// カードを管理するクラス
/// </summary>
public class CardManager
{
	/// <summary>
	/// カードデータリスト
	/// </summary>
	private List<CardData>	m_CardList;
	
	/// <summary>
	/// NEWカードリスト
	/// </summary>
	private List<int> m_NewCardManagementIDList;

	/// <summary>
	/// 獲得済みカードリスト
	/// </summary>
	private List<int>	m_GotCardIDList;

	
	public CardManager()
	{
		m_CardList = new List<CardData>();
		m_NewCardManagementIDList = new List<int>();
		m_GotCardIDList = new List<int>();
	}
	
	public CardManager( IList<CardData> data )
	{
		// The list is copied, so later changes to the caller's list do not reach m_CardList.
		m_CardList = new List<CardData> (data);
		m_NewCardManagementIDList = new List<int>();
		m_GotCardIDList = new List<int>();
	}

	/// <summary>
	/// Replaces only the card list; the new and acquired lists are left as they are.
	/// </summary>
	public void Import( IList<CardData> data )
	{
		m_CardList = new List<CardData> (data);
	}
	
	/// <summary>
	/// Appends the server's cards to the existing list without clearing it, then keeps only the new
	/// flags whose IDs appear in the response. Example: new flags {5, 9} and server cards 5 and 7
	/// leave the new list as {5}.
	/// </summary>
	public void Import(RDHCommanderGetlist rdh)
	{
		List<int> serverIDList = new List<int> ();
		foreach (RDHTypes.DeckCard card in rdh.commanders){
			m_CardList.Add(new CardData(card) );
			
			serverIDList.Add(card.manageId);
		}
		
		List<int> refreshNew = new List<int>();
		foreach(int id in m_NewCardManagementIDList){
			if (serverIDList.Contains(id)){
				refreshNew.Add(id);
			}
		}
		m_NewCardManagementIDList = refreshNew;
	}
	
	/// <summary>
	/// Same steps as the commander-list import, applied to the full player response.
	/// </summary>
	public void Import(RDHPlayerGet_All rdh)
	{
		List<int> serverIDList = new List<int> ();
		foreach (RDHTypes.DeckCard card in rdh.commanders){
			m_CardList.Add(new CardData(card) );
			
			serverIDList.Add(card.manageId);
		}
		
		List<int> refreshNew = new List<int>();
		foreach(int id in m_NewCardManagementIDList){
			if (serverIDList.Contains(id)){
				refreshNew.Add(id);
			}
		}
		m_NewCardManagementIDList = refreshNew;
	}

	public void Import( CardDataStructure[] list )
	{
		// The list is rebuilt from scratch, so a null array leaves it empty.
		m_CardList = new List<CardData>();
		if (list != null){
			foreach (CardDataStructure dataRaw in list)
			{
				m_CardList.Add(new CardData(dataRaw));
			}
		}
	}
	
	/// <summary>
	/// Jsonからのデータ復元.
	/// </summary>
	/// <param name="card">Card.</param>
	/// <param name="newCard">New card.</param>
	/// <param name="gotCard">Got card.</param>
	public void ImportJson(string card, string newCard, string gotCard)
	{
		// カードリスト
		CardDataStructure[] cards = JsonMapper.ToObject<CardDataStructure[]>(card);
		// The card list is replaced first; the new and acquired lists are then cleared and
		// refilled from their own JSON arrays.
		Import(cards);
		
		// Newカード
		m_NewCardManagementIDList.Clear();
		IList<int> temp = JsonMapper.ToObject<int[]>(newCard);
		foreach (int managementID in temp)
		{
			m_NewCardManagementIDList.Add(managementID);
		}
		
		// 獲得済みカード
		m_GotCardIDList.Clear();
		temp = JsonMapper.ToObject<int[]>(gotCard);
		foreach (int cardID in temp)
		{
			m_GotCardIDList.Add(cardID);
		}
	}
	
	public void ExportJson(out string card, out string newCard, out string gotCard)
	{
		List<CardDataStructure> cards = new List<CardDataStructure>();
		if (m_CardList != null){
			foreach (CardData data in m_CardList){
				// Only the raw structure of each card is serialized, which matches the array type
				// that ImportJson reads back.
				cards.Add(data.m_dataRaw);
				
			}
		}
		card = JsonMapper.ToJson(cards.ToArray());
		newCard = JsonMapper.ToJson(m_NewCardManagementIDList.ToArray());
		gotCard = JsonMapper.ToJson(m_GotCardIDList.ToArray());
	}

	/// <summary>
	/// クリア
	/// </summary>
	public void Clear()
	{
		// Only the card list is emptied; new flags and acquired IDs remain.
		m_CardList.Clear();
	}

	/// <summary>
	/// 司令官のIDの入っていない場合デフォルトの司令官を追加する.
	/// </summary>
	public void AddDefaultCard()
	{
		// The default commander is recorded as acquired only; no card instance is added.
		if (IsGotCard(CardParam.eID.eCommander_01000_001) == false)
		{
			m_GotCardIDList.Add((int)CardParam.eID.eCommander_01000_001);
		}
	}
	/// <summary>
	/// カード追加
	/// </summary>
	public void Add(CardData data)
	{
		m_CardList.Add(data);
		// The new flag is added on every call without a duplicate check, while acquired card IDs
		// are added once per card type.
		m_NewCardManagementIDList.Add(data.managementID);
		if (m_GotCardIDList.Contains((int)data.cardID) == false)
		{
			m_GotCardIDList.Add((int)data.cardID);
		}
	}

	/// <summary>
	/// カード削除
	/// </summary>
	public void Remove(CardData data)
	{
		// Removes only the first card with the same management ID. A null argument matches
		// nothing.
		for (int i = 0; i<m_CardList.Count; i++){
			if (data != null && m_CardList[i].managementID == data.managementID){
				m_CardList.RemoveAt(i);

				// Newにも居たら削除
				if (m_NewCardManagementIDList.Contains(data.managementID) == true )
				{
					m_NewCardManagementIDList.Remove(data.managementID);
				}
				break;
			}
		}
	}

	/// <summary>
	/// カード置き換え
	/// </summary>
	public void Replace(CardData data)
	{
		// If no card matches, nothing changes and the card is not added.
		for (int i = 0; i<m_CardList.Count; i++){
			if (data != null && m_CardList[i].managementID == data.managementID){
				m_CardList[i] = data;
				break;
			}
		}
	}

	/// <summary>
	/// NEWカードかどうか
	/// </summary>
	/// <returns><c>true</c>, NEWカード <c>false</c>, NEWカード以外.</returns>
	public bool IsNewCard(int managementID)
	{
		return m_NewCardManagementIDList.Contains(managementID);
	}

	/// <summary>
	/// 旧カードにする
	/// </summary>
	public void MarkOldCard(int managementID)
	{
		if (m_NewCardManagementIDList.Contains(managementID) == true){
			m_NewCardManagementIDList.Remove(managementID);
		}
	}
	
	public bool IsGotCard(CardParam.eID id)
	{ 
		return m_GotCardIDList.Contains((int)id);
	}

	/// <summary>
	/// 獲得済みカード数を返す
	/// </summary>
	public int GetGotCardNum()
	{
		return m_GotCardIDList.Count;
	}

	/// <summary>
	/// 全カードを配列で返す.
	/// </summary>
	public CardData[] GetAllCardArray()
	{
		return m_CardList.ToArray();
	}

	/// <summary>
	/// カード数を返す
	/// </summary>
	public int GetCardNum()
	{
		return m_CardList.Count;
	}

	/// <summary>
	/// 管理IDを指定してカードデータを返す
	/// </summary>
	/// <param name="manageid">管理ID</param>
	public CardData GetCardDataByManageId(int manageid)
	{
		int index = m_CardList.FindIndex((CardData c) => c.managementID == manageid);
		// Returns null when no card has this management ID.
		return (index >= 0) ? m_CardList[index] : null;
	}

	/// <summary>
	/// 選択中の城主(カード)を返す
	/// </summary>
	public CardData GetSelectedCityLordData()
	{
		int manageid = UserDataManager.Instance.GetSelectedCastleDataManager().loadManageID;
		// An ID of zero or below means no lord is selected, so null is returned without a lookup.
		if (manageid <= 0){
			return null;
		}
		return GetCardDataByManageId(manageid);
	}
	
	/// <summary>
	/// 新規カードの数を返す
	/// </summary>
	public int GetNewCardNum()
	{
		return m_NewCardManagementIDList.Count;
	}

	/// <summary>
	/// デバッグ用データ作成
	/// </summary>
	public void DebugImport()
	{
		// Fills the list only when it is empty, with one default card per key. The new and
		// acquired lists are not touched.
		if (m_CardList.Count > 0) return;

		var keys = CardParam.GetKeys();
		foreach( var key in keys )
		{
			// デフォルトを入れる
			CardParam.eID newID = (CardParam.eID)key;
			CardData data = new CardData();
			data.Make(newID, false);
			m_CardList.Add(data);
		}
	}
}
