/*
 * Holds one chat message: sender and receiver IDs, the text, a long timestamp and an avatar icon
 * name, all under short serialized field names.
 */
using UnityEngine;

public class N_Chat : P_Inspector {

	[SerializeField]
	private string sid;

	[SerializeField]
	private string rid;

	[SerializeField]
	private string m;

	[SerializeField]
	private long ts;

	[SerializeField]
	private string ain;

	/* getters and setters */
	public string Sender { get { return sid; } set { sid = value; } }
	public string Receiver { get { return rid; } set { rid = value; } }
	/// <summary>
	/// AvatarIconName is a string here, while P_User exposes an int under the same name.
	/// </summary>
	public string AvatarIconName { get { return ain; } set { ain = value; } }
	public string Message { get { return m; } set { m = value; } }
	public long Timestamp { get { return ts; } set { ts = value; } }
}
