// Stand-in for DOTween's shortcut extensions (DG.Tweening, DOTween library): move, rotate and fade tweens, and killing a target's tweens.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The fraction t is applied as it is, so every tween made here runs linearly whatever
        /// SetEase sets; real DOTween eases with OutQuad by default.
        /// </summary>
        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration,
                () => start = target.position.z,
                t =>
                {
                    Vector3 p = target.position;
                    p.z = start + (endValue - start) * t;
                    target.position = p;
                });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            Quaternion end = Quaternion.Euler(endValue);
            return new Tweener(target, duration,
                () => start = target.localRotation,
                t => target.localRotation = Quaternion.Slerp(start, end, t));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration,
                () => start = target.volume,
                t => target.volume = start + (endValue - start) * t);
        }

        public static int DOKill(this Component target)
        {
            return TweenRunner.Kill(target);
        }
    }
}
