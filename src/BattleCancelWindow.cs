/*
 * Shows a window of status-change icons, one for each entry of ch_st that is not NONE, laid out in
 * rows of LINE_MAX, then fades the background sprite out. Each icon fades in and out with a time
 * that grows by 0.15 seconds per icon, and the background fade waits the same total. SetAtlasArray
 * must be called first so the icons get an atlas.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleCancelWindow : AnimEffectBase
{
	public GameObject m_prefabSkillIcon;
	public GameObject m_root;

	private UIAtlas	m_atlas;
	private const float ICON_SIZE = 36f;
	public int LINE_MAX = 8;
	public int NUM = 1;

	public void SetParam(Vector3 pos, float scale, BattleUnitIcon.eChangeStatus[] ch_st)
	{
		gameObject.transform.position = pos;

		int num = 0;
		List<GameObject> child = new List<GameObject>();
		for (int i = 0; i < ch_st.Length; i++)
		{
			if (ch_st[i] == BattleUnitIcon.eChangeStatus.NONE)
				continue;
			var obj = Instantiate(m_prefabSkillIcon) as GameObject;
			obj.transform.parent = m_root.transform;
			child.Add(obj);
			var ef = obj.GetComponent<SkillEffectIcon>();
			// The sprite name is looked up by the status index i, not by the count of icons shown
			// so far.
			ef.SetUp(m_atlas, BattleSkillParam.IconSpriteName[i], ch_st[i]);
			ef.Disp(SkillEffectIcon.eDispType.FadeInOut, 1.5f + 0.15f * num);
			num++;
		}
		// Width covers at most LINE_MAX icons and height one row per LINE_MAX. For example, 10
		// icons with LINE_MAX 8 give a width of 80 + 36 * 7 = 332 and a height of 80 + 36 * 1 =
		// 116.
		m_Sprites[0].transform.localScale = new Vector3(num > LINE_MAX ? 80 + ICON_SIZE * (LINE_MAX - 1) : 80 + ICON_SIZE * (num - 1), 80 + ICON_SIZE * ((num - 1) / LINE_MAX));
		float pos_x = 0;
		// Rows fill from the top down: the first row starts at the highest y, and each wrap after
		// LINE_MAX icons subtracts ICON_SIZE.
		float pos_y = ICON_SIZE * ((num-1) / LINE_MAX);
		for (int i = 0; i < num; i++)
		{
			child[i].transform.localPosition = new Vector3(pos_x, pos_y);
			pos_x += ICON_SIZE;
			if (pos_x > (LINE_MAX - 1) * ICON_SIZE)
			{
				pos_x = 0;
				pos_y -= ICON_SIZE;
			}
		}
		TweenAlpha ta = m_Sprites[0].gameObject.AddComponent<TweenAlpha>();
		ta.from = 1;
		ta.to = 0;
		ta.duration = 0.2f;
		ta.style = UITweener.Style.Once;
		ta.method = UITweener.Method.EaseInOut;
		ta.forwardDelay = 1.5f + 0.15f * num;
		ta.reverceDelay = 1.5f + 0.15f * num;

		ta.Play(true);
		ta.Reset();
	}

	public void SetAtlasArray(UIAtlas[] atl)
	{
		m_atlas = atl[0];
	}
}
