/*
 * Spins its object one full turn per second about Z, at the same speed whatever the frame rate.
 */
using UnityEngine;

public class LoadingObject : MonoBehaviour {

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.forward *  Time.deltaTime * 360);
    }
}
