// Stand-in for Vuforia: the kinds of target the scenes hold, and the wireframe drawer they switch.
using UnityEngine;

public class ImageTargetBehaviour : TrackableBehaviour
{
}

public class WordAbstractBehaviour : TrackableBehaviour
{
}

public class WireframeBehaviour : MonoBehaviour
{
}
