/*
 * Drives the top-of-screen header: it fills the name, avatar, currency, energy, latency, battery
 * and server-time widgets from UserDataManager, and forwards shop, settings, profile and help taps
 * to the UIManager and GameManager singletons. The energy-pack flow runs ShowChooseEnergy to build
 * the picker, CheckEnergyPopUpButton to store the chosen pack in energyId, and UnpackEnergy to
 * request the item use. UnpackSucces then receives the amount, opens the result popup, and updates
 * energy and pack counts. Popups are moved under the main canvas while open and back under the
 * header when closed. The device back button is cleared, then rebound to the matching close
 * method, then restored to OnBtnBackClicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiHeader : MonoBehaviour
{
    public GameObject settingsButton;
    public UnityEngine.UI.Button backButton;

    [SerializeField] private UiTextPopUp textPopUp;

    [SerializeField] private RectTransform dimmerMenu;	

    [SerializeField] private TextMeshProUGUI lblPlayerName;
    [SerializeField] private TextMeshProUGUI lblAmountEnergy;
    [SerializeField] private TextMeshProUGUI lblAmountBit;
    [SerializeField] private Image iconGyroEquipped;
    [SerializeField] private Image iconAvatar;
    [SerializeField] private RectTransform equippedGyorFrame;

    [SerializeField] private TextMeshProUGUI lblAmountCrystal;
    [SerializeField] private Image signal;
    [SerializeField] private GameObject noSignal;
    [SerializeField] private TextMeshProUGUI lblLatency;
    [SerializeField] private ParticleSystem signalFx;
    [SerializeField] private Image batteryImage;

    [SerializeField] private GameObject timerObject;
    [SerializeField] private TextMeshProUGUI lblTimer;
    public int latencyPing;

    /// <summary>
    /// The pack picker and the result popup; energyFull and energyRefill are the two alternative
    /// messages inside the result popup.
    /// </summary>
    [SerializeField] GameObject energyPopUp;
    [SerializeField] GameObject gotEnergyPopUp;
    [SerializeField] GameObject energyFull;
    [SerializeField] GameObject energyRefill;
    [SerializeField] RectTransform containerEnergy;
    ItemList[] itemList;

    [SerializeField] ItemList energyPrefab;
    [SerializeField] private GameObject buttonOn;
    [SerializeField] private GameObject buttonOff;

    [SerializeField] private TextMeshProUGUI labelEnergyPackName;
    [SerializeField] private TextMeshProUGUI labelEnergyPackDesc;
    [SerializeField] private TextMeshProUGUI labelEnergyFilled;

    [SerializeField] UiNotification uiNotification;
    [SerializeField] TextMeshProUGUI labelTimeServer;

    /// <summary>
    /// energyId holds the pack picked in CheckEnergyPopUpButton and is read by UnpackEnergy and
    /// UnpackSucces; energyGot is written by UnpackSucces before OpenGotEnergyPopUp shows it.
    /// </summary>
    string energyId;
    int energyGot;

    bool isTimerActive;
    /// <summary>
    /// True while either energy popup is open; set by the open methods and cleared by the close
    /// methods.
    /// </summary>
    public bool isEnergyPopUpOpened = false;

    public Action OnBtnBackClicked;

    /// <summary>
    /// Reads the string as milliseconds since the Unix epoch and shows it as local 12-hour time,
    /// lowercased (for example "03:05 pm"); Int64.Parse throws on text that is not an integer.
    /// </summary>
    public void SetTimeServer(string set)
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime timestamp = epoch.AddMilliseconds(Int64.Parse(set)).ToLocalTime();

        labelTimeServer.text = timestamp.ToString("hh:mm tt").ToLower();

    }

    public void SetData()
    {
        // Unity cannot start a coroutine on an inactive object, so the delayed refresh only runs
        // while shown; OnEnable covers the inactive case.
        if (gameObject.activeInHierarchy)
            StartCoroutine(SetTextHeader());
        // An AvatarId of 0 leaves the current avatar sprite in place.
        if (UserDataManager.AvatarId != 0) 
        { 
            string spriteAvatarName = SingletonMonoBehaviour<UIManager>.Instance.GetAvatarIconName(UserDataManager.AvatarId);

            iconAvatar.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(spriteAvatarName);
        }

        SetEnergy();
    }

    private void OnEnable()
    {
        SetText();
    }

    private void SetText()
    {
        if (!string.IsNullOrEmpty(UserDataManager.Nickname))
            lblPlayerName.text = UserDataManager.Nickname.ToUpper();

        // Both branches produce the number's text, so zero shows as "0".
        if (UserDataManager.Bit != 0)
            lblAmountBit.text = UserDataManager.Bit.ToString();
        else
            lblAmountBit.text = 0.ToString();

        if (UserDataManager.Crystal != 0)
            lblAmountCrystal.text = UserDataManager.Crystal.ToString();
        else
            lblAmountCrystal.text = 0.ToString();

        // The equipped gyro's id doubles as its sprite name in ResourceManager.
        if(UserDataManager.GyroEquipped != null)
            iconGyroEquipped.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(UserDataManager.GyroEquipped.id);
    }

    IEnumerator SetTextHeader()
    {
        yield return new WaitForSeconds(0.1f);
        SetText();
    }

    public void StartEnergyTimer()
    {
    }

    public UiNotification GetUiNotificationBar()
    {
        return uiNotification;
    }
    
    public void SetEnergy()
    {
        // The maximum is fixed at 100 in the text; during the tutorial the label always reads
        // full, whatever the stored energy.
        lblAmountEnergy.text = UserDataManager.Energy.ToString() + "/100";

        if(SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            lblAmountEnergy.text = "100/100";
        }
    }

    public UiTextPopUp GetTextPopup()
    {
        return textPopUp;
    }

    public void SetSignal(int latency)
    {
        latencyPing = latency;

        // A latency of 0 is treated as no connection: the no-signal marker appears and the icon
        // takes the colour UIManager returns for 500.
        if (latency != 0)
        {
            noSignal.SetActive(false);
            signal.color = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(latency); 
        } 
        else
        {
            noSignal.SetActive(true);
            signal.color = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(500);
        }

        // The latency label and particle colour only update while the header is active, since
        // SetLatency needs a running coroutine.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(SetLatency(latency));
            lblLatency.color = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(latency);
            signalFx.startColor = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(latency);
        }
    }
    
    public void SetAvatar(Sprite img)
    {
        iconAvatar.sprite = img;
    }

    public Image GetAvatar()
    {
        return iconAvatar;
    }

    private void Start()
    {
        // Moves the text popup under the main canvas as its last child so it draws above other UI
        // instead of being clipped or hidden by the header.
        textPopUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
        textPopUp.transform.SetAsLastSibling();
    }

    public void Show()
    {
        // Battery and notifications are refreshed only on the hidden-to-shown transition, so
        // repeated calls while visible do nothing.
        if (gameObject.activeInHierarchy == false)
        {
            gameObject.SetActive(true);

            float batteryLevel = SystemInfo.batteryLevel;
            // Unity reports -1 when the battery level is unavailable; the image then keeps its
            // previous fill and colour.
            if (batteryLevel != -1)
            {
                batteryImage.fillAmount = batteryLevel;
                batteryImage.color = GetBatteryColor(batteryLevel);
            }
            uiNotification.ShowNotification();
            SingletonMonoBehaviour<GameManager>.Instance.RunTimerEnergy();
        }
    }

    #region TIMER

    public GameObject GetTimerBar()
    {
        return timerObject;
    }

    public TextMeshProUGUI GetTimerLabel()
    {
        return lblTimer;
    }

    public TextMeshProUGUI GetAmountEnergy()
    {
        return lblAmountEnergy;
    }

    /// <summary>
    /// Level is a 0..1 fraction split into three bands: above 0.5, above 0.25 up to 0.5, and 0.25
    /// or less, each with its own parsed colour; for example 0.3 falls in the middle band.
    /// </summary>
    public Color GetBatteryColor(float _batteryLevel)
    {
        Color finalColor = new Color();
        if (_batteryLevel <= 0.5f && _batteryLevel > 0.25f)
            ColorUtility.TryParseHtmlString("#ffc600ff", out finalColor);
        else if (_batteryLevel <= 0.25f)
            ColorUtility.TryParseHtmlString("#ff0000ff", out finalColor);
        else ColorUtility.TryParseHtmlString("#00a0ffff", out finalColor);

        return finalColor;
    }

    #endregion


    public void ClickBackButton()
    {
        if(OnBtnBackClicked!=null)
            OnBtnBackClicked();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        uiNotification.DisableFrame();
    }

    public void makeMenuDimmer()
    {
        // Fades the dimmer from 0 to 0.5 alpha over 0.2 s.
        LeanTween.alpha(dimmerMenu, 0.5f, 0.2f).setFrom(new Vector3(0,0,0));
        dimmerMenu.gameObject.SetActive(true);
    }

    public void RemoveMenuDimmer()
    {
        // The object stays active during the 0.2 s fade and is disabled by HideAnimation
        // afterwards, only when UIManager reports the header as active.
        LeanTween.alpha(dimmerMenu, 0, 0.2f).setFrom(new Vector3(0.5f, 0.5f, 0.5f));
        if(SingletonMonoBehaviour<UIManager>.Instance.isHeaderActive == true)
            StartCoroutine(HideAnimation());
    }

    IEnumerator HideAnimation()
    {
        // The delay matches the fade duration so the dimmer is not cut off mid-tween.
        yield return new WaitForSeconds(0.2f);
        dimmerMenu.gameObject.SetActive(false);
    }

    public void ShowSettingMenu()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowSettingMenu();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
    }

    public void ShowPlayerInfo()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().UseDimmer(false);
        SingletonMonoBehaviour<GameManager>.Instance.isPlayerInfo = true;
        // Asks the server to inspect the local player's own profile by nickname; the isPlayerInfo
        // flag set first lets the reply be routed to the player info panel.
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.INSPECT, -1, -1, UserDataManager.Nickname);
    }

    public void GoToGyroList()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowManageGyroList();
    }

    public void BuyBit()
    {
        // If the shop is already the active menu it only switches tab; otherwise a loading overlay
        // is shown and the shop and IAP data are refreshed, each with the same completion
        // callback.
        if(SingletonMonoBehaviour<UIManager>.Instance.GetMenuActive() == SingletonMonoBehaviour<UIManager>.Instance.GetShop().gameObject)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetShop().ShowBit();
        } else
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            SingletonMonoBehaviour<GameManager>.Instance.RefreshShop(OnShopRefreshedToBit);
            SingletonMonoBehaviour<GameManager>.Instance.RefreshIAP(OnShopRefreshedToBit);      
        }
    }
    public void BuyCrystall()
    {
        if (SingletonMonoBehaviour<UIManager>.Instance.GetMenuActive() == SingletonMonoBehaviour<UIManager>.Instance.GetShop().gameObject)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetShop().ShowCrystall();
        } else
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            SingletonMonoBehaviour<GameManager>.Instance.RefreshShop(OnShopRefreshedToCrystall);
            SingletonMonoBehaviour<GameManager>.Instance.RefreshIAP(OnShopRefreshedToCrystall);
        }
    }

    private void OnShopRefreshedToBit(bool isSuccess)
    {
        // The tab is set before ShowShopMenu so the shop opens on it; the loading overlay is
        // removed whether or not the refresh succeeded.
        if (isSuccess)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetShop().stateShowed = UiShopMenu.ShopState.Bit;
            SingletonMonoBehaviour<UIManager>.Instance.ShowShopMenu();
        }
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }

    private void OnShopRefreshedToCrystall(bool isSuccess)
    {
        if (isSuccess)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetShop().stateShowed = UiShopMenu.ShopState.Crystall;
            SingletonMonoBehaviour<UIManager>.Instance.ShowShopMenu();
        }
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }

    public void HideEquippedGyroFrame()
    {
        // Slides the frame from x -25.7 to 80 over 0.05 s and deactivates it once the same 0.05 s
        // has passed; ShowEquippedGyroFrame plays the reverse move.
        if (equippedGyorFrame.gameObject.activeInHierarchy == true)
        {
            StartCoroutine(DisableEquippedGytoFrame());
            LeanTween.move(equippedGyorFrame, new Vector3(80f, -6f, 0f), 0.05f).setFrom(new Vector3(-25.7f, -6f, 0f));
        }
    }

    IEnumerator DisableEquippedGytoFrame()
    {
        yield return new WaitForSeconds(0.05f);
        equippedGyorFrame.gameObject.SetActive(false);
    }

    public void ShowEquippedGyroFrame()
    {
        if (equippedGyorFrame.gameObject.activeInHierarchy == false)
        {
            equippedGyorFrame.gameObject.SetActive(true);
            LeanTween.move(equippedGyorFrame, new Vector3(-25.7f, -6f, 0f), 0.05f).setFrom(new Vector3(80f, -6f, 0f));
        }
    }

    public void OpenHelp()
    {
        // Help is not opened while the player info panel is showing.
        if (SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().gameObject.activeInHierarchy == false)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowHelpPopUp();
        }
    }

    #region energy

    IEnumerator SetLatency(int latency)
    {
        // Only the label text is delayed by 0.1 s; the colours are set immediately in SetSignal.
        yield return new WaitForSeconds(0.1f);
        lblLatency.text = latency.ToString();
    }

    public void ShowChooseEnergy()
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
        // Destroys the previous picker entries before rebuilding from the current pack inventory,
        // and shows the disabled button until a pack is chosen.
        ClearEnergyList();
        labelEnergyPackName.text = null;
        labelEnergyPackDesc.text = null;
        buttonOff.SetActive(true);
        buttonOn.SetActive(false);
        int counter = 0;
        P_Item[] packItems = UserDataManager.PackItem;
        itemList = new ItemList[packItems.Length];

        for (int i = 0; i < packItems.Length; i++)
        {
            itemList[i] = Instantiate(energyPrefab, containerEnergy);
            itemList[i].SetData(packItems[i], false);

            // Copying the loop index gives each button callback its own index instead of the
            // shared loop variable.
            int local_i = i;
            itemList[local_i].SetBtnCallback(() => { CheckEnergyPopUpButton(itemList[local_i]); });

            itemList[i].SetAmount(packItems[i].quantity);

            // Only these three item IDs stay visible and are counted; every other pack in the
            // inventory is instantiated but hidden.
            if (itemList[i].ID == "IM131")
                counter++;
            else if (itemList[i].ID == "IM132")
                counter++;
            else if (itemList[i].ID == "IM133")
                counter++;
            else itemList[i].gameObject.SetActive(false);
        }

        // With no visible packs, the name label shows the no-pack text and is centred;
        // ClosePopUpEnergyPopUp later moves it back to (0, -26).
        if(counter == 0)
        {
            StartCoroutine(SetTextMesh(labelEnergyPackName, SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_dont_have_energy_pack")));
            labelEnergyPackName.transform.localPosition = new Vector3(0,0);
            labelEnergyPackDesc.text = null;
        }

        OpenEnergyPopUp();
    }

    IEnumerator SetTextMesh(TextMeshProUGUI label, string text)
    {
        // Waits one fixed-update step before assigning the text, so the label receives it after
        // this frame's layout work.
        yield return new WaitForFixedUpdate();
        label.text = text;
    }

    public void CheckEnergyPopUpButton(ItemList item)
    {
        // Matches by reference, highlights only the tapped entry, stores its ID for UnpackEnergy
        // and enables the use button.
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i] == item)
            {
                itemList[i].SetAsSelected(true);
                energyId = itemList[i].ID;
                labelEnergyPackName.text = itemList[i].Name.ToUpper();
                labelEnergyPackDesc.text = itemList[i].Description;
                labelEnergyPackDesc.fontSize = 18;
            }
            else
            {
                itemList[i].SetAsSelected(false);
            }
        }
        buttonOn.SetActive(true);
        buttonOff.SetActive(false);
    }
    void OpenEnergyPopUp()
    {
        // The back button is cleared first and rebound to the close method last, so a back press
        // cannot fire a stale handler during setup.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
        isEnergyPopUpOpened = true;
        SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
        // Reparented to the canvas and placed last so it draws above every other menu.
        energyPopUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
        energyPopUp.transform.SetAsLastSibling();
        energyPopUp.gameObject.SetActive(true);
        energyPopUp.SetActive(true);
        energyRefill.SetActive(false);
        energyFull.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopUpEnergyPopUp);
    }

    void OpenGotEnergyPopUp()
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
        isEnergyPopUpOpened = true;
        SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
        gotEnergyPopUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
        gotEnergyPopUp.transform.SetAsLastSibling();
        gotEnergyPopUp.gameObject.SetActive(true);
        gotEnergyPopUp.SetActive(true);

        // At 100 or more the "full" message is shown; below 100 the refill message shows
        // energyGot.
        if (UserDataManager.Energy >= 100)
        {
            energyRefill.SetActive(false);
            energyFull.SetActive(true);
        }

        else if (UserDataManager.Energy < 100)
        {
            energyRefill.SetActive(true);
            energyFull.SetActive(false);
            labelEnergyFilled.text = energyGot.ToString();

        }
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopUpGotEnergyPopUp);
    }

    public void ClosePopUpEnergyPopUp()
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
        isEnergyPopUpOpened = false;
        energyPopUp.transform.SetParent(this.transform);
        energyPopUp.transform.SetAsLastSibling();
        energyPopUp.gameObject.SetActive(false);
        labelEnergyPackName.transform.localPosition = new Vector3(0, -26f);

        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }

    public void ClosePopUpGotEnergyPopUp()
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
        isEnergyPopUpOpened = false;
        gotEnergyPopUp.transform.SetParent(this.transform);
        gotEnergyPopUp.transform.SetAsLastSibling();
        gotEnergyPopUp.gameObject.SetActive(false);

        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
    }

    public void UnpackEnergy()
    {
        // Marks the workshop's current activity as an unpack, presumably so the item-use reply is
        // handled as one.
        SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().doUserActivity = UiWorkshopMenu.DoUserActivity.Unpack;
        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetEnergy();

        // At full energy no item is used: for one of the three pack IDs the picker is swapped for
        // the result popup, which then shows the full message. Below 100 a use request is sent and
        // UnpackSucces continues the flow.
        if (UserDataManager.Energy >= 100)
        {
            if (energyId == "IM131")
            {
                ClosePopUpEnergyPopUp();
                OpenGotEnergyPopUp();
            }
            else if (energyId == "IM132")
            {
                ClosePopUpEnergyPopUp();
                OpenGotEnergyPopUp();
            }
            else if (energyId == "IM133")
            {
                ClosePopUpEnergyPopUp();
                OpenGotEnergyPopUp();
            }
        }
        else if (UserDataManager.Energy < 100)
            SingletonMonoBehaviour<GameManager>.Instance.DoUseItem(energyId, OnUsedItem, 0);
    }

    void OnUsedItem(bool OnUsed)
    {
    }

    public void UnpackSucces(int get)
    {
        // The popup is opened before AddEnergy, so its check uses the pre-unpack energy; for
        // example, with 40 energy and a pack giving 50, it shows the refill message with 50.
        energyGot = get;
        OpenGotEnergyPopUp();
        energyPopUp.gameObject.SetActive(false);

            UserDataManager.AddEnergy(energyGot);
            P_Item packToUnpack = DataViewManager.Instance.GetItemByID(energyId);
            // Removes one unit of the chosen pack, then SetData refreshes the header labels,
            // avatar and energy.
            UserDataManager.Instance.SubstractPackItemAmount(packToUnpack,1);
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
    }

    private void ClearEnergyList()
    {
        // On the first call itemList is still null, so there is nothing to destroy.
        if(itemList!=null)
            for (int i = 0; i < itemList.Length; i++)
            {
                Destroy(itemList[i].gameObject);
            }
    }

    #endregion
}
