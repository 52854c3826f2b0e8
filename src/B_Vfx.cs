/*
 * VFX row with a string ID, a name, an int type and phase, local position and scale as strings,
 * and a sound name. Type and phase have the same int type as the IDs of B_VfxType and B_VfxPhase,
 * and position and scale stay text, so turning them into vectors needs parsing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class B_Vfx
{
    public string ID { get=>id; set=>id = value; }
    public string Name {get=>n;set=>n = value;}
    public int Type {get=>t;set=>t = value;}
    public int Phase {get=>p;set=>p = value;}
    public string LocalPosition {get=>lp;set=>lp = value;}
    public string LocalScale {get=>ls;set=>ls = value;}
    public string SfxName {get=>sn;set=>sn = value;}

    [SerializeField] private string id;
    [SerializeField] private string n;
    [SerializeField] private int t;
    [SerializeField] private int p;
    [SerializeField] private string lp;
    [SerializeField] private string ls;
    [SerializeField] private string sn;
}
