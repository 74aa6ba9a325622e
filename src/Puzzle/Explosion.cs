/*
 * Plays every child particle effect of a pooled explosion object, then after lifeTime seconds
 * stops them and hands the object back to ObjectPool. Emit schedules Release by name through
 * Invoke, and Release runs Init first, so the object goes back into the pool with its particles
 * already stopped.
 */
using UnityEngine;

namespace Puzzle
{
    public class Explosion : MonoBehaviour
    {
        /// <summary> 爆発のエフェクト </summary>
        private ParticleSystem[] particles;
        [SerializeField] //爆発のエフェクトが消えるまでの時間
        private float lifeTime = 1f;

        /// <summary> エフェクトの取得 </summary>
        private void Start()
        {
            int num = 0;
            // Children are searched only while the array is null or empty, so repeated calls to
            // Start reuse the first result.
            if (particles != null)
            {
                num = particles.Length;
            }
            if (num <= 0)
            {
                particles = GetComponentsInChildren<ParticleSystem>();
            }
        }

        /// <summary> 初期化 </summary>
        public void Init()
        {
            // Calling Start here fills particles even if Init runs before Unity has called Start.
            Start();
            foreach (var particle in particles)
            {
                particle.Stop();
            }
        }

        /// <summary> エフェクトの発動 </summary>
        public void Emit()
        {
            foreach (var particle in particles)
            {
                particle.Play();
            }
            Invoke("Release", lifeTime);
        }

        /// <summary> 爆発の解放 </summary>
        public void Release()
        {
            Init();
            ObjectPool.Instance.Release(gameObject);
        }
    }
}
