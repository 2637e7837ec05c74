// Stand-in for DOTween's entry points (DG.Tweening, DOTween library): sequences, ease kinds, callbacks.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}
