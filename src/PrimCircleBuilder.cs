/*
 * Builds and updates a mesh of one or more flat or sloped circular bands (rings or arcs), writing
 * the same geometry into one mesh buffer per attached EffectMeshRenderer. Construct allocates the
 * buffers, fills the triangle indices once and marks everything dirty. The setters only store
 * values and raise per-circle and global dirty flags. Update then rebuilds only the flagged parts
 * in a fixed order: unit-circle points, then the partial-arc resampling, then positions, colors
 * and UVs. The results are pushed to every buffer.
 */
using UnityEngine;

public class PrimCircleBuilder
{
    [System.Serializable]
    public class CircleData
    {
        /// <summary>
        /// Spin of the band in its own plane, in degrees, applied before the offset transform
        /// (about Y when YZ are replaced, about Z otherwise).
        /// </summary>
        public float baseAngle;
        /// <summary>
        /// Radius of the inner ring; the outer ring uses radiusOut, and the band between them is
        /// the visible surface.
        /// </summary>
        public float radiusIn;
        public float radiusOut;
        /// <summary>
        /// Height of the inner ring along the band's normal axis (Z normally, Y when YZ are
        /// replaced); heightOut does the same for the outer ring.
        /// </summary>
        public float heightIn;
        public float heightOut;
        /// <summary>
        /// Added to both radii, lerped from the Top value at the first arc vertex to the Bottom
        /// value at the last one.
        /// </summary>
        public float widthOffsetTop;
        public float widthOffsetBottom;
        /// <summary>
        /// Added to both heights, lerped along the arc from Top to Bottom in the same way as the
        /// width offsets.
        /// </summary>
        public float heightOffsetTop;
        public float heightOffsetBottom;
        public UVRect UV;
        /// <summary>
        /// Extra UV ping-pong passes along the arc: 0 maps the rect once from edge to edge, 1 goes
        /// there and back, and so on.
        /// </summary>
        public int uvRepeatCount;
        public Color colorIn;
        public Color colorOut;
        /// <summary>
        /// When true the arc runs along V and the radius along U; when false the arc runs along U
        /// and the radius along V.
        /// </summary>
        public bool uvLoopDirR;
        /// <summary>
        /// When true the color changes across the band (inner ring colorIn, outer ring colorOut);
        /// when false it changes along the arc and both rings match.
        /// </summary>
        public bool colorLoopDirR;
        public Vector3 offsetPos;
        public Vector3 offsetRot;
        /// <summary>
        /// Added to Vector3.one to form the scale, so a zero value, as in default CircleData, means
        /// unit scale.
        /// </summary>
        public Vector3 offsetScl;
        /// <summary>
        /// Set by the setters and by Construct, and cleared by Update once that part of this band
        /// is rewritten.
        /// </summary>
        public bool changeUV
        {
            get;
            set;
        }
        public bool changeColor
        {
            get;
            set;
        }
        public bool changeVertices
        {
            get;
            set;
        }
    }
    /// <summary>
    /// All renderers receive identical geometry; index 0 alone decides enabled and whether Update
    /// runs.
    /// </summary>
    protected EffectMeshRenderer[] m_effectRenderer = null;
    /// <summary>
    /// One buffer per renderer, in the same order as m_effectRenderer.
    /// </summary>
    protected EffectMeshRenderer.MeshBuffer[] m_meshBuffer = null;
    protected Vector3 m_centerOffset = Vector3.zero;
    protected Vector3 m_centerRotate = Vector3.zero;
    protected int m_vertexCount = 0;
    protected float m_circleAngle = 0.0f;
    /// <summary>
    /// Points on the arc after resampling for m_circleAngleRate, used as unit directions scaled by
    /// each band's radii.
    /// </summary>
    protected Vector2[] m_baseVertices = null;
    /// <summary>
    /// Unit-circle points spread evenly over m_circleAngle, filled only when the base vertices are
    /// flagged dirty.
    /// </summary>
    protected Vector2[] m_originalVertices = null;
    protected PrimCircleBuilder.CircleData[] m_circleData = null;
    /// <summary>
    /// When true the bands lie in the XZ plane with height along Y; when false they lie in XY with
    /// height along Z.
    /// </summary>
    protected bool m_replaceYZFlg = false;

    /// <summary>
    /// Global dirty flags; each one lets Update skip a whole pass when no band has changed that
    /// part.
    /// </summary>
    protected bool m_changeUV = false;
    protected bool m_changeColor = false;
    protected bool m_changeVertices = false;
    /// <summary>
    /// Set when the angle or plane changes, so the unit-circle points are recomputed before
    /// resampling.
    /// </summary>
    protected bool m_changeBaseVertices
    {
        get;
        set;
    }
    /// <summary>
    /// Set whenever m_originalVertices or the rate changes, so m_baseVertices is rebuilt from them.
    /// </summary>
    protected bool m_changeCircleAngleRate
    {
        get;
        set;
    }

    /// <summary>
    /// Multiplied into every vertex color, so changing it marks all bands for recoloring.
    /// </summary>
    protected Color m_colorScale = Color.white;
    /// <summary>
    /// Fraction of the arc that is drawn, kept in 0..1 by SetCircleAngleRate.
    /// </summary>
    protected float m_circleAngleRate = 1.0f;

    /// <summary>
    /// Number of bands, fixed by Construct; each band owns 2 * m_vertexCount vertices in the
    /// buffers.
    /// </summary>
    public int m_circleCount
    {
        get;
        set;
    }

    /// <summary>
    /// Reads buffer 0 only and writes all buffers, so callers should not toggle individual buffers
    /// apart.
    /// </summary>
    public bool enabled
    {
        get { return m_meshBuffer[ 0 ].enabled; }
        set {
            // Skips the loop when buffer 0 already has the value; this assumes all buffers were
            // kept in step.
            if ( (bool)m_meshBuffer[ 0 ].enabled == value ) {
                return;
            }

            for ( int i = 0; i < m_meshBuffer.Length; i++ ) {
                m_meshBuffer[ i ].enabled = value;
            }
        }
    }

    /// <summary>
    /// The per-band setters below do not compare old and new values; each call flags the band so
    /// the next Update rewrites its vertices.
    /// </summary>
    public void SetRadiusIn( int iIndex, float value )
    {
        m_circleData[ iIndex ].radiusIn = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetRadiusOut( int iIndex, float value )
    {
        m_circleData[ iIndex ].radiusOut = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetHeightIn( int iIndex, float value )
    {
        m_circleData[ iIndex ].heightIn = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetHeightOut( int iIndex, float value )
    {
        m_circleData[ iIndex ].heightOut = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetWidthOffsetTop( int iIndex, float value )
    {
        m_circleData[ iIndex ].widthOffsetTop = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetWidthOffsetBottom( int iIndex, float value )
    {
        m_circleData[ iIndex ].widthOffsetBottom = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetHeightOffsetTop( int iIndex, float value )
    {
        m_circleData[ iIndex ].heightOffsetTop = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetHeightOffsetBottom( int iIndex, float value )
    {
        m_circleData[ iIndex ].heightOffsetBottom = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetOffsetPos( int iIndex, Vector3 value )
    {
        m_circleData[ iIndex ].offsetPos = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetOffsetRot( int iIndex, Vector3 value )
    {
        m_circleData[ iIndex ].offsetRot = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    public void SetOffsetScl( int iIndex, Vector3 value )
    {
        m_circleData[ iIndex ].offsetScl = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    /// <summary>
    /// Center offset is added after each band's transform, so a change moves every band and flags
    /// all of them.
    /// </summary>
    public void SetCenterOffset( Vector3 value )
    {
        if ( m_centerOffset == value ) {
            return;
        }

        m_centerOffset = value;

        // Flags every band, because vertex rebuilding is per band and skips those left unflagged.
        for ( int i = 0; i < m_circleCount; i++ ) {
            m_circleData[ i ].changeVertices = true;
        }
        m_changeVertices = true;
    }

    public void SetCenterRotate( Vector3 value )
    {
        if ( m_centerRotate == value ) {
            return;
        }

        m_centerRotate = value;

        for ( int i = 0; i < m_circleCount; i++ ) {
            m_circleData[ i ].changeVertices = true;
        }
        m_changeVertices = true;
    }

    /// <summary>
    /// Angle in degrees spanned by the arc; 360 closes the ring, with the last vertex on top of the
    /// first.
    /// </summary>
    public void SetCircleAngle( float value )
    {
        if ( m_circleAngle != value ) {
            for ( int i = 0; i < m_circleCount; i++ ) {
                m_circleData[ i ].changeVertices = true;
            }
            m_circleAngle = value;

            // The unit points must be recomputed, and the resampled points after them, since they
            // are built from the unit points.
            m_changeBaseVertices = true;
            m_changeCircleAngleRate = true;

            m_changeVertices = true;
        }
    }

    /// <summary>
    /// Values outside 0..1 are ignored silently and leave the current rate.
    /// </summary>
    public void SetCircleAngleRate( float value )
    {
        if ( value < 0.0f ) {
            return;
        }
        if ( value > 1.0f ) {
            return;
        }

        if ( m_circleAngleRate != value ) {
            for ( int i = 0; i < m_circleCount; i++ ) {
                m_circleData[ i ].changeVertices = true;
            }
            m_circleAngleRate = value;

            m_changeCircleAngleRate = true;

            m_changeVertices = true;
        }
    }

    /// <summary>
    /// Only moves the band within its plane; the unit points are shared by all bands and stay as
    /// they are.
    /// </summary>
    public void SetBaseAngle( int iIndex, float value )
    {
        m_circleData[ iIndex ].baseAngle = value;
        m_circleData[ iIndex ].changeVertices = true;
        m_changeVertices = true;
    }

    /// <summary>
    /// Switching planes flags all bands and both point passes, as the same two base values feed
    /// different axes.
    /// </summary>
    public void SetReplaceYZFlg( bool value )
    {
        if ( m_replaceYZFlg != value ) {
            for ( int i = 0; i < m_circleCount; i++ ) {
                m_circleData[ i ].changeVertices = true;
            }
            m_replaceYZFlg = value;

            m_changeBaseVertices = true;
            m_changeCircleAngleRate = true;

            m_changeVertices = true;
        }
    }

    public void SetUV( int iIndex, UVRect value )
    {
        m_circleData[ iIndex ].UV = value;
        m_circleData[ iIndex ].changeUV = true;
        m_changeUV = true;
    }

    public void SetUVLoopDirR( int iIndex, bool value )
    {
        m_circleData[ iIndex ].uvLoopDirR = value;
        m_circleData[ iIndex ].changeUV = true;
        m_changeUV = true;
    }

    /// <summary>
    /// Unlike the other per-band setters, returns early when the count is unchanged and so raises
    /// no flag.
    /// </summary>
    public void SetUVRepeatCount( int iIndex, int value )
    {
        if ( m_circleData[ iIndex ].uvRepeatCount == value ) {
            return;
        }
        m_circleData[ iIndex ].uvRepeatCount = value;
        m_circleData[ iIndex ].changeUV = true;
        m_changeUV = true;
    }

    public void SetColorLoopDirR( int iIndex, bool value )
    {
        m_circleData[ iIndex ].colorLoopDirR = value;
        m_circleData[ iIndex ].changeColor = true;
        m_changeColor = true;
    }

    public void SetColorIn( int iIndex, Color value )
    {
        m_circleData[ iIndex ].colorIn = value;
        m_circleData[ iIndex ].changeColor = true;
        m_changeColor = true;
    }

    public void SetColorOut( int iIndex, Color value )
    {
        m_circleData[ iIndex ].colorOut = value;
        m_circleData[ iIndex ].changeColor = true;
        m_changeColor = true;
    }

    /// <summary>
    /// Exact Color equality check; any change recolors every band.
    /// </summary>
    public void SetColorScale( Color value )
    {
        if ( m_colorScale == value ) {
            return;
        }
        m_colorScale = value;

        for ( int i = 0; i < m_circleCount; i++ ) {
            m_circleData[ i ].changeColor = true;
        }
        m_changeColor = true;
    }

    /// <summary>
    /// The overloads that take a single renderer wrap it in a one-element array; the count
    /// overloads make default CircleData. All of them end in the five-argument array overload.
    /// </summary>
    public bool Construct( EffectMeshRenderer effectRenderer, int circleDataCount, int vertexCount, float circleAngle )
    {
        if ( effectRenderer == null ) {
            return false;
        }

        if ( circleDataCount <= 0 ) {
            return false;
        }

        // A one-element array lets the single renderer use the same multi-buffer path.
        EffectMeshRenderer[] effectArray = new EffectMeshRenderer[ 1 ];

        effectArray[ 0 ] = effectRenderer;

        return Construct( effectArray, circleDataCount, vertexCount, circleAngle );
    }

    public bool Construct( EffectMeshRenderer effectRenderer, PrimCircleBuilder.CircleData[] circleData, int vertexCount, float circleAngle )
    {
        if ( effectRenderer == null ) {
            return false;
        }

        if ( circleData == null ) {
            return false;
        }

        if ( circleData.Length <= 0 ) {
            return false;
        }

        EffectMeshRenderer[] effectArray = new EffectMeshRenderer[ 1 ];

        effectArray[ 0 ] = effectRenderer;

        return Construct( effectArray, circleData, vertexCount, circleAngle );
    }

    public bool Construct( EffectMeshRenderer effectRenderer, PrimCircleBuilder.CircleData[] circleData, int vertexCount, float circleAngle, float circleRate )
    {
        if ( effectRenderer == null ) {
            return false;
        }

        if ( circleData == null ) {
            return false;
        }

        if ( circleData.Length <= 0 ) {
            return false;
        }

        EffectMeshRenderer[] effectArray = new EffectMeshRenderer[ 1 ];

        effectArray[ 0 ] = effectRenderer;

        return Construct( effectArray, circleData, vertexCount, circleAngle, circleRate );
    }

    /// <summary>
    /// Default CircleData has zero radii, heights and colors, so the mesh is degenerate until the
    /// setters give it values.
    /// </summary>
    public bool Construct( EffectMeshRenderer[] effectRenderer, int circleDataCount, int vertexCount, float circleAngle )
    {
        if ( effectRenderer == null ) {
            return false;
        }

        if ( circleDataCount <= 0 ) {
            return false;
        }

        PrimCircleBuilder.CircleData[] circleData = new PrimCircleBuilder.CircleData[ circleDataCount ];

        for ( int i = 0; i < circleDataCount; i++ ) {
            circleData[ i ] = new PrimCircleBuilder.CircleData();
        }

        return Construct( effectRenderer, circleData, vertexCount, circleAngle );
    }

    /// <summary>
    /// Draws the whole arc, passing a rate of 1.0.
    /// </summary>
    public bool Construct( EffectMeshRenderer[] effectRenderer, PrimCircleBuilder.CircleData[] circleData, int vertexCount, float circleAngle )
    {
        if ( effectRenderer == null ) {
            return false;
        }

        if ( circleData == null ) {
            return false;
        }

        if ( circleData.Length <= 0 ) {
            return false;
        }

        return Construct( effectRenderer, circleData, vertexCount, circleAngle, 1.0f );
    }

    /// <summary>
    /// Stores the layout, copies the band settings into new instances and asks each renderer for a
    /// buffer. It fills the triangle indices once and raises every dirty flag, so the first Update
    /// builds all vertices, colors and UVs. The vertex count must be at least 2, since later passes
    /// divide by m_vertexCount - 1.
    /// </summary>
    public bool Construct( EffectMeshRenderer[] effectRenderer, PrimCircleBuilder.CircleData[] circleData, int vertexCount, float circleAngle, float circleRate )
    {
        if ( effectRenderer == null ) {
            return false;
        }

        if ( circleData == null ) {
            return false;
        }

        if ( circleData.Length <= 0 ) {
            return false;
        }

        // Calling Construct again replaces these arrays and adds new buffers without removing
        // those from before.
        m_vertexCount = vertexCount;
        m_circleAngle = circleAngle;
        m_circleAngleRate = circleRate;
        m_circleCount = circleData.Length;

        m_baseVertices = new Vector2[ m_vertexCount ];
        m_originalVertices = new Vector2[ m_vertexCount ];

        // The fields are copied into new CircleData objects, so later edits to the caller's array
        // do not affect this builder.
        m_circleData = new PrimCircleBuilder.CircleData[ m_circleCount ];
        for ( int i = 0; i < m_circleCount; i++ ) {
            m_circleData[ i ] = new PrimCircleBuilder.CircleData();
            m_circleData[ i ].baseAngle = circleData[ i ].baseAngle;
            m_circleData[ i ].radiusIn = circleData[ i ].radiusIn;
            m_circleData[ i ].radiusOut = circleData[ i ].radiusOut;
            m_circleData[ i ].heightIn = circleData[ i ].heightIn;
            m_circleData[ i ].heightOut = circleData[ i ].heightOut;
            m_circleData[ i ].widthOffsetTop = circleData[ i ].widthOffsetTop;
            m_circleData[ i ].widthOffsetBottom = circleData[ i ].widthOffsetBottom;
            m_circleData[ i ].heightOffsetTop = circleData[ i ].heightOffsetTop;
            m_circleData[ i ].heightOffsetBottom = circleData[ i ].heightOffsetBottom;
            // A missing UV rect falls back to UVRect.zero, so the UV pass can read calcX and the
            // other fields without a null check.
            if ( circleData[ i ].UV == null ) {
                m_circleData[ i ].UV = UVRect.zero;
            } else {
                m_circleData[ i ].UV = circleData[ i ].UV;
            }
            m_circleData[ i ].uvRepeatCount = circleData[ i ].uvRepeatCount;
            m_circleData[ i ].colorIn = circleData[ i ].colorIn;
            m_circleData[ i ].colorOut = circleData[ i ].colorOut;
            m_circleData[ i ].uvLoopDirR = circleData[ i ].uvLoopDirR;
            m_circleData[ i ].colorLoopDirR = circleData[ i ].colorLoopDirR;
            m_circleData[ i ].offsetPos = circleData[ i ].offsetPos;
            m_circleData[ i ].offsetRot = circleData[ i ].offsetRot;
            m_circleData[ i ].offsetScl = circleData[ i ].offsetScl;
            m_circleData[ i ].changeUV = circleData[ i ].changeUV;
            m_circleData[ i ].changeColor = circleData[ i ].changeColor;
        }

        // Works out circleCount * vertexCount by repeated addition; for example 2 bands of 5
        // vertices give 10.
        int vertNum = 0;
        int vertCount = 0;
        for ( int i = 0; i < m_circleCount; i++ ) {
            vertNum += m_vertexCount;
        }

        m_effectRenderer = effectRenderer;
        m_meshBuffer = new EffectMeshRenderer.MeshBuffer[ m_effectRenderer.Length ];

        for ( int i = 0; i < m_effectRenderer.Length; i++ ) {
            // Each band needs two rings, hence vertNum * 2 vertices; the vertNum - circleCount
            // segments take 6 indices each. For example 2 bands of 5 give 20 vertices and 8 * 6 =
            // 48 indices.
            m_meshBuffer[ i ] = m_effectRenderer[ i ].AddBuffer( vertNum * 2, ((vertNum - m_circleCount) * 6) );
        }

        vertNum = 0;
        vertCount = 0;

        // Band l starts at vertex l * 2 * m_vertexCount: inner ring first, then the outer ring at
        // + m_vertexCount. Index blocks are packed per segment, at (vertex-less-one) spacing.
        for ( int l = 0; l < m_circleCount; l++ ) {
            for ( int i = 0; i < m_vertexCount - 1; i++ ) {
                // Segment slot across all bands; each band has m_vertexCount - 1 segments.
                int vertNum2 = vertNum + i;

                for ( int j = 0; j < m_effectRenderer.Length; j++ ) {
                    // Quad for segment i: inner i, inner i+1, outer i, then inner i+1, outer i,
                    // outer i+1.
                    m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 0 ] = vertCount;
                    m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 1 ] = vertCount + 1;
                    m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 2 ] = vertCount + m_vertexCount;
                    m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 3 ] = m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 1 ];
                    m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 4 ] = m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 2 ];
                    // The second triangle's last index is the outer ring's i+1 vertex.
                    m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 5 ] = m_meshBuffer[ j ].triIndices[ vertNum2 * 6 + 2 ] + 1;
                }

                vertCount++;
            }
            // After a band, vertCount has moved m_vertexCount - 1 and now skips the inner ring's
            // last vertex and the whole outer ring. For example with 5 vertices it goes from 4 to
            // 10, the next band's start.
            vertNum += m_vertexCount - 1;
            vertCount = vertCount + m_vertexCount + 1;

            // Forces a full first build of each band, whatever flags the caller's data held.
            m_circleData[ l ].changeUV = true;
            m_circleData[ l ].changeColor = true;
            m_circleData[ l ].changeVertices = true;
        }

        // Index buffers are uploaded once here; Update never changes topology.
        for ( int i = 0; i < m_effectRenderer.Length; i++ ) {
            m_meshBuffer[ i ].UpdateTriIndices();
        }

        m_changeUV = true;
        m_changeColor = true;
        m_changeVertices = true;

        m_changeBaseVertices = true;
        m_changeCircleAngleRate = true;

        return true;
    }

    /// <summary>
    /// Removes this builder's buffers from their renderers; it expects Construct to have run, since
    /// it reads m_effectRenderer directly.
    /// </summary>
    public void Dest()
    {
        for ( int i = 0; i < m_effectRenderer.Length; i++ ) {
            m_meshBuffer[ i ].Remove();
        }
    }

    /// <summary>
    /// Zeroes every radius, height and offset, so each band collapses to the single point offsetPos
    /// + m_centerOffset. The band then draws nothing visible.
    /// </summary>
    public void Minimize()
    {
        for ( int i = 0; i < m_circleCount; i++ ) {
            SetRadiusIn( i, 0.0f );
            SetRadiusOut( i, 0.0f );
            SetHeightIn( i, 0.0f );
            SetHeightOut( i, 0.0f );
            SetWidthOffsetTop( i, 0.0f );
            SetWidthOffsetBottom( i, 0.0f );
            SetHeightOffsetTop( i, 0.0f );
            SetHeightOffsetBottom( i, 0.0f );
        }
        // If Update returns early here, the flags stay raised and the collapse is applied on a
        // later Update.
        Update();
    }

    /// <summary>
    /// Returns before any work when there is no renderer, when renderer 0 is not rendering or when
    /// disabled. Dirty flags survive such returns, so pending changes apply on the next Update that
    /// runs.
    /// </summary>
    public void Update()
    {
        if ( m_effectRenderer == null ) {
            return;
        }

        if ( !m_effectRenderer[ 0 ].RenderFlg ) {
            return;
        }

        if ( enabled == false ) {
            return;
        }

        // Must run before the rate pass, which reads m_originalVertices.
        if ( m_changeBaseVertices ) {
            // Angle step between neighbouring vertices, in degrees; for example 360 over 5
            // vertices gives 90.
            float circleAngle = m_circleAngle / (m_vertexCount - 1);

            Vector3 rot = Vector3.zero;
            Quaternion rotation;
            Vector3 position;
            // Rotating Vector3.right by -rot.y about Y gives (cos, 0, sin) of the angle. With the
            // 90-degree step this yields (1,0), (0,1), (-1,0), (0,-1), (1,0).
            for ( int i = 0; i < m_vertexCount; i++ ) {
                rotation = Quaternion.Euler( rot );

                // Keeping the angle above -180 does not change the resulting direction; it only
                // keeps rot.y bounded.
                rot.y = rot.y - circleAngle;
                if ( rot.y < -180 ) {
                    rot.y = rot.y + 360;
                }

                // The XZ result is stored as a 2D point; the later passes choose which 3D axes it
                // feeds.
                position = rotation * Vector3.right;
                m_originalVertices[ i ].x = position.x;
                m_originalVertices[ i ].y = position.z;
            }

            m_changeBaseVertices = false;
        }

        // At a rate of 1 or more the points are copied; below 1 they are resampled from the start
        // of the arc.
        if ( m_changeCircleAngleRate ) {
            if ( m_circleAngleRate >= 1.0f ) {
                for ( int i = 0; i < m_vertexCount; i++ ) {
                    m_baseVertices[ i ] = m_originalVertices[ i ];
                }
            } else {
                for ( int i = 0; i < m_vertexCount; i++ ) {
                    // Fractional source index; for example 5 vertices at rate 0.5 give 0, 0.5, 1,
                    // 1.5 and 2. The last point then lands on original vertex 2, halfway round the
                    // arc.
                    float v = i * m_circleAngleRate;
                    int iPos1 = (int)v;
                    int iPos2 = iPos1 + 1;
                    // Clamps the upper neighbour at the last vertex, for rates near 1.
                    if ( iPos2 >= m_vertexCount ) {
                        iPos2 = m_vertexCount - 1;
                    }

                    v -= iPos1;

                    // Linear blend between two neighbouring arc points, so an in-between point
                    // lies on the chord and not exactly on the circle.
                    m_baseVertices[ i ] = Vector2.Lerp( m_originalVertices[ iPos1 ], m_originalVertices[ iPos2 ], v );
                }
            }

            m_changeCircleAngleRate = false;
        }

        // Rebuilds positions only for flagged bands, but vertNum advances for every band so buffer
        // offsets stay aligned.
        if ( m_changeVertices ) {
            int vertNum = 0;

            float widthOffset = 0.0f;
            float heightOffset = 0.0f;

            Vector3 position = Vector3.zero;
            Quaternion rotationBefore;

            for ( int l = 0; l < m_circleCount; l++ ) {
                if ( m_circleData[ l ].changeVertices ) {
                    Matrix4x4 mB;

                    // This rotation spins the band in its own plane, so the axis follows the plane
                    // choice.
                    if ( m_replaceYZFlg ) {
                        rotationBefore = Quaternion.Euler( 0.0f, m_circleData[ l ].baseAngle, 0.0f );
                    } else {
                        rotationBefore = Quaternion.Euler( 0.0f, 0.0f, m_circleData[ l ].baseAngle );
                    }

                    mB = Matrix4x4.TRS( Vector3.zero, rotationBefore, Vector3.one );

                    // The base spin is applied first, then scale, then the center rotation
                    // combined with the band's own rotation, then offsetPos. m_centerOffset is
                    // added after the whole transform.
                    mB = Matrix4x4.TRS( m_circleData[ l ].offsetPos, Quaternion.Euler( m_centerRotate ) * Quaternion.Euler( m_circleData[ l ].offsetRot ), Vector3.one + m_circleData[ l ].offsetScl ) * mB;

                    for ( int i = 0; i < m_vertexCount; i++ ) {
                        // t = i / (vertexCount - 1) runs from 0 at the first arc vertex to 1 at
                        // the last; the same t drives the height offset.
                        widthOffset = Mathf.Lerp( m_circleData[ l ].widthOffsetTop, m_circleData[ l ].widthOffsetBottom, (float)(i) / (float)(m_vertexCount - 1) );

                        heightOffset = Mathf.Lerp( m_circleData[ l ].heightOffsetTop, m_circleData[ l ].heightOffsetBottom, (float)(i) / (float)(m_vertexCount - 1) );

                        // Inner ring vertex: unit point scaled by (radiusIn + widthOffset) in the
                        // band plane, at heightIn + heightOffset along the normal axis.
                        if ( m_replaceYZFlg ) {
                            position.x = m_baseVertices[ i ].x * (m_circleData[ l ].radiusIn + widthOffset);
                            position.y = m_circleData[ l ].heightIn + heightOffset;
                            position.z = m_baseVertices[ i ].y * (m_circleData[ l ].radiusIn + widthOffset);
                        } else {
                            position.x = m_baseVertices[ i ].x * (m_circleData[ l ].radiusIn + widthOffset);
                            position.y = m_baseVertices[ i ].y * (m_circleData[ l ].radiusIn + widthOffset);
                            position.z = m_circleData[ l ].heightIn + heightOffset;
                        }

                        position = mB.MultiplyPoint( position ) + m_centerOffset;

                        for ( int j = 0; j < m_effectRenderer.Length; j++ ) {
                            // Inner ring of band l sits at l * 2 * m_vertexCount + i in each
                            // buffer.
                            m_meshBuffer[ j ].vertices[ i + vertNum * 2 ] = position;
                        }

                        // Outer ring vertex: same direction and offsets, using radiusOut and
                        // heightOut.
                        if ( m_replaceYZFlg ) {
                            position.x = m_baseVertices[ i ].x * (m_circleData[ l ].radiusOut + widthOffset);
                            position.y = m_circleData[ l ].heightOut + heightOffset;
                            position.z = m_baseVertices[ i ].y * (m_circleData[ l ].radiusOut + widthOffset);
                        } else {
                            position.x = m_baseVertices[ i ].x * (m_circleData[ l ].radiusOut + widthOffset);
                            position.y = m_baseVertices[ i ].y * (m_circleData[ l ].radiusOut + widthOffset);
                            position.z = m_circleData[ l ].heightOut + heightOffset;
                        }

                        position = mB.MultiplyPoint( position ) + m_centerOffset;

                        for ( int j = 0; j < m_effectRenderer.Length; j++ ) {
                            // Outer ring is stored m_vertexCount slots after the inner ring,
                            // matching the triangle layout from Construct.
                            m_meshBuffer[ j ].vertices[ i + m_vertexCount + vertNum * 2 ] = position;
                        }
                    }

                    m_circleData[ l ].changeVertices = false;
                }
                vertNum += m_vertexCount;
            }

            for ( int i = 0; i < m_effectRenderer.Length; i++ ) {
                m_meshBuffer[ i ].UpdateVertices();
            }

            m_changeVertices = false;
        }

        // Recolors only flagged bands; the vertex layout is the same as in the position pass.
        if ( m_changeColor ) {
            int vertNum = 0;
            for ( int k = 0; k < m_circleCount; k++ ) {
                if ( m_circleData[ k ].changeColor ) {
                    // Radial mode: every inner vertex gets colorIn * scale and every outer vertex
                    // gets colorOut * scale.
                    if ( m_circleData[ k ].colorLoopDirR ) {
                        for ( int i = 0; i < m_vertexCount; i++ ) {
                            for ( int j = 0; j < m_effectRenderer.Length; j++ ) {
                                m_meshBuffer[ j ].colors[ i + vertNum * 2 ] = m_circleData[ k ].colorIn * m_colorScale;

                                m_meshBuffer[ j ].colors[ i + m_vertexCount + vertNum * 2 ] = m_circleData[ k ].colorOut * m_colorScale;
                            }
                        }
                    } else {
                        for ( int i = 0; i < m_vertexCount; i++ ) {
                            for ( int j = 0; j < m_effectRenderer.Length; j++ ) {
                                // Arc mode: the color blends from colorIn at the first vertex to
                                // colorOut at the last, and the outer vertex copies the inner one.
                                m_meshBuffer[ j ].colors[ i + vertNum * 2 ] = Color.Lerp( m_circleData[ k ].colorIn, m_circleData[ k ].colorOut, (float)(i) / (float)(m_vertexCount - 1) ) * m_colorScale;
                                m_meshBuffer[ j ].colors[ i + m_vertexCount + vertNum * 2 ] = m_meshBuffer[ j ].colors[ i + vertNum * 2 ];
                            }
                        }
                    }

                    // Only this band's flag is cleared; m_changeColor is cleared after all bands
                    // and the buffer upload.
                    m_circleData[ k ].changeColor = false;
                }
                vertNum += m_vertexCount;
            }

            for ( int i = 0; i < m_effectRenderer.Length; i++ ) {
                m_meshBuffer[ i ].UpdateColors();
            }

            m_changeColor = false;
        }

        // UVs use a ping-pong coordinate along the arc, so repeated texture passes mirror instead
        // of jumping back.
        if ( m_changeUV ) {
            int vertNum = 0;
            int index1;

            for ( int i = 0; i < m_circleCount; i++ ) {
                if ( m_circleData[ i ].changeUV ) {
                    if ( m_circleData[ i ].uvLoopDirR ) {
                        for ( int j = 0; j < m_vertexCount; j++ ) {
                            // Number of half-passes over the arc: repeat count 1 gives 2, going
                            // out and back.
                            index1 = m_circleData[ i ].uvRepeatCount + 1;

                            // Arc position from 0 to 1 scaled by the passes; with 5 vertices and 2
                            // passes it gives 0, 0.5, 1, 1.5 and 2.
                            float val = ((float)(j) / (float)(m_vertexCount - 1)) * index1;
                            // Wraps into 0..2 for non-negative values: 0, 0.5, 1, 1.5 and 2 become
                            // 0, 0.5, 1, 1.5 and 0.
                            val -= (int)(val / 2) * 2;
                            // Folds 1..2 back onto 1..0, giving 0, 0.5, 1, 0.5 and 0 in that
                            // example.
                            val = (val > 1) ? 2 - val : val;

                            for ( int k = 0; k < m_effectRenderer.Length; k++ ) {
                                // Radial-U mode: the arc runs over V inside the rect, and the
                                // inner ring sits at the rect's left edge.
                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 ].y = m_circleData[ i ].UV.calcY + m_circleData[ i ].UV.calcHeight * val;
                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 ].x = m_circleData[ i ].UV.calcX;

                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 + m_vertexCount ].y = m_meshBuffer[ k ].UVs[ j + vertNum * 2 ].y;
                                // Outer ring takes the same V at the rect's right edge, so U spans
                                // the band's width.
                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 + m_vertexCount ].x = m_circleData[ i ].UV.calcX + m_circleData[ i ].UV.calcWidth;
                            }
                        }
                    } else {
                        for ( int j = 0; j < m_vertexCount; j++ ) {
                            index1 = m_circleData[ i ].uvRepeatCount + 1;

                            float val = ((float)(j) / (float)(m_vertexCount - 1)) * index1;
                            val -= (int)(val / 2) * 2;
                            val = (val > 1) ? 2 - val : val;

                            for ( int k = 0; k < m_effectRenderer.Length; k++ ) {
                                // Arc-U mode: the arc runs over U inside the rect, and the inner
                                // ring sits at the rect's lower V edge.
                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 ].x = m_circleData[ i ].UV.calcX + m_circleData[ i ].UV.calcWidth * val;
                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 ].y = m_circleData[ i ].UV.calcY;

                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 + m_vertexCount ].x = m_meshBuffer[ k ].UVs[ j + vertNum * 2 ].x;
                                // Outer ring shares the inner U and takes the rect's upper V edge.
                                m_meshBuffer[ k ].UVs[ j + vertNum * 2 + m_vertexCount ].y = m_circleData[ i ].UV.calcY + m_circleData[ i ].UV.calcHeight;
                            }
                        }
                    }

                    m_circleData[ i ].changeUV = false;
                }
                // Advances the buffer offset for every band, including those skipped, to match the
                // layout.
                vertNum += m_vertexCount;
            }

            for ( int i = 0; i < m_effectRenderer.Length; i++ ) {
                m_meshBuffer[ i ].UpdateUVs();
            }

            // Cleared only after every buffer has been updated, so a skipped Update leaves the
            // pass pending.
            m_changeUV = false;
        }
    }
}
