/*
 * Describes a purchasable product keyed by SKU, with its contents kept as one unparsed Items
 * string.
 */
using UnityEngine;

[System.Serializable]
public class B_IAP {

	[SerializeField]
	private string s;

	[SerializeField]
	private string n;

	[SerializeField]
	private string d;

	[SerializeField]
	private string it;

	public string SKU{
		get{ return s; }
		set{ s = value; }
	}
	public string Name{
		get{ return n; }
		set{ n = value; }
	}
	public string Description{
		get{ return d; }
		set{ d = value; }
	}
	public string Items{
		get{ return it; }
		set{ it = value; }
	}
}

[System.Serializable]
public class B_IAPs {

	[SerializeField]
	private B_IAP[] c;

	public B_IAP[] Collections{
		get{ return c; }
	}

	/// <summary>
	/// Matches the id argument against SKU, since the record has no separate ID field, and returns
	/// null when nothing matches.
	/// </summary>
	public B_IAP GetByID(string id)
	{
		foreach(B_IAP c in c)
		{
			if(c.SKU == id)
				return c;
		}
		return null;
	}

}
