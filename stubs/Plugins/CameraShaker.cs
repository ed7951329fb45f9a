// Small working replacement for the EZ Camera Shake plugin: each shake fades in, then out, and
// moves this object's local position around its rest position with a noisy offset.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>
        /// How far a shake of magnitude 1 moves the object, in local units.
        /// </summary>
        private const float positionInfluence = 0.15f;

        private class Shake
        {
            public float Magnitude, Roughness, FadeInTime, FadeOutTime;
            public float Age, Tick, SeedX, SeedY;
        }

        private List<Shake> myShakes = new List<Shake>();
        private Vector3 restPosition;

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            myShakes.Add(new Shake
            {
                Magnitude = magnitude,
                Roughness = roughness,
                FadeInTime = fadeInTime,
                FadeOutTime = fadeOutTime,
                SeedX = Random.Range(0f, 100f),
                SeedY = Random.Range(0f, 100f)
            });
        }

        private void Start()
        {
            restPosition = transform.localPosition;
        }

        private void Update()
        {
            Vector3 offset = Vector3.zero;

            for (int i = myShakes.Count - 1; i >= 0; i--)
            {
                Shake shake = myShakes[i];
                shake.Age += Time.deltaTime;
                if (shake.Age >= shake.FadeInTime + shake.FadeOutTime)
                {
                    myShakes.RemoveAt(i);
                    continue;
                }

                // Strength rises 0..1 over the fade in, then falls back to 0 over the fade out.
                float strength = shake.Age < shake.FadeInTime
                    ? shake.Age / shake.FadeInTime
                    : 1f - (shake.Age - shake.FadeInTime) / shake.FadeOutTime;

                // Rougher shakes advance the tick faster, so the offset changes direction more often.
                shake.Tick += Time.deltaTime * shake.Roughness;
                Vector3 noise = new Vector3(
                    Mathf.Sin(shake.Tick * 7.3f + shake.SeedX) * 0.6f + Mathf.Sin(shake.Tick * 13.1f + shake.SeedY) * 0.4f,
                    Mathf.Sin(shake.Tick * 8.9f + shake.SeedY) * 0.6f + Mathf.Sin(shake.Tick * 11.7f + shake.SeedX) * 0.4f,
                    0f);

                offset += noise * (shake.Magnitude * strength * positionInfluence);
            }

            transform.localPosition = restPosition + offset;
        }
    }
}
