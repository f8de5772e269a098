/*
 * Plays a frame-counted skill activation effect. Play shows the background, requests the emblem
 * and light atlases when no handle is held, and puts the state machine back into Init. Each frame,
 * Update dispatches on m_State: Init_Proc waits until both requested atlases have synced and
 * assigns them to their sprites, then switches to Update_Proc, which advances m_Cnt and fires
 * tweens at fixed frame counts. Settle stops the effect at any point, hides the parts, writes back
 * the large image's tween settings and destroys both atlases, zeroing the handles so the next Play
 * loads them again.
 */
using UnityEngine;
//
//スキル発動演出
//

public class BattleSkillEffectController : MonoBehaviour {
    //状態
	public enum eState
	{
		Init = 0,//初期化
		Update,

	};
    /// <summary>
    /// Starts at Init (the zero default), so before any Play, Init_Proc finds nothing loading and
    /// moves straight to Update, where Update_Proc does nothing until m_bUpdate is set.
    /// </summary>
    eState m_State;

    //描画
	public GameObject m_BG;//背景
    public GameObject m_LargeImage;
    public GameObject m_BGEmblem;
    public GameObject m_BGLight;
    public UISprite m_EmblemSprite;
    public UISprite m_LightSprite;

    //変数
    bool m_bUpdate;//更新中
	/// <summary>
	/// Frame counter for Update_Proc, reset by Play; each threshold is tested with ==, so each step
	/// fires once per play.
	/// </summary>
	int m_Cnt;
    float m_alpha;

    /// <summary>
    /// Zero means no atlas is held: Play creates one only when the handle is zero, and Settle
    /// destroys it and zeroes it again.
    /// </summary>
    uint m_emblemHandle;
    uint m_lightHandle;

	/// <summary>
	/// Set when a load is requested and cleared by Init_Proc once that atlas has synced and been
	/// assigned to its sprite.
	/// </summary>
	bool m_loadEmblem;
    bool m_loadLight;

	// Use this for initialization
	void Start () {
        //初期化
        m_Cnt = 0;
        m_emblemHandle = 0u;
        m_lightHandle  = 0u;
        m_bUpdate = false;
		m_BG.SetActive( false );
		m_LargeImage.SetActive( false );
        m_BGEmblem.SetActive( false );
        m_BGLight.SetActive( false );
	}

	//演出開始
    public void Play()
	{
		m_bUpdate = true;
		m_BG.SetActive(true);
		BattleMainManager.PlayTween( m_BG, true, 107 );

		//画像読み込み
		int tId = 0;

		// A handle kept from an earlier Play that had no Settle is reused, so the same atlas is
		// not requested twice.
		if( m_emblemHandle == 0u )
		{
			m_emblemHandle = DynamicAssetMaker.Instance.CreateAtlas( "Texture/Battle/battle_skill_01", tId, AtlasDynamicMaker.eLoadType.Resource, 
			                                                        clsCommonDefine.eRenderOrder.TitleTexHeight, 
			                                                        224f, 224f,
			                                                        0, AtlasDynamicMaker.eShader.ZOff );
			m_loadEmblem = true;
		}

		if( m_lightHandle == 0u )
		{
			m_lightHandle = DynamicAssetMaker.Instance.CreateAtlas( "Texture/Battle/battle_skill_02", tId, AtlasDynamicMaker.eLoadType.Resource, 
			                                                       clsCommonDefine.eRenderOrder.TitleTexHeight, 
                                                    256f, 256f,
			                                                       0, AtlasDynamicMaker.eShader.ZOff );
			m_loadLight = true;
		}

        //変数の初期化
        m_alpha = 0f;
        m_Cnt   = 0;

		// Returning to Init makes the counter wait for the loads; when both handles were already
		// held, Init_Proc passes through on its first frame.
		m_State = eState.Init;
	}

	// Update is called once per frame
	void Update () {
        switch( m_State )
        {
            case eState.Init:         Init_Proc();    break;
            case eState.Update:       Update_Proc();  break;
        }
	}

	//待ち
	void Init_Proc()
	{
		//ロード
		if( m_loadEmblem == true )
		{
			// Returning here keeps the state in Init, and the light load is not checked until the
			// emblem has synced.
			if( DynamicAssetMaker.Instance.Sync( m_emblemHandle ) == false )
				return;

			UIAtlas[] atlas = DynamicAssetMaker.Instance.GetAtlasArray( m_emblemHandle );
			// Only the first atlas in the returned array is used.
			m_EmblemSprite.atlas = atlas[ 0 ];
			m_EmblemSprite.spriteName = "battle_skill_010000";

			m_loadEmblem = false;
		}

        if (m_loadLight == true)
        {
            if (DynamicAssetMaker.Instance.Sync(m_lightHandle) == false)
                return;

            UIAtlas[] atlas = DynamicAssetMaker.Instance.GetAtlasArray(m_lightHandle);
            m_LightSprite.atlas = atlas[0];
            m_LightSprite.spriteName = "battle_skill_020000";

            m_loadLight = false;
        }

		//準備できたか？
		if( m_loadEmblem == false && m_loadLight == false )
		{
			m_State = eState.Update;
			return;
		}
	}

	//演出更新
	void Update_Proc()
	{
		if( !m_bUpdate )
			return;

		//発動エフ
		++m_Cnt;
		// Counts are frames, not seconds: emblem and light appear at 5, the large image at 10, the
		// light alpha tween starts at 15, emblem and light leave with the skill name at 43, and
		// the effect ends at 60.
		if( m_Cnt == 5 )
		{
			//エンブレム
            m_BGEmblem.SetActive(true);
			BattleMainManager.PlayTween( m_BGEmblem, true, 107 );

            //ライト
            m_BGLight.SetActive(true);
            BattleMainManager.PlayTween(m_BGLight, true, 107);
		}

		if( m_Cnt == 10 )
		{
			//大演出
			m_LargeImage.SetActive( true );
			BattleMainManager.PlayTween( m_LargeImage, true, 108 );	
		}

		if( m_Cnt == 15 )
		{
			//ライト
			m_LightSprite.GetComponent<TweenAlpha>().enabled = true;
		}

		if( m_Cnt == 43 )
		{
            //エンブレム
            BattleMainManager.PlayTween(m_BGEmblem, false, 107);

            //ライト
            BattleMainManager.PlayTween(m_BGLight, false, 107);
            BattleMainManager.Instance.HideSkillName();

            //ライト兼止め
			m_LightSprite.GetComponent<TweenAlpha>().enabled = false;
		}

		if( m_Cnt == 60 )
		{
			// Counting stops here; the state stays Update, so nothing more happens until the next
			// Play.
			m_bUpdate = false;
			//演出終了
			BattleMainManager.PlayTween( m_BG, false, 107 );

			//演出削除（消えるように）
			m_LargeImage.GetComponent<TweenScale>().method = UITweener.Method.Linear;
			m_LargeImage.GetComponent<TweenAlpha>().duration = 0.2f;
			BattleMainManager.PlayTween( m_LargeImage, false, 108 );
		}
	}

    /// <summary>
    /// Hides the large image, emblem and light at once (the background is left to its own tween),
    /// hides the skill name and frees both atlases.
    /// </summary>
    public void Settle()
    {
        m_bUpdate = false;
        m_LargeImage.SetActive( false );
        m_BGEmblem.SetActive( false );
        m_BGLight.SetActive( false );
        m_LightSprite.GetComponent<TweenAlpha>().enabled = false;

		m_LargeImage.GetComponent<TweenScale>().from = new Vector2( 1.05f, 1.05f );
		m_LargeImage.GetComponent<TweenScale>().to = new Vector2( 0.8f, 0.8f );
		m_LargeImage.GetComponent<TweenScale>().method = UITweener.Method.BounceIn;
		m_LargeImage.GetComponent<TweenAlpha>().duration = 0.25f;

        BattleMainManager.Instance.HideSkillName();

        // The sprites are detached before the assets are destroyed, so neither keeps pointing at a
        // destroyed atlas.
        m_EmblemSprite.atlas = null;
		m_LightSprite.atlas = null;
		if( m_emblemHandle != 0u )
			DynamicAssetMaker.Instance.DestroyAsset( m_emblemHandle );
		m_emblemHandle = 0u;

		if( m_lightHandle != 0u )
			DynamicAssetMaker.Instance.DestroyAsset( m_lightHandle );
		m_lightHandle = 0u;
    }
}
