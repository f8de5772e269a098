/*
 * Draws one sprite quad at a set world position and copies it into the buffer of each supplied
 * mesh renderer. Construct reserves a 4-vertex, 6-index buffer per renderer. SetRule and SetPos
 * must be called before Request, which fixes the orientation from the current camera and picks a
 * UV rect, a colour set and random corner offsets. Each Update call grows the quad from nothing,
 * lets it sink a little, fades it, and counts its life down until Kill hides every buffer. Dest
 * removes the buffers.
 */
using System;
using UnityEngine;

public class EffectDirection_SkyRocketSmiley_Builder : EffectBuilderBase
{
    /// <summary>
    /// Wraps a single renderer in a one-element array; a null renderer returns false before any
    /// buffer is reserved.
    /// </summary>
    public bool Construct(EffectMeshRenderer effectRenderer)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        return this.Construct(new EffectMeshRenderer[]
        {
            effectRenderer
        });
    }

    /// <summary>
    /// Every element must be non-null, since AddBuffer is called on it directly.
    /// </summary>
    public bool Construct(EffectMeshRenderer[] effectRenderer)
    {
        if (effectRenderer == null)
        {
            return false;
        }
        this.m_meshBuffer = new EffectMeshRenderer.MeshBuffer[effectRenderer.Length];
        for (int i = 0; i < this.m_meshBuffer.Length; i++)
        {
            this.m_meshBuffer[i] = effectRenderer[i].AddBuffer(4, 6);
            // Indices 0,2,1 form the first triangle; the next three copy entries 2 and 1 and add
            // one to entry 1, giving 1,2,3, so both triangles share the 1–2 edge.
            this.m_meshBuffer[i].triIndices[0] = 0;
            this.m_meshBuffer[i].triIndices[1] = 2;
            this.m_meshBuffer[i].triIndices[2] = 1;
            this.m_meshBuffer[i].triIndices[3] = this.m_meshBuffer[i].triIndices[2];
            this.m_meshBuffer[i].triIndices[4] = this.m_meshBuffer[i].triIndices[1];
            this.m_meshBuffer[i].triIndices[5] = this.m_meshBuffer[i].triIndices[1] + 1;
            this.m_meshBuffer[i].UpdateTriIndices();
        }
        // Local corner offsets, refilled by each Request and scaled in Update.
        this.m_vertices = new Vector3[4];
        return true;
    }

    /// <summary>
    /// Calling this before Construct dereferences a null array.
    /// </summary>
    public void Dest()
    {
        for (int i = 0; i < this.m_meshBuffer.Length; i++)
        {
            this.m_meshBuffer[i].Remove();
        }
    }

    public void SetRule(EffectDirection_SkyRocketSmiley_Builder.Rule rule)
    {
        this.m_rule = rule;
    }

    public void SetPos(Vector3 pos)
    {
        this.m_pos = pos;
    }

    public ColorSet GetNowColor()
    {
        return this.m_color;
    }

    /// <summary>
    /// Returns false when already dead; otherwise collapses and disables every buffer, so nothing
    /// is drawn until the next Request.
    /// </summary>
    public override bool Kill()
    {
        if (!this.IsAlive())
        {
            return false;
        }
        for (int i = 0; i < this.m_meshBuffer.Length; i++)
        {
            this.m_meshBuffer[i].Minimize();
            this.m_meshBuffer[i].enabled = false;
        }
        base.Kill();
        return true;
    }

    /// <summary>
    /// Returns false when already alive or when there is no camera; rule.uvRect and rule.color must
    /// be non-empty, because the index is taken modulo their length.
    /// </summary>
    public override bool Request()
    {
        if (this.IsAlive())
        {
            return false;
        }
        Camera nowCamera = EffectHelper.GetNowCamera();
        if (nowCamera == null)
        {
            return false;
        }
        // Keeps the camera's rotation but replaces its translation with m_pos, so the quad's local
        // x/y follow camera right/up as of this call and do not turn if the camera moves later.
        this.m_materix = nowCamera.cameraToWorldMatrix;
        this.m_materix.SetColumn(3, new Vector4(this.m_pos.x, this.m_pos.y, this.m_pos.z, 1f));
        int uvIndex = Helper.GetIRandom() % this.m_rule.uvRect.Length;
        for (int i = 0; i < this.m_meshBuffer.Length; i++)
        {
            // Rect corners go to vertices in the same order the corners are laid out below: 0
            // top-left, 1 top-right, 2 bottom-left, 3 bottom-right.
            this.m_meshBuffer[i].UVs[0].x = this.m_rule.uvRect[uvIndex].calcX;
            this.m_meshBuffer[i].UVs[0].y = this.m_rule.uvRect[uvIndex].calcY;
            this.m_meshBuffer[i].UVs[1].x = this.m_rule.uvRect[uvIndex].calcX + this.m_rule.uvRect[uvIndex].calcWidth;
            this.m_meshBuffer[i].UVs[1].y = this.m_rule.uvRect[uvIndex].calcY;
            this.m_meshBuffer[i].UVs[2].x = this.m_rule.uvRect[uvIndex].calcX;
            this.m_meshBuffer[i].UVs[2].y = this.m_rule.uvRect[uvIndex].calcY + this.m_rule.uvRect[uvIndex].calcHeight;
            this.m_meshBuffer[i].UVs[3].x = this.m_rule.uvRect[uvIndex].calcX + this.m_rule.uvRect[uvIndex].calcWidth;
            this.m_meshBuffer[i].UVs[3].y = this.m_rule.uvRect[uvIndex].calcY + this.m_rule.uvRect[uvIndex].calcHeight;
            this.m_meshBuffer[i].UpdateUVs();
            this.m_meshBuffer[i].enabled = true;
        }
        // Random tilt of up to 30 degrees either way about the view axis.
        Quaternion rotation = Quaternion.Euler(0f, 0f, Helper.GetFRandom(-30f, 30f));
        // Each corner coordinate is 0.4–0.6 of basicSize, drawn independently, so the quad is
        // irregular; with basicSize 2 each one is 0.8–1.2 before rotation.
        this.m_vertices[0] = rotation * (-Vector3.right * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f) + Vector3.up * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f));
        this.m_vertices[1] = rotation * (Vector3.right * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f) + Vector3.up * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f));
        this.m_vertices[2] = rotation * (-Vector3.right * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f) - Vector3.up * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f));
        this.m_vertices[3] = rotation * (Vector3.right * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f) - Vector3.up * this.m_rule.basicSize * Helper.GetFRandom(0.4f, 0.6f));
        this.m_color = this.m_rule.color[Helper.GetIRandom() % this.m_rule.color.Length];
        this.m_lifeSpanRate = 1f;
        this.m_isAlive = true;
        return true;
    }

    public void Update()
    {
        if (!this.IsAlive())
        {
            return;
        }
        // scale = 1 - rate^6, which is 0 at rate 1, 0.738 at rate 0.8 and 0.984 at rate 0.5.
        float scale = this.m_lifeSpanRate * this.m_lifeSpanRate;
        scale = 1f - scale * scale * scale;
        // fall = (1 - rate)^3, so the sink starts slowly and reaches 0.1 basicSize at the end; at
        // rate 0.5 it is 0.0125 basicSize.
        float fall = 1f - this.m_lifeSpanRate;
        fall = fall * fall * fall;
        Color color = this.m_color.GetReverseLerp(this.m_lifeSpanRate * this.m_lifeSpanRate * this.m_lifeSpanRate);
        // Alpha fades over the last quarter of life; at rate 0.1 it is multiplied by 0.4.
        color.a *= Mathf.Min(1f, this.m_lifeSpanRate * 4f);
        // The offset is added after MultiplyPoint, so the quad sinks along world down, not camera
        // down.
        Vector3 offset = -Vector3.up * this.m_rule.basicSize * fall * 0.1f;
        for (int i = 0; i < this.m_meshBuffer.Length; i++)
        {
            this.m_meshBuffer[i].vertices[0] = this.m_materix.MultiplyPoint(this.m_vertices[0] * scale) + offset;
            this.m_meshBuffer[i].vertices[1] = this.m_materix.MultiplyPoint(this.m_vertices[1] * scale) + offset;
            this.m_meshBuffer[i].vertices[2] = this.m_materix.MultiplyPoint(this.m_vertices[2] * scale) + offset;
            this.m_meshBuffer[i].vertices[3] = this.m_materix.MultiplyPoint(this.m_vertices[3] * scale) + offset;
            this.m_meshBuffer[i].colors[0] = color;
            this.m_meshBuffer[i].colors[1] = color;
            this.m_meshBuffer[i].colors[2] = color;
            this.m_meshBuffer[i].colors[3] = color;
            this.m_meshBuffer[i].UpdateVertices();
            this.m_meshBuffer[i].UpdateColors();
        }
        // The rate drops after drawing, so the frame that reaches 0 was drawn with the previous
        // rate before Kill runs.
        this.m_lifeSpanRate -= EffectHelper.GetRateDelta(this.m_rule.lifeSpanSec);
        if (this.m_lifeSpanRate <= 0f)
        {
            this.Kill();
        }
    }

    /// <summary>
    /// One buffer per renderer, all written identically.
    /// </summary>
    protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer;

    protected EffectDirection_SkyRocketSmiley_Builder.Rule m_rule;

    protected Vector3 m_pos;

    protected Vector3[] m_vertices;

    protected float m_lifeSpanRate;

    /// <summary>
    /// Camera rotation plus m_pos, fixed at Request and applied to m_vertices on every Update.
    /// </summary>
    protected Matrix4x4 m_materix;

    protected ColorSet m_color;

    /// <summary>
    /// basicSize scales both the quad and its sink, and lifeSpanSec is passed to
    /// EffectHelper.GetRateDelta. Each Request picks one colour set and one UV rect at random.
    /// </summary>
    [Serializable]
    public class Rule
    {
        public float basicSize;

        public float lifeSpanSec;

        public ColorSet[] color;

        public UVRect[] uvRect;
    }
}
