/*
 * Two static short message type numbers: state is 100 and action is 101.
 */
using UnityEngine;

public class X_MsgType {

    public static short state = 100;
    public static short action = 101;
}
