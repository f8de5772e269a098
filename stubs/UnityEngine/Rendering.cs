// Unity engine stand-in: renderers, materials, shaders, textures and meshes. They hold their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		// Every name is found: there are no shader files, only their names.
		public static Shader Find(string name)
		{
			// Unity returns null for a name with no shader. Here each new name makes a Shader,
			// which is kept so that later calls with that name give the same object.
			Shader shader;
			if (!s_shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			foreach (KeyValuePair<string, object> kv in source.m_props)
			{
				m_props[kv.Key] = kv.Value;
			}
		}

		public Material(string contents)
		{
			// Unity's constructor takes shader source text. This stub treats the whole string as a
			// shader name and looks it up with Shader.Find.
			shader = Shader.Find(contents);
		}

		internal override void AfterClone(Dictionary<Object, Object> map)
		{
			m_props = new Dictionary<string, object>(m_props);
		}

		T Get<T>(string key, T def)
		{
			object v;
			return m_props.TryGetValue(key, out v) ? (T)v : def;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>
		/// Unity asks the shader which properties it has. Here only properties set before, plus
		/// _Color and _MainTex, count as present.
		/// </summary>
		public bool HasProperty(string propertyName) { return m_props.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex"; }
		public void SetColor(string propertyName, Color value) { m_props[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { m_props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetTexture(string propertyName, Texture value) { m_props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 value) { m_props[propertyName + "#offset"] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "#offset", Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 value) { m_props[propertyName + "#scale"] = value; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "#scale", Vector2.one); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public TextureFormat format { get; private set; }

		internal override void AfterClone(Dictionary<Object, Object> map)
		{
			m_pixels = (Color[])m_pixels.Clone();
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			m_pixels = new Color[Math.Max(0, width * height)];
		}

		public Color GetPixel(int x, int y)
		{
			// Clamped to the edge, as a clamped texture reads.
			if (m_pixels.Length == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			// wrapMode is never read. Unity repeats out-of-range coordinates when wrapMode is
			// Repeat, but this stub always clamps them.
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return m_pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				m_pixels[y * width + x] = color;
			}
		}

		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		/// <summary>
		/// Unity uploads the pixels to the GPU here. In this stub the Apply overloads do nothing,
		/// because the pixel array is already the only copy.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// Copies from RenderTexture.active, which holds no pixels here: the rect is left as read (transparent).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 0f));
				}
			}
		}
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

		// Places the textures in rows (shelf packing) within maximumAtlasSize; the rects are in 0..1 UV units,
		// y counted from the bottom as Unity gives them.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			Rect[] rects = new Rect[textures.Length];
			int x = 0, y = 0, rowHeight = 0, usedW = 1, usedH = 1;
			int[] px = new int[textures.Length], py = new int[textures.Length];
			for (int i = 0; i < textures.Length; i++)
			{
				int w = textures[i] != null ? textures[i].width : 0;
				int h = textures[i] != null ? textures[i].height : 0;
				if (x > 0 && x + w > maximumAtlasSize)
				{
					x = 0;
					y += rowHeight + padding;
					rowHeight = 0;
				}
				px[i] = x;
				py[i] = y;
				x += w + padding;
				rowHeight = Math.Max(rowHeight, h);
				usedW = Math.Max(usedW, px[i] + w);
				usedH = Math.Max(usedH, py[i] + h);
			}
			width = Math.Min(maximumAtlasSize, Mathf.NextPowerOfTwo(usedW));
			height = Math.Min(maximumAtlasSize, Mathf.NextPowerOfTwo(usedH));
			// Unity copies each texture's pixels into the atlas. Here only the size and the rects
			// are computed, and the new atlas is left fully transparent.
			m_pixels = new Color[width * height];
			for (int i = 0; i < textures.Length; i++)
			{
				int w = textures[i] != null ? textures[i].width : 0;
				int h = textures[i] != null ? textures[i].height : 0;
				rects[i] = new Rect((float)px[i] / width, (float)py[i] / height, (float)w / width, (float)h / height);
			}
			return rects;
		}

		// Reads the size from a PNG header; the pixels themselves are not decoded.
		public bool LoadImage(byte[] data)
		{
			// Only data whose header reads PNG is accepted. Unity's LoadImage also reads JPG data,
			// which makes this stub return false with the size unchanged.
			if (data == null || data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
			{
				return false;
			}
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			m_pixels = new Color[width * height];
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			// Unity may hand back a pooled texture that was released earlier. This stub makes a
			// new RenderTexture on every call.
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Unity copies the source into dest through a shader. Here nothing is drawn, so dest holds
		/// no pixels afterwards.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];

		public Vector3[] vertices { get { return m_vertices; } set { m_vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public int vertexCount { get { return m_vertices.Length; } }

		public void Clear()
		{
			m_vertices = new Vector3[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			normals = new Vector3[0];
			colors = new Color[0];
			colors32 = new Color32[0];
			triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			for (int i = 1; i < m_vertices.Length; i++)
			{
				b.Encapsulate(m_vertices[i]);
			}
			bounds = b;
		}

		/// <summary>
		/// Unity computes normals from the triangles. These three calls do nothing here, so normals
		/// keep whatever was assigned.
		/// </summary>
		public void RecalculateNormals() { }
		public void MarkDynamic() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Unity's mesh getter clones the shared mesh the first time it is read. This stub returns
		/// sharedMesh itself and makes a new Mesh only when sharedMesh is null.
		/// </summary>
		public Mesh mesh { get { if (sharedMesh == null) { sharedMesh = new Mesh(); } return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];

		public bool enabled = true;
		public bool castShadows;
		public bool receiveShadows;
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName = "Default";

		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { if (m_materials.Length == 0) { m_materials = new Material[1]; } m_materials[0] = value; } }
		/// <summary>
		/// Unity's material and materials getters give the renderer its own copies of the shared
		/// materials. Here they return the shared ones, so edits reach every renderer that uses
		/// them.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

		/// <summary>
		/// Unity reports whether any camera sees the renderer. This stub only checks the enabled
		/// flag and whether the object is active.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		/// <summary>
		/// Unity gives the world-space box around the mesh. This stub always gives a box of zero
		/// size at the transform's position.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
		public Mesh sharedMesh;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
	}

	public enum LightType { Spot, Directional, Point }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
	}

	public class Font : Object
	{
		public Material material;
	}

	public struct Bounds
	{
		public Vector3 center;
		Vector3 m_extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			m_extents = size * 0.5f;
		}

		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 min { get { return center - m_extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + m_extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_extents = (max - min) * 0.5f;
			center = min + m_extents;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		public void Expand(float amount)
		{
			m_extents += new Vector3(amount, amount, amount) * 0.5f;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 a0 = min, a1 = max, b0 = bounds.min, b1 = bounds.max;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}

		// Slab test; distance along the ray to the first face hit.
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
				tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
			}
			if (tmax < 0f || tmin > tmax)
			{
				distance = 0f;
				return false;
			}
			distance = tmin < 0f ? 0f : tmin;
			return true;
		}

		public bool IntersectRay(Ray ray)
		{
			float d;
			return IntersectRay(ray, out d);
		}

		public override string ToString()
		{
			return "Center: " + center + ", Extents: " + m_extents;
		}
	}
}
