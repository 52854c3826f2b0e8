/*
 * Serializable records for a list of apps. Values are held in private SerializeField fields, so
 * JsonUtility reads and writes them under the keys Platform, Package, Title, Description and URL.
 * Public properties expose them under App-prefixed names.
 */
using System;
using UnityEngine;

[Serializable]
public class B_App {
    [SerializeField] private int Platform;
    [SerializeField] private string Package;
    [SerializeField] private string Title;
    [SerializeField] private string Description;
    [SerializeField] private string URL;
    
    public int AppPlatform { get { return Platform; } set { Platform = value; } }
    public string AppPackage { get { return Package; } set { Package = value; } }
    public string AppTitle { get { return Title; } set { Title = value; } }
    public string AppDescription { get { return Description; } set { Description = value; } }
    public string AppURL { get { return URL; } set { URL = value; } }
}

[Serializable]
public class B_Apps
{
    /// <summary>
    /// Its serialized key is apps; the array is null if that key is absent from the source JSON.
    /// </summary>
    [SerializeField] private B_App[] apps;
    public B_App[] Apps { get { return apps; } }
}
