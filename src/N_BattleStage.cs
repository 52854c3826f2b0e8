/*
 * N_BattleStage holds one actor-to-target step: indexes, damage, HP, alive flags and charge power.
 * N_BattleStages wraps an array of these steps in field c so JsonUtility can fill it.
 */
using UnityEngine;

[System.Serializable]
public class N_BattleStage : P_Inspector {

	[SerializeField]
	private int ia;

	[SerializeField]
	private int dd;

	[SerializeField]
	private int hp;

	[SerializeField]
	private int it;

	[SerializeField]
	private bool iaa;

	[SerializeField]
	private bool iat;

	[SerializeField]
	private int cp;

	/* getters and setters */
	public int IndexActor { get { return ia; } set { ia = value; } }
	public int Damage { get { return dd; } set { dd = value; } }
	public int HP { get { return hp; } set { hp = value; } }
	public int IndexTarget { get { return it; } set { it = value; } }
	public bool IsAliveActor { get { return iaa; } set{ iaa = value; } }
	public bool IsAliveTarget { get { return iat; } set{ iat = value; } }
	public int ChargePower { get { return cp; } set { cp = value; } }
}

[System.Serializable]
public class N_BattleStages : P_Inspector {

	/// <summary>
	/// Collections has no setter, so c stays null until JSON deserialization fills it.
	/// </summary>
	[SerializeField]
	private N_BattleStage[] c;

	/* getter */
	public N_BattleStage[] Collections { get { return c; } }
}
