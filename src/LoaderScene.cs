/*
 * On start, loads the Main scene asynchronously, and the coroutine waits until loading finishes.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

public class LoaderScene : MonoBehaviour
{
	IEnumerator Start()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync("Main");
		yield return async;
	}
}
