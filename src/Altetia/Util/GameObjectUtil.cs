/*
 * Merges the world bounds of every renderer or collider on target and its children into one box.
 */
using UnityEngine;
using Altetia.Util;

namespace Altetia.Util
{
	public static class GameObjectUtil
	{
		public static bool GetRendererBoundsOfChildren(GameObject target, out Bounds bounds, bool includeInactive = false)
		{
			Renderer[] renderers = target.GetComponentsInChildren<Renderer>(includeInactive);
			if(renderers == null || renderers.Length == 0)
			{
				// With nothing found, bounds are left zero-sized at the origin and false is
				// returned.
				bounds = new Bounds();
				return false;
			}

			// Starts from the first bounds rather than an empty box, so the origin isn't pulled
			// into the union.
			bounds = renderers[0].bounds;
			for(int i = 1; i < renderers.Length; i++)
			{
				bounds.Encapsulate(renderers[i].bounds);
			}

			return true;
		}

		public static bool GetColliderBoundsOfChildren(GameObject target, out Bounds bounds, bool includeInactive = false)
		{
			Collider[] colliders = target.GetComponentsInChildren<Collider>(includeInactive);
			if(colliders == null || colliders.Length == 0)
			{
				bounds = new Bounds();
				return false;
			}

			bounds = colliders[0].bounds;
			for(int i = 1; i < colliders.Length; i++)
			{
				bounds.Encapsulate(colliders[i].bounds);
			}

			return true;
		}
	}
}
