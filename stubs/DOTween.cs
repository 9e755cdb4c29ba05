// Stand-in for DOTween (DG.Tweening): DOScale tweens a transform's localScale over the duration, frame by
// frame, then calls what OnComplete gave it.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener : MonoBehaviour
    {
        Vector3 from, to;
        float duration, elapsed;
        TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            transform.localScale = Vector3.Lerp(from, to, elapsed / duration);
            if (elapsed < duration) return;
            Destroy(this);
            onComplete?.Invoke();
        }

        internal static Tweener Start(Transform target, Vector3 endValue, float duration)
        {
            var tween = target.gameObject.AddComponent<Tweener>();
            tween.from = target.localScale;
            tween.to = endValue;
            tween.duration = duration;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => Tweener.Start(target, endValue, duration);
    }
}
