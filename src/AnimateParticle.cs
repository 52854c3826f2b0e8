/*
 * Plays a skill effect's animation each time its object is enabled, as long as gameplay is
 * running. After a 0.1 second delay, inspector flags choose among LeanTween rotation, LeanTween
 * movement of a child, and coroutine-driven growth of an effect transform or of a sphere collider
 * radius. Several flags can be on together, and their animations then run side by side. Optional
 * self-disabling after disableTimer seconds lets the object be enabled again later, which restarts
 * the whole sequence.
 */
using System.Collections;
using UnityEngine;

public class AnimateParticle : MonoBehaviour
{
    private Rigidbody rigidbody;

    [SerializeField]
    private bool isBoomerang, isRotate, isMoveCollider, isEnlarged;

    [SerializeField]
    private float speed, disableTimer;

    [SerializeField]
    private bool disableAfterAnimate, isEnlargeRadius;

    [SerializeField]
    private SphereCollider theCollider;

    [SerializeField]
    private Transform colliderFx;

    [SerializeField]
    private GameObject child;

    /// <summary>
    /// Current y and z scale of colliderFx during GoBigger, reset to zero in StartAnimate before
    /// each growth run.
    /// </summary>
    private float y, z;

    [SerializeField]
    private float targetDestination;

    [SerializeField]
    private float targetEnlarged;

    private Vector3 scaleCollider;

    float colliderMove;

    private void OnEnable()
    {
        StartCoroutine(StartAnimate());
    }

    private IEnumerator StartAnimate()
    {
        // Gameplay is checked once, before the delay; if it is off at enable time, nothing
        // animates until the object is enabled again.
        if (GameplayManager.Instance.IsGameplay())
        {
            yield return new WaitForSeconds(0.1f);

            if (isRotate)
            {
                LeanTween.rotateAroundLocal(this.gameObject, new Vector3(0, 1, 0), 359, speed).setEase(LeanTweenType.easeInQuad).
                                setFrom(new Vector3(0, 0, 0));
            }

            if (isBoomerang)
            {
                // Moves the child on local z from the origin to targetDestination and back,
                // repeating forever (-1 repeats).
                LeanTween.moveLocal(child, new Vector3(0, 0, targetDestination), speed).setEase(LeanTweenType.easeInQuad).
                                setFrom(Vector3.zero).setRepeat(-1).setLoopPingPong();
            }

            if (isMoveCollider)
            {
                LeanTween.moveLocal(child, new Vector3(0, 0, targetDestination), speed).setEase(LeanTweenType.easeInQuad).
                                setFrom(Vector3.zero);
            }

            if (disableAfterAnimate)
            {
                StartCoroutine(Disable());
            }

            if (isEnlarged)
            {
                y = 0;
                z = 0;
                scaleCollider = new Vector3(1, 0, 0);

                colliderFx.localScale = scaleCollider;

                StartCoroutine(GoBigger());
            }

            if(isEnlargeRadius)
            {
                theCollider.radius = 0.1f;

                StartCoroutine(StartEnlargeRadius());
            }
        }
    }

    public void SetRigidBody(Rigidbody rb)
    {
        this.rigidbody = rb;
    }

    private IEnumerator Disable()
    {
        yield return new WaitForSeconds(disableTimer);

        if (GameplayManager.Instance.IsGameplay())
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Grows colliderFx by 0.5 on y and z per step, at most one step per frame since the wait ends
    /// no earlier than the next frame. From zero, the twelfth step reaches 6, and the scale then
    /// snaps back to (1,0,0). Each step starts a fresh coroutine; if gameplay stops, the chain ends
    /// and the scale stays where it was.
    /// </summary>
    private IEnumerator GoBigger()
    {
        if (GameplayManager.Instance.IsGameplay())
        {
            yield return new WaitForSeconds(0.005f);

            if (GameplayManager.Instance.IsGameplay())
            {
                y += 0.5f;
                z += 0.5f;

                scaleCollider = new Vector3(1, y, z);

                colliderFx.localScale = scaleCollider;

                if (y < 6)
                {
                    StartCoroutine(GoBigger());
                }
                else if (y >= 6)
                {
                    scaleCollider = new Vector3(1, 0, 0);

                    colliderFx.localScale = scaleCollider;
                }
            }
        }
    }

    private IEnumerator StartEnlargeRadius()
    {
        if (GameplayManager.Instance.IsGameplay())
        {
            // Grows the radius by speed * 9 per step until it reaches targetEnlarged, which it can
            // overshoot: with speed 0.1 and a target of 2, the radius goes 0.1, 1.0, 1.9, 2.8 and
            // then stops.
            if (theCollider.radius < targetEnlarged)
            {
                yield return new WaitForSeconds(0.005f);
     
                if (GameplayManager.Instance.IsGameplay())
                {
                    theCollider.radius += speed * 9f;

                    if (theCollider.radius < targetEnlarged)
                    {
                        StartCoroutine(StartEnlargeRadius());
                    }
                }
            }
        }
    }
}
