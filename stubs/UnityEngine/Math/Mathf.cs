// Stand-in for UnityEngine's Mathf (Unity engine): float maths functions, real maths.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Log10(float f) => MathF.Log10(f);
        public static float Floor(float f) => MathF.Floor(f);
        public static float Abs(float f) => MathF.Abs(f);

        /// <summary>Nearest int; halves go to the even one.</summary>
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        /// <summary>1 for zero or positive, -1 for negative.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>
        /// Critically damped spring towards target over this frame (Time.deltaTime) that takes
        /// about smoothTime to get there; the exponential decay is approximated by a polynomial.
        /// Never steps past target.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float deltaTime = Time.deltaTime;
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float k = omega * deltaTime;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            float offset = current - target;
            float temp = (currentVelocity + omega * offset) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float result = target + (offset + temp) * decay;
            if ((target - current > 0f) == (result > target))
            {
                result = target;
                currentVelocity = 0f;
            }
            return result;
        }
    }
}
