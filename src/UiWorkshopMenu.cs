/*
 * Runs the workshop screen. It keeps one array of spawned inventory rows per category (pack,
 * potion, gyro, augmented chip, blueprint, tools) and switches between the inventory, convert,
 * build and augmentation tabs. For the first visible row it fills the right-hand detail frame.
 * Sell, unpack, convert, build, tool and equip requests go to GameManager, and this class later
 * updates UserDataManager quantities and its own rows when results come back. Most methods share a
 * few fields: itemSelectedId, temporaryId, randomBlueprintId and gyroDataId, currActiveViews, and
 * the equipped-slot id arrays. The category arrays must be built by showAllItems before any
 * filter, sell or unpack path reads them. Every pop-up is opened through OpenWorkShopPopUp and
 * closed through ClosePopUp, which also swap the device back-button action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
/// <summary>
/// Single MonoBehaviour for the whole workshop screen. Scene references come from the Inspector.
/// All row arrays, pick lists and equip state are rebuilt at runtime and dropped again in LogOut.
/// </summary>
public class UiWorkshopMenu : MonoBehaviour
{
    /// <summary>
    /// Root of the left-side tab buttons, handed out unchanged by GetLeftButtonTransform.
    /// </summary>
    [Header("Tab")]
    [SerializeField]
    public RectTransform leftButtonTransform;
    /// <summary>
    /// Row prefab for the pick lists inside pop-ups (convert blueprint, convert gyro data,
    /// augmented chip, potion). The main inventory grid uses itemsListPrefab instead.
    /// </summary>
    [SerializeField]
    private ItemList itemListPrefab;

    [SerializeField]
    private GameObject toggleInventory;


    [SerializeField]
    private GameObject containerItem;
    /// <summary>
    /// Left tab buttons that AnimateFrame slides in one after another. GetLeftButton indexes this
    /// array directly, so the index must be within its length.
    /// </summary>
    [SerializeField]
    private RectTransform[] leftButtonRect;
    [SerializeField] private GameObject inventoryTab;
    [SerializeField] private GameObject convertTab;
    [SerializeField] private GameObject buildTab;
    [SerializeField] private GameObject augmentationTab;
    /// <summary>
    /// Highlight objects, one per workshop tab. ChangeTab passes 0 for inventory, 1 for convert, 2
    /// for build and 3 for augmentation, and SetGlowButton turns on just that index.
    /// </summary>
    [SerializeField] private GameObject[] glowButton;




    /// <summary>
    /// One row array per category. InitView builds each array index-aligned with the matching
    /// UserDataManager array at the time it is built. RefreshItemData relies on that alignment and
    /// rebinds rows only while both lengths match.
    /// </summary>
    private ItemListWorkshop[] potionsViews;
    /// <summary>
    /// Gyro rows share this array with gyro data rows, because both categories are built from
    /// UserDataManager.GyrosItem.
    /// </summary>
    private ItemListWorkshop[] gyroViews;
    private ItemListWorkshop[] augmentedChipViews;
    private ItemListWorkshop[] blueprintViews;
    private ItemListWorkshop[] packViews;
    private ItemListWorkshop[] toolsItemViews;
    /// <summary>
    /// Rows of the filter that is shown now. CheckRightFrame shows details for the first non-null
    /// entry. The field stays null until showAllItems or ReinitItem first assigns it.
    /// </summary>
    private ItemListWorkshop[] currActiveViews;

    [Header("Inventory Tab")]

    [SerializeField]
    private GameObject inventoryToggleOff;
    [SerializeField]
    private GameObject inventoryToggleOn;
    [SerializeField]
    private GameObject inventoryToggleJustBlueprint;
    [SerializeField]
    private GameObject inventoryToggleJustTools;
    [SerializeField]
    private GameObject inventoryNotification;
    /// <summary>
    /// Parent transform of every inventory row that InitView and ReinitItem spawn.
    /// </summary>
    [SerializeField]
    private RectTransform container;
    [SerializeField]
    private TextMeshProUGUI itemName;
    [SerializeField]
    private TextMeshProUGUI itemDescription;
    [SerializeField]
    private TextMeshProUGUI amountLabel;
    [SerializeField]
    private Image itemIcon;
    [SerializeField]
    private GameObject usePotionButton;
    [SerializeField]
    private GameObject buildButton;
    [SerializeField]
    private GameObject unpackButton;
    [SerializeField]
    private GameObject sellButton;
    [SerializeField]
    private GameObject useToolsButton;
    /// <summary>
    /// Selection highlight. CheckRightFrame moves it under the chosen row, and HideVfxButton parks
    /// it back under this menu.
    /// </summary>
    [SerializeField]
    private GameObject vfxItemList;
    /// <summary>
    /// Guards the one-time creation of all category rows in showAllItems. LogOut resets it so the
    /// next session spawns fresh rows.
    /// </summary>
    public bool isAllItemInitiated;
    /// <summary>
    /// Row prefab used for the inventory grid and for the reward rows in the unpack result pop-up.
    /// </summary>
    [SerializeField]
    private ItemListWorkshop itemsListPrefab;
    [SerializeField]
    private RectTransform itemRightFrame;
    [SerializeField]
    private RectTransform backgroundFrame;
    [SerializeField]
    private Toggle toggleAll;
    [SerializeField]
    private Toggle togglePack;
    [SerializeField]
    private Toggle togglePotion;
    [SerializeField]
    private Toggle toggleGyro;
    [SerializeField]
    private Toggle toggleAugmented;
    [SerializeField]
    private Toggle toggleBlueprint;
    [SerializeField]
    private GameObject labelToggleAllOn;
    [SerializeField]
    private GameObject labelTogglePackOn;
    [SerializeField]
    private GameObject labelTogglePotionOn;
    [SerializeField]
    private GameObject labelToggleGyroOn;
    [SerializeField]
    private GameObject labelToggleAugmentedOn;
    [SerializeField]
    private GameObject labelToggleBlueprintOn;
    [SerializeField]
    private GameObject haveNoItem;
    [SerializeField]
    private GameObject haveNoItemBlueprint;
    [SerializeField]
    private GameObject haveNoItemTools;
    [SerializeField]
    private RectTransform frameItem;
    /// <summary>
    /// Id of the item the detail frame shows. Sell, unpack, build, the tool buttons and the unpack
    /// pop-up header all act on this id, so it must be set before those run.
    /// </summary>
    private string itemSelectedId;

    [Header("WorkShop PopUp")]

    [SerializeField]
    private Transform workshopPopUp;
    [SerializeField]
    private GameObject frameWorkshopPopUp;
    [SerializeField]
    private RectTransform frameWorkshopPopUpRect;
    [SerializeField]
    private GameObject soldPopUp;
    [SerializeField]
    private GameObject sellPopUp;
    [SerializeField]
    private GameObject youGotPopUp;
    [SerializeField]
    private GameObject unpackPopUp;
    [SerializeField]
    private GameObject gotEnergyPopUp;
    [SerializeField]
    private GameObject convertSelectBlueprint;
    [SerializeField]
    private GameObject convertSelectGyroData;
    [SerializeField]
    private GameObject augmentedPopUp;
    [SerializeField]
    private GameObject potionPopUp;
    [SerializeField]
    private GameObject gotConvertPopUp;
    [SerializeField]
    private GameObject unlockAugmentedSlot;
    [SerializeField]
    private GameObject emptyButtonAugmented;
    [SerializeField]
    private GameObject emptyButtonPotion;


    // button Bottom PopUp
    [SerializeField]
    private GameObject buttonAugmentedPopUp;
    [SerializeField]
    private GameObject dontHaveAugmentedPopUp;
    [SerializeField]
    private GameObject containerAugmentedPopUp;

    [SerializeField]
    private GameObject buttonRandomBlueprintPopUp;
    [SerializeField]
    private GameObject dontHaveRandomBlueprintPopUp;
    [SerializeField]
    private GameObject containerRandomBlueprintPopUp;

    [SerializeField]
    private GameObject buttonGyroDataPopUp;
    [SerializeField]
    private GameObject dontHaveGyroDataPopUp;
    [SerializeField]
    private GameObject containerGyroDataPopUp;

    [SerializeField]
    private GameObject buttonPotionPopUp;
    [SerializeField]
    private GameObject dontHavePotionPopUp;
    [SerializeField]
    private GameObject containerPotionPopUp;

    [SerializeField]
    private GameObject buttonRightAugmented;
    [SerializeField]
    private GameObject buttonRightPotion;

    [SerializeField]
    private GameObject removePotionPopUp;
    [SerializeField]
    private GameObject removeAugmentedPopUp;

    // popup sell
    private int soldGetBit;
    /// <summary>
    /// Sell amount. The plus and minus buttons keep it between 1 and the owned count, and SellItem
    /// reparses it from the input field before sending. ItemSold then subtracts it, so nothing may
    /// reset it between SellItem and ItemSold.
    /// </summary>
    private int quantitySell;
    private int tempQuantity;

    [Header("SellPopUp")]
    [SerializeField]
    private TextMeshProUGUI lblGain;
    [SerializeField]
    private Image sellImgIcon;
    [SerializeField]
    private TextMeshProUGUI lblSellPrice;
    [SerializeField]
    private TextMeshProUGUI lblSellValue;
    [SerializeField]
    private TextMeshProUGUI lblSellOwned;
    [SerializeField]
    private TMP_InputField inputFieldSell;

    //end of popup sell  

    // temporary item selected
    private string temporaryId;

    //convert
    private string randomBlueprintId;
    /// <summary>
    /// Gyro data chosen for conversion. ConvertGyroData sends this id to the server. For the
    /// "IM049" path, CheckConvertRequiment writes "IM049" here.
    /// </summary>
    private string gyroDataId;
    /// <summary>
    /// Rows of the convert blueprint pick list. They are rebuilt every time the list opens.
    /// </summary>
    private ItemList[] randomBlueprintList;
    [Header("Convert")]
    private ItemList[] gyroDataList;
    [SerializeField]
    private Image convertGetIcon;
    [SerializeField]
    private TextMeshProUGUI getConvertName;
    [SerializeField]
    private TextMeshProUGUI getConvertDesc;
    [SerializeField]
    private RectTransform containerRandomBlueprint;
    [SerializeField]
    private RectTransform containerGyroData;
    [SerializeField]
    private GameObject convertButtonOn;
    [SerializeField]
    private GameObject convertButtonOff;
    [SerializeField]
    private TextMeshProUGUI lblValueRandomBlueprint;
    [SerializeField]
    private TextMeshProUGUI lblValueGyroData;
    [SerializeField]
    private TextMeshProUGUI lblConvertedItemName;
    [SerializeField]
    private TextMeshProUGUI lblConvertedItemDesc;
    [SerializeField]
    private RectTransform[] lineBlueprint;
    [SerializeField]
    private RectTransform[] lineGyroData;
    [SerializeField]
    private RectTransform lineMiddle;
    [SerializeField]
    private Image itemIconGetConvert;
    [SerializeField]
    private TextMeshProUGUI lblItemGetConvert;

    [Header("Convert PopUp Random Blueprint")]

    [SerializeField]
    private TextMeshProUGUI lblRandomBlueprintName;
    [SerializeField]
    private Image iconRandomBlueprint;
    [SerializeField]
    private TextMeshProUGUI lblRandomBlueprintDesc;
    [SerializeField]
    private GameObject convertRandomBlueprintbuttonOn;
    [SerializeField]
    private GameObject convertRandomBlueprintbuttonOff;

    [Header("Convert PopUp GyroData")]

    [SerializeField]
    private TextMeshProUGUI lblGyroDataName;
    [SerializeField]
    private Image iconGyroData;
    [SerializeField]
    private TextMeshProUGUI lblGyroDataDesc;
    [SerializeField]
    private GameObject convertGyroDatabuttonOn;
    [SerializeField]
    private GameObject convertGyroDatabuttonOff;

    /// <summary>
    /// Rows of the augmented chip pick list, rebuilt each time OpenChooseAugmented runs.
    /// </summary>
    private ItemList[] augmentedList;
    /// <summary>
    /// Rows of the potion pick list, rebuilt each time OpenChoosePotion runs.
    /// </summary>
    private ItemList[] potionList;
    [Header("Augmented")]
    private int openedAugmentedSlot;
    /// <summary>
    /// Number of augmented slots whose id is not "-1", counted in SyncAugmented. It also serves as
    /// the index of the next slot to unlock. For example, with slots ["IMa", "0", "-1", "-1", "-1"]
    /// it is 2, so slot 2 is next and costs 4096.
    /// </summary>
    private int unlockedAugmentedSlot;
    /// <summary>
    /// Price of the next slot unlock. OpenChooseAugmented sets it when the unlock pop-up opens.
    /// UnlockAugmentedSlot compares it with Bit, and UnlockedAugmentedSlot subtracts it.
    /// </summary>
    private int priceSlot;
    [SerializeField]
    private RectTransform[] circleAnimateAugmented;
    [SerializeField]
    private RectTransform containerAugmented;
    /// <summary>
    /// Lock icons, one per augmented slot, aligned by index with augmentedIcon and
    /// nameAugmentedChip.
    /// </summary>
    [SerializeField]
    private GameObject[] LockIconAugmented;
    [SerializeField]
    private Image[] augmentedIcon;
    [SerializeField]
    private Image[] potionEquippedIcon;
    [SerializeField]
    private TextMeshProUGUI[] potionEquippedName;
    [SerializeField]
    private TextMeshProUGUI[] nameAugmentedChip;
    [SerializeField]
    private GameObject augmentedPopUpGyroDatabuttonOn;
    [SerializeField]
    private GameObject augmentedPopUpGyroDatabuttonOff;
    [SerializeField]
    private TextMeshProUGUI lblAugmentedName;
    [SerializeField]
    private TextMeshProUGUI lblAugmentedDesc;
    [SerializeField]
    private TextMeshProUGUI labelPriceSlot;

    [Header("EquipItem")]
    [SerializeField]
    private ItemEquipped itemEquippedScrpt;
    private bool isEquippedItemInitiated;
    /// <summary>
    /// Five augmented slots. "-1" marks a locked slot, "0" an unlocked empty slot, and any other
    /// value is an equipped chip id. LogOut sets every slot to an empty string until SyncAugmented
    /// fills them again.
    /// </summary>
    private string[] augmentedEquippedId = new string[5];
    /// <summary>
    /// Two potion slots. Null or an empty string both mean the slot is empty.
    /// </summary>
    private string[] potionEquippedId = new string[2];

    [Header("Unpack")]
    [SerializeField]
    private Image unpackIcon;
    [SerializeField]
    private TextMeshProUGUI unpackName;
    private P_Item[] unpackListPItem;
    /// <summary>
    /// Reward rows from the last unpack. The next non-energy unpack destroys them before spawning
    /// new ones.
    /// </summary>
    private ItemListWorkshop[] unpackGetList;
    [SerializeField]
    private RectTransform containerItemUnpack1;
    [SerializeField]
    private RectTransform containerItemUnpack2Top;
    [SerializeField]
    private RectTransform containerItemUnpack2Bottom;
    [SerializeField]
    private TextMeshProUGUI lblValueGetEnergy;
    /// <summary>
    /// Two variants of the energy result panel. Index 0 shows the amount gained; index 1 is the
    /// panel shown when energy was already 100 or more.
    /// </summary>
    [SerializeField]
    private GameObject[] popUpGotEnergyValue;

    [Header("Potion")]
    private int openedPotionSlot;
    /// <summary>
    /// Catalogue items for the two equipped potions. ChangeTab fills it for the augmentation tab
    /// just before CheckItemAugmentedTab reads it; entries for empty slots stay null.
    /// </summary>
    private P_Item[] pItemPotion;
    [SerializeField]
    private RectTransform containerPotion;
    [SerializeField]
    private GameObject equipButtonPotionOn;
    [SerializeField]
    private GameObject equipButtonPotionOff;
    [SerializeField]
    private TextMeshProUGUI lblPotionSelectedname;
    [SerializeField]
    private TextMeshProUGUI lblPotionSelectedDesc;

    [Header("Notification")]

    private int notificationCountPack;
    private int notificationCountPotion;
    private int notificationCountGyro;
    private int notificationCountAugmented;
    private int notificationCountBlueprint;

    private int notificationTools;
    [SerializeField] private GameObject NotificationTabConvert;
    [SerializeField] private GameObject NotificationTabBuild;
    [SerializeField] private GameObject NotificationPack;
    [SerializeField] private GameObject NotificationPotion;
    [SerializeField] private GameObject NotificationGyro;
    [SerializeField] private GameObject NotificationAugmented;
    [SerializeField] private GameObject NotificationBlueprint;
    [SerializeField] private GameObject NotificationConvertBlueprint;
    [SerializeField] private GameObject NotificationConvertGyroData;
    [SerializeField] private GameObject NotificationTools;

    /// <summary>
    /// Kind of workshop pop-up last opened, recorded by OpenWorkShopPopUp.
    /// </summary>
    public PopUpWorkshop popUpState = PopUpWorkshop.Sell;
    /// <summary>
    /// Active workshop tab. CheckRightFrame, CheckInventoryButton, ItemSold and SubstractViews all
    /// branch on it.
    /// </summary>
    public TabWorkshop tabWorkshopState = TabWorkshop.Inventory;
    /// <summary>
    /// Active inventory filter. ItemSold and SubstractViews use it to pick which row array to
    /// change.
    /// </summary>
    public TabInventory tabInventory = TabInventory.Potion;
    /// <summary>
    /// Last kind of request sent to the server, recorded before each sell, build, unpack, convert
    /// or tool call.
    /// </summary>
    public DoUserActivity doUserActivity = DoUserActivity.Sell;

    /// <summary>
    /// Starts endless decorative tweens for the augmentation tab.
    /// </summary>
    private void Start()
    {
        // Each ring turns 359 degrees about the z axis per loop, with periods of 5, 8, 4 and 3
        // seconds; setRepeat(-1) makes the loop run forever.
        LeanTween.rotateAround(circleAnimateAugmented[0], new Vector3(0, 0, 1), 359f, 5f).setRepeat(-1);
        LeanTween.rotateAround(circleAnimateAugmented[1], new Vector3(0, 0, 1), 359f, 8f).setRepeat(-1);
        LeanTween.rotateAround(circleAnimateAugmented[2], new Vector3(0, 0, 1), 359f, 4f).setRepeat(-1);
        LeanTween.rotateAround(circleAnimateAugmented[3], new Vector3(0, 0, 1), 359f, 3f).setRepeat(-1);
        // The fifth ring pulses its alpha from 200/255 towards full opacity once per second, repeating forever.
        LeanTween.alpha(circleAnimateAugmented[4].gameObject, 1f, 1f).setFrom(new Vector3(200f / 255f, 0, 0)).setRepeat(-1);

    }
    /// <summary>
    /// Raises the unseen count for an item type and lights its badges. It does this outside the
    /// tutorial and once UserDataManager.TutorialPhase is 8 or more. During the tutorial it hides
    /// every workshop badge instead.
    /// </summary>
    public void ShowNotification(int itemTypeID)
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            // Before phase 8 the call does nothing, so counters stay unchanged.
            if (UserDataManager.TutorialPhase >= 8)
            {
                switch (itemTypeID)
                {
                    case (int)TypeItems.Potion:
                        notificationCountPotion++;
                        if (!NotificationPotion.activeInHierarchy)
                        {
                            NotificationPotion.SetActive(true);
                        }
                        break;
                    case (int)TypeItems.Gyro:
                        notificationCountGyro++;
                        if (!NotificationGyro.activeInHierarchy)
                        {
                            NotificationGyro.SetActive(true);
                        }
                        break;
                    // A new blueprint lights the blueprint filter badge and also the convert-slot,
                    // convert-tab and build-tab badges.
                    case (int)TypeItems.Blueprint:
                        notificationCountBlueprint++;
                        if (!NotificationBlueprint.activeInHierarchy)
                        {
                            NotificationBlueprint.SetActive(true);
                        }
                        if (!NotificationConvertBlueprint.activeInHierarchy && !SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            NotificationConvertBlueprint.SetActive(true);
                        }
                        if (!NotificationTabConvert.activeInHierarchy && !SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            NotificationTabConvert.SetActive(true);
                        }
                        if (!NotificationTabBuild.activeInHierarchy && !SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            NotificationTabBuild.SetActive(true);
                        }
                        break;
                    // Gyro data raises the shared gyro counter and lights the gyro filter badge.
                    // It also lights the convert gyro data slot badge and the convert tab badge.
                    case (int)TypeItems.GyroData:
                        notificationCountGyro++;
                        if (!NotificationGyro.activeInHierarchy)
                        {
                            NotificationGyro.SetActive(true);
                        }
                        if (!NotificationConvertGyroData.activeInHierarchy && !SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            NotificationConvertGyroData.SetActive(true);
                        }
                        if (!NotificationTabConvert.activeInHierarchy && !SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            NotificationTabConvert.SetActive(true);
                        }
                        break;
                    case (int)TypeItems.Augmented:
                        notificationCountAugmented++;
                        if (!NotificationAugmented.activeInHierarchy)
                        {
                            NotificationAugmented.SetActive(true);
                        }
                        break;
                    case (int)TypeItems.Pack:
                        notificationCountPack++;
                        if (!NotificationPack.activeInHierarchy)
                        {
                            NotificationPack.SetActive(true);
                        }
                        break;
                }
            }
        }
        else
        {
            NotificationTabConvert.SetActive(false);
            NotificationTabBuild.SetActive(false);
            NotificationPack.SetActive(false);
            NotificationPotion.SetActive(false);
            NotificationGyro.SetActive(false);
            NotificationAugmented.SetActive(false);
            NotificationBlueprint.SetActive(false);
            NotificationConvertBlueprint.SetActive(false);
            NotificationConvertGyroData.SetActive(false);
            NotificationTools.SetActive(false);
        }
    }
    /// <summary>
    /// Runs outside the tutorial and for a non-null row. It compares the row's id with each
    /// non-null row of the category array chosen by itemTypeID.
    /// </summary>
    public void CheckDuplicateGameObject(int itemTypeID, ItemListWorkshop item)
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            if (item != null)
            {
                switch (itemTypeID)
                {
                    case (int)TypeItems.Potion:
                        if (potionsViews != null)
                        {
                            for (int a = 0; a < potionsViews.Length; a++)
                            {
                                if ((potionsViews[a]) != null)
                                {
                                    if ((item.GetId() != potionsViews[a].GetId()) && a == potionsViews.Length)
                                    {
                                        Destroy(item.gameObject);
                                    }
                                }
                            }
                        }
                        break;
                    case (int)TypeItems.Gyro:
                        if (gyroViews != null)
                        {
                            for (int a = 0; a < gyroViews.Length; a++)
                            {
                                if ((gyroViews[a]) != null)
                                {
                                    if ((item.GetId() != gyroViews[a].GetId()) && a == gyroViews.Length)
                                    {
                                        Destroy(item.gameObject);
                                    }
                                }
                            }
                        }
                        break;
                    case (int)TypeItems.Blueprint:
                        if (blueprintViews != null)
                        {
                            for (int a = 0; a < blueprintViews.Length; a++)
                            {
                                if ((blueprintViews[a]) != null)
                                {
                                    if ((item.GetId() != blueprintViews[a].GetId()) && a == blueprintViews.Length)
                                    {
                                        Destroy(item.gameObject);
                                    }
                                }
                            }
                        }
                        break;
                    // Gyro data rows live in gyroViews together with gyro rows, so this case scans
                    // the same array as the gyro case.
                    case (int)TypeItems.GyroData:
                        if (gyroViews != null)
                        {
                            for (int a = 0; a < gyroViews.Length; a++)
                            {
                                if ((gyroViews[a]) != null)
                                {
                                    if ((item.GetId() != gyroViews[a].GetId()) && a == gyroViews.Length)
                                    {
                                        Destroy(item.gameObject);
                                    }

                                }
                            }
                        }
                        break;
                    case (int)TypeItems.Augmented:
                        if (augmentedChipViews != null)
                        {
                            for (int a = 0; a < augmentedChipViews.Length; a++)
                            {
                                if ((augmentedChipViews[a]) != null)
                                {
                                    if ((item.GetId() != augmentedChipViews[a].GetId()) && a == augmentedChipViews.Length)
                                    {
                                        Destroy(item.gameObject);
                                    }

                                }
                            }
                        }
                        break;
                    case (int)TypeItems.Pack:
                        if (packViews != null)
                        {
                            for (int a = 0; a < packViews.Length; a++)
                            {
                                if ((packViews[a]) != null)
                                {
                                    if ((item.GetId() != packViews[a].GetId()) && a == packViews.Length)
                                    {
                                        Destroy(item.gameObject);
                                    }

                                }
                            }
                        }
                        break;
                    case (int)TypeItems.Tools:
                        if (toolsItemViews != null)
                        {
                            for (int a = 0; a < toolsItemViews.Length; a++)
                            {
                                if ((toolsItemViews[a]) != null)
                                {
                                    if ((item.GetId() != toolsItemViews[a].GetId()) && a == toolsItemViews.Length)
                                    {
                                        Destroy(item.gameObject);
                                    }

                                }
                            }
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Lowers the unseen counter for a type and hides its badge once the counter reaches zero or
    /// below. CheckRightFrame calls it for the row it shows. For example, with
    /// notificationCountPotion at 1, opening one potion row takes it to 0 and hides the potion
    /// badge.
    /// </summary>
    public void SubstractNotification(int itemTypeID)
    {
        switch (itemTypeID)
        {
            case (int)TypeItems.Potion:
                notificationCountPotion--;
                if (notificationCountPotion <= 0 && NotificationPotion.activeInHierarchy)
                {
                    NotificationPotion.SetActive(false);
                }
                break;
            case (int)TypeItems.Gyro:
                notificationCountGyro--;
                if (notificationCountGyro <= 0 && NotificationGyro.activeInHierarchy)
                {
                    NotificationGyro.SetActive(false);
                }
                break;
            case (int)TypeItems.Blueprint:
                notificationCountBlueprint--;
                if (notificationCountBlueprint <= 0 && NotificationBlueprint.activeInHierarchy)
                {
                    NotificationBlueprint.SetActive(false);
                }
                break;
            // Gyro data lowers the same counter that gyro items use, matching ShowNotification.
            case (int)TypeItems.GyroData:
                notificationCountGyro--;
                if (notificationCountGyro <= 0 && NotificationGyro.activeInHierarchy)
                {
                    NotificationGyro.SetActive(false);
                }
                break;
            case (int)TypeItems.Augmented:
                notificationCountAugmented--;
                if (notificationCountAugmented <= 0 && NotificationAugmented.activeInHierarchy)
                {
                    NotificationAugmented.SetActive(false);
                }
                break;
            case (int)TypeItems.Pack:
                notificationCountPack--;
                if (notificationCountPack <= 0 && NotificationPack.activeInHierarchy)
                {
                    NotificationPack.SetActive(false);
                }
                break;
            case (int)TypeItems.Tools:
                notificationTools--;
                if (notificationTools <= 0 && NotificationTools.activeInHierarchy)
                {
                    NotificationTools.SetActive(false);
                }
                break;
        }
    }
    /// <summary>
    /// Accessors below hand scene objects and fields to callers outside this class without other
    /// side effects.
    /// </summary>
    public Transform GetItemRightFrame()
    {
        return itemRightFrame.transform;
    }
    public Transform GetInventoryTab()
    {
        return inventoryTab.transform;
    }
    public Transform GetLeftButton(int button)
    {
        return leftButtonRect[button].transform;
    }
    public Transform GetLeftButtonTransform()
    {
        return leftButtonTransform;
    }
    public TextMeshProUGUI GetAmountLabel()
    {
        return amountLabel;
    }
    /// <summary>
    /// Sets the id that sell, unpack, build and the tool buttons will act on.
    /// </summary>
    public void SetItemSelectedId(string id)
    {
        itemSelectedId = id;
    }
    /// <summary>
    /// OpenSellItem resets this value to 1, and SellItem overwrites it from the input field.
    /// </summary>
    public void SetQuantitySell(int amount)
    {
        quantitySell = amount;
    }
    public GameObject GetVfxItemList()
    {
        return vfxItemList;
    }
    /// <summary>
    /// Lets a caller set the pending pick directly, as the Check...PopUpButton methods do when a
    /// row is clicked.
    /// </summary>
    public void SetTemporaryId(string id)
    {
        temporaryId = id;
    }
    /// <summary>
    /// Rebuilds the convert panel's result preview and convert button from randomBlueprintId and
    /// gyroDataId. It first resets to a disabled button with no result shown.
    /// </summary>
    public void CheckConvertRequiment()
    {
        convertButtonOn.SetActive(false);
        convertButtonOff.SetActive(true);
        convertGetIcon.enabled = false;
        getConvertName.text = string.Empty;
        getConvertDesc.text = string.Empty;
        getConvertName.gameObject.SetActive(false);
        getConvertDesc.gameObject.SetActive(false);
        // The gyro data slot icon is shown by default; the "IM049" branch below hides it.
        iconGyroData.gameObject.SetActive(true);
        if (gyroDataId == "IM049" && randomBlueprintId != "IM049")
        {
            gyroDataId = null;
        }
        // Normal path: both ids must be non-null and non-empty before a result is previewed and
        // the button enabled.
        if (gyroDataId != null && randomBlueprintId != null && gyroDataId != string.Empty && randomBlueprintId != string.Empty)
        {
            convertButtonOn.SetActive(true);
            convertButtonOff.SetActive(false);

            // The middle connector slides from x 15 to 97.6 and widens from 0 to 169.7 after a 0.4
            // s delay. The delay lets the blueprint and gyro line tweens from the Select methods
            // (0.2 s plus a 0.2 s delayed step) finish first.
            LeanTween.move(lineMiddle, new Vector3(97.6f, 0f, 0f), 0.2f).setDelay(0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(15f, 0, 0));
            LeanTween.size(lineMiddle, new Vector2(169.7f, 20f), 0.2f).setDelay(0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));

            // The result id comes from DataManager.GetConvertResult using the gyro data id alone;
            // the blueprint id is not passed.
            string convertId = DataManager.GetConvertResult(gyroDataId);
            convertGetIcon.enabled = true;
            convertGetIcon.sprite = ResourceManager.Instance.GetSprite(convertId);
            P_Item itm = DataViewManager.Instance.GetItemByID(convertId);
            getConvertName.text = itm.name.ToUpper();
            getConvertDesc.text = itm.description;
            getConvertName.gameObject.SetActive(true);
            // The coroutine staggers the label activations after the text has changed.
            StartCoroutine(SetTextConvertGet());
        }
        // Checked after the normal path, so for "IM049" it overrides the preview with item
        // "IM003". This happens whether or not gyro data is chosen.
        if (randomBlueprintId == "IM049")
        {
            convertGetIcon.enabled = true;
            convertGetIcon.sprite = ResourceManager.Instance.GetSprite("IM003");
            P_Item itm = DataViewManager.Instance.GetItemByID("IM003");
            getConvertName.text = itm.name.ToUpper();
            getConvertDesc.text = itm.description;
            getConvertName.gameObject.SetActive(true);
            StartCoroutine(SetTextConvertGet());
            iconGyroData.gameObject.SetActive(false);

            LeanTween.move(lineMiddle, new Vector3(97.6f, 0f, 0f), 0.2f).setDelay(0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(15f, 0, 0));
            LeanTween.size(lineMiddle, new Vector2(169.7f, 20f), 0.2f).setDelay(0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));

            // Scans the owned blueprints and keeps the quantity of the last "IM049" entry; it
            // stays 0 when none is owned.
            int quantityItem = 0;
            for (int a = 0; a < UserDataManager.Blueprints.Length; a++)
            {
                if (UserDataManager.Blueprints[a].id == "IM049")
                {
                    quantityItem = UserDataManager.Blueprints[a].quantity;
                }
            }
            // The button is enabled at 25 or more. For example, 30 owned enables it and 24 leaves
            // it off.
            if (quantityItem >= 25)
            {
                // gyroDataId is set to "IM049" so that ConvertGyroData sends that id in DoUseItem.
                gyroDataId = "IM049";
                convertButtonOn.SetActive(true);
                convertButtonOff.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Spreads label activation over three physics steps. The description is shown first, then the
    /// name is switched off and on again one step later.
    /// </summary>
    private IEnumerator SetTextConvertGet()
    {
        yield return new WaitForFixedUpdate();
        getConvertDesc.gameObject.SetActive(true);
        yield return new WaitForFixedUpdate();
        getConvertName.gameObject.SetActive(false);
        yield return new WaitForFixedUpdate();
        getConvertName.gameObject.SetActive(true);
    }
    /// <summary>
    /// Button-click sound hook for buttons wired in the scene.
    /// </summary>
    public void PlaySFXBtnOK()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
    }
    /// <summary>
    /// The tab-opening handlers act when the tab actually changes. They store the tab's enum value
    /// in UIManager.intTabWorkShopMenu and then run ChangeTab.
    /// </summary>
    public void OpenInventory()
    {
        if (tabWorkshopState != TabWorkshop.Inventory)
        {
            SingletonMonoBehaviour<UIManager>.Instance.intTabWorkShopMenu = (int)TabWorkshop.Inventory;
            ChangeTab(TabWorkshop.Inventory);
        }
    }
    public void OpenConvert()
    {
        if (tabWorkshopState != TabWorkshop.Convert)
        {
            // Opening the convert tab clears its badge before the tab is built.
            NotificationTabConvert.SetActive(false);
            SingletonMonoBehaviour<UIManager>.Instance.intTabWorkShopMenu = (int)TabWorkshop.Convert;
            ChangeTab(TabWorkshop.Convert);
        }
    }
    public void OpenBuild()
    {
        if (tabWorkshopState != TabWorkshop.Build)
        {
            // Opening the build tab clears its badge; Show(2) does the same.
            NotificationTabBuild.SetActive(false);
            SingletonMonoBehaviour<UIManager>.Instance.intTabWorkShopMenu = (int)TabWorkshop.Build;
            ChangeTab(TabWorkshop.Build);
        }
    }
    public void OpenAugmentation()
    {
        if (tabWorkshopState != TabWorkshop.Augmentation)
        {
            SingletonMonoBehaviour<UIManager>.Instance.intTabWorkShopMenu = (int)TabWorkshop.Augmentation;
            ChangeTab(TabWorkshop.Augmentation);
        }
    }
    /// <summary>
    /// The filter handlers play the click sound and call ChangeInventoryTab. The potion, gyro,
    /// augmented, blueprint and pack cases do work only when their Toggle is already on.
    /// </summary>
    public void OpenInventoryAll()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ChangeInventoryTab(TabInventory.All);
    }
    public void OpenInventoryPotion()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ChangeInventoryTab(TabInventory.Potion);
    }
    public void OpenInventoryGyro()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ChangeInventoryTab(TabInventory.Gyro);
    }
    public void OpenInventoryAugmentation()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ChangeInventoryTab(TabInventory.AugmentedChip);
    }
    public void OpenInventoryBlueprint()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ChangeInventoryTab(TabInventory.Blueprint);
    }
    public void OpenInventoryTools()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ChangeInventoryTab(TabInventory.Tools);
    }
    public void OpenInventoryPack()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ChangeInventoryTab(TabInventory.Pack);
    }
    /// <summary>
    /// Clears both convert choices and resets the slot icons to "symbol_add". It sets the labels to
    /// "0/1" and "0" and reruns CheckConvertRequiment, which leaves the button off because both ids
    /// are now null.
    /// </summary>
    public void ClearConvertData()
    {
        randomBlueprintId = null;
        iconRandomBlueprint.sprite = ResourceManager.Instance.GetSprite("symbol_add");
        gyroDataId = null;
        iconGyroData.sprite = ResourceManager.Instance.GetSprite("symbol_add");
        lblValueRandomBlueprint.text = "0/1";
        lblValueGyroData.text = "0";
        lblConvertedItemName.text = string.Empty;
        lblConvertedItemDesc.text = string.Empty;
        CheckConvertRequiment();

        //animate convert frame 
        LeanTween.move(lineBlueprint[0], new Vector3(-181f, 83.2f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(-181f, 83.2f, 0f));
        LeanTween.size(lineBlueprint[0], new Vector2(-83f, 20f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(-83f, 20f, 0f));
        LeanTween.move(lineBlueprint[1], new Vector3(13.8f, 85f, 0f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(13.8f, 85f, 0f));
        LeanTween.size(lineBlueprint[1], new Vector2(0, 20f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        LeanTween.move(lineGyroData[0], new Vector3(-181f, -87.2f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(-181f, -87.2f, 0f));
        LeanTween.size(lineGyroData[0], new Vector2(-83f, 20f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(-83f, 20f, 0));
        LeanTween.move(lineGyroData[1], new Vector3(13.8f, -85f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(13.8f, -85f, 0f));
        LeanTween.size(lineGyroData[1], new Vector2(15f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(15f, 0, 0));
        LeanTween.move(lineMiddle, new Vector3(15f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(15f, 0, 0));
        LeanTween.size(lineMiddle, new Vector2(0, 20f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
    }
    /// <summary>
    /// Opens the blueprint pick list for conversion. It rebuilds rows from
    /// UserDataManager.Blueprints each time, after destroying the previous rows with ClearList.
    /// </summary>
    public void OpenChooseRandomBlueprint()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        lblRandomBlueprintName.text = string.Empty;
        lblRandomBlueprintDesc.text = string.Empty;
        buttonRandomBlueprintPopUp.SetActive(true);
        containerRandomBlueprintPopUp.SetActive(true);
        dontHaveRandomBlueprintPopUp.SetActive(false);
        // Opening the pick list clears the convert blueprint badge.
        NotificationConvertBlueprint.SetActive(false);
        OpenWorkShopPopUp(PopUpWorkshop.ConvertSelectBlueprint);
        ClearList(randomBlueprintList);
        P_Item[] blprint = UserDataManager.Blueprints;
        randomBlueprintList = new ItemList[blprint.Length];
        for (int a = 0; a < blprint.Length; a++)
        {
            randomBlueprintList[a] = Instantiate(itemListPrefab, containerRandomBlueprint);
            randomBlueprintList[a].SetData(blprint[a], false);
            // i copies the loop index so each callback keeps its own value; a C# for-loop variable
            // captured directly would be shared by all the lambdas.
            int i = a;
            // The callback reads randomBlueprintList[i] when the row is clicked, so it sees the
            // array held in the field at that moment.
            randomBlueprintList[i].SetBtnCallback(() => CheckConvertRandomBlueprintPopUpButton(randomBlueprintList[i]));
            randomBlueprintList[a].SetAmount(blprint[a].quantity);
            // When gyroDataId is any non-null value, including an empty string, "IM049" rows are
            // hidden; they are shown only while gyroDataId is null.
            if (gyroDataId != null || gyroDataId == string.Empty)
            {
                if (blprint[a].id == "IM049") { randomBlueprintList[a].gameObject.SetActive(false); }
            }
            else
            {
                if (blprint[a].id == "IM049") { randomBlueprintList[a].gameObject.SetActive(true); }
            }
            // After that, every row other than "IM049" and "IM003" is hidden, so those two ids are
            // the only convertible blueprints in this list.
            if (blprint[a].id != "IM049" && blprint[a].id != "IM003")
            {
                randomBlueprintList[a].gameObject.SetActive(false);
            }
        }
        // With no blueprints owned, the list and its select button give way to the empty message.
        if (blprint.Length == 0)
        {
            buttonRandomBlueprintPopUp.SetActive(false);
            containerRandomBlueprintPopUp.SetActive(false);
            dontHaveRandomBlueprintPopUp.SetActive(true);
        }
        // The select button stays off until a row is clicked;
        // CheckConvertRandomBlueprintPopUpButton turns it on.
        convertRandomBlueprintbuttonOn.SetActive(false);
        convertRandomBlueprintbuttonOff.SetActive(true);
    }
    /// <summary>
    /// Opens the gyro data pick list. Texts and empty-state objects are reset before the blueprint
    /// check.
    /// </summary>
    public void OpenChooseGyroData()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        lblGyroDataName.text = string.Empty;
        lblGyroDataDesc.text = string.Empty;
        buttonGyroDataPopUp.SetActive(true);
        containerGyroDataPopUp.SetActive(true);
        dontHaveGyroDataPopUp.SetActive(false);

        // The list opens when no blueprint is chosen or the chosen one is "IM003". With "IM049"
        // chosen, the click plays the sound and clears the labels but opens nothing.
        if (randomBlueprintId == "IM003" || randomBlueprintId == string.Empty || randomBlueprintId == null)
        {
            NotificationConvertGyroData.SetActive(false);
            OpenWorkShopPopUp(PopUpWorkshop.ConvertSelectGyroData);
            ClearList(gyroDataList);
            P_Item[] gyrodata = UserDataManager.GyroData;
            gyroDataList = new ItemList[gyrodata.Length];
            for (int a = 0; a < gyrodata.Length; a++)
            {
                gyroDataList[a] = Instantiate(itemListPrefab, containerGyroData);
                gyroDataList[a].SetData(gyrodata[a], true);
                int i = a;
                gyroDataList[i].SetBtnCallback(() => CheckConvertGyroDataPopUpButton(gyroDataList[i]));
                gyroDataList[a].SetAmount(gyrodata[a].quantity);
            }
            // With no gyro data owned, the empty message replaces the list and its button.
            if (gyrodata.Length == 0)
            {
                buttonGyroDataPopUp.SetActive(false);
                containerGyroDataPopUp.SetActive(false);
                dontHaveGyroDataPopUp.SetActive(true);
            }
            convertGyroDatabuttonOn.SetActive(false);
            convertGyroDatabuttonOff.SetActive(true);
        }

    }
    /// <summary>
    /// Returns the raw slot value, which may be "-1", "0" or a chip id; the index must be 0 to 4.
    /// </summary>
    public string GetAugmentedIdList(int list)
    {
        return augmentedEquippedId[list];
    }
    /// <summary>
    /// Opens either the chip pick list for an unlocked slot or the unlock pop-up for a locked
    /// ("-1") slot.
    /// </summary>
    public void OpenChooseAugmented(int slotNumber)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        string invalid = "-1";
        if (augmentedEquippedId[slotNumber] != invalid)
        {
            int countActive = 0;
            openedAugmentedSlot = slotNumber;
            // The pop-up is opened before rows are spawned. Its root is therefore active, and
            // activeInHierarchy in the count below reflects each row's own active flag.
            OpenWorkShopPopUp(PopUpWorkshop.Augmented);
            dontHaveAugmentedPopUp.SetActive(false);
            buttonAugmentedPopUp.SetActive(true);
            containerAugmentedPopUp.SetActive(true);
            buttonRightAugmented.SetActive(true);
            removeAugmentedPopUp.SetActive(false);
            ClearList(augmentedList);
            P_Item[] augm = UserDataManager.AugmentationChip;
            augmentedList = new ItemList[augm.Length];
            for (int a = 0; a < augm.Length; a++)
            {
                augmentedList[a] = Instantiate(itemListPrefab, containerAugmented);
                augmentedList[a].SetData(augm[a], false);
                int i = a;
                augmentedList[i].SetBtnCallback(() => CheckAugmentedPopUpButton(augmentedList[i]));
                augmentedList[a].SetAmount(augm[a].quantity);
            }
            // Hides every row whose chip is equipped in any of the five slots, including the slot
            // being opened, so one chip cannot fill two slots.
            CheckSelectedAugmented(augm.Length);
            for (int a = 0; a < augm.Length; a++)
            {
                if (augmentedList[a].gameObject.activeInHierarchy)
                {
                    countActive++;
                }
            }
            // If every owned chip is already equipped or none is owned, the empty message replaces
            // the list.
            if (countActive == 0)
            {
                dontHaveAugmentedPopUp.SetActive(true);
                buttonAugmentedPopUp.SetActive(false);
                containerAugmentedPopUp.SetActive(false);
            }
            // When the slot already holds a chip, the remove button is offered if nothing else is
            // available, and the select button if other chips are. For example, slot holds a chip
            // and countActive is 0: removeAugmentedPopUp shows and buttonRightAugmented hides.
            if (augmentedEquippedId[slotNumber] != "0")
            {
                dontHaveAugmentedPopUp.SetActive(false);
                buttonAugmentedPopUp.SetActive(true);
                buttonRightAugmented.SetActive(false);
                removeAugmentedPopUp.SetActive(true);
                if (countActive > 0)
                {
                    buttonRightAugmented.SetActive(true);
                    removeAugmentedPopUp.SetActive(false);
                }
            }
            lblAugmentedName.text = string.Empty;
            lblAugmentedDesc.text = string.Empty;
            augmentedPopUpGyroDatabuttonOn.SetActive(false);
            augmentedPopUpGyroDatabuttonOff.SetActive(true);
        }
        else if (augmentedEquippedId[slotNumber] == invalid)
        {
            OpenWorkShopPopUp(PopUpWorkshop.UnlockAugmentedSlot);
            // The price depends on how many slots are already unlocked: 2 gives 4096, 3 gives
            // 16000, 4 gives 64000. Any other count leaves priceSlot at its previous value.
            switch (unlockedAugmentedSlot)
            {
                case 2:
                    priceSlot = 4096;
                    break;
                case 3:
                    priceSlot = 16000;
                    break;
                case 4:
                    priceSlot = 64000;
                    break;
            }
            // The price label is written after a 0.1 s wait through SetTextMesh.
            StartCoroutine(SetTextMesh(labelPriceSlot, priceSlot.ToString()));
        }

    }
    /// <summary>
    /// Waits 0.1 s and then sets the label. Unity refuses to start a coroutine on an inactive
    /// GameObject, so callers that may run while hidden check activeInHierarchy first, as
    /// SetRightFrameInventory does.
    /// </summary>
    private IEnumerator SetTextMesh(TextMeshProUGUI label, string text)
    {
        yield return new WaitForSeconds(0.1f);
        label.text = text;
    }
    /// <summary>
    /// Opens the potion pick list for a slot. It mirrors OpenChooseAugmented but treats null or
    /// empty ids as empty slots.
    /// </summary>
    public void OpenChoosePotion(int slotNumber)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        OpenWorkShopPopUp(PopUpWorkshop.Potion);
        openedPotionSlot = slotNumber;
        OpenWorkShopPopUp(PopUpWorkshop.Potion);
        ClearList(potionList);
        buttonPotionPopUp.SetActive(true);
        containerPotionPopUp.SetActive(true);
        dontHavePotionPopUp.SetActive(false);
        buttonRightPotion.SetActive(true);
        removePotionPopUp.SetActive(false);
        int CountActive = 0;
        P_Item[] potion = UserDataManager.Potions;
        if (potion != null)
        {
            potionList = new ItemList[potion.Length];
            if (potionList != null)
            {
                for (int a = 0; a < potion.Length; a++)
                {
                    if ((potion[a] != null))
                    {
                        potionList[a] = Instantiate(itemListPrefab, containerPotion);
                        potionList[a].SetData(potion[a], false);
                        int i = a;
                        potionList[i].SetBtnCallback(() => CheckPotionPopUpButton(potionList[i]));
                        potionList[a].SetAmount(potion[a].quantity);
                        // During the tutorial, potion rows other than "IM046" are hidden.
                        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial && potionList[a].ID != "IM046")
                        {
                            potionList[a].gameObject.SetActive(false);
                        }
                    }

                }
                // Hides potions already equipped in either slot before the visible rows are
                // counted.
                CheckSelectedPotion(potion.Length);
                for (int a = 0; a < potion.Length; a++)
                {
                    if (potionList[a] != null)
                    {
                        if (potionList[a].gameObject.activeInHierarchy)
                        {
                            CountActive++;
                        }
                    }
                }
                // No visible potion leaves only the empty message.
                if (CountActive == 0)
                {
                    buttonPotionPopUp.SetActive(false);
                    containerPotionPopUp.SetActive(false);
                    dontHavePotionPopUp.SetActive(true);
                }
                // An occupied slot gets the remove button when no other potion is available, and
                // the select button otherwise.
                if (potionEquippedId[slotNumber] != string.Empty && potionEquippedId[slotNumber] != null && potion.Length > 0)
                {
                    dontHavePotionPopUp.SetActive(false);
                    buttonPotionPopUp.SetActive(true);
                    buttonRightPotion.SetActive(false);
                    removePotionPopUp.SetActive(true);
                    if (CountActive > 0)
                    {
                        removePotionPopUp.SetActive(false);
                        buttonRightPotion.SetActive(true);
                    }
                }
                lblPotionSelectedname.text = string.Empty;
                lblPotionSelectedDesc.text = string.Empty;
                equipButtonPotionOn.SetActive(false);
                equipButtonPotionOff.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Refreshes the equipped-item icons through ItemEquipped.SetIcons; the flag records that the
    /// first call has happened.
    /// </summary>
    public void SetEquipItems()
    {
        if (!isEquippedItemInitiated)
        {
            itemEquippedScrpt.SetIcons();
            isEquippedItemInitiated = true;
        }
        else
        {
            itemEquippedScrpt.SetIcons();
        }
    }
    /// <summary>
    /// Hides pick-list rows whose chip id equals any of the five slot values; length must not
    /// exceed augmentedList.Length.
    /// </summary>
    private void CheckSelectedAugmented(int length)
    {

        for (int a = 0; a < length; a++)
        {
            for (int b = 0; b < 5; b++)
            {
                if (augmentedList[a].ID == augmentedEquippedId[b])
                {
                    augmentedList[a].gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Same as CheckSelectedAugmented for the two potion slots, skipping null rows and empty slots.
    /// </summary>
    private void CheckSelectedPotion(int length)
    {
        for (int a = 0; a < length; a++)
        {
            for (int b = 0; b < 2; b++)
            {
                if ((potionList[a] != null) && (potionEquippedId[b] != null) && (potionEquippedId[b] != string.Empty))
                {
                    if (potionList[a].ID == potionEquippedId[b])
                    {
                        potionList[a].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Destroys the row GameObjects of a pick list. The array keeps its references, and Unity's ==
    /// null reports destroyed objects as null afterwards.
    /// </summary>
    private void ClearList(ItemList[] itemList)
    {
        if (itemList != null)
        {
            foreach (var item in itemList)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
        }
    }
    /// <summary>
    /// Single-select handler for the blueprint pick list. The clicked row is marked, all others
    /// unmarked, its id goes to temporaryId, and its name and description fill the labels.
    /// </summary>
    public void CheckConvertRandomBlueprintPopUpButton(ItemList item)
    {
        for (int a = 0; a < randomBlueprintList.Length; a++)
        {
            if (randomBlueprintList[a] == item)
            {
                randomBlueprintList[a].SetAsSelected(true);
                temporaryId = randomBlueprintList[a].ID;
                lblRandomBlueprintName.text = randomBlueprintList[a].Name.ToUpper();
                lblRandomBlueprintDesc.text = randomBlueprintList[a].Description;
            }
            else
            {
                randomBlueprintList[a].SetAsSelected(false);
            }
        }
        convertRandomBlueprintbuttonOn.SetActive(true);
        convertRandomBlueprintbuttonOff.SetActive(false);
    }
    /// <summary>
    /// Same single-select behaviour for gyro data rows; the select button is turned on as the loop
    /// runs.
    /// </summary>
    public void CheckConvertGyroDataPopUpButton(ItemList item)
    {
        for (int a = 0; a < gyroDataList.Length; a++)
        {
            if (gyroDataList[a] == item)
            {
                gyroDataList[a].SetAsSelected(true);
                temporaryId = gyroDataList[a].ID;
                lblGyroDataName.text = gyroDataList[a].Name.ToUpper();
                lblGyroDataDesc.text = gyroDataList[a].Description;
            }
            else
            {
                gyroDataList[a].SetAsSelected(false);
            }
            convertGyroDatabuttonOn.SetActive(true);
            convertGyroDatabuttonOff.SetActive(false);
        }
    }
    /// <summary>
    /// Same single-select behaviour for augmented chip rows, enabling the pop-up's equip button.
    /// </summary>
    public void CheckAugmentedPopUpButton(ItemList item)
    {
        for (int a = 0; a < augmentedList.Length; a++)
        {
            if (augmentedList[a] == item)
            {
                augmentedList[a].SetAsSelected(true);
                temporaryId = augmentedList[a].ID;
                lblAugmentedName.text = augmentedList[a].Name.ToUpper();
                lblAugmentedDesc.text = augmentedList[a].Description;
            }
            else
            {
                augmentedList[a].SetAsSelected(false);
            }
            augmentedPopUpGyroDatabuttonOn.SetActive(true);
            augmentedPopUpGyroDatabuttonOff.SetActive(false);
        }
    }
    /// <summary>
    /// Same single-select behaviour for potion rows, enabling the equip button.
    /// </summary>
    public void CheckPotionPopUpButton(ItemList item)
    {
        for (int a = 0; a < potionList.Length; a++)
        {
            if (potionList[a] == item)
            {
                potionList[a].SetAsSelected(true);
                temporaryId = potionList[a].ID;
                lblPotionSelectedname.text = potionList[a].Name.ToUpper();
                lblPotionSelectedDesc.text = potionList[a].Description;
            }
            else
            {
                potionList[a].SetAsSelected(false);
            }
            equipButtonPotionOn.SetActive(true);
            equipButtonPotionOff.SetActive(false);
        }
    }
    /// <summary>
    /// Commits the blueprint pick, shows "owned/needed" on the slot, refreshes the preview and
    /// animates the blueprint connector.
    /// </summary>
    public void SelectRandomBlueprint()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        randomBlueprintId = temporaryId;
        // The needed amount is 25 for "IM049" and 1 for every other blueprint.
        int quantityEvolve = 1;
        if (randomBlueprintId == "IM049")
        {
            quantityEvolve = 25;
        }
        P_Item itm = UserDataManager.GetBlueprintById(randomBlueprintId);
        iconRandomBlueprint.sprite = ResourceManager.Instance.GetSprite(randomBlueprintId);
        convertRandomBlueprintbuttonOn.SetActive(false);
        convertRandomBlueprintbuttonOff.SetActive(true);
        int quantity = 1;
        // Outside the tutorial the owned quantity is shown. In the tutorial "IM003" always shows 1
        // and other ids show their owned quantity.
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            quantity = itm.quantity;
        }
        else if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            if (randomBlueprintId == "IM003")
            {
                quantity = 1;
            }
            else
            {
                quantity = itm.quantity;
            }
        }

        // A quantity of 0 or -1 is shown as 1. For example, owning 30 of "IM049" gives "30/25",
        // and owning 0 of "IM003" gives "1/1".
        if (quantity == 0) { quantity = 1; }
        else if (quantity == -1) { quantity = 1; }
        lblValueRandomBlueprint.text = quantity.ToString() + "/" + quantityEvolve;
        CheckConvertRequiment();

        //animate convert frame

        LeanTween.move(lineMiddle, new Vector3(15f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(15f, 0, 0));
        LeanTween.size(lineMiddle, new Vector2(0, 20f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        LeanTween.move(lineBlueprint[0], new Vector3(-83f, 83.2f, 0f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(-181f, 83.2f, 0f));
        LeanTween.size(lineBlueprint[0], new Vector2(199f, 20f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        LeanTween.move(lineBlueprint[1], new Vector3(13.8f, 85f, 0f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(13.8f, 85f, 0f));
        LeanTween.size(lineBlueprint[1], new Vector2(0, 20f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        // These delayed tweens start 0.2 s later, after the first pair on lineBlueprint[1]. They
        // move the elbow from y 85 to 42 and grow it to width 86.2.
        LeanTween.move(lineBlueprint[1], new Vector3(13.8f, 42f, 0f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(13.8f, 85f, 0f));
        LeanTween.size(lineBlueprint[1], new Vector2(86.2f, 20f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        // The tutorial is told that the blueprint pick closed so it can advance.
        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnCloseSelectBlueprintCOnvert();
        }
    }
    /// <summary>
    /// Commits the gyro data pick, shows the owned count on the slot, refreshes the preview and
    /// animates the gyro connector.
    /// </summary>
    public void SelectGyroData()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        gyroDataId = temporaryId;
        // A blank item with quantity 0 stands in when the id is not in the user's gyro data, so
        // the count below still has a value.
        B_Item bitem = new B_Item();
        P_Item itm = new P_Item(bitem);
        if (UserDataManager.GetGyroDataById(gyroDataId) != null)
        {
            itm = UserDataManager.GetGyroDataById(gyroDataId);
        }
        else
        {
            itm.quantity = 0;
        }
        iconGyroData.sprite = ResourceManager.Instance.GetSprite(gyroDataId);
        convertGyroDatabuttonOn.SetActive(false);
        convertGyroDatabuttonOff.SetActive(true);
        int quantity = itm.quantity;
        // As for blueprints, 0 or -1 is shown as 1; the label carries the count alone, with no
        // "/needed" part.
        if (quantity == 0) { quantity = 1; }
        else if (quantity == -1) { quantity = 1; }

        lblValueGyroData.text = quantity.ToString();
        CheckConvertRequiment();

        //animate convert frame
        LeanTween.move(lineMiddle, new Vector3(15f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(15f, 0, 0));
        LeanTween.size(lineMiddle, new Vector2(0, 20f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        // Mirrors the blueprint animation below the middle, using negative y: the line grows to
        // width 199, then the elbow moves from y -85 to -44 and grows to width 90.
        LeanTween.move(lineGyroData[0], new Vector3(-83f, -87.2f, 0f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(-181f, -87.2f, 0f));
        LeanTween.size(lineGyroData[0], new Vector2(199f, 20f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        LeanTween.move(lineGyroData[1], new Vector3(13.8f, -85f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(13.8f, -85f, 0f));
        LeanTween.size(lineGyroData[1], new Vector2(15f, 0f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(15f, 0, 0f));
        LeanTween.move(lineGyroData[1], new Vector3(13.8f, -44f, 0f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(13.8f, -85f, 0f));
        LeanTween.size(lineGyroData[1], new Vector2(90f, 20f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0, 20f, 0));
        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnCloseSelectGyroDataConvert();
        }
    }
    /// <summary>
    /// Equips the picked chip in the open slot locally, updating the slot id, icon and name. The
    /// server is updated when SetAugmented runs.
    /// </summary>
    public void SelectAugmentedChip()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        augmentedEquippedId[openedAugmentedSlot] = temporaryId;
        augmentedIcon[openedAugmentedSlot].sprite = ResourceManager.Instance.GetSprite(temporaryId);
        augmentedIcon[openedAugmentedSlot].enabled = true;
        augmentedIcon[openedAugmentedSlot].gameObject.SetActive(true);
        P_Item itm = DataViewManager.Instance.GetItemByID(temporaryId);
        nameAugmentedChip[openedAugmentedSlot].text = itm.name;

    }
    /// <summary>
    /// Equips the picked potion in the open slot locally; SetPotion sends the two slot ids.
    /// </summary>
    public void SelectEquipPotion()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        potionEquippedId[openedPotionSlot] = temporaryId;
        potionEquippedIcon[openedPotionSlot].sprite = ResourceManager.Instance.GetSprite(temporaryId);
        potionEquippedIcon[openedPotionSlot].enabled = true;
        P_Item itm = DataViewManager.Instance.GetItemByID(temporaryId);
        potionEquippedName[openedPotionSlot].text = itm.name;
    }
    /// <summary>
    /// "0" marks the slot as unlocked but empty, which is distinct from "-1" for locked.
    /// </summary>
    public void EmptySlotAugmentedChip()
    {
        augmentedEquippedId[openedAugmentedSlot] = "0";
        augmentedIcon[openedAugmentedSlot].sprite = ResourceManager.Instance.GetSprite("symbol_add");
        nameAugmentedChip[openedAugmentedSlot].text = null;

    }
    /// <summary>
    /// Null marks the potion slot as empty, which CheckSelectedPotion and OpenChoosePotion both
    /// treat as no potion.
    /// </summary>
    public void EmptySlotPotion()
    {
        potionEquippedId[openedPotionSlot] = null;
        potionEquippedIcon[openedPotionSlot].sprite = ResourceManager.Instance.GetSprite("symbol_add");
        potionEquippedName[openedPotionSlot].text = string.Empty;
    }
    /// <summary>
    /// Opens the sell pop-up for itemSelectedId with quantity 1. The price shows one unit's
    /// sellPrice, and the owned count comes from CheckOwnedValue.
    /// </summary>
    public void OpenSellItem()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        P_Item itm = DataViewManager.Instance.GetItemByID(itemSelectedId);

        int amountOwned = CheckOwnedValue(itm);
        sellImgIcon.sprite = ResourceManager.Instance.GetSprite(itemSelectedId);
        OpenWorkShopPopUp(PopUpWorkshop.Sell);
        quantitySell = 1;
        inputFieldSell.text = quantitySell.ToString();
        lblSellPrice.text = itm.sellPrice.ToString();
        soldGetBit = itm.sellPrice;
        lblSellValue.text = DataManager.Instance.GetLabel("lbl_owned") + ": " + amountOwned.ToString();
    }
    /// <summary>
    /// Raises the sell amount by one while it is below the owned count and recomputes the price.
    /// For example, sellPrice 15 and quantity 3 give 45.
    /// </summary>
    public void AddSellQuantity()
    {
        P_Item itm = DataViewManager.Instance.GetItemByID(itemSelectedId);
        int amountOwned = CheckOwnedValue(itm);

        if (quantitySell < amountOwned)
        {
            quantitySell++;
            int price = itm.sellPrice * quantitySell;
            inputFieldSell.text = quantitySell.ToString();
            lblSellPrice.text = price.ToString();
            soldGetBit = price;
            lblSellValue.text = DataManager.Instance.GetLabel("lbl_owned") + ": " + amountOwned.ToString();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
        else
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
        }
    }
    /// <summary>
    /// Lowers the sell amount by one, never below 1, and recomputes the price the same way.
    /// </summary>
    public void SubstractSellQuantity()
    {
        P_Item itm = DataViewManager.Instance.GetItemByID(itemSelectedId);
        int amountOwned = CheckOwnedValue(itm);

        if (quantitySell > (1))
        {
            quantitySell--;
            int price = itm.sellPrice * quantitySell;
            inputFieldSell.text = quantitySell.ToString();
            lblSellPrice.text = price.ToString();
            soldGetBit = price;
            lblSellValue.text = DataManager.Instance.GetLabel("lbl_owned") + ": " + amountOwned.ToString();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
        else
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
        }
    }
    /// <summary>
    /// Finds the user's owned entry for an item by trying type predicates in order: potion, part,
    /// gyro data, blueprint, augmentation chip, pack, tools. The first match wins. It returns that
    /// entry's quantity, or 0 when nothing matches or the user owns none.
    /// </summary>
    public int CheckOwnedValue(P_Item itm)
    {
        P_Item temp = null;
        if (DataViewManager.Instance.IsValidPotion(itm))
        {
            temp = UserDataManager.GetPotionById(itm.id);
        }
        else if (DataViewManager.Instance.IsValidPart(itm))
        {
            temp = UserDataManager.GetPartById(itm.id);
        }
        else if (DataViewManager.Instance.IsValidGyroData(itm))
        {
            temp = UserDataManager.GetGyroDataById(itm.id);
        }
        else if (DataViewManager.Instance.IsValidBlueprint(itm))
        {
            temp = UserDataManager.GetBlueprintById(itm.id);
        }
        else if (DataViewManager.Instance.IsValidAugmentationChip(itm))
        {
            temp = UserDataManager.GetAugmentationById(itm.id);
        }
        else if (DataViewManager.Instance.IsValidPackItem(itm))
        {
            temp = UserDataManager.GetPackById(itm.id);
        }
        else if (DataViewManager.Instance.IsValidToolsItem(itm))
        {
            temp = UserDataManager.GetToolsItemsById(itm.id);
        }
        if (temp != null)
        {
            return temp.quantity;
        }
        return 0;
    }
    /// <summary>
    /// Undoes OpenWorkShopPopUp. It hides the pop-up, moves it back under this menu as last
    /// sibling, plays the shrink and fade tweens, and removes the dimmer.
    /// </summary>
    public void ClosePopUp()
    {
        workshopPopUp.gameObject.SetActive(false);
        workshopPopUp.transform.SetParent(transform);
        workshopPopUp.SetAsLastSibling();
        LeanTween.scale(frameWorkshopPopUpRect, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 1f, 1f));
        LeanTween.scale(frameWorkshopPopUpRect, new Vector3(0.4f, 0.4f, 0.4f), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(frameWorkshopPopUpRect, 0f, 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 1f, 1f));

        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
        // During the tutorial the manager is told a pop-up closed so it can check its step.
        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.CheckClosePopUpStateTutorial();
        }
        // With no pop-up open, the device back button returns to the home screen again.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
    }
    /// <summary>
    /// Switches workshop tabs. The back button is cleared first and set to BackToHome at the end,
    /// so callers that want a pop-up's back action must set it after this returns.
    /// </summary>
    public void ChangeTab(TabWorkshop tab)
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
        tabWorkshopState = tab;
        switch (tab)
        {
            // Inventory: all toggles are cleared except "All", the full filter bar is shown, and
            // OpenInventoryAll runs. OpenInventoryAll builds the category arrays on first use, so
            // blueprintViews exists for the loop below.
            case TabWorkshop.Inventory:
                SetGlowButton(0);
                inventoryTab.SetActive(true);
                toggleAll.isOn = true;
                inventoryNotification.SetActive(true);
                if (togglePotion.isOn)
                {
                    togglePotion.isOn = false;
                }
                if (toggleGyro.isOn)
                {
                    toggleGyro.isOn = false;
                }
                if (toggleBlueprint.isOn)
                {
                    toggleBlueprint.isOn = false;
                }
                if (toggleAugmented.isOn)
                {
                    toggleAugmented.isOn = false;
                }
                if (togglePack.isOn)
                {
                    togglePack.isOn = false;
                }
                convertTab.SetActive(false);
                buildTab.SetActive(false);
                augmentationTab.SetActive(false);

                toggleInventory.SetActive(true);

                inventoryToggleOff.SetActive(true);
                inventoryToggleOn.SetActive(true);
                inventoryToggleJustBlueprint.SetActive(false);
                inventoryToggleJustTools.SetActive(false);
                OpenInventoryAll();
                // Shows "IM049" rows again, since the build tab hides them.
                for (int a = 0; a < blueprintViews.Length; a++)
                {
                    if (blueprintViews[a].GetId() == "IM049")
                    {
                        blueprintViews[a].gameObject.SetActive(true);
                    }
                }
                AnimateShow();
                break;
            // Convert: the potion toggle is switched on and the other toggles off, the convert
            // panel is shown, and ClearConvertData resets both convert slots.
            case TabWorkshop.Convert:
                SetGlowButton(1);
                if (toggleAll.isOn)
                {
                    toggleAll.isOn = false;
                }
                if (toggleGyro.isOn)
                {
                    toggleGyro.isOn = false;
                }
                if (toggleBlueprint.isOn)
                {
                    toggleBlueprint.isOn = false;
                }

                togglePotion.isOn = true;
                if (togglePack.isOn)
                {
                    togglePack.isOn = false;
                }
                if (toggleAugmented.isOn)
                {
                    toggleAugmented.isOn = false;
                }
                inventoryTab.SetActive(false);
                convertTab.SetActive(true);
                buildTab.SetActive(false);
                augmentationTab.SetActive(false);
                ClearConvertData();
                break;
            // Build: the inventory panel is reused with a blueprint-only toggle strip and the
            // blueprint filter. blueprintViews must already exist from an earlier showAllItems.
            case TabWorkshop.Build:
                SetGlowButton(2);
                inventoryNotification.SetActive(false);
                if (toggleAll.isOn)
                {
                    toggleAll.isOn = false;
                }
                if (toggleGyro.isOn)
                {
                    toggleGyro.isOn = false;
                }
                if (togglePotion.isOn)
                {
                    togglePotion.isOn = false;
                }
                if (togglePack.isOn)
                {
                    togglePack.isOn = false;
                }
                if (toggleAugmented.isOn)
                {
                    toggleAugmented.isOn = false;
                }

                toggleBlueprint.isOn = true;
                inventoryTab.SetActive(true);
                convertTab.SetActive(false);
                OpenInventoryBlueprint();
                buildTab.SetActive(false);

                inventoryToggleOff.SetActive(false);
                inventoryToggleOn.SetActive(false);
                inventoryToggleJustBlueprint.SetActive(true);
                inventoryToggleJustTools.SetActive(false);
                augmentationTab.SetActive(false);

                toggleInventory.SetActive(false);
                // "IM049" rows are hidden on the build tab. In the tutorial every blueprint row
                // other than "IM015" is hidden too.
                for (int a = 0; a < blueprintViews.Length; a++)
                {
                    if (blueprintViews[a].GetId() == "IM049")
                    {
                        blueprintViews[a].gameObject.SetActive(false);
                    }
                    if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                    {
                        if (blueprintViews[a].GetId() != "IM015")
                        {
                            blueprintViews[a].gameObject.SetActive(false);
                        }
                    }
                }
                // CheckRightFrame then shows the first non-"IM049" blueprint.
                CheckRightFrame();
                AnimateShow();
                break;
            // Augmentation: the slot-empty buttons are hidden in the tutorial and shown otherwise.
            // Both slot groups are then redrawn from the id arrays.
            case TabWorkshop.Augmentation:
                if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                {
                    emptyButtonAugmented.SetActive(false);
                    emptyButtonPotion.SetActive(false);
                }
                else if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                {
                    emptyButtonAugmented.SetActive(true);
                    emptyButtonPotion.SetActive(true);
                }
                SetGlowButton(3);
                if (toggleAll.isOn)
                {
                    toggleAll.isOn = false;
                }
                inventoryTab.SetActive(false);
                convertTab.SetActive(false);
                buildTab.SetActive(false);
                augmentationTab.SetActive(true);

                string invalid = "-1";
                string valid = "0";
                // A fresh two-entry array, filled for occupied potion slots from the catalogue;
                // CheckItemAugmentedTab reads it right after.
                pItemPotion = new P_Item[2];
                for (int a = 0; a < 2; a++)
                {
                    if ((potionEquippedId[a] != null) && (potionEquippedId[a] != string.Empty))
                    {
                        pItemPotion[a] = DataViewManager.Instance.GetItemByID(potionEquippedId[a]);
                        if (potionEquippedId[a] == null)
                        {
                            potionEquippedIcon[a].enabled = true;
                            potionEquippedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                            potionEquippedName[a].text = string.Empty;
                        }
                        else
                        {
                            potionEquippedIcon[a].enabled = true;
                            potionEquippedIcon[a].sprite = ResourceManager.Instance.GetSprite(potionEquippedId[a]);
                            potionEquippedName[a].text = pItemPotion[a].name;
                        }
                    }
                    if (potionEquippedId[a] == null || potionEquippedId[a] == string.Empty)
                    {
                        potionEquippedIcon[a].enabled = true;
                        potionEquippedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                        potionEquippedName[a].text = string.Empty;
                    }
                }
                for (int a = 0; a < 5; a++)
                {

                    // Slots holding null or empty strings, as after LogOut, are skipped and keep
                    // their current visuals.
                    if ((augmentedEquippedId[a] != null) && (augmentedEquippedId[a] != string.Empty))
                    {
                        P_Item itm = DataViewManager.Instance.GetItemByID(augmentedEquippedId[a]);
                        // "-1" shows a disabled icon, the "lbl_locked" label and the lock icon.
                        // "0" shows the add symbol with no name. Any other id shows that chip's
                        // sprite and name.
                        if (augmentedEquippedId[a] == invalid)
                        {
                            augmentedIcon[a].enabled = false;
                            nameAugmentedChip[a].text = DataManager.Instance.GetLabel("lbl_locked");
                            LockIconAugmented[a].SetActive(true);
                        }
                        else if (augmentedEquippedId[a] == valid)
                        {
                            augmentedIcon[a].enabled = true;
                            augmentedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                            nameAugmentedChip[a].text = string.Empty;
                            LockIconAugmented[a].SetActive(false);
                        }
                        else
                        {
                            augmentedIcon[a].enabled = true;
                            augmentedIcon[a].sprite = ResourceManager.Instance.GetSprite(augmentedEquippedId[a]);
                            nameAugmentedChip[a].text = itm.name;
                            LockIconAugmented[a].SetActive(false);
                        }
                    }
                }
                // Drops equipped items the user no longer holds before the tab is used.
                CheckItemAugmentedTab();
                break;
        }
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
    }
    /// <summary>
    /// Clears equipped slots whose item is gone. A potion slot empties when its pItemPotion entry
    /// is null or has quantity 0 or less. A chip slot goes back to "0" when the chip is missing
    /// from the user's chips or its quantity is 0 or less.
    /// </summary>
    private void CheckItemAugmentedTab()
    {
        for (int a = 0; a < 2; a++)
        {
            if (potionEquippedId[a] != string.Empty && potionEquippedId[a] != null)
            {
                if (pItemPotion[a] != null)
                {
                    if (pItemPotion[a].quantity <= 0)
                    {
                        potionEquippedId[a] = string.Empty;
                        potionEquippedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                        potionEquippedName[a].text = string.Empty;
                    }
                }
                else if (pItemPotion[a] == null)
                {
                    potionEquippedId[a] = string.Empty;
                    potionEquippedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                    potionEquippedName[a].text = string.Empty;
                }
            }
            else if (potionEquippedId[a] == string.Empty)
            {
                potionEquippedId[a] = string.Empty;
                potionEquippedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                potionEquippedName[a].text = string.Empty;
            }
        }

        for (int a = 0; a < 5; a++)
        {

            // "0", "-1", empty and null are skipped here, so locked and empty chip slots are never
            // touched.
            if (augmentedEquippedId[a] != "0" && augmentedEquippedId[a] != "-1" && augmentedEquippedId[a] != string.Empty && augmentedEquippedId[a] != null)
            {
                if (UserDataManager.GetAugmentationById(augmentedEquippedId[a]) != null)
                {
                    if (UserDataManager.GetAugmentationById(augmentedEquippedId[a]).quantity <= 0)
                    {
                        augmentedEquippedId[a] = "0";
                        augmentedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                        nameAugmentedChip[a].text = string.Empty;
                    }
                }
                else if (UserDataManager.GetAugmentationById(augmentedEquippedId[a]) == null)
                {
                    augmentedEquippedId[a] = "0";
                    augmentedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                    nameAugmentedChip[a].text = string.Empty;
                }
            }
            else if (augmentedEquippedId[a] == "0" && augmentedEquippedId[a] == "-1" && augmentedEquippedId[a] == string.Empty && augmentedEquippedId[a] == null)
            {
                augmentedEquippedId[a] = "0";
                augmentedIcon[a].sprite = ResourceManager.Instance.GetSprite("symbol_add");
                nameAugmentedChip[a].text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Chooses which action buttons the detail frame shows for an item type. Potions and augmented
    /// chips share the use button, packs get unpack and sell, and tools get sell and use-tool.
    /// </summary>
    public void CheckInventoryButton(int itemType)
    {
        if (itemType == (int)TypeItems.Potion)
        {

            usePotionButton.SetActive(true);
            buildButton.SetActive(false);
            unpackButton.SetActive(false);
            sellButton.SetActive(true);
            useToolsButton.SetActive(false);
        }
        else if (itemType == (int)TypeItems.GyroData)
        {
            usePotionButton.SetActive(false);
            buildButton.SetActive(false);
            unpackButton.SetActive(false);
            sellButton.SetActive(true);
            useToolsButton.SetActive(false);
        }
        else if (itemType == (int)TypeItems.Gyro)
        {
            usePotionButton.SetActive(false);
            buildButton.SetActive(false);
            unpackButton.SetActive(false);
            sellButton.SetActive(true);
            useToolsButton.SetActive(false);
        }
        else if (itemType == (int)TypeItems.Augmented)
        {
            usePotionButton.SetActive(true);
            buildButton.SetActive(false);
            unpackButton.SetActive(false);
            sellButton.SetActive(true);
            useToolsButton.SetActive(false);
        }
        else if (itemType == (int)TypeItems.Blueprint)
        {
            if (tabWorkshopState == TabWorkshop.Inventory)
            {
                unpackButton.SetActive(false);
                buildButton.SetActive(false);
                sellButton.SetActive(true);
                useToolsButton.SetActive(false);
            }
            else if (tabWorkshopState == TabWorkshop.Build)
            {
                unpackButton.SetActive(false);
                buildButton.SetActive(true);
                sellButton.SetActive(false);
                useToolsButton.SetActive(false);
            }

        }
        else if (itemType == (int)TypeItems.Pack)
        {
            usePotionButton.SetActive(false);
            buildButton.SetActive(false);
            unpackButton.SetActive(true);
            sellButton.SetActive(true);
            useToolsButton.SetActive(false);
        }
        else if (itemType == (int)TypeItems.Tools)
        {
            usePotionButton.SetActive(false);
            buildButton.SetActive(false);
            unpackButton.SetActive(false);
            sellButton.SetActive(true);
            useToolsButton.SetActive(true);
        }
    }
    /// <summary>
    /// Records the filter without rebuilding or hiding any rows.
    /// </summary>
    public void SetInventoryTab(TabInventory tab)
    {
        tabInventory = tab;
    }
    /// <summary>
    /// Applies an inventory filter. It resets every "on" label and the tool button, records the
    /// filter, and rebuilds the matching category through ReinitItem, which hides the previously
    /// active rows and shows the new ones.
    /// </summary>
    void ChangeInventoryTab(TabInventory tab)
    {
        labelToggleAllOn.gameObject.SetActive(false);
        labelTogglePackOn.gameObject.SetActive(false);
        labelTogglePotionOn.gameObject.SetActive(false);
        labelToggleBlueprintOn.gameObject.SetActive(false);
        labelToggleAugmentedOn.gameObject.SetActive(false);
        labelToggleGyroOn.gameObject.SetActive(false);
        useToolsButton.SetActive(false);

        tabInventory = tab;



        switch (tab)
        {
            case TabInventory.All:
                showAllItems();
                // Moving the toggle's graphic to last sibling draws it above its siblings.
                toggleAll.graphic.transform.SetAsLastSibling();
                labelToggleAllOn.gameObject.SetActive(true);
                break;
            case TabInventory.Potion:
                if (togglePotion.isOn)
                {
                    ReinitItem(UserDataManager.Potions, potionsViews);

                    // The potion filter also hides blueprint, augmented, gyro and pack rows
                    // directly, beyond what ReinitItem hides.
                    for (int a = 0; a < blueprintViews.Length; a++)
                    {
                        DisableItem(blueprintViews[a]);
                    }
                    for (int a = 0; a < augmentedChipViews.Length; a++)
                    {
                        DisableItem(augmentedChipViews[a]);
                    }
                    for (int a = 0; a < gyroViews.Length; a++)
                    {
                        DisableItem(gyroViews[a]);
                    }
                    for (int a = 0; a < packViews.Length; a++)
                    {
                        DisableItem(packViews[a]);
                    }

                    togglePotion.graphic.transform.SetAsLastSibling();
                    labelTogglePotionOn.gameObject.SetActive(true);
                    NotificationPotion.SetActive(false);
                }
                break;
            case TabInventory.Gyro:
                if (toggleGyro.isOn)
                {
                    ReinitItem(UserDataManager.GyrosItem, gyroViews);

                    toggleGyro.graphic.transform.SetAsLastSibling();
                    labelToggleGyroOn.gameObject.SetActive(true);
                    NotificationGyro.SetActive(false);
                }
                break;
            case TabInventory.AugmentedChip:
                if (toggleAugmented.isOn)
                {
                    ReinitItem(UserDataManager.AugmentationChip, augmentedChipViews);

                    toggleAugmented.graphic.transform.SetAsLastSibling();
                    labelToggleAugmentedOn.gameObject.SetActive(true);
                    NotificationAugmented.SetActive(false);
                }
                break;
            case TabInventory.Blueprint:
                if (toggleBlueprint.isOn)
                {
                    ReinitItem(UserDataManager.Blueprints, blueprintViews);
                    usePotionButton.SetActive(false);
                    toggleBlueprint.graphic.transform.SetAsLastSibling();
                    labelToggleBlueprintOn.gameObject.SetActive(true);
                    // "IM049" rows are re-shown here, since the build tab may have hidden them.
                    for (int a = 0; a < blueprintViews.Length; a++)
                    {
                        if (blueprintViews[a].GetId() == "IM049")
                        {
                            blueprintViews[a].gameObject.SetActive(true);
                        }
                    }
                    NotificationBlueprint.SetActive(false);
                }
                break;
            case TabInventory.Pack:
                if (togglePack.isOn)
                {
                    ReinitItem(UserDataManager.PackItem, packViews);

                    togglePack.graphic.transform.SetAsLastSibling();
                    labelTogglePackOn.gameObject.SetActive(true);
                    NotificationPack.SetActive(false);
                }
                break;
            // No toggle field exists for tools, so this case always runs. It sets the buttons for
            // tool use with sell hidden.
            case TabInventory.Tools:
                ReinitItem(UserDataManager.ToolsItems, toolsItemViews);
                usePotionButton.SetActive(false);
                buildButton.SetActive(false);
                unpackButton.SetActive(false);
                sellButton.SetActive(false);
                useToolsButton.SetActive(true);
                NotificationTools.SetActive(false);
                break;
        }
        // Picks the first row of the new filter for the detail frame.
        CheckRightFrame();

    }
    /// <summary>
    /// Opens the shared pop-up. It clears the back button, adds the dimmer, moves the pop-up under
    /// UIManager's canvas as last sibling so it draws above the menu, and records the kind.
    /// </summary>
    private void OpenWorkShopPopUp(PopUpWorkshop popUp)
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
        SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
        workshopPopUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
        workshopPopUp.transform.SetAsLastSibling();
        workshopPopUp.gameObject.SetActive(true);
        popUpState = popUp;
        // Scale goes 0 to 1.1 over 0.2 s, then 1.1 to 1 after a 0.2 s delay, while alpha fades in
        // over 0.4 s.
        LeanTween.scale(frameWorkshopPopUpRect, new Vector3(1.1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.scale(frameWorkshopPopUpRect, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(frameWorkshopPopUpRect, 1, 0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0f, 0f, 0f));
        // Each case activates exactly one inner panel and deactivates the other eleven. The "Sold"
        // case also hides the common frame.
        switch (popUp)
        {
            case PopUpWorkshop.Sell:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(true);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.YouGot:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(true);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.Unpack:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(true);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                // The unpack panel's icon and name come from itemSelectedId, so it must be set
                // before this kind is opened.
                unpackIcon.sprite = ResourceManager.Instance.GetSprite(itemSelectedId);
                unpackName.text = DataViewManager.Instance.GetItemByID(itemSelectedId).name.ToUpper();
                break;
            case PopUpWorkshop.GotEnergy:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(true);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.ConvertSelectBlueprint:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(true);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.ConvertSelectGyroData:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(true);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.Augmented:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(true);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.Potion:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(true);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.GotConvert:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(true);
                unlockAugmentedSlot.SetActive(false);
                break;
            case PopUpWorkshop.UnlockAugmentedSlot:
                frameWorkshopPopUp.SetActive(true);
                soldPopUp.SetActive(false);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(true);
                break;
            case PopUpWorkshop.Sold:
                frameWorkshopPopUp.SetActive(false);
                soldPopUp.SetActive(true);
                sellPopUp.SetActive(false);
                youGotPopUp.SetActive(false);
                unpackPopUp.SetActive(false);
                gotEnergyPopUp.SetActive(false);
                convertSelectBlueprint.SetActive(false);
                convertSelectGyroData.SetActive(false);
                augmentedPopUp.SetActive(false);
                potionPopUp.SetActive(false);
                gotConvertPopUp.SetActive(false);
                unlockAugmentedSlot.SetActive(false);
                break;
        }
        // While any pop-up is open, the device back button closes it.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopUp);
    }
    /// <summary>
    /// Shows the conversion result and deducts what was spent. It removes one of the chosen gyro
    /// data, removes the chosen blueprint, then reloads the convert tab.
    /// </summary>
    public void SetGetConvert(string itemId, string itemName)
    {
        itemIconGetConvert.sprite = ResourceManager.Instance.GetSprite(itemId);
        StartCoroutine(SetTextMesh(lblItemGetConvert, itemName.ToUpper()));
        OpenWorkShopPopUp(PopUpWorkshop.GotConvert);

        int gyroAmount = 0;
        int blueprintAmount = 0;

        // For the chosen gyro data, one unit is subtracted from UserDataManager, from the pick row
        // and from every matching gyro inventory row.
        if (gyroDataList != null)
        {
            for (int a = 0; a < gyroDataList.Length; a++)
            {
                if ((gyroDataList[a].ID == gyroDataId) && gyroDataList[a] != null)
                {
                    P_Item itm = DataViewManager.Instance.GetItemByID(gyroDataId);
                    UserDataManager.Instance.SubstractGyroDataAmount(itm, 1);
                    gyroDataList[a].Substract(1);
                    gyroAmount = gyroDataList[a].GetAmount();
                }
            }
            for (int a = 0; a < gyroViews.Length; a++)
            {
                if ((gyroViews[a].GetId() == gyroDataId) && gyroViews[a] != null)
                {
                    gyroViews[a].SubtractAmount(1);
                }
            }
        }
        if (randomBlueprintList != null)
        {
            for (int a = 0; a < randomBlueprintList.Length; a++)
            {
                if (randomBlueprintList[a] != null && (randomBlueprintList[a].ID == randomBlueprintId))
                {
                    P_Item itm = UserDataManager.GetBlueprintById(randomBlueprintId);
                    // "IM003" subtracts one blueprint, through SubstractBlueprintQuantity in the
                    // tutorial and SubstractBlueprintItemAmount otherwise, and lowers matching
                    // inventory rows by one.
                    if (randomBlueprintId == "IM003")
                    {
                        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            UserDataManager.Instance.SubstractBlueprintItemAmount(itm, 1);
                        }
                        else if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            UserDataManager.Instance.SubstractBlueprintQuantity(itm);
                        }

                        for (int b = 0; b < blueprintViews.Length; b++)
                        {
                            if (blueprintViews[b].GetId() == "IM003" && blueprintViews[b] != null)
                            {
                                blueprintViews[b].SubtractAmount(1);
                            }

                        }
                    }
                    else if (randomBlueprintId == "IM049")
                    {
                        UserDataManager.Instance.SubstractBlueprintItemAmount(itm, 25);
                        for (int b = 0; b < blueprintViews.Length; b++)
                        {
                            if (blueprintViews[b] != null && blueprintViews[b].GetId() == "IM049")
                            {
                                blueprintViews[b].SubtractAmount(25);
                            }
                        }
                    }
                    randomBlueprintList[a].Substract(randomBlueprintId == "IM049" ? 25 : 1);
                    blueprintAmount = randomBlueprintList[a].GetAmount();
                }
            }
        }
        // A remaining pick-row amount of 0 or -1 clears the slot and shows "0/0"; otherwise the
        // remaining count is shown.
        if (gyroAmount == 0)
        {
            gyroDataId = null;
            iconGyroData.sprite = ResourceManager.Instance.GetSprite("symbol_add");
            lblValueGyroData.text = "0/0";
        }
        else if (gyroAmount == -1)
        {
            gyroDataId = null;
            iconGyroData.sprite = ResourceManager.Instance.GetSprite("symbol_add");
            lblValueGyroData.text = "0/0";
        }
        else
        {
            iconGyroData.sprite = ResourceManager.Instance.GetSprite(gyroDataId);
            lblValueGyroData.text = gyroAmount.ToString();
        }

        if (blueprintAmount == 0)
        {
            iconRandomBlueprint.sprite = ResourceManager.Instance.GetSprite("symbol_add");
            randomBlueprintId = null;
            lblValueRandomBlueprint.text = "0/0";
        }
        else if (blueprintAmount == -1)
        {
            iconRandomBlueprint.sprite = ResourceManager.Instance.GetSprite("symbol_add");
            randomBlueprintId = null;
            lblValueRandomBlueprint.text = "0/0";
        }
        else
        {
            iconRandomBlueprint.sprite = ResourceManager.Instance.GetSprite(randomBlueprintId);
            lblValueRandomBlueprint.text = blueprintAmount.ToString();
        }
        // ChangeTab(Convert) also runs ClearConvertData and leaves the back button on BackToHome.
        // The next call sets it back to ClosePopUp because the result pop-up is still open.
        ChangeTab(TabWorkshop.Convert);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopUp);
    }
    /// <summary>
    /// This overload ignores its items and opens the unpack pop-up.
    /// </summary>
    public void SetGetConvert(N_Item[] item)
    {
        OpenWorkShopPopUp(PopUpWorkshop.Unpack);
    }
    /// <summary>
    /// Shows what an unpack produced and adds it to the inventory. A first reward of "IM002" takes
    /// the energy path instead. Either way, one of the opened pack is then subtracted.
    /// </summary>
    public void SetGotUnpack(N_Item[] item)
    {
        if (item[0].ItemID != "IM002")
        {
            unpackListPItem = null;
            // Reward rows from the previous unpack are destroyed first.
            if (unpackGetList != null)
            {
                for (int a = 0; a < unpackGetList.Length; a++)
                {
                    Destroy(unpackGetList[a].gameObject);
                }
            }
            OpenWorkShopPopUp(PopUpWorkshop.YouGot);
            unpackListPItem = new P_Item[item.Length];
            unpackGetList = new ItemListWorkshop[item.Length];
            // Layout depends on the number of rewards. One or two rows go to the single container
            // at 1.5 scale. Three rows go there at prefab scale. Four or more put the first three
            // in the top container and the rest in the bottom one, so five rewards show three
            // above two.
            if (item.Length >= 1 && item.Length <= 3)
            {
                if (item.Length > 2)
                {
                    for (int a = 0; a < item.Length; a++)
                    {
                        unpackListPItem[a] = DataViewManager.Instance.GetItemByID(item[a].ItemID);
                        unpackGetList[a] = Instantiate(itemsListPrefab, containerItemUnpack1);
                        unpackGetList[a].SetData(unpackListPItem[a], this);
                        unpackGetList[a].SetAmount(item[a].Quantity);
                        unpackGetList[a].GetButton().enabled = false;
                        unpackGetList[a].SetName();
                        unpackGetList[a].SetBorderOn();
                        unpackGetList[a].GetNotification().SetActive(false);
                        // Each reward is added to the user's inventory and to the category rows
                        // through RefreshInventory.
                        RefreshInventory(unpackListPItem[a], item[a].Quantity);
                    }
                }
                else
                {
                    for (int a = 0; a < item.Length; a++)
                    {
                        unpackListPItem[a] = DataViewManager.Instance.GetItemByID(item[a].ItemID);
                        unpackGetList[a] = Instantiate(itemsListPrefab, containerItemUnpack1);
                        unpackGetList[a].transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                        unpackGetList[a].SetData(unpackListPItem[a], this);
                        unpackGetList[a].SetAmount(item[a].Quantity);
                        unpackGetList[a].GetButton().enabled = false;
                        unpackGetList[a].SetName();
                        unpackGetList[a].SetBorderOn();
                        unpackGetList[a].GetNotification().SetActive(false);
                        RefreshInventory(unpackListPItem[a], item[a].Quantity);
                    }
                }
            }
            else if (item.Length > 3)
            {
                for (int a = 0; a < item.Length; a++)
                {
                    unpackListPItem[a] = DataViewManager.Instance.GetItemByID(item[a].ItemID);
                    if (a < 3)
                    {
                        unpackGetList[a] = Instantiate(itemsListPrefab, containerItemUnpack2Top);
                    }
                    else if (a >= 3)
                    {
                        unpackGetList[a] = Instantiate(itemsListPrefab, containerItemUnpack2Bottom);
                    }
                    unpackGetList[a].transform.localScale = Vector2.one;
                    unpackGetList[a].SetData(unpackListPItem[a], this);
                    unpackGetList[a].SetAmount(item[a].Quantity);
                    RefreshInventory(unpackListPItem[a], item[a].Quantity);
                    unpackGetList[a].GetButton().enabled = false;
                    unpackGetList[a].SetName();
                    unpackGetList[a].SetBorderOn();
                    unpackGetList[a].GetNotification().SetActive(false);
                }
            }

        }
        else
        {
            // Energy is checked before AddEnergy, so the panel reflects energy before the reward.
            // Below 100 the amount is shown; at 100 or more the alternate panel appears.
            if (UserDataManager.Energy < 100)
            {
                OpenWorkShopPopUp(PopUpWorkshop.GotEnergy);
                popUpGotEnergyValue[0].SetActive(true);
                popUpGotEnergyValue[1].SetActive(false);
                lblValueGetEnergy.text = item[0].Quantity.ToString();
            }
            else if (UserDataManager.Energy >= 100)
            {
                OpenWorkShopPopUp(PopUpWorkshop.GotEnergy);
                popUpGotEnergyValue[0].SetActive(false);
                popUpGotEnergyValue[1].SetActive(true);
            }

            // The reward is added in every case, and the header is refreshed twice, once for all
            // values and once for energy.
            UserDataManager.AddEnergy(item[0].Quantity);
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetEnergy();
        }

        // The opened pack, found by itemSelectedId, is reduced by one in UserDataManager and in
        // its rows.
        for (int a = 0; a < packViews.Length; a++)
        {
            if (packViews[a].GetId() == itemSelectedId && packViews[a] != null)
            {
                UserDataManager.Instance.SubstractPackItemAmount(packViews[a].GetPItem(), 1);
                packViews[a].SubtractAmount(1);
            }
        }
    }
    public void PlaySFXBtnBack()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
    }
    public void PlaySFXBtnNegative()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
    }
    /// <summary>
    /// Sends a sell request for itemSelectedId with the amount typed in the input field. Counts are
    /// not changed here; ItemSold applies them once the sale comes back.
    /// </summary>
    public void SellItem()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.buy_coin);
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        doUserActivity = DoUserActivity.Sell;
        B_Item bItem = new B_Item();
        P_Item itemSell = new P_Item(bItem);
        if (UserDataManager.GetPartById(itemSelectedId) != null)
        {
            itemSell = UserDataManager.GetPartById(itemSelectedId);
        }
        else
        {
            itemSell.quantity = 0;
        }
        tempQuantity = itemSell.quantity;
        // The input field text, when it parses, replaces the value built with the plus and minus
        // buttons.
        int parsedQuantity;
        if (int.TryParse(inputFieldSell.text, out parsedQuantity))
        {
            quantitySell = parsedQuantity;
        }
        SingletonMonoBehaviour<GameManager>.Instance.DoSellItem(itemSelectedId, quantitySell);
        ClosePopUp();
    }
    /// <summary>
    /// Applies a finished sale: the header is refreshed, then quantitySell is subtracted from both
    /// the rows and UserDataManager for the sold item's category.
    /// </summary>
    public void ItemSold()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
        P_Item itm = DataViewManager.Instance.GetItemByID(itemSelectedId);
        // The "sold" notification shows the earned amount on the inventory tab while this menu is
        // active.
        if (((int)tabWorkshopState == (int)TabWorkshop.Inventory) && gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetUiNotificationBar().SetItemSold(soldGetBit.ToString());
        }

        switch (tabInventory)
        {
            // Under "All", each type predicate is tried in turn. Part and gyro data items both
            // live in gyroViews, and the row's own item decides whether part or gyro data storage
            // is reduced.
            case TabInventory.All:
                if (DataViewManager.Instance.IsValidPackItem(itm))
                {
                    for (int a = 0; a < packViews.Length; a++)
                    {
                        if (packViews[a].GetId() == itemSelectedId && packViews[a] != null)
                        {
                            packViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractPackItemAmount(itm, quantitySell);
                        }
                    }
                }
                if (DataViewManager.Instance.IsValidGyroData(itm))
                {
                    for (int a = 0; a < gyroViews.Length; a++)
                    {
                        if (gyroViews[a].GetId() == itemSelectedId && gyroViews[a] != null)
                        {
                            if (DataViewManager.Instance.IsValidPart(gyroViews[a].GetPItem()))
                            {
                                UserDataManager.Instance.SubstractPartItemAmount(itm, quantitySell);
                            }
                            else if (DataViewManager.Instance.IsValidGyroData(gyroViews[a].GetPItem()))
                            {
                                UserDataManager.Instance.SubstractGyroDataAmount(itm, quantitySell);
                            }
                            gyroViews[a].SubtractAmount(quantitySell);
                        }
                    }
                }
                if (DataViewManager.Instance.IsValidPart(itm))
                {
                    for (int a = 0; a < gyroViews.Length; a++)
                    {
                        if (gyroViews[a].GetId() == itemSelectedId && gyroViews[a] != null)
                        {
                            if (DataViewManager.Instance.IsValidPart(gyroViews[a].GetPItem()))
                            {
                                UserDataManager.Instance.SubstractPartItemAmount(itm, quantitySell);
                            }
                            else if (DataViewManager.Instance.IsValidGyroData(gyroViews[a].GetPItem()))
                            {
                                UserDataManager.Instance.SubstractGyroDataAmount(itm, quantitySell);
                            }
                            gyroViews[a].SubtractAmount(quantitySell);
                        }
                    }
                }
                if (DataViewManager.Instance.IsValidBlueprint(itm))
                {
                    for (int a = 0; a < blueprintViews.Length; a++)
                    {
                        if (blueprintViews[a].GetId() == itemSelectedId && blueprintViews[a] != null)
                        {
                            blueprintViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractBlueprintItemAmount(itm, quantitySell);
                        }

                    }
                }
                if (DataViewManager.Instance.IsValidPotion(itm))
                {
                    for (int a = 0; a < potionsViews.Length; a++)
                    {
                        if (potionsViews[a].GetId() == itemSelectedId && potionsViews[a] != null)
                        {
                            potionsViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractPotionItemAmount(itm, quantitySell);
                        }

                    }
                }
                if (DataViewManager.Instance.IsValidAugmentationChip(itm))
                {
                    for (int a = 0; a < augmentedChipViews.Length; a++)
                    {
                        if (augmentedChipViews[a].GetId() == itemSelectedId && augmentedChipViews[a] != null)
                        {
                            augmentedChipViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractAugmentedChipItemAmount(itm, quantitySell);
                        }
                    }
                }
                if (DataViewManager.Instance.IsValidToolsItem(itm))
                {
                    for (int a = 0; a < toolsItemViews.Length; a++)
                    {
                        if (toolsItemViews[a].GetId() == itemSelectedId && toolsItemViews[a] != null)
                        {
                            toolsItemViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractToolsItemAmount(itm, quantitySell);
                        }
                    }
                }
                break;
            case TabInventory.Potion:
                {
                    for (int a = 0; a < potionsViews.Length; a++)
                    {
                        if (potionsViews[a].GetId() == itemSelectedId && potionsViews[a] != null)
                        {
                            potionsViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractPotionItemAmount(itm, quantitySell);
                        }
                    }
                }
                break;
            case TabInventory.Gyro:
                {
                    for (int a = 0; a < gyroViews.Length; a++)
                    {
                        if (gyroViews[a].GetId() == itemSelectedId && gyroViews[a] != null)
                        {
                            if (DataViewManager.Instance.IsValidPart(gyroViews[a].GetPItem()))
                            {
                                UserDataManager.Instance.SubstractPartItemAmount(itm, quantitySell);
                            }
                            else if (DataViewManager.Instance.IsValidGyroData(gyroViews[a].GetPItem()))
                            {
                                UserDataManager.Instance.SubstractGyroDataAmount(itm, quantitySell);
                            }
                            gyroViews[a].SubtractAmount(quantitySell);
                        }
                    }
                }
                break;
            case TabInventory.Blueprint:
                {
                    for (int a = 0; a < blueprintViews.Length; a++)
                    {
                        if (blueprintViews[a].GetId() == itemSelectedId && blueprintViews[a] != null)
                        {
                            blueprintViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractBlueprintItemAmount(itm, quantitySell);
                        }

                    }
                }
                break;
            case TabInventory.AugmentedChip:
                {
                    for (int a = 0; a < augmentedChipViews.Length; a++)
                    {
                        if (augmentedChipViews[a].GetId() == itemSelectedId && augmentedChipViews[a] != null)
                        {
                            augmentedChipViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractAugmentedChipItemAmount(itm, quantitySell);
                        }
                    }
                }
                break;
            case TabInventory.Pack:
                {
                    for (int a = 0; a < packViews.Length; a++)
                    {
                        if (packViews[a].GetId() == itemSelectedId && packViews[a] != null)
                        {
                            packViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractPackItemAmount(itm, quantitySell);
                        }
                    }
                }
                break;
            case TabInventory.Tools:
                {
                    for (int a = 0; a < toolsItemViews.Length; a++)
                    {
                        if (toolsItemViews[a].GetId() == itemSelectedId && toolsItemViews[a] != null)
                        {
                            toolsItemViews[a].SubtractAmount(quantitySell);
                            UserDataManager.Instance.SubstractToolsItemAmount(itm, quantitySell);
                        }
                    }
                }
                break;
        }
        // The loading overlay is cleared here on the inventory tab.
        if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
        }

    }
    /// <summary>
    /// Fills the detail frame from the first usable row of currActiveViews. currActiveViews must be
    /// non-null. With no rows, the tab-specific empty message is shown.
    /// </summary>
    public void CheckRightFrame()
    {
        HideVfxButton();
        itemRightFrame.gameObject.SetActive(false);

        if (currActiveViews.Length == 0)
        {
            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
            {
                haveNoItemBlueprint.SetActive(false);
                haveNoItem.SetActive(true);

            }
            else if (tabWorkshopState == TabWorkshop.Build)
            {
                haveNoItem.SetActive(false);
                haveNoItemBlueprint.SetActive(true);
            }
            frameItem.gameObject.SetActive(false);
            itemRightFrame.gameObject.SetActive(false);
        }
        else if (currActiveViews.Length > 0)
        {
            // With rows present, the empty message is shown first and replaced below when a usable
            // row is found, so a list of null entries still shows the message.
            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
            {
                haveNoItemBlueprint.SetActive(false);
                haveNoItem.SetActive(true);

            }
            else if (tabWorkshopState == TabWorkshop.Build)
            {
                haveNoItem.SetActive(false);
                haveNoItemBlueprint.SetActive(true);
            }
            frameItem.gameObject.SetActive(false);
            itemRightFrame.gameObject.SetActive(false);
            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
            {
                // The first non-null row is treated as opened. Its unseen counter is lowered, its
                // opened flag set to 1 and saved in PlayerPrefs under the row's own key, and its
                // badge hidden.
                for (int a = 0; a < currActiveViews.Length; a++)
                {
                    if (currActiveViews[a] != null)
                    {
                        haveNoItemBlueprint.SetActive(false);
                        haveNoItem.SetActive(false);
                        frameItem.gameObject.SetActive(true);
                        itemRightFrame.gameObject.SetActive(true);
                        SubstractNotification(currActiveViews[a].GetItemTypeId());
                        currActiveViews[a].SetOpenetInt(1);
                        PlayerPrefs.SetInt(currActiveViews[a].GetSavedString(), currActiveViews[a].GetOpenetInt());
                        if (currActiveViews[a].GetNotification().activeInHierarchy)
                        {
                            currActiveViews[a].GetNotification().SetActive(false);
                        }

                        SetRightFrameInventory(currActiveViews[a].GetPItem().name,
                        currActiveViews[a].GetPItem().description,
                        currActiveViews[a].GetPItem().quantity.ToString(),
                        currActiveViews[a].GetPItem().id);
                        SetItemSelectedId(currActiveViews[a].GetPItem().id);
                        CheckInventoryButton(currActiveViews[a].GetItemTypeId());
                        // The highlight is moved under the chosen row at local (0, -35) as sibling
                        // index 1.
                        GetVfxItemList().transform.SetParent(currActiveViews[a].gameObject.transform);
                        GetVfxItemList().transform.localPosition = new Vector3(0f, -35f, 0f);
                        GetVfxItemList().transform.SetSiblingIndex(1);
                        GetVfxItemList().SetActive(true);
                        SetRightFrameInventory(currActiveViews[a].GetPItem().name,
                        currActiveViews[a].GetPItem().description,
                        currActiveViews[a].GetPItem().quantity.ToString(),
                        currActiveViews[a].GetPItem().id);
                        break;
                    }
                }
            }
            else if (tabWorkshopState == TabWorkshop.Build)
            {
                // In the tutorial the build tab shows "IM015" with an amount of "1", whatever row
                // comes first.
                if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                {
                    itemSelectedId = "IM015";
                }
                for (int a = 0; a < currActiveViews.Length; a++)
                {
                    // On the build tab "IM049" rows are skipped when choosing the first row.
                    if (currActiveViews[a] != null && currActiveViews[a].GetId() != "IM049")
                    {
                        haveNoItemBlueprint.SetActive(false);
                        haveNoItem.SetActive(false);
                        frameItem.gameObject.SetActive(true);
                        itemRightFrame.gameObject.SetActive(true);
                        SubstractNotification(currActiveViews[a].GetItemTypeId());
                        currActiveViews[a].SetOpenetInt(1);
                        PlayerPrefs.SetInt(currActiveViews[a].GetSavedString(), currActiveViews[a].GetOpenetInt());
                        if (currActiveViews[a].GetNotification().activeInHierarchy)
                        {
                            currActiveViews[a].GetNotification().SetActive(false);
                        }
                        SetRightFrameInventory(currActiveViews[a].GetPItem().name,
                        currActiveViews[a].GetPItem().description,
                        currActiveViews[a].GetPItem().quantity.ToString(),
                        currActiveViews[a].GetPItem().id);
                        SetItemSelectedId(currActiveViews[a].GetPItem().id);
                        CheckInventoryButton(currActiveViews[a].GetItemTypeId());
                        GetVfxItemList().transform.SetParent(currActiveViews[a].gameObject.transform);
                        GetVfxItemList().transform.localPosition = new Vector3(0f, -35f, 0f);
                        GetVfxItemList().transform.SetSiblingIndex(1);
                        GetVfxItemList().SetActive(true);
                        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
                        {
                            SetRightFrameInventory(currActiveViews[a].GetPItem().name,
                            currActiveViews[a].GetPItem().description,
                            currActiveViews[a].GetPItem().quantity.ToString(),
                            currActiveViews[a].GetPItem().id);
                        }
                        else
                        {
                            itemSelectedId = "IM015";
                            P_Item itm = DataViewManager.Instance.GetItemByID(itemSelectedId);
                            SetRightFrameInventory(itm.name, itm.description,
                          "1", itm.id);
                        }
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Parks the highlight back under this menu, inactive. It must run before any row under which
    /// the highlight sits is destroyed, since Destroy also removes child objects; RefreshInventory
    /// calls it before DestroyViews.
    /// </summary>
    public void HideVfxButton()
    {
        vfxItemList.transform.SetParent(gameObject.transform);
        vfxItemList.transform.localPosition = new Vector3(0f, -35f, 0f);
        vfxItemList.transform.SetSiblingIndex(1);
        vfxItemList.SetActive(false);
    }
    /// <summary>
    /// Removes used-up rows from the current category. Rows with an amount above zero are kept; on
    /// the inventory tab a row must also be active. The filtered array becomes both the category
    /// array and currActiveViews, UserDataManager is told to drop the item, and the frame and
    /// filter are refreshed.
    /// </summary>
    public void SubstractViews(P_Item itm)
    {
        HideVfxButton();
        switch (tabInventory)
        {
            case TabInventory.All:
                // Example: packViews [A(2), B(0), C(1)] with all rows active becomes [A, C], and
                // CheckRightFrame then shows A.
                if (DataViewManager.Instance.IsValidPackItem(itm))
                {
                    var listPacks = new List<ItemListWorkshop>();
                    for (int a = 0; a < packViews.Length; a++)
                    {
                        if ((packViews[a].GetAmount()) > 0)
                        {
                            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                            {
                                if (packViews[a].gameObject.activeInHierarchy)
                                {
                                    listPacks.Add(packViews[a]);
                                }
                            }
                            else
                            {
                                listPacks.Add(packViews[a]);
                            }
                        }
                    }
                    packViews = listPacks.ToArray();
                    currActiveViews = listPacks.ToArray();
                    UserDataManager.Instance.SubstractPackItem(itm);
                }
                else
                {
                    // Gyro data and part items both filter gyroViews and both call
                    // SubstractPartQuantity.
                    if (DataViewManager.Instance.IsValidGyroData(itm))
                    {
                        var listGyros = new List<ItemListWorkshop>();
                        for (int a = 0; a < gyroViews.Length; a++)
                        {
                            if ((gyroViews[a].GetAmount()) > 0)
                            {
                                if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                                {
                                    if (gyroViews[a].gameObject.activeInHierarchy)
                                    {
                                        listGyros.Add(gyroViews[a]);
                                    }
                                }
                                else
                                {
                                    listGyros.Add(gyroViews[a]);
                                }
                            }
                        }
                        gyroViews = listGyros.ToArray();
                        currActiveViews = listGyros.ToArray();
                        UserDataManager.Instance.SubstractPartQuantity(itm);
                    }
                    if (DataViewManager.Instance.IsValidPart(itm))
                    {
                        var listGyros = new List<ItemListWorkshop>();
                        for (int a = 0; a < gyroViews.Length; a++)
                        {
                            if ((gyroViews[a].GetAmount()) > 0)
                            {
                                if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                                {
                                    if (gyroViews[a].gameObject.activeInHierarchy)
                                    {
                                        listGyros.Add(gyroViews[a]);
                                    }
                                }
                                else
                                {
                                    listGyros.Add(gyroViews[a]);
                                }
                            }
                        }
                        gyroViews = listGyros.ToArray();
                        currActiveViews = listGyros.ToArray();
                        UserDataManager.Instance.SubstractPartQuantity(itm);
                    }

                    if (DataViewManager.Instance.IsValidBlueprint(itm))
                    {
                        var listBlueprints = new List<ItemListWorkshop>();
                        for (int a = 0; a < blueprintViews.Length; a++)
                        {
                            if ((blueprintViews[a].GetAmount()) > 0)
                            {
                                if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                                {
                                    if (blueprintViews[a].gameObject.activeInHierarchy)
                                    {
                                        listBlueprints.Add(blueprintViews[a]);
                                    }
                                }
                                else
                                {
                                    listBlueprints.Add(blueprintViews[a]);
                                }
                            }
                        }
                        blueprintViews = listBlueprints.ToArray();
                        currActiveViews = listBlueprints.ToArray();
                        UserDataManager.Instance.SubstractBlueprintQuantity(itm);
                    }

                    if (DataViewManager.Instance.IsValidPotion(itm))
                    {
                        var listPotions = new List<ItemListWorkshop>();
                        for (int a = 0; a < potionsViews.Length; a++)
                        {
                            if ((potionsViews[a].GetAmount()) > 0)
                            {
                                if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                                {
                                    if (potionsViews[a].gameObject.activeInHierarchy)
                                    {
                                        listPotions.Add(potionsViews[a]);
                                    }
                                }
                                else
                                {
                                    listPotions.Add(potionsViews[a]);
                                }
                            }
                        }
                        potionsViews = listPotions.ToArray();
                        currActiveViews = listPotions.ToArray();
                        UserDataManager.Instance.SubstractPotionQuantity(itm);
                    }
                    if (DataViewManager.Instance.IsValidAugmentationChip(itm))
                    {
                        var listAugment = new List<ItemListWorkshop>();
                        for (int a = 0; a < augmentedChipViews.Length; a++)
                        {
                            if ((augmentedChipViews[a].GetAmount()) > 0)
                            {
                                if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                                {
                                    if (augmentedChipViews[a].gameObject.activeInHierarchy)
                                    {
                                        listAugment.Add(augmentedChipViews[a]);
                                    }
                                }
                                else
                                {
                                    listAugment.Add(augmentedChipViews[a]);
                                }
                            }
                        }
                        augmentedChipViews = listAugment.ToArray();
                        currActiveViews = listAugment.ToArray();
                        UserDataManager.Instance.SubstractAugmentedChip(itm);
                    }
                    if (DataViewManager.Instance.IsValidToolsItem(itm))
                    {
                        var listToolsItem = new List<ItemListWorkshop>();
                        for (int a = 0; a < toolsItemViews.Length; a++)
                        {
                            if ((toolsItemViews[a].GetAmount()) > 0)
                            {
                                if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                                {
                                    if (toolsItemViews[a].gameObject.activeInHierarchy)
                                    {
                                        listToolsItem.Add(toolsItemViews[a]);
                                    }
                                }
                                else
                                {
                                    listToolsItem.Add(toolsItemViews[a]);
                                }
                            }
                        }
                        toolsItemViews = listToolsItem.ToArray();
                        currActiveViews = listToolsItem.ToArray();
                        UserDataManager.Instance.SubstractToolsItems(itm);
                    }
                }
                break;
            case TabInventory.Potion:
                {
                    var listPotions = new List<ItemListWorkshop>();
                    for (int a = 0; a < potionsViews.Length; a++)
                    {
                        if ((potionsViews[a].GetAmount()) > 0)
                        {
                            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                            {
                                if (potionsViews[a].gameObject.activeInHierarchy)
                                {
                                    listPotions.Add(potionsViews[a]);
                                }
                            }
                            else
                            {
                                listPotions.Add(potionsViews[a]);
                            }
                        }
                    }
                    potionsViews = listPotions.ToArray();
                    currActiveViews = listPotions.ToArray();
                    UserDataManager.Instance.SubstractPotionQuantity(itm);

                }
                break;
            case TabInventory.Gyro:
                {
                    var listGyros = new List<ItemListWorkshop>();
                    for (int a = 0; a < gyroViews.Length; a++)
                    {
                        if ((gyroViews[a].GetAmount()) > 0)
                        {
                            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                            {
                                if (gyroViews[a].gameObject.activeInHierarchy)
                                {
                                    listGyros.Add(gyroViews[a]);
                                }
                            }
                            else
                            {
                                listGyros.Add(gyroViews[a]);
                            }
                        }
                    }
                    gyroViews = listGyros.ToArray();
                    currActiveViews = listGyros.ToArray();
                    UserDataManager.Instance.SubstractPartQuantity(itm);
                }
                break;
            case TabInventory.Blueprint:
                {
                    var listBlueprints = new List<ItemListWorkshop>();
                    for (int a = 0; a < blueprintViews.Length; a++)
                    {
                        if ((blueprintViews[a].GetAmount()) > 0)
                        {
                            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                            {
                                if (blueprintViews[a].gameObject.activeInHierarchy)
                                {
                                    listBlueprints.Add(blueprintViews[a]);
                                }
                            }
                            else
                            {
                                listBlueprints.Add(blueprintViews[a]);
                            }
                        }
                    }
                    blueprintViews = listBlueprints.ToArray();
                    currActiveViews = listBlueprints.ToArray();
                    UserDataManager.Instance.SubstractBlueprintQuantity(itm);
                }
                break;
            case TabInventory.AugmentedChip:
                {
                    var listAugment = new List<ItemListWorkshop>();
                    for (int a = 0; a < augmentedChipViews.Length; a++)
                    {
                        if ((augmentedChipViews[a].GetAmount()) > 0)
                        {
                            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                            {
                                if (augmentedChipViews[a].gameObject.activeInHierarchy)
                                {
                                    listAugment.Add(augmentedChipViews[a]);
                                }
                            }
                            else
                            {
                                listAugment.Add(augmentedChipViews[a]);
                            }
                        }
                    }
                    augmentedChipViews = listAugment.ToArray();
                    currActiveViews = listAugment.ToArray();
                    UserDataManager.Instance.SubstractAugmentedChip(itm);
                }
                break;
            case TabInventory.Pack:
                {
                    var listPacks = new List<ItemListWorkshop>();
                    for (int a = 0; a < packViews.Length; a++)
                    {
                        if ((packViews[a].GetAmount()) > 0)
                        {
                            if ((int)tabWorkshopState == (int)TabWorkshop.Inventory)
                            {
                                if (packViews[a].gameObject.activeInHierarchy)
                                {
                                    listPacks.Add(packViews[a]);
                                }
                            }
                            else
                            {
                                listPacks.Add(packViews[a]);
                            }
                        }
                    }
                    packViews = listPacks.ToArray();
                    currActiveViews = listPacks.ToArray();
                    UserDataManager.Instance.SubstractPackItem(itm);
                }
                break;
        }
        // CheckRightFrame runs on the filtered array, then ChangeInventoryTab rebuilds the same
        // filter.
        CheckRightFrame();
        ChangeInventoryTab(tabInventory);

    }
    /// <summary>
    /// Sends a use request for itemSelectedId with the loading overlay on; ItemUsed is passed as
    /// the callback.
    /// </summary>
    public void UseItem()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<GameManager>.Instance.DoUseItem(itemSelectedId, ItemUsed, 0);

    }
    void ItemUsed(bool OnUsed)
    {

    }
    /// <summary>
    /// Sends all five slot values, including "-1" and "0" markers, and tells the tutorial a chip
    /// was equipped.
    /// </summary>
    public void SetAugmented()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<GameManager>.Instance.SetAugmented(augmentedEquippedId);

        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnEquippedAugmented();
        }
    }
    /// <summary>
    /// Sends both potion slot ids through GameManager.UpdateEquippedItem.
    /// </summary>
    public void SetPotion()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        GameManager.UpdateEquippedItem(potionEquippedId);
        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnEquippedPotion();
        }
    }
    /// <summary>
    /// Loads equipped state from the server's data. The first five chip entries become the slot
    /// values, and slots that are not "-1" are counted as unlocked. Example: ["IMa", "0", "-1",
    /// "-1", "-1"] gives 2.
    /// </summary>
    public void SyncAugmented(P_AugChipEquipped[] idAugmented)
    {
        P_AugChipEquipped[] augm = idAugmented;
        N_Item[] potionEquip = UserDataManager.PotionEquipped;
        unlockedAugmentedSlot = 0;
        for (int a = 0; a < 5; a++)
        {
            augmentedEquippedId[a] = augm[a].obj.ItemID;
            if (augm[a].obj.ItemID != "-1")
            {
                unlockedAugmentedSlot++;
            }
        }
        // Non-null equipped potions are copied by index, so UserDataManager.PotionEquipped must
        // not exceed the two slots.
        for (int a = 0; a < potionEquip.Length; a++)
        {
            if (UserDataManager.PotionEquipped[a] != null)
            {
                string newID = UserDataManager.PotionEquipped[a].ItemID;
                potionEquippedId[a] = newID;
            }
        }
    }
    /// <summary>
    /// Unlocks the next augmented slot when the user's Bit covers priceSlot. Otherwise it shows a
    /// message whose confirm action opens the shop through GoToShop.
    /// </summary>
    public void UnlockAugmentedSlot()
    {
        if (UserDataManager.Bit >= priceSlot)
        {
            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
            SingletonMonoBehaviour<GameManager>.Instance.OpenSlotAugmented(UnlockedAugmentedSlot);
        }
        else
        {
            DataManager dm = SingletonMonoBehaviour<DataManager>.Instance;
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(dm.GetLabel("lbl_not_enough_bit"),
          dm.GetLabel("lbl_get_more_bit"), dm.GetLabel("lbl_yes"),
          dm.GetLabel("lbl_no"), () =>
          GoToShop(), true, true);
        }
    }
    /// <summary>
    /// Refreshes both the shop and the in-app purchase data; each refresh reports to
    /// OnShopRefreshedToBit.
    /// </summary>
    private void GoToShop()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<GameManager>.Instance.RefreshShop(OnShopRefreshedToBit);
        SingletonMonoBehaviour<GameManager>.Instance.RefreshIAP(OnShopRefreshedToBit);
    }
    /// <summary>
    /// On success the shop opens on its Bit page. The loading overlay is cleared whether or not the
    /// refresh worked.
    /// </summary>
    private void OnShopRefreshedToBit(bool isSuccess)
    {
        if (isSuccess)
        {
            UiShopMenu shopMenu = SingletonMonoBehaviour<UIManager>.Instance.GetShop();
            shopMenu.stateShowed = UiShopMenu.ShopState.Bit;
            SingletonMonoBehaviour<UIManager>.Instance.ShowShopMenu();
        }

        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }
    /// <summary>
    /// Same as OnShopRefreshedToBit but opens the Crystall page.
    /// </summary>
    private void OnShopRefreshedToCrystall(bool isSuccess)
    {
        if (isSuccess)
        {
            UiShopMenu shopMenu = SingletonMonoBehaviour<UIManager>.Instance.GetShop();
            shopMenu.stateShowed = UiShopMenu.ShopState.Crystall;
            SingletonMonoBehaviour<UIManager>.Instance.ShowShopMenu();
        }

        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
    }
    /// <summary>
    /// Applies a successful unlock: priceSlot is deducted locally and the header refreshed. The
    /// unlocked-slot count is used as the index of the new slot, so slots open left to right. With
    /// 2 unlocked, slot 2 becomes "0" and the count becomes 3, making the next price 16000.
    /// </summary>
    public void UnlockedAugmentedSlot(bool opened)
    {

        if (opened)
        {
            UserDataManager.SubstractBit(priceSlot);
            SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
            augmentedEquippedId[unlockedAugmentedSlot] = "0";
            LockIconAugmented[unlockedAugmentedSlot].SetActive(false);
            augmentedIcon[unlockedAugmentedSlot].enabled = true;
            augmentedIcon[unlockedAugmentedSlot].sprite = ResourceManager.Instance.GetSprite("symbol_add");
            nameAugmentedChip[unlockedAugmentedSlot].text = string.Empty;
            unlockedAugmentedSlot++;
        }
    }
    /// <summary>
    /// Shows the detail frame for one item. Name, description and amount are set after 0.1 s
    /// through SetTextMesh when this object is active; the icon is set at once.
    /// </summary>
    public void SetRightFrameInventory(string name, string desc, string amount, string itemId)
    {
        itemRightFrame.gameObject.SetActive(true);
        if (gameObject.activeInHierarchy) { StartCoroutine(SetTextMesh(itemName, name.ToUpper())); }
        itemName.gameObject.SetActive(false);
        itemName.gameObject.SetActive(true);
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(SetTextMesh(itemDescription, (desc)));
            StartCoroutine(SetTextMesh(amountLabel, amount));
        }
        itemIcon.sprite = ResourceManager.Instance.GetSprite(itemId);
    }
    /// <summary>
    /// Records a build request, sets the evolve requirement to 1 and opens the convert menu for
    /// itemSelectedId with the loading overlay on.
    /// </summary>
    public void BuildBlueprint()
    {
        doUserActivity = DoUserActivity.Build;
        SingletonMonoBehaviour<GameManager>.Instance.SetEvolveRequiment(1);
        SingletonMonoBehaviour<UIManager>.Instance.ShowConvertMenu(itemSelectedId);
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
    }
    /// <summary>
    /// Sends a use request for the selected pack. The result arrives separately through
    /// SetGotUnpack.
    /// </summary>
    public void Unpack()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        doUserActivity = DoUserActivity.Unpack;
        SingletonMonoBehaviour<GameManager>.Instance.DoUseItem(itemSelectedId, Unpacked, 0);
    }
    /// <summary>
    /// Opens the popup matching the selected tool id; other ids do nothing.
    /// </summary>
    public void UseToolsItem()
    {
        doUserActivity = DoUserActivity.UseTools;
        if (itemSelectedId == "IM175") //change trainer name
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.RenamePopup);
        }
        else if (itemSelectedId == "IM176") //public broadcast
        {
            SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.PublicBroadcast);
        }
    }
    public void Unpacked(bool OnConverted)
    {
    }
    /// <summary>
    /// When energy is 100 or more and the pack is "IM131", "IM132" or "IM133", the full-energy
    /// panel is shown instead of the unpack pop-up. Every other case opens the unpack pop-up.
    /// </summary>
    public void OpenUnpack()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetEnergy();
        if (UserDataManager.Energy >= 100)
        {
            if (itemSelectedId == "IM131")
            {
                OpenWorkShopPopUp(PopUpWorkshop.GotEnergy);
                popUpGotEnergyValue[0].SetActive(false);
                popUpGotEnergyValue[1].SetActive(true);
            }
            else if (itemSelectedId == "IM132")
            {
                OpenWorkShopPopUp(PopUpWorkshop.GotEnergy);
                popUpGotEnergyValue[0].SetActive(false);
                popUpGotEnergyValue[1].SetActive(true);
            }
            else if (itemSelectedId == "IM133")
            {
                OpenWorkShopPopUp(PopUpWorkshop.GotEnergy);
                popUpGotEnergyValue[0].SetActive(false);
                popUpGotEnergyValue[1].SetActive(true);
            }
            else
            {
                OpenWorkShopPopUp(PopUpWorkshop.Unpack);
            }
        }
        else if (UserDataManager.Energy < 100)
        {
            OpenWorkShopPopUp(PopUpWorkshop.Unpack);
        }
    }
    /// <summary>
    /// Sends gyroDataId as the item to use. On the "IM049" path this is "IM049", as set by
    /// CheckConvertRequiment.
    /// </summary>
    public void ConvertGyroData()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        doUserActivity = DoUserActivity.Convert;
        SingletonMonoBehaviour<GameManager>.Instance.DoUseItem(gyroDataId, Converted, 0);
    }
    /// <summary>
    /// Turns the convert button off once the request reports back, whatever the result.
    /// </summary>
    void Converted(bool OnConverted)
    {
        convertButtonOn.SetActive(false);
        convertButtonOff.SetActive(true);
    }
    /// <summary>
    /// Turns on the glow object at the given index and turns off all the others.
    /// </summary>
    void SetGlowButton(int button)
    {
        for (int a = 0; a < glowButton.Length; a++)
        {
            if (a == button)
            {
                glowButton[a].SetActive(true);
            }
            else
            {
                glowButton[a].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shows every category. The rows of the previous filter are hidden, all six row arrays are
    /// built once, and currActiveViews becomes their concatenation in the order pack, potion, gyro,
    /// augmented, blueprint, tools, so CheckRightFrame favours packs. Rows are re-shown when the
    /// "All" toggle is on.
    /// </summary>
    public void showAllItems()
    {
        if (currActiveViews != null)
        {
            Array.ForEach(currActiveViews, DisableItem);
        }

        if (!isAllItemInitiated)
        {
            InitView(UserDataManager.PackItem, out packViews, TabInventory.Pack);
            InitView(UserDataManager.Potions, out potionsViews, TabInventory.Potion);
            InitView(UserDataManager.GyrosItem, out gyroViews, TabInventory.Gyro);
            InitView(UserDataManager.AugmentationChip, out augmentedChipViews, TabInventory.AugmentedChip);
            InitView(UserDataManager.Blueprints, out blueprintViews, TabInventory.Blueprint);
            InitView(UserDataManager.ToolsItems, out toolsItemViews, TabInventory.Tools);
            isAllItemInitiated = true;
        }
        var temp = new List<ItemListWorkshop>();
        temp.AddRange(packViews);
        temp.AddRange(potionsViews);
        temp.AddRange(gyroViews);
        temp.AddRange(augmentedChipViews);
        temp.AddRange(blueprintViews);
        temp.AddRange(toolsItemViews);
        currActiveViews = temp.ToArray();

        if (toggleAll.isOn)
        {
            for (int a = 0; a < currActiveViews.Length; a++)
            {
                if (currActiveViews[a] != null)
                {
                    currActiveViews[a].gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Adds a reward of the given quantity to the user's inventory and rows. Currency and energy
    /// items skip this step. Crystals add to the crystal balance.
    /// </summary>
    public void RefreshInventory(P_Item itm, int quantity)
    {
        if (!DataViewManager.Instance.IsValidCurrencyItem(itm.id) && !DataViewManager.Instance.IsValidEnergyItem(itm.id))
        {
            // The row's saved opened flag is reset to 0 so the item counts as unseen again.
            PlayerPrefs.SetInt(NotificationManager.WORKSHOP + itm.id, 0);
            if (DataViewManager.Instance.IsValidPackItem(itm))
            {
                int index = Array.FindIndex(UserDataManager.PackItem, item => item.id == itm.id);
                // A new item is appended to a copy of the user's array and saved. Before that, the
                // highlight is parked and the old rows destroyed. Rows are rebuilt when the
                // category array already existed; otherwise showAllItems builds them later.
                if (index < 0)
                {
                    HideVfxButton();
                    DestroyViews(packViews);
                    var temp = new List<P_Item>(UserDataManager.PackItem);
                    itm.quantity = quantity;
                    temp.Add(itm);
                    UserDataManager.Instance.SetOwnedPackItems(temp.ToArray());
                    if (packViews != null)
                    {
                        InitView(UserDataManager.PackItem, out packViews, TabInventory.Pack);
                    }
                }
                else
                {
                    UserDataManager.Instance.AddPackItemQuantity(itm, quantity);
                    if (packViews != null)
                    {
                        for (int a = 0; a < packViews.Length; a++)
                        {
                            if (packViews[a].GetId() == itm.id)
                            {
                                packViews[a].AddAmount(quantity);
                            }
                        }
                    }
                }
                // Rows are rebound to the user data, which happens when both arrays have the same
                // length.
                RefreshItemData(UserDataManager.PackItem, packViews);
            }
            else if (DataViewManager.Instance.IsValidPotion(itm))
            {
                int index = Array.FindIndex(UserDataManager.Potions, item => item.id == itm.id);
                if (index < 0)
                {
                    HideVfxButton();
                    DestroyViews(potionsViews);
                    var temp = new List<P_Item>(UserDataManager.Potions);
                    itm.quantity = quantity;
                    temp.Add(itm);
                    UserDataManager.Instance.SetOwnedPotion(temp.ToArray());

                    if (potionsViews != null)
                    {
                        InitView(UserDataManager.Potions, out potionsViews, TabInventory.Potion);
                    }
                }
                else
                {
                    UserDataManager.Instance.AddPotionQuantity(itm, quantity);
                    if (potionsViews != null)
                    {
                        for (int a = 0; a < potionsViews.Length; a++)
                        {
                            if (potionsViews[a].GetId() == itm.id)
                            {
                                potionsViews[a].AddAmount(quantity);
                            }
                        }
                    }
                }
                RefreshItemData(UserDataManager.Potions, potionsViews);
            }
            else if (DataViewManager.Instance.IsValidPart(itm))
            {
                int index = Array.FindIndex(UserDataManager.GyrosItem, item => item.id == itm.id);
                if (index < 0)
                {
                    HideVfxButton();
                    DestroyViews(gyroViews);
                    // Parts and gyro data share UserDataManager.GyrosItem, so the combined list is
                    // filtered to parts before being saved with SetOwnedPart. Example: [P1, D1]
                    // plus new P2 gives [P1, P2].
                    var temp = new List<P_Item>(UserDataManager.GyrosItem);
                    temp.Add(itm);
                    itm.quantity = quantity;
                    var onlyGyro = new List<P_Item>();
                    for (int a = 0; a < temp.Count; a++)
                    {
                        if (DataViewManager.Instance.IsValidPart(temp[a]))
                        {
                            onlyGyro.Add(temp[a]);
                        }
                    }
                    if (DataViewManager.Instance.IsValidPart(itm))
                    {
                        UserDataManager.Instance.SetOwnedPart(onlyGyro.ToArray());
                    }
                    if (gyroViews != null)
                    {
                        InitView(UserDataManager.GyrosItem, out gyroViews, TabInventory.Gyro);
                    }
                }
                else
                {
                    UserDataManager.Instance.AddPartQuantity(itm, quantity);
                    if (gyroViews != null)
                    {
                        for (int a = 0; a < gyroViews.Length; a++)
                        {
                            if (gyroViews[a].GetId() == itm.id)
                            {
                                gyroViews[a].AddAmount(quantity);
                            }
                        }
                    }
                }
                RefreshItemData(UserDataManager.GyrosItem, gyroViews);
            }
            else if (DataViewManager.Instance.IsValidGyroData(itm))
            {
                int index = Array.FindIndex(UserDataManager.GyrosItem, item => item.id == itm.id);
                if (index < 0)
                {
                    HideVfxButton();
                    DestroyViews(gyroViews);
                    // The gyro data branch filters the combined list the same way, keeping gyro
                    // data only, before SetOwnedGyroDataItems.
                    var temp = new List<P_Item>(UserDataManager.GyrosItem);
                    temp.Add(itm);
                    itm.quantity = quantity;
                    var onlyGyroData = new List<P_Item>();
                    for (int a = 0; a < temp.Count; a++)
                    {
                        if (DataViewManager.Instance.IsValidGyroData(temp[a]))
                        {
                            onlyGyroData.Add(temp[a]);
                        }
                    }
                    if (DataViewManager.Instance.IsValidGyroData(itm))
                    {
                        UserDataManager.Instance.SetOwnedGyroDataItems(onlyGyroData.ToArray());
                    }
                    if (gyroViews != null)
                    {
                        InitView(UserDataManager.GyrosItem, out gyroViews, TabInventory.Gyro);
                    }
                }
                else
                {
                    UserDataManager.Instance.AddGyroDataQuantity(itm, quantity);
                    if (gyroViews != null)
                    {
                        for (int a = 0; a < gyroViews.Length; a++)
                        {
                            if (gyroViews[a].GetId() == itm.id)
                            {
                                gyroViews[a].AddAmount(quantity);
                            }
                        }
                    }
                }
                RefreshItemData(UserDataManager.GyrosItem, gyroViews);
            }
            else if (DataViewManager.Instance.IsValidAugmentationChip(itm))
            {
                int index = Array.FindIndex(UserDataManager.AugmentationChip, item => item.id == itm.id);
                if (index < 0)
                {
                    HideVfxButton();
                    DestroyViews(augmentedChipViews);
                    var temp = new List<P_Item>(UserDataManager.AugmentationChip);
                    itm.quantity = quantity;
                    temp.Add(itm);
                    UserDataManager.Instance.SetOwnedAugmentationChip(temp.ToArray());
                    if (augmentedChipViews != null)
                    {
                        InitView(UserDataManager.AugmentationChip, out augmentedChipViews, TabInventory.AugmentedChip);
                    }
                }
                else
                {
                    UserDataManager.Instance.AddAugmentationChipQuantity(itm, quantity);
                    if (augmentedChipViews != null)
                    {
                        for (int a = 0; a < augmentedChipViews.Length; a++)
                        {
                            if (augmentedChipViews[a].GetId() == itm.id)
                            {
                                augmentedChipViews[a].AddAmount(quantity);
                            }
                        }
                    }
                }
                RefreshItemData(UserDataManager.AugmentationChip, augmentedChipViews);
            }
            else if (DataViewManager.Instance.IsValidBlueprint(itm))
            {
                int index = Array.FindIndex(UserDataManager.Blueprints, item => item.id == itm.id);
                if (index < 0)
                {
                    HideVfxButton();
                    DestroyViews(blueprintViews);
                    var temp = new List<P_Item>(UserDataManager.Blueprints);
                    itm.quantity = quantity;
                    temp.Add(itm);
                    UserDataManager.Instance.SetOwnedBlueprint(temp.ToArray());
                    if (blueprintViews != null)
                    {
                        InitView(UserDataManager.Blueprints, out blueprintViews, TabInventory.Blueprint);
                    }
                }
                else
                {
                    UserDataManager.Instance.AddBlueprintQuantity(itm, quantity);
                    if (blueprintViews != null)
                    {
                        for (int a = 0; a < blueprintViews.Length; a++)
                        {
                            if (blueprintViews[a].GetId() == itm.id)
                            {
                                blueprintViews[a].AddAmount(quantity);
                            }
                        }
                    }
                }
                RefreshItemData(UserDataManager.Blueprints, blueprintViews);
            }
            else if (DataViewManager.Instance.IsValidToolsItem(itm))
            {
                int index = Array.FindIndex(UserDataManager.ToolsItems, item => item.id == itm.id);
                if (index < 0)
                {
                    HideVfxButton();
                    DestroyViews(toolsItemViews);
                    var temp = new List<P_Item>(UserDataManager.ToolsItems);
                    itm.quantity = quantity;
                    temp.Add(itm);
                    UserDataManager.Instance.SetOwnedToolsItems(temp.ToArray());
                    if (toolsItemViews != null)
                    {
                        InitView(UserDataManager.ToolsItems, out toolsItemViews, TabInventory.Tools);
                    }
                }
                else
                {
                    UserDataManager.Instance.AddToolsItemsQuantity(itm, quantity);
                    if (toolsItemViews != null)
                    {
                        for (int a = 0; a < toolsItemViews.Length; a++)
                        {
                            if (toolsItemViews[a].GetId() == itm.id)
                            {
                                toolsItemViews[a].AddAmount(quantity);
                            }
                        }
                    }
                }
                RefreshItemData(UserDataManager.ToolsItems, toolsItemViews);
            }
        }
        // Crystal rewards add to the balance whether or not they passed the inventory checks
        // above.
        if (DataViewManager.IsValidCrystal(itm.id))
        {
            UserDataManager.AddCrystal(quantity);
        }
        if (quantity == 0)
        {
            SubstractItem(itm.id, quantity);
        }
        // The header is refreshed so currency and energy changes show at once.
        SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().SetData();
    }
    /// <summary>
    /// Destroys every non-null row in the array; the array itself is left unchanged.
    /// </summary>
    private void DestroyViews(ItemListWorkshop[] views)
    {
        if (views != null)
        {
            for (int a = 0; a < views.Length; a++)
            {
                if ((views[a]) != null)
                {
                    Destroy(views[a].gameObject);
                }
            }
        }
    }
    /// <summary>
    /// Lowers the user's count and the rows for an item by quantity. The type comes from the
    /// catalogue item's type.ID, and only entries with a positive quantity are reduced.
    /// </summary>
    public void SubstractItem(string itemId, int quantity)
    {
        P_Item itm = DataViewManager.Instance.GetItemByID(itemId);
        int itemTypeId = itm.type.ID;
        if (itemTypeId == (int)TypeItems.Potion)
        {
            for (int a = 0; a < UserDataManager.Potions.Length; a++)
            {
                if (itemId == UserDataManager.Potions[a].id && UserDataManager.Potions[a].quantity > 0)
                {
                    UserDataManager.Potions[a].quantity -= quantity;
                    for (int b = 0; b < potionsViews.Length; b++)
                    {
                        if (potionsViews[b] != null && potionsViews[b].GetId() == itemId)
                        {
                            potionsViews[b].SubtractAmount(quantity);
                        }

                    }
                }
            }
        }
        if (itemTypeId == (int)TypeItems.Augmented)
        {
            for (int a = 0; a < UserDataManager.AugmentationChip.Length; a++)
            {
                if (itemId == UserDataManager.AugmentationChip[a].id && UserDataManager.AugmentationChip[a].quantity > 0)
                {
                    UserDataManager.AugmentationChip[a].quantity -= quantity;
                    for (int b = 0; b < augmentedChipViews.Length; b++)
                    {
                        if (augmentedChipViews[b] != null && augmentedChipViews[b].GetId() == itemId)
                        {
                            augmentedChipViews[b].SubtractAmount(quantity);
                        }
                    }
                }
            }
        }
        if (itemTypeId == (int)TypeItems.Blueprint)
        {
            for (int a = 0; a < UserDataManager.Blueprints.Length; a++)
            {
                if (itemId == UserDataManager.Blueprints[a].id && UserDataManager.Blueprints[a].quantity > 0)
                {
                    UserDataManager.Blueprints[a].quantity -= quantity;
                    for (int b = 0; b < blueprintViews.Length; b++)
                    {
                        if (blueprintViews[b] != null && blueprintViews[b].GetId() == itemId)
                        {
                            blueprintViews[b].SubtractAmount(quantity);
                        }

                    }
                }
            }
        }
        if (itemTypeId == (int)TypeItems.GyroData)
        {
            for (int a = 0; a < UserDataManager.GyroData.Length; a++)
            {
                if (itemId == UserDataManager.GyroData[a].id && UserDataManager.GyroData[a].quantity > 0)
                {
                    UserDataManager.GyroData[a].quantity -= quantity;
                    for (int b = 0; b < gyroViews.Length; b++)
                    {
                        if (gyroViews[b] != null && gyroViews[b].GetId() == itemId)
                        {
                            gyroViews[b].SubtractAmount(quantity);
                        }
                    }
                }
            }
        }
        if (itemTypeId == (int)TypeItems.Gyro)
        {
            for (int a = 0; a < UserDataManager.Parts.Length; a++)
            {
                if (itemId == UserDataManager.Parts[a].id && UserDataManager.Parts[a].quantity > 0)
                {
                    UserDataManager.Parts[a].quantity -= quantity;
                    for (int b = 0; b < gyroViews.Length; b++)
                    {
                        if (gyroViews[b] != null && gyroViews[b].GetId() == itemId)
                        {
                            gyroViews[b].SubtractAmount(quantity);
                        }
                    }
                }
            }
        }
        if (itemTypeId == (int)TypeItems.Pack)
        {
            for (int a = 0; a < UserDataManager.PackItem.Length; a++)
            {
                if (itemId == UserDataManager.PackItem[a].id && UserDataManager.PackItem[a].quantity > 0)
                {
                    UserDataManager.PackItem[a].quantity -= quantity;
                    for (int b = 0; b < packViews.Length; b++)
                    {
                        if (packViews[b] != null && packViews[b].GetId() == itemId)
                        {
                            packViews[b].SubtractAmount(quantity);
                        }
                    }
                }
            }
        }
        if (itemTypeId == (int)TypeItems.Tools)
        {
            for (int a = 0; a < UserDataManager.ToolsItems.Length; a++)
            {
                if (itemId == UserDataManager.ToolsItems[a].id && UserDataManager.ToolsItems[a].quantity > 0)
                {
                    UserDataManager.ToolsItems[a].quantity -= quantity;
                    for (int b = 0; b < toolsItemViews.Length; b++)
                    {
                        if (toolsItemViews[b] != null && toolsItemViews[b].GetId() == itemId)
                        {
                            toolsItemViews[b].SubtractAmount(quantity);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows the workshop. It hides the home screen's workshop badge, routes the back button home
    /// and animates the left buttons. Tab 0 opens inventory and tab 2 opens build; other values
    /// keep the current tab content.
    /// </summary>
    public void Show(int tab)
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationWorkshop.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback(BackToHome);
        gameObject.SetActive(true);
        itemRightFrame.gameObject.SetActive(true);
        AnimateFrame();
        vfxItemList.SetActive(false);
        switch (tab)
        {
            case 0:
                SingletonMonoBehaviour<UIManager>.Instance.intTabWorkShopMenu = (int)TabWorkshop.Inventory;
                ChangeTab(TabWorkshop.Inventory);
                break;
            case 2:
                NotificationTabBuild.SetActive(false);
                SingletonMonoBehaviour<UIManager>.Instance.intTabWorkShopMenu = (int)TabWorkshop.Build;
                ChangeTab(TabWorkshop.Build);
                break;
        }
    }
    /// <summary>
    /// Each frame is squashed from y 0 to 1.1, settles back to 1 after a 0.1 s delay, and fades in
    /// over 0.4 s.
    /// </summary>
    private void AnimateShow()
    {
        LeanTween.scale(backgroundFrame, new Vector3(1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 0f, 1f));
        LeanTween.scale(frameItem, new Vector3(1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 0f, 1f));
        LeanTween.scale(itemRightFrame, new Vector3(1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 0f, 1f));
        LeanTween.scale(backgroundFrame, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 1.1f, 1f));
        LeanTween.scale(frameItem, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 1.1f, 1f));
        LeanTween.scale(itemRightFrame, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(1f, 1.1f, 1f));
        LeanTween.alpha(backgroundFrame, 1f, 0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.alpha(frameItem, 1f, 0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.alpha(itemRightFrame, 1f, 0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0f, 0f, 0f));
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Switches the visible rows to one category. The previous rows are hidden, and rows are
    /// spawned into container when the passed array is null; otherwise the existing rows are
    /// re-shown. The rows are then rebound and become currActiveViews before CheckRightFrame runs.
    /// </summary>
    void ReinitItem(P_Item[] datas, ItemListWorkshop[] views)
    {
        if (currActiveViews != null)
        {
            Array.ForEach(currActiveViews, DisableItem);
        }

        int DataLength = datas.Length;
        if (views == null)
        {
            views = new ItemListWorkshop[DataLength];
            for (int a = 0; a < DataLength; a++)
            {
                views[a] = Instantiate(itemsListPrefab, container);
            }
        }
        else
        {
            Array.ForEach(views, EnableItem);
        }

        RefreshItemData(datas, views);
        currActiveViews = views;
        CheckRightFrame();
    }
    /// <summary>
    /// Rebinds each row to the item at the same index when the data and row arrays are equal in
    /// length; with different lengths nothing is rebound.
    /// </summary>
    private void RefreshItemData(P_Item[] datas, ItemListWorkshop[] views)
    {
        if (datas != null && views != null && views.Length == datas.Length)
        {
            for (int a = 0; a < datas.Length; a++)
            {
                if (datas[a] != null && views != null)
                {
                    if ((views[a]) != null)
                    {
                        views[a].SetData(datas[a], this);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Null-tolerant helpers so Array.ForEach can hide or show row arrays that contain destroyed
    /// rows.
    /// </summary>
    void DisableItem(ItemListWorkshop view)
    {
        if ((view) != null)
        {
            view.gameObject.SetActive(false);
        }
    }
    void EnableItem(ItemListWorkshop view)
    {
        if ((view) != null)
        {
            view.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Spawns one row per item under container and binds it. A row is left visible when the current
    /// filter is this category or "All".
    /// </summary>
    private void InitView(P_Item[] datas, out ItemListWorkshop[] views, TabInventory tab)
    {
        int DataLength = datas.Length;
        views = new ItemListWorkshop[DataLength];
        for (int a = 0; a < DataLength; a++)
        {
            views[a] = Instantiate(itemsListPrefab, container);
            views[a].SetData(datas[a], this);
            views[a].gameObject.SetActive(false);
            if (tabInventory == tab)
            {
                views[a].gameObject.SetActive(true);
            }
            if (tabInventory == TabInventory.All)
            {
                views[a].gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Binds and shows rows for each item; views must be at least as long as datas.
    /// </summary>
    void RefreshItemDataAndEnable(P_Item[] datas, ItemListWorkshop[] views)
    {
        for (int a = datas.Length, b = 0; b < a; b++)
        {
            views[b].SetData(datas[b], this);
            views[b].gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Each left button snaps to x -220 and slides to x -5 over 0.1 s. The start is delayed by 0.05
    /// s per index, so the fourth button starts at 0.15 s.
    /// </summary>
    private void AnimateFrame()
    {
        for (int a = 0; a < leftButtonRect.Length; a++)
        {
            var row = new Vector3(0f, leftButtonRect[a].localPosition.y, leftButtonRect[a].localPosition.z);
            LeanTween.move(leftButtonRect[a], new Vector3(-220f, row.y, row.z), 0.1f).setFrom(new Vector3(-220f, row.y, row.z));
            LeanTween.move(leftButtonRect[a], new Vector3(-5f, row.y, row.z), 0.1f).setDelay(a * 0.05f).setFrom(new Vector3(-220f, row.y, row.z));
        }
    }
    /// <summary>
    /// Switches UIManager to the home view; used as the back action when no pop-up is open.
    /// </summary>
    private void BackToHome()
    {
        SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home, true);
    }
    /// <summary>
    /// Resets the menu for a new session. All inventory and pick-list rows are destroyed and the
    /// arrays nulled. Ids, equip slots, counters, enum states and badges go back to their starting
    /// values, so showAllItems rebuilds everything on the next visit.
    /// </summary>
    public void LogOut()
    {
        HideVfxButton();
        if (potionsViews != null)
        {
            for (int a = 0; a < potionsViews.Length; a++)
            {
                if ((potionsViews[a]) != null)
                {
                    Destroy(potionsViews[a].gameObject);
                }
            }
        }
        if (gyroViews != null)
        {
            for (int a = 0; a < gyroViews.Length; a++)
            {
                if ((gyroViews[a]) != null)
                {
                    Destroy(gyroViews[a].gameObject);
                }
            }
        }
        if (augmentedChipViews != null)
        {
            for (int a = 0; a < augmentedChipViews.Length; a++)
            {
                if ((augmentedChipViews[a]) != null)
                {
                    Destroy(augmentedChipViews[a].gameObject);
                }
            }
        }
        if (blueprintViews != null)
        {
            for (int a = 0; a < blueprintViews.Length; a++)
            {
                if ((blueprintViews[a]) != null)
                {
                    Destroy(blueprintViews[a].gameObject);
                }
            }
        }
        if (packViews != null)
        {
            for (int a = 0; a < packViews.Length; a++)
            {
                if ((packViews[a]) != null)
                {
                    Destroy(packViews[a].gameObject);
                }
            }
        }
        if (toolsItemViews != null)
        {
            for (int a = 0; a < toolsItemViews.Length; a++)
            {
                if ((toolsItemViews[a]) != null)
                {
                    Destroy(toolsItemViews[a].gameObject);
                }
            }
        }
        packViews = null;
        potionsViews = null;
        gyroViews = null;
        augmentedChipViews = null;
        blueprintViews = null;
        toolsItemViews = null;

        currActiveViews = null;
        isAllItemInitiated = false;
        itemSelectedId = string.Empty;
        temporaryId = string.Empty;
        randomBlueprintId = string.Empty;
        gyroDataId = string.Empty;
        ClearList(randomBlueprintList);
        ClearList(gyroDataList);
        ClearList(augmentedList);
        ClearList(potionList);
        // Equip slots are set to empty strings rather than "0" or "-1", and ChangeTab skips such
        // slots until SyncAugmented fills them.
        for (int a = 0; a < 5; a++)
        {
            augmentedEquippedId[a] = string.Empty;
        }
        potionEquippedId[0] = string.Empty;
        potionEquippedId[1] = string.Empty;
        openedAugmentedSlot = 0;
        unlockedAugmentedSlot = 0;
        priceSlot = 0;
        isEquippedItemInitiated = false;
        openedPotionSlot = 0;
        notificationCountPack = 0;
        notificationCountPotion = 0;
        notificationCountGyro = 0;
        notificationCountAugmented = 0;
        notificationCountBlueprint = 0;

        popUpState = PopUpWorkshop.Sell;
        tabWorkshopState = TabWorkshop.Inventory;
        tabInventory = TabInventory.Potion;
        doUserActivity = DoUserActivity.Sell;

        NotificationTabConvert.SetActive(false);
        NotificationTabBuild.SetActive(false);
        NotificationPack.SetActive(false);
        NotificationPotion.SetActive(false);
        NotificationGyro.SetActive(false);
        NotificationAugmented.SetActive(false);
        NotificationBlueprint.SetActive(false);
        NotificationConvertBlueprint.SetActive(false);
        NotificationConvertGyroData.SetActive(false);

    }
    public enum PopUpWorkshop
    {
        Sell,// 0
        YouGot, //1
        Unpack, //2
        GotEnergy, //3
        Sold, //4
        ConvertSelectBlueprint, //5
        ConvertSelectGyroData, //6
        Augmented, //7
        Potion, //8
        GotConvert, //9
        UnlockAugmentedSlot //10

    }
    /// <summary>
    /// ChangeTab and the Open methods store these values as ints in UIManager.intTabWorkShopMenu,
    /// and Show maps 0 to Inventory and 2 to Build, so the order must stay as declared.
    /// </summary>
    public enum TabWorkshop
    {
        Inventory,
        Convert,
        Build,
        Augmentation
    }
    /// <summary>
    /// Filter values recorded in tabInventory. InitView compares them with each category to decide
    /// which new rows start visible.
    /// </summary>
    public enum TabInventory
    {
        Potion,
        Gyro,
        AugmentedChip,
        Blueprint,
        Pack,
        All,
        Tools
    }
    /// <summary>
    /// Kinds of server request, recorded in doUserActivity just before each request is sent.
    /// </summary>
    public enum DoUserActivity
    {
        Sell,
        Unpack,
        Build,
        Convert,
        UseTools
    }
}
