/*
 * ParticleClash calls CheckAfterCollide after applying a hit: Destroy removes this object, while
 * StillActive keeps it so it can hit again.
 */
using UnityEngine;

public class DestroyParticleCollision : MonoBehaviour
{
    public AfterCollide afterCollide;

    public void CheckAfterCollide()
    {
        switch (afterCollide)
        {
            case AfterCollide.Destroy:

                Destroy(this.gameObject);

            break;

            case AfterCollide.StillActive:

            break;
        }
    }

    public enum AfterCollide
    {
        Destroy,
        StillActive
    }
}
