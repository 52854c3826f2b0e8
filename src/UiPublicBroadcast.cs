/*
 * Toggles its own GameObject to show or hide, and forwards the input field's text to GameManager
 * when sending; Show leaves the dimmer and back button alone.
 */
using UnityEngine;
using TMPro;

public class UiPublicBroadcast : MonoBehaviour
{
    #region Variables
    [SerializeField] TMP_InputField inputField;
    [SerializeField] RectTransform frame;
    [SerializeField] GameObject sendButton;
    #endregion

    #region Methods
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();

        // The back handler depends on whether the home UI is active in the hierarchy, checked
        // after this popup has been deactivated.
        if (SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
        }
    }

    public void SendBroadcast()
    {
        // The text is passed exactly as typed, even when empty, and the field is not cleared
        // afterward.
        SingletonMonoBehaviour<GameManager>.Instance.SendPublicBroadcast(inputField.text);
    }
    #endregion
}
