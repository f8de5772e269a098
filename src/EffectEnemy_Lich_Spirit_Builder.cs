/*
 * Shows a spirit as a spinning core, built on the fire-ball builder and drawn with a decal and an
 * additive renderer, plus flat particles that fly out and shrink, drawn with the decal renderer
 * only. Construct creates both child builders and their rules with empty ranges. SetRule and
 * SetPos must come before Request, which sizes the ranges from Rule.radius on the first call after
 * the effect is dead and then requests both children at the position. Update drives the children
 * and kills the effect once neither is alive.
 */
using System;
using UnityEngine;

public class EffectEnemy_Lich_Spirit_Builder : EffectBuilderBase
{
    // ==============================
    // 保持インスタンス
    // ==============================

    protected EffectEnemy_Dragon_FireBall_Builder		m_core				    = null;
    /// <summary>
    /// Smoke-tracer rule handed to the core builder; its size ranges are filled in Request.
    /// </summary>
    protected EffectSmokeTracerBuilder.Rule				m_coreRule			    = null;
    protected EffectEasyParticle_2DBase_Builder			m_particle			    = null;
    /// <summary>
    /// Rule of the base particle builder type, used here by the 2D particle builder.
    /// </summary>
    protected EffectEasyParticle_Base_Builder.Rule		m_particleRule		    = null;

    // Rule
    [Serializable]
    public class Rule
    {
        /// <summary>
        /// Base size that Request multiplies into the core sizes and the particle sizes and speed.
        /// </summary>
        public float		radius;

        public UVRect[]		coreUVRect;
        public ColorSet[]	coreColor;
        public UVRect[]		particleUVRect;
        public ColorSet[]	particleColor;
    }
    protected EffectEnemy_Lich_Spirit_Builder.Rule		
                                                        m_rule					= null;
    // 配置状況
    protected Vector3									m_pos					= Vector3.zero;


    // ==============================
    // ビルダー用関数
    // ==============================

    // コンストラクタ
    public EffectEnemy_Lich_Spirit_Builder()
    {

    }


    // 構築
    public bool Construct(EffectMeshRenderer effectRendererDecal, EffectMeshRenderer effectRendererAdditive)
    {
        // チェック
        if (effectRendererDecal == null) { return false; }
        // Both renderers are required; a null one returns false before any builder is made.
        if (effectRendererAdditive == null) { return false; }

        // シンプルバージョン
        EffectMeshRenderer[] effectRendererDecalArray = new EffectMeshRenderer[1];
        EffectMeshRenderer[] effectRendererAdditiveArray = new EffectMeshRenderer[1];
        effectRendererDecalArray[0] = effectRendererDecal;
        effectRendererAdditiveArray[0] = effectRendererAdditive;
        // Wraps each single renderer in a one-element array and defers to the array overload.
        return Construct(effectRendererDecalArray, effectRendererAdditiveArray);
    }

    public bool Construct(EffectMeshRenderer[] effectRendererDecal, EffectMeshRenderer[] effectRendererAdditive)
    {
        // チェック
        if (effectRendererDecal == null) { return false; }
        if (effectRendererAdditive == null) { return false; }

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
        // The core gets the decal renderers first and the additive renderers second, with init
        // counts 2 and 2.
        m_core.Construct(effectRendererDecal, effectRendererAdditive, new EffectEnemy_Dragon_FireBall_Builder.InitParam(2,2));
        m_core.SetRule(m_coreRule);

        // 残像用パーティクル
        m_particleRule						= new EffectEasyParticle_Base_Builder.Rule();
        m_particleRule.birthRate			= 0.05f;
        m_particleRule.birthRadius			= new RangeF(0, 0);
        // Request never changes the spawn radius and angle, so both stay at 0 to 0.
        m_particleRule.birthAngle			= new RangeF(0, 0);
        m_particleRule.birthWidth			= new RangeF();
        m_particleRule.deadWidth			= new RangeF();
        m_particleRule.birthHeight			= new RangeF();
        m_particleRule.deadHeight			= new RangeF();
        m_particleRule.velocty			    = new RangeF();
        m_particleRule.rotSpeed				= new RangeF(-30.0f, 30.0f);
        m_particleRule.gravity				= new RangeF(0, 0);
        // Particles have no gravity, an acceleration rate of -1, and a lifespan of 0.4 to 0.6
        // seconds. Their speed range is filled in Request.
        m_particleRule.accelerationRate	    = new RangeF(-1.0f, -1.0f);
        m_particleRule.lifeSpanSec			= new RangeF(0.4f, 0.6f);
        m_particleRule.isBlink				= false;
        m_particleRule.blinkSpanSec			= null;
        m_particleRule.color				= null;
        m_particleRule.UV					= null;

        m_particle							= new EffectEasyParticle_2DBase_Builder();
        // The 2D particle builder is built with the base builder's init parameter and rule types,
        // and draws only on the decal renderers.
        m_particle.Construct(effectRendererDecal, new EffectEasyParticle_Base_Builder.InitParam(4));
        m_particle.SetRule(m_particleRule);

        return true;
    }

    // 破壊
    public void Dest()
    {
        // Construct must have run first, since both children are used without null checks.
        m_core.Dest();
        m_particle.Dest();
    }

    public void SetRule(EffectEnemy_Lich_Spirit_Builder.Rule rule)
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
            // takes effect on the first Request after death. Example with radius 1: the core spans
            // 1 to 1.25 and spawns up to 0.25 from the center.
            m_coreRule.birthSize.min				= m_rule.radius * 1.0f;
            m_coreRule.birthSize.max				= m_rule.radius * 1.25f;
            m_coreRule.deadSize.min					= m_rule.radius * 1.0f;
            m_coreRule.deadSize.max					= m_rule.radius * 1.25f;
            m_coreRule.birthRadius.min				= m_rule.radius * 0.0f;
            m_coreRule.birthRadius.max				= m_rule.radius * 0.25f;
            m_coreRule.color						= m_rule.coreColor;
            m_coreRule.UV							= m_rule.coreUVRect;

            // With radius 1, particles start 1.25 to 1.75 in both width and height, shrink to 0.3,
            // and leave at a speed of 7 to 8.
            m_particleRule.birthWidth.min			= m_rule.radius * 1.25f;
            m_particleRule.birthWidth.max			= m_rule.radius * 1.75f;
            m_particleRule.deadWidth.min			= m_rule.radius * 0.3f;
            m_particleRule.deadWidth.max			= m_rule.radius * 0.3f;
            m_particleRule.birthHeight.min			= m_rule.radius * 1.25f;
            m_particleRule.birthHeight.max			= m_rule.radius * 1.75f;
            m_particleRule.deadHeight.min			= m_rule.radius * 0.3f;
            m_particleRule.deadHeight.max			= m_rule.radius * 0.3f;
            m_particleRule.velocty.min				= m_rule.radius * 7.0f;
            m_particleRule.velocty.max				= m_rule.radius * 8.0f;
            m_particleRule.color					= m_rule.particleColor;
            m_particleRule.UV						= m_rule.particleUVRect;
        }

        m_core.SetPos(m_pos);
        m_core.Request();

        // The 2D particle builder takes the position through SetCenterPos, where the core uses
        // SetPos. Both children are re-requested on every call.
        m_particle.SetCenterPos(m_pos);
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
