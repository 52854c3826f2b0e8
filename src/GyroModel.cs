/*
 * Spins the object one full turn per rotTime seconds in a repeating loop. The tween id is kept in
 * lt so that each restart cancels the previous spin.
 */
using UnityEngine;

public class GyroModel : MonoBehaviour
{
    [SerializeField]
    private GameObject model;

    [SerializeField]
    private float rotTime = 1.0f;

    private int lt;

    public void SetRotSpeed(float rotTime)
    {
        this.rotTime = rotTime;

        LeanTween.cancel(gameObject, lt);
        // Restarts around world up, whereas Start uses the local up axis.
        lt = LeanTween.rotateAround(gameObject, Vector3.up, 360, this.rotTime).setLoopClamp().uniqueId;
    }

    void Start()
    {
        LeanTween.cancel(gameObject, lt);
        lt = LeanTween.rotateAroundLocal(gameObject, Vector3.up, 360, rotTime).setLoopClamp().uniqueId;
    }
}
