using UnityEngine;

/// <summary>
/// The small status panel beside BattleUnitStatusWindow for buildings and for the guard on a
/// tower: name, HP gauge and the damage the target would deal to it.
/// </summary>
public class BattleUnitStatusSubWindow : MonoBehaviour
{
	public UILabel m_labelName;
	public UILabel m_labelGageValue;
	public BattleDamageGageController m_gageCtrl;
	public UISprite m_SpriteDamageBar;		// 予測ダメージ

	private UITweener m_TweenPos;
	private BattleUnit m_unit;

	public bool disp { get; private set; }

	public bool tweening
	{ get { return m_TweenPos != null && m_TweenPos.enabled; } }

	void Start()
	{
		m_TweenPos = GetComponent<TweenPosition>();
	}

	void OnTweenEnd( UITweener tween )
	{
		disp = ( tween.direction == AnimationOrTween.Direction.Forward );
	}

	/// <summary>
	/// Shows the unit; with a target whose attack range covers the unit, also the damage it would
	/// deal (the minimum of BattleUnit.AttackElement), which is returned.
	/// </summary>
	public int UpdateInfo( BattleUnit unit, BattleUnit targetUnit )
	{
		m_unit = unit;
		m_labelName.text = unit.userName;
		m_labelGageValue.text = Mathf.Min( unit.HP, 99999 ) + "/" + Mathf.Min( unit.maxHP, 99999 );
		m_gageCtrl.Init();
		m_gageCtrl.AdjustSize( (float)unit.HP / (float)unit.maxHP );

		float dmg_point = 0f;
		if( targetUnit != null )
		{
			int[][] rangeMap = targetUnit.GetAttackRange( true );
			int x = (int)unit.GetGridPos().x;
			int y = (int)unit.GetGridPos().y;
			if( x >= 0 && y >= 0 && x < rangeMap.Length && y < rangeMap[x].Length && rangeMap[x][y] >= 0 )
			{
				dmg_point = Mathf.Max( 0f, new BattleUnit.AttackElement( targetUnit, unit, 0, null, false ).totalMinDamage );
			}
		}
		m_SpriteDamageBar.gameObject.SetActive( dmg_point > 0f );
		m_SpriteDamageBar.fillAmount = Mathf.Min( 1f, 1f - (float)unit.HP / (float)unit.maxHP + dmg_point / unit.maxHP );
		return (int)dmg_point;
	}

	// HPゲージを init_hp から今のHPへ動かす
	public void AnimDamageGage( BattleUnit src_unit, int init_hp )
	{
		m_unit = src_unit;
		m_gageCtrl.SetValueWithAnim( (float)src_unit.HP / (float)src_unit.maxHP, init_hp, src_unit.HP );
	}

	/// <summary>
	/// alone is true when the panel stands in place of the main one (a building) and false when it
	/// opens beside it (a tower guard); it opens the same way in both cases.
	/// </summary>
	public void Open( bool reset, bool alone )
	{
		if( reset )
		{
			BattleMainManager.ResetTween( gameObject, true, BattleMainManager.TWGRP_StatusSWnd );
		}
		BattleMainManager.PlayTween( gameObject, true, BattleMainManager.TWGRP_StatusSWnd );
	}

	public void Close()
	{
		BattleMainManager.PlayTween( gameObject, false, BattleMainManager.TWGRP_StatusSWnd );
	}
}
