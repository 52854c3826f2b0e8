/*
 * Holds entity id/name pairs in a serializable wrapper array c, exposed read-only through
 * Collections.
 */
using UnityEngine;

[System.Serializable]
public class B_Entity {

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
public class B_Entities {

	[SerializeField]
	private B_Entity[] c;

	public B_Entity[] Collections{
		get{ return c; }
	}
}
