/*
 * Plays the battle result screen for Win, Lose or Draw. SetParams records the result, resets the
 * shared tweens, prepares per-result state and queues a character message. Update then runs a
 * frame-counted timeline; for any result other than Draw or Lose, a background atlas loads first,
 * and the timeline does not advance until it is attached. The message opens at frame 10 and the
 * tweens start at 15, followed by a result-specific effect from frame 20 or 25. The effect closes
 * when the message reports its end after frame 60, or at frame 180 when auto close is on.
 */
using UnityEngine;

public class BattleResultEffect : AnimEffectBase
{
    public UISprite[] m_SpriteBG;
    public UISprite m_SpriteBG_02;
    /// <summary>
    /// Six wobbling sprites for the Lose result; m_hitodama_defaultPos and m_tweenOffset are sized
    /// 6 to match, and the Lose code indexes all three arrays by the same position.
    /// </summary>
    public UISprite[] m_SpriteHitodama = new UISprite[6];
    public UISprite m_SpriteGG;
    public GameObject m_root;
    /// <summary>
    /// Used only as a clock: its localScale.x, animated by the tween, feeds the sine wobble in
    /// Update.
    /// </summary>
    public TweenScale m_tweenRadian;

    public ParticleSystem[] m_particlesRight = new ParticleSystem[3];
    public ParticleSystem[] m_particlesLeft = new ParticleSystem[3];

    int m_StateCnt = 0;
    GameServer.eBattleResult m_result;
    Vector2[] m_hitodama_defaultPos = new Vector2[6];
    float[] m_tweenOffset = new float[6];
    TweenAlpha m_tweenAlpha;
    TweenScale m_tweenScale;
    TweenPosition m_tweenPos;
    TweenAlpha m_tweenAlpha_DrawBG;
    uint m_sunShineHandle;
    bool m_loadSunShine;
    /// <summary>
    /// When false, the frame-180 close is skipped and only the message's end closes the effect.
    /// </summary>
    bool m_bAutoClose = true;
    Texture2D m_CoinTex;

    public override void Activate()
    {
        // Restarts the timeline; SetParams does not reset the counter itself.
        m_StateCnt = 0;
    }

    public void SetAutoClose(bool bAutoClose)
    {
        m_bAutoClose = bAutoClose;
    }

    public void SetParams(GameServer.eBattleResult result, bool isAbort)
    {

			m_result = result;
			
			// 各種コンポーネント取得
			m_tweenAlpha = m_root.GetComponent<TweenAlpha>();
			m_tweenScale = m_root.GetComponent<TweenScale>();
			m_tweenPos = m_SpriteGG.GetComponent<TweenPosition>();
			
			// リセット
			m_tweenAlpha.Reset();
			m_tweenScale.Reset();
			m_tweenPos.Reset();
			// Because the handle is zeroed here, the Win branch below always starts a new atlas
			// load.
			m_sunShineHandle = 0;
			m_loadSunShine = false;

        // 勝敗ごとに動作変更
        if (result == GameServer.eBattleResult.Draw)
        {
            m_tweenAlpha_DrawBG = m_SpriteBG_02.GetComponent<TweenAlpha>();
            m_tweenAlpha_DrawBG.Reset();
        }
        else if (result == GameServer.eBattleResult.Lose)
        {
            for (int i = 0; i < 6; i++)
            {
                // Random.value lies between 0 and 1, so each offset is a factor between 1 and 3,
                // negated about half the time; it sets how fast and which way each sprite wobbles.
                m_tweenOffset[i] = Random.value * 2.0f + 1.0f;
                if (Random.value > 0.5f)
                {
                    m_tweenOffset[i] *= -1.0f;
                }
            }
        }
        else
        {
					// Every result other than Draw and Lose loads the sunshine atlas that Update
					// later puts on m_SpriteBG[1].
					int depth = 0;
					if(m_sunShineHandle == 0){
						m_sunShineHandle = DynamicAssetMaker.Instance.CreateAtlas( "Texture/Battle/UI_battle_result_eff_01", depth, AtlasDynamicMaker.eLoadType.Resource, clsCommonDefine.eRenderOrder.EffectLow, 256.0f, 256.0f, 0, AtlasDynamicMaker.eShader.ZOff );
						m_loadSunShine = true;
					}
        }



        string message = string.Empty;

        switch (m_result)
        {
            case GameServer.eBattleResult.Win:

                message = GameMessage.Get(GameMessage.eID.BattleResultWin);

                break;

            case GameServer.eBattleResult.Lose:

                message = GameMessage.Get(GameMessage.eID.BattleResultLose);

                break;

            case GameServer.eBattleResult.Draw:

                if (isAbort)
                {
                    message = GameMessage.Get(GameMessage.eID.BattleResultAbort);
                }
                else
                {
                    message = GameMessage.Get(GameMessage.eID.BattleResultDraw);
                }
                break;
        }

        // The message is prepared here but opened only at frame 10 of Update.
        CharaMessage.Instance.SetUp(message, 0.4f);
    }

    private void Update()
    {


			// 初期化待ちとかここやって
			if(m_loadSunShine){
				// While the atlas is loading, Update returns before incrementing the counter, so
				// the whole timeline waits for the load.
				if(!DynamicAssetMaker.Instance.Sync(m_sunShineHandle)){
					return;
				}
				
				var atlases = DynamicAssetMaker.Instance.GetAtlasArray(m_sunShineHandle);
				
				m_SpriteBG[ 1 ].atlas = atlases[0 ];
				m_SpriteBG[ 1 ].spriteName = "UI_battle_result_eff_010000";			
				m_loadSunShine = false;
			}
        // After closing, Update stops here, which keeps the close block below from running a
        // second time.
        if (killRequest) return;

        // 共通処理
        if (m_StateCnt == 10)
        {
            CharaMessage.Instance.Open();
        }

        if (m_StateCnt == 15)
        {
            m_tweenAlpha.enabled = true;
            m_tweenScale.enabled = true;
            m_tweenPos.enabled = true;
        }

        // 勝敗ごとにスパーク
        switch (m_result)
        {
            case GameServer.eBattleResult.Win:

                if (m_StateCnt == 25)
                {

                    // The tween is reset before it is enabled so it plays from its start.
                    m_SpriteBG[1].GetComponent<TweenColor>().Reset();
                    m_SpriteBG[1].GetComponent<TweenColor>().enabled = true;

                    for (int p = 0; p < 3; ++p)
                    {
                        m_particlesRight[p].Play();
                        m_particlesLeft[p].Play();
                    }

                    // Y軸wingの誤差修正
                    m_tweenPos.style = UITweener.Style.PingPong;
                    m_tweenPos.method = UITweener.Method.EaseIn;
                    // Turns the position tween started at frame 15 into a ping-pong bounce from 64
                    // units below.
                    m_tweenPos.from = new Vector2(0.0f, -64.0f);
                    m_tweenPos.Reset();
                    m_tweenPos.enabled = true;
                }

                break;

            case GameServer.eBattleResult.Lose:

                if (m_StateCnt == 20)
                {
                    // 各誘導灯の位置を覚えておく
                    int count = 0;
                    // Positions are captured at frame 20, after the frame-15 tweens have started,
                    // and serve as the wobble centres.
                    foreach (UISprite sprite in m_SpriteHitodama)
                    {
                        m_hitodama_defaultPos[count] = sprite.transform.localPosition;
                        count++;
                    }

                    // 時間計測開始
                    m_tweenRadian.enabled = true;
                }

                if (m_StateCnt > 20)
                {
                    // 誘導灯ゆれ
                    for (int i = 0; i < 6; i++)
                    {
                        // Example: a scale.x of 0.5 and an offset of −2 give x = −1, moving the
                        // sprite by (sin(−1) × 5 ≈ −4.2, −1) from its centre; the horizontal part
                        // swings within ±5 while the vertical part follows x directly.
                        float x = m_tweenRadian.transform.localScale.x * m_tweenOffset[i];
                        Vector2 refer = new Vector2(Mathf.Sin(x) * 5.0f, x);
                        m_SpriteHitodama[i].transform.localPosition = m_hitodama_defaultPos[i] + refer;
                    }
                }

                break;

            case GameServer.eBattleResult.Draw:

                if (m_StateCnt == 20)
                {
                    m_tweenAlpha_DrawBG.enabled = true;
                }

                break;
        }



        // && binds tighter than ||, so this reads (message ended and counter past 60) or (counter
        // exactly 180 and auto close on); the exact comparison matches on that one frame only.
        if (CharaMessage.Instance.GetAnswer() == CharaMessage.eAnswer.eEnd && m_StateCnt > 60 || m_StateCnt == 60 * 3 && m_bAutoClose )
        {
            CharaMessage.Instance.Close();
            if (m_result == GameServer.eBattleResult.Win)
            {
                for (int p = 0; p < 3; ++p)
                {
                    m_particlesRight[p].Stop();
                    m_particlesLeft[p].Stop();
                }
            }
            killRequest = true;

				// The atlas is detached from the sprite before it is destroyed, and the handle is
				// zeroed afterwards.
				if(m_sunShineHandle != 0){
					m_SpriteBG[1].atlas = null;
						
					
					DynamicAssetMaker.Instance.DestroyAsset(m_sunShineHandle);
				}
				m_sunShineHandle = 0;
        }

        m_StateCnt++;

    }

    public override void Deactivate()
    {
        base.Deactivate();

        // Closes the message at once, even if the timeline has not closed it yet.
        CharaMessage.Instance.CloseImmediate();
    }
}
