/*
 * Shows one unit's large battle icon: a name plate coloured by corps, an HP gauge, an optional
 * message window and a row of status-change icons. SetUp is the entry point. It sets the corps
 * before sizing the name plate, because SetName picks the red or blue plate by corps, and it
 * writes the starting HP ratio straight into the gauge. ChangeGageDisp starts a 20-frame animation
 * that Update steps at a fixed rate per frame before snapping to the target. SetPUPIcon either
 * animates the gauge for a recovery or shows the matching power-up icons.
 */
using UnityEngine;

/// <summary>
/// Battle用の大きいアイコン用のクラス新
/// </summary>
public class BattleIconHi : MonoBehaviour
{

    //メッセージウインドウの大きさ
    const float MESSAGEWINDOW_MIN_W = 64f;
    const float MESSAGEWINDOW_MAX_W = 240f;



    //［細］のアイコンスプライト
    public UISprite m_SpriteRed;
    public UISprite m_SpriteBlue;
    /// <summary>
    /// HP gauge; its fillAmount is the shown HP ratio, from 0 to 1.
    /// </summary>
    public UISprite m_SpriteGage;

    //メッセージウインドウスプライト
    public UISprite m_MessageWindow;
    //パワーアップアイコン
    public GameObject[] m_PowerUPIcon;

    //ステート
    protected int m_WaitCnt = 30;
    protected float m_currentAmount;
    protected float m_amountVelocity;
    /// <summary>
    /// The gauge value Update snaps to when the animation ends, which removes any float drift.
    /// </summary>
    protected float m_targetAmount;

    // 配置用
    private RDHTypes.StatusChange m_statusChange;
    /// <summary>
    /// True while Update is stepping the gauge.
    /// </summary>
    private bool m_bUpdate;

    public BattleUtil.eCorps corps
    {
        get;
        set;
    }

    /// <summary>
    /// バトルアイコンのアップ
    /// </summary>
    /// <param name="unit">Unit.</param>
    public void SetUp(BattleUnit unit, float name_width, float mes_width)
    {

        // The icon is treated as the player's own when the unit's userID equals the locally saved
        // playerID; only then is the first TweenPosition on this object or its children enabled.
        if (LocalSaveDataManager.Instance.GetSystemData().playerID == unit.userID)
        {
            //自分のアイコンはTweenを起動する
            transform.gameObject.transform.GetComponentInChildren<TweenPosition>().enabled = true;
        }

        // Passing null hides every power-up icon.
        SetPUPIcon(null, 0f);
        SetCorps(unit.corps);
        SetName(unit.userName, name_width);
        // A null message hides the window, so each icon starts without one.
        SetMessage(null ,mes_width);

        // HP ratio clamped for display: above 1 it becomes 1, and a living unit below 10% is
        // raised to 0.1 so a sliver stays visible. For example, HP 3 of 100 gives 0.03, which
        // becomes 0.1, while HP 0 stays 0.
        float HPValue = (float)unit.HP / (float)unit.maxHP;
        if (HPValue > 1f)
        {
            HPValue = 1f;
        }

        if (HPValue < 0.1f && unit.HP != 0)
        {
            HPValue = 0.1f;
        }

        // Written directly with no animation, since this is the initial state.
        SetHPGageDisp(HPValue);
    }

    /// <summary>
    /// パワーアップなどのアイコンをだす
    /// </summary>
    public void SetPUPIcon(RDHTypes.StatusChange sc, float value)
    {

        m_statusChange = sc;

        // Every icon is hidden first, so only those for the current change end up shown.
        for(int i = 0; i < m_PowerUPIcon.Length; i++)
        {
            m_PowerUPIcon[i].gameObject.SetActive(false);
        }

        if(m_statusChange == null)
        {
            return;
        }

        // A recovery takes precedence: value is clamped to [0,1] and animated into the gauge, no
        // icon is shown and the other fields are not checked.
        if(m_statusChange.recovery > 0)
        {
            if(value > 1)
            {
                value = 1;
            }

            if (value < 0)
            {
                value = 0;
            }


            ChangeGageDisp(value);
            return;
        }

        //機動力アップか索敵範囲が上がっている
        if (m_statusChange.mobility > 0 || m_statusChange.range > 0)
        {
            m_PowerUPIcon[0].gameObject.SetActive(true);
        }
        
        //戦闘能力に関するもの
        if (m_statusChange.str > 0 ||
            m_statusChange.def > 0 ||
            m_statusChange.spear < 0 ||
                m_statusChange.gun < 0 ||
                m_statusChange.horse < 0 ||
                m_statusChange.archer < 0 ||
                m_statusChange.skill < 0 ||
                m_statusChange.ninja < 0 ||
                m_statusChange.gun_horse < 0 ||
                m_statusChange.head < 0 ||
                m_statusChange.tower < 0 ||
                m_statusChange.food_warehouse < 0 
                )
        {
            m_PowerUPIcon[1].gameObject.SetActive(true);
        }

        if (m_statusChange.intll > 0)
        {
            m_PowerUPIcon[2].gameObject.SetActive(true);
        }
    }

    public void SetCorps(BattleUtil.eCorps s_corps)
    {
        corps = s_corps;
        // Any corps other than East or West leaves both plates as they were.
        switch (corps)
        {
            case BattleUtil.eCorps.East:
                m_SpriteRed.gameObject.SetActive(true);
                m_SpriteBlue.gameObject.SetActive(false);
                break;
            case BattleUtil.eCorps.West:
                m_SpriteRed.gameObject.SetActive(false);
                m_SpriteBlue.gameObject.SetActive(true);
                break;
        }
    }

    // 名前ウィンドウの幅調整
    public void SetName(string name, float width)
    {
        // The active plate's x scale becomes the measured name width plus 88 and its y scale is
        // kept; for example, width 100 gives 188. SetCorps must run first.
        switch (corps)
        {
            case BattleUtil.eCorps.East:
                Vector2 vec = new Vector2(width + 88f, m_SpriteRed.transform.localScale.y);
                m_SpriteRed.transform.localScale = vec;
                break;
            case BattleUtil.eCorps.West:
                vec = new Vector2(width + 88f, m_SpriteBlue.transform.localScale.y);
                m_SpriteBlue.transform.localScale = vec;
                break;
        }
    }

    //メッセージウィンドウの調整
    public void SetMessage(string message, float width)
    {
        if (message == null)
        {
            m_MessageWindow.gameObject.SetActive(false);
        }
        else
        {
            m_MessageWindow.gameObject.SetActive(true);

            // The window's x scale is the measured message width plus 36.
            Vector2 v = new Vector2(width + 36f, m_MessageWindow.transform.localScale.y);
            m_MessageWindow.transform.localScale = v;


        }
    }

    /// <summary>
    /// HPゲージ値設定
    /// </summary>
    public void ChangeGageDisp(float value)
    {
        // The animation starts from the gauge's current fill, so an interrupted animation carries
        // on from where the bar is. Velocity is the signed gap divided by 20 frames; for example,
        // 0.8 to 0.5 gives -0.015 per frame.
        m_WaitCnt = 20;
        m_bUpdate = true;
        m_currentAmount = m_SpriteGage.fillAmount;
        m_targetAmount = value;
        if (m_currentAmount >= value)
        {
            m_amountVelocity = (m_currentAmount - value) / m_WaitCnt;
            m_amountVelocity *= -1;
        }
        else
        {
            m_amountVelocity = (value - m_currentAmount) / m_WaitCnt;
        }
    }

    // 値の補正なのでバトル中に使用してはいけない（補正として使用）
    public void SetHPGageDisp(float value)
    {
        // No clamping happens here, and if an animation is running, Update overwrites this value
        // on the next frame.
        m_SpriteGage.fillAmount = value;
    }


    private void Update()
    {
        // Each frame adds the velocity and clamps the fill to [0,1]; when the count reaches 0, the
        // animation stops and the fill is set exactly to the target.
        if (m_bUpdate)
        {
            m_WaitCnt--;
            m_currentAmount += m_amountVelocity;
            m_SpriteGage.fillAmount = m_currentAmount;
            if (m_SpriteGage.fillAmount < 0)
            {
                m_SpriteGage.fillAmount = 0;
            }

            if (m_SpriteGage.fillAmount > 1)
            {
                m_SpriteGage.fillAmount = 1;
            }
            if (m_WaitCnt <= 0)
            {
                m_bUpdate = false;
                m_SpriteGage.fillAmount = m_targetAmount;
            }
        }
    }
}
