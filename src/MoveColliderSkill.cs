/*
 * Forwards trigger hits on this collider to the ParticleClash found on its parent in Start, so a
 * moving child collider can apply the parent's skill.
 */
using UnityEngine;

public class MoveColliderSkill : MonoBehaviour 
{
    private ParticleClash particleClash;

    private void Start()
    {
        if(transform.parent.GetComponent<ParticleClash>())
        {
            particleClash = transform.parent.GetComponent<ParticleClash>();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        particleClash.OnTriggerEnter(other);
    }
}
