/*
 * Shader-style scalar helpers plus a per-frame quaternion smoothing step that carries its velocity
 * in deriv between calls.
 */
using UnityEngine;

namespace TorriRio
{
    public static class Math
    {
        // Source: https://thebookofshaders.com/glossary/?search=mod
        public static float Mod(float x, float y)
        {
            // Floor-based modulus, so the result takes the sign of y: Mod(-1, 3) = -1 - 3 *
            // floor(-0.333) = 2. A y of 0 yields NaN.
            return x - y * Mathf.Floor(x / y);
        }
        // Source: https://thebookofshaders.com/glossary/?search=fract
        public static float Fract(float v)
        {
            // Fract(-0.25) is 0.75, not -0.25.
            return Mod(v, 1);
        }

        public static Quaternion SmoothDamp(Quaternion rot, Quaternion target, ref Quaternion deriv, float time)
        {
            // smooth quaternion resource:
            // https://answers.unity.com/questions/657142/quaternion-slerp-desired-speed-instead-of-time.html
            if (Quaternion.Dot(rot, target) > 0)
            {
                target.x *= 1;
                target.y *= 1;
                target.z *= 1;
                target.w *= 1;
            }
            else
            {
                // q and -q are the same rotation, so flipping the target when the dot product is
                // not positive makes the per-component damping take the shorter arc.
                target.x *= -1;
                target.y *= -1;
                target.z *= -1;
                target.w *= -1;
            }

            Vector4 result = new Vector4(
                Mathf.SmoothDamp(rot.x, target.x, ref deriv.x, time),
                Mathf.SmoothDamp(rot.y, target.y, ref deriv.y, time),
                Mathf.SmoothDamp(rot.z, target.z, ref deriv.z, time),
                Mathf.SmoothDamp(rot.w, target.w, ref deriv.w, time)
            ).normalized;

            // deriv is rewritten as the actual per-second change of the normalized result, so the
            // next call damps from the velocity really produced.
            float recip = 1f / Time.deltaTime;
            deriv.x = (result.x - rot.x) * recip;
            deriv.y = (result.y - rot.y) * recip;
            deriv.z = (result.z - rot.z) * recip;
            deriv.w = (result.w - rot.w) * recip;
            return new Quaternion(result.x, result.y, result.z, result.w);
        }
    }
}
