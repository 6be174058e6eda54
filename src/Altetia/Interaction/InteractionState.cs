/*
 * Scratch data for one cast, shared by InteractionManager and object callbacks: pointer, ray,
 * clip, mask, latest hit, and depth.
 */
using UnityEngine;

namespace Altetia.Interaction
{
    public class InteractionState
    {
        public bool Is2D;
        public RaycastHit2D Hit2D;
        public RaycastHit Hit3D;

        public Vector2 MouseScreenPosition;
        public Ray CameraRay;
        public float CameraFarClipPlane;

        public int CameraMaskValue;

        public int CastDepth;

        public InteractionState()
        {
        }
    }
} // namespace Altetia
