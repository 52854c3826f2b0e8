using UnityEngine;

[System.Serializable]
public class P_Inspector {
	public P_Inspector() {}
	public void print() {
        server.SLogger.Inspector(JsonUtility.ToJson(this));
	}
	public string ToString() {
		return JsonUtility.ToJson(this);
	}
}
