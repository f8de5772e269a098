/*
 * Fills the labels from text and grows the background sprite by one FONT_SIZE for each line of
 * text[1] beyond two. When the skill record flag is off, it instead sets a fixed size and centres
 * the second label.
 */
using UnityEngine;

public class BattleExplanation : AnimEffectBase
{
	private const float FONT_SIZE = 18f;

	public UILabel[] m_label;
	public UISprite m_sprite;

	public void SetParam(Vector3 pos, string[] text)
	{
		gameObject.transform.position = pos;

		for (int i = 0; i < text.Length; i++) {
			m_label[i].text = text[i];
		}

		// text needs at least two entries, and m_label at least as many as text. For example, 4
		// lines in text[1] add 18 * 2 = 36 to the height.
		int num = text[1].Split('\n').Length;
		// The growth is added to the current scale, so repeated calls accumulate.
		m_sprite.transform.localScale += new Vector3(0, FONT_SIZE*(num-2), 0);

		if (!BattleUtil.SKILL_RECORD_ON)
		{
			m_sprite.transform.localScale = new Vector3(210, 54, 0);
			m_label[1].pivot = UIWidget.Pivot.Center;
			m_label[1].transform.localPosition = new Vector3(0, 8, 0);
		}
	}
}
