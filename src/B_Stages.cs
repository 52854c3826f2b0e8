/*
 * Serializable wrapper exposing the stage array through Collections.
 */
using System;
using UnityEngine;

[Serializable]
public class B_Stages
{
    public B_Stage[] Collections { get => c; }
    [SerializeField] private B_Stage[] c;
}
