/*
 * Swaps a tk2d sprite's collection or a renderer's main texture for the managed asset that
 * AssetManager returns under the same stripped name. Awake sets this up, and Type chooses which
 * path both steps take. AcquireAssetKey must run before SwapAsset, because SwapAsset reads the
 * sprite, material, key and saved dimensions that it stores.
 */
using System;
using UnityEngine;

using Altetia.Asset;
using Altetia.Core;
using Altetia.Data.VO;
using Altetia.Data.Constants;
using Altetia.Util;

namespace Altetia.Asset
{
	public class AssetPlatformSwapper : KMonoBehaviour
	{
		// Inherited Enums
		public enum AssetType {TK2D_SPRITE = 0, TEXTURE = 1};
			
		// Serialized Variables
		[SerializeField]
		public AssetType Type;
		
		// Protected Variables
		protected string m_AssetKey;
		protected AssetManager m_AssetManager;
		protected tk2dBaseSprite m_TK2DSprite;
		protected Material m_Material;
		
		// Private Variables
		private Vector2 m_OriginalDimensions;
		
		public AssetPlatformSwapper()
		{
		}

		// Call to Grab Asset Manager right away
		public override void Awake ()
		{
			base.Awake ();
			this.m_AssetManager = AssetManager.Instance;
			
			this.AcquireAssetKey(); // Acquieres the srpite name
			this.SwapAsset(); // Swaps prefab to relevant asset
		}
		
		protected virtual void AcquireAssetKey()
		{
			if (this.Type == AssetType.TK2D_SPRITE)
			{
				this.m_TK2DSprite = this.CachedGameObject.GetComponent<tk2dBaseSprite>();
				this.m_AssetKey = this.m_TK2DSprite.Collection.name;
				
				// Get Base Dimensions if sliced and tiled
				if (this.m_TK2DSprite is tk2dSlicedSprite)
				{
					// Sliced and tiled sizes are saved before any swap, so SwapAsset always scales
					// from the original size. For example, 100x40 with a multiplier of 2 becomes
					// 200x80, and a second SwapAsset still gives 200x80, not 400x160.
					this.m_OriginalDimensions = ((tk2dSlicedSprite)this.m_TK2DSprite).dimensions;
				}
				else if (this.m_TK2DSprite is tk2dTiledSprite)
				{
					this.m_OriginalDimensions = ((tk2dTiledSprite)this.m_TK2DSprite).dimensions;
				}
				
			}
			else if (this.Type == AssetType.TEXTURE)
			{
				// Renderer.material gives this renderer its own material instance, so the later
				// mainTexture assignment changes only this object.
				this.m_Material = this.CachedGameObject.GetComponent<Renderer>().material;
				this.m_AssetKey = this.m_Material.mainTexture.name;
			}
			
			// Both paths share this step, so the lookup key is the stripped collection or texture
			// name.
			this.m_AssetKey = AssetUtil.StripAssetName(this.m_AssetKey);
		}

		// Based on platform, Go swap!
		public void SwapAsset()
		{
			if (this.Type == AssetType.TK2D_SPRITE)
			{
				// The sprite in the fetched collection is chosen by the current sprite's name.
				tk2dSpriteCollectionData tk2dSpriteCollection = this.m_AssetManager.GetManagedAssetComponent<tk2dSpriteCollectionData>(this.m_AssetKey);
				
				// Assign sprite from collection
				this.m_TK2DSprite.SetSprite(tk2dSpriteCollection, this.m_TK2DSprite.CurrentSprite.name);

				// Set Base Dimensions; Account for Asset Multiplier
				if (this.m_TK2DSprite is tk2dSlicedSprite)
				{
					((tk2dSlicedSprite)this.m_TK2DSprite).dimensions = this.m_OriginalDimensions*AssetUtil.ASSET_MULTIPLIER;
				}
				else if (this.m_TK2DSprite is tk2dTiledSprite)
				{
					((tk2dTiledSprite)this.m_TK2DSprite).dimensions = this.m_OriginalDimensions*AssetUtil.ASSET_MULTIPLIER;
				}
			}
			else if (this.Type == AssetType.TEXTURE)
			{
				this.m_Material.mainTexture = this.m_AssetManager.GetManagedAsset<Texture>(this.m_AssetKey);
			}
		}
		
		
		#region Disposal Methods
		protected override void DisposeManaged ()
		{
			this.m_AssetManager = null;
			this.m_Material = null;
			this.m_TK2DSprite = null;
			
			base.DisposeManaged ();
		}
		
		protected override void DisposeUnmanaged ()
		{
			base.DisposeUnmanaged ();
		}

		#endregion
	}
}
