/*
 * A building on the battle grid that moves between hidden, under-construction and built states. It
 * picks its sprite by side and marks the map chip under it unusable while it stands. Build applies
 * server tower data, where a -1 field keeps the current value, then either finishes at once when
 * buildRemain is zero or shows the construction base. Setting hidden to true only records a
 * request: Update deactivates the object on a later frame and frees the map chip. Setting it to
 * false reactivates the object at once.
 */
using UnityEngine;

public class BattleBuildingObject : BattleObject
{
	public static readonly string IconSpriteName_eastHead
		= "UI_icon_reader_red";
	public static readonly string IconSpriteName_westHead
		= "UI_icon_reader_blue";
	public static readonly string IconSpriteName_eastTower
		= "UI_icon_yagura_red";
	public static readonly string IconSpriteName_westTower
		= "UI_icon_yagura_blue";
	public static readonly string IconSpriteName_NeutralTower
		= "UI_icon_yagura_green";

    public int HP { get; set; }
    public int maxHP { get; set; }
    public int buildRemain { get; set; }
    public int kind { get; set; }
    public int belonging { get; set; }
	public CommonGageController m_Gage;

	protected string m_underConstructionTextureName = string.Empty;

    public UILabel m_LabelLastTime;
	/// <summary>
	/// PreBuild tints the construction sprite with this colour, while BuildBase resets the tint to
	/// white.
	/// </summary>
	protected Color m_prebuildColor = new Color(0.5019608f, 0.5019608f, 0.0f, 1.0f);

	protected string m_eastTextureName = string.Empty;
	protected string m_westTextureName = string.Empty;

	private bool hiddenRequest { get; set; }
	/// <summary>
	/// Setting true only stores the request; setting false also activates the GameObject
	/// immediately.
	/// </summary>
	public bool hidden
	{
		get
		{
			return hiddenRequest;
		}
		set
		{
			hiddenRequest = value;
			if(value == false)
			{
				this.gameObject.SetActive(!value);
			}
		}
	}

	protected override void AfterSetUp(int id)
	{
		base.AfterSetUp(id);
		m_Gage.SetUp();
	}

	void Update()
	{
		// Deactivation happens here rather than in the setter. The activeInHierarchy check makes
		// it and the map chip release run once per hide.
		if(hiddenRequest)
		{
			if(this.gameObject.activeInHierarchy)
			{
				this.gameObject.SetActive(false);

				UpdateMapChip(false);
			}
		}
	}

	public override void Relocation() {
		// The position must be set before SetupDepth, which reads localPosition back to change
		// only z.
		this.gameObject.transform.localPosition = BattleMainManager.Instance.GetGridManager().GridPosToBGPos(this.m_GridPos);

        this.SetupDepth();
    }

	public override void SetupDepth()
    {
        Vector3 position = this.gameObject.transform.localPosition;

        // 建物レイヤーは背景の一番手前のレイヤーの下に配置する
        position.z = this.CalcDepth() - 0.1f;

		this.gameObject.transform.localPosition = position;
	}

    public override void BuildImmediate()
    {
        // Unhides and activates the object before the base build logic runs.
        hidden = false;

        base.BuildImmediate();

		m_Gage.gameObject.SetActive(false);

		// belonging 1 uses the east sprite, 2 the west sprite, and any other value the default
		// m_textureName.
		if(belonging == 1){
			m_Sprite.spriteName = m_eastTextureName;
		}
		else if (belonging == 2){
			m_Sprite.spriteName = m_westTextureName;
		}
		else{
			m_Sprite.spriteName = m_textureName;
		}

		UpdateMapChip(true);
	}

	public void PreBuild()
	{
		hidden = false;

		// ステート更新
		m_State = eState.UnderConstruction;

		// Colliderを取る
		this.gameObject.collider.enabled = false;

		// 見た目を変える
		m_Sprite.color = m_prebuildColor;

		// PreBuild and BuildBase differ only in the sprite colour; both disable the collider and
		// show the construction sprite.
		m_Sprite.spriteName = m_underConstructionTextureName;

		// 深度設定
		this.SetupDepth();

		UpdateMapChip(true);
	}
	
	public void BuildBase()
	{
		hidden = false;

		// ステート更新
		m_State = eState.UnderConstruction;

		// Colliderを取る
		this.gameObject.collider.enabled = false;

		// 見た目を変える
		m_Sprite.color = Color.white;

		m_Sprite.spriteName = m_underConstructionTextureName;

		// 深度設定
		this.SetupDepth();

		UpdateMapChip(true);
	}

	// 建設中の見た目のテクスチャ名を設定する
	public void SetUnderConstructionTextureName(string textureName)
	{
		m_underConstructionTextureName = textureName;
	}

	// 東側のテクスチャ名を設定する
	public void SetEastTextureName(string textureName)
	{
		this.m_eastTextureName = textureName;
	}

	// 西側のテクスチャ名を設定する
	public void SetWestTextureName(string textureName)
	{
		this.m_westTextureName = textureName;
	}

	// 建設が終了したか
	public bool IsBuildingFinished() {
		// True for every state except UnderConstruction.
		return !(m_State == eState.UnderConstruction);
	}
	
	// 建設
	public bool Build(RDHTypes.TowerData td)
	{
        // corps is taken from td.belonging even when it is -1, whereas the belonging field below
        // keeps its old value in that case.
        corps = (BattleUtil.eCorps)td.belonging;

        if (td.hp != -1)
        {
            HP = td.hp;
        }

        if (td.maxhp != -1)
        {
            maxHP = td.maxhp;
        }

        if (td.kind != -1)
        {
            kind = td.kind;
        }

		if(td.maxhp != -1)
		{
			buildRemain = td.buildRemain;
		}

		if(td.belonging != -1)
		{
			belonging = td.belonging;
		}

		// buildRemain -1 shows the under-construction text; otherwise, for example, 3 shows
		// "3ターン".
		if(buildRemain == -1)
		{
			m_LabelLastTime.text = "建設中";
		}
		else
		{
			m_LabelLastTime.text = "" + buildRemain + "ターン";
		}

        // 最新の位置で一致
        bool isBuildImmediate = false;
        SetGridPos(new Vector2(td.x, td.y));

        // The branch tests the incoming td.buildRemain, not the stored buildRemain field.
        if (td.buildRemain == 0)
        {
            BuildImmediate();
            isBuildImmediate = true;
        }
        else
        {
            BuildBase();
        }

		// 位置も一致
		Vector3 position = this.gameObject.transform.localPosition;
		// Pushes the building 10 units further toward negative z than the depth just set. On the
		// BuildBase path, CalcDepth()-0.1 becomes CalcDepth()-10.1.
		position.z = -10.0f + this.gameObject.transform.localPosition.z;
		this.gameObject.transform.localPosition = position;

		UpdateMapChip(true);

        return isBuildImmediate;
    }

	public void UpdateMapChip(bool build)
	{
		BattleMapChipManager mapChip = BattleMainManager.Instance.GetMapChipManager();

		// Grid positions with no chip are ignored.
		BattleObject chip = mapChip.Get(this.GetGridPos());
		if(chip == null)
		{
			return;
		}

		if(build)
		{
			// The chip texture name is the prefix followed by the enum value padded to two digits;
			// a value of 3 would give "BattleMapChip_000003".
			chip.SetTextureNameDirect("BattleMapChip_0000" + ((int)BattleMapChipManager.eMapChip.UnUsable).ToString("D2"));
		}
		else
		{
			chip.SetTextureNameDirect("BattleMapChip_0000" + ((int)BattleMapChipManager.eMapChip.Usable).ToString("D2"));
		}
	}
}
