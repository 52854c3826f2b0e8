/*
 * Serializable holder for the mission array, read only through Collections.
 */
using UnityEngine;
using System;

[Serializable]
public class B_Missions : P_Inspector
{
    public B_Mission[] Collections { get => c; }

    [SerializeField] private B_Mission[] c;
}
