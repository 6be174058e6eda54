/*
 * Tests that AssetPlatformSwapper, run when its object is activated, moves tk2d sprites from a
 * local collection to the managed TestSheet collection, and scales a sliced sprite's dimensions by
 * AssetUtil.ASSET_MULTIPLIER. The multiplier is static, so the test sets it and then restores the
 * old value.
 */
using Altetia.Asset;
using Altetia.Util;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class AssetPlatformSwapperTests
	{
		// A sprite placed in a scene with a local copy of the collection; the swapper runs on activation.
		static T Sprite<T>(tk2dSpriteCollectionData collection, Vector2 dimensions) where T : tk2dBaseSprite
		{
			GameObject go = new GameObject("TestSprite");
			// The object stays inactive while its components are added, so the swapper runs only
			// after the sprite, its collection and its size are set.
			go.SetActive(false);
			T sprite = go.AddComponent<T>();
			sprite.SetSprite(collection, "btnPlay");
			if (sprite is tk2dSlicedSprite sliced) sliced.dimensions = dimensions;
			go.AddComponent<AssetPlatformSwapper>();
			go.SetActive(true);
			return sprite;
		}

		[Fact]
		public void SpritesTakeTheManagedCollectionAtTheAssetSize()
		{
			// Loads the library from which the managed TestSheet lookup below is served.
			SceneRig.LoadLibrary();
			float multiplier = AssetUtil.ASSET_MULTIPLIER;
			// With a multiplier of 2, the 100 by 40 sliced size becomes 200 by 80.
			AssetUtil.ASSET_MULTIPLIER = 2f;
			GameObject local = new GameObject("TestSheet2X(Clone)");
			tk2dSpriteCollectionData localSheet = local.AddComponent<tk2dSpriteCollectionData>();
			tk2dSlicedSprite sliced = Sprite<tk2dSlicedSprite>(localSheet, new Vector2(100f, 40f));
			tk2dSprite plain = Sprite<tk2dSprite>(localSheet, Vector2.zero);
			tk2dSpriteCollectionData shared = AssetManager.Instance.GetManagedAssetComponent<tk2dSpriteCollectionData>("TestSheet");
			Assert.Same(shared, sliced.Collection);
			Assert.Same(shared, plain.Collection);
			Assert.Equal("btnPlay", sliced.CurrentSprite.name);
			Assert.Equal(new Vector2(200f, 80f), sliced.dimensions);
			// A second swap scales the stored original again, not the swapped size.
			sliced.GetComponent<AssetPlatformSwapper>().SwapAsset();
			Assert.Equal(new Vector2(200f, 80f), sliced.dimensions);
			AssetUtil.ASSET_MULTIPLIER = multiplier;
			SceneRig.Kill(local, sliced.gameObject, plain.gameObject);
		}
	}
}
