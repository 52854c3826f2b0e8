/*
 * Skill header row with a string ID, an int action ID, a name, a description, a VFX string and an
 * int cooldown; its string ID has the same type as B_SkillDetail.HeaderID.
 */
using System;
using UnityEngine;

[Serializable]
public class B_SkillHeader
{
    public string ID { get=>id;set=>id = value; }
    public int ActionID { get=>a; set=>a = value;}
    public string Name { get=>n; set=>n = value; }
    public string Description { get=>d; set=>d = value; }
    public string SkillVfx { get=>s; set=>s = value; }
    public int Cooldown { get=>cd; set=>cd = value;}

    [SerializeField] private string id;
    [SerializeField] private int a;
    [SerializeField] private string n;
    [SerializeField] private string d;
    [SerializeField] private string s;
    [SerializeField] private int cd;
}
