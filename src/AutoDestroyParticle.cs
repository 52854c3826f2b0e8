/*
 * Destroys its object timer seconds after Start, or on the first frame gameplay is not running,
 * whichever comes first.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour
{
    [SerializeField]
    private int timer;

    private void Start()
    {
        StartCoroutine(DestroyObject(timer));
    }

    private void Update()
    {
        if(!GameplayManager.Instance.IsGameplay())
        {
            Destroy(this.gameObject);
        }
    }

    public IEnumerator DestroyObject(float delay)
    {
        yield return new WaitForSeconds(delay);

        // An object that is inactive when the delay ends is left alone.
        if (gameObject.activeInHierarchy)
        {
            Destroy(this.gameObject);
        }
    }
}
