/*
 * Shows a poison blow as a spinning core, built on the fire-ball builder, plus a few particles
 * that grow taller as they fall around it, with both placed at one position. Construct creates
 * both child builders and their rules with empty ranges. SetRule and SetPos must come before
 * Request, which sizes every range from Rule.radius on the first call after the effect is dead and
 * then requests both children at the position. Update drives the children and kills the effect
 * once neither is alive.
 */
using System;
using UnityEngine;

public class EffectEnemy_LastBoss_PoisonBlow_Builder : EffectBuilderBase
{
    // ==============================
    // 保持インスタンス
    // ==============================

    protected EffectEnemy_Dragon_FireBall_Builder		m_core				    = null;
    /// <summary>
    /// Smoke-tracer rule handed to the core builder; its size ranges are filled in Request.
    /// </summary>
    protected EffectSmokeTracerBuilder.Rule				m_coreRule			    = null;
    protected EffectEasyParticle_Base_Builder			m_particle			    = null;
    /// <summary>
    /// Request overwrites this rule's radius, size, velocity and gravity ranges from Rule.radius.
    /// </summary>
    protected EffectEasyParticle_Base_Builder.Rule		m_particleRule		    = null;

    // Rule
    [Serializable]
    public class Rule
    {
        /// <summary>
        /// Base size that Request multiplies into every size, spawn radius and gravity range.
        /// </summary>
        public float		radius;

        public UVRect[]		coreUVRect;
        public ColorSet[]	coreColor;
        public UVRect[]		particleUVRect;
        public ColorSet[]	particleColor;
    }
    protected EffectEnemy_LastBoss_PoisonBlow_Builder.Rule		
                                                        m_rule					= null;
    // 配置状況
    protected Vector3									m_pos					= Vector3.zero;


    // ==============================
    // ビルダー用関数
    // ==============================

    // コンストラクタ
    public EffectEnemy_LastBoss_PoisonBlow_Builder()
    {

    }


    // 構築
    public bool Construct(EffectMeshRenderer effectRenderer)
    {
        // チェック
        if (effectRenderer == null) { return false; }

        // シンプルバージョン
        EffectMeshRenderer[] effectRendererArray = new EffectMeshRenderer[1];
        effectRendererArray[0] = effectRenderer;
        // Wraps the single renderer in a one-element array and defers to the array overload.
        return Construct(effectRendererArray);
    }

    public bool Construct(EffectMeshRenderer[] effectRenderer)
    {
        // チェック
        if (effectRenderer == null) { return false; }

        // ビルダー作成
        // たとえば良く使われるような、頻繁に再利用するようなモデルビルダーはここで作成しておくといい
        // 重いビルダーを動的に作成していると重くなってしまう
        // ビルダー自体を使いまわさず破壊してしまうと、パフォーマンスの低下を招く

        // 炎用トレーサー
        m_coreRule							= new EffectSmokeTracerBuilder.Rule();
        m_coreRule.birthSize				= new RangeF();
        m_coreRule.deadSize					= new RangeF();
        m_coreRule.birthRadius				= new RangeF();
        m_coreRule.speed					= new RangeF(0, 0);
        // Core sprites do not move but spin at up to 30 in either direction. They live 0.12
        // seconds and do not fade.
        m_coreRule.rotSpeed					= new RangeF(-30, 30);
        m_coreRule.lifeSpanSec				= 0.12f;
        m_coreRule.color					= null;
        m_coreRule.UV						= null;
        m_coreRule.notFadeFlg				= true;

        m_core								= new EffectEnemy_Dragon_FireBall_Builder();
        // The same renderer array is passed as both renderer arguments of the core builder, with
        // init counts 2 and 2.
        m_core.Construct(effectRenderer, effectRenderer, new EffectEnemy_Dragon_FireBall_Builder.InitParam(2,2));
        m_core.SetRule(m_coreRule);

        // 残像用パーティクル
        m_particleRule						= new EffectEasyParticle_Base_Builder.Rule();
        m_particleRule.birthRate			= 0.05f;
        // The birth radius scale has a Y factor of 0, and the birth angle covers the full -180 to
        // 180.
        m_particleRule.birthRadiusScale		= new Vector3(1.0f, 0.0f, 1.0f);
        m_particleRule.birthRadius			= new RangeF(0, 0);
        m_particleRule.birthAngle			= new RangeF(-180.0f, 180.0f);
        m_particleRule.birthWidth			= new RangeF();
        m_particleRule.deadWidth			= new RangeF();
        m_particleRule.birthHeight			= new RangeF();
        m_particleRule.deadHeight			= new RangeF();
        m_particleRule.velocty				= new RangeF();
        m_particleRule.rotSpeed				= new RangeF(0, 0);
        // This gravity of 10 is replaced in Request by 25 times the radius.
        m_particleRule.gravity				= new RangeF(10, 10);
        m_particleRule.accelerationRate	    = new RangeF(0, 0);
        m_particleRule.lifeSpanSec			= new RangeF(0.6f, 0.8f);
        m_particleRule.isBlink				= false;
        m_particleRule.blinkSpanSec			= null;
        m_particleRule.color				= null;
        m_particleRule.UV					= null;

        m_particle							= new EffectEasyParticle_Base_Builder();
        // The particle builder is given an init count of 4 and rotated 90 degrees about X.
        m_particle.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(4));
        m_particle.SetRule(m_particleRule);
        m_particle.SetRot(Vector3.right * 90.0f);

        return true;
    }

    // 破壊
    public void Dest()
    {
        // Construct must have run first, since both children are used without null checks.
        m_core.Dest();
        m_particle.Dest();
    }

    public void SetRule(EffectEnemy_LastBoss_PoisonBlow_Builder.Rule rule)
    {
        m_rule				= rule;
    }

    public void SetPos(Vector3 pos)
    {
        m_pos				= pos;
    }

    // 解放
    public override bool Kill()
    {
        // 生きていない場合には処理しない
        if (false == IsAlive()) { return false; }

        // 各フロー
        m_core.Kill();
        m_particle.Kill();

        // 基底処理
        base.Kill();

        // Returns true only when a live effect was shut down; the check at the top returns false
        // otherwise.
        return true;
    }

    // 発生
    public override bool Request()
    {
        // 改めて初期化
        if (IsAlive() == false){
            // Rule values are read only here, while the effect is not alive, so a changed Rule
            // takes effect on the first Request after death. Example with radius 2: the core spans
            // 2 to 2.5 and spawns up to 0.5 from the center.
            m_coreRule.birthSize.min				= m_rule.radius * 1.0f;
            m_coreRule.birthSize.max				= m_rule.radius * 1.25f;
            m_coreRule.deadSize.min					= m_rule.radius * 1.0f;
            m_coreRule.deadSize.max					= m_rule.radius * 1.25f;
            m_coreRule.birthRadius.min				= m_rule.radius * 0.0f;
            m_coreRule.birthRadius.max				= m_rule.radius * 0.25f;
            m_coreRule.color						= m_rule.coreColor;
            m_coreRule.UV							= m_rule.coreUVRect;

            // With radius 2, particles spawn up to 1.6 out and start 0.4 wide and 0.4 tall. They
            // end 0.2 wide and 3 tall, have no velocity and fall with a gravity of 50.
            m_particleRule.birthRadius.min			= m_rule.radius * 0.0f;
            m_particleRule.birthRadius.max			= m_rule.radius * 0.8f;
            m_particleRule.birthWidth.min			= m_rule.radius * 0.2f;
            m_particleRule.birthWidth.max			= m_rule.radius * 0.2f;
            m_particleRule.deadWidth.min			= m_rule.radius * 0.1f;
            m_particleRule.deadWidth.max			= m_rule.radius * 0.1f;
            m_particleRule.birthHeight.min			= m_rule.radius * 0.2f;
            m_particleRule.birthHeight.max			= m_rule.radius * 0.2f;
            m_particleRule.deadHeight.min			= m_rule.radius * 1.5f;
            m_particleRule.deadHeight.max			= m_rule.radius * 1.5f;
            m_particleRule.velocty.min				= m_rule.radius * 0.0f;
            m_particleRule.velocty.max				= m_rule.radius * 0.0f;
            m_particleRule.gravity.min				= m_rule.radius * 25.0f;
            m_particleRule.gravity.max				= m_rule.radius * 25.0f;
            m_particleRule.color					= m_rule.particleColor;
            m_particleRule.UV						= m_rule.particleUVRect;
        }

        // Runs on every Request, so each call re-requests both children at the current m_pos.
        m_core.SetPos(m_pos);
        m_core.Request();

        m_particle.SetPos(m_pos);
        m_particle.Request();

        m_isAlive				= true;
        return true;
    }

    // 更新
    public void Update()
    {
        // 生きていない場合は処理しない
        if (false == IsAlive())
        {
            return;
        }

        int count               = 0;

        m_core.Update();
        // count is the number of children still alive; at 0 the effect kills itself.
        count					+= m_core.IsAlive() ? 1 : 0;

        m_particle.Update();
        count					+= m_particle.IsAlive() ? 1 : 0;

        if (count == 0)
        {
            Kill();
        }
    }
}
