// Stand-in for Unity Standard Assets' BlurOptimized image effect (UnityStandardAssets.ImageEffects): nothing is
// drawn here, so the camera's blur only keeps whether it is enabled.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
