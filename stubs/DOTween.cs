// Stand-in for the DOTween tween library: only the camera shake the game calls, done over frames.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Moves the camera about its position, changing direction vibrato times a second, then puts
        // it back. Randomness is not used here.
        public static void DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            target.StartCoroutine(Shake(target.transform, duration, strength, vibrato, fadeOut));
        }

        static IEnumerator Shake(Transform t, float duration, float strength, int vibrato, bool fadeOut)
        {
            Vector3 start = t.position;
            var random = new System.Random();
            int frames = (int)(duration / Time.deltaTime);
            int framesPerShake = Math.Max(1, (int)(1 / Time.deltaTime / vibrato));
            Vector3 offset = Vector3.zero;
            for (int i = 0; i < frames; i++)
            {
                if (i % framesPerShake == 0)
                {
                    float power = fadeOut ? strength * (frames - i) / frames : strength;
                    offset = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, 0) * power;
                }
                t.position = start + offset;
                yield return null;
            }
            t.position = start;
        }
    }
}
