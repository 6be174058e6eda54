// Stand-in for the Unity engine: Renderer, Material, Texture, Texture2D (data only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool m_Enabled = true;
		private Material m_Shared, m_Instance;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Bounds localBounds;
		public Bounds bounds { get { return Bounds.Through(transform, localBounds.center, localBounds.size); } }

		public Material sharedMaterial
		{
			get { return m_Instance ?? m_Shared; }
			set { m_Shared = value; m_Instance = null; }
		}

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = m_Shared != null ? new Material(m_Shared) : new Material();
					m_Instance.name = (m_Shared != null ? m_Shared.name : "Default-Material") + " (Instance)";
				}
				return m_Instance;
			}
			set { m_Shared = value; m_Instance = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		internal Material() { }

		public Material(Material source)
		{
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			mainTexture = source.mainTexture;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture;

		public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white; }
	}

	public abstract class Texture : Object
	{
		public abstract int width { get; }
		public abstract int height { get; }
	}

	public class Texture2D : Texture
	{
		private readonly int m_Width, m_Height;
		private Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			m_Width = width; m_Height = height;
			m_Pixels = new Color[width * height];
		}

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }

		public Color GetPixel(int x, int y)
		{
			// Coordinates outside the texture are clamped to the edge here, while Unity clamps or
			// repeats them by the texture's wrap mode.
			x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				System.Array.Copy(m_Pixels, (y + j) * m_Width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != m_Pixels.Length) throw new System.ArgumentException("Texture2D.SetPixels: wrong number of pixels");
			System.Array.Copy(colors, m_Pixels, colors.Length);
		}

		/// <summary>
		/// Does nothing here; Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}
}
