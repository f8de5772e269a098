/*
 * Runs the battle result scroll as a state machine stepped mostly by tween-end callbacks.
 * SetParams picks the result text and army sprites, resets the tweens, starts the fade-in and
 * raises a touch blocker. Each callback advances only from its expected state, going fade-in,
 * unroll, text-in and display. The display holds until six seconds pass, or until a click after
 * two seconds calls PauseOff, which plays the roll tweens with false and moves to roll, then
 * fade-out. The last fade end calls End, which hides the object and the blocker and sets
 * killRequest.
 */
using UnityEngine;

public class BattleResultScrollController : AnimEffectBase {

    /// <summary>
    /// Seconds that eDisp lasts before PauseOff is called automatically.
    /// </summary>
    private const float DISP_SEC = 6.0f;

    enum eState
    {
		eIdle,
		eFadeIn,		// フェードイン
		eUnroll,		// 巻物を広げる
		eTextIn,		// 文字が入ってくる
		eDisp,			// ここで止まってるとか
		eRoll,			// 巻物を戻す
		eFadeOut,		// フェードアウト
    }

    /// <summary>
    /// Defaults to eIdle, the first enum member, so IsPlay is false before SetParams.
    /// </summary>
    eState m_State;
    /// <summary>
    /// Seconds spent in eDisp; OnTextTweenEnd zeroes it on entry, and Update and OnClickCollider
    /// read it.
    /// </summary>
    float m_DispSec = 0.0f;

    public GameObject m_ResultText;
    private UISprite m_ResultSprite;
    public GameObject m_TouchBlocker;

    public GameObject m_root;
    public GameObject m_Contains;
    public GameObject m_SpriteText;

    public UISprite[] m_OwnCorps = new UISprite[2];

    GameServer.eBattleResult m_result;

    //---------------------------------------------------------------------
    public void SetParams(GameServer.eBattleResult result, BattleUtil.eCorps corps, bool isAbort)
    {
        m_State = eState.eFadeIn;

        m_result = result;

		var	text = "";
		// Default sprite size; the Draw texts use a wider 224 width.
		var	scale = new Vector3(144.0f, 80.0f, 1.0f);

        // テキスト指定
        switch (result)
        {
            case GameServer.eBattleResult.Win:
                text = "UI_battle_result_00";
                break;

            case GameServer.eBattleResult.Lose:
                text = "UI_battle_result_01";
                break;

            case GameServer.eBattleResult.Draw:
                if (isAbort)
                {
                    text = "UI_battle_result_04";
                }
                else
                {
                    text = "UI_battle_result_02";
                }
				scale = new Vector3(224.0f, 80.0f, 1.0f);
                break;
        }
        
        // 引き分けは軍片方だけ表示を変えることにしたため、テキストの素材を変更
        m_ResultSprite = m_ResultText.GetComponentInChildren<UISprite>();
        m_ResultSprite.spriteName = text;
		m_ResultSprite.transform.localScale = scale;
		// The result text stays hidden until the unroll finishes in OnRollTweenEnd.
		m_ResultSprite.gameObject.SetActive(false);

        // 各種可変領域の色設定とか
        if (m_result == GameServer.eBattleResult.Draw)
        {
            // A Draw shows the two armies with different sprites, while a win or loss paints both
            // with the given corps' sprite: 00 for East, 01 otherwise.
            m_OwnCorps[0].spriteName = "UI_battle_army_00";
            m_OwnCorps[1].spriteName = "UI_battle_army_01";
        }
        else
        {
            if (corps == BattleUtil.eCorps.East)
            {
                foreach (UISprite sprite in m_OwnCorps)
                {
                    sprite.spriteName = "UI_battle_army_00";
                }
            }
            else
            {
                foreach (UISprite sprite in m_OwnCorps)
                {
                    sprite.spriteName = "UI_battle_army_01";
                }
            }
        }

        // リセット
        BattleMainManager.ResetTween(m_Contains, true, BattleMainManager.INDEX_MARK.eFadeIn);
        BattleMainManager.ResetTween(m_root, true, BattleMainManager.INDEX_MARK.eExpansion);
        BattleMainManager.ResetTween(m_SpriteText, true, BattleMainManager.INDEX_MARK.eScaleUp);
        BattleMainManager.ResetTween(m_SpriteText, true, BattleMainManager.INDEX_MARK.eAlpha);

        // 再生
        BattleMainManager.PlayTween(m_Contains, true, BattleMainManager.INDEX_MARK.eFadeIn);

        // Stays active until End hides it.
        m_TouchBlocker.SetActive(true);
    }

    private void Update()
    {
        switch (m_State)
        {
            case eState.eDisp:
                m_DispSec += Time.deltaTime;

                // Uses >= because the accumulated deltaTime rarely lands on exactly 6; once
                // PauseOff leaves eDisp, later frames no longer reach it.
                if (m_DispSec >= DISP_SEC)
                {
                    PauseOff();
                }
				break;
        }
    }

    public void PauseOff()
    {
        // Guards both callers, the timer and the click, so the roll starts only once and only from
        // eDisp.
        if (m_State != eState.eDisp)
        {
            return;
        }

        // The tweens played with true during the unroll are played here with false as the second
        // argument.
        BattleMainManager.PlayTween(m_root, false, BattleMainManager.INDEX_MARK.eExpansion);
        BattleMainManager.PlayTween(m_SpriteText, false, BattleMainManager.INDEX_MARK.eScaleUp);

        m_State = eState.eRoll;
    }

    //---------------------------------------------------------------------
    private void End()
    {
        m_State = eState.eIdle;
        gameObject.SetActive(false);

        m_TouchBlocker.SetActive(false);

        killRequest = true;
    }

    //---------------------------------------------------------------------
    public bool IsPlay()
    {
        // True in every state but eIdle, that is from SetParams until End.
        return !(m_State == eState.eIdle);
    }

    //---------------------------------------------------------------------
    // フェード終了時のコールバック
    private void OnFadeTweenEnd()
    {
        // Calls in any other state are ignored, so a fade end arriving mid-sequence does not
        // advance the flow.
        switch (m_State)
        {
            case eState.eFadeIn:

                m_State = eState.eUnroll;

                BattleMainManager.PlayTween(m_root, true, BattleMainManager.INDEX_MARK.eExpansion);
                BattleMainManager.PlayTween(m_SpriteText, true, BattleMainManager.INDEX_MARK.eAlpha);
                BattleMainManager.PlayTween(m_SpriteText, true, BattleMainManager.INDEX_MARK.eScaleUp);

                break;

            case eState.eFadeOut:
                End();
                break;
        }
    }

    //---------------------------------------------------------------------
    // 巻物展開時、収納時のコールバック
    private void OnRollTweenEnd()
    {
        switch (m_State)
        {
            // 展開が終わったら文字が動く
            case eState.eUnroll:
                m_State = eState.eTextIn;
                m_ResultSprite.gameObject.SetActive(true);

                // Only a Win also scales the text in; every result fades it in.
                if (m_result == GameServer.eBattleResult.Win)
                {
                    m_ResultText.GetComponent<TweenScale>().enabled = true;
                }
                m_ResultText.GetComponent<TweenAlpha>().enabled = true;
                break;

            // 巻物収納が終わったら文字フェードも終わってるはずだから、フェードアウト開始
            case eState.eRoll:
                m_State = eState.eFadeOut;
                BattleMainManager.PlayTween(m_Contains, false, BattleMainManager.INDEX_MARK.eFadeIn);
                break;
        }
    }

    private void OnTextTweenEnd()
    {
        switch (m_State)
        {
            case eState.eTextIn:
                m_DispSec = 0.0f;
                m_State = eState.eDisp;
                break;
        }
    }

    private void OnClickCollider()
    {
        switch (m_State)
        {
            case eState.eDisp:
                // Clicks during the first two seconds of display are ignored.
                if (m_DispSec >= 2.0f)
                {
                    PauseOff();
                }
                break;
        }
    }
}
