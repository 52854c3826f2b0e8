/*
 * Sets an Image's fill to current divided by max; for example, 3 of 4 gives 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHorizontalBar : MonoBehaviour
{
    [SerializeField]
    public Image horizontalBar;

    public void SetProgress(int current,int max)
    {
        float beaks = (float)current / (float)max;
        horizontalBar.fillAmount = beaks;
    }
}
