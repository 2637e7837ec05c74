namespace TorriRio
{
    public static class TTMath
    {
        /// Perform a floating-point modulus operation.
        /// <param name="x"> numerator </param>
        /// <param name="y"> denominator </param>
        public static float TruncMod(float x, float y)
        {
            // Truncation keeps the sign of x. TruncMod(-1.25, 1) is -0.25, where Math.Mod gives
            // 0.75.
            return x - y * (float)System.Math.Truncate(x / y);
        }
    }
}
