/*
 * Links a gyro header ID to three stage IDs and three matching part IDs. The wrapper holds the
 * links in array c.
 */
using UnityEngine;

[System.Serializable]
public class B_GyroEvo {

	[SerializeField]
	private string gh;

	[SerializeField]
	private string kid;

	[SerializeField]
	private string mid;

	[SerializeField]
	private string gid;

	[SerializeField]
	private string mp;

	[SerializeField]
	private string gp;

	/// <summary>
	/// Only kp starts as an empty string. An instance made with new therefore returns empty from
	/// KiloPartID but null from the other part IDs.
	/// </summary>
	[SerializeField]
	private string kp = string.Empty;

	public string GyroHeaderID{
		get{ return gh; }
		set{ gh = value; }
	}
	public string KiloID{
		get{ return kid; }
		set{ kid = value; }
	}
	public string MegaID{
		get{ return mid; }
		set{ mid = value; }
	}
	public string GigaID{
		get{ return gid; }
		set{ gid = value; }
	}
	/// <summary>
	/// Declaration order differs from property order: kp is declared last, so match properties to
	/// fields by name, not by position.
	/// </summary>
	public string KiloPartID{
		get{ return kp; }
		set{ kp = value; }
	}
	public string MegaPartID{
		get{ return mp; }
		set{ mp = value; }
	}
	public string GigaPartID{
		get{ return gp; }
		set{ gp = value; }
	}
}

[System.Serializable]
public class B_GyroEvos {

	[SerializeField]
	private B_GyroEvo[] c;

	public B_GyroEvo[] Collections{
		get{ return c; }
	}
}
