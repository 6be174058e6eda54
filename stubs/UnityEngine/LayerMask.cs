// Stand-in for the Unity engine: LayerMask and the layer names (user layers from 8 up in first-use order).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] s_Names = new string[32];
		private static int s_NextUserLayer = 8;

		static LayerMask()
		{
			s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI";
		}

		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { LayerMask m = new LayerMask(); m.m_Mask = mask; return m; }

		/// <summary>
		/// An unknown name takes the next free layer from 8 on; Unity gives -1 for it.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			lock (s_Names)
			{
				int i = System.Array.IndexOf(s_Names, layerName);
				if (i >= 0) return i;
				if (s_NextUserLayer > 31) return -1;
				s_Names[s_NextUserLayer] = layerName;
				return s_NextUserLayer++;
			}
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : ""; }
	}
}
