/*
 * Movement record holding an int m plus position and force as N_Vector3, filled from Unity Vector3
 * values with rounding.
 */
using System;
using Enums;
using UnityEngine;

[Serializable()]
public class N_Movement : P_Inspector {
    //------------------------------//
    public int m;

    public N_Vector3 p = new N_Vector3();

    public N_Vector3 f = new N_Vector3();

    //------------------------------//
    public void setPosition(Vector3 position)
    {
        // Position keeps 3 decimals, so an x of 1.23456 is stored as 1.235, while setForce keeps
        // only 2.
        this.p.x = Math.Round(position.x,3);
        this.p.y = Math.Round(position.y, 3);
        this.p.z = Math.Round(position.z, 3);
    }

    public void setForce(Vector3 force)
    {
        this.f.x = Math.Round(force.x, 2);
        this.f.y = Math.Round(force.y, 2);
        this.f.z = Math.Round(force.z, 2);
    }
}
