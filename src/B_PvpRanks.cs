/*
 * Wraps the serialized PvP rank array and offers no lookup method, only the array.
 */
using System;
using UnityEngine;

[Serializable]
public class B_PvpRanks
{
    public B_PvpRank[] Collections {get{ return c;}}

    [SerializeField] private B_PvpRank[] c;
}
