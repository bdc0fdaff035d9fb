/*
 * Component on a gun that fires one shot. Shoot turns every child particle system to the laser
 * point's rotation and plays it, plays the fire sound, then casts a 30-unit ray forward. It
 * damages the first object hit that has an IDamageable in its parents and shortens the first
 * particle system's lifetime so its particles end near the hit.
 */
using UnityEngine;
using BravoBex;

namespace FENRARA
{
    public class WeaponHook : MonoBehaviour
    {
        public float power;
        public Transform leftHandIk;
        public Transform laserPoint;
        public LineRenderer laserLine;
        ParticleSystem[] particels;

        private void Awake()
        {
            // Gathered once in Awake, and Shoot reads entry zero, so the gun needs at least one
            // particle system.
            particels = transform.GetComponentsInChildren<ParticleSystem>();
        }

        public void Shoot()
        {
            for (int i = 0; i < particels.Length; i++)
            {
                particels[i].transform.rotation = laserPoint.transform.rotation;
                particels[i].Play();
            }

            Vector3 dir = laserPoint.transform.forward;

            SoundManager.Instance.PlayEffect(SoundManager.Instance.fireSound);


            Ray ray = new Ray(laserPoint.transform.position, dir);

            RaycastHit hit;

            float lifeTime = 2;

            if (Physics.Raycast(ray, out hit, 30))
            {
                IDamageable damagable = hit.collider.GetComponentInParent<IDamageable>();

                float speed = particels[0].main.startSpeed.constant;

                var m = particels[0].main;
                m.startLifetimeMultiplier = lifeTime;

                float d = (hit.point - transform.position).magnitude;

                // Example: a hit 15 units away with start speed 30 gives 0.5 seconds, and a miss
                // keeps the 2-second default.
                lifeTime = d / speed;

                if(damagable != null)
                {
                    damagable.TakeDamage(power);
                }
            }

            var mainset = particels[0].main;
            mainset.startLifetimeMultiplier = lifeTime;
        }

        void Reload()
        {

        }
    }
}
