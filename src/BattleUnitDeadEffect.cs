/*
 * Plays a unit-death smoke effect made of five tweened sprites and a particle system. Activate
 * hides the sprites and requests the smoke atlas. Update stays in Init, polling the asset loader
 * each frame, until the atlas is ready. It then binds the atlas to the sprites and the particles,
 * and waits for StartEffect. In the Update state it flips sprite frames, starts the remaining
 * smoke and particles at 0.05 s, and sets killRequest after 0.5 s. Deactivate stops everything and
 * releases the atlas unless releaseAtlas is false.
 */
using UnityEngine;

public class BattleUnitDeadEffect : AnimEffectBase
{
    public enum eState
    {
        Init = 0,
        Update,
        Idle,
    }

    /// <summary>
    /// Every loop walks this many entries, so the array assigned in the Inspector needs at least
    /// five sprites.
    /// </summary>
    private const int SPRITE_NUM = 5;
    /// <summary>
    /// Seconds per sprite frame, despite the name: the frames switch at 0, 0.2 and 0.4 s.
    /// </summary>
    private const float scroll_speed = 0.2f;

    private eState m_State;
    public ParticleSystem m_Particle;
    public GameObject m_root;
    public UISprite[]	m_SmokeSprite = new UISprite[SPRITE_NUM];

    float m_StateCnt;
    bool m_bUpdate;
    /// <summary>
    /// 0 means no atlas is held. Activate creates an atlas only when this is 0, and Deactivate
    /// always resets it.
    /// </summary>
    uint m_smokeHandle;
    bool m_loadSmoke;
    int m_SpriteIndex;

    /// <summary>
    /// When false, Deactivate leaves the atlas alive. It can then be freed through AtlasDestroy, or
    /// through a handle read earlier from smokeHandle.
    /// </summary>
    bool m_bReleaseAtlas = true;

    public bool isStarted { get { return m_bUpdate; } }
    public bool releaseAtlas
    {
        get
        {
            return m_bReleaseAtlas;
        }

        set
        {
            m_bReleaseAtlas = value;
        }
    }

    public uint smokeHandle { get { return m_smokeHandle; } }

    public override void Activate()
    {
        m_SpriteIndex = 0;
        m_StateCnt = 0;
        m_bUpdate = false;

        for (int i = 0; i < SPRITE_NUM; i++)
        {
            m_SmokeSprite[i].gameObject.SetActive(false);
        }

        int numObjs = 0;
        if (m_smokeHandle == 0)
        {
            m_smokeHandle = DynamicAssetMaker.Instance.CreateAtlas("Texture/Battle/smoke01", numObjs, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.TitleTexHeight, 64, 64, 0, AtlasDynamicMaker.eShader.ZOff);
            // This makes Init_Proc wait for the load and then bind the atlas; without it Init_Proc
            // skips straight to waiting for StartEffect.
            m_loadSmoke = true;
        }
        m_State = eState.Init;
    }

    public void SetParams(Vector3 pos, Vector3 scale)
    {
        gameObject.transform.position = pos;
        gameObject.transform.localScale = Vector3.one;
        m_root.transform.localScale = scale;

        // particleの設定
        m_Particle.startSize *= scale.x;
        m_Particle.startSpeed *= scale.x;
    }

    public void StartEffect()
    {
        // This flag is what Init_Proc waits for. Calling StartEffect before the load ends shows
        // sprite 0 at once, but the frames do not advance until the atlas is bound.
        m_bUpdate = true;

        // 煙エフェクトを起こす
        m_SmokeSprite[0].gameObject.SetActive(true);
        m_SmokeSprite[0].GetComponent<TweenPosition>().enabled = true;
        m_SmokeSprite[0].GetComponent<TweenScale>().enabled = true;
        m_SmokeSprite[0].GetComponent<TweenAlpha>().enabled = true;

    }

    void Update()
    {
        switch (m_State)
        {
            case eState.Init:
                Init_Proc();
                break;
            case eState.Update:
                Update_Proc();
                break;
        }
    }

    void Init_Proc()
    {
        if (m_loadSmoke)
        {
            // Sync returns false while loading, so Init_Proc returns and retries on the next
            // frame.
            if (!DynamicAssetMaker.Instance.Sync(m_smokeHandle))
            {
                return;
            }

            UIAtlas[] atlas = DynamicAssetMaker.Instance.GetAtlasArray(m_smokeHandle);
            for ( int i = 0; i < SPRITE_NUM; i++ )
            {
                // All five sprites share the first atlas of the array and start on frame
                // "smoke010000".
                m_SmokeSprite[i].atlas = atlas[0];
                m_SmokeSprite[i].spriteName = "smoke010000";
            }

            m_Particle.renderer.material = atlas[0].spriteMaterial;
            m_loadSmoke = false;
        }

        if (m_bUpdate)
        {
            m_State = eState.Update;
        }
    }

    void Update_Proc()
    {
        m_StateCnt += Time.deltaTime;

        // The threshold is scroll_speed times the index: 0, 0.2, 0.4 and 0.6 s. Index 0 therefore
        // advances on the first call. Case 3 would show frame 0 and leave the index at 1, but the
        // state moves to Idle at 0.5 s, before 0.6 s.
        switch (m_SpriteIndex)
        {
            case 0:
                if (m_StateCnt >= (scroll_speed*m_SpriteIndex))
                {
                    m_SpriteIndex++;
                    for (int i = 0; i < SPRITE_NUM; i++)
                    {
                        m_SmokeSprite[i].spriteName = "smoke01000" + m_SpriteIndex;
                    }
                }
                break;
            case 1:
                if (m_StateCnt >= (scroll_speed * m_SpriteIndex))
                {
                    m_SpriteIndex++;
                    for (int i = 0; i < SPRITE_NUM; i++)
                    {
                        m_SmokeSprite[i].spriteName = "smoke01000" + m_SpriteIndex;
                    }
                }                
                break;
            case 2:
                if (m_StateCnt >= (scroll_speed * m_SpriteIndex))
                {
                    m_SpriteIndex++;
                    for (int i = 0; i < SPRITE_NUM; i++)
                    {
                        m_SmokeSprite[i].spriteName = "smoke01000" + m_SpriteIndex;
                    }
                }
                break;
            case 3:
                if (m_StateCnt >= (scroll_speed * m_SpriteIndex))
                {
                    m_SpriteIndex = 0;
                    for (int i = 0; i < SPRITE_NUM; i++)
                    {
                        m_SmokeSprite[i].spriteName = "smoke01000" + m_SpriteIndex;
                    }++m_SpriteIndex;
                }
                break;
        }

        // Sprite 1 being inactive serves as a once-only flag, because this block activates it. The
        // duration of 1.0 replaces any value set by SetEffectDuration before this point.
        if (m_SmokeSprite[1].gameObject.activeSelf==false && m_StateCnt >= 0.05f)//最初の消えてからの煙開始
        {

            for (int i = 1; i < SPRITE_NUM; i++)
            {
                //煙エフェクトを起こす
                m_SmokeSprite[i].gameObject.SetActive(true);
                m_SmokeSprite[i].GetComponent<TweenPosition>().enabled = true;
                m_SmokeSprite[i].GetComponent<TweenScale>().enabled = true;
                m_SmokeSprite[i].GetComponent<TweenAlpha>().enabled = true;
                m_SmokeSprite[i].GetComponent<TweenPosition>().duration = 1.0f;
            }
            m_Particle.Play();
        }

        // Idle has no case in Update, so the effect does nothing further after this.
        if (m_StateCnt> 0.50f)
        {
            killRequest = true;
            m_State = eState.Idle;
        }
    }
    public void SetEffectDuration(float duration)
    {
        // Sprite 0 is skipped, so it keeps its own duration; GetEffectDuration reads sprite 1.
        for (int i = 1; i < SPRITE_NUM; i++)
        {
            m_SmokeSprite[i].GetComponent<TweenPosition>().duration = duration;
        }
    }

    public float GetEffectDuration()
    {
        return m_SmokeSprite[1].GetComponent<TweenPosition>().duration;
    }

    public override void Deactivate()
    {
        base.Deactivate();

        // tween切る
        for (int i = 0; i < SPRITE_NUM; i++)
        {
            // Disabling the tweens and dropping the atlas references keeps the sprites from
            // drawing the atlas that is about to be destroyed.
            m_SmokeSprite[i].GetComponent<TweenPosition>().enabled = false;
            m_SmokeSprite[i].GetComponent<TweenScale>().enabled = false;
            m_SmokeSprite[i].GetComponent<TweenAlpha>().enabled = false;
            m_SmokeSprite[i].atlas = null;
        }

        // particle消す
        m_Particle.Stop();
        m_Particle.renderer.material = null;

        if (m_bReleaseAtlas)
        {
            // アトラスを消す
            DynamicAssetMaker.Instance.DestroyAsset(m_smokeHandle);
        }

        // The handle is zeroed even when the atlas is kept, so the next Activate always requests a
        // new atlas. A kept atlas can only be released through a handle read from smokeHandle
        // before this call.
        m_smokeHandle = 0;
    }

    public void AtlasDestroy()
    {
        DynamicAssetMaker.Instance.DestroyAsset(m_smokeHandle);
    }

    public bool IsLoadEnd()
    {
        // This becomes true once Init_Proc has bound the loaded atlas, and stays false while Sync
        // is still pending.
        return (m_loadSmoke == false);
    }
}
