/*
 * Chat message origin, plus ChatItem pairing message text with display colour.
 */
using UnityEngine;

public enum ChatType
{
    None,
    Other,
    Self
}
public struct ChatItem
{
    public string msg;
    public Color color;
}
