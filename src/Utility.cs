/*
 * Serializable helper types for effect parameters. RangeI and RangeF hold a min and max for random
 * picks and linear interpolation. UVRect holds a UV rectangle in a texture's own 0-1 space and
 * maps it into the area EffectManager reports for that texture. Instances made without a texture
 * resolve the stored texture on the first base or calc read, then stop checking. The calc values
 * flip V so the rectangle is measured from the top, and Create makes mirrored copies.
 */
using UnityEngine;
using System;


//int範囲指定
[Serializable]
public sealed class RangeI {
    public int			min;
    public int			max;

    /// <summary>
    /// The default range is 0 to 1, for which GetRandom always returns 0 because the integer
    /// Random.Range excludes max.
    /// </summary>
    public RangeI() {
        min				= 0;
        max				= 1;
    }
    public RangeI(int min, int max) {
        this.min		= min;
        this.max		= max;
    }

    static private		RangeI		m_zero = new RangeI(0, 0);
    /// <summary>
    /// Although not static, this returns the one shared (0, 0) instance, so writing its fields
    /// changes it for every user of zero.
    /// </summary>
    public RangeI zero {
        get {
            return m_zero;
        }
    }

    public int GetRandom() {
        return UnityEngine.Random.Range(min, max);
    }

    public int GetLerp(float rate) {
        var fMin = (float)min;
        var fMax = (float)max;

        // Truncates toward zero: min 2, max 6, rate 0.3 gives 2 + 1.2 = 3.2, returned as 3; rate
        // is not clamped, so 1.5 gives 8.
        return (int)(fMin + ((fMax - fMin) * rate));
    }

    public int GetReverseLerp(float rate) {
        var fMin = (float)min;
        var fMax = (float)max;

        // Runs from max at rate 0 to min at rate 1: min 2, max 6, rate 0.25 gives 6 - 1 = 5.
        return (int)(fMax + ((fMin - fMax) * rate));
    }
}

//float範囲指定
[Serializable]
public sealed class RangeF {
    public float		min;
    public float		max;

    public RangeF() {
        min				= 0f;
        max				= 1f;
    }
    public RangeF(float min, float max) {
        this.min		= min;
        this.max		= max;
    }

    static private		RangeF		m_zero = new RangeF(0f, 0f);
    public static RangeF zero {
        get {
            return m_zero;
        }
    }

    public float GetRandom() {
        // The float overload of Random.Range can return max as well, unlike RangeI.GetRandom.
        return UnityEngine.Random.Range(min, max);
    }

    public float GetLerp(float rate) {
        // Unclamped: min 1, max 3, rate 0.25 gives 1.5, and rate 2 gives 5.
        return ((max - min) * rate) + min;
    }

    public float GetReverseLerp(float rate) {
        return ((min - max) * rate) + max;
    }
}

//UV
[Serializable]
public sealed class UVRect {
    public delegate void	Check();



    [SerializeField]
    Texture2D		m_texture;
    [SerializeField]
    float			m_u;		//横
    [SerializeField]
    float			m_v;		//縦
    [SerializeField]
    float			m_uSize;	//横
    [SerializeField]
    float			m_vSize;	//縦

    Rect			m_baseUVRect = new Rect(0f, 0f, 1f, 1f);
    /// <summary>
    /// check starts as Check_Before when no texture is passed and as Check_After when one is; every
    /// base and calc getter calls it before reading.
    /// </summary>
    Check			check;



    public UVRect() {
        // No texture yet, so the first base or calc read runs Check_Before to resolve m_texture.
        check		= Check_Before;
    }
    public UVRect(float u, float v, float uSize, float vSize) {
        check		= Check_Before;
        this.u		= u;
        this.v		= v;
        this.uSize	= uSize;
        this.vSize	= vSize;
    }
    public UVRect(Texture2D texture) {
        // The texture is resolved right away through SetTexture, so check can be the empty
        // Check_After.
        check		= Check_After;
        SetTexture(texture);
    }
    public UVRect(Texture2D texture, float u, float v, float uSize, float vSize) {
        check		= Check_After;
        SetTexture(texture);
        this.u		= u;
        this.v		= v;
        this.uSize	= uSize;
        this.vSize	= vSize;
    }

    /// <summary>
    /// One shared all-zero instance handed out by zero; its setters change it for every user.
    /// </summary>
    static private		UVRect		m_zero = new UVRect(0f, 0f, 0f, 0f);

    /// <summary>
    /// A null texture maps to the full 0-1 rectangle, so calc values then equal the raw values
    /// apart from the V flip; any other texture asks EffectManager.Instance for its area.
    /// </summary>
    public void SetTexture(Texture2D texture) {
        m_texture	= texture;

        if( null == texture ) {
            m_baseUVRect = new Rect(0f, 0f, 1f, 1f);
            return ;
        }

        m_baseUVRect = EffectManager.Instance.GetUVRect(texture);
    }

    void Check_Before() {
        // Runs once: m_texture may have been set through serialization rather than SetTexture, so
        // it is resolved here before check becomes the empty Check_After.
        SetTexture(m_texture);
        check				= Check_After;
    }
    void Check_After() {

    }

    //基よりパラメータ動かす場合必須
    #region REQUIRE
    public float u {
        // These setters are write-only and values are read back through the base and calc getters;
        // u and x, v and y, uSize and width, vSize and height each write the same field.
        set {
            m_u				= value;
        }
    }
    public float x {
        set {
            m_u				= value;
        }
    }
    public float v {
        set {
            m_v				= value;
        }
    }
    public float y {
        set {
            m_v				= value;
        }
    }
    public float uSize {
        set {
            m_uSize			= value;
        }
    }
    public float width {
        set {
            m_uSize			= value;
        }
    }
    public float vSize {
        set {
            m_vSize			= value;
        }
    }
    public float height {
        set {
            m_vSize			= value;
        }
    }
    #endregion REQUIRE


    /// <summary>
    /// Base values return the stored fields unchanged; check runs only so the texture is resolved
    /// before any read.
    /// </summary>
    public float baseU {
        get {
            check			();
            return m_u;
        }
    }
    public float baseX {
        get {
            check			();
            return m_u;
        }
    }
    public float baseV {
        get {
            check			();
            return m_v;
        }
    }
    public float baseY {
        get {
            check			();
            return m_v;
        }
    }
    public float baseUSize {
        get {
            check			();
            return m_uSize;
        }
    }
    public float baseWidth {
        get {
            check			();
            return m_uSize;
        }
    }
    public float baseVSize {
        get {
            check			();
            return m_vSize;
        }
    }
    public float baseHeight {
        get {
            check			();
            return m_vSize;
        }
    }
    public Vector2 baseUV {
        get {
            return new Vector2(baseU, baseV);
        }
    }
    public Vector2 baseXY {
        get {
            return new Vector2(baseU, baseV);
        }
    }
    public Vector2 baseUVSize {
        get {
            return new Vector2(baseUSize, baseVSize);
        }
    }
    public Vector2 baseXYSize {
        get {
            return new Vector2(baseUSize, baseVSize);
        }
    }

    public float calcU {
        get {
            check			();
            // Scales into the texture's area: area x 0.5, width 0.5 and m_u 0.2 give 0.2 * 0.5 +
            // 0.5 = 0.6.
            return (m_u * m_baseUVRect.width) + m_baseUVRect.x;
        }
    }
    public float calcX {
        get {
            check			();
            return (m_u * m_baseUVRect.width) + m_baseUVRect.x;
        }
    }
    /// <summary>
    /// Measured from the top: area y 0.25, height 0.5 and m_v 0.2 give 1 - (0.1 + 0.25) = 0.65.
    /// </summary>
    public float calcV {
        get {
            check			();
            //倒立してるので
            return 1f - ((m_v * m_baseUVRect.height) + m_baseUVRect.y);
        }
    }
    public float calcY {
        get {
            check			();
            //倒立してるので
            return 1f- ((m_v * m_baseUVRect.height) + m_baseUVRect.y);
        }
    }
    public float calcUSize {
        get {
            check			();
            return m_uSize * m_baseUVRect.width;
        }
    }
    public float calcWidth {
        get {
            check			();
            return m_uSize * m_baseUVRect.width;
        }
    }
    /// <summary>
    /// Negative so that adding it to calcV moves down from that top edge: m_vSize 0.4 with area
    /// height 0.5 gives -0.2.
    /// </summary>
    public float calcVSize {
        get {
            check			();
            //倒立してるので
            return -m_vSize * m_baseUVRect.height;
        }
    }
    public float calcHeight {
        get {
            check			();
            //倒立してるので
            return -m_vSize * m_baseUVRect.height;
        }
    }
    public Vector2 calcUV {
        get {
            return new Vector2(calcU, calcV);
        }
    }
    public Vector2 calcXY {
        get {
            return new Vector2(calcU, calcV);
        }
    }
    public Vector2 calcUVSize {
        get {
            return new Vector2(calcUSize, calcVSize);
        }
    }
    public Vector2 calcXYSize {
        get {
            return new Vector2(calcUSize, calcVSize);
        }
    }

    /// <summary>
    /// Mirrors by moving the origin to the far edge and negating the size: revRL with m_u 0.2 and
    /// m_uSize 0.3 gives u 0.5 and uSize -0.3; revTB does the same for v.
    /// </summary>
    public UVRect Create(bool revRL, bool revTB) {
        UVRect ret;

        // Without a texture the copy stays lazy; with one, the copy's constructor looks up the
        // area through EffectManager at once.
        if( null == m_texture ) {
            if( !revRL && !revTB ) {
                ret		= new UVRect(m_u                , m_v               ,  m_uSize ,  m_vSize);
            } else if(  revRL && !revTB ) {
                ret		= new UVRect(m_u + m_uSize      , m_v               , -m_uSize ,  m_vSize);
            } else if( !revRL &&  revTB ) {
                ret		= new UVRect(m_u                , m_v + m_vSize     ,  m_uSize , -m_vSize);
            } else {
                ret		= new UVRect(m_u + m_uSize      , m_v + m_vSize     , -m_uSize , -m_vSize);
            }
        } else {
            if( !revRL && !revTB ) {
                ret		= new UVRect(m_texture, m_u                ,  m_v               ,  m_uSize ,  m_vSize);
            } else if(  revRL && !revTB ) {
                ret		= new UVRect(m_texture, m_u + m_uSize      ,  m_v               , -m_uSize ,  m_vSize);
            } else if( !revRL &&  revTB ) {
                ret		= new UVRect(m_texture, m_u                ,  m_v + m_vSize     ,  m_uSize , -m_vSize);
            } else {
                ret		= new UVRect(m_texture, m_u + m_uSize      ,  m_v + m_vSize     , -m_uSize , -m_vSize);
            }
        }

        return ret;
    }

    public static UVRect zero {
        get{
            return m_zero;
        }
    }
}
