/*
 * PvP rank entry pairing an int ID with a name, with an explicit empty constructor.
 */
using UnityEngine;
using System;

[Serializable]
public class B_PvpRank
{
    public int ID { get=>id; set => id = value; }
    public string Name { get=>n; set=>n = value;}

    [SerializeField] private int id;
    [SerializeField] private string n;

    public B_PvpRank() {}
};
