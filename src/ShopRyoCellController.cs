/*
 * Cell view that shows one shop item's quantity and price as text with fixed unit suffixes.
 */
using UnityEngine;

public class ShopRyoCellController : MonoBehaviour
{
	public UILabel m_LabelCostNum = null;				// コスト.
	public UILabel m_LabelRyoNum = null;				// 数量.

	/**
	 * 商品の数量を格納.
	 */
	public void SetRyo(int ryo)
	{
		m_LabelRyoNum.text = ryo.ToString() + "個";
	}

	/**
	 * 商品の金額を格納.
	 */
	public void SetCost(int cost)
	{
		m_LabelCostNum.text = cost.ToString() + "円";
	}
}
