/*
 * A grid-placed battle icon that combines in one object what BattleIconHi and BattleIconLow split:
 * name plate, face, HP gauge, message window, power-up icons and target marker. It derives from
 * GridableObject. AfterSetUp finishes setup with the unit's ID, SetSpriteSize scales to the map
 * chip size, and Relocation places the icon from its grid position with depth from the grid
 * manager. m_State controls both selection and the gauge animation: ChangeGageDisp enters
 * WaitChangeAmount, Update steps the gauge and returns to Idle, and IsSelectable requires Idle.
 */
using UnityEngine;

/// <summary>
/// バトルアイコンオブジェクトのクラス
/// </summary>
public class BattleIconObject : GridableObject
{
    /// <summary>
    /// In this class only Idle, Selected and WaitChangeAmount are ever assigned, and Update acts
    /// only on WaitChangeAmount.
    /// </summary>
    public enum eState
    {
        None,
        Move,
        WaitBuild,      // 建設中夜待機中
        Idle,           // 待機
        Selected,       // 建物選択中
        WaitDestruct,   // 実行するunitの帯状の表示待ち
        WaitExtention,   // 実行するunitの帯状の表示待ち
        WaitChangeAmount,   // ゲージの変更待ち
        UnderConstruction,  // 建設中
        Constructed,  // 建設前
    };
    
    //メッセージウインドウの大きさ
    const float MESSAGEWINDOW_MIN_W = 64f;
    const float MESSAGEWINDOW_MAX_W = 240f;


    private readonly Color TARGET_COLOR = new Color(1f, 1f, 0f , 1f);

    private readonly Color EAST_COLOR = new Color(255 /255f, 100 / 255f, 60 / 255f);
    private readonly Color WEST_COLOR = new Color(77 / 255f, 200 / 255f, 255 / 255f);

    //赤暗いデータ
    protected string[] m_textureName = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };

    protected BattleIconObject.eState m_State;
    protected float m_PassedSec;
    protected float m_BattleSec = 5;

    protected float m_DestructSec = 5;
    protected float m_ExtensionSec = 5;     // 増築

    //アイコンスプライト
    public UISprite m_SpriteBlue;
    public UISprite m_SpriteFace;
    public UISprite m_SpriteGage;
    public UILabel m_LabelPlayerName;

    public Material m_CircleMaterial;

    public UISprite m_SpriteBack;
    public GameObject m_Target;
    public UISprite m_TargetCircle;
    public UISprite m_TargetWord;

    protected bool m_bSelectable = true;

    //メッセージウインドウスプライト
    public UISprite m_MessageWindow;
    public UILabel m_Message;
    //パワーアップアイコン
    public GameObject[] m_PowerUPIcon;


    //tweenColor
    protected TweenColor m_TweenColor;

    //色
    // red
    protected Color m_AreaRedFromColor = new Color(255 / 255f, 80 / 255f, 80 / 255f, 255 / 255f);
    protected Color m_AreaRedToColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

    // blue
    protected Color m_AreaBlueFromColor = new Color(140 / 255f, 140 / 255f, 255 / 255f, 255 / 255f);
    protected Color m_AreaBlueToColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

    // current
    protected Color m_AreaCurrentFromColor = new Color(40 / 255f, 40 / 255f, 255 / 255f, 255 / 255f);
    protected Color m_AreaCurrentToColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

    // Enable
    protected Color m_EnableFromColor = new Color(40 / 255f, 255 / 255f, 0 / 255f, 255 / 255f);
    protected Color m_EnableToColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

    // Disable
    protected Color m_DisableFromColor = new Color(255 / 255f, 68 / 255f, 68 / 255f, 255 / 255f);
    protected Color m_DisableToColor = new Color(219 / 255f, 16 / 255f, 16 / 255f, 255 / 255f);


    // 配置用
    protected int m_WaitCnt = 30;
    protected float m_currentAmount;
    protected float m_amountVelocity;
    protected float m_targetAmount;
    private RDHTypes.StatusChange m_statusChange;

    /// <summary>
    /// Sprite width after scaling by the map chip scale.
    /// </summary>
    public float chipSize { get; private set; }
    /// <summary>
    /// Size before chip scaling, as passed to SetSpriteSize.
    /// </summary>
    protected Vector2 m_spriteOriginalSize;

    /// <summary>
    /// Compared with the locally saved playerID to decide whether this is the player's own icon.
    /// </summary>
    private int userID;

    public BattleUtil.eCorps corps
    {
        get;
        set;
    }


    /// <summary>
    /// Applies the face, hides the target and message, then stores the ID before SetPlayerIconDisp,
    /// which reads it and may show the target again for the player's own icon.
    /// </summary>
    protected override void AfterSetUp(int id)
    {
        // face
        m_SpriteFace.spriteName = m_textureName[1];

        // Target
        m_Target.gameObject.SetActive(false);

        // バトルアイコンメッセージ周り
        m_Message.text = null;
        m_MessageWindow.gameObject.SetActive(false);
        m_Message.gameObject.SetActive(false);

        userID = id;

        SetPlayerIconDisp();
    }


    /// <summary>
    /// パワーアップなどのアイコンをだす
    /// </summary>
    public void SetPUPIcon(RDHTypes.StatusChange sc, float value)
    {
        // Works the same as BattleIconHi.SetPUPIcon: a recovery animates the gauge to the clamped
        // value, and any other change shows icons 0 to 2.
        m_statusChange = sc;


        for (int i = 0; i < m_PowerUPIcon.Length; i++)
        {
            m_PowerUPIcon[i].gameObject.SetActive(false);
        }

        if (m_statusChange == null)
        {
            return;
        }


        if (m_statusChange.recovery > 0)
        {
            if (value > 1)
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

    /// <summary>
    /// Keeps the unscaled size, scales both axes by chipScale and passes the result to the base
    /// class, then relocates so position and depth match. For example, (64,64) at scale 1.5 gives
    /// (96,96) and a chipSize of 96.
    /// </summary>
    public override void SetSpriteSize(Vector2 size)
    {
        m_spriteOriginalSize = size;
        size *= BattleMapChipManager.chipScale;
        chipSize = size.x;
        base.SetSpriteSize(size);
        Relocation();
    }

    public override void SetupDepth()
    {
        // Only z changes; x and y stay where Relocation put them.
        Vector3 vec = this.gameObject.transform.localPosition;
        vec.z = CalcDepth();
        this.gameObject.transform.localPosition = vec;
    }

    protected float CalcDepth()
    {
        return BattleMainManager.Instance.GetGridManager().CalcMapDepth(m_GridPos);
    }

    void Update()
    {
        // Steps the gauge only while waiting for a change: it adds the velocity, clamps to [0,1]
        // and after the last frame snaps to the target and goes back to Idle.
        switch (m_State)
        {
            case eState.WaitChangeAmount:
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
                    m_State = eState.Idle;
                    m_SpriteGage.fillAmount = m_targetAmount;
                }
                break;
        }
    }

    /// <summary>
    /// Moves the parent only when the grid position actually changes; its z is the sum of the grid
    /// coordinates, so grid (3,4) gives z 7.
    /// </summary>
    public void CheckGridPos(Vector2 gridPos)
    {
        if (m_GridPos.x != gridPos.x || m_GridPos.y != gridPos.y)
        {
            m_GridPos = gridPos;
            transform.parent.transform.localPosition = new Vector3(0f, 165f, m_GridPos.x + m_GridPos.y);
        }
    }

    /// <summary>
    /// 座標を再計算
    /// </summary>
    public void Relocation()
    {
        // Places the icon 128 above the map position for its grid cell; SetupDepth must follow
        // because it sets z.
        this.gameObject.transform.localPosition = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(m_GridPos) + new Vector2(0, 128f);
        SetupDepth();
    }

    public void SetAreaRed()
    {
    }
    public void SetAreaBlue()
    {
    }
    public void SetAreaCurrent()
    {
    }
    public void SetAreaNormal()
    {
    }

    /// <summary>
    /// Finishes the icon at once: it becomes Idle, its collider and colour tween are turned off,
    /// and its face and depth are reset.
    /// </summary>
    public virtual void BuildImmediate()
    {
        m_State = BattleIconObject.eState.Idle;
        this.gameObject.collider.enabled = false;
        m_TweenColor.enabled = false;
        m_SpriteFace.color = Color.white;
        m_SpriteFace.spriteName = m_textureName[1];

        SetupDepth();
    }

    /// <summary>
    /// Selecting enters Selected and starts the colour tween; deselecting returns to Idle and
    /// resets the inherited m_Sprite to white.
    /// </summary>
    public void SetSelected(bool flg)
    {
        if (flg == true)
        {
            m_State = eState.Selected;
            m_TweenColor.enabled = true;
        }
        else
        {
            m_State = eState.Idle;
            m_TweenColor.enabled = false;
            m_Sprite.color = Color.white;
        }
    }

    /// <summary>
    /// The inherited m_Sprite is the East name plate and m_SpriteBlue the West one; the background
    /// tint follows the same choice.
    /// </summary>
    public void SetCorps(BattleUtil.eCorps s_corps)
    {
        corps = s_corps;
        switch (corps)
        {
            case BattleUtil.eCorps.East:
                m_Sprite.gameObject.SetActive(true);
                m_SpriteBlue.gameObject.SetActive(false);
                m_SpriteBack.color = new Color(255 / 255f, 80 / 255f, 80 / 255f);
                break;
            case BattleUtil.eCorps.West:
                m_Sprite.gameObject.SetActive(false);
                m_SpriteBlue.gameObject.SetActive(true);
                m_SpriteBack.color = new Color(80 / 255f, 80 / 255f, 255 / 255f);
                break;
        }
    }

    public void SetFaceTextureName(string faceTextureName)
    {
        m_textureName[1] = faceTextureName;
    }

    public void SetBattleSec(float sec)
    {
        m_BattleSec = sec;
    }

    public void SetSelectable(bool flg)
    {
        m_bSelectable = flg;
    }

    /// <summary>
    /// False while selected or while the gauge is animating, even when the selectable flag is set.
    /// </summary>
    public bool IsSelectable()
    {
        return m_bSelectable && m_State == eState.Idle;
    }

    public void SetAtlas(UIAtlas atras)
    {
        m_SpriteFace.atlas = atras;
    }

    /// <summary>
    /// Width is the label's x scale times its relativeSize.x; the active plate becomes that plus 88
    /// wide, so SetCorps must run first.
    /// </summary>
    public void SetName(string name)
    {
        m_LabelPlayerName.text = name;
        float w = m_LabelPlayerName.transform.localScale.x * m_LabelPlayerName.relativeSize.x;

        switch (corps)
        {
            case BattleUtil.eCorps.East:
                Vector2 vec = new Vector2(w + 88f, m_Sprite.transform.localScale.y);
                m_Sprite.transform.localScale = vec;
                break;
            case BattleUtil.eCorps.West:
                vec = new Vector2(w + 88f, m_SpriteBlue.transform.localScale.y);
                m_SpriteBlue.transform.localScale = vec;
                break;
        }
    }

    public void SetMessage(string message)
    {



        if (message == null)
        {
            if (m_Message.text != null)
            {
                return;
            }
            m_Message.text = null;
            m_MessageWindow.gameObject.SetActive(false);
            m_Message.gameObject.SetActive(false);
        }
        else
        {
            m_MessageWindow.gameObject.SetActive(true);
            m_Message.gameObject.SetActive(true);
            m_Message.text = message;
            // The window is stretched to the label's rendered width plus 36.
            float w = m_Message.transform.localScale.x * m_Message.relativeSize.x;
            Vector2 v = new Vector2(w + 36f, m_MessageWindow.transform.localScale.y);
            m_MessageWindow.transform.localScale = v;


        }
    }

    public void ChangeGageDisp(float value)
    {
        // Same 20-frame animation as BattleIconHi; for example, a fill going from 0.2 to 0.6 moves
        // 0.02 per frame and blocks selection until it ends.
        m_WaitCnt = 20;
        m_State = eState.WaitChangeAmount;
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

    public void SetHPGageDisp(float value)
    {
        // Written directly, but Update overwrites it while a gauge change is running.
        m_SpriteGage.fillAmount = value;
    }

    public void SetTargetDisp(bool flg, bool isTweenAlpha)
    {
        // With flg false the marker is hidden, and SetPlayerIconDisp then shows it again for the
        // player's own icon.
        m_Target.gameObject.SetActive(flg);
        if (flg)
        {
            if (isTweenAlpha)
            {
                m_TargetWord.gameObject.SetActive(false);
                m_TargetCircle.color = TARGET_COLOR;
                m_Target.GetComponent<TweenAlpha>().Reset();
                m_Target.GetComponent<TweenAlpha>().enabled = true;
            }
            else
            {
                m_TargetWord.gameObject.SetActive(true);
                m_TargetCircle.color = TARGET_COLOR;
                m_Target.GetComponent<TweenAlpha>().enabled = false;
            }
        }
        else
        {
            SetPlayerIconDisp();
        }
    }


    //自分のアイコンだったら何かをする
    public void SetPlayerIconDisp()
    {
        // Unlike BattleIconLow, this enables the TweenPosition on this object itself rather than
        // on a child, and it changes nothing for other players' icons.
        if (LocalSaveDataManager.Instance.GetSystemData().playerID == userID)
        {
            transform.gameObject.GetComponent<TweenPosition>().enabled = true;
            m_Target.gameObject.SetActive(true);
            m_TargetWord.gameObject.SetActive(false);
            m_Target.GetComponent<TweenAlpha>().enabled = false;
            switch (corps)
            {
                case BattleUtil.eCorps.East:
                    m_TargetCircle.color = EAST_COLOR;
                    break;
                case BattleUtil.eCorps.West:
                    m_TargetCircle.color = WEST_COLOR;
                    break;
            }
        }
    }
}
