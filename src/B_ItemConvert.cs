/*
 * A data record holding an ID and two item strings, each property reading and writing a short
 * private field that Unity serializes.
 */
using UnityEngine;

public class B_ItemConvert : P_Inspector
{
    public string ID { get=>id; set=>id = value; }
    public string StrFromItems { get=>f; set=>f = value; }
    public string StrToItems { get=>t; set=>t = value; }

    [SerializeField] private string id;
    [SerializeField] private string f;
    [SerializeField] private string t;
}
