/*
 * Drives a looping firework effect with a flashing point light. On the first Update a firework
 * instance is cloned from the prefab, parented here at zero local offset and its rule sizes are
 * scaled down. Later Updates request a new launch whenever the instance is idle, and move the
 * child Light to the current burst with colour, range and intensity taken from the burst data.
 * Enabling restarts the instance, disabling kills it and destruction kills and releases it, but
 * each of these acts only once the first Update has created it.
 */
using UnityEngine;

public class AquariumObjectFireworks : MonoBehaviour
{
    public EffectDirection_SkyRocketBase m_skyRocketBase_Prefab; // 花火の元Prefab
    protected EffectDirection_SkyRocketBase m_skyRocketBase; // 花火の実態
    protected Light m_burstPointLight; // 弾けたときに出てくるライト演出用変数(とりあえずUnity標準のものを使ってます)
    protected Transform m_burstPointLightTransform; // ↑のTransform保存用
    /// <summary>
    /// Creation is deferred to the first Update, so until then m_skyRocketBase stays null and
    /// OnEnable, OnDisable and OnDestroy skip their work.
    /// </summary>
    private bool m_isInitialized; // ParticleSystemがGetComponentできないので<br>初期化が済んだらtrueにしとく。

	private void OnDestroy()
	{
        if (m_skyRocketBase != null)
        {
		    m_skyRocketBase.Kill();
		    m_skyRocketBase.Dest();
        }
	}

    void OnEnable()
    {
        if (m_skyRocketBase != null)
        {
            m_skyRocketBase.Kill();
            // Kill runs before Activate so anything still playing from before the object was
            // disabled is cleared first.
            m_skyRocketBase.Activate();
        }
    }

    void OnDisable()
    {
        // アクティブが非アクティブに変わったら花火を終了させる
        if (m_skyRocketBase != null)
        {
            m_skyRocketBase.Kill();
        }
    }

    private void Awake()
    {
        m_burstPointLight = GetComponentInChildren<Light>();
        if (m_burstPointLight != null)
        {
            m_burstPointLightTransform = m_burstPointLight.transform;
            m_burstPointLight.enabled = false;  // 子の光源のライトを切っとく
        }
    }

    private void Update()
    {
        if (!m_isInitialized)
        {// ParticleSystemの初期化忘れがちなので、初期化でActivateアクティブにしたりする
            // 花火エフェクト設定
            m_skyRocketBase = (EffectDirection_SkyRocketBase)Object.Instantiate(m_skyRocketBase_Prefab);
            m_skyRocketBase.transform.parent = gameObject.transform;
            m_skyRocketBase.transform.localPosition = Vector3.zero;

			// 生まれる座標の広がり幅
            m_skyRocketBase.m_rule.birthRange = new Vector3( .8f, 0f, 0f ); 
			// 最頂点の高さ
			m_skyRocketBase.m_rule.burstHeight.min = .6f;
			m_skyRocketBase.m_rule.burstHeight.max = .8f;
			
			// パーティクルの設定
			float SizeRate = 0.080000006f;
			// Every size below is a multiple of SizeRate: ragLevel 0.08, flash width and height
			// 0.02, lineWidth 0.016, each burst's basicSize 0.64 and every layer's ptclScale 0.06.
			int layerNo;			
			for( layerNo= 0 ; layerNo < m_skyRocketBase.m_rule.tailRule.Length ; layerNo++ )
			{
				m_skyRocketBase.m_rule.tailRule[layerNo].ragLevel = SizeRate * 1f;
				m_skyRocketBase.m_rule.tailRule[layerNo].flashWidth = SizeRate * .25f;
				m_skyRocketBase.m_rule.tailRule[layerNo].flashHeight = SizeRate * .25f;
				m_skyRocketBase.m_rule.tailRule[layerNo].lineWidth = SizeRate * .2f;
			}
			for( layerNo= 0 ; layerNo < m_skyRocketBase.m_rule.fireworksRule.Length ; layerNo++ )
			{
				m_skyRocketBase.m_rule.fireworksRule[layerNo].basicSize = SizeRate * 8f;
				for( int sizeNo = 0 ; sizeNo < m_skyRocketBase.m_rule.fireworksRule[layerNo].layerOption.Length; sizeNo++ )
				{
					m_skyRocketBase.m_rule.fireworksRule[layerNo].layerOption[sizeNo].ptclScale = SizeRate * 0.75f;
				}
			}
			
            // ParticleSystemの初期化を正常に完了したのでtrueにしとく
            m_isInitialized = true;
        }
        else
        {
            // Requesting whenever the instance reports idle makes the fireworks relaunch
            // continuously while this component runs.
            if (!m_skyRocketBase.IsAlive())
            {// エフェクトインスタンスがスリープ中の場合、リクエストする
                m_skyRocketBase.Request();
            }
			
			// ライトを花火エフェクトのポジションまで運ぶ
            if (m_burstPointLightTransform != null)
            {
                EffectDirection_SkyRocketBase_Builder.BurstParam burstParam = m_skyRocketBase.GetBurst();

                //取り出したパラメータから、最も効果のあるものだけを対象にする
                EffectDirection_SkyRocketBase_Builder.BurstParam param_tmp = null;
                float paramLifeSpanRate_tmp = 0f;//バーストパラメータから、寿命情報だけ持っておく
                if (burstParam != null)
                {
                    int aliveCount = 0;
                    // Only one BurstParam is inspected, so aliveCount is 0 or 1, and param_tmp is
                    // set only when the burst is alive with a lifeSpanRate above 0; an alive burst
                    // at rate 0 leaves the light as it was.
                    aliveCount += burstParam.isAlive == true ? 1 : 0;
                    if (aliveCount > 0)
                    {//生きているエフェクトが存在している場合閃光要素は有効
                        if (burstParam.isAlive == true && paramLifeSpanRate_tmp < burstParam.lifeSpanRate)
                        {
                            param_tmp = burstParam;
                            paramLifeSpanRate_tmp = burstParam.lifeSpanRate;
                        }

                        if (param_tmp != null)
                        {
                            // Intensity ramps with lifeSpanRate and caps at the flash alpha: rate
                            // 0.3 with alpha 0.8 gives 0.6 × 0.8 = 0.48, while any rate of 0.5 or
                            // more gives 0.8.
                            float burstWhiteRate = Mathf.Min(1f, param_tmp.lifeSpanRate * 2f) * param_tmp.flashColor.a;

                            Color setColor = param_tmp.flashColor;
                            m_burstPointLightTransform.position = param_tmp.pos;
                            // The light's reach is ten times the burst size, so a burst of size
                            // 0.5 lights a range of 5.
                            m_burstPointLight.range = param_tmp.size * 10f;
                            m_burstPointLight.color = setColor;
                            m_burstPointLight.intensity = burstWhiteRate;
                            m_burstPointLight.enabled = true;
                        }
                    }
                    else
                    {//生きてるエフェクトデータが無いので閃光要素は無効
                        // The light is switched off only when a burst exists but is no longer
                        // alive; a null burst leaves it unchanged.
                        m_burstPointLight.enabled = false;
                    }
                }
            }
        }
    }
}
