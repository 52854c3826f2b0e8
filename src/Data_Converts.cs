/*
 * Describes a conversion from one item ID to another. The wrapper can look a conversion up by its
 * own ID.
 */
using UnityEngine;

[System.Serializable]
public class B_Convert {

	[SerializeField]
	private string id;

	[SerializeField]
	private string fid;

	[SerializeField]
	private string tid;

	public string ID{
		get{ return id; }
		set{ id = value; }
	}
	public string FromItemID{
		get{ return fid; }
		set{ fid = value; }
	}
	public string ToItemID{
		get{ return tid; }
		set{ tid = value; }
	}
}

[System.Serializable]
public class B_Converts {

	[SerializeField]
	private B_Convert[] c;

	public B_Convert[] Collections{
		get{ return c; }
	}

	/// <summary>
	/// Compares IDs as case-sensitive strings and returns the first match or null. The loop throws
	/// if the array c is null.
	/// </summary>
	public B_Convert GetByID(string id)
	{
		foreach(B_Convert o in c)
		{
			if(o.ID == id)
				return o;
		}
		return null;
	}
}
