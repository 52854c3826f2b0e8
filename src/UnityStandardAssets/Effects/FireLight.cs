/*
 * Makes a Light flicker and drift like fire, using Perlin noise over time, until Extinguish is
 * called.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class FireLight : MonoBehaviour
    {
        private float m_Rnd;
        private Light m_Light;
        private bool m_Burning = true;

        private void Start()
        {
            // A random offset of 0 to 100 stops several lights from flickering in step.
            m_Rnd = Random.value*100;
            m_Light = GetComponent<Light>();
        }


        // Update is called once per frame
        private void Update()
        {
            // set the intensity from some PerlinNoise plus a bit of Lerp, to make a
            // pulsating fire effect
            if (m_Burning)
            {
                // Perlin noise lies roughly between 0 and 1, so the intensity stays about between
                // 0 and 2.
                m_Light.intensity = 2f * Mathf.PerlinNoise(m_Rnd + Time.time, m_Rnd + 1 + Time.time*1);
                // do some fake 3D perlin noise :)
                float x = Mathf.PerlinNoise(m_Rnd + Time.time*2, m_Rnd + 1 + Time.time*2) - 0.5f;
                float y = Mathf.PerlinNoise(m_Rnd + 2 + Time.time*2, m_Rnd + 3 + Time.time*2) - 0.5f;
                float z = Mathf.PerlinNoise(m_Rnd + 4 + Time.time*2, m_Rnd + 5 + Time.time*2) - 0.5f;
                // Each offset is about -0.5 to 0.5, so the light wanders within about half a unit
                // of one unit above its parent.
                transform.localPosition = Vector3.up + new Vector3(x, y, z)*1;
            }
        }


        public void Extinguish()
        {
            // After this, Update no longer moves the light, and nothing here turns it back on.
            m_Burning = false;
            m_Light.enabled = false;
        }
    }
}
