/*
 * Plays a skill effect. SetParams spawns a hit effect at each target and an afterimage that
 * travels from the attacker to that target. It tints particles by the element colour and sets the
 * master particle's lifetime to the longest effect time. Update swaps each afterimage's sprite
 * when it reaches its target and, for coloured skills, repaints live particles every frame.
 * Deactivate stops and destroys everything SetParams spawned and clears its lists so the effect
 * can run again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSkillDimSlash : AnimEffectBase {

    public GameObject m_rootParticle;
    public GameObject m_rootSprite;
    public ParticleSystem[] m_particles;
    /// <summary>
    /// Index 0 is the hit effect and index 3 the afterimage; SetParams lends index 3 the attacker's
    /// atlas, and Deactivate clears it.
    /// </summary>
    public GameObject[] m_prefab;

    private List<GameObject> m_newObject = new List<GameObject>();

    private List<GameObject> m_AfterImage = new List<GameObject>();

    private BattleSkillParam.eEffectColor m_effectColor;

    private Color32 m_color;

	public void	SetParams(BattleUnit unit, Vector3 pos, BattleUnit[] targets, int[] attack_num, bool[] deadlyBlow, BattleSkillParam.Element elem){
		// プレハブの参照とか
		m_prefab[3].GetComponent<UISprite>().atlas = unit.m_Sprite.atlas;


        // カラー設定
        m_effectColor = BattleSkillParam.eEffectColor.None;
        // None keeps m_color white and leaves particle colours untouched, both here and in Update.
        m_effectColor = elem.m_EffectColor;
        m_color = Color.white;
        switch (m_effectColor)
        {
            case BattleSkillParam.eEffectColor.Red:
                m_color = new Color32(255, 64, 64, 255);
                break;

            case BattleSkillParam.eEffectColor.Yellow:
                m_color = new Color32(255, 255, 64, 255);
                break;

            case BattleSkillParam.eEffectColor.Green:
                m_color = new Color32(64, 255, 64, 255);
                break;

            case BattleSkillParam.eEffectColor.Blue:
                m_color = new Color32(64, 64, 255, 255);
                break;
        }


        // こっちはほぼコピペー
        float _life = 0.0f;
        // attack_num and deadlyBlow are read at the same index as targets, so both need at least
        // targets.Length entries.
        for( int i = 0; i < targets.Length; i++)
        {
            // こっから下にエフェクトをインスタンス化ー
            int _prefabNumber = 0;
            GameObject _eff = Instantiate(m_prefab[_prefabNumber]) as GameObject;
            _eff.transform.parent = m_rootParticle.transform;
            _eff.transform.position = targets[i].transform.position;

            // クリティカルエフェクを消す
            _eff.GetComponentInChildren<UILabel>().enabled = deadlyBlow[i];

            int _num = 0;
            float _life2 = 0.0f;
            if(!deadlyBlow[i]){
                foreach (ParticleSystem p in _eff.GetComponentsInChildren<ParticleSystem>())
                {
                    if (m_effectColor != BattleSkillParam.eEffectColor.None)
                    {
                        p.startColor = m_color;
                    }

                    p.Play();

                    // An effect lasts its start delay plus its duration; the largest value over
                    // all played systems is kept.
                    _life2 = p.startDelay + p.duration;
                    if (_life2 > _life)
                    {
                        _life = _life2;
                    }


                    _num++;
                    // The count is checked after playing, so attack_num[i] systems play, and at
                    // least one even when the value is 0 or less; for example, 2 with four systems
                    // plays the first two.
                    if (_num >= attack_num[i])
                    {
                        break;
                    }
                }
            }
            else {
                _eff.GetComponentInChildren<UILabel>().alpha = 0;	// これやっとかないとクリ乱舞でちかちかしてまうぞー
                _eff.GetComponentInChildren<TweenAlpha>().Play(true);
                _eff.GetComponentInChildren<TweenAlpha>().Reset();

                _eff.GetComponentInChildren<TweenScale>().Play(true);
                _eff.GetComponentInChildren<TweenScale>().Reset();

                // A deadly blow holds the master particle for at least 2.5 seconds.
                if (_life < 2.5f)
                {
                    _life = 2.5f;
                }
            }




            m_newObject.Add(_eff);

            // 残像のインスタンス化とか
            _eff = Instantiate(m_prefab[3]) as GameObject;
            _eff.transform.parent = m_rootParticle.transform;
            // Shrinks the prefab's local scale by a factor of 250 after parenting.
            _eff.transform.localScale /= 250.0f;

            // 移動方向の設定
            string	___name = "";
            // Drops the last three characters of the attacker's sprite name and appends a
            // direction code. It is c05 when the target's grid y is larger and b05 when it is
            // smaller; otherwise it is d05 when the target's x is larger, else a05, so y is
            // compared before x.
            ___name = unit.m_Sprite.spriteName.Substring(0, (unit.m_Sprite.spriteName.Length - 3));

            if(targets[i].GetGridPos().y > unit.GetGridPos().y){
                ___name += "c05";
            }
            else if(targets[i].GetGridPos().y < unit.GetGridPos().y){
                ___name += "b05";
            }
            else if(targets[i].GetGridPos().x > unit.GetGridPos().x){
                ___name += "d05";
            }
            else {
                ___name += "a05";
            }

            _eff.GetComponent<UISprite>().spriteName = ___name;

            // The afterimage travels from 0.2 above the attacker to 0.2 above the target.
            _eff.GetComponent<TweenPosition>().from = unit.transform.position + new Vector3(0,0.2f,0);
            Vector3 __offset = new Vector3(0,0.2f,0);
            _eff.GetComponent<TweenPosition>().to =  targets[i].transform.position + __offset;

            _eff.GetComponent<TweenPosition>().Play(true);
            _eff.GetComponent<TweenAlpha>().Play(true);

            m_AfterImage.Add(_eff);
        }

        // 時間を指定しるべし
        m_particles[0].startLifetime = _life;
        m_particles[0].Play();
	}

	void Update(){

        // 座標運動してるやつがそのポイントまできたらテクスチャ変えちゃうぞー
        foreach (GameObject g in m_AfterImage)
        {
            // A disabled tween has already arrived, so each afterimage is switched only once.
            if (!g.GetComponent<TweenPosition>().enabled) continue;

            Vector3 pos = g.transform.position;
            float dist = MathFunc.Distance(ref pos, ref g.GetComponent<TweenPosition>().to);
            // Within 0.3 of the destination the tween is stopped and the sprite name's last
            // character becomes 1; for example, a name ending c05 then ends c01.
            if (dist < 0.3f)
            {
                g.GetComponent<TweenPosition>().enabled = false;
                g.GetComponent<UISprite>().spriteName = g.GetComponent<UISprite>().spriteName.Substring(0, g.GetComponent<UISprite>().spriteName.Length - 1) + "1";
            }
        }

        // 毒じゃなきゃ色を変えちゃうぞー
        if (m_effectColor != BattleSkillParam.eEffectColor.None)
        {
            foreach (GameObject g in m_newObject)
            {
                foreach (ParticleSystem pa in g.GetComponentsInChildren<ParticleSystem>())
                {
                    if (pa == null || !pa.isPlaying) continue;

                    // The buffer is sized to the current count; GetParticles returns how many it
                    // filled, and only those are written back.
                    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[pa.particleCount];
                    int count = pa.GetParticles(particles);
                    for (int i = 0; i < count; i++)
                    {
                        particles[i].color = m_color;
                    }
                    pa.SetParticles(particles, count);
                }
            }
        }
	}


	//----------------------------------------------------------------------
	public override void	Deactivate()
	{
        base.Deactivate();

        // こっから下はスキルエフェクトのデストローイだよー
        foreach (ParticleSystem p in m_particles)
        {
            if (p == null) continue;

            p.Stop();
        }

        foreach (GameObject g in m_newObject)
        {
            foreach (ParticleSystem p in g.GetComponentsInChildren<ParticleSystem>())
            {
                if (p == null) continue;

                p.Stop();
            }
            // Particles are stopped before their object is destroyed.
            Destroy(g);
        }

        m_newObject.Clear();

        // Clearing the atlas on the prefab and on each afterimage drops the references SetParams
        // took from the attacker's sprite.
        m_prefab[3].GetComponent<UISprite>().atlas = null;

        foreach (GameObject g in m_AfterImage)
        {
            g.GetComponent<UISprite>().atlas = null;
            Destroy(g);
        }

        // Cleared lists let a later SetParams start empty.
        m_AfterImage.Clear();
	}
}
