// Stand-in for UnityEngine's Matrix4x4 (Unity engine): a plain holder; only editor gizmo drawing takes it.
namespace UnityEngine
{
    public struct Matrix4x4
    {
    }
}
