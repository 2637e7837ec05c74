using UnityEngine;

/// <summary>
/// Camera side of the TT avatar: its first-person camera and its models, which the local player
/// keeps on a layer of their own so that the camera can leave them out. Only the local copy keeps
/// it enabled; TTPlayerLogic turns it off on remote copies. Mouse look comes from
/// CameraInputControl (with its photonViewOverride set).
/// </summary>
public class TTCameraLogic : MonoBehaviour
{
    public Transform cameraTransform;   // The first-person camera; remote copies switch it off.
    public Transform[] modelTransforms; // Model pairs: even index the non-male model, odd the male one.
    public int localPlayerModelLayer;

    /// <summary>
    /// True while the chat panel is open, so typed keys don't move or act.
    /// </summary>
    public static bool IsChatPanelActive()
    {
        return (TorriRio.PlayerStateInfo.activeMenus & TorriRio.PlayerStateInfo.Menus.Tab) != 0;
    }

    /// <summary>
    /// Puts every model, both of each pair, with all their children on localPlayerModelLayer.
    /// </summary>
    public void UpdatePlayerModelLayer()
    {
        foreach (Transform model in modelTransforms)
        {
            SetLayer(model, localPlayerModelLayer);
        }
    }

    static void SetLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i), layer);
        }
    }
}
