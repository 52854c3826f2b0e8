/*
 * P_News holds one news entry: title, content, publish and end dates as strings, and a deleted
 * flag. P_Newss wraps an array of entries in c so JsonUtility can fill it from an object holding
 * that array.
 */
using UnityEngine;

[System.Serializable]
public class P_News : P_Inspector
{
	[SerializeField]
	private string id;

	[SerializeField]
	private string t;

	[SerializeField]
	private string c;

	[SerializeField]
	private string pb;

	[SerializeField]
	private string ed;

	[SerializeField]
	private bool idd;

	/* getters and setter */
	public string ID { get { return id; } set { id = value; } }
	public string Title { get { return t; } set { t = value; } }
	public string Content { get { return c; } set { c = value; } }
	public string PublishDate { get { return pb; } set { pb = value; } }
	public string EndDate { get { return ed; } set { ed = value; } }
	public bool IsDeleted { get { return idd; } set { idd = value; } }
}

/// <summary>
/// P_Newss does not derive from P_Inspector, so it has neither print nor the JSON ToString.
/// </summary>
[System.Serializable]
public class P_Newss
{
	[SerializeField]
	private P_News[] c;

	public P_News[] Collections { get { return c; } }
}
