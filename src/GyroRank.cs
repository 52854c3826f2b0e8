/*
 * Gyro rank values with fixed numbers 0 to 4, with None as 0.
 */
using server;
using UnityEngine;

public enum GyroRank
{
    None = 0,
    Kilo = 1,
    Mega = 2,
    Giga = 3,
    Owned = 4
}
