/*
 * Drives one on-screen message window that types text out character by character next to a
 * portrait, in three layouts: normal, battle result and battle talk. A caller picks the layout and
 * text through a SetUp overload and then calls Open. BeforeOpen and PlayOpen start the tweens,
 * OnTweenEnd_Chara moves the state from opening to open and calls JustOpen, JustOpen starts typing
 * through StartText, and UpdateMain releases characters on a timer. Clicks finish the current
 * line, move to the next linked line, or mark the talk as ended, which the caller reads once
 * through GetAnswer. Closing plays the tweens in reverse and deactivates the object when they end.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// CharaMessageの処理
/// </summary>
public class CharaMessage : CommonWindowController
{
    /// <summary>
    /// Params
    /// </summary>
    // メッセージ表示スピード(秒)
    private const float INTERBAL_SEC = 0.1f;
    // 通常時パラメータ
    public const float DEFAULT_WINDOW_WIDTH = 844.0f;
    /// <summary>
    /// Normal-layout positions, applied by SetNormalParam. DEFAULT_CHARA_POS_Y and
    /// DEFAULT_CHARADIFF_POS_Y are also reused by the battle-result layout and by SetBushoAtlas.
    /// DEFAULT_CHARAJII_POS_Y is also the end height of the slide in battle talk when the speaker
    /// is the navigator card.
    /// </summary>
    public const float DEFAULT_WINDOW_POS_X = 0.0f;
    public const float DEFAULT_MESSAGE_POS_X = -205.0f;
    public const float DEFAULT_ARROW_POS_X = 390.0f;
    public const float DEFAULT_CHARAFROM_POS_X = -315.0f;
    public const float DEFAULT_CHARAJII_POS_Y = 50.0f;
    public const float DEFAULT_CHARA_POS_Y = -120.0f;
    public const float DEFAULT_CHARADIFF_POS_Y = 8.0f;
    // 戦闘終了時
    public const float BRESULT_WINDOW_WIDTH = 640.0f;
    /// <summary>
    /// Battle-result layout. Only the window width, message x and arrow x differ from the normal
    /// layout; portrait heights stay at the DEFAULT values.
    /// </summary>
    public const float BRESULT_MESSAGE_POS_X = -288.0f;
    public const float BRESULT_ARROW_POS_X = 280.0f;
    // 戦闘中パラメータ
    public const float BTALK_WINDOW_WIDTH = 640.0f;
    /// <summary>
    /// Battle-talk layout. The _L and _R pairs are chosen by the talk element's appear direction in
    /// SetBattleTalkParam. For example, from the left the portrait slides from x -640 to -330 and
    /// the window from -240 to 0.
    /// </summary>
    public const float BTALK_WINDOW_POS_X = 130.0f;
    public const float BTALK_WINDOWFROM_POS_X_L = -240.0f;
    public const float BTALK_WINDOWTO_POS_X_R = -270.0f;
    public const float BTALK_MESSAGE_POS_X = -160.0f;
    public const float BTALK_ARROW_POS_X = 410.0f;
    public const float BTALK_CHARAFROM_POS_X_L = -640.0f;
    public const float BTALK_CHARAFROM_POS_X_R = 640.0f;
    public const float BTALK_CHARATO_POS_X_L = -330.0f;
    public const float BTALK_CHARATO_POS_X_R = 325.0f;
    public const float BTALK_CHARABUSHO_POS_Y = 14.0f;
    public const float BTALK_CHARA_POS_Y = -137.0f;
    public const float BTALK_CHARADIFF_POS_Y = -9.0f;
    // アニメーション
    public const float DEFAULT_TWEEN_DURATION = 0.15f;
    /// <summary>
    /// BTALK_WINDOWTWEEN_DELAY holds the window back while the portrait slides in. It also delays
    /// the portrait fade on close and the optional rise-in effect in the normal layout.
    /// </summary>
    public const float BTALK_TWEEN_DURATION = 0.3f;
    public const float BTALK_WINDOWTWEEN_DELAY = 0.3f;

    //武将アイコンのサイズ
    public const float BUSHO_SIZE = 350f;

    /// <summary>
    /// Enum
    /// </summary>
    // 会話終了タイプ
    public enum eAnswer
    {
        /// <summary>
        /// eEnd is stored by OnClickCollider when no further line remains; GetAnswer hands it out
        /// once and then resets it to eNone.
        /// </summary>
        eNone,
        eEnd,
        eSkip,
    }

    // 会話タイプ
    public enum eType
    {
        /// <summary>
        /// Chosen by the SetUp overloads: the id and text-with-emission overloads give Normal, the
        /// text-with-duration overload gives BattleResult, and the cpu_talk overload gives
        /// BattleTalk.
        /// </summary>
        Normal,
        BattleResult,
        BattleTalk,
    }

    /// <summary>
    /// プロパティ
    /// </summary>
    private eAnswer m_Answer;
    /// <summary>
    /// Read by PlayOpen and PlayClose to choose battle-talk timing, and by OnClickCollider to
    /// decide whether a click advances through m_TalkElem.
    /// </summary>
    private eType m_Type;
    // ナビゲータアイコンセットリスト
    public static readonly string[] JiiSpriteName = new string[]{
        "UI_navi_cha_00_fun",
        "UI_navi_cha_00_fun",
        "UI_navi_cha_00_ang",
        "UI_navi_cha_00_sad",
        "UI_navi_cha_00_good",
        "UI_navi_cha_00_shork",
    };

    // UIパーツ
    public UIPanel[] m_Panel = new UIPanel[2];
    /// <summary>
    /// Active from BeforeOpen until JustClose. UnVisibleObject and VisibleObject switch it too, so
    /// input behind the window stays blocked only while the window is shown.
    /// </summary>
    public GameObject m_TouchBlocker;
    public UILabel m_LabelMassage;
    /// <summary>
    /// Indexed by (int) of an emission value in ChangeEmission, so it needs an entry for every
    /// emission value that can be passed in. SetBushoAtlas reuses entry 0 for a directly chosen
    /// icon.
    /// </summary>
    public UISprite[] m_SpriteCharaArray;
    public UISprite m_SpriteEyeDiff;
    public UISprite m_SpriteWindow;
    public UILabel m_LabelArrow;
    public GameObject m_NameObject;
    public UILabel m_LabelName;

    // Tween
    TweenPosition m_CharaTweenPos;
    /// <summary>
    /// Character tweens are taken from m_Panel[0] in Init and are null until Init runs.
    /// </summary>
    TweenScale m_CharaTweenScale;
    TweenAlpha m_CharaTweenAlpha;
    /// <summary>
    /// Window tweens are taken from m_Panel[1]. The window scale tween is the one that carries the
    /// event receiver in most open and close paths.
    /// </summary>
    TweenPosition m_WindowTweenPos;
    TweenScale m_WindowTweenScale;
    TweenAlpha m_WindowTweenAlpha;

    // メッセージ
    CharaMessageParam.eID m_MessageID;
    /// <summary>
    /// Full current line after placeholder replacement. UpdateMain reveals it by index, and a click
    /// shows it whole.
    /// </summary>
    string m_Text;
    /// <summary>
    /// Emission currently shown. ChangeEmission uses it to hide the previous portrait before
    /// showing the next one.
    /// </summary>
    CharaMessageParam.eEmission m_Emission;
    /// <summary>
    /// Holds the part already revealed. A new builder is made for each line in StartText, and the
    /// label text is rebuilt from it after every appended character.
    /// </summary>
    StringBuilder m_StringBuilder;

    // 再生
    bool m_bPlay;
    /// <summary>
    /// Seconds not yet spent on revealing characters. Each INTERBAL_SEC reveals one character or
    /// one tag run, and the remainder carries into the next frame.
    /// </summary>
    float m_PlayTime;
    /// <summary>
    /// Index of the last character appended, not of the next one. UpdateMain adds one before it
    /// appends.
    /// </summary>
    int m_CharIndex;

    // battle talk
    cpu_talk.Element m_TalkElem;
    /// <summary>
    /// Current line of m_TalkElem. It indexes m_Message and, for the navigator card, the parallel
    /// m_Emission array.
    /// </summary>
    int m_TalkIndex;
    /// <summary>
    /// Kept so that following lines in a chain also take their expression from
    /// GameMessage.GetExpression instead of from the message table.
    /// </summary>
    bool m_bEmissionGameMessage;

    //選択スキップ
    bool m_bSelectSkip;

    /// <summary>
    /// 唯一のインスタンス
    /// </summary>
    public static CharaMessage mInstance = null;
    /// <summary>
    /// Set in Awake; the most recently awakened instance wins, and the value is null before any
    /// Awake has run.
    /// </summary>
    public static CharaMessage Instance
    {
        get
        {
            return mInstance;
        }
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// Awake()メソッド
    /// </summary>
    //----------------------------------------------------------------------
    void Awake()
    {
        // Registers the singleton before Init, so Instance is available as soon as this object has
        // awakened.
        mInstance = this;
        Init();
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// キャラクタ画像のTweenが再生中か
    /// </summary>
    //----------------------------------------------------------------------
    public bool IsCharaTweenPlaying()
    {
        // A tween's enabled flag is treated as "running" here. SetNormalParam disables the
        // position tween directly when no appear effect is asked for, so this then reports false
        // at once.
        return m_CharaTweenPos.enabled;
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// Init()メソッド.
    /// </summary>
    //----------------------------------------------------------------------
    private void Init()
    {
        // Caches the tweens that every SetUp and Play method uses, so Init has to run before any
        // of them; Awake runs it.
        m_CharaTweenPos = m_Panel[0].GetComponent<TweenPosition>();
        m_CharaTweenScale = m_Panel[0].GetComponent<TweenScale>();
        m_CharaTweenAlpha = m_Panel[0].GetComponent<TweenAlpha>();
        m_WindowTweenPos = m_Panel[1].GetComponent<TweenPosition>();
        m_WindowTweenScale = m_Panel[1].GetComponent<TweenScale>();
        m_WindowTweenAlpha = m_Panel[1].GetComponent<TweenAlpha>();
        m_bZeroClear = false;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// BeforeOpenイベント.
    /// 開いている間のパネルの表示イベントです。
    /// </summary>
    //----------------------------------------------------------------------
    protected override void BeforeOpen()
    {
        // Clears any answer left over from the previous conversation, so a caller polling
        // GetAnswer does not see an old eEnd.
        m_Answer = eAnswer.eNone;

        m_TouchBlocker.SetActive(true);

        // 矢印Off
        m_LabelArrow.gameObject.SetActive(false);

        // 戦闘会話でないか「じい」の戦闘会話ならキャラクタを隠しておく
        if ((null == m_TalkElem) ||
            (m_TalkElem.m_CardID == cpu_talk.CardID_withEmission))
        {
            // Without a battle element, or for a navigator-card battle line, the portrait stays
            // hidden until ChangeEmission shows it again. StartText does that for normal talk, and
            // PlayOpen already does it for battle talk. A general's battle portrait is left as is.
            HideChara();
        }

        // The label starts empty because typing only begins in JustOpen, after the opening tweens
        // have finished.
        m_LabelMassage.text = string.Empty;

        PlayOpen();
        Debug.Log("============ BeforeOpen ============");
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// PlayOpenイベント.
    /// 開く時のUIParam再生開始
    /// </summary>
    //----------------------------------------------------------------------
    private void PlayOpen()
    {
        // Outside battle talk the portrait scales in. In battle talk its scale is fixed at one and
        // it only slides, because SetBattleTalkParam has already started the position tween.
        if (m_Type != eType.BattleTalk)
        {
            m_CharaTweenScale.Play(true);
            // 逆再生なら再生前に初期化しておかないとScaleが動作しない
            m_CharaTweenScale.Reset();
        }
        else
        {
            m_CharaTweenScale.enabled = false;
            m_CharaTweenScale.transform.localScale = Vector3.one;
            // Re-shows the emission portrait that BeforeOpen hid for a navigator-card battle line,
            // so the portrait is visible while it slides in.
            ChangeEmission(m_Emission);
        }

        if (m_Type == eType.BattleTalk)
        {
            //戦闘中に限り信濃の出現タイミングをズラす
            m_CharaTweenAlpha.eventReceiver = null;
            // Clearing the receiver keeps the fade-in from also calling OnTweenEnd_Chara, so only
            // the window scale tween finishes the opening.
            m_CharaTweenAlpha.Play(true);
            m_CharaTweenAlpha.Reset();
        }
        else
        {
            // Outside battle talk the character panel is shown at full alpha and its fade tween is
            // turned off.
            m_CharaTweenAlpha.GetComponent<UIPanel>().alpha = 1.0f;
            m_CharaTweenAlpha.enabled = false;
        }

        // The window scale tween is the one that reports the end of opening. In battle talk it
        // starts after BTALK_WINDOWTWEEN_DELAY, so the window appears after the portrait has slid
        // in.
        m_WindowTweenScale.eventReceiver = this.gameObject;
        m_WindowTweenScale.Play(true);
        m_WindowTweenScale.Reset();

        m_WindowTweenPos.Play(true);
        m_WindowTweenPos.Reset();

        m_WindowTweenAlpha.Play(true);
        m_WindowTweenAlpha.Reset();
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// JustOpenイベント.
    /// パネルをOpenした直後に呼ばれるイベントです。
    /// </summary>
    //----------------------------------------------------------------------
    protected override void JustOpen()
    {
        // Reached from OnTweenEnd_Chara after the state has become open, so clicks are accepted
        // from here on.
        Debug.Log("============ JustOpen ============");

        // 会話開始
        StartText();
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// Setupメソッド.
    /// 会話データの設定
    /// </summary>
    //----------------------------------------------------------------------
    public void SetUp(CharaMessageParam.eID id, bool emissionFromGameMessage = false, bool appearEffect = false, bool setPos = true)
    {
        m_Type = eType.Normal;
        m_MessageID = id;
        m_bEmissionGameMessage = emissionFromGameMessage;
        // Reads the message table entry for this id. m_NextMessageID of that entry is used later
        // by OnClickCollider to chain lines.
        CharaMessageParam.Element elem = CharaMessageParam.Get(id);
        m_Text = elem.m_Message;

        // 文章のコードを変更
        ChangeCodeToSentence();

        // 感情表現設定
        if (emissionFromGameMessage)
        {
            // The id is cast straight to GameMessage.eID, so this path relies on both id sets
            // sharing numbering.
            CharaMessageParam.eEmission emission = GameMessage.GetExpression((GameMessage.eID)id);
            ChangeEmission(emission);

        }
        else
        {
            ChangeEmission(elem.m_Emission);
        }

        // 名前欄を表示するかどうか
        m_NameObject.SetActive(false);

        // スキップフラグを落としておく
        m_bSelectSkip = false;

        // 通常の会話は戦闘会話ではない
        m_TalkElem = null;

        // OnClickCollider passes false here when it moves to a chained line, so the layout and
        // tweens of the open window are not restarted mid-conversation.
        if(setPos)
        {
        // 通常時パラメータセット
        SetNormalParam(appearEffect);
        }
    }
    //----------------------------------------------------------------------

    // アイテム残りメッセージ用
    public void SetUp(string text, CharaMessageParam.eEmission emission = 0, bool appearEffect = false)
    {
        // Without an id, m_MessageID is eInvalid, so a click after the line ends gives eEnd
        // instead of looking for a following line.
        m_Type = eType.Normal;
        m_MessageID = CharaMessageParam.eID.eInvalid;
        m_bEmissionGameMessage = false;
        m_Text = text;

        // 文章のコードを変更
        ChangeCodeToSentence();

        // 感情設定
        ChangeEmission(emission);

        // 名前欄は表示しない
        m_NameObject.SetActive(false);

        // スキップフラグを落としておく
        m_bSelectSkip = false;

        // システム会話なので戦闘会話ではない
        m_TalkElem = null;

        // 通常時パラメータセット
        SetNormalParam(appearEffect);
    }
    //-------------------------------------------

    public void SetUp(string text, float duration)
    {
        // Same reset as the other overloads, but with no portrait expression and with the
        // battle-result layout.
        m_Type = eType.BattleResult;
        m_MessageID = CharaMessageParam.eID.eInvalid;
        m_bEmissionGameMessage = false;
        m_Text = text;

        // 文章のコードを変更
        ChangeCodeToSentence();

        // 武将感情はNone
        ChangeEmission(CharaMessageParam.eEmission.eNone);

        // 名前欄は表示しない
        m_NameObject.SetActive(false);

        // スキップフラグを落としておく
        m_bSelectSkip = false;

        // システム会話なので戦闘会話ではない
        m_TalkElem = null;

        // 戦闘終了パラメータセット
        SetBattleResultParam(duration);
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// Setupメソッド.
    /// 戦闘中会話データ設定
    /// </summary>
    //----------------------------------------------------------------------
    public void SetUp(cpu_talk.Element elem)
    {
        // m_TalkElem is set before SetBattleTalkParam, which reads its card id to choose the end
        // height of the portrait slide.
        m_Type = eType.BattleTalk;
        m_MessageID = CharaMessageParam.eID.eInvalid;
        m_bEmissionGameMessage = false;
        m_TalkElem = elem;
        m_TalkIndex = 0;
        // Only the first line is loaded here; OnClickCollider steps m_TalkIndex through the rest
        // of m_Message.
        m_Text = elem.m_Message[m_TalkIndex];   // Valueに最初の会話を設定しておく

        // 文章のコードを変更
        ChangeCodeToSentence();

        // ジイフェイスでの発言かどうか
        if (elem.m_CardID == cpu_talk.CardID_withEmission)
        {
            // 感情設定
            ChangeEmission(elem.m_Emission[m_TalkIndex]);

            // じいの名前を設定
            m_LabelName.text = "じい";

        }
        else
        {
            // 武将感情はNone
            ChangeEmission(CharaMessageParam.eEmission.eNone);

            // 武将の名前を設定

            CardParam.Element cardElem = CardParam.Get((CardParam.eID)elem.m_CardID);

            // For a general, the card's name is shown and no emission portrait is used. The card
            // id is cast straight to CardParam.eID for the lookup.
            m_LabelName.text = cardElem.m_Name;
        }

        // 名前を表示
        m_NameObject.SetActive(true);

        // スキップフラグを落としておく
        m_bSelectSkip = false;

        // 戦闘中会話パラメータセット
        SetBattleTalkParam(elem.m_AppearDir);
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 武将アイコンをアトラスから直指定
    /// </summary>
    /// <param name="atlas"></param>
    /// <param name="spriteName"></param>
    public void SetBushoAtlas(UIAtlas atlas, string spriteName)
    {
        // Hides all emission portraits first so that only the directly chosen icon is visible in
        // slot 0.
        HideChara();
        m_SpriteCharaArray[0].atlas = atlas;
        m_SpriteCharaArray[0].spriteName = spriteName;
        // Puts the icon at x 0 and the normal portrait height, and scales it to 350 by 350.
        m_SpriteCharaArray[0].transform.localPosition = new Vector3(0.0f, DEFAULT_CHARA_POS_Y, 0.0f);
        m_SpriteCharaArray[0].transform.localScale = new Vector3(BUSHO_SIZE, BUSHO_SIZE, 0.0f);
        m_SpriteCharaArray[0].gameObject.SetActive(true);
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// BeforeCloseイベント.
    /// 閉じてる間のパネルの表示イベントです。
    /// </summary>
    //----------------------------------------------------------------------
    protected override void BeforeClose()
    {
        // 矢印Off
        m_LabelArrow.gameObject.SetActive(false);

        // アンサーをリセット
        m_Answer = eAnswer.eNone;

        // Portraits are hidden before the closing tweens start, so only the window and panels
        // animate out.
        HideChara();

        m_LabelMassage.text = string.Empty;

        // Stops UpdateMain from typing further characters while the window closes.
        m_bPlay = false;

        // Plays the tweens in reverse; OnTweenEnd_Chara then finishes the close when the receiving
        // tween ends.
        PlayClose();
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// PlayCloseイベント.
    /// 閉じる時のUIParam再生開始
    /// </summary>
    //----------------------------------------------------------------------
    private void PlayClose()
    {
        // Outside battle talk the portrait shrinks out. In battle talk its scale was fixed at one
        // in PlayOpen, so it fades and slides out instead.
        if (m_Type != eType.BattleTalk)
        {
            m_CharaTweenScale.Play(false);
        }

        // 信濃の消えるタイミングを別にする
        if (m_Type == eType.BattleTalk)
        {
            // In battle talk the portrait fade starts 0.3 s after the window begins closing and
            // carries the event receiver, so the close ends only after the portrait is gone.
            m_CharaTweenAlpha.forwardDelay = BTALK_WINDOWTWEEN_DELAY;
            m_CharaTweenAlpha.reverceDelay = BTALK_WINDOWTWEEN_DELAY;
            m_CharaTweenAlpha.eventReceiver = this.gameObject;
        }
        // Runs in every layout; outside battle talk the fade keeps the delays and receiver it
        // already had.
        m_CharaTweenAlpha.Play(false);

        // 信濃の消える位置移動のタイミングを別にする
        if (m_Type == eType.BattleTalk)
        {
            m_CharaTweenPos.forwardDelay = BTALK_WINDOWTWEEN_DELAY;
            m_CharaTweenPos.reverceDelay = BTALK_WINDOWTWEEN_DELAY;
        }
        // Reverse play sends the portrait back to its from value, which means off screen to the
        // side in battle talk.
        m_CharaTweenPos.Play(false);

        // Window delays are cleared so the window closes at once; in battle talk this lets the
        // window go first and the portrait follow.
        m_WindowTweenScale.forwardDelay = 0.0f;
        m_WindowTweenScale.reverceDelay = 0.0f;
        if (m_Type == eType.BattleTalk)
        {
            // In battle talk the receiver has moved to the portrait fade, so this tween must not
            // also finish the close early.
            m_WindowTweenScale.eventReceiver = null;
        }
        else
        {
            m_WindowTweenScale.eventReceiver = this.gameObject;
        }
        m_WindowTweenScale.Play(false);

        m_WindowTweenAlpha.forwardDelay = 0.0f;
        m_WindowTweenAlpha.reverceDelay = 0.0f;
        m_WindowTweenAlpha.Play(false);
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// JustCloseイベント.
    /// パネルをCloseした直後に呼ばれるイベントです。
    /// </summary>
    //----------------------------------------------------------------------
    protected override void JustClose()
    {
        // Lets input pass again once the close has finished.
        m_TouchBlocker.SetActive(false);
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 戦闘会話などで強制的に閉じたいときに
    /// </summary>
    //----------------------------------------------------------------------
    public void ForceClose()
    {
        // The state is set before BeforeClose so that OnTweenEnd_Chara sees it as closing and
        // finishes the close when the reverse tweens end.
        m_WindowState = eWindowState.eClosing;
        BeforeClose();
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 通常時会話パラメータセット
    /// </summary>
    //----------------------------------------------------------------------
    private void SetNormalParam(bool appearEffect)
    {
        // Tween情報
        m_CharaTweenPos.duration = DEFAULT_TWEEN_DURATION;
        // Normal talk uses 0.15 s for every tween.
        m_CharaTweenScale.duration = DEFAULT_TWEEN_DURATION;
        m_CharaTweenAlpha.duration = DEFAULT_TWEEN_DURATION;
        m_WindowTweenPos.duration = DEFAULT_TWEEN_DURATION;
        m_WindowTweenScale.duration = DEFAULT_TWEEN_DURATION;
        m_WindowTweenAlpha.duration = DEFAULT_TWEEN_DURATION;

        // 呼び出し元が登場演出を設定
        if (true == appearEffect)
        {
            // SE鳴らす
            SoundManager.Instance.PlaySe(7, 1.0f, 1.0f);

            // The appear effect raises the portrait at x -315 from y -200 to y 50 after a 0.3 s
            // delay, with a sound effect.
            m_CharaTweenPos.from.x = DEFAULT_CHARAFROM_POS_X;
            m_CharaTweenPos.from.y = (-200.0f);
            m_CharaTweenPos.to.x = m_CharaTweenPos.from.x;
            m_CharaTweenPos.to.y = DEFAULT_CHARAJII_POS_Y;

            m_CharaTweenPos.forwardDelay = BTALK_WINDOWTWEEN_DELAY;
            m_CharaTweenPos.reverceDelay = BTALK_WINDOWTWEEN_DELAY;
            m_CharaTweenPos.Play(true);
            m_CharaTweenPos.Reset();
        }
        else
        {
            // Without the effect the tween is switched off and the portrait is placed at its end
            // position at once.
            m_CharaTweenPos.enabled = false;
            m_CharaTweenPos.transform.localPosition = new Vector3(DEFAULT_CHARAFROM_POS_X, DEFAULT_CHARAJII_POS_Y);
        }

        // From and to are both zero, so in this layout the window position tween plays but does
        // not move the window.
        m_WindowTweenPos.from = Vector3.zero;
        m_WindowTweenPos.to = Vector3.zero;

        // Width is set through localScale x, and position through localPosition x; the other axes
        // are kept.
        m_SpriteWindow.transform.localScale = new Vector3(DEFAULT_WINDOW_WIDTH,
                                                          m_SpriteWindow.transform.localScale.y,
                                                          m_SpriteWindow.transform.localScale.z);
        m_SpriteWindow.transform.localPosition = new Vector3(DEFAULT_WINDOW_POS_X,
                                                             m_SpriteWindow.transform.localPosition.y,
                                                             m_SpriteWindow.transform.localPosition.z);

        m_LabelMassage.transform.localPosition = new Vector3(DEFAULT_MESSAGE_POS_X,
                                                             m_LabelMassage.transform.localPosition.y,
                                                             m_LabelMassage.transform.localPosition.z);

        // Only x of both ends of the arrow's tween is replaced, so any bob in y or z stays as set
        // up for the arrow.
        m_LabelArrow.GetComponent<TweenPosition>().to = new Vector3(DEFAULT_ARROW_POS_X,
                                                                    m_LabelArrow.GetComponent<TweenPosition>().to.y,
                                                                    m_LabelArrow.GetComponent<TweenPosition>().to.z);
        m_LabelArrow.GetComponent<TweenPosition>().from = new Vector3(DEFAULT_ARROW_POS_X,
                                                                      m_LabelArrow.GetComponent<TweenPosition>().from.y,
                                                                      m_LabelArrow.GetComponent<TweenPosition>().from.z);

        // Every emission portrait is placed at the same height, and the battle-talk y value is
        // overwritten.
        foreach (UISprite charaSprite in m_SpriteCharaArray)
        {
            charaSprite.transform.localPosition = new Vector3(charaSprite.transform.localPosition.x,
                                                              DEFAULT_CHARA_POS_Y,
                                                              charaSprite.transform.localPosition.z);
            // Resets each portrait to its sprite's pixel size, which undoes any other scale
            // applied to it.
            charaSprite.MakePixelPerfect();
        }

        m_SpriteEyeDiff.transform.localPosition = new Vector3(m_SpriteEyeDiff.transform.localPosition.x,
                                                              DEFAULT_CHARADIFF_POS_Y,
                                                              m_SpriteEyeDiff.transform.localPosition.z);

        // Clears the window delays that SetBattleTalkParam may have left, so a normal window opens
        // at once.
        m_WindowTweenScale.forwardDelay = 0;
        m_WindowTweenScale.reverceDelay = 0;
        m_WindowTweenAlpha.forwardDelay = 0;
        m_WindowTweenAlpha.reverceDelay = 0;
        m_WindowTweenPos.forwardDelay = 0;
        m_WindowTweenPos.reverceDelay = 0;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 戦闘終了会話パラメータセット
    /// </summary>
    //----------------------------------------------------------------------
    private void SetBattleResultParam(float time)
    {
        // Tween情報
        m_CharaTweenPos.duration = DEFAULT_TWEEN_DURATION;
        // Same tween timing and portrait placement as the normal layout; only the window width,
        // message x and arrow x use the BRESULT values.
        m_CharaTweenScale.duration = DEFAULT_TWEEN_DURATION;
        m_CharaTweenAlpha.duration = DEFAULT_TWEEN_DURATION;
        m_WindowTweenPos.duration = DEFAULT_TWEEN_DURATION;
        m_WindowTweenScale.duration = DEFAULT_TWEEN_DURATION;
        m_WindowTweenAlpha.duration = DEFAULT_TWEEN_DURATION;

        // Resets any battle-talk slide so the window does not move.
        m_WindowTweenPos.from = Vector3.zero;
        m_WindowTweenPos.to = Vector3.zero;

        // The window is 640 wide here instead of 844.
        m_SpriteWindow.transform.localScale = new Vector3(BRESULT_WINDOW_WIDTH,
                                                          m_SpriteWindow.transform.localScale.y,
                                                          m_SpriteWindow.transform.localScale.z);
        m_SpriteWindow.transform.localPosition = new Vector3(DEFAULT_WINDOW_POS_X,
                                                             m_SpriteWindow.transform.localPosition.y,
                                                             m_SpriteWindow.transform.localPosition.z);

        m_LabelMassage.transform.localPosition = new Vector3(BRESULT_MESSAGE_POS_X,
                                                             m_LabelMassage.transform.localPosition.y,
                                                             m_LabelMassage.transform.localPosition.z);

        m_LabelArrow.GetComponent<TweenPosition>().to = new Vector3(BRESULT_ARROW_POS_X,
                                                                    m_LabelArrow.GetComponent<TweenPosition>().to.y,
                                                                    m_LabelArrow.GetComponent<TweenPosition>().to.z);
        m_LabelArrow.GetComponent<TweenPosition>().from = new Vector3(BRESULT_ARROW_POS_X,
                                                                      m_LabelArrow.GetComponent<TweenPosition>().from.y,
                                                                      m_LabelArrow.GetComponent<TweenPosition>().from.z);


        // Portraits go back to the normal height and pixel size, the same as in SetNormalParam.
        foreach (UISprite charaSprite in m_SpriteCharaArray)
        {
            charaSprite.transform.localPosition = new Vector3(charaSprite.transform.localPosition.x,
                                                              DEFAULT_CHARA_POS_Y,
                                                              charaSprite.transform.localPosition.z);
            charaSprite.MakePixelPerfect();
        }

        m_SpriteEyeDiff.transform.localPosition = new Vector3(m_SpriteEyeDiff.transform.localPosition.x,
                                                              DEFAULT_CHARADIFF_POS_Y,
                                                              m_SpriteEyeDiff.transform.localPosition.z);

        // Clears delays that SetBattleTalkParam may have left, so the window opens at once.
        m_WindowTweenScale.forwardDelay = 0;
        m_WindowTweenScale.reverceDelay = 0;
        m_WindowTweenAlpha.forwardDelay = 0;
        m_WindowTweenAlpha.reverceDelay = 0;
        m_WindowTweenPos.forwardDelay = 0;
        m_WindowTweenPos.reverceDelay = 0;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 戦闘中会話パラメータセット
    /// </summary>
    //----------------------------------------------------------------------
    private void SetBattleTalkParam(cpu_talk.eAppearDir dir)
    {
        // Tween情報
        m_CharaTweenPos.duration = BTALK_TWEEN_DURATION;
        // Battle talk uses 0.3 s tweens, twice as long as in the normal layout.
        m_CharaTweenScale.duration = BTALK_TWEEN_DURATION;
        m_CharaTweenAlpha.duration = BTALK_TWEEN_DURATION;
        m_WindowTweenPos.duration = BTALK_TWEEN_DURATION;
        m_WindowTweenScale.duration = BTALK_TWEEN_DURATION;
        m_WindowTweenAlpha.duration = BTALK_TWEEN_DURATION;

        // From the left the window slides from x -240 to 0; from any other direction it slides
        // from 0 to -270.
        if (cpu_talk.eAppearDir.Left == dir)
        {
            m_WindowTweenPos.from.x = BTALK_WINDOWFROM_POS_X_L;
            m_WindowTweenPos.to.x = 0.0f;
        }
        else
        {
            m_WindowTweenPos.from.x = 0.0f;
            m_WindowTweenPos.to.x = BTALK_WINDOWTO_POS_X_R;
        }

        m_CharaTweenPos.forwardDelay = 0.0f;
        m_CharaTweenPos.reverceDelay = 0.0f;
        m_CharaTweenScale.forwardDelay = 0.0f;
        m_CharaTweenScale.reverceDelay = 0.0f;
        m_CharaTweenAlpha.forwardDelay = 0.0f;
        m_CharaTweenAlpha.reverceDelay = 0.0f;

        // Any direction other than Left uses the right-side values, so the portrait enters from x
        // 640 and stops at 325.
        if (cpu_talk.eAppearDir.Left == dir)
        {
            m_CharaTweenPos.from.x = BTALK_CHARAFROM_POS_X_L;
            m_CharaTweenPos.to.x = BTALK_CHARATO_POS_X_L;
            // ボイスレベルでの返事時はじいの立ち絵
            if (m_TalkElem.m_CardID == cpu_talk.CardID_withEmission)
            {

                m_CharaTweenPos.to.y = DEFAULT_CHARAJII_POS_Y;
            }
            // それ以外は武将
            else
            {
                m_CharaTweenPos.to.y = BTALK_CHARABUSHO_POS_Y;
            }
        }
        else
        {
            m_CharaTweenPos.from.x = BTALK_CHARAFROM_POS_X_R;
            m_CharaTweenPos.to.x = BTALK_CHARATO_POS_X_R;
            // ボイスレベルでの返事時はじいの立ち絵
            if (m_TalkElem.m_CardID == cpu_talk.CardID_withEmission)
            {

                m_CharaTweenPos.to.y = DEFAULT_CHARAJII_POS_Y;
            }
            // それ以外は武将
            else
            {
                m_CharaTweenPos.to.y = BTALK_CHARABUSHO_POS_Y;
            }

        }
        
        // From and to share the same y, so the portrait only slides horizontally.
        m_CharaTweenPos.from.y = m_CharaTweenPos.to.y;

        m_CharaTweenPos.forwardDelay = 0.0f;
        m_CharaTweenPos.reverceDelay = 0.0f;
        // Started here during SetUp, before Open, so the slide is already running when PlayOpen
        // starts the window tweens.
        m_CharaTweenPos.Play(true);
        m_CharaTweenPos.Reset();

        // Layout values are written directly; unlike the other layouts, MakePixelPerfect is not
        // called here.
        m_SpriteWindow.transform.localScale = new Vector3(BTALK_WINDOW_WIDTH,
                                                          m_SpriteWindow.transform.localScale.y,
                                                          m_SpriteWindow.transform.localScale.z);
        m_SpriteWindow.transform.localPosition = new Vector3(BTALK_WINDOW_POS_X,
                                                             m_SpriteWindow.transform.localPosition.y,
                                                             m_SpriteWindow.transform.localPosition.z);
        m_LabelMassage.transform.localPosition = new Vector3(BTALK_MESSAGE_POS_X,
                                                             m_LabelMassage.transform.localPosition.y,
                                                             m_LabelMassage.transform.localPosition.z);
        m_LabelArrow.GetComponent<TweenPosition>().to = new Vector3(BTALK_ARROW_POS_X,
                                                                    m_LabelArrow.GetComponent<TweenPosition>().to.y,
                                                                    m_LabelArrow.GetComponent<TweenPosition>().to.z);
        m_LabelArrow.GetComponent<TweenPosition>().from = new Vector3(BTALK_ARROW_POS_X,
                                                                      m_LabelArrow.GetComponent<TweenPosition>().from.y,
                                                                      m_LabelArrow.GetComponent<TweenPosition>().from.z);
        // Portraits sit lower in battle talk (y -137) than in the normal layout (y -120).
        foreach (UISprite charaSprite in m_SpriteCharaArray)
        {
            charaSprite.transform.localPosition = new Vector3(charaSprite.transform.localPosition.x,
                                                              BTALK_CHARA_POS_Y,
                                                              charaSprite.transform.localPosition.z);
        }
        m_SpriteEyeDiff.transform.localPosition = new Vector3(m_SpriteEyeDiff.transform.localPosition.x,
                                                              BTALK_CHARADIFF_POS_Y,
                                                              m_SpriteEyeDiff.transform.localPosition.z);

        // The window tweens wait 0.3 s, the length of the portrait slide, so the window appears
        // after the portrait has arrived.
        m_WindowTweenPos.forwardDelay = BTALK_WINDOWTWEEN_DELAY;
        m_WindowTweenPos.reverceDelay = BTALK_WINDOWTWEEN_DELAY;
        m_WindowTweenScale.forwardDelay = BTALK_WINDOWTWEEN_DELAY;
        m_WindowTweenScale.reverceDelay = BTALK_WINDOWTWEEN_DELAY;
        m_WindowTweenAlpha.forwardDelay = BTALK_WINDOWTWEEN_DELAY;
        m_WindowTweenAlpha.reverceDelay = BTALK_WINDOWTWEEN_DELAY;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// キャラクターの画像を非表示にする処理
    /// </summary>
    //----------------------------------------------------------------------
    private void HideChara()
    {
        // Hides every emission portrait and the eye sprite, leaving m_Emission as it was so a
        // later ChangeEmission still knows which one was last shown.
        foreach (UISprite character in m_SpriteCharaArray)
        {
            character.gameObject.SetActive(false);
        }
        // The eye sprite belongs to the eNormal portrait only, so it is hidden along with them.
        m_SpriteEyeDiff.gameObject.SetActive(false);
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// キャラクタ画像の変更
    /// <param name="emission">感情表現</param>
    /// </summary>
    //----------------------------------------------------------------------
    private void ChangeEmission(CharaMessageParam.eEmission emission)
    {
        // A real emission swaps the portrait: the old one is hidden, the new one is shown, and the
        // eye sprite is shown only for eNormal. For example, going from eNormal to another
        // emission hides the eNormal portrait and the eye sprite.
        if (emission != CharaMessageParam.eEmission.eNone)
        {
            // The comparison relies on eNone ordering below every emission that has a portrait.
            if (m_Emission > CharaMessageParam.eEmission.eNone)
            {
                m_SpriteCharaArray[(int)m_Emission].gameObject.SetActive(false);
            }

            m_Emission = emission;
            m_SpriteCharaArray[(int)m_Emission].gameObject.SetActive(true);
            // Calling this again with the same emission hides and then shows the same portrait,
            // which is how StartText and PlayOpen re-show it after HideChara.
            m_SpriteEyeDiff.gameObject.SetActive(m_Emission == CharaMessageParam.eEmission.eNormal);

            // スプライトの名前が擦れないようにするために更新処理
            m_Panel[0].Refresh();
        }
        else
        {
            // eNone hides the portrait only outside battle talk or for the navigator card; a
            // general's battle portrait stays visible.
            m_Emission = emission;

            // CpuTalkParamがジイで感情なし戦闘会話もなしのときは念の為隠す
            if ((null == m_TalkElem) ||
                (m_TalkElem.m_CardID == cpu_talk.CardID_withEmission))
            {
                HideChara();
            }
        }
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 文章の変更
    /// </summary>
    //----------------------------------------------------------------------
    private void ChangeCodeToSentence()
    {
        // Null or empty text is left as is and no placeholders are replaced.
        if (m_Text == null ||
            m_Text == string.Empty)
        {
            return;
        }

        // ユーザ性別での変更
        if (UserDataManager.Instance.GetPlayerDataManager().gender == 1)
        {
            // #PCN becomes 殿 for gender 1 and 姫 for gender 2; any other value leaves the
            // placeholder in the text.
            m_Text = m_Text.Replace("#PCN", "殿");
        }
        else
        if (UserDataManager.Instance.GetPlayerDataManager().gender == 2)
        {
            m_Text = m_Text.Replace("#PCN", "姫");
        }

        // どちらに所属するか設定して表示
        PrefParam.Element elem = PrefParam.Get((PrefParam.eID)UserDataManager.Instance.GetPlayerDataManager().pref);
        // #PPI becomes 東軍 when the pref entry is missing or the battle corps is 0, and 西軍
        // otherwise. Apart from the null check, the pref entry itself is not used.
        if (elem == null || (0 == (int)GlobalData.GetInstance().GetBattleCorps()))
        {
            m_Text = m_Text.Replace("#PPI", "東軍");
        }
        else
        {
            m_Text = m_Text.Replace("#PPI", "西軍");
        }
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// StartTextメソッド.
    /// データ上の文章を表示し始める
    /// </summary>
    //----------------------------------------------------------------------
    public void StartText()
    {
        // Hides the arrow left over from the previous line; UpdateMain shows it again when this
        // line has been fully typed.
        m_LabelArrow.gameObject.SetActive(false);

        // Re-shows the current portrait, which BeforeOpen hid for normal talk.
        ChangeEmission(m_Emission);

        // Each line starts from an empty builder, so the text of earlier lines is replaced, not
        // appended to.
        m_StringBuilder = new StringBuilder();
        m_CharIndex = 0;

        // 設定した文言があるなら
        if (m_Text[m_CharIndex] == '[')
        {
            // A line that starts with '[' has its first 8 characters treated as one tag and added
            // at once, so the text must be at least 8 characters long here.
            for (int i = 0; i < 8; ++i)
            {
                AddCharToMessege(m_CharIndex);
                m_CharIndex++;
            }
            // After the loop m_CharIndex is 8. Stepping back to 7 makes it point at the last
            // appended character again, as UpdateMain expects.
            m_CharIndex--;          // １つずれるっぽいから調整
        }
        else
        {
            // ラベルの空に一文字目入れとく
            AddCharToMessege(m_CharIndex);
        }
        // From here UpdateMain reveals the rest. The first character, or the first tag, is visible
        // at once, so a 30-character line without tags needs 29 more steps, about 2.9 s.
        m_bPlay = true;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 各フレーム動作メソッド
    /// </summary>
    //----------------------------------------------------------------------
    protected override void UpdateMain()
    {
        // 再生状態じゃなければ弾く
        if (false == m_bPlay)
        {
            return;
        }

        // スキップ中なら弾く
        if (m_bSelectSkip)
        {
            return;
        }

        // status(再生中,待ち・・・)
        m_PlayTime += Time.deltaTime;
        // Catches up several characters in one frame when a frame is long. For example, with 0.25
        // s pending, two characters are added and 0.05 s carries over.
        while (m_PlayTime > INTERBAL_SEC)
        {
            // 文章の最後の文字でなければ
            if (m_CharIndex < m_Text.Length - 1)
            {
                // タグが途中にあるならまとめて追加する
                if (m_Text.ToCharArray()[m_CharIndex + 1] == '[')
                {
                    
                    // An 8-character tag run costs one interval, the same as a single character,
                    // and it needs 8 more characters after m_CharIndex in the text.
                    for (int i = 0; i < 8; ++i)
                    {
                        m_CharIndex++;
                        AddCharToMessege(m_CharIndex);
                    }
                    // Only one interval is spent per run, so tags do not slow down the visible
                    // typing.
                    m_PlayTime -= INTERBAL_SEC;
                    
                }
                else
                {
                    // Plain characters reveal one per 0.1 s.
                    m_CharIndex++;
                    AddCharToMessege(m_CharIndex);
                    m_PlayTime -= INTERBAL_SEC;
                }
            }
            else
            {
                // 再生終了
                m_bPlay = false;
                // Showing the arrow marks the line as finished; the next click then advances or
                // ends instead of only completing the text.
                m_LabelArrow.gameObject.SetActive(true);
                break;
            }
        }
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// AddCharToMessegeメソッド
    /// </summary>
    //----------------------------------------------------------------------
    private void AddCharToMessege(int index)
    {
        // Appends one character and writes the whole builder to the label, so the label always
        // shows the revealed prefix.
        m_StringBuilder.Append(m_Text.ToCharArray()[index]);

        // ラベルに直接文字列反映
        m_LabelMassage.text = m_StringBuilder.ToString();
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// OnClickColliderメソッド
    /// ナビゲータタブをクリックして
    /// </summary>
    //----------------------------------------------------------------------
    void OnClickCollider()
    {
        // Openの状態でなければ反応しない
        if (m_WindowState != eWindowState.eOpen)
        {
            // Clicks while the window is opening, closing or closed are ignored.
            return;
        }

        //システム的に進める
        m_LabelArrow.gameObject.SetActive(true);

        // 再生中ならスキップして文章全て表示
        if (true == m_bPlay)
        {
            // The first click during typing only completes the line, with tags included as
            // written, and stops typing; advancing needs a second click.
            m_bPlay = false;
            // The label is set directly, so m_StringBuilder and m_CharIndex still hold the partial
            // state until the next StartText.
            m_LabelMassage.text = m_Text;
        }
        else
        {
            // 戦闘会話じゃない場合
            if (m_MessageID != CharaMessageParam.eID.eInvalid)
            {
                // Table-driven talk follows m_NextMessageID until it reaches eInvalid, and then
                // reports eEnd.
                CharaMessageParam.Element elem = CharaMessageParam.Get(m_MessageID);

                // 次の会話があるかどうかの判断
                if (elem.m_NextMessageID != CharaMessageParam.eID.eInvalid)
                {
                    // setPos false keeps the open window's layout and tweens. StartText is called
                    // directly because the window is already open and JustOpen will not run again.
                    SetUp(elem.m_NextMessageID, m_bEmissionGameMessage, false, false);
                    StartText();
                }
                else
                {
                    // 会話終了
                    m_Answer = eAnswer.eEnd;
                }
            }
            else if( m_Type == eType.BattleTalk ){
                // 戦闘中の会話なら次の会話へ進める
                m_TalkIndex++;
                // When the index passes the last line of m_Message, the talk ends with eEnd.
                if (m_TalkElem.m_Message.Length > m_TalkIndex)
                {
                    // Each battle line gets placeholder replacement again, because it is read
                    // straight from the talk element.
                    m_Text = m_TalkElem.m_Message[m_TalkIndex];

                    // 文章の会話名、ナビ名を適切に部分的に訂正
                    ChangeCodeToSentence();

                    // 感情設定
                    if (m_TalkElem.m_CardID == cpu_talk.CardID_withEmission)
                    {
                        // The navigator card takes each line's emission from the parallel
                        // m_Emission array, which needs at least as many entries as m_Message.
                        ChangeEmission(m_TalkElem.m_Emission[m_TalkIndex]);
                    }
                    else
                    {
                        // 武将感情はNone
                        ChangeEmission(CharaMessageParam.eEmission.eNone);
                    }

                    // 会話を改めてスタート
                    StartText();
                }
                else
                {
                    // 会話終了
                    m_Answer = eAnswer.eEnd;
                }
            }else{
				 // 会話終了
                m_Answer = eAnswer.eEnd;
			}
        }
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 強制的にメッセージを会話中以外に設定
    /// </summary>
    //----------------------------------------------------------------------
    public void UnVisibleObject()
    {
        // Openの状態でなければ反応しない
        if (m_WindowState != eWindowState.eOpen)
        {
            // Only an open window can be hidden this way.
            return;
        }

        // The object stays active and open, so its state machine and GetAnswer keep working while
        // the panels are hidden.
        m_TouchBlocker.SetActive(false);
        m_Panel[0].gameObject.SetActive(false);
        // m_bSelectSkip is raised next, which pauses typing in UpdateMain until VisibleObject
        // clears it.
        m_Panel[1].gameObject.SetActive(false);

        // スキップフラグを立てておく
        m_bSelectSkip = true;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// 強制的にメッセージを非表示にしている間の処理を再開する
    /// </summary>
    //----------------------------------------------------------------------
    public void VisibleObject()
    {
        // Openの状態でなければ反応しない
        if (m_WindowState != eWindowState.eOpen)
        {
            // Ignored unless the window is still open, so hidden panels of a window closed in the
            // meantime are not turned back on.
            return;
        }
        // Restores the blocker and both panels, and typing continues from where it paused.
        m_TouchBlocker.SetActive(true);
        m_Panel[0].gameObject.SetActive(true);
        m_Panel[1].gameObject.SetActive(true);


        // スキップフラグを落としておく
        m_bSelectSkip = false;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// OPENメソッド.
    /// </summary>
    //----------------------------------------------------------------------
    public override void Open()
    {
        // Open only works from eClose. A window that is still opening, open or closing ignores the
        // call.
        if (m_WindowState == eWindowState.eClose)
        {
            // Activation comes first so the tweens and component lookups in BeforeOpen work on an
            // active object.
            this.gameObject.SetActive(true);
        }
        else
        {
            // "閉じる or 開ける" 以外では動作させない
            return;
        }

        // 初回はOpen前に実行してしまってるので初めて開くときはコールする
        BeforeOpen();
        // Set after BeforeOpen, so OnTweenEnd_Chara recognises the end of the opening tweens.
        m_WindowState = eWindowState.eOpening;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// GetAnswerメソッド.
    /// 会話が終了したかどうかを取得する
    /// </summary>
    //----------------------------------------------------------------------
    public eAnswer GetAnswer()
    {
        // Read-and-clear: each eEnd is returned once, so a caller polling every frame sees the end
        // of a talk only once.
        eAnswer answer = m_Answer;
        m_Answer = eAnswer.eNone;
        return answer;
    }
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    /// <summary>
    /// OnTweenEnd_Charaメソッド Tween終了時に呼ばれる
    /// </summary>
    //----------------------------------------------------------------------
    void OnTweenEnd_Chara()
    {
        // Only the opening and closing states react, so a tween ending while the window is open or
        // closed changes nothing.
        if (m_WindowState == eWindowState.eOpening)
        {
            m_WindowState = eWindowState.eOpen;
            JustOpen();
        }
        else if (m_WindowState == eWindowState.eClosing)
        {
            // The state becomes eClose before JustClose and deactivation, which is the only state
            // in which Open reopens the window.
            m_WindowState = eWindowState.eClose;
            JustClose();
            // Deactivating here means the next Open must start from eClose. Any other state makes
            // Open return at once.
            this.gameObject.SetActive(false);
        }
    }
    //----------------------------------------------------------------------
}
