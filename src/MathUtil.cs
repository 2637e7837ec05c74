using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// Wraps an angle in degrees into [-180, 180), so 350 gives -10 and 190 gives -170. Uses the
    /// floor-based modulus, so negative angles wrap the same way.
    /// </summary>
    public static float ModAngle(float angle)
    {
        return TorriRio.Math.Mod(angle + 180f, 360f) - 180f;
    }

    /// <summary>
    /// Wraps the angle first, then keeps it between limits.x and limits.y.
    /// </summary>
    public static float ClampAngle(float angle, Vector2 limits)
    {
        return Mathf.Clamp(ModAngle(angle), limits.x, limits.y);
    }
}
