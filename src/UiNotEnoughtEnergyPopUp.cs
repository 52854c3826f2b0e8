/*
 * Pop-up shown for a lack of energy, offering Quit, watch and GoToShop. Show scales the frame in
 * and writes the required energy a moment later. After a lost game it also shows the quit button
 * and moves the dimmer to this pop-up, and the device back button is bound to Quit. Each of the
 * three exit methods calls Hide first, which deactivates the pop-up and clears the dimmer. Quit
 * and GoToShop then rebind the back button to the header's back action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiNotEnoughtEnergyPopUp : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI lblEnergyValue= default;
    [SerializeField] TextMeshProUGUI lblPackValue=default;
    [SerializeField] GameObject shopFrame=default;
    [SerializeField] GameObject adsFrame=default;
    [SerializeField] GameObject quitButton=default;

    [SerializeField] RectTransform frame=default;

    public void Show(int requiredEnergy, bool isLose = false)
    {
        this.gameObject.SetActive(true);
        LeanTween.scale(frame, new Vector3(1f, 1f, 1f), 0.2f).setFrom(new Vector3(0f, 0f, 0f));
        // Delayed 0.1 s; a requiredEnergy of 0 leaves the label's previous text.
        StartCoroutine(SetValueText(requiredEnergy));

        if (isLose)
        {
            quitButton.SetActive(true);
            // Waits out the 0.2 s scale-in before reparenting the dimmer to this pop-up.
            StartCoroutine(SetParentDimmer());
        }
        else if (!isLose)
        {
            quitButton.SetActive(false);
        }
      
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Quit);
    }

    IEnumerator SetParentDimmer()
    {
        yield return new WaitForSeconds(0.2f);
        SingletonMonoBehaviour<UIManager>.Instance.SetParentDimmer(transform, true);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.ResetDimmerPosition();
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
        LeanTween.scale(frame, new Vector3(0f, 0f, 0f), 0.2f).setFrom(new Vector3(1f, 1f, 1f));
    }

    public void Quit()
    {
        Hide();
        // Ends the current game through the win/lose pop-up, returns to Home and rebinds the back
        // button to the header's.
        SingletonMonoBehaviour<UIManager>.Instance.GetWinLosePopUp().QuitGame();
        SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home, true);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }

    public void watch()
    {
        Hide();
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
    }
    IEnumerator SetValueText(int requiredEnergy)
    {
        yield return new WaitForSeconds(0.1f);
        if (requiredEnergy != 0 && lblEnergyValue != null)
        {
            lblEnergyValue.text = requiredEnergy.ToString();
        }
    }
    public void GoToShop()
    {
        Hide();

        // When the shop is already the active menu, this only switches to the elite section.
        // Otherwise the shop and in-app purchases are both refreshed, each with a callback that on
        // success sets the Elite state and opens the shop. Each callback turns the loading
        // indicator off whether or not it succeeded.
        if (SingletonMonoBehaviour<UIManager>.Instance.GetMenuActive() == SingletonMonoBehaviour<UIManager>.Instance.GetShop().gameObject)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetShop().ShowEliteShop();
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            SingletonMonoBehaviour<GameManager>.Instance.RefreshShop((isSuccess) =>
            {
                if (isSuccess)
                {
                    SingletonMonoBehaviour<UIManager>.Instance.GetShop().stateShowed = UiShopMenu.ShopState.Elite;
                    SingletonMonoBehaviour<UIManager>.Instance.ShowShopMenu();
                }
                else
                {

                }
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
            });

            SingletonMonoBehaviour<GameManager>.Instance.RefreshIAP(OnShopRefreshedToElite);
        }
        // When this pop-up was opened over the win/lose screen, that screen is also closed, the
        // header is shown and the game is ended.
        if (SingletonMonoBehaviour<UIManager>.Instance.GetWinLosePopUp().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetWinLosePopUp().Hide();
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().Show();
            SingletonMonoBehaviour<UIManager>.Instance.GetWinLosePopUp().QuitGame();
        }
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }

    /// <summary>
    /// Same handling as the RefreshShop callback above, used for the IAP refresh.
    /// </summary>
    private void OnShopRefreshedToElite(bool isSuccess)
    {
        if (isSuccess)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetShop().stateShowed = UiShopMenu.ShopState.Elite;
            SingletonMonoBehaviour<UIManager>.Instance.ShowShopMenu();
        }
        else
        {
        }
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }
}
