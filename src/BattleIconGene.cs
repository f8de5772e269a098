/*
 * Sets the face sprite from the first atlas given, and enables a child TweenPosition when userID
 * is the local player's ID.
 */
using UnityEngine;

public class BattleIconGene : MonoBehaviour {

	public UISprite m_SpriteFace;

	public BattleIconGene()
	{}

	public void SetUp(UIAtlas[] atlas, string name, int userID)
	{
		if (LocalSaveDataManager.Instance.GetSystemData().playerID == userID){
			TweenPosition tweenPos = transform.GetComponentInChildren<TweenPosition>();
			tweenPos.enabled = true;
		}
		m_SpriteFace.atlas = atlas[0];
		m_SpriteFace.spriteName = name;
	}
}
