/*
 * Keeps one root object that survives scene loads, with nine child objects under it, and maps each
 * AnchorHelperEnum value to the tk2dCameraAnchor on one of those children. Each anchor is pinned
 * to a corner, an edge midpoint or the centre of a given camera. CreateAnchors must run before
 * GetAnchorPosition returns anything but zero. Calling CreateAnchors again destroys the old
 * children and rebuilds them for the new camera. Instance creates the manager lazily, and
 * disposing it destroys the root and clears the static, so the next access starts over.
 */
using UnityEngine;
using System.Collections.Generic;
using Altetia.Data.Constants;
using Altetia.Data.Enums;
using Altetia.Core;
using Altetia.Util;

namespace Altetia.Display
{
    /// <summary>
    /// This will dynamically create an object with 9 anchors. This is very similar
    /// to the camera anchors in TK2d, but those require you to set up an anchor in 
    /// your scene that matched the TK2dCameraAnchor criteria. This way we just build
    /// the anchors when we know we need them.
    /// </summary>
    public class CameraAnchorManager : KAbstractDisposable
    {
        /*
        * Private static.
        */
        private static CameraAnchorManager sz_instance;
        
        /*
        * Private.
        */
        private Camera m_AnchorCamera;
        /// <summary>
        /// Root parent of all anchor objects; its name only labels it in the hierarchy.
        /// </summary>
        private GameObject m_GameObject;
        /// <summary>
        /// One entry per AnchorHelperEnum value after CreateAnchors, and empty before it or after
        /// CleanAnchors.
        /// </summary>
        private Dictionary<AnchorHelperEnum, tk2dCameraAnchor> m_Anchors;
        
        /*
        * Constructor
        */
        public CameraAnchorManager()
        {
            m_Anchors = new Dictionary<AnchorHelperEnum, tk2dCameraAnchor>();

            m_GameObject = new GameObject();
            m_GameObject.name = "[Camera Anchor Manager]";

            // Keeps the root, and so every anchor parented to it, alive across scene loads until
            // DisposeManaged destroys it.
            GameObject.DontDestroyOnLoad(m_GameObject);
        }

        /*
        * Static.
        */
        public static CameraAnchorManager Instance
        {
            // Built on first read, and again after DisposeManaged sets the static back to null.
            get
            {
                if(sz_instance == null)
                {
                    sz_instance = new CameraAnchorManager();
                }
                
                return sz_instance;
            }
        }
        
        /*
        * Public.
        */    
        public void CreateAnchors(Camera _anchorCamera)
        {
            // Stored before the anchors are built because each CreateAnchor call reads it.
            // CleanAnchors runs first because Dictionary.Add throws on a key that is already
            // present, so a second call would fail without it.
            m_AnchorCamera = _anchorCamera;

            // clean house
            CleanAnchors();

            // let rip
            CreateAnchor("Anchor TL", AnchorHelperEnum.TOP_LEFT, tk2dBaseSprite.Anchor.UpperLeft);
            CreateAnchor("Anchor TM", AnchorHelperEnum.TOP_MIDDLE, tk2dBaseSprite.Anchor.UpperCenter);
            CreateAnchor("Anchor TR", AnchorHelperEnum.TOP_RIGHT, tk2dBaseSprite.Anchor.UpperRight);
            CreateAnchor("Anchor ML", AnchorHelperEnum.MIDDLE_LEFT, tk2dBaseSprite.Anchor.MiddleLeft);
            CreateAnchor("Anchor MM", AnchorHelperEnum.MIDDLE_MIDDLE, tk2dBaseSprite.Anchor.MiddleCenter);
            CreateAnchor("Anchor MR", AnchorHelperEnum.MIDDLE_RIGHT, tk2dBaseSprite.Anchor.MiddleRight);
            CreateAnchor("Anchor BL", AnchorHelperEnum.BOTTOM_LEFT, tk2dBaseSprite.Anchor.LowerLeft);
            CreateAnchor("Anchor BM", AnchorHelperEnum.BOTTOM_MIDDLE, tk2dBaseSprite.Anchor.LowerCenter);
            CreateAnchor("Anchor BR", AnchorHelperEnum.BOTTOM_RIGHT, tk2dBaseSprite.Anchor.LowerRight);
        }
        
        public Vector3 GetAnchorPosition(AnchorHelperEnum _anchor)
        {
            // Before CreateAnchors, or after disposal, the lookup misses, the miss is logged and
            // the world origin comes back instead of an exception.
            if(!m_Anchors.ContainsKey(_anchor))
            {
                Log.ETrace("Tried to get Anchor with " + _anchor + " but none exists. Did you call CameraAnchorManager.Instance.CreateAnchors?", KLoggingGroups.GROUP_DISPLAY);
                return Vector3.zero;
            }

            // World position of the child's transform, which its tk2dCameraAnchor places against
            // the camera.
            return m_Anchors[_anchor].transform.position;
        }
        
        /*
        * Private.
        */
        private void CreateAnchor(string _name, AnchorHelperEnum _anchor, tk2dBaseSprite.Anchor _tk2dAnchor)
        {
            GameObject gameObject = new GameObject();
            // Parenting under the root lets the anchor share the root's scene-load survival and be
            // destroyed along with it.
            gameObject.transform.parent = m_GameObject.transform;
            gameObject.name = _name;

            tk2dCameraAnchor anchor = gameObject.AddComponent<tk2dCameraAnchor>();
            anchor.AnchorCamera = m_AnchorCamera;
            anchor.AnchorPoint = _tk2dAnchor;

            // Throws ArgumentException if the key already exists, so each enum value may be built
            // once per CleanAnchors cycle.
            m_Anchors.Add(_anchor, anchor);
        }
        private void CleanAnchors()
        {
            foreach(KeyValuePair<AnchorHelperEnum, tk2dCameraAnchor> entry in m_Anchors)
            {
                // GameObject.Destroy is deferred to the end of the frame, so the old anchors still
                // exist this frame even though the dictionary forgets them at once.
                GameObject.Destroy(entry.Value.gameObject);
            }

            m_Anchors.Clear();
        }
        
        /*
        * Override
        */
        protected override void DisposeManaged()
        {
            CleanAnchors();

            // The anchors are destroyed individually first, then the root; destroying the root
            // would also remove any child left over.
            GameObject.Destroy(m_GameObject);

            m_AnchorCamera = null;
            m_Anchors = null;

            // Clearing the static lets Instance build a fresh manager with a new root on the next
            // access.
            sz_instance = null;

            base.DisposeManaged();
        }
    }
} // namespace Altetia
