/*
 * Skill range row with an int ID, a name and an int distance, each backed by a short serialized
 * field.
 */
using System;
using UnityEngine;

[Serializable]
public class B_SkillRange
{
    public int ID { get=>id; set=>id = value; }
    public string Name { get=>n; set=>n = value; }
    public int Distance { get=>di; set=>di = value;}

    [SerializeField] private int id;
    [SerializeField] private string n;
    [SerializeField] private int di;
}
