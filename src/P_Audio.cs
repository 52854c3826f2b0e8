/*
 * Builds from a B_Audio by copying its ID and name and resolving its type through the client's
 * database manager, which must exist before construction.
 */
using UnityEngine;

public class P_Audio : P_Inspector
{
    public B_AudioType type;
    public string id = string.Empty, name = string.Empty;

    public P_Audio(B_Audio audio)
    {
        id = audio.ID;
        name = audio.Name;
        type = X_Client.Instance.DatabaseManager.audioTypes.GetByID(audio.Type);
    }
}
