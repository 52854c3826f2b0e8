/*
 * Each frame, checks whether Escape is held and reads GameManager's tutorial flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackOnDevice : MonoBehaviour
{
    #region INSPECTOR_REFS
    [SerializeField] private Button button;
    #endregion

    #region UNITY_CALLBACKS
    void Update()
    {
        // GetKey stays true on every frame the key is held, not just the first.
        if (Input.GetKey(KeyCode.Escape))
        {
            if(!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
            {

            }
            return;
        }
    }
    #endregion
}
