/*
 * Client-side enums: whether a node acts as server or client, client connection state, connection
 * events, a battle command, and actions.
 */
using UnityEngine;

public class EnumsClient
{
	public EnumsClient() {
	}

	public enum ACT_AS
    {
		NONE = 0,
		SERVER = 1,
		CLIENT = 2
    }

    public enum CLIENT_STATE
    {
        NONE = 0,
        CONNECTED = 1,
        READY = 2,
    }

    public enum EVENTS
    {
        NONE = 0,
        SERVER_CONNECTED = 1,
        CLIENT_CONNECTED = 2,
        SERVER_READY = 3,
        CLIENT_READY = 4
    }

    public enum SHADOW_BATTLE_COMMAND
    {
        NONE = 0,
        GET_REWARDS = 1
    }

    public enum _ACTION
    {
        NONE = 0,
        SHUTDOWN = 1,
        /// <summary>
        /// HEARTBEAT jumps to 101, so _ACTION values are not contiguous and cannot serve as array
        /// indexes.
        /// </summary>
        HEARTBEAT = 101
    }
}
