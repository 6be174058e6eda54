/*
 * Snaps its object to a camera anchor once, in Awake, using positions from CameraAnchorManager,
 * and always keeps the object's z.
 */
using UnityEngine;

using Altetia.Data.Enums;
using Altetia.Core;

namespace Altetia.Display
{
    public class AnchorHelper : KMonoBehaviour
    {
        [SerializeField]
        public Altetia.Data.Enums.AnchorHelperEnum Anchor;

        public AnchorHelper()
        {
        }

        public override void Awake()
        {
            base.Awake ();

            Vector3 anchorPosition;
            Vector3 newPosition = CachedTransform.position;

            // The ONLY_* values move a single axis to the matching edge-middle anchor and keep the
            // other axis: with MIDDLE_LEFT at (-5, 0), ONLY_LEFT turns an object at (2, 3, 1) into
            // (-5, 3, 1). Any other value is passed straight to GetAnchorPosition and sets both x
            // and y.
            if (Anchor == Altetia.Data.Enums.AnchorHelperEnum.ONLY_BOTTOM)
            {
                anchorPosition = CameraAnchorManager.Instance.GetAnchorPosition(Altetia.Data.Enums.AnchorHelperEnum.BOTTOM_MIDDLE);
                newPosition.y = anchorPosition.y;
            }
            else if (Anchor == Altetia.Data.Enums.AnchorHelperEnum.ONLY_LEFT)
            {
                anchorPosition = CameraAnchorManager.Instance.GetAnchorPosition(Altetia.Data.Enums.AnchorHelperEnum.MIDDLE_LEFT);
                newPosition.x = anchorPosition.x;
            }
            else if (Anchor == Altetia.Data.Enums.AnchorHelperEnum.ONLY_RIGHT)
            {
                anchorPosition = CameraAnchorManager.Instance.GetAnchorPosition(Altetia.Data.Enums.AnchorHelperEnum.MIDDLE_RIGHT);
                newPosition.x = anchorPosition.x;
            }
            else if (Anchor == Altetia.Data.Enums.AnchorHelperEnum.ONLY_TOP)
            {
                anchorPosition = CameraAnchorManager.Instance.GetAnchorPosition(Altetia.Data.Enums.AnchorHelperEnum.TOP_MIDDLE);
                newPosition.y = anchorPosition.y;
            }
            else
            {
                anchorPosition = CameraAnchorManager.Instance.GetAnchorPosition(Anchor);
                newPosition.x = anchorPosition.x;
                newPosition.y = anchorPosition.y;
            }

            // The position is set only here, so later camera or screen changes don't move the
            // object, and CameraAnchorManager.Instance must already be usable when this Awake
            // runs.
            CachedTransform.position = newPosition;
        }
    }
}
