/*
 * Holds audio type id/name pairs. GetByID scans them in order.
 */
using UnityEngine;

[System.Serializable]
public class B_AudioType {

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
public class B_AudioTypes {

	[SerializeField]
	private B_AudioType[] c;

	public B_AudioType[] Collections{
		get{ return c; }
	}

	/// <summary>
	/// Returns the first entry whose ID equals id, or null if none does. Inside the loop, c is the
	/// element and not the array.
	/// </summary>
	public B_AudioType GetByID(int id)
	{
		foreach(B_AudioType c in c)
		{
			if(c.ID == id)
				return c;
		}
		return null;
	}
}
