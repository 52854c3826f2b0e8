/*
 * Carries an old and a new gyro ID string, both starting empty.
 */
using System;
using UnityEngine;

[Serializable]
public class P_ChangeGyroEquipped : P_Inspector
{
    public string oldGyro = string.Empty, newGyro = string.Empty;

    public P_ChangeGyroEquipped() { }
}
