/*
 * Drives one animated sprite within a battle unit: where it stands, which way it faces, how it
 * looks on water tiles and in fog, and how its attacks play out. Setup must run first, after
 * jobType is set. It takes the parent BattleUnit, finds the tween and animation components,
 * registers the 3D attack clips and fills in the 2D frame lists for the unit's job, colour and
 * facing. After that, Deploy, CallUp, BeginMoving and PlayAttackAnim each set m_State and start
 * tweens, animations or effects. Update then polls that state every frame and moves back to Idle
 * when the work finishes; during an attack it also reports hits to the parent through SubHit.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BattleSubUnit : MonoBehaviour
{
    /// <summary>
    /// Shrinks the sprite size in SetSpriteSize and the muzzle offset of gun projectiles in
    /// PlayAttackAnim.
    /// </summary>
    private const float UNIT_SCALE = 0.85f;

    /// <summary>
    /// Update treats Move, Deploy, CallUp and Attack as work in progress and returns to Idle when
    /// it ends. Wait is never assigned in this class.
    /// </summary>
    public enum eState
    {
        Idle,
        Wait,
        Move,
        Deploy,
        CallUp,
        Attack,
    }
    /// <summary>
    /// Starts as Idle, its default value. SetDirection reads it to choose between the move and idle
    /// loops.
    /// </summary>
    eState m_State;

    public float MOVESPEED = 30.0f;

    public UISprite m_SpriteChara;
    public UISprite m_SpriteShadow;
    public UISprite m_SpriteBubble;

    /// <summary>
    /// Indexed by the direction's integer value, so the lt, rt, rb, lb order here must match the
    /// eDirection enum order. The same holds for the other three name arrays.
    /// </summary>
    readonly string[] ANIM2DNAME_IDLE = new string[] 
        {
            "idle_lt",
            "idle_rt",
            "idle_rb",
            "idle_lb",
        };
    readonly string[] ANIM2DNAME_MOVE = new string[] 
        {
            "move_lt",
            "move_rt",
            "move_rb",
            "move_lb",
        };
    readonly string[] ANIM2DNAME_ATTACK = new string[] 
        {
            "attack_lt",
            "attack_rt",
            "attack_rb",
            "attack_lb",
        };
    /// <summary>
    /// Names of the 3D Animation clips that AddAnimationClip registers. The strings are the same as
    /// the 2D set, but the two sets are looked up in different animation systems.
    /// </summary>
    public readonly string[] ANIMNAME_ATTACK = new string[] 
        {
		    "attack_lt",
		    "attack_rt",
		    "attack_rb",
		    "attack_lb",
		};

    public float m_WaitSecMin = 0.1f;
    public float m_WaitSecMax = 0.3f;

    GridableObject.eDirection m_Direction;
    /// <summary>
    /// Child transform named "Root", found in Setup. Its Animation component plays the attack
    /// clips, and InitRootPosition zeroes its offset.
    /// </summary>
    Transform m_root;
    /// <summary>
    /// Set to the local position at the start of a move, or to the target of a deploy or redeploy.
    /// </summary>
    Vector3     m_posBeforeMove;

    MeteoAnimationManagerNotEditor m_2DAnimation;
    Animation m_U3DAnimation;	

    public float m_deploymentDuration = 0.3f;

    private Vector3 m_MoveOrigin;
    private Vector3 m_MoveDest;

    float m_WaitSec;
    float m_MoveSec;
    float m_MoveRatePerSec = 1.0f;
    float m_moveSpeedPerGrid = 2.0f;

    TweenPosition   m_tweenPosition;
	TweenAlpha      m_tweenAlpha;
    TweenGridMove   m_tweenMove;

    /// <summary>
    /// Route of grid cells for the current move. cbChangeOfDirection reads consecutive entries from
    /// it.
    /// </summary>
    Vector2[] m_routeArray;
    /// <summary>
    /// Parent transform captured in Setup. EndMoving and CallUpImmediate reattach to it.
    /// </summary>
    Transform m_parent;

    Vector3 m_targetGridPos;

    BattleUnit m_parentUnit;

    public int idx
    {
        get; set;
    }

    public int unitID
    {
        get; set;
    }

    /// <summary>
    /// Set true by Deploy and Redeploy and false by the call-up methods. Update's Deploy branch
    /// waits for it, and CallUpImmediate does nothing while it is false.
    /// </summary>
    public bool deployed
    {
        get; private set;
    }

    public CardParam.eJobType jobType
    {
        get; set;
    }

    /// <summary>
    /// Handles of the arrow, kunai or bullet effects made by the latest PlayAttackAnim. In Update,
    /// the first handle vanishing from the effect manager counts as the hit for projectile
    /// attackers.
    /// </summary>
    List<uint> m_effHandleProjectile = new List<uint>();

    uint m_effHandleSandDust = (uint)0;

    public TweenAlpha tweenAlpha
    {
        get { return this.m_tweenAlpha; }
    }

    public Vector3 deployedPos
    {
        // The target of the position tween: where Deploy or Redeploy last placed this sprite, or
        // where CallUp started from.
        get { return m_tweenPosition.to; }
    }

    string attack2d_anim_name
    {
        get
        {
            // Adds "_lA" for a ninja or gun-cavalry unit that is not next to its target. For
            // example, facing rb at range gives "attack_rb_lA", which must match a clip name set
            // in AddAnimationClip and an animation configured in SetAnimation.
            string retVal = this.ANIM2DNAME_ATTACK[(int)this.m_Direction];
            if (!this.m_parentUnit.neighboringToTarget &&
                (this.jobType == CardParam.eJobType.eNinja || this.jobType == CardParam.eJobType.eGunCavalry))
            {
                retVal += "_lA";
            }
            return retVal;
        }
    }

    string attack3d_anim_name
    {
        get
        {
            // Same rule as attack2d_anim_name, but the result names a clip in the 3D Animation
            // component.
            string retVal = this.ANIMNAME_ATTACK[(int)this.m_Direction];
            if (!this.m_parentUnit.neighboringToTarget &&
                (this.jobType == CardParam.eJobType.eNinja || this.jobType == CardParam.eJobType.eGunCavalry))
            {
                retVal += "_lA";
            }
            return retVal;
        }
    }

    //標的が近接攻撃距離に居るかどうかでヒット判定フレームが変わる
    private float attack_hit_frame
    {
        get
        {
            // Other jobs index HIT_FRAME by their job value. Ninja and gun cavalry use a pair of
            // entries from 4 + (job - 4) * 2, the first for adjacent and the second for ranged. A
            // job value of 5 would read index 6 when adjacent and 7 at range.
            float attack_frame = BattleUnit.HIT_FRAME[(int)this.jobType];
            
            if (this.m_parentUnit.neighboringToTarget)
            {
                if (this.jobType == CardParam.eJobType.eNinja || this.jobType == CardParam.eJobType.eGunCavalry)
                {
                    attack_frame = BattleUnit.HIT_FRAME[4 + ((int)this.jobType - 4) * 2];
                }
            }
            else
            {
                if (this.jobType == CardParam.eJobType.eNinja || this.jobType == CardParam.eJobType.eGunCavalry)
                {
                    attack_frame = BattleUnit.HIT_FRAME[4 + ((int)this.jobType - 4) * 2 + 1];
                }
            }
            return attack_frame;
        }
    }

    /// <summary>
    /// Animation time seen on the previous frame. Update uses it to notice the moment the attack
    /// clip crosses its hit frame.
    /// </summary>
    float m_prevAnimTime;

    public void SetSpriteSize(Vector2 size)
    {
        // Scales the whole size by 0.85, so (100, 100) becomes (85, 85). The Vector2 lands in
        // localScale with z set to 0.
        size *= UNIT_SCALE;

        this.m_SpriteChara.cachedTransform.localScale = size;
        this.m_SpriteShadow.cachedTransform.localScale = size;
    }

    public void SetDirection( GridableObject.eDirection direction )
    {
        // Delegates with resetPos true, so both overloads act the same.
        SetDirection(direction, true);
    }
    public void SetDirection(GridableObject.eDirection direction, bool resetPos)
    {
        this.m_Direction = direction;

        // Mirrors the shadow by the sign of its x scale: positive for lt and rb, negative for the
        // other two. It flips only when the sign is wrong, so calling again with the same facing
        // changes nothing.
        if (direction == GridableObject.eDirection.eLT
            || direction == GridableObject.eDirection.eRB)
        {
            if (this.m_SpriteShadow.transform.localScale.x < 0.0f)
            {
                Vector3 v = this.m_SpriteShadow.transform.localScale;
                v.x *= -1.0f;
                this.m_SpriteShadow.transform.localScale = v;
            }
        }
        else
        {
            if (this.m_SpriteShadow.transform.localScale.x > 0.0f)
            {
                Vector3 v = this.m_SpriteShadow.transform.localScale;
                v.x *= -1.0f;
                this.m_SpriteShadow.transform.localScale = v;
            }
        }

        // Restarts the looping 2D animation for the new facing, so a turn mid-move swaps to that
        // direction's move loop.
        if (this.m_State != eState.Move)
        {
            this.m_2DAnimation.Play(this.ANIM2DNAME_IDLE[(int)this.m_Direction], true);
        }
        else
        {
            this.m_2DAnimation.Play(this.ANIM2DNAME_MOVE[(int)this.m_Direction], true);
        }
    }

    public void SetUnitDisp(BattleUnit.eUnitDisp unitDisp)
    {
        switch (unitDisp)
        {
            case BattleUnit.eUnitDisp.Normal:
                this.m_SpriteChara.color = Color.white;
                this.m_SpriteShadow.color = Color.white;
                break;
            case BattleUnit.eUnitDisp.Black:
                // The modes that force a colour turn off TweenColor first, so it cannot overwrite
                // the colour on its next frame. Normal re-enables neither tween.
                this.GetComponent<TweenColor>().enabled = false;
                this.m_SpriteChara.color = Color.black;
                this.m_SpriteShadow.color = Color.black;
                break;
            case BattleUnit.eUnitDisp.Tranparent:
                this.tweenAlpha.enabled = false;
                this.GetComponent<TweenColor>().enabled = false;
                // Half-transparent black body, with the shadow left opaque.
                this.m_SpriteChara.color = new Color(0.0f,0.0f,0.0f,0.5f);
                this.m_SpriteShadow.color = Color.white;
                break;
            case BattleUnit.eUnitDisp.Actioned:
                this.tweenAlpha.enabled = false;
                this.GetComponent<TweenColor>().enabled = false;
                // Dims the body to a grey of 173/255 per channel.
                this.m_SpriteChara.color = new Color(173.0f / 255.0f, 173.0f / 255.0f, 173.0f / 255.0f);
                this.m_SpriteShadow.color = Color.white;
                break;
            case BattleUnit.eUnitDisp.UnDisp:
                this.tweenAlpha.enabled = false;
                this.GetComponent<TweenColor>().enabled = false;
                this.m_SpriteChara.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                this.m_SpriteShadow.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                break;
            default:
                break;
        }
    }

    public void SetUnitSpriteType(int x, int y)
    {
        // Changes the look only where the cell is visible to the player's corps, or the unit is
        // the player's own. Otherwise it just hides the bubble sprite.
        if (BattleMainManager.Instance.IsVisibleMap(new Vector2(x, y), BattleMainManager.Instance.ownCorps)
            || this.m_parentUnit.corps == BattleMainManager.Instance.ownCorps)
        { 
            if (BattleMainManager.Instance.GetMapChipManager().IsWaterChip(x, y))
            {
                // In water the body is drawn as a vertically filled sprite with invert set, so
                // only part of it shows. The default fraction is 0.64. Cavalry types use 0.7, or a
                // larger value for particular frame names made by SetAnimation.
                this.m_SpriteChara.type = UISprite.Type.Filled; 
                this.m_SpriteChara.fillDirection = UISprite.FillDirection.Vertical;
                float fillAmount = 0.64f;
                if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
                {
                    if (this.m_SpriteChara.spriteName == "unit_red_uma_a04"
                        || this.m_SpriteChara.spriteName == "unit_red_uma_b04"
                        || this.m_SpriteChara.spriteName == "unit_red_uma_c05")
                    {
                        fillAmount = 0.75f;
                    }
                    else if (this.m_SpriteChara.spriteName == "unit_red_uma_d05")
                    {
                        fillAmount = 0.85f;
                    }
                    else
                    {
                        fillAmount = 0.7f;
                    }
                }
                this.m_SpriteChara.fillAmount = fillAmount;
                this.m_SpriteChara.invert = true;
				this.m_SpriteShadow.GetComponent<TweenScale>().enabled = true;
                
				// Picks the wave-shadow layout by what is playing. The scale tween pulses between
				// a table scale and that scale narrowed in x, by 4 for idle and attack and 6 for
				// move. Position and scale are then snapped to the table values for this job and
				// facing.
				if (this.m_2DAnimation.IsPlaying(ANIM2DNAME_IDLE[(int)this.m_Direction]))
                {
                    this.m_SpriteShadow.GetComponent<TweenScale>().duration = 0.3f;
                    this.m_SpriteShadow.GetComponent<TweenScale>().from = BattleUnit.INWATER_IDLE_WAVESCALE[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteShadow.GetComponent<TweenScale>().to = BattleUnit.INWATER_IDLE_WAVESCALE[(int)this.jobType][(int)this.m_Direction] - new Vector3(4.0f, 0.0f, 0.0f);
                    this.m_SpriteShadow.transform.localPosition = BattleUnit.INWATER_IDLE_WAVEPOS[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteShadow.transform.localScale = BattleUnit.INWATER_IDLE_WAVESCALE[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteBubble.GetComponent<TweenScale>().duration = 0.3f;
                }
                else if (this.m_2DAnimation.IsPlaying(ANIM2DNAME_MOVE[(int)this.m_Direction]))
                {
					this.m_SpriteShadow.GetComponent<TweenScale>().duration = 0.2f;
                    this.m_SpriteShadow.GetComponent<TweenScale>().from = BattleUnit.INWATER_MOVE_WAVESCALE[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteShadow.GetComponent<TweenScale>().to = BattleUnit.INWATER_MOVE_WAVESCALE[(int)this.jobType][(int)this.m_Direction] - new Vector3(6.0f, 0.0f, 0.0f);
                    this.m_SpriteShadow.transform.localPosition = BattleUnit.INWATER_MOVE_WAVEPOS[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteShadow.transform.localScale = BattleUnit.INWATER_MOVE_WAVESCALE[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteBubble.GetComponent<TweenScale>().duration = 0.3f;
                }
                else if (this.m_parentUnit.GetState() == BattleUnit.eState.Attack)
                {
                    this.m_SpriteShadow.GetComponent<TweenScale>().duration = 0.3f;
                    this.m_SpriteShadow.GetComponent<TweenScale>().from = BattleUnit.INWATER_ATTACK_WAVESCALE[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteShadow.GetComponent<TweenScale>().to = BattleUnit.INWATER_ATTACK_WAVESCALE[(int)this.jobType][(int)this.m_Direction] - new Vector3(4.0f, 0.0f, 0.0f);

                    Vector3 offset = Vector3.zero;
                    if (!this.m_parentUnit.neighboringToTarget)
                    {
                        switch (this.jobType)
                        {
                            case CardParam.eJobType.eNinja:
                                if (m_Direction == GridableObject.eDirection.eLT
                                    || m_Direction == GridableObject.eDirection.eRB)
                                {
                                    offset.y = 5f;
                                }
                                break;
                            case CardParam.eJobType.eGunCavalry:
                                offset.y = 3f;
                                break;
                        }
                    }

                    this.m_SpriteShadow.transform.localPosition = BattleUnit.INWATER_ATTACK_WAVEPOS[(int)this.jobType][(int)this.m_Direction] + offset;
                    this.m_SpriteShadow.transform.localScale = BattleUnit.INWATER_ATTACK_WAVESCALE[(int)this.jobType][(int)this.m_Direction];
                    this.m_SpriteBubble.GetComponent<TweenScale>().duration = 0.3f;
                }
				// The shadow sprite is swapped for a wave graphic while in water. The branch below
				// restores the job's normal shadow.
				this.m_SpriteShadow.spriteName = "BattleMapChip_wave_00";
				this.m_SpriteShadow.color = Color.white;

                this.m_SpriteBubble.gameObject.SetActive(true);

                // i is 1 for the cavalry types and 0 otherwise. It widens, raises and lowers the
                // bubble for them.
                int i;
                if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
                {
                    i = 1;
                }
                else
                {
                    i = 0;
                }
                // Bubble width is the shadow width times 0.8, or 1.0 for cavalry. Height is 16, or
                // 20 for cavalry.
                this.m_SpriteBubble.transform.localScale = new Vector3(this.m_SpriteShadow.transform.localScale.x * (0.8f + (i * 0.2f)), 2.0f * (0.5f + (i * 0.125f)) * 16.0f, 1.0f);
                // Uses integer maths on the shadow height. A height of 40 gives (40 - 20) / 2 + 1
                // = 11, and a height of 25 gives 5 / 2 + 1 = 3.
                int y_ofs = ((int)this.m_SpriteShadow.transform.localScale.y - 20) / 2 + 1;

                this.m_SpriteBubble.transform.localPosition = new Vector3(this.m_SpriteShadow.transform.localPosition.x, this.m_SpriteShadow.transform.localPosition.y + y_ofs - 1.5f * i, 0.0f);
				// Sets the bubble's pulse to swing 4.5 units wider than its current scale.
				this.m_SpriteBubble.GetComponent<TweenScale>().from = this.m_SpriteBubble.transform.localScale;
				this.m_SpriteBubble.GetComponent<TweenScale>().to = this.m_SpriteBubble.transform.localScale + new Vector3(4.5f, 0.0f, 0.0f);
                this.m_SpriteBubble.GetComponent<TweenScale>().enabled = true;
            }
            else
            {
                // On land, the bubble and wave pulse are turned off. The shadow goes back to the
                // origin at a 128 scale mirrored by facing, as in SetDirection, and gets its small
                // or large sprite.
                this.m_SpriteChara.type = UISprite.Type.Simple;
                this.m_SpriteBubble.gameObject.SetActive(false);
                this.m_SpriteShadow.GetComponent<TweenScale>().enabled = false;
                this.m_SpriteShadow.transform.localPosition = Vector3.zero;
                if (this.m_Direction == GridableObject.eDirection.eLT
                    || this.m_Direction == GridableObject.eDirection.eRB)
                {
					this.m_SpriteShadow.transform.localScale = new Vector3(64.0f * 2, 64.0f * 2, 0.0f);
                }
                else
                {
					this.m_SpriteShadow.transform.localScale = new Vector3(-64.0f * 2, 64.0f * 2, 0.0f);
                }
                string name = "unit_shadow_s_00";
                if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
                {
                    name = "unit_shadow_l_00";
                }
				this.m_SpriteShadow.spriteName = name;
                // Whitens the shadow only when it is fully opaque, so a shadow hidden by the
                // call-up methods stays hidden.
                if(this.m_SpriteShadow.alpha == 1.0f)
				    this.m_SpriteShadow.color = Color.white;
            }
        }
        else
        {
            this.m_SpriteBubble.gameObject.SetActive(false);
        }
    }

    public void CalcNewSpriteOffset(int idx)
    {
        // z stays 1 whatever the branch. If no branch matches, the body goes to (0, 0, 1).
        Vector3 offset = new Vector3(0, 0, 1);
        if (this.m_2DAnimation.IsPlaying(ANIM2DNAME_IDLE[(int)this.m_Direction]))
        {
            // Each offset table holds 8 floats per frame index: an (x, y) pair for each of the
            // four facings. Frame idx 2 facing index 3 reads entries 22 and 23.
            offset.x = BattleUnit.INWATER_IDLE_ANIMOFFSET[(int)this.jobType][idx * 8 + (int)this.m_Direction * 2];
            offset.y = BattleUnit.INWATER_IDLE_ANIMOFFSET[(int)this.jobType][idx * 8 + (int)this.m_Direction * 2 + 1];
        }
        else if (this.m_2DAnimation.IsPlaying(ANIM2DNAME_MOVE[(int)this.m_Direction]))
        {
            offset.x = BattleUnit.INWATER_MOVE_ANIMOFFSET[(int)this.jobType][idx * 8 + (int)this.m_Direction * 2];
            offset.y = BattleUnit.INWATER_MOVE_ANIMOFFSET[(int)this.jobType][idx * 8 + (int)this.m_Direction * 2 + 1];
        }
        else if (this.m_parentUnit.GetState() == BattleUnit.eState.Attack)
        {
            // The attack table has extra rows above ninja and gun cavalry, picked by job +
            // offsetType. Ninja uses +0 adjacent and +1 at range. Gun cavalry uses +1 adjacent and
            // +2 at range, so the two jobs use different rows.
            int offsetType = 0;
            switch(this.jobType)
            {
                case CardParam.eJobType.eNinja:
                    if (this.m_parentUnit.neighboringToTarget)
                    {
                        offsetType = 0;
                    }
                    else
                    { 
                        offsetType = 1;
                    }
                    break;
                case CardParam.eJobType.eGunCavalry:
                    if (this.m_parentUnit.neighboringToTarget)
                    {
                        offsetType = 1;
                    }
                    else
                    {
                        offsetType = 2;
                    }
                    break;
                default:
                    break;
            }
            offset.x = BattleUnit.INWATER_ATTACK_ANIMOFFSET[(int)(this.jobType) + offsetType][idx * 8 + (int)this.m_Direction * 2];
            offset.y = BattleUnit.INWATER_ATTACK_ANIMOFFSET[(int)(this.jobType) + offsetType][idx * 8 + (int)this.m_Direction * 2 + 1];
        }
        this.m_SpriteChara.transform.localPosition = offset;

        // Reapplies the water fill each time, since the sprite name changes frame by frame and the
        // cavalry fill depends on it.
        float fillAmount = 0.64f;
        if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
        {
            if (this.m_SpriteChara.spriteName == "unit_red_uma_a04"
                || this.m_SpriteChara.spriteName == "unit_red_uma_b04"
                || this.m_SpriteChara.spriteName == "unit_red_uma_c05")
            {
                fillAmount = 0.75f;
            }
            else if (this.m_SpriteChara.spriteName == "unit_red_uma_d05")
            {
                fillAmount = 0.85f;
            }
            else
            {
                fillAmount = 0.7f;
            }
        }
        this.m_SpriteChara.fillAmount = fillAmount;

        // While moving, keeps the bubble under the shadow with the same y_ofs formula used in
        // SetUnitSpriteType.
        if (this.m_parentUnit.GetState() == BattleUnit.eState.Move)
        {
            int i;
            if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
            {
                i = 1;
            }
            else
            {
                i = 0;
            }

            int y_ofs = ((int)this.m_SpriteShadow.transform.localScale.y - 20) / 2 + 1;
            this.m_SpriteBubble.transform.localPosition = new Vector3(this.m_SpriteShadow.transform.localPosition.x, this.m_SpriteShadow.transform.localPosition.y + y_ofs - 1.5f * i, 0.0f);
        }
    }

    public eState GetState()
    {
        return m_State;
    }

    public void Setup(BattleUnit parent)
    {
        // Must be assigned before SetDirection and SetAnimation below, which read the parent's
        // neighbour flag and corps.
        m_parentUnit = parent;

        if(this.m_2DAnimation == null)
        {
		    this.m_2DAnimation = this.m_SpriteChara.GetComponent<MeteoAnimationManagerNotEditor>();
        }

		// Uses the obsolete FindChild API. The root must exist, since the attack clips and
		// InitRootPosition depend on it.
		this.m_root = this.transform.FindChild( "Root" );
        if( this.m_U3DAnimation == null )
        {
            this.m_U3DAnimation = this.m_root.GetComponent<Animation>();
        }
        this.m_tweenMove = this.GetComponent<TweenGridMove>();

		this.m_parent = this.transform.parent;
        // Needs m_2DAnimation, since SetDirection starts the idle loop facing lt.
        this.SetDirection( GridableObject.eDirection.eLT );

		// TweenPositionコンポの取得.
		if(this.m_tweenPosition == null)
			this.m_tweenPosition = gameObject.GetComponent<TweenPosition>();

        // TweenAlphaコンポの取得.
        if(this.m_tweenAlpha   == null)
		    this.m_tweenAlpha    = gameObject.GetComponent<TweenAlpha>();

        // Clears the four basic attack clip names before registering this job's clips.
        RemoveAnimationClip();
        AddAnimationClip();
        MeteoAnimationNotEditor[] anime_editor = this.m_SpriteChara.GetComponents<MeteoAnimationNotEditor>();
        SetAnimation(anime_editor);
    }

    private void RemoveAnimationClip()
    {
        this.m_U3DAnimation.RemoveClip("attack_lt");
        this.m_U3DAnimation.RemoveClip( "attack_rb" );
        this.m_U3DAnimation.RemoveClip( "attack_lb" );
        this.m_U3DAnimation.RemoveClip( "attack_rt" );
    }

    private void AddAnimationClip()
    {
        int idx = 0;
        if(this.jobType == CardParam.eJobType.eNinja
            || this.jobType == CardParam.eJobType.eGunCavalry)
        {
            // Ninja and gun cavalry take eight clips each from a block starting at 16 + (job - 4)
            // * 8. The offsets are +0 lt, +1 lt ranged, +2 rt, +3 rt ranged, +4 rb, +5 rb ranged,
            // +6 lb, +7 lb ranged.
            idx = 16 + ((int)this.jobType - 4) * 8;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_lt");
            idx = 16 + ((int)this.jobType - 4) * 8 + 1;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx],
                "attack_lt_lA");
            idx = 16 + ((int)this.jobType - 4) * 8 + 4;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_rb");
            idx = 16 + ((int)this.jobType - 4) * 8 + 4 + 1;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx],
                "attack_rb_lA");
            idx = 16 + ((int)this.jobType - 4) * 8 + 6;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_lb");
            idx = 16 + ((int)this.jobType - 4) * 8 + 6 + 1;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx],
                "attack_lb_lA");
            idx = 16 + ((int)this.jobType - 4) * 8 + 2;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_rt");
            idx = 16 + ((int)this.jobType - 4) * 8 + 2 + 1;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx],
                "attack_rt_lA");
        }
        else
        {
            // Other jobs take four clips at job * 4: +0 lt, +1 rt, +2 rb, +3 lb.
            idx = (int)this.jobType * 4;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_lt");
            idx = (int)this.jobType * 4 + 2;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_rb");
            idx = (int)this.jobType * 4 + 3;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_lb");
            idx = (int)this.jobType * 4 + 1;
            this.m_U3DAnimation.AddClip(
                BattleMainManager.Instance.GetUnitManager().m_AttackAnim[idx], "attack_rt");
        }
    }

    private void SetAnimation(MeteoAnimationNotEditor[] anime_editor)
    {
        string job_str = string.Empty;
        switch(this.jobType)
        {
            case CardParam.eJobType.eArcher:
                job_str = "yumi_";
                break;
            case CardParam.eJobType.eLancer:
                job_str = "yari_";
                break;
            case CardParam.eJobType.eCavalry:
                job_str = "uma_";
                break;
            case CardParam.eJobType.eArtillery:
                job_str = "teppo_";
                break;
            case CardParam.eJobType.eNinja:
                job_str = "ninja_";
                break;
            case CardParam.eJobType.eGunCavalry:
                job_str = "teppouma_";
                break;
            default:
                break;
        }

        // Corps value 0 is drawn in red and every other value in blue.
        string color_str = ((int)(this.m_parentUnit.corps) == 0) ? "red_" : "blue_";
        string dir_str = string.Empty;

        int animTypeStart = 0;
        int animTypeSet = 0;
        int animTypeEnd = 0;
        // Builds each 2D animation's frame list. A frame is named "unit_" + colour + job + facing
        // letter + a two-digit number. For a red cavalry "move_lb", that gives unit_red_uma_a03 up
        // to a06.
        foreach(MeteoAnimationNotEditor anime in anime_editor)
        {
            int[] frameArray = null;
            int attack_idx = 0;
            {// Determin direction.
                // Maps lb, rb, lt and rt to the letters a, b, c and d. A name with none of them
                // keeps the letter from the previous animation in the loop.
                if (anime.mAnimName.Contains("_lb"))
                {
                    dir_str = "a";
                }
                else if (anime.mAnimName.Contains("_rb"))
                {
                    dir_str = "b";
                }
                else if (anime.mAnimName.Contains("_lt"))
                {
                    dir_str = "c";
                }
                else if (anime.mAnimName.Contains("_rt"))
                {
                    dir_str = "d";
                }
            }
            // Determin animation.
            if (anime.mAnimName.Contains("idle"))
            {
                // Idle uses frames 01 and 02, each held for 10. Move uses four frames from 03,
                // each held for 2 for a ninja and 3 for others.
                animTypeStart = 1;
                animTypeSet = 10;
                animTypeEnd = 2;
            }
            else if (anime.mAnimName.Contains("move"))
            {
                animTypeStart = 3;
                animTypeSet = this.jobType == CardParam.eJobType.eNinja ? 2 : 3;
                animTypeEnd = 4;
            }
            else if (anime.mAnimName.Contains("attack"))
            {
                if(anime.mAnimName.Contains("_lA")
                    && (this.jobType == CardParam.eJobType.eNinja
                    || this.jobType == CardParam.eJobType.eGunCavalry))
                {
                    // Ranged ninja and gun-cavalry attacks start at frames 13 and 11. Their frame
                    // table row is the second of the job's pair, using the same index formula as
                    // attack_hit_frame.
                    animTypeStart = this.jobType == CardParam.eJobType.eNinja ? 13 : 11;
                    attack_idx = 4 + ((int)this.jobType - 4) * 2 + 1;
                }
                else
                {
                    if(this.jobType == CardParam.eJobType.eNinja
                        || this.jobType == CardParam.eJobType.eGunCavalry)
                    {
                        animTypeStart = 7;
                        attack_idx = 4 + ((int)this.jobType - 4) * 2;
                    }
                    else
                    {
                        // Melee attacks start at 07, except cavalry and lancer at 03. Jobs outside
                        // the ninja pair index the attack tables by their own job value.
                        animTypeStart = this.jobType == CardParam.eJobType.eCavalry
                            || this.jobType == CardParam.eJobType.eLancer ? 3 : 7;
                        attack_idx = (int)this.jobType;
                    }
                }
                // A one-entry table row holds one frame count for every frame. A longer row is
                // read per frame, and -1 marks that case.
                animTypeSet = (BattleUnit.ANIMATTACK_FRAME[attack_idx].Length > 1) ? -1 : BattleUnit.ANIMATTACK_FRAME[attack_idx][0];
                if(animTypeSet == -1)
                {
                    frameArray = BattleUnit.ANIMATTACK_FRAME[attack_idx];
                }
                animTypeEnd = BattleUnit.ANIMATTACK_LENGTH[attack_idx];
            }
            anime.mSpriteName = new string[animTypeEnd];
            anime.m_AnimInfo = new MeteoAnimationNotEditor.clsAnimSet[animTypeEnd];
            for(int i = 0;i < animTypeEnd; i++)
            {
                int animnumberStart = animTypeStart + i;
                // For a lancer, frame numbers above 06 wrap back by four. From start 03, i = 4
                // yields 03 again and i = 5 yields 04.
                if ( this.jobType == CardParam.eJobType.eLancer && animnumberStart > 6)
                {
                    animnumberStart = animTypeStart + (i -4);
                }
                string numberstr = string.Empty;
                if (animnumberStart < 10)
                {// 2桁に揃える
                    numberstr = "0" + animnumberStart.ToString();
                }
                else
                {
                    numberstr = animnumberStart.ToString();
                }
                anime.mSpriteName[i] = "unit_" + color_str + job_str + dir_str + numberstr;
                anime.m_AnimInfo[i] = new MeteoAnimationNotEditor.clsAnimSet();
                if (animTypeSet != -1)
                {
                    anime.m_AnimInfo[i].m_FrameFront = animTypeSet;
                    anime.m_AnimInfo[i].m_FrameBack = animTypeSet;
                }
                else
                {
                    anime.m_AnimInfo[i].m_FrameFront = frameArray[i];
                    anime.m_AnimInfo[i].m_FrameBack = frameArray[i];
                }
            }
            // Links each configured animation back to this sub-unit before resetting it.
            anime.setNameWithMakePixelPerfect = true;
            anime.SetSubUnit( this );
            anime.Reset();
        }
        // Sets the starting shadow: the large graphic for cavalry types, the small one for others.
        string name = "unit_shadow_s_00";
        if (this.jobType == CardParam.eJobType.eCavalry || this.jobType == CardParam.eJobType.eGunCavalry)
        {
            name = "unit_shadow_l_00";
        }
        this.m_SpriteShadow.spriteName = name;
    }

    public Vector3 GetRootPosition()
    {
        return this.m_root.localPosition;
    }

    /// <summary>
    /// routeArray needs at least two cells, since the facing callback is called at once with index
    /// 1.
    /// </summary>
    public void BeginMoving(Transform moveRoot, Vector2[] routeArray, Vector2[] deploymentOffset, Transform offsetTrans)
    {
        m_routeArray = routeArray;
        // Set before any facing change, so SetDirection picks the move loop.
        m_State = eState.Move;

        // 現在位置記録.
        m_posBeforeMove = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0.0f);

		// Speed per grid cell is a random value from 1.7 to 1.9, divided by the offset transform's
		// x scale. Sub-units therefore move slightly out of step, and a larger scale gives a
		// smaller value.
		this.m_tweenMove.SetMoveSpeedPerGrid( UnityEngine.Random.Range(1.7f, 1.9f) / offsetTrans.localScale.x );
		this.m_tweenMove.SetGridPosArray( routeArray, BattleMainManager.Instance.GetGridManager(), deploymentOffset, offsetTrans, this.cbChangeOfDirection );

        m_tweenMove.Play();

		// Faces along the first leg right away. The tween calls the same method again at each
		// later cell.
		this.cbChangeOfDirection(1);
    }
	public void EndMoving()
	{
        // Called by Update once the grid tween stops playing.
        this.m_2DAnimation.Play(ANIM2DNAME_IDLE[(int)this.m_Direction], true);
		this.m_tweenMove.Stop();
		this.transform.parent = this.m_parent;
		this.m_State = eState.Idle;

        // Refreshes the water or land look for the cell where the parent now stands.
        SetUnitSpriteType((int)this.m_parentUnit.GetGridPos().x, (int)this.m_parentUnit.GetGridPos().y);
	}

	public void cbChangeOfDirection( int nextIdx )
	{
		BattleGridManager grid = BattleMainManager.Instance.GetGridManager();
		// Facing comes from the background-space vector from cell nextIdx - 1 to cell nextIdx, so
		// nextIdx must be at least 1.
		Vector2 posA = grid.GridPosToBGPos( m_routeArray[nextIdx] );
		Vector2 posB = grid.GridPosToBGPos( m_routeArray[nextIdx-1] );
		Vector2 delta = posA - posB;

        this.SetDirection(GridManager.GetDirection(delta));
	}

    public void Redeploy( Vector3 pos, bool tweenAlpha, bool resetPos)
    {
        // Unlike Deploy, this does not call Play. It resets the tweens through ForceReset with a
        // reverse play setting, the alpha tween only when asked.
        this.gameObject.SetActive( true );
        m_State = eState.Deploy;
        UITweener.PlaySetting setting = new UITweener.PlaySetting();
        setting.forward = false;
        setting.tweenGroup = 0;
		this.m_tweenAlpha.duration = this.m_deploymentDuration;
		this.m_tweenPosition.duration = this.m_deploymentDuration;
        
		this.m_tweenPosition.to = pos;
        if (tweenAlpha)
        {
        	this.m_tweenAlpha.ForceReset(setting);
        }
        this.m_tweenPosition.ForceReset(setting);

        // Brings back a hidden shadow only if the parent's cell is visible to the player's corps.
        if (BattleMainManager.Instance.IsVisibleMap(this.m_parentUnit.GetGridPos(), BattleMainManager.Instance.ownCorps)
            && this.m_SpriteShadow.alpha == 0.0f)
        {
            this.m_SpriteShadow.alpha = 1.0f;
        }

        m_posBeforeMove = pos;
        deployed = true;
    }

    // 部隊を展開する
	public void Deploy( Vector3 pos, bool tweenAlpha )
    {
        // Plays the position tween forward to pos, and the alpha tween too when asked. Update then
        // waits for both to stop before returning to Idle.
        this.gameObject.SetActive( true );
        m_State = eState.Deploy;
        
        UITweener.PlaySetting setting = new UITweener.PlaySetting();
        setting.forward = true;
        setting.tweenGroup = 0;

        // 目標位置のセット.
        this.m_tweenPosition.to = pos;
		this.m_tweenAlpha.duration = this.m_deploymentDuration;
		this.m_tweenPosition.duration = this.m_deploymentDuration;
        
        if (tweenAlpha)
        {
        	this.m_tweenAlpha.Play(setting);
        }
        this.m_tweenPosition.Play(setting);

        if (BattleMainManager.Instance.IsVisibleMap(this.m_parentUnit.GetGridPos(), BattleMainManager.Instance.ownCorps)
            && this.m_SpriteShadow.alpha == 0.0f)
        {
            this.m_SpriteShadow.alpha = 1.0f;
        }

        m_posBeforeMove = pos;
        deployed = true;
    }

    // 部隊を撤退させる
    public void CallUp()
    {
        // Plays both tweens in reverse from the current position. The alpha fade runs only if the
        // body is fully opaque. Update hides the object once the tweens stop.
        m_State = eState.CallUp;
        UITweener.PlaySetting setting = new UITweener.PlaySetting();
        setting.forward = false;
        setting.tweenGroup = 0;
		this.m_tweenAlpha.duration = this.m_deploymentDuration;
		this.m_tweenPosition.duration = this.m_deploymentDuration;
        this.m_tweenPosition.to = this.transform.localPosition;
        if(this.m_SpriteChara.alpha == 1.0f)
        {
            this.m_tweenAlpha.Play(setting);
        }
        this.m_tweenPosition.Play(setting);
        if (this.m_SpriteShadow.alpha == 1.0f)
        {
            // Hides the shadow at once rather than fading it with the body.
            this.m_SpriteShadow.alpha = 0.0f;
        }
        deployed = false;
    }
    public void CallUpImmediate()
    {
        if (deployed == false)
        {
            return;
        }

        // Skips the tweens: stops any move, restores the parent and snaps position and alpha to
        // the tweens' from values.
        this.gameObject.SetActive(false);
        this.m_tweenMove.Stop();
        m_State = eState.Idle;
        this.m_2DAnimation.Play(ANIM2DNAME_IDLE[(int)this.m_Direction], true);
        this.transform.parent = this.m_parent;
        this.m_tweenPosition.transform.localPosition = this.m_tweenPosition.from;
        this.m_tweenAlpha.alpha = this.m_tweenAlpha.from;

        if (this.m_SpriteShadow.alpha == 1.0f)
        {
            this.m_SpriteShadow.alpha = 0.0f;
        }
        deployed = false;
    }

    public bool acting
    {
		get
		{
			// True while either the position or the alpha tween component is enabled. The Deploy
			// and CallUp branches of Update treat false as finished.
			return (this.m_tweenPosition.enabled || this.m_tweenAlpha.enabled) ? true : false;
		}
    }
    
    void Update()
    {
        if(m_State == eState.Idle)
        {
            return;
        }
        else if(m_State == eState.Move)
        {
            // When the grid tween stops, the move ends. Until then the cell under the sprite is
            // tracked every frame.
            if(this.m_tweenMove.IsPlaying() == false)
            {
                this.EndMoving();
            }
            else
            {
                BattleGridManager grid = BattleMainManager.Instance.GetGridManager();
                // Turns the local position into background space: scale by the parent root's x
                // scale, add the parent's position, then a fixed (2, 20) nudge before converting
                // to a grid cell.
                Vector3 tmp = this.transform.localPosition * this.m_parentUnit.root.localScale.x + this.m_parentUnit.transform.localPosition + new Vector3(2f, 20f, 0.0f);
                Vector2 curPos = grid.BGPosToGridPos(tmp);
                // If that cell is not on the parent's detailed route, the parent's current cell is
                // used, so the water check never reads a cell off the path.
                if (this.m_parentUnit.checkGrid_fromRouteDetail(curPos) == false)
                {
                    curPos = this.m_parentUnit.GetCurrentPos();
                }

                SetUnitSpriteType((int)curPos.x, (int)curPos.y);

                // Enemy units are shown or hidden by the fog status of each cell they cross. Those
                // drawn black keep that look.
                if (this.m_parentUnit.corps != BattleMainManager.Instance.ownCorps
                    && this.m_SpriteChara.color != Color.black)
                {
                    if (!BattleMainManager.Instance.IsVisibleMap(curPos, BattleMainManager.Instance.ownCorps))
                    {
                        this.SetUnitDisp(BattleUnit.eUnitDisp.UnDisp);
                    }
                    else
                    {
                        this.SetUnitDisp(BattleUnit.eUnitDisp.Normal);
                    }
                }
            }
        }
        else if (m_State == eState.Deploy)
        {
            if (this.acting == false && this.deployed)
            {
                m_State = eState.Idle;
            }
        }
        else if (m_State == eState.CallUp)
        {
            if (this.acting == false)
            {
                this.gameObject.SetActive(false);
                m_State = eState.Idle;
            }
        }
        else if (m_State == eState.Attack)
        {
            // Archers and ranged ninjas hit when their first projectile effect is gone from the
            // effect manager. DeactivateEffect then empties the list, so SubHit fires once.
            if (this.jobType == CardParam.eJobType.eArcher
                || (this.jobType == CardParam.eJobType.eNinja 
                && this.m_parentUnit.neighboringToTarget == false))
            { // 矢を飛ばす攻撃は当たり判定が独立しているので、
                if(this.m_effHandleProjectile.Count > 0
                    && EffectManagerEx.Instance.IsContain(this.m_effHandleProjectile[0]) == false)
                {
                    DeactivateEffect();// そのフラグを管理する。

                    this.m_parentUnit.SubHit(this);
                }
            }
            else
            {
                // Other attacks hit on the frame where the clip's time crosses the hit frame: the
                // previous time is below it, and the current time is at or past it.
                float currentSec = this.Get3DAnimationTime(attack3d_anim_name);
                float hit_frame = attack_hit_frame;
                if (this.m_prevAnimTime < hit_frame
                    && hit_frame <= currentSec)
                {
                    this.m_parentUnit.SubHit(this);
                }
                m_prevAnimTime = currentSec;
            }

            if (this.IsPlayingAttackAnim() == false)
            {
                // When both attack animations have stopped, the sprite returns to idle. A
                // projectile attacker whose projectiles are still listed stays in Attack until the
                // hit above clears them.
                if (!((this.jobType == CardParam.eJobType.eArcher
                || (this.jobType == CardParam.eJobType.eNinja
                && this.m_parentUnit.neighboringToTarget == false))
                && m_effHandleProjectile.Count > 0))
                {
                    this.m_State = eState.Idle;
                    this.m_2DAnimation.Play(this.ANIM2DNAME_IDLE[(int)this.m_Direction], true);
                }
            }
        }

        m_MoveSec += Time.deltaTime;
    }

    public void PlayAttackAnim(Vector2[] pos)
    {
        // The first target cell is the one bullets aim at. Arrows and kunai are launched at every
        // cell in pos.
        m_targetGridPos = pos[0];
        this.Play(this.attack3d_anim_name);
        this.m_2DAnimation.Play(attack2d_anim_name, true);
        this.m_State = eState.Attack;

        if (this.jobType == CardParam.eJobType.eArcher
                || (this.jobType == CardParam.eJobType.eNinja 
                && this.m_parentUnit.neighboringToTarget == false))
		{
            // One effect per target. It starts from the parent's cell plus this sub-unit's offset,
            // scaled by the root's scale. It ends at the target plus the root offset, jittered by
            // up to a quarter of the grid x axis in x and a third of its y in y.
            for( int i = 0; i < pos.Length; ++i )
            {
                // 攻撃対象位置.
				Vector3 dest= BattleMainManager.Instance.GetGridManager().GridPosToBGPos( pos[i] );

				Vector3 source= BattleMainManager.Instance.GetGridManager().GridPosToBGPos( this.m_parentUnit.GetGridPos() );

                Vector3 v = this.transform.localPosition;
                v.x = v.x * this.m_parentUnit.root.localScale.x;
                v.y = v.y * this.m_parentUnit.root.localScale.y;
                v += this.m_parentUnit.root.localPosition;
                source += v;

				v = this.m_parentUnit.root.localPosition;
				v.x += UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 4;
                v.y += UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.y, BattleMainManager.Instance.GetGridManager().xAxis.y) / 3;
                dest += v;

                // 飛距離.
                float v_scalar = 54.4f;

                float deg = 5.0f;
                string fileName = "arrow_00";
                // Kunai replace arrows: a v_scalar of 0 and an 8 in place of 5 for deg. A random
                // height is added at launch and a matching average lift on arrival.
                if (this.jobType == CardParam.eJobType.eNinja)
                {
                    v_scalar = 0.0f;
                    deg = 8.0f;
                    source.y += MathFunc.RandomRange(BattleUnit.KUNAI_OFFSETY_MIN, BattleUnit.KUNAI_OFFSETY_MAX);
                    dest.x -= UnityEngine.Random.Range(-BattleMainManager.Instance.GetGridManager().xAxis.x, BattleMainManager.Instance.GetGridManager().xAxis.x) / 3f;
                    dest.y += (BattleUnit.KUNAI_OFFSETY_MIN + BattleUnit.KUNAI_OFFSETY_MAX) * 0.5f;
                    fileName = "kunai_00";
                }

				{
					ABVersionParam.Element ele = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00001_001);
					int verArrow = ele.m_Version;
					this.m_effHandleProjectile.Add( EffectManagerEx.Instance.Create(ele.m_FileName, verArrow
						, clsCommonDefine.eLayer.NguiLowGame,
						EffectManagerEx.eType.Particles,
						Vector3.zero,
						true, true, dest, source,
						BattleMainManager.Instance.m_battleEffectRoot, v_scalar, 1.0f, 0.2f,
						fileName, deg) );
				}

			}

            // One sound per volley, however many targets.
            SoundManager.Instance.PlaySe(18, 1.0f, 1.0f, 0.4f);
        }
        else if(this.jobType == CardParam.eJobType.eArtillery 
            || (this.jobType == CardParam.eJobType.eGunCavalry
            && this.m_parentUnit.neighboringToTarget == false))
		{
			// Artillery and ranged gun cavalry fire one bullet at the first target, facing along
			// the shot vector. Its handle joins the projectile list, but the hit for these jobs
			// still comes from the hit frame in Update.
			Vector3 dest= BattleMainManager.Instance.GetGridManager().GridPosToBGPos( m_targetGridPos );
			Vector3 source= BattleMainManager.Instance.GetGridManager().GridPosToBGPos( this.m_parentUnit.GetGridPos() );

			// 弾道を向く.
			Vector3 v2 = dest - source;
			GridableObject.eDirection direction = GridManager.GetDirection(v2);

			{
                // Muzzle offset: 30 across, and 48 up (64 for gun cavalry). Shots facing lt or rt
                // raise it to 74, and left-facing shots negate x. An lt shot gives (-25.5, 62.9)
                // after the 0.85 scale.
                float destX = 30f;
                float destY = 48f;
                if (this.jobType == CardParam.eJobType.eGunCavalry)
                {
                    destY = 64f;
                }

                switch(direction)
                {
                case GridableObject.eDirection.eLT:
                        destY = 74f;
                    destX *= -1; 
                    break;
                case GridableObject.eDirection.eRT: 
                        destY = 74f;
                    break;
                case GridableObject.eDirection.eLB: 
                    destX *= -1; 
                    break;
                case GridableObject.eDirection.eRB: break;
                }

                destX *= UNIT_SCALE;
                destY *= UNIT_SCALE;

                Vector3 v = this.transform.localPosition;
                v.x = v.x * this.m_parentUnit.root.localScale.x;
                v.y = v.y * this.m_parentUnit.root.localScale.y;
                v += this.m_parentUnit.root.localPosition;
                source += v;

				ABVersionParam.Element ele1 = ABVersionParam.Get(ABVersionParam.eID.eABVersion_BEffect00004_001);
				int verBullet = ele1.m_Version;
				this.m_effHandleProjectile.Add( EffectManagerEx.Instance.Create(ele1.m_FileName, verBullet
                    , clsCommonDefine.eLayer.NguiLowGame, 
					EffectManagerEx.eType.Particles,
					Vector3.zero,
					true, true, direction, dest, source,
					BattleMainManager.Instance.m_battleEffectRoot, destX, destY, 1.3f, UnityEngine.Random.Range(0.28f, 0.33f)) );
			}
		}
    }

    // ルートをリセット
    public void InitRootPosition()
    {
        // Zeroes the root child's offset, which may have been changed elsewhere.
        this.m_root.localPosition = Vector3.zero;
    }

    // エフェクトを非表示にする.
    public void DeactivateEffect()
    {
		// Deletes only handles the effect manager still holds, then always empties the list. That
		// empty list is what lets Update finish a projectile attack.
		foreach( uint effectHandle in this.m_effHandleProjectile )
		{
			if(EffectManagerEx.Instance.IsContain(effectHandle))
				EffectManagerEx.Instance.Delete(effectHandle);
		}
        m_effHandleProjectile.Clear();
    }
    
    public void Play(string animName)
    {
        this.m_U3DAnimation.Play(animName);
    }

    public void StopAttackAnim()
    {
		// Stops only the clip chosen by the current range and job. If the range flag changed
		// mid-attack, another clip can keep playing.
		if( this.IsPlaying( attack3d_anim_name ) == true )
		{
			this.m_U3DAnimation.Stop( attack3d_anim_name );
		}
    }

    public void StopIdleAnim()
    {
        this.m_2DAnimation.Stop();
    }

    public void PlayIdleAnim()
    {
        this.m_2DAnimation.Play( ANIM2DNAME_IDLE[(int)m_Direction], true );
    }
    
    public bool IsPlaying(string animName)
    {
        return this.m_U3DAnimation.IsPlaying(animName);
    }

    public float Get3DAnimationTime( string animName )
    {
        // Indexing an unregistered clip name has no state to read, so the name must be one added
        // in AddAnimationClip.
        return this.m_U3DAnimation[animName].time;
    }

    public float Get3DAnimationTime()
    {
        // A disabled clip state reports its full length, so a finished attack reads as fully
        // elapsed.
        if( this.m_U3DAnimation[attack3d_anim_name].enabled )
        {
            return this.m_U3DAnimation[attack3d_anim_name].time;
        }
        return this.m_U3DAnimation[attack3d_anim_name].length;
    }
    public float Get3DAnimationLength()
    {
        return this.m_U3DAnimation[attack3d_anim_name].length;
    }

	public bool IsPlayingAttackAnim()
    {
		// Counts as playing while either the 3D clip or the 2D animation for the current attack
		// name runs. Update waits for both.
		return	( this.IsPlaying( this.attack3d_anim_name ) == true
				|| this.m_2DAnimation.IsPlaying( this.attack2d_anim_name ) == true );
    }

	public void SetAtlas( UIAtlas atlas )
	{
		// The body and bubble share the given atlas. The shadow keeps its own.
		this.m_SpriteChara.atlas = atlas;
		this.m_SpriteBubble.atlas = atlas;
        this.m_SpriteBubble.spriteName = "BattleMapChip_bubble_00";
	}

    public float alpha
    {
        get
        {
            return this.m_SpriteChara.alpha;
        }
        // Sets the body and shadow alpha together, which also changes the alpha == 1 and == 0
        // checks used for showing and hiding the shadow.
        set
        {
            this.m_SpriteChara.alpha = value;
            this.m_SpriteShadow.alpha = value;
        }
    }
}
