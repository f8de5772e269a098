/*
 * Shows a change in how many turns a skill's effects last, as a particle burst and at most one
 * label. The label is yellow for lengthening and magenta for shortening. SetParam chooses and
 * scales the particle set, places the label panel and sets up the label. Update only accumulates
 * m_StateCnt, which Skip reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
//
// スキル効果ターンの延長・短縮演出
//
public class BattleUnitEffect_ChangeTurn : AnimEffectBase
{
	private enum eTextType
	{
		Up = 0,	//上昇側の表示 矢印と
		Down,
	};

	private float m_StateCnt = 0.0f;
	public static float EFFECT_TIME = 4.0f;
	/// <summary>
	/// These label colors are set in this class rather than taken from BattleUtil.
	/// </summary>
	private readonly Color UpTurnColor = new Color(1.0f, 1.0f, 00);
	private readonly Color DownTurnColor = new Color(1.0f, 00, 1.0f);
	private readonly Vector3 POWERUP_LABELPOS_FROM = new Vector3(0.0f, -0.1f, 0.0f);
	private readonly Vector3 POWERUP_LABELPOS_TO = new Vector3(0.0f, 0.65f, 0.0f);
	private readonly Vector3 POWERDOWN_LABELPOS_FROM = new Vector3(0.0f, 1.0f, 0.0f);
	private readonly Vector3 POWERDOWN_LABELPOS_TO = new Vector3(0.0f, 0.6f, 0.0f);
	public GameObject m_rootParticle = null;
	public GameObject m_rootExplain = null;
	public ParticleSystem[] m_particles = null;

	public UILabel[] m_LabelEffect = null;

	public bool dispDamageSkill { get; set; }
	/// <summary>
	/// m_rootParticleの場所を　拡大比率は指定できる
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="elem"></param>
	public void SetParam(Vector3 pos, float zoom_scale, BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff)
	{
		m_StateCnt = 0.0f;
		this.gameObject.transform.position = pos;

		int clac_num = 1;

		float scale = (float)clac_num * zoom_scale;

		float prep_size = m_particles[ 0 ].startSize;
		List<ParticleSystem> setParts = new List<ParticleSystem>();
		// The shortening effect uses systems 3 to 5 and any other effect uses 0 to 2. All six
		// entries must exist.
		if (eff == BattleSkillParam.eDispUnitEffect.DownEffectTurn)
		{
			m_particles[0].gameObject.SetActive(false);
			m_particles[1].gameObject.SetActive(false);
			m_particles[2].gameObject.SetActive(false);
			setParts.Add(m_particles[3]);
			setParts.Add(m_particles[4]);
			setParts.Add(m_particles[5]);
		}
		else
		{
			m_particles[3].gameObject.SetActive(false);
			m_particles[4].gameObject.SetActive(false);
			m_particles[5].gameObject.SetActive(false);
			setParts.Add(m_particles[0]);
			setParts.Add(m_particles[1]);
			setParts.Add(m_particles[2]);
		}
		// Size, gravity and speed are multiplied by zoom_scale. Only the first chosen system's
		// transform is scaled too.
		foreach(var work in setParts)
		{
			work.startSize = work.startSize * scale;
			work.gravityModifier = work.gravityModifier * scale;
			work.startSpeed = work.startSpeed * scale;
		}
		Vector3 scaleVec = setParts[0].transform.localScale;
		setParts[0].transform.localScale = new Vector3(scaleVec.x * scale, scaleVec.y * scale, scaleVec.z * scale);

		float nextHight = 0.3f;
		m_rootParticle.transform.localPosition = new Vector3(0.0f, nextHight * zoom_scale, 0.0f);

		foreach (var lab in m_LabelEffect)
		{
			lab.gameObject.SetActive(false);
		}

		if (m_rootExplain != null)
		{
			// The clamp changes zoom_scale itself, so the label tweens below also use a zoom of at
			// least 0.75.
			if (zoom_scale < 0.75f)
			{
				zoom_scale = 0.75f;
			}
			m_rootExplain.transform.localScale = new Vector3 (zoom_scale, zoom_scale, 1.0f);
			// The panel moves down less as zoom shrinks. Zoom 1.0 gives y = -0.25, and the 0.75
			// minimum gives -0.1875.
			m_rootExplain.transform.localPosition = new Vector3(0.0f, 0.25f * (1.0f - zoom_scale) - 0.25f, 0.0f);
		}

		List<eTextType> types = new List<eTextType>();
		var newTexts = SetStatusChangeStr(elem, eff, ref types);
		for (int cnt = 0; cnt < newTexts.Count; cnt++)
		{
			m_LabelEffect[cnt].gameObject.SetActive(true);
			m_LabelEffect[cnt].text = newTexts[cnt];
			TweenPosition tPos = m_LabelEffect[cnt].GetComponent<TweenPosition>();
			TweenAlpha tAlp = m_LabelEffect[cnt].GetComponent<TweenAlpha>();

			if (types[cnt] == eTextType.Up)
			{
				m_LabelEffect[cnt].color = UpTurnColor;
				tPos.from = POWERUP_LABELPOS_FROM * zoom_scale;
				tPos.to = POWERUP_LABELPOS_TO * zoom_scale;
			}
			else
			{
				m_LabelEffect[cnt].color = DownTurnColor;
				tPos.from = POWERDOWN_LABELPOS_FROM * zoom_scale;
				tPos.to = POWERDOWN_LABELPOS_TO * zoom_scale;
			}
			m_LabelEffect[cnt].alpha = 0.0f;
			// There is no base delay here, so the first label starts at once and each further one
			// 0.95 s later.
			tPos.forwardDelay = (float)cnt * 0.95f ;
			tPos.reverceDelay = (float)cnt * 0.95f ;
			tAlp.forwardDelay = (float)cnt * 0.95f ;
			tAlp.reverceDelay = (float)cnt * 0.95f ;
		}
		BattleMainManager.PlayTween(m_rootExplain, true, 170);
	}
	/// <summary>
	/// //変化したパラメーターを文言にする
	/// </summary>
	/// <param name="elem"></param>
	/// <returns></returns>
	private List<string> SetStatusChangeStr(BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff, ref List<eTextType> textsType)
	{
		List<string> newTexts = new List<string>();
		// The sign of m_ChangeTurn must agree with the effect kind. A mismatch, or zero, gives no
		// label.
		if (elem.m_ChangeTurn > 0 && eff == BattleSkillParam.eDispUnitEffect.UpEffectTurn)
		{
			//アップ
			newTexts.Add("スキル効果延長！");
			textsType.Add(eTextType.Up);
		}
		else if (elem.m_ChangeTurn < 0 && eff == BattleSkillParam.eDispUnitEffect.DownEffectTurn)
		{
			//ダウン
			newTexts.Add("スキル効果短縮！");
			textsType.Add(eTextType.Down);
		}
		return newTexts;

	}


	// Update is called once per frame
	void Update()
	{
		m_StateCnt += Time.deltaTime;
	}
	public override void Deactivate()
	{
		base.Deactivate();

		foreach (var work in m_particles)
		{
			if (work == null)
			{
				continue;
			}

			work.Stop();
		}
	}

	/// <summary>
	/// Returns the first shown label whose delay plus 1.7 s has not yet elapsed, or -1. The single
	/// label counts until 1.7 s.
	/// </summary>
	public int Skip()
	{
		int summaryIndex = -1;

		for (int cnt = 0; cnt < m_LabelEffect.Length; cnt++)
		{
			if (!m_LabelEffect[cnt].gameObject.activeSelf)
			{
				continue;
			}
			TweenPosition tPos = m_LabelEffect[cnt].GetComponent<TweenPosition>();
			TweenAlpha tAlp = m_LabelEffect[cnt].GetComponent<TweenAlpha>();

			if (m_StateCnt < tPos.forwardDelay + 1.7f)
			{
				summaryIndex = cnt;
				break;
			}
		}
		return summaryIndex;
	}
}
