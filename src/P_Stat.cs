/*
 * Holds one stat change: value, modifier name, duration and skill detail ID. The modifier name
 * becomes an Enums.STAT_MODIFIER on first read.
 */
using UnityEngine;

[System.Serializable]
public class P_Stat : P_Inspector {
	[SerializeField]
	private int v;

	[SerializeField]
	private string s;

	[SerializeField]
	private float d;

	[SerializeField]
	private string sdi;

	/// <summary>
	/// mod has no SerializeField, so JsonUtility skips it and it starts as NONE after
	/// deserialization.
	/// </summary>
	private Enums.STAT_MODIFIER mod;

	/* getters and setters */
	public int Value { get { return v; } set { v = value; } }
	public string _StatModifier { set { s = value; } }
	public Enums.STAT_MODIFIER StatModifier { get { 
			// The cache is filled only on a name match, so an unknown s rescans the enum on each
			// read. Once a value is cached, later writes through _StatModifier do not change the
			// result.
			if ( mod == Enums.STAT_MODIFIER.NONE ) {
				foreach ( Enums.STAT_MODIFIER modi in System.Enum.GetValues(typeof(Enums.STAT_MODIFIER)) ) {
					if ( modi.ToString() == s ) {
						mod = modi;
						break;
					}
				}
			}

			return mod; 
		} 
	}
	public float Duration { get { return d; } set { d = value; } }
	public string SkillDetailID { get { return sdi; } set { sdi = value; } }
}
