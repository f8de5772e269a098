/*
 * Drives a skill gauge held in the inherited m_Bar's fillAmount, either set directly or animated
 * toward a target. SetValueWithAnim stores start and end values and loads a countdown; Update
 * lowers it by frame time and interpolates the fill from start to end.
 */
using UnityEngine;

//
// BattleSkillGage
//
// 戦闘リザルト画面のスキルゲージを着色演出をつけて減らします。
//
public class BattleSkillGageController : CommonGageController
{
    private const float ANIM_WAIT = 0.30f;
    private const float ANIM_SEC = 1.0f;

    protected float m_animCnt;
    protected float m_fromW;
    protected float m_toW;



    //----------------------------------------------------------------
    // かなりハードコーディング入ってる
    //
    // スキルゲージのサイズをセットする
    //
    public void AdjustSize(float ratio ,float progresRatio )
    {
		// Only ratio sets the fill; progresRatio is ignored.
		m_Bar.fillAmount = ratio;
    }

    //----------------------------------------------------------------
    //スキルの白いゲージを調整
    public void AdjustProgressBarSize(float ratio)
    {
        //白ゲージの方は一旦動きなし
    }
    
    //ゲージの比率を取得
    public float GetBarRatio( )
    {
        return m_Bar.fillAmount;
    }
    
    //スキルのゲージの比率を取得
    public float GetProgressBarRatio()
    {
        // Reads the same fill as GetBarRatio.
        return m_Bar.fillAmount;
    }

    //----------------------------------------------------------------
    //
    // いきなり全変ではなく、フェイドしながら変えてきます
    //
    public void SetValueWithAnim( float toW )
    {
        SetValueWithAnim( m_Bar.fillAmount, toW );
    }

    //
    // いきなり全変ではなく、フェイドしながら変えてきます
    //
    public void SetValueWithAnim( float fromW, float toW )
    {
        m_fromW = fromW;
        m_toW = toW;
        // The countdown is 1.3 s: for the first 0.3 s the lerp factor is negative, and Mathf.Lerp
        // clamps it, so the bar holds at fromW.
        m_animCnt = ANIM_WAIT + ANIM_SEC;
    }

    //----------------------------------------------------------------
    // アニメ管理
    //
    	// Update is called once per frame
	void Update () {
    //
    // フェイド処理
    //
        if ( m_animCnt > 0.0f )
        {
            m_animCnt -= Time.deltaTime;

            if ( m_animCnt < 0.0f )
            {
                m_animCnt = 0.0f;
            }

            // Example: with 0.8 s left, the factor is 1 - 0.8 = 0.2, so from 1.0 to 0.5 the fill
            // is 0.9; at zero it lands exactly on toW.
            m_Bar.fillAmount = Mathf.Lerp( m_fromW, m_toW, 1f - m_animCnt/ANIM_SEC );
        }
	}
}
