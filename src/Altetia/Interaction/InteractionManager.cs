/*
 * Turns the primary mouse button into press, move and release calls on InteractiveObject
 * components, by ray casting from registered cameras before each update. OnPreUpdate reads the
 * button, casts through the cameras from highest depth to lowest until one hits a collider, and
 * passes the hit object to HandleObjectInteraction. HandleObjectInteraction tracks pressed objects
 * in m_ActiveDownObjects and moves focus. ContinueCast carries a cast past the object just hit and
 * raises CastDepth, so each depth reads one slot of that list on release. One shared
 * InteractionState carries the ray, the mask and the last hit between these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Altetia.Util;
using Altetia.Events;
using Altetia.Data.Constants;

namespace Altetia.Interaction
{
    public class InteractionManager
    {
        /*
        * Private static
        */
        private static InteractionManager sz_instance;

        /*
        * Private.
        */
        private List<CameraWrapper> m_Cameras;
        /// <summary>
        /// A single InteractionState is reused for every cast and handed to every callback, so its
        /// fields always hold the latest cast's values.
        /// </summary>
        private InteractionState m_State;
        /// <summary>
        /// Objects are added in press order. On release, the object at the index equal to the
        /// current CastDepth is treated as the one pressed at that depth.
        /// </summary>
        private List<InteractiveObject> m_ActiveDownObjects;

        /// <summary>
        /// At most one of these three flags is set per frame: a press beats a release, and a
        /// release beats a held button.
        /// </summary>
        private bool m_IsPrimaryDown;
        private bool m_IsPrimaryStillDown;
        private bool m_IsPrimaryUp;

        private InteractiveObject m_FocusObject;
        
        /*
        * Constructor
        */
        private InteractionManager()
        {
            m_Cameras = new List<CameraWrapper>();
            m_State = new InteractionState();
            m_ActiveDownObjects = new List<InteractiveObject>();
            // Subscribing here means casting starts once Instance is first read.
            UpdateUtil.OnPreUpdate += OnPreUpdate;
        }

        /*
        * Static
        */
        public static InteractionManager Instance
        {
            get
            {
                if(sz_instance == null)
                {
                    sz_instance = new InteractionManager();
                }
                
                return sz_instance;
            }
        }

        public InteractiveObject FocusObject
        {
            get
            {
                return m_FocusObject;
            }
            set
            {
                // Assigning the object that already has focus raises no focus events.
                if (m_FocusObject != value)
                {
                    InteractiveObject previousObject = m_FocusObject;
                    // The new focus is stored before the old object's MFocusLost runs, so
                    // FocusObject already returns the new object inside that callback.
                    m_FocusObject = value;
                    if (previousObject != null)
                    {
                        previousObject.MFocusLost();
                    }
                    if (m_FocusObject != null)
                    {
                        m_FocusObject.MFocusGained();
                    }
                }
            }
        }

        /*
        * Public.
        */
        public void AddCamera(Camera _camera, CameraRayCastType _cameraRayCastType, LayerMask _mask)
        {
            m_Cameras.Add(new CameraWrapper(_camera, _cameraRayCastType, _mask));
            // CompareTo puts deeper cameras first; for example, cameras with depths 0 and 5 are
            // cast in the order 5, then 0.
            m_Cameras.Sort();
        }
        
        public void Init()
        {
        }
        
        /*
        * Private.
        */
        private void OnPreUpdate(object _sender, UpdateEventArgs _e)
        {
            int i = 0;
            int len = m_Cameras.Count;
            CameraWrapper wrapper;
            Camera cam;
            CameraRayCastType type;

            // Cleared every frame so a flag from the last frame never carries over.
            m_IsPrimaryDown = false;
            m_IsPrimaryStillDown = false;
            m_IsPrimaryUp = false;

            InteractiveObject interactiveObject = null;
            bool someButtonDown = false;
            
            if (Input.GetMouseButtonDown(0))
            {
                m_IsPrimaryDown = true;
                someButtonDown = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_IsPrimaryUp = true;
                someButtonDown = true;
            }
            else if (Input.GetMouseButton(0))
            {
                m_IsPrimaryStillDown = true;
                someButtonDown = true;
            }

            // With the button idle no ray is cast, so nothing here reacts to hovering.
            if(someButtonDown)
            {
                Ray ray;

                m_State.MouseScreenPosition = Input.mousePosition;
                // Depth starts at 0 for each frame's first cast, so the first hit matches slot 0
                // of m_ActiveDownObjects.
                m_State.CastDepth = 0;
                for(i = 0; i<len; ++i)
                {
                    wrapper = m_Cameras[i];
                    cam = wrapper.Cam;
                    type = wrapper.Type;
                    ray = cam.ScreenPointToRay(m_State.MouseScreenPosition);
                    // The ray, clip distance and mask are saved per camera so that ContinueCast
                    // can re-cast with the camera that produced the hit.
                    m_State.CameraRay = ray;
                    m_State.CameraFarClipPlane = cam.farClipPlane;
                    m_State.CameraMaskValue = wrapper.Mask.value;

                    if(type == CameraRayCastType.TYPE_2D)
                    {
                        RaycastHit2D hit = Physics2D.GetRayIntersection(ray, cam.farClipPlane, wrapper.Mask.value);

                        // Any collider ends the search, even one without an InteractiveObject. In
                        // that case interactiveObject stays null and cameras of lower depth are
                        // not tried.
                        if(hit.collider != null)
                        {
                            interactiveObject = hit.collider.GetComponent<InteractiveObject>();
                            if(interactiveObject != null)
                            {
                                m_State.Is2D = true;
                                m_State.Hit2D = hit;
                            }
                            break;
                        }
                    }
                    else if(type == CameraRayCastType.TYPE_3D)
                    {
                        RaycastHit hit;
                        // Physics.Raycast returns the nearest 3D hit within the camera's far clip
                        // plane and mask; as in the 2D branch, any hit stops the loop.
                        if(Physics.Raycast(ray, out hit, cam.farClipPlane, wrapper.Mask.value))
                        {                            
                            interactiveObject = hit.collider.GetComponent<InteractiveObject>();
                            if(interactiveObject != null)
                            {
                                m_State.Is2D = false;
                                m_State.Hit3D = hit;
                            }
                            break;
                        }
                    }
                    
                }
                // Runs with null when nothing interactive was hit, which on a release clears
                // focus.
                HandleObjectInteraction(interactiveObject);
            }
        }

        private void HandleObjectInteraction(InteractiveObject _obj)
        {
            InteractiveObject firstEncounteredObject = null;
            // Focus is set before MPressDown, so the object is already focused when its press
            // handler runs.
            if (m_IsPrimaryDown && _obj!=null)
            {
                m_ActiveDownObjects.Add(_obj);
                FocusObject = _obj;
                _obj.MPressDown(m_State);
            }
            else if (m_IsPrimaryUp)
            {
                int castDepth = m_State.CastDepth;
                // The object pressed at this depth, or null if fewer were pressed. For example, if
                // A was pressed and the button is released over B at depth 0, the slot holds A,
                // which differs from B, so A gets MPressUpOutside and B gets no release call.
                firstEncounteredObject = m_ActiveDownObjects.Count > castDepth ? m_ActiveDownObjects[castDepth] : null;
                if (firstEncounteredObject !=null && firstEncounteredObject != _obj)
                {
                    firstEncounteredObject.MPressUpOutside(m_State);
                    m_ActiveDownObjects.Remove(firstEncounteredObject);
                }
                else if(_obj!=null)
                {
                    // Also reached when no object was pressed at this depth. MPressUp still runs,
                    // but the object raises OnPressed only if its own down flag was set.
                    _obj.MPressUp(m_State);
                    FocusObject = _obj;
                    m_ActiveDownObjects.Remove(_obj);
                }
                //We may have a missmatch if more than one object registered the up state, resulting in an orphan object. 
                else if (_obj == null)
                {
                    FocusObject = null;
                }

                //Leave a mark for the 'next up'. This will happen if two objects were pressed in one frame. The deepest one ends up here, the other one under this one. The depper one
                //must issue the remaining up states. In the medium term we should apply the concept of bubbling that javascript has.
                for (int i = m_ActiveDownObjects.Count - 1; i >= castDepth; i--)
                {
                    // Every remaining entry at this depth or deeper is released as outside. Trace:
                    // with the list [A, B] and a release over A at depth 0, A gets MPressUp and is
                    // removed, leaving [B]; the loop then runs for i = 0 and gives B
                    // MPressUpOutside, so the list ends empty.
                    firstEncounteredObject = m_ActiveDownObjects[i];
                    firstEncounteredObject.MPressUpOutside(m_State);
                    m_ActiveDownObjects.Remove(firstEncounteredObject);
                }
            }
            else if(m_IsPrimaryStillDown && _obj!=null)
            {
                // While the button is held, whatever object is under the pointer gets a move call
                // each frame, whether or not it was the one pressed.
                _obj.MPressMove(m_State);
            }
        }

        public void ContinueCast()
        {
            // Raised before the re-cast and lowered after it, so nested calls see their own depth
            // and the caller gets its depth back.
            m_State.CastDepth++;

            if (m_State.Is2D)
            {
                RaycastHit2D hit = m_State.Hit2D;
                Vector2 point = hit.point;
                Ray ray = m_State.CameraRay;
                // The 2D re-cast starts at the hit point, just past the hit object's z, so the
                // collider just hit is not hit again.
                ray.origin = new Vector3(point.x, point.y, hit.transform.position.z) + ray.direction * 0.001f;

                // Uses the far clip and mask saved from the first camera's cast. If the next
                // collider has no InteractiveObject, nothing more happens and Hit2D keeps the
                // earlier hit.
                hit = Physics2D.GetRayIntersection(ray, m_State.CameraFarClipPlane, m_State.CameraMaskValue);
                if (hit.collider != null)
                {
                    InteractiveObject interactiveObject = hit.collider.GetComponent<InteractiveObject>();
                    if (interactiveObject != null)
                    {
                        m_State.Hit2D = hit;
                        // The deeper object is handled with the same button flags from this frame,
                        // at the raised CastDepth.
                        HandleObjectInteraction(interactiveObject);
                    }
                }
            }
            else
            {
                RaycastHit hit = m_State.Hit3D;
                Ray ray = m_State.CameraRay;
                // The 3D ray starts just past the previous hit point, inside or beyond that
                // collider, so the next raycast does not return it again.
                ray.origin = hit.point + ray.direction * 0.001f;

                // Only the next collider along the ray is considered; a collider without an
                // InteractiveObject ends the re-cast.
                if (Physics.Raycast(ray, out hit, m_State.CameraFarClipPlane, m_State.CameraMaskValue))
                {
                    InteractiveObject interactiveObject = hit.collider.GetComponent<InteractiveObject>();
                    if (interactiveObject != null)
                    {
                        m_State.Hit3D = hit;
                        HandleObjectInteraction(interactiveObject);
                    }
                }

            }

            m_State.CastDepth--;
        }

        public Camera GetCameraForInteractiveObject(InteractiveObject _o)
        {
            // Converts a layer index into its mask bit; for example, layer 8 gives 256.
            int layerBits = 1 << _o.CachedGameObject.layer;
            for(int i = 0, len = m_Cameras.Count; i<len; ++i)
            {
                CameraWrapper wrapper = m_Cameras[i];
                // The layer must be both ray-cast by this wrapper and drawn by the camera. Cameras
                // are checked highest depth first, and the first match wins.
                if((wrapper.Mask & wrapper.Cam.cullingMask & layerBits)!=0)
                {
                    return wrapper.Cam;
                }
            }
            Log.ETrace("No Camera could be found for Interactive Object " + _o.CachedGameObject.name, KLoggingGroups.GROUP_INTERACTION_MANAGER);
            // When no camera covers the object's layer, the miss is logged and null is returned.
            return null;
        }

        /*
        * Etc types
        */

        private class CameraWrapper : IComparable<CameraWrapper>
        {
            /// <summary>
            /// The wrapper's camera, which gives the rays and the far clip distance and whose depth
            /// sets the cast order.
            /// </summary>
            public Camera Cam;
            public CameraRayCastType Type;
            public LayerMask Mask;

            public CameraWrapper(Camera _camera, CameraRayCastType _type, LayerMask _mask)
            {
                Cam = _camera;
                Type = _type;
                Mask = _mask;
            }

            #region IComparable<CameraWrapper> implementation
            public int CompareTo(CameraWrapper other)
            {
                // Equal depths give 0; the sort order among cameras with equal depth is not
                // defined.
                if(other.Cam.depth>Cam.depth)
                {
                    return 1;
                }
                return other.Cam.depth<Cam.depth ? -1 : 0;
            }
            #endregion
        }

        public enum CameraRayCastType
        {
            /// <summary>
            /// Cast with Physics2D.GetRayIntersection, so only 2D colliders are hit.
            /// </summary>
            TYPE_2D,
            /// <summary>
            /// Cast with Physics.Raycast, so only 3D colliders are hit.
            /// </summary>
            TYPE_3D
        };
    }
} // namespace Altetia
