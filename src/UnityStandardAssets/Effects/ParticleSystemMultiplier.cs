/*
 * Scales every child particle system once at Start, then restarts it, so one value resizes the
 * whole effect. ExplosionPhysicsForce reads the same multiplier.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        // a simple script to scale the size, speed and lifetime of a particle system
        public float multiplier = 1;

        // Use this for initialization
        private void Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in systems)
            {
                system.startSize *= multiplier;
                system.startSpeed *= multiplier;
                // Lifetime grows by the halfway point between multiplier and 1: a multiplier of 3
                // scales size and speed by 3 and lifetime by 2.
                system.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f);
                // Clearing and replaying restarts the system with the scaled values.
                system.Clear();
                system.Play();
            }
        }
    }
}
