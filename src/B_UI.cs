/*
 * UI text row pairing a name with its content string.
 */
using UnityEngine;

[System.Serializable]
public class B_UI
{
    public string Name {get=>n;set=>n = value;}
    public string Content {get=>co;set=>co=value;}

    [SerializeField] private string n;
    [SerializeField] private string co;
}
