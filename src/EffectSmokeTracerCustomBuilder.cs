/*
 * Runs a fixed pool of billboard smoke puffs whose width and height change on their own. The puffs
 * spawn around a movable point, drift outward, fade and spin until their lifespan runs out.
 * Construct sizes the pool and the billboard builder, SetRule and SetPos must be called before
 * Request, and Update is expected once per frame. Each Request spawns at most one puff, and a
 * countdown in Update opens the next spawn after lifeSpanSec divided by the pool size. Each puff's
 * lifeSpanRate goes from 1 to 0 and drives its color, alpha, width, height and movement. Kill runs
 * once none are alive.
 */
using System;
using UnityEngine;

//---------------------------------------------------------------------------
//トレイル風煙エフェクトビルダー（シンプルで独立なやつ）
//---------------------------------------------------------------------------
public class EffectSmokeTracerCustomBuilder : EffectBuilderBase
{
    //-------------------------------------------------------------------
    //初期化用
    [System.Serializable]
    public class InitParam : EffectBuilderBase.InitParamBase
    {
        /// <summary>
        /// Pool size, used both for the billboard quad count and for the length of m_param.
        /// </summary>
        public int m_smokeCount;
        public int m_interpolateCount;

        public InitParam(int smokeCount,int interpolateCount)
        {
            m_smokeCount = smokeCount;
            m_interpolateCount = interpolateCount;
        }
    };
    //-------------------------------------------------------------------
    //データ群
    [System.Serializable]
    public class Rule
    {
        /// <summary>
        /// Each range is sampled once per puff in Request. The birth width and height share one
        /// random position in their ranges, and so do the dead width and height.
        /// </summary>
        public RangeF birthWidth;
        public RangeF deadWidth;
        public RangeF birthHeight;
        public RangeF deadHeight;
        public RangeF birthRadius;
        public RangeF speed;
        public RangeF rotSpeed;
        /// <summary>
        /// Also sets the spawn interval, which is lifeSpanSec divided by the pool size.
        /// </summary>
        public float lifeSpanSec;
        public ColorSet[] color;
        public UVRect[] UV;
        /// <summary>
        /// When true, Update keeps the color set's own alpha and skips the fade-in and fade-out.
        /// </summary>
        public bool notFadeFlg;
    };
    //発生中の個別データ
    public struct Param
    {
        public Vector3 pos;
        public float birthWidth;
        public float deadWidth;
        public float birthHeight;
        public float deadHeight;
        public float rotSpeed;
        public float rotAngle;
        public Vector3 speed;
        /// <summary>
        /// Starts at 1 on spawn and falls toward 0; a value of 0 or below marks the slot as free
        /// for Request.
        /// </summary>
        public float lifeSpanRate;
        public float lifeSpanSec;
        public ColorSet color;
    };

    //-------------------------------------------------------------------
    //メンバ変数
    protected int m_smokeCount;                                         //作成数
    protected PrimBillboardBuilder m_billboard;                         //ビルボードビルダ
    protected Param[] m_param;                                          //個別データ
    protected Rule m_rule;                                              //内容データ

    /// <summary>
    /// Counts from 1 down to 0 over m_requestSpanSec, then sets m_requestFlg again so the next
    /// Request may spawn.
    /// </summary>
    protected float m_requestSpanRate;                                  //リクエストスパン
    protected float m_requestSpanSec;                                   //リクエストスパン秒数
    protected bool m_requestFlg;                                        //リクエストフラグ

    protected Vector3 m_pos;                                            //発生位置

    //-------------------------------------------------------------------
    //コンストラクト
    public bool Construct(EffectMeshRenderer effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        // Wraps the single renderer so both overloads share one setup path.
        EffectMeshRenderer[] effectRenderers = new EffectMeshRenderer[] { effectRenderer };
        return Construct(effectRenderers, initParam);
    }

    //-------------------------------------------------------------------
    //コンストラクト
    public bool Construct(EffectMeshRenderer[] effectRenderer, InitParam initParam)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        InitParam info = initParam;

        //ビルボードビルダー作成
        m_billboard = new PrimBillboardBuilder();
        // One billboard quad per slot, indexed the same as m_param.
        m_billboard.Construct(effectRenderer,info.m_smokeCount);

        //アイテム数記録
        m_smokeCount = info.m_smokeCount;

        //メモリ確保
        m_param = new Param[m_smokeCount];
        // All slots start dead, so the first Request can use slot 0.
        for (int i = 0; i < m_smokeCount; i++)
        {
            m_param[i] = new Param();
            m_param[i].lifeSpanRate = 0.0f;
        }
        // Allows the very first Request to spawn at once, without waiting for a span.
        m_requestFlg = true;
        m_requestSpanRate = 0.0f;
        return true;
    }

    //-------------------------------------------------------------------
    //デストラクタ）
    public void Dest()
    {
        // Requires a prior successful Construct, since m_billboard is created there.
        m_billboard.Dest();
    }

    //-------------------------------------------------------------------
    //内容データ作成
    public void SetRule(Rule rule)
    {
        m_rule = rule;
    }

    //-------------------------------------------------------------------
    //位置セット
    public void SetPos(Vector3 pos)
    {
        m_pos = pos;
    }

    //-------------------------------------------------------------------
    //終了
    public override bool Kill()
    {
        // Returns false when the effect is already dead, so repeated calls do nothing.
        if (!IsAlive())
        {
            return false;
        }

        //個別データ削除
        for (int i = 0; i < m_smokeCount; i++)
        {
            m_param[i].lifeSpanRate = 0.0f;
        }
        m_billboard.Minimize();

        //来場フラグをセット
        m_billboard.enabled = false;
        // Re-arms spawning so a later Request starts a new puff at once.
        m_requestFlg = true;
        m_requestSpanRate = 0.0f;

        base.Kill();
        return true;
    }


    //-------------------------------------------------------------------
    //発生リクエスト
    public override bool Request()
    {
        // A pool size of zero passes this check, but the loop finds no slot and nothing spawns.
        if (m_smokeCount <0)
        {
            return false;
        }

        //リクエストフラグ？
        if (m_requestFlg)
        {
            //空いてる場所を探したりして、初期パラメータ作成
            float speed,dist;
            Vector3 dir;
            Quaternion q;
            // Uses the first free slot. If every slot is busy, no puff spawns, yet the billboard
            // is still enabled below.
            for (int i = 0; i < m_smokeCount; i++)
            {
                //死んでる枠を見つける
                if (m_param[i].lifeSpanRate > 0.0f)
                {
                    continue;
                }

                //初速・初期方向
                speed = m_rule.speed.GetRandom();
                // Random pitch and yaw rotate forward into a random unit direction, used both for
                // the spawn offset and for the velocity.
                q=Quaternion.Euler(Helper.GetFRandom(0.0f,360.0f), Helper.GetFRandom(0.0f, 360.0f), 0.0f);
                dir = q * Vector3.forward;
                dist=m_rule.birthRadius.GetRandom();
                // Places the puff on a sphere of sampled radius around the emitter, moving outward
                // from it.
                m_param[i].pos = m_pos + dir * dist;

                //サイズ
                float size = Helper.GetFRandom(0.0f, 1.0f);
                // One shared factor keeps width and height at the same relative spot in their
                // ranges. For example, factor 0.5 takes the midpoint of both, which keeps the
                // shape proportional.
                m_param[i].birthWidth = m_rule.birthWidth.GetLerp(size);
                m_param[i].birthHeight = m_rule.birthHeight.GetLerp(size);
                // A fresh factor for the dead pair lets the end size vary apart from the start
                // size.
                size = Helper.GetFRandom(0.0f, 1.0f);
                m_param[i].deadWidth = m_rule.deadWidth.GetLerp(size);
                m_param[i].deadHeight = m_rule.deadHeight.GetLerp(size);

                //データ生成
                m_param[i].lifeSpanSec = m_rule.lifeSpanSec;
                // The color set is also chosen at random from the rule's list.
                m_param[i].lifeSpanRate = 1.0f;

                //スピード
                m_param[i].speed = dir*speed;

                //色
                m_param[i].color = m_rule.color[Helper.GetIRandom()%m_rule.color.Length];

                //回転
                if (m_rule.rotSpeed == null)
                {
                    m_param[i].rotAngle = 0.0f;
                    m_param[i].rotSpeed = 0.0f;
                }
                else
                if (m_rule.rotSpeed.min != 0.0f || m_rule.rotSpeed.max != 0.0f)
                {
                    // Rotation is used only when the range is non-zero. The puff then starts at a
                    // random angle so the puffs don't line up.
                    m_param[i].rotAngle = Helper.GetDegreeRandom();
                    m_param[i].rotSpeed = m_rule.rotSpeed.GetRandom();
                }
                else
                {
                    m_param[i].rotAngle = 0.0f;
                    m_param[i].rotSpeed = 0.0f;
                }

                //リクエストスパン
                m_requestSpanRate = 1.0f;
                // For example, lifeSpanSec 3 with 6 slots allows one spawn per 0.5 s, so the pool
                // is just used up as the oldest puffs expire.
                m_requestSpanSec = m_rule.lifeSpanSec / m_smokeCount;
                
                //ランダムなUV番号を決める
                int uvno = Helper.GetIRandom() % m_rule.UV.Length;
                m_billboard.SetUV(i, m_rule.UV[uvno]);

                //リクエストフラグをオフ
                m_requestFlg = false;
                // Spawns one puff per call, whatever the number of free slots.
                break;
            }
        }

        //描画オン
        m_billboard.enabled = true;
        // Marks the effect alive so Update runs, even when no slot was free.
        m_isAlive = true;
        return true;
    }

    //-------------------------------------------------------------------
    //アップデート
    public void Update()
    {
        if (!IsAlive())
        {
            return;
        }

        int aliveCount=0;
        float deltaRate;

        //リクエストのスパン減らす
        if(m_requestSpanRate>0.0f)
        {
            // The step is scaled so the span runs out after m_requestSpanSec.
            deltaRate = EffectHelper.GetRateDelta(m_requestSpanSec);
            m_requestSpanRate -= deltaRate;
            if(m_requestSpanRate<=0.0f)
            {
                m_requestSpanRate = 0.0f;
                m_requestFlg = true;
            }
        }
        //個別データ更新
        for(int i=0;i<m_smokeCount;i++)
        {
            if (m_param[i].lifeSpanRate <= 0.0f)
            {
                continue;
            }

            //死んでる枠を見つける
            deltaRate = EffectHelper.GetRateDelta(m_param[i].lifeSpanSec);
            // The step is scaled by this puff's own lifespan. Because the rate starts at 1, the
            // steps add up to about 1, so the puff's whole drift is about its speed vector. The
            // last step hides the quad instead of drawing it.
            if (m_param[i].lifeSpanRate - deltaRate <= 0.0f)
            {
                //死亡処理
                m_billboard.SetPos(i, Vector3.zero);
                // Moves the quad to the origin with clear color, so a freed slot draws nothing.
                m_billboard.SetColor(i, Color.clear);
            }
            else
            {
                //色補間
                Color col=m_param[i].color.GetReverseLerp(m_param[i].lifeSpanRate);
                //フェードしない時はα1.0で出す為の特別処理
                if(!m_rule.notFadeFlg)
                {
                    // Fade-in over the first tenth of life: at rate 0.95, alpha is multiplied by
                    // 0.5.
                    if (m_param[i].lifeSpanRate > 0.9f)
                    {
                        col.a *= (1.0f - m_param[i].lifeSpanRate) / 0.1f;
                    }
                    else
                    {
                        // Fade-out over the last third: at rate 0.2, the factor is 0.6; above 1/3
                        // it clamps to 1.
                        col.a *= Mathf.Clamp(m_param[i].lifeSpanRate * 3.0f, 0.0f, 1.0f);
                    }
                }

                //大きさの補間
                float width = Mathf.Lerp(m_param[i].deadWidth, m_param[i].birthWidth, m_param[i].lifeSpanRate*m_param[i].lifeSpanRate);
                // Both sizes lerp from the dead value to the birth value by rate squared. At rate
                // 0.5 the weight is 0.25, so each is three quarters of the way to its dead value.
                float height = Mathf.Lerp(m_param[i].deadHeight, m_param[i].birthHeight, m_param[i].lifeSpanRate * m_param[i].lifeSpanRate);

                //回転更新
                m_param[i].rotAngle += m_param[i].rotSpeed * EffectHelper.GetRateDelta(1.0f);

                //移動：位置更新
                m_param[i].pos += m_param[i].speed * deltaRate;

                //ビルボードに反映
                m_billboard.SetPos(i, m_param[i].pos);
                // Width and height are set apart, so a puff can stretch or flatten over its life.
                m_billboard.SetWidth(i, width);
                m_billboard.SetHeight(i, height);
                m_billboard.SetColor(i, col);
                m_billboard.SetRot(i, m_param[i].rotAngle);

                // Only puffs that were drawn this frame count, so a frame where all puffs expire
                // triggers Kill.
                aliveCount++;
            }

            //寿命更新(寿命が尽きた時に０以下になる）
            m_param[i].lifeSpanRate -= deltaRate;
        }

        // Pushes this frame's per-slot changes to the mesh after every slot is written.
        m_billboard.Update();

        //自殺チェック
        if(aliveCount==0)
        {
            // The effect ends itself once every puff has expired and no new Request has refilled a
            // slot.
            Kill();
        }
    }
}
