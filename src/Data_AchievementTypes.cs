/*
 * Pairs an int id with a name. The wrapper exposes the pairs read-only through Collections.
 */
using UnityEngine;

[System.Serializable]
public class B_AchievementType {

	[SerializeField]
	private int id;

	[SerializeField]
	private string n;

	public int ID{
		get{ return id; }
		set{ id = value; }
	}
	public string Name{
		get{ return n; }
		set{ n = value; }
	}
}

[System.Serializable]
public class B_AchievementTypes {

	[SerializeField]
	private B_AchievementType[] c;

	public B_AchievementType[] Collections{
		get{ return c; }
	}
}
