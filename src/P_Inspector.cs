/*
 * Base class: ToString returns the instance as JsonUtility JSON, and print passes that JSON to
 * server.SLogger.Inspector.
 */
using UnityEngine;

[System.Serializable]
public class P_Inspector {
	public P_Inspector() {}
	public void print() {
        server.SLogger.Inspector(JsonUtility.ToJson(this));
	}
	public override string ToString() {
		return JsonUtility.ToJson(this);
	}
}
