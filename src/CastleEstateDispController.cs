/*
 * Shows the player's coin, rice and ryo counts, plus gauges for coin and rice against the level's
 * caps. Setup draws the current values right away. UpdateDisp runs when values may have changed.
 * It starts a count animation for each value that differs from its current target. Update then
 * moves each animating display from a base value to that target over ANIM_SEC seconds. Each value
 * keeps its own flag, base, target and timer, so the three animate independently.
 */
using UnityEngine;

public class CastleEstateDispController : MonoBehaviour
{
    //------------------------------------------------------------------
    // Const.
    //------------------------------------------------------------------
    private const float ANIM_SEC = 0.6f;    // アニメの秒数.

    //------------------------------------------------------------------
    // Member.
    //------------------------------------------------------------------
    public CommonGageController m_GageMoney;
    public UILabel m_LabelMoneyNum;
    public UILabel m_LabelMoneyMax;
    public UISprite m_SpriteMoneyIcon;

    public CommonGageController m_GageRice;
    public UILabel m_LabelRiceNum;
    public UILabel m_LabelRiceMax;
    public UISprite m_SpriteRiseIcon;

    public UILabel m_LabelRyoNum;

    /// <summary>
    /// Each flag stays true from UpdateDisp until Update reaches the end of that value's animation.
    /// </summary>
    private bool m_bMoneyAnim = false;
    private bool m_bRiceAnim = false;
    private bool m_bRyoAnim = false;

    /// <summary>
    /// Base is where the current animation starts and Next is its target; they are equal when no
    /// animation is running.
    /// </summary>
    private float m_BaseRiceNum = 0;
    private float m_NextRiceNum = 0;

    private float m_BaseMoneyNum = 0;
    private float m_NextMoneyNum = 0;

    private float m_BaseRyoNum = 0;
    private float m_NextRyoNum = 0;

    /// <summary>
    /// Starts above ANIM_SEC, so a run that started without resetting its timer would jump straight
    /// to the target.
    /// </summary>
    private float m_MoneyAnimSec = 1.6f;
    private float m_RiceAnimSec = 1.6f;
    private float m_RyoAnimSec = 1.6f;

    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setup()
    {
        PlayerDataManager data = UserDataManager.Instance.GetPlayerDataManager();
        // Base and target both start at the current value, so nothing animates until the value
        // changes.
        m_BaseRiceNum = data.kome;
        m_NextRiceNum = data.kome;
        m_BaseMoneyNum = data.zeni;
        m_NextMoneyNum = data.zeni;
        m_BaseRyoNum = data.ryo;
        m_NextRyoNum = data.ryo;

        LevelParam.Element param = LevelParam.Get(data.level);
        // The gauge caps come from the player's current level.
        int maxRice = param.food_max;
        int maxMoney = param.trade_max;

        if (m_GageMoney != null)
        {
            m_GageMoney.SetUp();
            // Gauge fill is the fraction of the cap; for example, 500 coin against a cap of 1000
            // fills it halfway.
            m_GageMoney.AdjustSize(data.zeni / (float)maxMoney);
        }
        if (m_LabelMoneyNum != null)
        {
            m_LabelMoneyNum.text = data.zeni.ToString();
        }
        if (m_LabelMoneyMax != null)
        {
            // The cap label is shown with a leading colon, for example ":1000".
            m_LabelMoneyMax.text = ":" + maxMoney.ToString();
        }


        if (m_GageRice != null)
        {
            m_GageRice.SetUp();
            m_GageRice.AdjustSize(data.kome / (float)maxRice);
        }
        if (m_LabelRiceNum != null)
        {
            m_LabelRiceNum.text = data.kome.ToString();
        }
        if (m_LabelRiceMax != null)
        {
            m_LabelRiceMax.text = ":" + maxRice.ToString();
        }

        if (m_LabelRyoNum != null)
        {
            m_LabelRyoNum.text = data.ryo.ToString();
        }
    }

    private void Update()
    {
        // 銭のアニメ.
        if (m_bMoneyAnim)
        {
            // Blend is elapsed time over 0.6 seconds. The timer is advanced only after drawing, so
            // the first frame shows the start value exactly.
            float blend = m_MoneyAnimSec / ANIM_SEC;
            // Once blend passes 1 it is clamped and the run ends, so the last frame draws the
            // target exactly. For example, with 0.1-second frames the run draws at 0.0 through 0.7
            // and stops on the 0.7 frame.
            if (blend > 1)
            {
                blend = 1.0f;
                // Moving the base up to the target makes the next run start from the value that is
                // now on screen.
                m_BaseMoneyNum = m_NextMoneyNum;
                m_bMoneyAnim = false;
            }
            float work = Mathf.Lerp(m_BaseMoneyNum, m_NextMoneyNum, blend);
            if (m_GageMoney != null)
            {
                // The cap is read again each frame, so a level change during the animation
                // rescales the gauge.
                LevelParam.Element param = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
                m_GageMoney.AdjustSize(work / param.trade_max);
            }
            if (m_LabelMoneyNum != null)
            {
                // Truncated toward zero for display.
                m_LabelMoneyNum.text = ((int)work).ToString();
            }
            m_MoneyAnimSec += Time.deltaTime;
        }

        // 米のアニメ.
        if (m_bRiceAnim)
        {
            float blend = m_RiceAnimSec / ANIM_SEC;
            if (blend > 1)
            {
                blend = 1.0f;
                m_BaseRiceNum = m_NextRiceNum;
                m_bRiceAnim = false;
            }
            float work = Mathf.Lerp(m_BaseRiceNum, m_NextRiceNum, blend);
            if (m_GageRice != null)
            {
                LevelParam.Element param = LevelParam.Get(UserDataManager.Instance.GetPlayerDataManager().level);
                m_GageRice.AdjustSize(work / param.food_max);
            }
            if (m_LabelRiceNum != null)
            {
                m_LabelRiceNum.text = ((int)work).ToString();
            }
            m_RiceAnimSec += Time.deltaTime;
        }

        // 両のアニメ.
        if (m_bRyoAnim)
        {
            // Ryo has no gauge, so only its label is animated.
            float blend = m_RyoAnimSec / ANIM_SEC;
            if (blend > 1)
            {
                blend = 1.0f;
                m_BaseRyoNum = m_NextRyoNum;
                m_bRyoAnim = false;
            }
            float work = Mathf.Lerp(m_BaseRyoNum, m_NextRyoNum, blend);
            if (m_LabelRyoNum != null)
            {
                m_LabelRyoNum.text = ((int)work).ToString();
            }
            m_RyoAnimSec += Time.deltaTime;
        }
    }

    /// <summary>
    /// 表示を更新する
    /// </summary>
    public void UpdateDisp()
    {
        PlayerDataManager data = UserDataManager.Instance.GetPlayerDataManager();

        // 値が違ってた場合はアニメをかける.
        if (m_NextMoneyNum != data.zeni)
        {
            // If a run is already going, the new run starts from the value currently on screen.
            // For example, going from 100 to 200 and halfway through (0.3 of 0.6 seconds), the
            // base becomes 150 and the timer restarts toward the new value.
            if (m_bMoneyAnim)
            {
                float blend = m_MoneyAnimSec / ANIM_SEC;
                // Mathf.Lerp clamps its factor to 0..1, so a timer that has passed ANIM_SEC still
                // gives the old target here.
                m_BaseMoneyNum = Mathf.Lerp(m_BaseMoneyNum, m_NextMoneyNum, blend);
            }
            // The comparison above is against the target, not the on-screen value, so repeated
            // calls with unchanged data do not restart the animation.
            m_NextMoneyNum = data.zeni;
            m_MoneyAnimSec = 0.0f;
            m_bMoneyAnim = true;
        }

        // 値が違ってた場合はアニメをかける.
        if (m_NextRiceNum != data.kome)
        {
            if (m_bRiceAnim)
            {
                float blend = m_RiceAnimSec / ANIM_SEC;
                m_BaseRiceNum = Mathf.Lerp(m_BaseRiceNum, m_NextRiceNum, blend);
            }
            m_NextRiceNum = data.kome;
            m_RiceAnimSec = 0.0f;
            m_bRiceAnim = true;
        }

        // 値が違ってた場合はアニメをかける.
        if (m_NextRyoNum != data.ryo)
        {
            if (m_bRyoAnim)
            {
                float blend = m_RyoAnimSec / ANIM_SEC;
                m_BaseRyoNum = Mathf.Lerp(m_BaseRyoNum, m_NextRyoNum, blend);
            }
            m_NextRyoNum = data.ryo;
            m_RyoAnimSec = 0.0f;
            m_bRyoAnim = true;
        }

        // Cap labels are refreshed on every call because the level may have gone up.
        LevelParam.Element param = LevelParam.Get(data.level);
        int maxRice = param.food_max;
        int maxMoney = param.trade_max;

        if (m_LabelMoneyMax != null)
        {
            m_LabelMoneyMax.text = ":" + maxMoney.ToString();
        }
        if (m_LabelRiceMax != null)
        {
            m_LabelRiceMax.text = ":" + maxRice.ToString();
        }
    }

    //------------------------------------------------------------------
    //! @brief アニメ中かどうか
    //------------------------------------------------------------------
    public bool IsPlayAnim()
    {
        // True while any of the three counts is still moving.
        return m_bRyoAnim || m_bRiceAnim || m_bMoneyAnim;
    }

    //------------------------------------------------------------------
    //! @brief 米アイコンのアニメを行う
    //------------------------------------------------------------------
    public void TweenRiceIcon()
    {
        // The tween is reset before playing, so calling this again while a tween runs starts it
        // over.
        CastleMainManager.ResetTween(m_SpriteRiseIcon.cachedGameObject, true, 30);
        CastleMainManager.PlayTweenLight(m_SpriteRiseIcon.cachedGameObject, true, 30);
    }

    //------------------------------------------------------------------
    //! @brief 銭アイコンのアニメを行う
    //------------------------------------------------------------------
    public void TweenMoneyIcon()
    {
        CastleMainManager.ResetTween(m_SpriteMoneyIcon.cachedGameObject, true, 30);
        CastleMainManager.PlayTweenLight(m_SpriteMoneyIcon.cachedGameObject, true, 30);
    }
}
