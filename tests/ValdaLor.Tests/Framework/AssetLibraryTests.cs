/*
 * Tests library loading through the AssetManager singleton. A catalogued library completes after a
 * frame step, merge modes decide which package serves a key that is already present, a package is
 * unloaded only an expiry time after its last unload request, and a downloaded package can load
 * again after a failed download or an unload during the download. Each test builds libraries with
 * FrameworkRig and advances frames with Step or Until, because the tests expect completion and
 * unloading to appear only once frames are stepped. The singleton keeps its state from one test to
 * the next, so each test uses its own library key.
 */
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
			FrameworkRig.Catalogues();
			AssetLibraryLoader loader = am.LoadLibrary("LibraryUI");
			float progress = 0f;
			bool done = false;
			// The handlers are attached after LoadLibrary returns, and the False assert below
			// shows that completion has not fired yet, so no event is missed.
			loader.OnProgress += (s, e) => progress = e.Progress;
			loader.OnComplete += (s, e) => done = true;
			Assert.False(done);
			FrameworkRig.Step();
			Assert.True(done);
			Assert.Equal(1f, progress);
			Assert.Equal("MainView", am.GetNewAsset<GameObject>("MainView").name);
			// GetNewAsset gives a fresh copy on each call, but the managed asset is one shared
			// instance: two managed requests give the same object, and it is not the copy.
			ErrorModal copy = am.GetNewAssetComponent<ErrorModal>("ErrorModal");
			ErrorModal managed = am.GetManagedAssetComponent<ErrorModal>("ErrorModal");
			Assert.Same(managed, am.GetManagedAssetComponent<ErrorModal>("ErrorModal"));
			Assert.NotSame(copy, managed);
			// Managed instances are parented under the manager's holder.
			Assert.Same(am.ManagedAssetsHolder, managed.transform.parent);
			// The test destroys its own copy, then unloads the library and steps a frame so the
			// unload is processed.
			UnityEngine.Object.Destroy(copy.gameObject);
			loader.Unload();
			FrameworkRig.Step();
		}

		[Fact]
		public void MergeRulesDecideWhoServesAKeyThatIsThereAlready()
		{
			AssetManager am = AssetManager.Instance;
			var first = FrameworkRig.Library("test.merge", "ErrorModal");
			first.Sizes["TestUnused"] = FrameworkRig.Package("test.unusedSize", "ErrorModal");
			AssetLibraryLoader firstLoader = am.LoadLibrary(first.Key);
			FrameworkRig.Step();
			// This reads the name of a fresh copy for the key, which shows which package's object
			// serves it at that moment.
			Func<string> served = () => am.GetNewAsset<GameObject>("test.merge").name;
			Assert.Equal("ErrorModal", served());
			// Sizes outside AssetManager.SizeFallback are not loaded.
			Assert.Throws<NullReferenceException>(() => am.GetNewAsset<GameObject>("test.unusedSize"));

			// IGNORE keeps the package that already serves test.merge, so SuccessModal does not
			// take over.
			AssetLibraryLoader ignored = am.LoadLibrary(FrameworkRig.Library("test.merge", "SuccessModal").Key, AssetVOMergeEnum.IGNORE);
			FrameworkRig.Step();
			Assert.Equal("ErrorModal", served());
			// Unloading a package leaves a key that another package serves.
			ignored.Unload();
			FrameworkRig.Step(25);
			Assert.Equal("ErrorModal", served());
			// OVERWRITE replaces the serving package, so SuccessModal serves from now on.
			am.LoadLibrary(FrameworkRig.Library("test.merge", "SuccessModal").Key, AssetVOMergeEnum.OVERWRITE);
			FrameworkRig.Step();
			Assert.Equal("SuccessModal", served());
			// Unloading the first library, whose ErrorModal was replaced, leaves the key with
			// SuccessModal.
			firstLoader.Unload();
			FrameworkRig.Step(25);
			Assert.Equal("SuccessModal", served());
			// With no merge mode given, a third package for a key that is already served makes the
			// next Step throw, and SuccessModal keeps serving.
			am.LoadLibrary(FrameworkRig.Library("test.merge", "MainView").Key);
			Assert.Throws<Exception>(() => FrameworkRig.Step());
			Assert.Equal("SuccessModal", served());
			// One unregistered key refuses the whole list.
			Assert.Throws<Exception>(() => am.LoadLibraries(new List<string> { first.Key, "test.unregistered" }));
		}

		[Fact]
		public void PackageUnloadsOnlyAnExpiryTimeAfterItsLastRequest()
		{
			AssetManager am = AssetManager.Instance;
			string lib = FrameworkRig.Library("test.expiry", "ErrorModal").Key;
			// The same library is requested twice. The second request uses IGNORE, because without
			// a merge mode a key that is already present makes the load throw, as the merge test
			// shows.
			AssetLibraryLoader a = am.LoadLibrary(lib), b = am.LoadLibrary(lib, AssetVOMergeEnum.IGNORE);
			FrameworkRig.Step();
			ErrorModal managed = am.GetManagedAssetComponent<ErrorModal>("test.expiry");
			// b still holds a request, so 30 steps after a's unload the managed object has not
			// been destroyed; Assert.True on a Unity object tests exactly that.
			a.Unload();
			FrameworkRig.Step(30);
			Assert.True(managed);
			b.Unload();
			FrameworkRig.Step(10);
			// A new request during the expiry keeps the package.
			AssetLibraryLoader c = am.LoadLibrary(lib, AssetVOMergeEnum.IGNORE);
			FrameworkRig.Step(30);
			Assert.True(managed);
			c.Unload();
			// The expiry lasts EXPIRY_TIME * 10 steps from c's unload. Take N as that count: after
			// N - 3 steps the package is still loaded, and the next 5 steps (N + 2 in all) pass
			// the expiry and destroy it.
			FrameworkRig.Step((int)(AssetPackage.EXPIRY_TIME * 10f) - 3);
			Assert.True(managed);
			FrameworkRig.Step(5);
			Assert.False(managed);
			// Once the package is unloaded, GetNewAsset itself throws for the key.
			Assert.Throws<NullReferenceException>(() => am.GetNewAsset<GameObject>("test.expiry"));
		}

		[Fact]
		public void DownloadedPackageLoadsAgainAfterAnErrorOrAnUnloadDuringTheDownload()
		{
			AssetManager am = AssetManager.Instance;
			AssetLibraryVO vo = FrameworkRig.Library("test.download", "ErrorModal");
			// Marking the common size as not internal makes its package load by download.
			vo.Sizes["SizeCommon"].IsInternal = false;
			AssetLibraryLoader failed = am.LoadLibrary(vo.Key);
			// This is the only package of the first library; its state and byte counts are polled
			// below.
			AssetPackage package = failed.AssetLibraries[0].AssetPackages[0];
			// No host is set, so the download fails.
			FrameworkRig.Until(() => package.State != LoadableStateEnum.LOADING, 0.001f);
			Assert.Equal(LoadableStateEnum.UNLOADED, package.State);
			failed.Unload();
			// The package's private m_URL is pointed at a one-byte local file given as a file URI,
			// so the next download can succeed.
			string bundle = Path.Combine(PlayerRun.NewDataFolder(), "bundle");
			File.WriteAllText(bundle, "b");
			GameRig.Set(package, "m_URL", new Uri(bundle).AbsoluteUri);
			// The library is requested and unloaded at once, so the download runs while no loader
			// wants the package.
			am.LoadLibrary(vo.Key).Unload();
			// Waits until every byte has arrived, that is, until the download has finished after
			// the unload.
			FrameworkRig.Until(() => package.BytesLoaded == package.BytesTotal, 0.001f);
			// Asked again before it expires, it is loaded.
			bool done = false;
			am.LoadLibrary(vo.Key).OnComplete += (s, e) => done = true;
			// A single step of 0.001 is enough for the new request to complete.
			FrameworkRig.Step(1, 0.001f);
			Assert.True(done);
		}
	}
}
