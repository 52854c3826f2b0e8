/*
 * Shop entry storing a from-item ID and quantity, a to-item ID and quantity, an int type, open and
 * close values, and a shop tab ID.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Shop
{
    public string ID {get=>id; set=>id = value;}
    public string FromItemID {get=>fid; set=>fid = value;}
    public int FromQuantity {get=>fq; set=>fq = value;}
    public string ToItemID {get=>tid; set=>tid = value;}
    public int ToQuantity {get=>tq; set=>tq = value;}
    public int Type {get=>t; set=>t = value;}
    /// <summary>
    /// Both date fields are 64-bit, so values beyond the int limit of about 2.1 billion round-trip
    /// without truncation.
    /// </summary>
    public long DateOpen {get=>op; set=>op = value;}
    public long DateClose {get=>cl; set=>cl = value;}
    public int ShopTabID {get=>st;set=>st = value;}

    [SerializeField] private string id;
    [SerializeField] private string fid;
    [SerializeField] private int fq;
    [SerializeField] private string tid;
    [SerializeField] private int tq;
    [SerializeField] private int t;
    [SerializeField] private long op;
    [SerializeField] private long cl;
    [SerializeField] private int st;
}
