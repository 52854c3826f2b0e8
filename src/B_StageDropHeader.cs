/*
 * Drop header row naming a stage by string ID and holding int minimum and maximum drop slot
 * counts, stored as given with no check between them.
 */
using UnityEngine;
using System;

[Serializable]
public class B_StageDropHeader
{
    public int ID { get => id; set => id = value; }
    public string StageID { get=>sid;set=>sid = value; }
    public int MinimumDropSlot { get=>min; set=>min = value; }
    public int MaximumDropSlot { get=>max; set=>max = value; }

    [SerializeField] private int id;
    [SerializeField] private string sid;
    [SerializeField] private int min;
    [SerializeField] private int max;
}
