/*
 * Item type row of ID, name and color string; the properties read and write private fields that
 * Unity serializes under their short names.
 */
using System;

[Serializable]
public class B_ItemType
{
    public int ID { get=>id; set=>id = value; }
    public string Name { get=>n; set=>n = value; }
    public string Color { get=>c; set=>c = value; }

    [UnityEngine.SerializeField] private int id;
    [UnityEngine.SerializeField] private string n;
    [UnityEngine.SerializeField] private string c;
}
