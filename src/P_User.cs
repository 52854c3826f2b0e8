using UnityEngine;

public class P_User : P_Inspector {
	[SerializeField]
	private int id;

	[SerializeField]
	private string uid;

	[SerializeField]
	private string n;

	[SerializeField]
	private int b;

	[SerializeField]
	private string lip;

	[SerializeField]
	private int pa;

	[SerializeField]
	private int e;

	[SerializeField]
	private long lue;

	[SerializeField]
	private int ain;

	[SerializeField]
	private int ts;

	[SerializeField]
	private int c;

	[SerializeField]
	private int nc = 1;

	/* quick note: all private properties are marked as serialized because it will
	 * be exposed on fox flash. so we only send what we really need
	 */

	/* getters and setter */
	public int ID { get { return id; } set { id = value; } }
	public string UniqueId { get { return uid; } set { uid = value; } }
	public string Nickname { get { return n; } set { n = value; } }
	public int Bit { get { return b; } set { b = value; } }
	public int Energy { get { return e; } set { e = value; } }
	public long LastUsedEnergy { get { return lue; } set { lue = value; } }
	public int AvatarIconName { get { return ain; } set { ain = value; } }
	public string LastIP { get { return lip; } set { lip = value; } }
	public int PendingAction { get { return pa; } set { pa = value; } }
	public int TutorialStep { get { return ts; } set { ts = value; } }
	public int Crystal { get { return c; } set { c = value; } }
	public int NC { set { nc = value; } }
	public bool IsNewConnection { get { return nc > 0 ? true : false; } } 
}
