using System.Collections.Generic;
using Altetia.Data.VO;

namespace Altetia.Asset
{
	/// <summary>
	/// One package for each size of AssetManager.SizeFallback that the library's VO has, in
	/// fallback order.
	/// </summary>
	public class AssetLibrary
	{
		private List<AssetPackage> m_AssetPackages = new List<AssetPackage>();

		public List<AssetPackage> AssetPackages { get { return m_AssetPackages; } }

		public AssetLibrary(AssetLibraryVO _vo)
		{
			foreach (string size in AssetManager.Instance.SizeFallback)
			{
				if (_vo.Sizes.ContainsKey(size))
				{
					m_AssetPackages.Add(new AssetPackage(_vo.Sizes[size], _vo));
				}
			}
		}
	}
}
