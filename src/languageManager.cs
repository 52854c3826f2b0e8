/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class languageManager : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	
	}
}
