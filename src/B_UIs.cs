/*
 * Holds UI text entries and returns the content of the first entry whose name equals the argument;
 * if none matches or the array is null, the name itself comes back.
 */
using System;
using UnityEngine;

[Serializable]
public class B_UIs
{
    public B_UI[] Collections { get => c; }
    public string GetContentByName(string name)
    {
        if (c != null)
        {
            foreach (B_UI u in c) if (u.Name == name) return u.Content;
        }
        return name;
    }
    [SerializeField] private B_UI[] c;
};
