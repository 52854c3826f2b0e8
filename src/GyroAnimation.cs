/*
 * Bobs the object endlessly, moving from its starting local position 8 units down and back over a
 * one-second ping-pong loop that begins in Start.
 */
using UnityEngine;

public class GyroAnimation : MonoBehaviour
{    
    void Start()
    {
        Vector3 tempPosition = transform.localPosition;
        LeanTween.moveLocal(gameObject, new Vector3(tempPosition.x, tempPosition.y - 8, tempPosition.z), 1).setEase(LeanTweenType.pingPong).setFrom(new Vector3(tempPosition.x, tempPosition.y, tempPosition.z)).setRepeat(-1).setLoopPingPong();
    }
}
