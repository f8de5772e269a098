/*
 * Plays a frame-counted battle-result animation for one outcome. SetParams caches the tweens,
 * prepares per-outcome data and, for outcomes other than Draw and Lose, starts an atlas load.
 * Update first waits for that load, then advances m_StateCnt once per frame. It opens the
 * character message at 10, starts the title tweens at 15 and runs outcome effects from 20 or 25.
 * It closes when the message ends after frame 60, or at frame 180 if auto-close is on. SetParams
 * must run before the count reaches 15, because Update then enables the tweens it cached.
 */
using UnityEngine;

public class SearchBattleResultEffect : AnimEffectBase
{
	/// <summary>
	/// Six sprites, matching the fixed loop bound of 6 used with m_tweenOffset and
	/// m_hitodama_defaultPos in the Lose branch.
	/// </summary>
	public UISprite[]		m_SpriteHitodama = new UISprite[6];
	public UISprite			m_SpriteBG;
	public UISprite			m_SpriteBG_02;
	public UISprite			m_SpriteGG;
	public GameObject		m_root;
	/// <summary>
	/// Only its transform's localScale.x is read, as the time-varying angle that drives the Lose
	/// sprite motion.
	/// </summary>
	public TweenScale		m_tweenRadian;
	public ParticleSystem[]	m_particlesRight = new ParticleSystem[3];
	public ParticleSystem[]	m_particlesLeft  = new ParticleSystem[3];

	private int					m_StateCnt;	//ステート経過カウント

	private GameServer.eBattleResult	m_result;

	private TweenAlpha		m_tweenAlpha;
	private TweenScale		m_tweenScale;
	private TweenPosition	m_tweenPos;
	private TweenAlpha		m_tweenAlpha_DrawBG;

	/// <summary>
	/// Captured once at count 20, so the per-frame motion is added to a fixed base instead of
	/// piling up.
	/// </summary>
	private Vector2[]		m_hitodama_defaultPos = new Vector2[6];
	/// <summary>
	/// Per-sprite multiplier with a magnitude between 1 and 3 and a random sign, set in SetParams
	/// for Lose only.
	/// </summary>
	private float[]			m_tweenOffset = new float[6];

	/// <summary>
	/// 0 means no atlas is held; a non-zero handle is destroyed when the effect closes.
	/// </summary>
	private uint			m_sunShineHandle;
	/// <summary>
	/// True while Update must wait for the atlas to sync before doing anything else.
	/// </summary>
	private bool			m_loadSunShine;

	private Texture2D		m_CoinTex;

	//----------------------------------------------
	//関数
	//----------------------------------------------
	
	//最初に実行★

	public override void Activate()
	{
		m_StateCnt = 0;
	}

	//非表示にするフラグ
	private bool m_bAutoClose = true;
	public void SetAutoClose(bool bAutoClose) {
		m_bAutoClose = bAutoClose;
	}

	//セットアップします
	public void SetParams(GameServer.eBattleResult result, bool isAbort)
	{
		m_result = result;

		m_tweenAlpha = m_root.GetComponent<TweenAlpha>();
		m_tweenScale = m_root.GetComponent<TweenScale>();
		m_tweenPos = m_SpriteGG.GetComponent<TweenPosition>();
		m_tweenAlpha.Reset();
		m_tweenScale.Reset();
		m_tweenPos.Reset();

		m_sunShineHandle = 0;
		m_loadSunShine = false;

		if (result == GameServer.eBattleResult.Draw)
		{
			m_tweenAlpha_DrawBG = m_SpriteBG_02.GetComponent<TweenAlpha>();
			m_tweenAlpha_DrawBG.Reset();
		}
		else if (result == GameServer.eBattleResult.Lose)
		{
			for (int i = 0; i < 6; i++)
			{
				// For example, Random.value 0.25 gives 1.5, and a second draw above 0.5 flips it
				// to -1.5, so each sprite sways at its own rate and direction.
				m_tweenOffset[i] = Random.value * 2.0f + 1.0f;
				if (Random.value > 0.5f) m_tweenOffset[i] *= -1;
			}
		}
		else
		{
			int sheetCount = 0;
			if (m_sunShineHandle == 0)
			{
				// The atlas is only requested here; Update assigns it to m_SpriteBG_02 once Sync
				// reports it ready.
				m_sunShineHandle = DynamicAssetMaker.Instance.CreateAtlas("Texture/Battle/UI_battle_result_eff_01", sheetCount,AtlasDynamicMaker.eLoadType.Resource,clsCommonDefine.eRenderOrder.EffectLow,256,256,0,AtlasDynamicMaker.eShader.ZOff);
				
				m_loadSunShine = true;
			}
		}
		
		string phrase = string.Empty;
		switch (m_result)
		{
		case GameServer.eBattleResult.Win:	phrase = GameMessage.Get(GameMessage.eID.BattleResultWin);		break;
		case GameServer.eBattleResult.Lose:	phrase = GameMessage.Get(GameMessage.eID.BattleResultLose);		break;
		case GameServer.eBattleResult.Draw:	
			if (isAbort)	phrase = GameMessage.Get(GameMessage.eID.BattleResultAbort);
			else			phrase = GameMessage.Get(GameMessage.eID.BattleResultDraw);	
			break;
		}
	}

	void Update()
	{
		if (m_loadSunShine)
		{
			// Returning early here also skips m_StateCnt++, so the frame timeline starts only
			// after the atlas is ready.
			if (DynamicAssetMaker.Instance.Sync(m_sunShineHandle) == false) return;

			UIAtlas[] atlases = DynamicAssetMaker.Instance.GetAtlasArray(m_sunShineHandle);
			m_SpriteBG_02.atlas = atlases[0];
			m_SpriteBG_02.spriteName = "UI_battle_result_eff_010000";
			m_loadSunShine = false;
		}

		// Once closing has set killRequest, no later step runs and the count stops.
		if (killRequest) return;

		//最初：キャラメッセージ
		if (m_StateCnt == 10)
		{
			CharaMessage.Instance.Open();
		}

		//5フレーム後：タイトルエフェクト（円エフェクトは止めた）
		if (m_StateCnt == 15)
		{
			m_tweenAlpha.enabled = true;
			m_tweenScale.enabled = true;
			m_tweenPos.enabled = true;
		}

		switch (m_result)
		{
			//勝ち：
		case GameServer.eBattleResult.Win:

			if (m_StateCnt == 25)
			{
				m_SpriteBG_02.GetComponent<TweenColor>().Reset();
				m_SpriteBG_02.GetComponent<TweenColor>().enabled = true;
				for (int i = 0; i < 3; ++i)
				{
					m_particlesRight[i].Play();
					m_particlesLeft[i].Play();
				}
				// At count 25 the GG position tween is reused as a ping-pong ease-in bob that
				// starts from (0,-64).
				m_tweenPos.style = UITweener.Style.PingPong;
				m_tweenPos.method = UITweener.Method.EaseIn;
				m_tweenPos.from = new Vector2(0, -64);
				m_tweenPos.Reset();
				m_tweenPos.enabled = true;
			}
			break;

		//負け：パラメータ初期化と再生 後：アニメーション
		case GameServer.eBattleResult.Lose:

			if (m_StateCnt == 20)
			{
				int count = 0;
				foreach (UISprite sprite in m_SpriteHitodama)
				{
					m_hitodama_defaultPos[count++] = sprite.transform.localPosition;
				}
				m_tweenRadian.enabled = true;
			}

			if (m_StateCnt > 20)
			{
				for (int i = 0; i < 6; i++)
				{
					// Example: scale.x 0.5 and offset -1.5 give radianZ -0.75, so moveVec is about
					// (-3.41, -0.75); the sine swings sideways by up to 5 units while the raw
					// angle shifts the sprite vertically.
					float radianZ = m_tweenRadian.transform.localScale.x * m_tweenOffset[i];

					Vector2 moveVec = new Vector2(Mathf.Sin(radianZ) * 5.0f, radianZ);
					
					m_SpriteHitodama[i].transform.localPosition = (Vector3)(m_hitodama_defaultPos[i] + moveVec);
				}
			}
			break;

		//引き分け：
		case GameServer.eBattleResult.Draw:
			if (m_StateCnt == 20)
			{
				m_tweenAlpha_DrawBG.enabled = true;
			}
			break;
		}

		//メッセージ終了待ち
		if (((CharaMessage.Instance.GetAnswer() == CharaMessage.eAnswer.eEnd) && m_StateCnt > 60) || (m_StateCnt == 180 && m_bAutoClose))
		{
			CharaMessage.Instance.Close();

			if (m_result == GameServer.eBattleResult.Win)
			{
				for (int i = 0; i < 3; ++i)
				{
					m_particlesRight[i].Stop();
					m_particlesLeft[i].Stop();
				}
			}

			// Detaching the atlas before destroying its handle leaves the sprite with no reference
			// to the destroyed atlas.
			killRequest = true;
			if (m_SpriteBG_02 != null)
			{
				m_SpriteBG_02.atlas = null;
			}
			if (m_sunShineHandle != 0)
			{
				DynamicAssetMaker.Instance.DestroyAsset(m_sunShineHandle);
			}
			m_sunShineHandle = 0;
		}
		m_StateCnt++;
	}

	/** 一旦停止処理 */
	public override void Deactivate() {
		base.Deactivate();
		// Forces the character message closed, so deactivating mid-animation does not leave it on
		// screen.
		CharaMessage.Instance.ForceCloseOnClosed();
	}
}
