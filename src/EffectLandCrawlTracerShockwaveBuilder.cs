/*
 * Spawns thin lines around a point, one at a time on a timer; each grows from its base along a
 * tilted direction and fades out. Construct allocates a fixed pool of two-vertex lines. Request
 * fills free pool slots with random direction, radius, width, heights, color and UV drawn from the
 * Rule given to SetRule, centered on the position given to SetPos. Update counts down each line's
 * life, moving its top vertex and fading its color. It also counts down the spawn interval to owe
 * the next line to Request, and calls Kill once no line is live. SetRule and SetPos must come
 * before Request.
 */
using System;
using UnityEngine;

public class EffectLandCrawlTracerShockwaveBuilder : EffectBuilderBase
{
	[Serializable]
	public class InitParam : EffectBuilderBase.InitParamBase
	{
		public int m_lineCount;

		public InitParam(int lineCount)
		{
			this.m_lineCount = lineCount;
		}
	}

	[Serializable]
	public class Rule
	{
		public RangeF width;

		public RangeF birthHeight;

		public RangeF deadHeight;

		public RangeF birthRadius;

		public RangeF slopeAngle;

		public float lifeSpanSec;

		public UVRect[] uv;

		public ColorSet[] color;
	}

	public struct Param
	{
		public Vector3 basePos;

		public Vector3 baseDir;

		public float birthHeight;

		public float deadHeight;

		public float lifeSpanRate;

		public float lifeSpanSec;

		public ColorSet color;
	}

	protected PrimLineBuilder m_primLine;

	/// <summary>
	/// One slot per line; a lifeSpanRate above zero marks a live line, and zero or below marks a
	/// free slot that Request may reuse.
	/// </summary>
	protected EffectLandCrawlTracerShockwaveBuilder.Param[] m_param;

	protected int m_lineCount;

	/// <summary>
	/// Counts from 1 down to 0 over m_requestSpanSec; reaching zero releases the next spawn.
	/// </summary>
	protected float m_requestSpanRate;

	protected float m_requestSpanSec;

	/// <summary>
	/// Number of lines owed to Request: Update raises it when the spawn interval elapses, and each
	/// spawned line lowers it by one.
	/// </summary>
	protected int m_requestFlg;

	protected EffectLandCrawlTracerShockwaveBuilder.Rule m_rule;

	protected Vector3 m_pos;

	public EffectLandCrawlTracerShockwaveBuilder()
	{
	}

	public bool Construct(EffectMeshRenderer effectRenderer, EffectLandCrawlTracerShockwaveBuilder.InitParam initParam)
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

	public bool Construct(EffectMeshRenderer[] effectRenderer, EffectLandCrawlTracerShockwaveBuilder.InitParam initParam)
	{
		if (effectRenderer == null)
		{
			return false;
		}
		EffectLandCrawlTracerShockwaveBuilder.InitParam initParam2 = initParam;
		this.m_lineCount = initParam2.m_lineCount;
		this.m_param = new EffectLandCrawlTracerShockwaveBuilder.Param[this.m_lineCount];
		for (int i = 0; i < this.m_lineCount; i++)
		{
			this.m_param[i].lifeSpanRate = 0f;
		}
		this.m_primLine = new PrimLineBuilder();
		// Each line has two vertices: index 0 stays at the base, and index 1 is moved along the
		// line's direction in Update.
		this.m_primLine.Construct(effectRenderer, this.m_lineCount, 2);
		// Owe one line so the first Request spawns at once.
		this.m_requestFlg = 1;
		this.m_requestSpanRate = 0f;
		return true;
	}

	public void Dest()
	{
		this.m_primLine.Dest();
	}

	public void SetRule(EffectLandCrawlTracerShockwaveBuilder.Rule rule)
	{
		this.m_rule = rule;
	}

	public void SetPos(Vector3 pos)
	{
		this.m_pos = pos;
	}

	public override bool Kill()
	{
		if (!this.IsAlive())
		{
			return false;
		}
		this.m_primLine.Minimize();
		this.m_primLine.enabled = false;
		// Reset so the next Request starts again with one owed line.
		this.m_requestFlg = 1;
		this.m_requestSpanRate = 0f;
		base.Kill();
		return true;
	}

	public override bool Request()
	{
		if (this.m_lineCount < 0)
		{
			return false;
		}
		if (this.m_requestFlg > 0)
		{
			for (int i = 0; i < this.m_lineCount; i++)
			{
				// Only free slots are filled, and only as many as m_requestFlg allows; if every
				// slot is busy the owed count carries over to the next call.
				if (this.m_param[i].lifeSpanRate <= 0f)
				{
					float degree = Helper.GetFRandom(-180f, 180f);
					// Random heading around Y, then a tilt by slopeAngle around Z; rotating
					// Vector3.up by this gives the direction the line grows along.
					Quaternion rotation = Quaternion.Euler(0f, degree, this.m_rule.slopeAngle.GetRandom());
					Vector3 vector = rotation * Vector3.up;
					float random = this.m_rule.birthRadius.GetRandom();
					float random2 = this.m_rule.width.GetRandom();
					this.m_param[i].baseDir = vector;
					// Flatten the direction to get the outward heading for the spawn offset; with
					// zero slope it is a zero vector, left as is, so the line spawns at m_pos.
					vector = new Vector3(vector.x, 0f, vector.z);
					if (vector.sqrMagnitude > 0f)
					{
						vector = vector.normalized;
					}
					this.m_param[i].basePos = this.m_pos + vector * random;
					this.m_param[i].birthHeight = this.m_rule.birthHeight.GetRandom();
					this.m_param[i].deadHeight = this.m_rule.deadHeight.GetRandom();
					this.m_param[i].lifeSpanSec = this.m_rule.lifeSpanSec;
					this.m_param[i].lifeSpanRate = 1f;
					this.m_param[i].color = this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];
					this.m_primLine.SetWidth(i, 0, random2);
					this.m_primLine.SetWidth(i, 1, random2);
					this.m_primLine.SetPos(i, 0, this.m_param[i].basePos);
					// Both ends start at the base, so the line has zero length until Update moves
					// vertex 1.
					this.m_primLine.SetPos(i, 1, this.m_param[i].basePos);
					int num = Helper.GetIRandom() % this.m_rule.uv.Length;
					this.m_primLine.SetUV(i, 0, new Vector2(this.m_rule.uv[num].calcX, this.m_rule.uv[num].calcY));
					this.m_primLine.SetUV(i, 1, new Vector2(this.m_rule.uv[num].calcX + this.m_rule.uv[num].calcWidth, this.m_rule.uv[num].calcY));
					this.m_primLine.SetVWidth(i, 0, this.m_rule.uv[num].calcHeight);
					this.m_primLine.SetVWidth(i, 1, this.m_rule.uv[num].calcHeight);
					this.m_requestSpanRate = 1f;
					// Spaces spawns so that lineCount - 1 intervals fit in one lifetime. For
					// example, 2 s over 5 lines gives one spawn every 0.5 s.
					this.m_requestSpanSec = this.m_rule.lifeSpanSec / (float)(this.m_lineCount - 1);
					this.m_requestFlg--;
					if (this.m_requestFlg <= 0)
					{
						break;
					}
				}
			}
		}
		// Enabled and marked alive even when no slot was free.
		this.m_primLine.enabled = true;
		this.m_isAlive = true;
		return true;
	}

	public void Update()
	{
		if (!this.IsAlive())
		{
			return;
		}
		int num = 0;
		if (this.m_requestSpanRate > 0f)
		{
			float rateDelta = EffectHelper.GetRateDelta(this.m_requestSpanSec);
			this.m_requestSpanRate -= rateDelta;
			if (this.m_requestSpanRate <= 0f)
			{
				// Overshoot turns into extra owed spawns: a rate of -1.3 truncates to -1, giving
				// 2, so frames that skip past several intervals still catch up.
				this.m_requestFlg = 1 - (int)this.m_requestSpanRate;
				this.m_requestSpanRate = 0f;
			}
		}
		for (int i = 0; i < this.m_lineCount; i++)
		{
			if (this.m_param[i].lifeSpanRate > 0f)
			{
				float rateDelta = EffectHelper.GetRateDelta(this.m_param[i].lifeSpanSec);
				this.m_param[i].lifeSpanRate -= rateDelta;
				// An expired line collapses to a point with zero width and clear color, which
				// frees its slot.
				if (this.m_param[i].lifeSpanRate <= 0f)
				{
					this.m_primLine.SetPos(i, 0, Vector3.zero);
					this.m_primLine.SetPos(i, 1, Vector3.zero);
					this.m_primLine.SetWidth(i, 0, 0f);
					this.m_primLine.SetWidth(i, 1, 0f);
					this.m_primLine.SetColor(i, 0, Color.clear);
					this.m_primLine.SetColor(i, 1, Color.clear);
				}
				else
				{
					Color reverseLerp = this.m_param[i].color.GetReverseLerp(this.m_param[i].lifeSpanRate);
					// Alpha stays full above rate 0.25 and fades over the last quarter of life;
					// for example, rate 0.1 gives 0.4.
					reverseLerp.a *= Mathf.Clamp(this.m_param[i].lifeSpanRate * 4f, 0f, 1f);
					// Height progress runs from 0 to 1 during the first half of life (rate 1 to
					// 0.5) and then holds at 1. Squaring eases it in: rate 0.75 gives 0.5, then
					// 0.25.
					float num2 = (this.m_param[i].lifeSpanRate >= 0.5f) ? (1f - (this.m_param[i].lifeSpanRate - 0.5f) * 2f) : 1f;
					num2 *= num2;
					float d = Mathf.Lerp(this.m_param[i].birthHeight, this.m_param[i].deadHeight, num2);
					this.m_primLine.SetPos(i, 1, this.m_param[i].basePos + this.m_param[i].baseDir * d);
					this.m_primLine.SetColor(i, 0, reverseLerp);
					this.m_primLine.SetColor(i, 1, reverseLerp);
					num++;
				}
			}
		}
		this.m_primLine.Update();
		// Kill once no line is live, which also resets the request state.
		if (num == 0)
		{
			this.Kill();
		}
	}
}
