/*
 * Double-precision x, y, z triple that converts to a Unity Vector3 by casting each component to
 * float.
 */
using System;
using Enums;
using UnityEngine;

[Serializable()]
public class N_Vector3 : P_Inspector {
    public double x;
    public double y;
    public double z;

    //------------------------//
    public Vector3 toVector3() { return new Vector3((float)x, (float)y, (float)z); }
}
