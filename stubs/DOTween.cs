// Small working replacement for DOTween: only the camera shake and its completion callback, which
// the game calls.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        Action onComplete;

        public Tweener OnComplete(Action callback)
        {
            onComplete = callback;
            return this;
        }

        // Each frame moves the target by a random offset of at most strength from where it stood;
        // at the end puts it back and calls the callback once.
        internal IEnumerator Shake(Transform target, float duration, float strength)
        {
            var start = target.position;
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                float angle = UnityEngine.Random.Range(0, 2 * (float)Math.PI), distance = UnityEngine.Random.Range(0, strength);
                target.position = start + new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle)) * distance;
                yield return null;
            }
            target.position = start;
            onComplete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOShakePosition(this Camera camera, float duration, float strength, int vibrato, float randomness)
        {
            var tween = new Tweener();
            Engine.Run(tween.Shake(camera.transform, duration, strength));
            return tween;
        }
    }
}
