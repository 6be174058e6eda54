/*
 * Checks FormatUtil, ColorUtil, FileUtil, XMLUtil, GameObjectUtil, RaycastHitComparer and
 * AssetUtil against worked values. The file checks run in a new temporary folder and delete
 * everything they create. The bounds checks use a root at x 10 with children two units wide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Altetia.Util;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class UtilityFunctionTests
	{
		[Fact]
		public void NumbersTimesAndColours()
		{
			Assert.Equal("1,234,567", FormatUtil.FormatIntWithCommas(1234567));
			Assert.Equal("-1,234", FormatUtil.FormatIntWithCommas(-1234));
			// The sign stays outside the grouping, and three digits get no comma.
			Assert.Equal("-123", FormatUtil.FormatIntWithCommas(-123));
			Assert.Equal("100,000", FormatUtil.FormatIntWithCommas(100000));
			// 97259 seconds are 27 × 3600 = 97200 plus 59, so the hours run past 24 without
			// wrapping.
			Assert.Equal("27:00:59", FormatUtil.FormatTimeHHMMSSFromSeconds(97259f));
			// 0.5 becomes 7F (127), 1 becomes FF and 0 becomes 00; the alpha of 0.2 is not
			// written.
			Assert.Equal("0x7FFF00", ColorUtil.ColorToHex(new Color(0.5f, 1f, 0f, 0.2f)));
			Color back = ColorUtil.HexToColor("0x7FFF00");
			// Reading back gives 127/255, not 0.5.
			Assert.Equal(127f / 255f, back.r, 4);
			Assert.Equal(1f, back.g, 4);
			Assert.Equal(0f, back.b, 4);
		}

		[Fact]
		public void FilesAndXml()
		{
			string dir = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N"));
			string file = FileUtil.CreateFileIfNotExist(Path.Combine(dir, "sub", "lang.xml"));
			// The returned path uses forward slashes on every platform.
			Assert.DoesNotContain('\\', file);
			Assert.Equal(dir.Replace('\\', '/') + "/sub/lang", FileUtil.StripFileExtension(file));
			// Returns false when the folder already exists (CreateFileIfNotExist made it) and true
			// when it creates one.
			Assert.False(FileUtil.CreateDirectoryIfNotExist(dir));
			Assert.True(FileUtil.CreateDirectoryIfNotExist(Path.Combine(dir, "empty")));
			// An empty file loads as a document with no child nodes.
			Assert.Empty(XMLUtil.LoadXMLFile(file).ChildNodes);
			File.WriteAllText(file, "<Lang><Text Key=\"HI\" FontScale=\"2\">Hello</Text><Text>7</Text></Lang>");
			var doc = XMLUtil.LoadXMLFile(file);
			Assert.Equal("HI", XMLUtil.GetAttributeOrDefault<string>(doc.DocumentElement.FirstChild, "Key", null));
			// The default's type chooses the parse: "2" becomes the int 2. The second Text has no
			// FontScale, so the default 1f comes back.
			Assert.Equal(2, XMLUtil.GetAttributeOrDefault(doc.DocumentElement.FirstChild, "FontScale", 1));
			Assert.Equal(1f, XMLUtil.GetAttributeOrDefault(doc.DocumentElement.LastChild, "FontScale", 1f));
			Assert.Equal(7, XMLUtil.GetInnerTextOrDefault(doc.DocumentElement.LastChild, 0));
			// A missing resource gives an empty document rather than an exception.
			Assert.Empty(XMLUtil.LoadXMLResource("test/none").ChildNodes);
			// sub still holds lang.xml, so it is kept.
			FileUtil.DeleteDirectoryIfEmpty(Path.Combine(dir, "sub"));
			Assert.True(File.Exists(file));
			FileUtil.DeleteFileIfExists(file);
			FileUtil.DeleteDirectoryIfEmpty(Path.Combine(dir, "sub"));
			FileUtil.DeleteDirectoryIfEmpty(Path.Combine(dir, "empty"));
			// Once the file is deleted, both subfolders are removed and the temporary folder is
			// empty.
			Assert.Empty(Directory.GetFileSystemEntries(dir));
			Directory.Delete(dir);
		}

		[Fact]
		public void BoundsOfChildrenAndHitOrder()
		{
			GameObject root = new GameObject("TestBounds");
			root.transform.position = new Vector3(10f, 0f, 0f);
			// With no renderers under the root, it returns false.
			Assert.False(GameObjectUtil.GetRendererBoundsOfChildren(root, out Bounds none));
			GameObject left = SceneRig.Child(root, "left", -5f), right = SceneRig.Child(root, "right", 5f), off = SceneRig.Child(root, "off", 50f);
			foreach (GameObject go in new[] { left, right, off })
			{
				go.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, Vector3.one * 2f);
				go.AddComponent<BoxCollider>().size = Vector3.one * 2f;
			}
			off.SetActive(false);
			Assert.True(GameObjectUtil.GetRendererBoundsOfChildren(root, out Bounds shown));
			// left spans world x 4 to 6 and right spans 14 to 16. The inactive off is left out, so
			// x runs from 4 to 16: centre 10, size 12.
			SceneRig.Near(new Vector3(10f, 0f, 0f), shown.center);
			SceneRig.Near(new Vector3(12f, 2f, 2f), shown.size);
			Assert.True(GameObjectUtil.GetColliderBoundsOfChildren(root, out Bounds all, true));
			// Passing true includes off's inactive collider at world 60 ± 1, which makes max x 61;
			// min x 4 comes from left.
			SceneRig.Near(new Vector3(61f, 1f, 1f), all.max);
			SceneRig.Near(new Vector3(4f, -1f, -1f), all.min);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (float x in new[] { 9f, -3f, 1f, 4f }) hits.Add(new RaycastHit { point = new Vector3(x, 0f, 0f) });
			RaycastHitComparer nearestFirst = new RaycastHitComparer(new Vector3(2f, 0f, 0f));
			// Distances from x 2 are 1 for 1, 2 for 4, 5 for −3 and 7 for 9.
			hits.Sort(nearestFirst);
			Assert.Equal(new[] { 1f, 4f, -3f, 9f }, hits.ConvertAll(h => h.point.x));
			// Points 1 and 3 are both one unit from 2, so the comparer treats them as equal.
			Assert.Equal(0, nearestFirst.Compare(hits[0], new RaycastHit { point = new Vector3(3f, 0f, 0f) }));
			Assert.Equal("Btn", AssetUtil.StripAssetName("Btn2X(Clone)"));
			// Both size markers, 4X and 1X, are removed, as are 2X and "(Clone)" in the line
			// above.
			Assert.Equal("BgSky", AssetUtil.StripAssetName("Bg4XSky1X"));
			SceneRig.Kill(root);
		}
	}
}
