using System;
using System.Collections.Generic;
using System.IO;
using Altetia.Data.VO;
using Altetia.Asset;
using Altetia.Enum;
using UnityEngine;
using ValreRio.ValdaLor.UI.Modal;
using Xunit;

namespace ValdaLor.Tests
{
	public class AssetLibraryTests
	{
		[Fact]
		public void CataloguedLibraryLoadsOnALaterFrameAndServesItsScreens()
		{
			AssetManager am = AssetManager.Instance;
			Fw1.Catalogues();
			AssetLibraryLoader loader = am.LoadLibrary("LibraryUI");
			float progress = 0f;
			bool done = false;
			loader.OnProgress += (s, e) => progress = e.Progress;
			loader.OnComplete += (s, e) => done = true;
			Assert.False(done);
			Fw1.Step();
			Assert.True(done);
			Assert.Equal(1f, progress);
			Assert.Equal("MainView", am.GetNewAsset<GameObject>("MainView").name);
			ErrorModal copy = am.GetNewAssetComponent<ErrorModal>("ErrorModal");
			ErrorModal managed = am.GetManagedAssetComponent<ErrorModal>("ErrorModal");
			Assert.Same(managed, am.GetManagedAssetComponent<ErrorModal>("ErrorModal"));
			Assert.NotSame(copy, managed);
			Assert.Same(am.ManagedAssetsHolder, managed.transform.parent);
			UnityEngine.Object.Destroy(copy.gameObject);
			loader.Unload();
			Fw1.Step();
		}

		[Fact]
		public void MergeRulesDecideWhoServesAKeyThatIsThereAlready()
		{
			AssetManager am = AssetManager.Instance;
			var first = Fw1.Library("fw1.merge", "ErrorModal");
			first.Sizes["Fw1Unused"] = Fw1.Package("fw1.unusedSize", "ErrorModal");
			AssetLibraryLoader firstLoader = am.LoadLibrary(first.Key);
			Fw1.Step();
			Func<string> served = () => am.GetNewAsset<GameObject>("fw1.merge").name;
			Assert.Equal("ErrorModal", served());
			// Sizes outside AssetManager.SizeFallback are not loaded.
			Assert.Throws<NullReferenceException>(() => am.GetNewAsset<GameObject>("fw1.unusedSize"));

			AssetLibraryLoader ignored = am.LoadLibrary(Fw1.Library("fw1.merge", "SuccessModal").Key, AssetVOMergeEnum.IGNORE);
			Fw1.Step();
			Assert.Equal("ErrorModal", served());
			// Unloading a package leaves a key that another package serves.
			ignored.Unload();
			Fw1.Step(25);
			Assert.Equal("ErrorModal", served());
			am.LoadLibrary(Fw1.Library("fw1.merge", "SuccessModal").Key, AssetVOMergeEnum.OVERWRITE);
			Fw1.Step();
			Assert.Equal("SuccessModal", served());
			firstLoader.Unload();
			Fw1.Step(25);
			Assert.Equal("SuccessModal", served());
			am.LoadLibrary(Fw1.Library("fw1.merge", "MainView").Key);
			Assert.Throws<Exception>(() => Fw1.Step());
			Assert.Equal("SuccessModal", served());
			// One unregistered key refuses the whole list.
			Assert.Throws<Exception>(() => am.LoadLibraries(new List<string> { first.Key, "fw1.unregistered" }));
		}

		[Fact]
		public void PackageUnloadsOnlyAnExpiryTimeAfterItsLastRequest()
		{
			AssetManager am = AssetManager.Instance;
			string lib = Fw1.Library("fw1.expiry", "ErrorModal").Key;
			AssetLibraryLoader a = am.LoadLibrary(lib), b = am.LoadLibrary(lib, AssetVOMergeEnum.IGNORE);
			Fw1.Step();
			ErrorModal managed = am.GetManagedAssetComponent<ErrorModal>("fw1.expiry");
			a.Unload();
			Fw1.Step(30);
			Assert.True(managed);
			b.Unload();
			Fw1.Step(10);
			// A new request during the expiry keeps the package.
			AssetLibraryLoader c = am.LoadLibrary(lib, AssetVOMergeEnum.IGNORE);
			Fw1.Step(30);
			Assert.True(managed);
			c.Unload();
			Fw1.Step((int)(AssetPackage.EXPIRY_TIME * 10f) - 3);
			Assert.True(managed);
			Fw1.Step(5);
			Assert.False(managed);
			Assert.Throws<NullReferenceException>(() => am.GetNewAsset<GameObject>("fw1.expiry"));
		}

		[Fact]
		public void DownloadedPackageLoadsAgainAfterAnErrorOrAnUnloadDuringTheDownload()
		{
			AssetManager am = AssetManager.Instance;
			AssetLibraryVO vo = Fw1.Library("fw1.download", "ErrorModal");
			vo.Sizes["SizeCommon"].IsInternal = false;
			AssetLibraryLoader failed = am.LoadLibrary(vo.Key);
			AssetPackage package = failed.AssetLibraries[0].AssetPackages[0];
			// No host is set, so the download fails.
			Fw1.Until(() => package.State != LoadableStateEnum.LOADING, 0.001f);
			Assert.Equal(LoadableStateEnum.UNLOADED, package.State);
			failed.Unload();
			string bundle = Path.Combine(PlayerRun.NewDataFolder(), "bundle");
			File.WriteAllText(bundle, "b");
			Fw2.Set(package, "m_URL", new Uri(bundle).AbsoluteUri);
			am.LoadLibrary(vo.Key).Unload();
			Fw1.Until(() => package.BytesLoaded == package.BytesTotal, 0.001f);
			// Asked again before it expires, it is loaded.
			bool done = false;
			am.LoadLibrary(vo.Key).OnComplete += (s, e) => done = true;
			Fw1.Step(1, 0.001f);
			Assert.True(done);
		}
	}
}
