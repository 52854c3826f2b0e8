/*
 * Social entry with nickname, user ID, status, online flag, avatar icon name and last login time
 * in serialized fields. Status can be read as a raw int or as Enums.SOCIAL_STATUS, and both views
 * share st.
 */
using System;
using Enums;
using UnityEngine;

//------------------------------//

[Serializable()]
public class N_Social : P_Inspector {
    //------------------------------//
    [SerializeField] string nn;
    [SerializeField] int id;
    [SerializeField] int st;
    [SerializeField] int io;
    [SerializeField] string ain;
    [SerializeField] long lla;

    //------------------------------//
    public string Nickname { get { return nn; } set { nn = value; } }
    public int UserID { get { return id; } set { id = value; } }
    public int Status { get { return st; } set { st = value; } }
    public string AvatarIconName { get { return ain; } set { ain = value; } }
    public long LastLoginAt { get { return lla; } set { lla = value; } }
    /// <summary>
    /// IO is write-only; callers read the value back through IsOnline.
    /// </summary>
    public int IO { set { io = value; } }

    //------------------------------//
    public bool IsOnline { get { return io == 1 ? true : false; } }
    /// <summary>
    /// The cast does no range check, so an st value outside the enum converts unchanged.
    /// </summary>
    public Enums.SOCIAL_STATUS STATUS { get { return (Enums.SOCIAL_STATUS) st; } set { st = (int)value; } }
}
