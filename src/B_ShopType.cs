/*
 * Shop type row pairing an int ID with a name string.
 */
using System;
using UnityEngine;

[Serializable]
public class B_ShopType
{
    public int ID {get=>id; set=>id = value;}
    public string Name {get=>n;set=>n = value;}

    [SerializeField] private int id;
    [SerializeField] private string n;
}
