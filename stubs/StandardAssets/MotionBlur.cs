// Stands in for Unity's standard assets (UnityStandardAssets.ImageEffects): a picture effect that can be
// switched on and off; with no renderer here it draws nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : UnityEngine.MonoBehaviour { }
}
