/*
 * Wraps one equipped P_Gyro in obj, which starts null.
 */
using UnityEngine;

public class P_GyroEquipped : P_Inspector {

    public P_Gyro obj;

	public P_GyroEquipped () {}
}
