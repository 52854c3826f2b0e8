/*
 * Profile of an inspected user, kept in short serialized fields behind properties. It also has a
 * public AugChipEquipped array that nothing in this class fills.
 */
using Enums;
using UnityEngine;

//------------------------------//
public class N_UserInspect : P_Inspector
{
    //------------------------------//
    [SerializeField] int id;
    [SerializeField] string nn;
    [SerializeField] int ain;
    [SerializeField] string g;
    [SerializeField] string ac;
    [SerializeField] int tb;
    [SerializeField] int w;
    [SerializeField] int wr;
    /// <summary>
    /// r backs Rank and rt backs Rating, so take care not to swap these similar names.
    /// </summary>
    [SerializeField] int r;
    [SerializeField] int rt;

    //------------------------------//
    public int ID { get { return id; } set { id = value; } }
    public int TotalBattle { get { return tb; } set { tb = value; } }
    public int Win { get { return w; } set { w = value; } }
    public int Rating { get { return rt; } set { rt = value; } }
    public int Rank { get { return r; } set { r = value; } }
    /// <summary>
    /// WinRate is an int, so any stored rate has no fractional part.
    /// </summary>
    public int WinRate { get { return wr; } set { wr = value; } }

    //------------------------------//
    public string Nickname { get { return nn; } set { nn = value; } }
    public int AvatarIconName { get { return ain; } set { ain = value; } }
    public string Gyro { get { return g; } set { g = value; } }
    /// <summary>
    /// StrAugChips keeps the chips as a raw string, and nothing here builds AugChipEquipped from
    /// it.
    /// </summary>
    public string StrAugChips { get { return ac; } set { ac = value; } }

    //------------------------------//
    public P_AugChipEquipped[] AugChipEquipped;
}
