/*
 * Holds error type id/name pairs in a serializable wrapper array c, exposed read-only through
 * Collections.
 */
using UnityEngine;

[System.Serializable]
public class B_ErrorType {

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
public class B_ErrorTypes {

	[SerializeField]
	private B_ErrorType[] c;

	public B_ErrorType[] Collections{
		get{ return c; }
	}
}
