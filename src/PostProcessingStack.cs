using UnityEngine;

/// <summary>
/// The camera's post-processing passes in the order they are drawn. Code that drives a pass finds
/// its material by index, so the order matters.
/// </summary>
[RequireComponent(typeof(Camera))]
public class PostProcessingStack : MonoBehaviour
{
    [System.Serializable]
    public class Pass
    {
        public Material mtl;
    }

    public Pass[] stack = new Pass[0];
}
