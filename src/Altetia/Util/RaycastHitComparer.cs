/*
 * Comparer that orders raycast hits by distance from ReferencePoint, nearest first when used to
 * sort.
 */
using System.Collections.Generic;
using UnityEngine;
using Altetia.Util;

namespace Altetia.Util
{
	public class RaycastHitComparer : IComparer<RaycastHit>
	{
	    public RaycastHitComparer(Vector3 _referencePoint)
		{
			this.ReferencePoint = _referencePoint;
		}

		public Vector3 ReferencePoint { get; set; }

		public int Compare(RaycastHit _a, RaycastHit _b)
		{
			// Squared lengths give the same order as distances without a square root; equal
			// distances compare as 0.
			Vector3 aVector = _a.point - this.ReferencePoint;
			Vector3 bVector = _b.point - this.ReferencePoint;

			if(aVector.sqrMagnitude > bVector.sqrMagnitude)
			{
				return 1;
			}
			else if(aVector.sqrMagnitude < bVector.sqrMagnitude)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
	}
}
