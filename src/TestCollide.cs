/*
 * When a trigger is entered, checks whether the other object's Gyro is an enemy.
 */
using UnityEngine;

public class TestCollide : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Gyro gyro = other.GetComponent<Gyro>();
        if (gyro != null && gyro.Type == GyroType.Enemy)
        {
        }
    }
}
