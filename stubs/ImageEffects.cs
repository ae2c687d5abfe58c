// Stand-in for the standard image effects (UnityStandardAssets.ImageEffects): renderer effects with
// nothing to render here, kept as plain behaviours whose fields and enabled flag the camera script sets.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public Transform focalTransform;
    }

    public class MotionBlur : MonoBehaviour
    {
    }
}
