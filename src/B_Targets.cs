/*
 * Target array; GetByID scans in order and returns the first matching target, or null.
 */
using UnityEngine;

[System.Serializable]
public class B_Targets
{
    public B_Target[] Collections {get{return c;}}
    public B_Target GetByID(int id)
    {
        foreach (B_Target t in c) if (t.ID == id) return t;
        return null;
    }
    [SerializeField] private B_Target[] c;
}
