/*
 * VFX phase array; GetByID returns the first phase whose ID matches, or null.
 */
using UnityEngine;

[System.Serializable]
public class B_VfxPhases
{
    public B_VfxPhase[] Collections {get{ return c;}}
    public B_VfxPhase GetByID(int id)
    {
        foreach (B_VfxPhase b in c) if (b.ID == id) return b;
        return null;
    }
    [SerializeField] private B_VfxPhase[] c;
}
