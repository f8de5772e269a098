/*
 * Draws a composite beam between a start and an end position. It is made of a three-point
 * lightning line whose middle point wanders, a ray burst centred on the end position, a pool of
 * small travelling particles ("attacks"), and a ring of billboards that slides along the beam
 * while absorb is on. Construct builds the child builders once, and SetRule and SetPos must be
 * called before Request. The first Request while not alive seeds colors, UVs and a random wander
 * path. Each later Request pulls the middle point back toward the beam's midpoint. Update advances
 * every child, places attacks and billboards by Catmull-Rom interpolation over the lightning's
 * calculated points, and calls Kill once no child is alive.
 */
using UnityEngine;

//EffectBuilderBase の小派生クラスです。
public class EffectWeapon_ProtonPackBeam_Builder : EffectBuilderBase
{
#region CONST
    /// <summary>
    /// Unit count handed to the ray builder's InitParam.
    /// </summary>
    private const int RAY_UNIT_COUNT = 8;
    /// <summary>
    /// Size of the absorb billboard ring; Update also divides by it to space the billboards evenly,
    /// 1/8 = 0.125 apart along the beam.
    /// </summary>
    private const int ABSORB_BILLBOARD_COUNT = 8;
    /// <summary>
    /// Shared by the lightning InitParam and by every attack particle builder.
    /// </summary>
    private const int PARTICLE_UNIT_COUNT = 3;
#endregion
    /// <summary>
    /// Tuning set through SetRule; most sizes in Request and Update are multiples of width.
    /// </summary>
    [System.Serializable]
    public class Rule
    {
        public float width;
        /// <summary>
        /// The middle point is pushed sideways by beam length times detourLevel, capped at
        /// detourMax; a level of zero skips the detour, e.g. length 20 at level 0.2 gives 4,
        /// clamped to 2.
        /// </summary>
        public float detourLevel = 0.2f;
        public float detourMax = 2.0f;
        /// <summary>
        /// Lerp factor applied on each Request while alive, pulling the middle point toward the
        /// beam midpoint; 0 leaves it in place and 1 snaps it there.
        /// </summary>
        public float returnRate;
        /// <summary>
        /// Radius around the beam midpoint that the middle point is clamped into.
        /// </summary>
        public float maxDistance;
        /// <summary>
        /// Rate at which m_middlePosRate runs through the four-point wander window.
        /// </summary>
        public float moveRateSpeed;
        public float fadeSpeed;
        public float flashWidthScale;
        public UVRect[] uvRect;
        public ColorSet[] color;
        public UVRect[] flashUVRect;
        public ColorSet[] flashColor;
        public UVRect[] headUVRect;
        public Color[] headColor;
        public UVRect[] particleUVRect;
        public ColorSet[] particleColor;
        public UVRect absorbUVRect;
        public Color absorbColor;
        public float absorbFadeSpeed = 0.2f;
        /// <summary>
        /// Update uses absorbSlideSpeed both to slide the ring's phase and to fade its alpha in and
        /// out.
        /// </summary>
        public float absorbSlideSpeed = 3.0f;
        /// <summary>
        /// When set, each Request adds a fresh random jitter of up to ±2×width on each axis to the
        /// middle point.
        /// </summary>
        public bool struggleFlg;
    }

    /// <summary>
    /// One slot of the attack pool: isAlive marks the slot taken, rate is the position along the
    /// beam from 0 (start) to 1 (end), rateSign the travel direction, and isReached turns true once
    /// rate clamps at either end.
    /// </summary>
    protected struct AttackData
    {
        public EffectEasyParticle_2DBase_Builder particle;
        public EffectEasyParticle_Base_Builder.Rule particleRule;

        public float rate;
        public float rateSign;
        public float speed;
        public bool isAlive;
        public bool isReached;
    }

    protected EffectLightningLineBuilder m_lightning;					//ビルダークラスを入れておく変数。
    protected EffectLightningLineBuilder.Rule m_lightningRule;			//ビルダークラス用のエフェクトルールを入れておく変数。
    protected EffectConcentrateRay2DBuilder m_ray;
    protected EffectConcentrateRay2DBuilder.Rule m_rayRule;
    protected PrimBillboardBuilder m_primBillboard;
    /// <summary>
    /// Fixed in length by the attackCount given to Construct; a slot index is what the Attack*
    /// methods take as id.
    /// </summary>
    protected AttackData[] m_attack;
    protected int m_lightningCount;
    protected int m_jointCount;
    protected int m_controlPointCount;
    protected bool m_flashFlg;
    protected Rule m_rule;                                          //エフェクト全体で参照するルールパラメータ。
    /// <summary>
    /// m_middlePos is the wandering control point that bends the lightning and persists between
    /// Requests while the effect is alive.
    /// </summary>
    protected Vector3 m_startPos;
    protected Vector3 m_endPos;
    protected Vector3 m_middlePos;
    /// <summary>
    /// Start, bent middle and end points handed to the lightning; the same array is refilled by
    /// every Request.
    /// </summary>
    protected Vector3[] m_path;
    /// <summary>
    /// Four random offsets, each within 2×width of the origin, forming a Catmull-Rom window; Update
    /// shifts them along when m_middlePosRate passes 1.
    /// </summary>
    protected Vector3[] m_middlePosPath;
    /// <summary>
    /// Parameter into the wander window; Kill resets it to 0.
    /// </summary>
    protected float m_middlePosRate;
    /// <summary>
    /// Phase in 0..1 of the sliding billboard ring, wrapped in Update.
    /// </summary>
    protected float m_absorbRate;
    /// <summary>
    /// Ring fade amount in 0..1; the first Request resets it to 0.
    /// </summary>
    protected float m_absorbAlphaRate;
    protected bool m_absorbFlg;

    //----------------
    public EffectWeapon_ProtonPackBeam_Builder()
    {
    }
    
    /// <summary>
    /// The overloads without attackCount build a single attack slot.
    /// </summary>
    public bool Construct(EffectMeshRenderer effectRenderer, int lightningCount, int jointCount, int controlPointCount, bool flashFlg)
    {
        return Construct(effectRenderer, lightningCount, jointCount, controlPointCount, flashFlg, 1);
    }

    /// <summary>
    /// Wraps the single renderer into a one-element array; a null renderer returns false before
    /// anything is built.
    /// </summary>
    public bool Construct(EffectMeshRenderer effectRenderer, int lightningCount, int jointCount, int controlPointCount, bool flashFlg, int attackCount)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        EffectMeshRenderer[] renderer = new EffectMeshRenderer[1] { effectRenderer };
        return Construct(renderer, lightningCount, jointCount, controlPointCount, flashFlg, attackCount);
    }

    public bool Construct(EffectMeshRenderer[] effectRenderer, int lightningCount, int jointCount, int controlPointCount, bool flashFlg)
    {
        return Construct(effectRenderer, lightningCount, jointCount, controlPointCount, flashFlg, 1);
    }
    /// <summary>
    /// Main constructor. The range fields are created empty here because Request fills their min
    /// and max from m_rule.width, and uv and color stay null until Request copies them from the
    /// rule.
    /// </summary>
    public bool Construct(EffectMeshRenderer[] effectRenderer, int lightningCount, int jointCount, int controlPointCount, bool flashFlg, int attackCount)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        // Allocated before the lightning's SetPath below, which receives this array.
        m_path = new Vector3[3];
        m_rayRule = new EffectConcentrateRay2DBuilder.Rule();
        m_rayRule.birthRate = 1.0f;
        m_rayRule.insideRadiusRange = new RangeF();
        m_rayRule.outsideRadiusRange = new RangeF();
        m_rayRule.insideWidthRange = new RangeF();
        m_rayRule.outsideWidthRange = new RangeF();
        m_rayRule.rotateSpeed = new RangeF(-16.0f, 16.0f);
        m_rayRule.lifeSpanSec = new RangeF(0.8f, 1.2f);
        m_rayRule.uv = null;
        m_rayRule.uvSwapFlg = false;
        m_rayRule.color = null;
        m_rayRule.fadeInFlg = false;
        m_rayRule.fadeInSpeed = 0.3f;

        m_ray = new EffectConcentrateRay2DBuilder();
        m_ray.Construct(effectRenderer, new EffectConcentrateRay2DBuilder.InitParam(RAY_UNIT_COUNT));
        m_ray.SetRule(m_rayRule);

        m_lightningRule = new EffectLightningLineBuilder.Rule();
        m_lightningRule.cpUpdateTimingSec = 0.25f;
        m_lightningRule.zzUpdateTimingSec = new RangeF(0.2f, 0.3f);
        m_lightningRule.widthRange = new RangeF();
        m_lightningRule.controlPointRange = new RangeF();
        m_lightningRule.zigzagRange = new RangeF();
        // Both ends are fixed, so the lightning stays pinned to the start and end points in
        // m_path.
        m_lightningRule.startPointFixFlg = true;
        m_lightningRule.endPointFixFlg = true;
        m_lightningRule.bundleFlg = true;
        m_lightningRule.zzUpdateTimingFadeFlg = false;
        m_lightningRule.fadeSpeed = 0.2f;
        m_lightningRule.flashWidthScale = 3.0f;
        m_lightningRule.uvRect = null;
        m_lightningRule.color = null;
        m_lightningRule.flashUVRect = null;
        m_lightningRule.flashColor = null;

        m_lightning = new EffectLightningLineBuilder();
        m_lightning.Construct(effectRenderer, new EffectLightningLineBuilder.InitParam(lightningCount, jointCount, PARTICLE_UNIT_COUNT, controlPointCount, flashFlg));
        m_lightning.SetRule(m_lightningRule);
        m_lightning.SetPath(m_path);
        
        m_attack = new AttackData[attackCount];
        for (int i = 0; i < m_attack.Length; ++i)
        {
            m_attack[i].particleRule = new EffectEasyParticle_Base_Builder.Rule();
            // New particles are born at one third of the base rate.
            m_attack[i].particleRule.birthRate = 0.33333334f;
            m_attack[i].particleRule.birthRadius = new RangeF(0.0f, 0.0f);
            m_attack[i].particleRule.birthRadiusScale = Vector3.one;
            m_attack[i].particleRule.birthAngle = new RangeF(0.0f, 0.0f);
            m_attack[i].particleRule.birthWidth = new RangeF();
            m_attack[i].particleRule.deadWidth = new RangeF();
            m_attack[i].particleRule.birthHeight = new RangeF();
            m_attack[i].particleRule.deadHeight = new RangeF();
            m_attack[i].particleRule.velocty = new RangeF(0.0f, 0.0f);
            m_attack[i].particleRule.rotSpeed = new RangeF(0.0f, 0.0f);
            m_attack[i].particleRule.gravity = new RangeF(0.0f, 0.0f);
            m_attack[i].particleRule.accelerationRate = new RangeF(0.0f, 0.0f);
            m_attack[i].particleRule.lifeSpanSec = new RangeF(0.1f, 0.2f);
            m_attack[i].particleRule.isBlink = false;
            m_attack[i].particleRule.blinkSpanSec = new RangeF(0.0f, 0.0f);
            m_attack[i].particleRule.color = null;
            m_attack[i].particleRule.UV = null;
            m_attack[i].particleRule.notFadeFlg = true;

            m_attack[i].particle = new EffectEasyParticle_2DBase_Builder();
            m_attack[i].particle.Construct(effectRenderer, new EffectEasyParticle_Base_Builder.InitParam(PARTICLE_UNIT_COUNT));
            m_attack[i].particle.SetRule(m_attack[i].particleRule);
        }
        // Four points, the number the Catmull-Rom call in Request reads.
        m_middlePosPath = new Vector3[4];
        m_primBillboard = new PrimBillboardBuilder();
        m_primBillboard.Construct(effectRenderer, ABSORB_BILLBOARD_COUNT);

        return true;
    }
    
    /// <summary>
    /// Releases every child builder; the fields are dereferenced without checks, so Construct must
    /// have run first.
    /// </summary>
    public void Dest()
    {
        m_lightning.Dest();
        m_ray.Dest();
        for (int i = 0; i < m_attack.Length; ++i)
        {
            m_attack[i].particle.Dest();
        }
        m_primBillboard.Dest();
    }
    
    public void SetRule(Rule rule)
    {
        m_rule = rule;
    }

    public void SetPos(Vector3 startPos, Vector3 endPos)
    {
        m_startPos = startPos;
        m_endPos = endPos;
    }

    //----------------
    public override bool Kill()
    {
        if (!(this as EffectBuilderBase).IsAlive())
        {
            return false;
        }
        
        m_lightning.Kill();
        m_ray.Kill();
        for (int i = 0; i < m_attack.Length; ++i)
        {
            m_attack[i].particle.Kill();
        }
        m_primBillboard.Minimize();
        m_primBillboard.enabled = false;

        m_middlePosRate = 0.0f;
        
        base.Kill();
        return true;
    }

    //ビルド処理。エフェクトが壊れていたらリクエストで立て直す。
    public override bool Request()
    {
        Vector3 detourOffsetPos = Vector3.zero;

        m_lightningRule.widthRange.min = this.m_rule.width * 0.4f;
        m_lightningRule.widthRange.max = this.m_rule.width * 0.6f;
        m_lightningRule.controlPointRange.min = this.m_rule.width * 0.0f;
        m_lightningRule.controlPointRange.max = this.m_rule.width * 3.0f;
        m_lightningRule.zigzagRange.min = this.m_rule.width * 0.0f;
        m_lightningRule.zigzagRange.max = this.m_rule.width * 1.0f;
        
        // First Request after construction or Kill: copies looks from the rule and seeds the
        // wander state.
        if (!(this as EffectBuilderBase).IsAlive())
        {
            m_lightningRule.fadeSpeed = this.m_rule.fadeSpeed;
            m_lightningRule.flashWidthScale = this.m_rule.flashWidthScale;
            m_lightningRule.uvRect = this.m_rule.uvRect;
            m_lightningRule.color = this.m_rule.color;
            m_lightningRule.flashUVRect = this.m_rule.flashUVRect;
            m_lightningRule.flashColor = this.m_rule.flashColor;

            // The middle point starts at the exact midpoint of the beam.
            m_middlePos = Vector3.Lerp(m_startPos, m_endPos, 0.5f);

            Quaternion rot;
            rot = Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0.0f);
            // Each wander offset points in a random direction from random pitch and yaw, with a
            // length from 0 to 2×width.
            m_middlePosPath[0] = rot * Vector3.forward * Helper.GetFRandom(0.0f, m_rule.width * 2.0f);
            rot = Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0.0f);
            m_middlePosPath[1] = rot * Vector3.forward * Helper.GetFRandom(0.0f, m_rule.width * 2.0f);
            rot = Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0.0f);
            m_middlePosPath[2] = rot * Vector3.forward * Helper.GetFRandom(0.0f, m_rule.width * 2.0f);
            rot = Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0.0f);
            m_middlePosPath[3] = rot * Vector3.forward * Helper.GetFRandom(0.0f, m_rule.width * 2.0f);

            // The ray's inner radius is negative half the width and its outer radius is twice the
            // width, with both ends one width wide.
            m_rayRule.insideRadiusRange.min = -m_rule.width * 0.5f;
            m_rayRule.insideRadiusRange.max = -m_rule.width * 0.5f;
            m_rayRule.outsideRadiusRange.min = m_rule.width * 2.0f;
            m_rayRule.outsideRadiusRange.max = m_rule.width * 2.0f;
            m_rayRule.insideWidthRange.min = m_rule.width * 1.0f;
            m_rayRule.insideWidthRange.max = m_rule.width * 1.0f;
            m_rayRule.outsideWidthRange.min = m_rule.width * 1.0f;
            m_rayRule.outsideWidthRange.max = m_rule.width * 1.0f;
            m_rayRule.uv = m_rule.headUVRect;
            m_rayRule.color = m_rule.headColor;

            for (int i = 0; i < ABSORB_BILLBOARD_COUNT; ++i)
            {
                m_primBillboard.SetUV(i, m_rule.absorbUVRect);
            }

            // The ring starts hidden and the absorb flag is cleared here, so SetAbsorbFlg only
            // takes effect when called after this first Request.
            m_absorbAlphaRate = 0.0f;
            m_absorbFlg = false;
        }
        else
        {
            // Projects the middle point onto the plane through the midpoint that is perpendicular
            // to the beam, then eases it toward the midpoint. E.g. start (0,0,0), end (10,0,0) and
            // middle (7,2,0) give front (5,0,0), a distance of -2, pos (5,2,0), and (5,1,0) at
            // returnRate 0.5.
            Vector3 front = Vector3.Lerp(m_startPos, m_endPos, 0.5f);
            Vector3 normal = (m_startPos - m_endPos).normalized;
            Plane plane = new Plane(normal, front);
            float distance = plane.GetDistanceToPoint(m_middlePos);
            Vector3 pos = m_middlePos - (normal * distance);

            m_middlePos = Vector3.Lerp(pos, front, m_rule.returnRate);
            //マズルまわりに迂回する際の設定
            if (m_rule.detourLevel != 0.0f)
            {
                // Offset along the up axis of a rotation facing along the beam, with length
                // min(detourMax, length×detourLevel). It stays zero on the first Request, and the
                // path below subtracts it.
                detourOffsetPos = (Quaternion.LookRotation(normal) * Vector3.up) * Mathf.Min(m_rule.detourMax, (((m_startPos - m_endPos).magnitude) * m_rule.detourLevel));
            }
            // Clamps the middle point back onto the sphere of radius maxDistance around the
            // midpoint, keeping its direction.
            if ((m_middlePos - front).sqrMagnitude >= m_rule.maxDistance * m_rule.maxDistance)
            {
                m_middlePos = front + (m_middlePos - front).normalized * m_rule.maxDistance;
            }
        }

        Vector3 rateOffsetPos;
        // Current wander offset, interpolated through the four random points at m_middlePosRate.
        MathFunc.CatmullRom(out rateOffsetPos, m_middlePosPath, m_middlePosRate);

        Vector3 struggleOffsetPos = Vector3.zero;
        if (m_rule.struggleFlg)
        {
            struggleOffsetPos.x = Helper.GetFRandom(-m_rule.width * 2.0f, m_rule.width * 2.0f);
            struggleOffsetPos.y = Helper.GetFRandom(-m_rule.width * 2.0f, m_rule.width * 2.0f);
            struggleOffsetPos.z = Helper.GetFRandom(-m_rule.width * 2.0f, m_rule.width * 2.0f);
        }

        m_path[0] = m_startPos;
        // The bent middle point combines the eased position, wander, detour and jitter.
        m_path[1] = m_middlePos + rateOffsetPos - detourOffsetPos + struggleOffsetPos;
        m_path[2] = m_endPos;
        m_lightning.SetPath(m_path);
        m_lightning.Request();

        m_ray.SetCenterPos(m_endPos);
        m_ray.Request();

        // Set last, so the next Request takes the easing branch instead of reinitialising.
        m_isAlive = true;
        return true;
    }

    /// <summary>
    /// id is an index from AttackRequest and is not range-checked.
    /// </summary>
    public bool AttackIsAlive(int id)
    {
        return m_attack[id].isAlive;
    }

    /// <summary>
    /// True once the attack has clamped at an end; the slot stays taken until AttackKill frees it.
    /// </summary>
    public bool AttackIsReached(int id)
    {
        return m_attack[id].isReached;
    }

    /// <summary>
    /// Claims the first free slot and returns its index, or -1 when every slot is taken. Particles
    /// grow from 0.75×size to size with ±25% spread, e.g. size 2 gives birth sizes 1.125–1.875 and
    /// dead sizes 1.5–2.5. It reads m_rule, so SetRule must come first.
    /// </summary>
    public int AttackRequest(bool isFromStart, float size, float speed)
    {
        for (int i = 0; i < m_attack.Length; ++i)
        {
            if (!m_attack[i].isAlive)
            {
                m_attack[i].particleRule.birthWidth.min = size * 0.75f * 0.75f;
                m_attack[i].particleRule.birthWidth.max = size * 1.25f * 0.75f;
                m_attack[i].particleRule.deadWidth.min = size * 0.75f;
                m_attack[i].particleRule.deadWidth.max = size * 1.25f;
                m_attack[i].particleRule.birthHeight.min = size * 0.75f * 0.75f;
                m_attack[i].particleRule.birthHeight.max = size * 1.25f * 0.75f;
                m_attack[i].particleRule.deadHeight.min = size * 0.75f;
                m_attack[i].particleRule.deadHeight.max = size * 1.25f;

                m_attack[i].particleRule.color = m_rule.particleColor;
                m_attack[i].particleRule.UV = m_rule.particleUVRect;

                // From the start the attack runs rate 0 upward; otherwise it runs from 1 downward
                // toward the start.
                if (isFromStart)
                {
                    m_attack[i].rateSign = 1.0f;
                    m_attack[i].rate = 0.0f;
                }
                else
                {
                    m_attack[i].rateSign = -1.0f;
                    m_attack[i].rate = 1.0f;
                }
                m_attack[i].speed = speed;
                m_attack[i].isAlive = true;
                m_attack[i].isReached = false;
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns false if Construct has not run or the slot is already free; otherwise it kills the
    /// slot's particle and frees the slot.
    /// </summary>
    public bool AttackKill(int id)
    {
        if (m_attack == null)
        {
            return false;
        }

        if (!m_attack[id].isAlive)
        {
            return false;
        }

        m_attack[id].particle.Kill();
        m_attack[id].isAlive = false;
        return true;
    }

    /// <summary>
    /// Kills and frees every slot regardless of its state.
    /// </summary>
    public bool AttackKill()
    {
        if (m_attack == null)
        {
            return false;
        }

        for (int i = 0; i < m_attack.Length; ++i)
        {
            m_attack[i].particle.Kill();
            m_attack[i].isAlive = false;
        }

        return true;
    }

    /// <summary>
    /// Update fades the absorb ring in while this is true and out while it is false.
    /// </summary>
    public void SetAbsorbFlg(bool flg)
    {
        m_absorbFlg = flg;
    }
    //----------------
    public void Update()
    {
        // Nothing advances until a Request has made the effect alive.
        if ((this as EffectBuilderBase).IsAlive() == false)
        {
            return;
        }

        int aliveCount = 0;

        // Once the rate passes 1 the window shifts by one point and a new random point is
        // appended, so the wander curve continues smoothly, e.g. 0.95 + 0.1 wraps to 0.05.
        m_middlePosRate += EffectHelper.GetRateDelta(m_rule.moveRateSpeed);
        if (m_middlePosRate > 1.0f)
        {
            m_middlePosRate -= 1.0f;
            m_middlePosPath[0] = m_middlePosPath[1];
            m_middlePosPath[1] = m_middlePosPath[2];
            m_middlePosPath[2] = m_middlePosPath[3];
            Quaternion rot = Quaternion.Euler(Helper.GetDegreeRandom(), Helper.GetDegreeRandom(), 0.0f);
            m_middlePosPath[3] = rot * Vector3.forward * Helper.GetFRandom(0.0f, m_rule.width * 2.0f);
        }

        m_lightning.Update();
        aliveCount += m_lightning.IsAlive() ? 1 : 0;

        m_ray.SetCenterPos(m_endPos);
        m_ray.Update();
        aliveCount += m_ray.IsAlive() ? 1 : 0;

        // The lightning's calculated points serve as the polyline along which attacks and
        // billboards are placed.
        Vector3[] source = m_lightning.GetBaseCalcPoint();
        // Scratch array of four control points, reused for every attack and billboard.
        Vector3[] path = new Vector3[4];
        Vector3 targetPos;

        // Holds the start-to-end length, used to turn a world speed into a rate step.
        float sqrDistance = (m_endPos - m_startPos).magnitude;
        
        for (int index = 0; index < m_attack.Length; ++index)
        {
            if (m_attack[index].isAlive)
            {
                // The rate step is speed × deltaTime / length, e.g. speed 10, length 20 and delta
                // 0.02 give 0.01 per frame.
                m_attack[index].rate += m_attack[index].rateSign * m_attack[index].speed * Time.deltaTime / sqrDistance;
                if (m_attack[index].rate >= 1.0f)
                {
                    m_attack[index].rate = 1.0f;
                    m_attack[index].isReached = true;
                }
                else if (m_attack[index].rate <= 0.0f)
                {
                    m_attack[index].rate = 0.0f;
                    m_attack[index].isReached = true;
                }
                // Maps rate onto a polyline segment, e.g. with 5 points a rate of 0.6 gives 2.4,
                // so segment 2 with local rate 0.4; indices past either end repeat the end point.
                float convertRate = (source.Length - 1) * m_attack[index].rate;
                int baseIndex = (int)convertRate;
                float localRate = convertRate - baseIndex;

                int baseIndexBase = baseIndex;
                if (baseIndexBase >= source.Length)
                {
                    baseIndexBase = source.Length - 1;
                }
                int baseIndexBeforeBase = baseIndexBase - 1;
                if (baseIndexBeforeBase < 0)
                {
                    baseIndexBeforeBase = 0;
                }
                int baseIndexAfter1Base = baseIndexBase + 1;
                if (baseIndexAfter1Base >= source.Length)
                {
                    baseIndexAfter1Base = source.Length - 1;
                }
                int baseIndexAfter2Base = baseIndexAfter1Base + 1;
                if (baseIndexAfter2Base >= source.Length)
                {
                    baseIndexAfter2Base = source.Length - 1;
                }
                path[0] = source[baseIndexBeforeBase];
                path[1] = source[baseIndexBase];
                path[2] = source[baseIndexAfter1Base];
                path[3] = source[baseIndexAfter2Base];

                MathFunc.CatmullRom(out targetPos, path, localRate);

                m_attack[index].particle.SetCenterPos(targetPos);
                m_attack[index].particle.Request();
            }

            // Runs for every slot, so a freed slot's particle can still finish and keep the effect
            // alive through aliveCount.
            m_attack[index].particle.Update();
            aliveCount += m_attack[index].particle.IsAlive() ? 1 : 0;
        }

        // The ring is positioned and drawn only while its fade is above zero.
        if (m_absorbAlphaRate > 0.0f)
        {
            Color color = m_rule.absorbColor;
            color.a *= m_absorbAlphaRate;
            for (int index = 0; index < ABSORB_BILLBOARD_COUNT; ++index)
            {
                // Each billboard sits index/8 ahead of the shared phase and wraps past 1, e.g.
                // index 7 at phase 0.5 gives 0.875 + 0.5 = 1.375, so 0.375.
                float rate = index / (float)ABSORB_BILLBOARD_COUNT + m_absorbRate;
                if (rate > 1.0f)
                {
                    rate -= 1;
                }

                float convertRate = (source.Length - 1) * rate;
                int baseIndex = (int)convertRate;
                float localRate = convertRate - baseIndex;

                int baseIndexBase = baseIndex;
                if (baseIndexBase >= source.Length)
                {
                    baseIndexBase = source.Length - 1;
                }
                int baseIndexBeforeBase = baseIndexBase - 1;
                if (baseIndexBeforeBase < 0)
                {
                    baseIndexBeforeBase = 0;
                }
                int baseIndexAfter1Base = baseIndexBase + 1;
                if (baseIndexAfter1Base >= source.Length)
                {
                    baseIndexAfter1Base = source.Length - 1;
                }
                int baseIndexAfter2Base = baseIndexAfter1Base + 1;
                if (baseIndexAfter2Base >= source.Length)
                {
                    baseIndexAfter2Base = source.Length - 1;
                }
                path[0] = source[baseIndexBeforeBase];
                path[1] = source[baseIndexBase];
                path[2] = source[baseIndexAfter1Base];
                path[3] = source[baseIndexAfter2Base];

                MathFunc.CatmullRom(out targetPos, path, localRate);

                m_primBillboard.SetPos(index, targetPos);
                // Size grows along the beam from 1×width at the start to 3×width at the end.
                m_primBillboard.SetWidth(index, m_rule.width * (1.0f + rate * 2.0f));
                m_primBillboard.SetHeight(index, m_rule.width * (1.0f + rate * 2.0f));
                m_primBillboard.SetColor(index, color);
            }
            m_primBillboard.enabled = true;
            m_primBillboard.Update();
        }
        // The phase decreases each frame, so the ring slides toward the start, wrapping to stay
        // within 0..1.
        m_absorbRate -= EffectHelper.GetRateDelta(m_rule.absorbSlideSpeed);
        if (m_absorbRate < 0)
        {
            m_absorbRate += 1.0f;
        }
        else if (m_absorbRate > 1.0f)
        {
            m_absorbRate -= 1.0f;
        }
        // Keeps the previous fade so the renderer is toggled only when the fade crosses zero.
        float oa = m_absorbAlphaRate;
        if (m_absorbFlg)
        {
            // Steps the fade toward 1 or 0 at absorbSlideSpeed, clamped to that range.
            m_absorbAlphaRate = Mathf.Min(1.0f, m_absorbAlphaRate + EffectHelper.GetRateDelta(m_rule.absorbSlideSpeed));
        }
        else
        {
            m_absorbAlphaRate = Mathf.Max(0.0f, m_absorbAlphaRate - EffectHelper.GetRateDelta(m_rule.absorbSlideSpeed));
        }
        if (m_absorbAlphaRate <= 0.0f && oa > 0.0f)
        {
            m_primBillboard.enabled = false;
        }
        if (m_absorbAlphaRate > 0.0f && oa <= 0.0f)
        {
            m_primBillboard.enabled = true;
        }
        // Self-kills once the lightning, the ray and every attack particle have all died.
        if (aliveCount == 0)
        {
            this.Kill();
        }
    }
}
