/*
 * Packet container that pairs a request code with a raw object, an ISFSObject, status and message
 * fields, and extra strings j to j3.
 */
using Enums;
using Sfs2X.Entities.Data;
using UnityEngine;

public class N_Packet : P_Inspector {

    //------------------------------//

    public object obj;
    public ISFSObject sfsObj;
    public N_Constants.REQUEST.CODE code;
    /// <summary>
    /// status and _msg start at -1, so a value that was never set differs from a real 0.
    /// </summary>
    public int status = -1;
    public string msg = string.Empty;
    public int _msg = -1;

    public string j = string.Empty;
    public string j1 = string.Empty;
    public string j2 = string.Empty;
    public string j3 = string.Empty;

    //------------------------------//
}
