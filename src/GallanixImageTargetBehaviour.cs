/*
 * Extends the image target behaviour with one Inspector flag, exposed read-only, that marks
 * whether the target's content is locked.
 */
using UnityEngine;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.VO;
using Altetia.Util;
using Altetia.Asset;

public class GallanixImageTargetBehaviour : ImageTargetBehaviour
{
	#region Inspector fields
	[SerializeField]
	bool isLockedContent;
	#endregion
	#region Public properties
	public bool IsLockedContent
	{
		get
		{
			return isLockedContent;
		}
	}
	#endregion
}
