/*
 * Unless NativeRes is set, Awake switches to fullscreen at a reduced resolution.
 */
using UnityEngine;

public class SetGameResolution : MonoBehaviour
{

    public bool NativeRes = true;

    void Awake()
    {
        if (NativeRes) return;
        // Each side is scaled by 0.1 and rounded; for example, 1920×1080 becomes 192×108.
        Screen.SetResolution(Mathf.RoundToInt(Screen.width * 0.1f), Mathf.RoundToInt(Screen.height * 0.1f), true);
    }
}
