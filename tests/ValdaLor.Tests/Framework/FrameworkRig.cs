using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Altetia.Asset;
using Altetia.Data.VO;
using Altetia.Util;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	/// <summary>Frames and asset libraries for the framework tests.</summary>
	static class FrameworkRig
	{
		static int s_Libraries;

		static FrameworkRig()
		{
			if (AssetManager.Instance.SizeFallback == null) AssetManager.Instance.SizeFallback = new[] { "SizeCommon" };
		}

		// One engine frame, then the framework's update events, which KAppScaffold forwards in the game.
		public static void Step(int frames = 1, float dt = 0.1f)
		{
			for (int i = 0; i < frames; i++)
			{
				Host.Frame(dt);
				UpdateUtil.PreUpdate();
				UpdateUtil.Update();
				UpdateUtil.LateUpdate();
			}
		}

		// Frames, each a short real wait, until a download or a request is done.
		public static void Until(Func<bool> done, float dt = 0.01f)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				Step(1, dt);
				Thread.Sleep(10);
			}
			Assert.True(done());
		}

		public static void Catalogues()
		{
			AssetManager.Instance.AddDefaultAssetLibraryVOs(AssetManager.Instance.LoadDefaultManifestsVO());
		}

		// A registered library of its own (pairs of asset key and path) that reads LibraryUI's
		// prefabs: resource paths pass over "." parts, so each key is new but names the same folder.
		public static AssetLibraryVO Library(params string[] keyAndPath)
		{
			AssetLibraryVO vo = new AssetLibraryVO { Key = "LibraryUI" + string.Concat(Enumerable.Repeat("/.", ++s_Libraries)), Sizes = new Dictionary<string, AssetPackageVO>() };
			vo.Sizes["SizeCommon"] = Package(keyAndPath);
			AssetManager.Instance.AddAssetLibraryVO(vo);
			return vo;
		}

		public static AssetPackageVO Package(params string[] keyAndPath)
		{
			AssetPackageVO p = new AssetPackageVO { IsInternal = true, SizeKey = "SizeCommon", BytesTotal = 1, Manifest = new List<AssetVO>() };
			for (int i = 0; i < keyAndPath.Length; i += 2) p.Manifest.Add(new AssetVO { Key = keyAndPath[i], Path = keyAndPath[i + 1] });
			return p;
		}
	}
}
