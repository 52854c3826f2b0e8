/*
 * Plain holder pairing a sender name with a chat message.
 */
using UnityEngine;


public class ChatData
{
    public string name;
    public string message;
}
