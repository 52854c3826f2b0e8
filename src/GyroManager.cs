/*
 * Holds an Inspector-set list of prefab names for gyro players.
 */
using UnityEngine;

public class GyroManager : MonoBehaviour {

    [Header("Prefab Gyro Name [Resources -> Prefabs -> Gyro]")]
    public string[] gyroPlayerName;

}
