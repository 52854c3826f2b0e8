/*
 * Stage row with a string ID and name, ints for rank, type, total waves, wave delay, drop ID and
 * cost, and strings for enemy IDs, unlock info and heal-after-wave data.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Stage
{
    public string ID { get => id; set => id = value; }
    public string Name { get=>n; set=>n = value; }
    public int Rank{get=>rk;set=>rk = value;}
    public int Type{get=>t;set=>t = value;}
    public int TotalWave{get=>w; set=>w = value;}
    public int WaveDelay{get=>de;set=>de = value;}
    public string EnemyIDs{get=>eids;set=>eids = value;}
    /// <summary>
    /// An int, the same type as B_StageDropHeader.ID, while that header refers back to a stage
    /// through a string StageID.
    /// </summary>
    public int DropID{get=>did;set=>did = value;}
    public int Cost{get=>ct; set=>ct = value;}
    public string UnlockInfo{get=>u;set=>u = value;}
    public string HealAfterWave{get=>haw;set=>haw = value;}

    [SerializeField] private string id;
    [SerializeField] private string n;
    [SerializeField] private int rk;
    [SerializeField] private int t;
    [SerializeField] private int w;
    [SerializeField] private int de;
    [SerializeField] private string eids;
    [SerializeField] private int did;
    [SerializeField] private int ct;
    [SerializeField] private string u;
    [SerializeField] private string haw;
}
