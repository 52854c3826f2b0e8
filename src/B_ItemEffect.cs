/*
 * Holds one item effect row: an int ID, an item string ID, an int type and a formula string, each
 * property backed by a Unity-serialized short field.
 */
using UnityEngine;
using System;

[Serializable]
public class B_ItemEffect
{
    public int ID { get=>id; set => id = value; }
    public string ItemID { get=>iid; set => iid = value; }
    public int Type { get => t; set => t = value; }
    public string Formula { get=>f; set => f = value; }

    [SerializeField] private int id;
    [SerializeField] private string iid;
    [SerializeField] private int t;
    [SerializeField] private string f;
}
