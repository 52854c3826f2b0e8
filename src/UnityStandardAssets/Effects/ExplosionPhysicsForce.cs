/*
 * Pushes away every rigidbody near the effect once, one frame after it spawns. The blast radius
 * and force are scaled by the multiplier of the ParticleSystemMultiplier on the same object, which
 * must be present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour
    {
        public float explosionForce = 4;

        IEnumerator Start()
        {
            // wait a frame to let other scripts initialize
            yield return null;

            // get explosion effect size, and base explosion radius on size
            float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            // A multiplier of 2 gives a radius of 20.
            float r = 10*multiplier;

            // get everything in a sphere around the particle system...
            var cols = Physics.OverlapSphere(transform.position, r);
            // One body can own several colliders, so the list keeps each body once and it is
            // pushed only once.
            var rigidbodies = new List<Rigidbody>();
            foreach (var col in cols)
            {
                // ...and put all their rigid bodies in a list
                if (col.attachedRigidbody != null && !rigidbodies.Contains(col.attachedRigidbody))
                {
                    rigidbodies.Add(col.attachedRigidbody);
                }
            }

            // now add an explosion force to all the rigid bodies
            foreach (var rigidbody in rigidbodies)
            {
                // The upward modifier also scales with the multiplier, and ForceMode.Impulse
                // applies the whole push at once.
                rigidbody.AddExplosionForce(explosionForce*multiplier, transform.position, r, 1*multiplier,ForceMode.Impulse);
            }
        }

    }
}
