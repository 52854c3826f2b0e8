/*
 * Rank entry with an int ID, a name and a color string, each property backed by a private
 * serialized field.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Rank
{
    public int ID {get=>id;set=>id = value;}
    public string Name {get=>n; set=>n = value;}
    public string Color {get=>c;set=>c=value;}

    [SerializeField] private int id;
    [SerializeField] private string n;
    [SerializeField] private string c;
}
