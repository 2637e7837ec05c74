/*
 * Default ambient modifier: full ambient intensity of 1 and clear fog of zero density, which
 * subclasses override.
 */
using UnityEngine;

namespace TorriRio
{
    [System.Serializable]
    public class IAmbientModifier : MonoBehaviour
    {
        public virtual float AmbientIntensity() { return 1; }
        public virtual void FogOverride(out Color alphaBlendedColor, out float density)
        {
            alphaBlendedColor = Color.clear;
            density = 0.0f;
        }
    }
}
