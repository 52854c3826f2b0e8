/*
 * Plays one randomly chosen clip on the AudioSource when the object starts. The int overload of
 * Random.Range never returns its maximum, so every index stays in range, but an empty array
 * throws.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class SmokeParticles : MonoBehaviour
    {
        //a script for the smoke particle prefabs in the Standard Assets
        //just add an audiosource and a smoke particle prefaband select add sound effects
        public AudioClip[] extinguishSounds;

        private void Start()
        {
            //gets an audioclip from the list and plays it so we dont hear  all sounds at once
            GetComponent<AudioSource>().clip = extinguishSounds[Random.Range(0, extinguishSounds.Length)];
            GetComponent<AudioSource>().Play();
        }
    }
}
