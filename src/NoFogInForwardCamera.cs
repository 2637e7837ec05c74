/*
 * Turns global fog off just before this camera renders and restores the saved setting right after,
 * so other cameras keep their fog. It also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class NoFogInForwardCamera : MonoBehaviour
{
    private bool _cache;

    void OnPreRender()
    {
        _cache = RenderSettings.fog;
        RenderSettings.fog = false;
    }

    void OnPostRender()
    {
        RenderSettings.fog = _cache;
    }
}
