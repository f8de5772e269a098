/*
 * Creates, finds and destroys the floating icon objects of battle units and passes each per-unit
 * display request on to the matching icon. Setup clears earlier icons and stores the atlas used to
 * repair sprites. SetAtlasArray and SetNumberAtlasArray should run before CreateIcon, because
 * CreateIcon hands those arrays to every new icon. Each request finds its icon by user ID and deck
 * ID in one list. When no icon matches, the request does nothing or returns a neutral value. Icons
 * hang under the fixed root, and their positions are taken from the unit plus its root.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one BattleUnitIcon per battle unit (found by user and deck) and passes the battle's
/// icon requests on to it.
/// </summary>
public class BattleUnitIconManager : MonoBehaviour
{
	public GameObject m_iconPrefab;		// BattleUnitIcon のプレハブ
	public Transform m_moveRoot;		// カメラと一緒に動く親
	public Transform m_noMoveRoot;		// 動かない親

	private UIAtlas m_battleAtlasHi;
	private UIAtlas[] m_atlasArray;
	private UIAtlas[] m_numberAtlasArray;
	/// <summary>
	/// Get searches this list from the start, so if two icons share a user ID and deck ID, the one
	/// added first is returned.
	/// </summary>
	private List<BattleUnitIcon> m_iconList = new List<BattleUnitIcon>();

	public void Setup(UIAtlas battleHi, UIAtlas battleLow)
	{
		// Clearing comes first, so icons made before this call are destroyed before the new atlas
		// is stored.
		Clear();
		m_battleAtlasHi = battleHi;
	}

	public void SetAtlasArray(UIAtlas[] atlas)
	{
		m_atlasArray = atlas;
	}

	public void SetNumberAtlasArray(UIAtlas[] atlas)
	{
		m_numberAtlasArray = atlas;
	}

	public BattleUnitIcon CreateIcon(BattleUnit unit)
	{
		GameObject go = Instantiate(m_iconPrefab) as GameObject;
		// The icon starts under the non-moving root; SetUp also receives the moving root.
		go.transform.parent = m_noMoveRoot;
		go.transform.localScale = Vector3.one;
		BattleUnitIcon icon = go.GetComponent<BattleUnitIcon>();
		// 参照切れ対応：アトラスの無いスプライトには戦場のアトラスを付ける
		foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true))
		{
			// Any sprite in the prefab that lost its atlas, including inactive ones, gets the high
			// battle atlas before SetUp runs.
			if (sprite.atlas == null)
			{
				sprite.atlas = m_battleAtlasHi;
			}
		}
		icon.SetUp(unit, m_atlasArray, m_numberAtlasArray, m_moveRoot, m_noMoveRoot);
		m_iconList.Add(icon);
		// This runs after the Add so that Get inside SetPos can find the new icon; offset 0 places
		// it straight above the unit.
		SetPos(unit, 0f);
		return icon;
	}

	public void Clear()
	{
		foreach (BattleUnitIcon icon in m_iconList)
		{
			// Unity compares a destroyed object as equal to null, so icons already destroyed are
			// skipped.
			if (icon != null)
			{
				icon.DeleteEffect();
				Destroy(icon.gameObject);
			}
		}
		m_iconList.Clear();
	}

	public BattleUnitIcon Get(int userID, int deckID)
	{
		foreach (BattleUnitIcon icon in m_iconList)
		{
			if (icon.userID == userID && icon.deckID == deckID)
			{
				return icon;
			}
		}
		return null;
	}

	public BattleUnitIcon Get(BattleUnit unit)
	{
		return Get(unit.userID, unit.deckID);
	}

	// 位置：ユニットの上（BattleIconBuilder.SPRITE_OFFSET）に、横へ offset ずらして置く
	public void SetPos(BattleUnit unit, float offset)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon == null)
		{
			return;
		}
		// Example: a unit at (10, 0, 0) under a root at (100, 50, 0) with offset 5 puts the icon
		// at (115, 50 + SPRITE_OFFSET, 0).
		Vector3 pos = unit.transform.localPosition + unit.root.localPosition;
		icon.transform.localPosition = new Vector3(pos.x + offset, pos.y + BattleIconBuilder.SPRITE_OFFSET, pos.z);
	}

	// 倒れたユニットのアイコンは常に透明
	public void SetAlpha(BattleUnit unit, float alpha)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon == null)
		{
			return;
		}
		// A dead unit's icon gets alpha 0 whatever value is passed.
		icon.alpha = unit.isDead ? 0f : alpha;
	}

	public void SetCorps(BattleUnit unit, BattleUtil.eCorps corps)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetCorps(corps, unit.UnitType);
		}
	}

	public void SetName(BattleUnit unit, string name)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetName(name, unit.userID);
		}
	}

	// 自軍のプレイヤーユニットに、プレイヤーボタンと同じ番号（並び順）を付ける
	public void SetPlayerNumbers()
	{
		BattleUnit[] playerUnit = BattleMainManager.Instance.GetPlayerUnit();
		if (playerUnit == null)
		{
			return;
		}
		// The buttons list the units by ascending deck ID.
		System.Array.Sort(playerUnit, (BattleUnit a, BattleUnit b) => a.deckID - b.deckID);
		for (int i = 0; i < playerUnit.Length; i++)
		{
			BattleUnitIcon icon = Get(playerUnit[i]);
			if (icon != null)
			{
				icon.SetPlayerNumber(i);
			}
		}
	}

	public void SetMessage(BattleUnit unit, string message, bool withAnime)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetMessage(message, withAnime);
		}
	}

	public void SetAllMessageColor(Color color)
	{
		foreach (BattleUnitIcon icon in m_iconList)
		{
			icon.SetMessageColor(color);
		}
	}

	public void SetPUPIcon(BattleUnit unit, RDHTypes.StatusChange sc)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetPUPIcon(sc);
		}
	}

	public void SetDoomCnt(BattleUnit unit, int cnt)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetDoomCnt(cnt);
		}
	}

	public void SetDispSkill(BattleUnit unit, bool forceUnDisp)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetDispSkillSprite(unit, forceUnDisp);
		}
	}

	public void SetTargetDisp(BattleUnit unit, bool flg, bool isTweenAlpha = false)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetTargetDisp(unit, flg, isTweenAlpha);
		}
	}

	// HPゲージをアニメーションで今のHPへ
	public void ChangeGageDisp(BattleUnit unit)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			// The gauge gets the HP ratio and the raw HP: HP 30 of maxHP 120 passes 0.25 and 30.
			icon.ChangeGageDisp((float)unit.HP / (float)unit.maxHP, unit.HP);
		}
	}

	// HPゲージを今のHPへ即時に
	public void SetHPGageDisp(BattleUnit unit)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SetHPGageDisp((float)unit.HP / (float)unit.maxHP, unit.HP);
		}
	}

	// 予想ダメージ（負なら回復）をゲージに重ねる
	public void SetDamageGageDisp(BattleUnit unit, bool disp, int damage = 0)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			// Damage becomes a fraction of maxHP, so 30 against maxHP 120 overlays 0.25 in red,
			// and negative damage gives a negative fraction.
			icon.SetDamageGageDisp((float)damage / (float)unit.maxHP, disp, Color.red);
		}
	}

	// 攻撃回数が変わるスキルの予想ダメージ：1回から最大回数までを点滅で見せる（0で消す）
	public void SetRandomDamageGageDisp(BattleUnit unit, int damage, int atkCntMax = 0)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			// With atkCntMax 3 the range runs from 1 to 3; with 0 both bounds are 0.
			icon.SetPingpongAnim(damage, atkCntMax > 0 ? 1 : 0, atkCntMax);
		}
	}

	public void StartTweenAnime(BattleUnit unit, bool resetPos)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon == null)
		{
			return;
		}
		if (resetPos)
		{
			// The position is reset before the tween starts; StopTweenAnime resets it only after
			// the tween is stopped.
			SetPos(unit, 0f);
		}
		icon.StartTweenAnime();
	}

	public void StopTweenAnime(BattleUnit unit, bool resetPos = false)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon == null)
		{
			return;
		}
		icon.StopTweenAnime();
		if (resetPos)
		{
			SetPos(unit, 0f);
		}
	}

	public bool PlayIconTween(BattleUnit unit, BattleSkillParam.Element elem, BattleSkillParam.eDispUnitEffect eff, RDHTypes.StatusChange newSC)
	{
		BattleUnitIcon icon = Get(unit);
		// This returns false when the unit has no icon.
		return icon != null && icon.PlayIconTween(elem, eff, newSC);
	}

	public BattleUnitIcon.eChangeStatus[] PlayCancelStatusIconTween(BattleUnit unit, BattleSkillParam.Element elem)
	{
		BattleUnitIcon icon = Get(unit);
		// With no icon, an empty array comes back instead of null, so callers can loop over the
		// result.
		return icon != null ? icon.PlayCancelStatusIconTween(elem) : new BattleUnitIcon.eChangeStatus[0];
	}

	public bool IsEndIconTween(BattleUnit unit)
	{
		BattleUnitIcon icon = Get(unit);
		// A unit without an icon counts as finished.
		return icon == null || !icon.tweenAlphaPlay;
	}

	public void SkipStatusIconTween(BattleUnit unit)
	{
		BattleUnitIcon icon = Get(unit);
		if (icon != null)
		{
			icon.SkipStatusIconTween();
		}
	}
}
