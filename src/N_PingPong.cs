/*
 * Holds a latency value that stays -1 until one is stored.
 */
using System;
using Enums;
using UnityEngine;

[Serializable()]

public class N_PingPong : P_Inspector {
    public int latency = -1;
}
