/*
 * Holds skill names and descriptions as inspector-set public string arrays.
 */
using UnityEngine;

public class TextManager : SingletonMonoBehaviour<TextManager> {
    public string[] skillName;
    public string[] skillDesc;
}
