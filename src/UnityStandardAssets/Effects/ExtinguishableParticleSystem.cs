/*
 * Finds every ParticleSystem on this object and its children at Start. Extinguish turns off
 * emission on all of them, so particles already alive finish but no new ones appear. It needs
 * Start to have run first.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExtinguishableParticleSystem : MonoBehaviour
    {
        public float multiplier = 1f;

        private ParticleSystem[] m_Systems;

        // Use this for initialization
        private void Start()
        {
            m_Systems = GetComponentsInChildren<ParticleSystem>();
        }

        public void Extinguish()
        {
            foreach (ParticleSystem system in m_Systems)
            {
                system.enableEmission = false;
            }
        }
    }
}
