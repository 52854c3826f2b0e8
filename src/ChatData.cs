using UnityEngine;

using X_Lib;
using Stickies.Common;
using client;
using server = Stickies.Common;

public class ChatData
{
    public string name;
    public string message;
}
