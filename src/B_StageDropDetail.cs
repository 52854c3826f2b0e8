/*
 * Drop detail row tying an item string ID, a quantity and a rate to a drop header through an int
 * header ID, the same type as B_StageDropHeader.ID.
 */
using System;
using UnityEngine;

[Serializable]
public class B_StageDropDetail
{
    public int ID { get=>id; set=>id = value; }
    public int DropHeaderID { get=>hid; set=>hid = value; }
    public string ItemID { get=>iid; set => iid = value; }
    public int ItemQuantity { get=>q; set => q = value; }
    public int ItemRate { get=>r; set => r = value; }

    [SerializeField] private int id;
    [SerializeField] private int hid;
    [SerializeField] private string iid;
    [SerializeField] private int q;
    [SerializeField] private int r;
}
