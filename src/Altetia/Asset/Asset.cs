using Altetia.Core;
using Altetia.Data.VO;

namespace Altetia.Asset
{
	/// <summary>
	/// One entry of the AssetManager lookup: an asset's VO and the package that serves it.
	/// </summary>
	public class Asset : KAbstractDisposable
	{
		public AssetVO DataVO;
		public AssetPackage Package;

		protected override void DisposeManaged()
		{
			DataVO = null;
			Package = null;

			base.DisposeManaged();
		}
	}
}
