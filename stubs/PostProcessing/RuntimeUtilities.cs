// Stand-in for post-processing v2's RuntimeUtilities (UnityEngine.Rendering.PostProcessing): drawing is a no-op here.
namespace UnityEngine.Rendering.PostProcessing
{
    public static class RuntimeUtilities
    {
        public static void BlitFullscreenTriangle(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass)
        {
        }
    }
}
