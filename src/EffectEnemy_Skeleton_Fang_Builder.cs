/*
 * Plays a fang strike that ends in an impact. Two billboards, one flipped, slide in toward the
 * anchor point and grow; at the halfway point sparks burst and a third billboard expands as a
 * shockwave. Construct builds the billboard and spark builders, and SetRule and SetPos must be
 * called before Request. Request loads the billboards and spark ranges from the rule and starts
 * the life rate at 1. Update runs each frame: it lowers the life rate, drives the fade, motion and
 * shockwave, and calls Kill once the main rate, the sparks and the shockwave have all run out.
 */
using UnityEngine;

/// <summary>
/// エフェクトリーパー：牙剣
/// </summary>
public class EffectEnemy_Skeleton_Fang_Builder : EffectBuilderBase {
	//-------------------------------------
	
	//-------------------------------------
    [System.Serializable]
	public class Rule {
		/// <summary>
		/// baseSize scales everything: the fang size, the spark radius, width and speed, and the
		/// shockwave's reach of 2.5 base sizes.
		/// </summary>
		public float		baseSize;			//エフェクト基本サイズ
		public float		widthScale = 1.0f;	//エフェクト横幅サイズ係数
		public float		heightScale = 1.0f;	//エフェクト全高サイズ係数
		/// <summary>
		/// The time the main life rate takes to fall from 1 to 0 in Update.
		/// </summary>
		public float		lifeSpanSec;		//エフェクト存続時間(秒)
		public Color		fangColor;			//牙エフェクト基本色
		public UVRect		fangUVRect;			//牙エフェクト基本UV
		public Color		shockwaveColor;		//衝撃波エフェクト基本色
		public UVRect		shockwaveUVRect;	//衝撃波エフェクト基本UV
		public ColorSet[]	sparkColor;			//火花エフェクト基本色
		public UVRect[]		sparkUVRect;		//火花エフェクト基本UV
	}
	//-------------------------------------
	protected Prim2DBillboardBuilder		m_primBillboard;	//牙ビルボードエフェクトビルダーホルダークラス
	protected EffectSparkLine2DBuilder		m_spark;			//火花エフェクトビルダーホルダークラス
	protected EffectSparkLine2DBuilder.Rule m_sparkRule;		//適用中の火花エフェクトルール
	protected EffectEnemy_Skeleton_Fang_Builder.Rule m_rule;			//適用中のルール
	protected Vector3 		m_pos;				//エフェクト配置座標	
	/// <summary>
	/// Counts down from 1. Above 0.5 the fangs travel in, crossing 0.5 fires the sparks and the
	/// shockwave, and below 0.5 the fangs fade out.
	/// </summary>
	protected float			m_lifeSpanRate;		//エフェクト生存時間割合
	/// <summary>
	/// Set to 1 at the impact and falls toward 0; at 0 or below no shockwave is drawn.
	/// </summary>
	protected float			m_shockwaveLifeSpanRate;	//衝撃波エフェクト生存時間割合
	//-------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='effectRenderer'>エフェクトレンダラークラス</param>
	public bool Construct( EffectMeshRenderer effectRenderer, int sparkCount )
	{
		if( effectRenderer==null ){
			return false;
		}
		// Wraps the single renderer so that both overloads share one construction path.
		EffectMeshRenderer[] effectMeshRendererArr = new EffectMeshRenderer[1];
		effectMeshRendererArr[0] = effectRenderer;
		return Construct( effectMeshRendererArr, sparkCount );
	}
	public bool Construct( EffectMeshRenderer[] effectRenderer, int sparkCount )
	{
		if( effectRenderer==null ){
			return false;
		}
		//ビルダー設定
		m_primBillboard = new Prim2DBillboardBuilder();
		// Three billboards: 0 is the upper fang, 1 is the smaller lower fang, and 2 is the
		// shockwave.
		m_primBillboard.Construct(effectRenderer, 3);
		
		m_sparkRule = new EffectSparkLine2DBuilder.Rule();
		m_sparkRule.birthRate			= 1;
		// These ranges are left empty here; Request fills them from the fang rule before each
		// spawn.
		m_sparkRule.birthRadiusRange	= new RangeF();
		m_sparkRule.width				= new RangeF();
		m_sparkRule.velocity			= new RangeF();
		m_sparkRule.velocityDif			= new RangeF( 0.2f, 0.1f );
		m_sparkRule.gravity				= new RangeF();
		m_sparkRule.accelerationRate	= -1;
		// Spark life is fixed at 0.3 s, and Request divides by this value to get the spark speeds.
		m_sparkRule.lifeSpanSec			= new RangeF( 0.3f, 0.3f );
		m_sparkRule.uv					= null;
		m_sparkRule.color				= null;
		
		m_spark = new EffectSparkLine2DBuilder();
		m_spark.Construct(effectRenderer, new EffectSparkLine2DBuilder.InitParam(sparkCount));
		m_spark.SetRule(m_sparkRule);

		return true;
	}
	/// <summary>
	/// 破棄
	/// </summary>
	public void Dest()
	{
		m_primBillboard.Dest();
		m_spark.Dest();
	}
	//------------------------------------------------------------
	/// <summary>
	/// ルールの適用
	/// </summary>
	/// <param name='rule'>エフェクトの生成条件を設定したルールクラス</param>
	public void SetRule(EffectEnemy_Skeleton_Fang_Builder.Rule rule)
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
	/// 消滅処理
	/// </summary>
	public override bool Kill()
	{
		// Returns false when nothing is playing, so a second call does nothing.
		if( !IsAlive() ){
			return false;
		}
		
		m_lifeSpanRate = 0;
		m_shockwaveLifeSpanRate = 0;
		// Collapses and hides the billboards so that nothing stays drawn after the effect ends.
		m_primBillboard.Minimize();
		m_primBillboard.enabled = false;
		m_spark.Kill();
		
		base.Kill();
		return true;
	}
	/// <summary>
	/// 生成処理
	/// </summary>
	public override bool Request()
	{
		// A running effect is not restarted; call Kill first to replay it.
		if( IsAlive() ){
			return false;
		}
		//設定
		m_primBillboard.SetCenter(m_pos);
		m_primBillboard.SetWidth(0, m_rule.baseSize * m_rule.widthScale);
		m_primBillboard.SetHeight(0, m_rule.baseSize * m_rule.heightScale);
		m_primBillboard.SetColor(0, m_rule.fangColor);
		m_primBillboard.SetUV(0, m_rule.fangUVRect);
		m_primBillboard.SetCenter(m_pos);
		m_primBillboard.SetWidth(1, m_rule.baseSize * m_rule.widthScale / 1.5f);
		// The negative height flips billboard 1 vertically, mirroring the fang below the center at
		// two thirds of the size (1/1.5).
		m_primBillboard.SetHeight(1, - m_rule.baseSize * m_rule.heightScale / 1.5f);
		m_primBillboard.SetColor(1, m_rule.fangColor);
		m_primBillboard.SetUV(1, m_rule.fangUVRect);
		m_primBillboard.SetWidth(2, 0);
		m_primBillboard.SetHeight(2, 0);
		// The shockwave starts at zero size and zero alpha, so it stays invisible until the
		// impact.
		m_primBillboard.SetUV(2, m_rule.shockwaveUVRect);
		m_primBillboard.SetAlpha(2, 0);
		m_primBillboard.enabled = true;
		
		m_sparkRule.birthRadiusRange.min = m_rule.baseSize * 0.5f;
		m_sparkRule.birthRadiusRange.max = m_rule.baseSize * 0.5f;
		m_sparkRule.width.min = m_rule.baseSize * 0.05f;
		m_sparkRule.width.max = m_rule.baseSize * 0.05f;
		// Sparks travel 2 to 3 base sizes over their 0.3 s life; a baseSize of 1 gives speeds from
		// 6.67 to 10.
		m_sparkRule.velocity.min = m_rule.baseSize * 2.0f / m_sparkRule.lifeSpanSec.min;
		m_sparkRule.velocity.max = m_rule.baseSize * 3.0f / m_sparkRule.lifeSpanSec.max;
		m_sparkRule.gravity.min = m_rule.baseSize * 2.0f / m_sparkRule.lifeSpanSec.min;
		m_sparkRule.gravity.max = m_rule.baseSize * 3.0f / m_sparkRule.lifeSpanSec.max;
		m_sparkRule.uv = m_rule.sparkUVRect;
		m_sparkRule.color = m_rule.sparkColor;
		
		//生存開始
		m_lifeSpanRate = 1;
		m_shockwaveLifeSpanRate = 0;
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
		// Maps the main rate to approach progress: 1 at spawn, 0 at the midpoint, and negative
		// afterwards.
		float lifeSpanRate	= (m_lifeSpanRate - 0.5f) / 0.5f;
		float appearScale = 1.0f;
		// Fades in over the first tenth, stays full in between, and fades out over the second
		// half; a rate of 0.95 gives 0.5, and so does a rate of 0.25.
		if( m_lifeSpanRate > 0.9f ){
			appearScale = (1.0f - m_lifeSpanRate) / 0.1f;
		}else if( m_lifeSpanRate < 0.5f ){
			appearScale = m_lifeSpanRate / 0.5f;
		}
		
		Color fangColor = m_rule.fangColor;
		fangColor.a = fangColor.a * appearScale;
		if( lifeSpanRate > 0 ){
			// Squaring eases the approach, so the fangs slow down as they close in.
			lifeSpanRate *= (lifeSpanRate);
			// The upper fang moves from 2 heights above the center down to half a height; at a
			// rate of 0.75 the squared value is 0.25, which gives 0.875 heights.
			Vector3 pos = Vector3.up * (m_rule.baseSize * m_rule.heightScale * lifeSpanRate * 1.5f + m_rule.baseSize * m_rule.heightScale * 0.5f);
			m_primBillboard.SetPos(0, pos);
			m_primBillboard.SetColor(0, fangColor);
			pos = - (Vector3.up * (m_rule.baseSize * m_rule.heightScale / 1.5f * lifeSpanRate * 1.5f + m_rule.baseSize * m_rule.heightScale / 1.5f * 0.5f));
			m_primBillboard.SetPos(1, pos);
			m_primBillboard.SetColor(1, fangColor);
			
			// Size grows from 0 at spawn to 1.25x at the midpoint; a squared value of 0.25 gives
			// (1 - 0.0625) * 1.25 ≈ 1.17.
			float appearScale2 = (1.0f - lifeSpanRate*lifeSpanRate) * 1.25f;
			m_primBillboard.SetWidth(0, m_rule.baseSize * m_rule.widthScale * appearScale2);
			m_primBillboard.SetHeight(0, m_rule.baseSize * m_rule.heightScale * appearScale2);
			m_primBillboard.SetWidth(1, m_rule.baseSize * m_rule.widthScale / 1.5f * appearScale2);
			m_primBillboard.SetHeight(1, - m_rule.baseSize * m_rule.heightScale / 1.5f * appearScale2);
		}else{
			// In the second half the fangs hold their final position and 1.25x size while only the
			// alpha fades.
			Vector3 pos = Vector3.up * (m_rule.baseSize * m_rule.heightScale) * 0.5f;
			m_primBillboard.SetPos(0, pos);
			m_primBillboard.SetColor(0, fangColor);
			pos = - (Vector3.up * (m_rule.baseSize * m_rule.heightScale / 1.5f) * 0.5f);
			m_primBillboard.SetPos(1, pos);
			m_primBillboard.SetColor(1, fangColor);
			
			float appearScale2 = 1.25f ;
			m_primBillboard.SetWidth(0, m_rule.baseSize * m_rule.widthScale * appearScale2);
			m_primBillboard.SetHeight(0, m_rule.baseSize * m_rule.heightScale * appearScale2);
			m_primBillboard.SetWidth(1, m_rule.baseSize * m_rule.widthScale / 1.5f * appearScale2);
			m_primBillboard.SetHeight(1, - m_rule.baseSize * m_rule.heightScale / 1.5f * appearScale2);
		}
		
		
		float oldLifeSpanRate = m_lifeSpanRate;
		if( m_shockwaveLifeSpanRate > 0 ){
			Color shockwaveColor = m_rule.shockwaveColor;
			// Alpha stays full while the shockwave rate is above 0.5, then fades linearly.
			shockwaveColor.a = shockwaveColor.a * Mathf.Min(1,m_shockwaveLifeSpanRate*2);
			// The shockwave grows from 0 to 2.5 base sizes as its rate falls from 1 to 0.
			float shockwaveSize = m_rule.baseSize * 2.5f * (1.0f-m_shockwaveLifeSpanRate);
			m_primBillboard.SetWidth(2, shockwaveSize);
			m_primBillboard.SetHeight(2, shockwaveSize);
			m_primBillboard.SetColor(2, shockwaveColor);
			m_shockwaveLifeSpanRate -= EffectHelper.GetRateDelta( 0.2f );
			// Counted only while the rate stays non-negative; once it drops below 0, this block is
			// skipped from then on.
			aliveCount += (m_shockwaveLifeSpanRate >= 0 ? 1 : 0);
		}
		
		//各パーツのビルド
		m_primBillboard.Update();
		m_spark.Update();
		
		aliveCount += (m_spark.IsAlive() ? 1 : 0);
		m_lifeSpanRate -= EffectHelper.GetRateDelta( m_rule.lifeSpanSec );
		aliveCount += (m_lifeSpanRate >= 0 ? 1 : 0);
		
		// Fires once, on the update whose decrement crosses 0.5. It places the sparks at the
		// anchor and starts the shockwave, whose first visible frame is the next update.
		if( oldLifeSpanRate >= 0.5f && m_lifeSpanRate < 0.5f ){
			m_spark.SetCenterPos(m_pos);
			m_spark.Request();
			m_shockwaveLifeSpanRate = 1;
		}
		// Ends only when the main rate, the sparks and the shockwave have all finished, so the
		// sparks can outlive the fangs.
		if( aliveCount==0 ){
			Kill();
		}
	}
	//------------------------------------------------------------
}
