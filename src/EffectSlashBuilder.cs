/*
 * Draws one or more arc-shaped slashes that sweep open over a lifetime, then fade or hold.
 * Construct builds a PrimCircleBuilder with m_slashMax arcs. SetRule supplies one rule per arc,
 * and Request copies each rule's radii, heights, offsets, UV and color into its arc, along with
 * the position and rotation from SetPos and SetRot. Update drives one shared life rate from 1 to
 * 0: it widens the sweep and moves the bottom offsets toward the top values. Unless
 * SetNotAutoDeadFlg is set, it also fades alpha and calls Kill at the end. ChangePos, ChangeRot,
 * ChangeScl and SetBirthAngle adjust the arcs while they play.
 */
using System;
using UnityEngine;

public class EffectSlashBuilder : EffectBuilderBase
{
	[Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_slashMax;

		public int m_vertexCount;

		public InitParam(int vertexCount)
		{
			this.m_slashMax = 1;
			this.m_vertexCount = vertexCount;
		}

		public InitParam(int slashCount, int vertexCount)
		{
			this.m_slashMax = slashCount;
			this.m_vertexCount = vertexCount;
		}
	}

	[Serializable]
	public class Rule
	{
		public float radiusIn;

		public float radiusOut;

		public float heightIn;

		public float heightOut;

		public float heightOffsetBottom;

		public float heightOffsetTop;

		public float widthOffsetBottom;

		public float widthOffsetTop;

		public float birthAngle;

		public float deadAngle;

		public Color color;

		public UVRect UV;

		public bool uvLoopDirR;

		public float lifeSpanSec;
	}

	public struct Param
	{
		public float offsetHeight;

		public float offsetHeightBase;

		public float offsetWidth;

		public float offsetWidthBase;

		public Color color;

		public bool enabled;
	}

	/// <summary>
	/// Holds one arc per slash; arc indices match m_param and m_rule.
	/// </summary>
	protected PrimCircleBuilder m_primCircle;

	protected float m_angle;

	protected float m_lifeSpanSec;

	protected float m_lifeSpanRate;

	protected int m_slashMax;

	/// <summary>
	/// How many of the m_slashMax arcs Request, Update and the Change/Set methods touch; it starts
	/// at m_slashMax.
	/// </summary>
	protected int m_slashCount;

	protected EffectSlashBuilder.Param[] m_param;

	/// <summary>
	/// When set, the effect stops at its final shape and full color instead of fading and dying.
	/// </summary>
	protected bool m_isNotAutoDead;

	protected EffectSlashBuilder.Rule[] m_rule;

	protected Vector3 m_pos;

	protected Vector3 m_rot;

	public EffectSlashBuilder()
	{
	}

	public bool Construct(EffectMeshRenderer effectRenderer, EffectSlashBuilder.InitParam initParam)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		EffectMeshRenderer[] effectRenderer2 = new EffectMeshRenderer[]
		{
			effectRenderer
		};
		return this.Construct(effectRenderer2, initParam);
	}

	public bool Construct(EffectMeshRenderer[] effectRenderer, EffectSlashBuilder.InitParam initParam)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		EffectSlashBuilder.InitParam initParam2 = initParam;
		PrimCircleBuilder.CircleData[] array = new PrimCircleBuilder.CircleData[initParam2.m_slashMax];
		for (int i = 0; i < initParam2.m_slashMax; i++)
		{
			array[i] = new PrimCircleBuilder.CircleData();
			array[i].baseAngle = 0f;
			array[i].radiusIn = 0f;
			array[i].radiusOut = 0f;
			array[i].heightIn = 0f;
			array[i].heightOut = 0f;
			array[i].widthOffsetTop = 0f;
			array[i].widthOffsetBottom = 0f;
			array[i].heightOffsetTop = 0f;
			array[i].heightOffsetBottom = 0f;
			array[i].uvLoopDirR = false;
			array[i].colorLoopDirR = false;
			array[i].UV = new UVRect();
		}
		this.m_primCircle = new PrimCircleBuilder();
		// Each arc starts with zero radii and heights, so nothing shows until Request sets its
		// shape.
		this.m_primCircle.Construct(effectRenderer, array, initParam2.m_vertexCount, 360f);
		this.m_slashMax = initParam2.m_slashMax;
		this.m_slashCount = this.m_slashMax;
		this.m_param = new EffectSlashBuilder.Param[this.m_slashMax];
		return true;
	}

	public void Dest()
	{
		this.m_primCircle.Dest();
	}

	public void SetRule(EffectSlashBuilder.Rule rule)
	{
		EffectSlashBuilder.Rule[] rule2 = new EffectSlashBuilder.Rule[]
		{
			rule
		};
		this.m_rule = rule2;
	}

	public void SetRule(EffectSlashBuilder.Rule[] rule)
	{
		this.m_rule = rule;
	}

	public void SetPos(Vector3 pos)
	{
		this.m_pos = pos;
	}

	public void SetRot(Vector3 rot)
	{
		this.m_rot = rot;
	}

	public void SetRequestCount(int count)
	{
		// Counts above the allocated maximum are ignored, and the previous count stays.
		if (count > this.GetSlashCount())
		{
			return;
		}
		this.m_slashCount = count;
	}

	public int GetSlashCount()
	{
		return this.m_slashMax;
	}

	public void ChangePos(Vector3 pos)
	{
		for (int i = 0; i < this.m_slashCount; i++)
		{
			this.m_primCircle.SetOffsetPos(i, pos);
		}
	}

	public void ChangeRot(Vector3 rot)
	{
		for (int i = 0; i < this.m_slashCount; i++)
		{
			this.m_primCircle.SetOffsetRot(i, rot);
		}
	}

	public void ChangeScl(Vector3 scl)
	{
		for (int i = 0; i < this.m_slashCount; i++)
		{
			// Scale is stored as an offset from unit scale, so (1,1,1) becomes zero.
			this.m_primCircle.SetOffsetScl(i, scl - Vector3.one);
		}
	}

	public void SetNotAutoDeadFlg(bool flg)
	{
		this.m_isNotAutoDead = flg;
	}

	public void SetBirthAngle(float angle)
	{
		for (int i = 0; i < this.m_slashCount; i++)
		{
			this.m_primCircle.SetBaseAngle(i, angle);
		}
	}

	public bool IsLifeSpanEnd()
	{
		// With the not-auto-dead flag the effect stays alive at rate 0, so this reports the end
		// while the arc is still drawn.
		return !this.IsAlive() || this.m_lifeSpanRate <= 0f;
	}

	public override bool Kill()
	{
		if (!this.IsAlive())
		{
			return false;
		}
		this.m_primCircle.Minimize();
		this.m_primCircle.enabled = false;
		// Disables every allocated slot, not just the requested count.
		for (int i = 0; i < this.m_slashMax; i++)
		{
			this.m_param[i].enabled = false;
		}
		base.Kill();
		return true;
	}

	public override bool Request()
	{
		// A running effect is not restarted; it must end or be killed first.
		if (this.IsAlive())
		{
			return false;
		}
		for (int i = 0; i < this.m_slashCount; i++)
		{
			// Slashes beyond the rule list get a cleared, disabled slot, so Update skips them.
			if (i >= this.m_rule.Length)
			{
				this.m_param[i].offsetHeight = 0f;
				this.m_param[i].offsetHeightBase = 0f;
				this.m_param[i].offsetWidth = 0f;
				this.m_param[i].offsetWidthBase = 0f;
				this.m_param[i].color = Color.clear;
				this.m_param[i].enabled = false;
			}
			else
			{
				EffectSlashBuilder.Rule rule = this.m_rule[i % this.m_rule.Length];
				// Offsets are kept as a bottom base plus the span to the top, so Update can slide
				// them from bottom to top as life runs out.
				this.m_param[i].offsetHeight = rule.heightOffsetTop - rule.heightOffsetBottom;
				this.m_param[i].offsetHeightBase = rule.heightOffsetBottom;
				this.m_param[i].offsetWidth = rule.widthOffsetTop - rule.widthOffsetBottom;
				this.m_param[i].offsetWidthBase = rule.widthOffsetBottom;
				this.m_param[i].color = rule.color;
				this.m_param[i].enabled = true;
				this.m_primCircle.SetBaseAngle(i, rule.birthAngle);
				this.m_primCircle.SetRadiusOut(i, rule.radiusIn);
				this.m_primCircle.SetRadiusIn(i, rule.radiusOut);
				this.m_primCircle.SetHeightOut(i, rule.heightIn);
				this.m_primCircle.SetHeightIn(i, rule.heightOut);
				this.m_primCircle.SetWidthOffsetTop(i, rule.widthOffsetBottom);
				this.m_primCircle.SetHeightOffsetTop(i, rule.heightOffsetBottom);
				this.m_primCircle.SetOffsetPos(i, this.m_pos);
				this.m_primCircle.SetOffsetRot(i, this.m_rot);
				this.m_primCircle.SetUV(i, rule.UV);
				this.m_primCircle.SetUVLoopDirR(i, rule.uvLoopDirR);
			}
		}
		// Sweep angle and lifetime come from the first rule only, so every slash shares one
		// timing; at least one rule must be set.
		this.m_angle = this.m_rule[0].deadAngle - this.m_rule[0].birthAngle;
		this.m_lifeSpanSec = this.m_rule[0].lifeSpanSec;
		this.m_lifeSpanRate = 1f;
		this.m_primCircle.SetCircleAngle(this.m_angle);
		this.m_primCircle.enabled = true;
		this.m_isAlive = true;
		return true;
	}

	public void Update()
	{
		if (!this.IsAlive())
		{
			return;
		}
		float rateDelta = EffectHelper.GetRateDelta(this.m_lifeSpanSec);
		float lifeSpanRate = this.m_lifeSpanRate;
		this.m_lifeSpanRate -= rateDelta;
		// A rate of exactly zero still takes the drawing branch below, which shows the final
		// shape.
		if (this.m_lifeSpanRate < 0f)
		{
			if (this.m_isNotAutoDead)
			{
				this.m_lifeSpanRate = 0f;
				// The final shape is written only on the frame the rate crosses zero; later frames
				// just redraw it.
				if (lifeSpanRate > 0f)
				{
					this.m_primCircle.SetCircleAngleRate(1f);
					for (int i = 0; i < this.m_slashCount; i++)
					{
						if (this.m_param[i].enabled)
						{
							this.m_primCircle.SetHeightOffsetBottom(i, this.m_param[i].offsetHeight + this.m_param[i].offsetHeightBase);
							this.m_primCircle.SetWidthOffsetBottom(i, this.m_param[i].offsetWidth + this.m_param[i].offsetWidthBase);
							this.m_primCircle.SetColorIn(i, this.m_param[i].color);
							this.m_primCircle.SetColorOut(i, this.m_param[i].color);
						}
					}
				}
				this.m_primCircle.Update();
			}
			else
			{
				this.Kill();
			}
		}
		else
		{
			// The sweep grows from 0 to its full angle as life runs out.
			float circleAngleRate = 1f - this.m_lifeSpanRate;
			// The fade factor is full above rate 1/3 and falls to 0; for example, rate 0.2 gives
			// 0.6. It applies only when the effect dies on its own.
			float num = Mathf.Clamp(this.m_lifeSpanRate * 3f, 0f, 1f);
			this.m_primCircle.SetCircleAngleRate(circleAngleRate);
			for (int j = 0; j < this.m_slashCount; j++)
			{
				if (this.m_param[j].enabled)
				{
					// Bottom offsets slide from the rule's bottom value to its top value. With
					// bottom 0.1, top 0.5 and rate 0.25, this gives 0.4 * 0.75 + 0.1 = 0.4.
					float num2 = this.m_param[j].offsetHeight * (1f - this.m_lifeSpanRate);
					float num3 = this.m_param[j].offsetWidth * (1f - this.m_lifeSpanRate);
					Color color = this.m_param[j].color;
					if (!this.m_isNotAutoDead)
					{
						color.a *= num;
					}
					this.m_primCircle.SetHeightOffsetBottom(j, num2 + this.m_param[j].offsetHeightBase);
					this.m_primCircle.SetWidthOffsetBottom(j, num3 + this.m_param[j].offsetWidthBase);
					this.m_primCircle.SetColorIn(j, color);
					this.m_primCircle.SetColorOut(j, color);
				}
			}
			this.m_primCircle.Update();
		}
	}
}
