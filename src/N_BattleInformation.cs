/*
 * Holds four battle figures as serialized private ints behind public properties, so JsonUtility
 * writes the short field names bt, dd, dt and hl, not the property names.
 */
using UnityEngine;

public class N_BattleInformation : P_Inspector {

    [SerializeField]
    private int bt;

    [SerializeField]
    private int dd;

    [SerializeField]
    private int dt;

    [SerializeField]
    private int hl;

    /* getters and setters */
    public int BattleTime { get { return bt; } set { bt = value; } }
    public int DamageDealt { get { return dd; } set { dd = value; } }
    public int DamageTaken { get { return dt; } set { dt = value; } }
    public int HealthLeft { get { return hl; } set { hl = value; } }
}
