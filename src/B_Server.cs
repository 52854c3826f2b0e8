/*
 * Server entry with name, IPV4 and IPV6 strings and a status; the strings start empty and status
 * starts at NONE.
 */
using UnityEngine;

public class B_Server : P_Inspector
{
    public string Name = string.Empty;
    public string IPV4 = string.Empty;
    public string IPV6 = string.Empty;
    public SERVER_STATUS status;
    public enum SERVER_STATUS
    {
        NONE,
        UP,
        DOWN,
        MAINTENANCE
    }
}
