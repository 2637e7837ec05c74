// Stand-in for DOTween Pro's DOTweenPath (DG.Tweening): a plain component that is switched on and off.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
    }
}
