/*
 * Holds a shared zero vector and identity rotation for reuse.
 */
using UnityEngine;

public static class Global
{
    public static readonly Vector3 v3zero = new Vector3(0, 0, 0);
    public static readonly Quaternion qIdentity = new Quaternion(0, 0, 0, 1);
}
