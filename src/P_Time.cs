/*
 * Holds a single long time value, -1 until set.
 */
using UnityEngine;

public class P_Time : P_Inspector {

	public long time = -1;

	public P_Time () {
		
	}
}
