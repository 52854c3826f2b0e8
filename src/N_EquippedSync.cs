/*
 * Carries four public string fields, IE, GE, ACE and NSP, and has no logic.
 */
using UnityEngine;
using Enums;

public class N_EquippedSync : P_Inspector
{

    public string IE;
    public string GE;
    public string ACE;
    public string NSP;
}
