using DG.Tweening;
using UnityEngine;

public class DreadFulAnimationAirplane : MonoBehaviour
{
    void Start()
    {
        // The sequence loops forever: fly to z 700, turn round to 180°, fly to z -500, turn back
        // to 0°.
        DG.Tweening.DOTween.Sequence()
        .Append(transform.DOMoveZ(700, 7.0F))
        .Append(transform.DOLocalRotate(new Vector3 (0,180,0), 0.5F))
        .Append(transform.DOMoveZ(-500, 7.0F))
        .Append(transform.DOLocalRotate(new Vector3 (0,0,0), 0.5F))
        .SetEase(Ease.Linear).SetLoops(-1).Play();
    }
}
