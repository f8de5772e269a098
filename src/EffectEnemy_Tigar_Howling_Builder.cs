/*
 * Plays a roar as ripples spreading out from the anchor point. Construct creates a ripple builder
 * whose birth rate scales with the ripple count, and SetRule, SetPos and SetRot must be called
 * before Request. Request copies the radii, length, UVs and colors into the ripple rule only when
 * the effect is idle, then orients and starts the ripples. Update advances them each frame and
 * calls Kill once the ripple builder reports nothing alive.
 */
using UnityEngine;

/// <summary>
/// エフェクト敵：タイガー咆哮
/// </summary>
public class EffectEnemy_Tigar_Howling_Builder : EffectBuilderBase {
	//-------------------------------------
	[System.Serializable]
	public class Rule {
		public float		startRadius;	//円の開始直径
		public float		endRadius;		//円の終了直径
		public float		length;
		public UVRect[]		rippleUVRect;	//リップルエフェクト基本UV
		public ColorSet[]	rippleColor;	//リップルエフェクト基本色
	}
	//-------------------------------------
	protected EffectBulgeRippleBuilder		m_ripple;		//リップルエフェクトビルダーホルダークラス
	protected EffectBulgeRippleBuilder.Rule m_rippleRule;	//適用中のリップルエフェクトルール
	
	protected EffectEnemy_Tigar_Howling_Builder.Rule	m_rule;	//適用中のルール
	protected Vector3 		m_pos;				//エフェクト配置座標
	protected Vector3 		m_rot;				//エフェクト配置回転
	//-------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='effectRenderer'>エフェクトレンダラークラス</param>
	public bool Construct( EffectMeshRenderer effectRenderer, int rippleCount )
	{
		if( effectRenderer==null ){
			return false;
		}
		EffectMeshRenderer[] effectMeshRendererArr = new EffectMeshRenderer[1];
		effectMeshRendererArr[0] = effectRenderer;
		return Construct( effectMeshRendererArr, rippleCount );
	}
	public bool Construct( EffectMeshRenderer[] effectRenderer, int rippleCount )
	{
		if( effectRenderer==null ){
			return false;
		}
		//ビルダー設定
		m_rippleRule = new EffectBulgeRippleBuilder.Rule();
		m_rippleRule.moveType			= EffectHelper.MOVE_TYPE.NORMAL;
		// The birth rate scales with the pool size, so 10 ripples give 0.03 * 10 = 0.3.
		m_rippleRule.birthRate			= 0.03f*rippleCount;
		m_rippleRule.birthRadius		= new RangeF();
		m_rippleRule.deadRadius			= new RangeF();
		// Ripples start flat; Request sets their final height from the rule's length.
		m_rippleRule.birthHeight		= new RangeF(0, 0);
		m_rippleRule.deadHeight			= new RangeF();
		m_rippleRule.lifeSpanSec		= new RangeF( 0.3f, 0.3f );
		m_rippleRule.uv					= null;
		m_rippleRule.color				= null;
		m_rippleRule.fadeInFlg			= false;
		
		m_ripple = new EffectBulgeRippleBuilder();
		m_ripple.Construct(effectRenderer, new EffectBulgeRippleBuilder.InitParam(rippleCount));
		m_ripple.SetRule(m_rippleRule);

		return true;
	}
	/// <summary>
	/// 破棄
	/// </summary>
	public void Dest()
	{
		m_ripple.Dest();
	}
	//------------------------------------------------------------
	/// <summary>
	/// ルールの適用
	/// </summary>
	/// <param name='rule'>エフェクトの生成条件を設定したルールクラス</param>
	public void SetRule(EffectEnemy_Tigar_Howling_Builder.Rule rule)
	{
		m_rule = rule;
	}
	//------------------------------------------------------------
	/// <summary>
	/// 座標設定
	/// </summary>
	/// <param name='pos'>エフェクト配置座標</param>
	public void SetPos(Vector3 pos)
	{
		m_pos = pos;
	}
	//------------------------------------------------------------
	/// <summary>
	/// 回転設定
	/// </summary>
	/// <param name='rot'>エフェクト配置回転</param>
	public void SetRot(Vector3 rot)
	{
		m_rot = rot;
	}
	//------------------------------------------------------------
	/// <summary>
	/// 消滅処理
	/// </summary>
	public override bool Kill()
	{
		if( !IsAlive() ){
			return false;
		}
		
		// Returns false when already idle; otherwise it ends the ripples before clearing the base
		// state.
		m_ripple.Kill();
		
		base.Kill();
		return true;
	}
	/// <summary>
	/// 生成処理
	/// </summary>
	public override bool Request()
	{
		// While the effect is alive, the rule is left as it is and only the position, rotation and
		// a new request are applied, so a running effect can be triggered again.
		if( !IsAlive() ){
			// ジェネレータのRULE設定
			m_rippleRule.birthRadius.min	= m_rule.startRadius*0.95f;
			m_rippleRule.birthRadius.max	= m_rule.startRadius*1.05f;
			m_rippleRule.deadRadius.min		= m_rule.endRadius*0.95f;
			m_rippleRule.deadRadius.max		= m_rule.endRadius*1.05f;
			m_rippleRule.deadHeight.min		= m_rule.length;
			m_rippleRule.deadHeight.max		= m_rule.length;
			m_rippleRule.uv					= m_rule.rippleUVRect;
			m_rippleRule.color				= m_rule.rippleColor;
		}
		// エフェクトのパラメータ設定
		m_ripple.SetPos(m_pos);
		// Tilts the ripple 90 degrees about X within the frame given by m_rot, then passes the
		// result back as Euler angles.
		m_ripple.SetRot((Quaternion.Euler(m_rot)*Quaternion.Euler(90,0,0)).eulerAngles);
		m_ripple.Request();
		m_isAlive = true;
		return true;
	}
	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		if( !IsAlive() ){
			return;
		}
		int aliveCount = 0;
		
		//パーツのビルド
		m_ripple.Update();
		
		// Kill is called as soon as the ripple builder is no longer alive.
		aliveCount += (m_ripple.IsAlive() ? 1 : 0);
		if( aliveCount==0 ){
			Kill();
		}
	}
	//------------------------------------------------------------
}
