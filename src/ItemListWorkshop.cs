/*
 * Shows one inventory row on the workshop screen: icon, name, count label and a new-item badge
 * whose seen flag is stored in PlayerPrefs under a per-item key. SetData fills the row once from a
 * P_Item, then CheckItem refreshes the count from DataViewManager. AddAmount and SubtractAmount
 * change the count later and destroy the row when it runs out. Count text is written by a
 * coroutine one fixed update later, which also copies the count to the workshop's amount label.
 * ShowDescription marks the item as seen, moves the shared selection effect onto the row and
 * passes the item's details to the workshop.
 */
using System.Collections;
using System.Collections.Generic;
using server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemListWorkshop : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI labelName;
    [SerializeField] private Button button;

    [SerializeField] private Image frameImage;
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI amountLbl;
    [SerializeField] private Image selectedImg;

    // NOTIFICATION
    [SerializeField] private GameObject notification;

    [SerializeField] private UiWorkshopMenu workshop;

    // COLOR BORDER
    [SerializeField] private GameObject borderObject;

    private string itemId;
    private string theName;
    private int amount;
    private B_ItemType type;
    private B_Rank rank;
    private P_Item pItem;
    private string description;

    /// <summary>
    /// PlayerPrefs key for this item's badge, built in SetData from NotificationManager.WORKSHOP
    /// plus the item id.
    /// </summary>
    private string savedString;
    private int itemTypeID;
    /// <summary>
    /// Badge state: 0 means not yet seen and the badge shows, 1 or more means seen.
    /// </summary>
    private int openedInt;

    public void SetBorderOn()
    {
        borderObject.SetActive(true);
    }

    public void SetBorderOff()
    {
        borderObject.SetActive(false);
    }

    public GameObject GetNotification()
    {
        return notification;
    }

    public int GetOpenetInt()
    {
        return openedInt;
    }

    public void SetOpenetInt(int num)
    {
        openedInt = num;
    }

    public string GetSavedString()
    {
        return savedString;
    }

    public int GetItemTypeId()
    {
        return itemTypeID;
    }

    public Button GetButton()
    {
        return button;
    }

    public int GetAmount()
    {
        return amount;
    }

    public string GetId()
    {
        return itemId;
    }

    public P_Item GetPItem()
    {
        return pItem;
    }

    /// <summary>
    /// Rewrites the count each time the row is enabled, because label writes are skipped while the
    /// row is inactive.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(setText(amountLbl, amount.ToString()));
    }

    public void SubtractAmount(int amount)
    {
        this.amount -= amount;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(setText(amountLbl, this.amount.ToString()));
        }

        // At zero or below, the row is removed. Destroy is deferred to the end of the frame, so
        // the lookup and SubstractViews after it still run.
        if (this.amount <= 0)
        {
            workshop.HideVfxButton();
            Destroy(gameObject);
            P_Item bannerData = DataViewManager.Instance.GetItemByID(itemId);
            workshop.SubstractViews(bannerData);
        }
    }

    /// <summary>
    /// Outside tutorials, any added amount marks the item unseen again before the count changes.
    /// </summary>
    public void AddAmount(int amount)
    {
        if (!GameManager.Instance.isTutorial)
        {
            ShowNotification();
        }

        this.amount += amount;
        // The row is destroyed only when the new total is exactly zero, for example 2 plus -2.
        if (this.amount == 0)
        {
            Destroy(gameObject);
            return;
        }

        string formattedString = X_Client.Instance.DatabaseManager.uis.GetContentByName(amountLbl.name);
        string modifiedString = Util.GetFormattedString(formattedString, this.amount);
        amountLbl.text = modifiedString;
        workshop.GetAmountLabel().text = this.amount.ToString();

        // When the row is active, the deferred coroutine then writes the formatted total.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(setText(amountLbl, this.amount.ToString(), true));
        }
    }

    public void SetName()
    {
        StartCoroutine(setText(labelName, pItem.name));
    }

    public void SetAmount(int amount)
    {
        this.amount = amount;
        StartCoroutine(setText(amountLbl, amount.ToString(), true));
    }

    /// <summary>
    /// Waits one fixed update before writing. With isWithX, the label's GameObject name selects a
    /// text template, which Util.GetFormattedString fills with newString.
    /// </summary>
    private IEnumerator setText(TextMeshProUGUI lbl, string newString, bool isWithX = false)
    {
        yield return new WaitForFixedUpdate();
        if (isWithX)
        {
            string formattedString = X_Client.Instance.DatabaseManager.uis.GetContentByName(lbl.name);
            string modifiedString = Util.GetFormattedString(formattedString, newString);
            lbl.text = modifiedString;
        }
        else
        {
            lbl.text = newString;
        }

        // Always mirrors this row's current count onto the workshop's amount label, whichever
        // label was written.
        workshop.GetAmountLabel().text = amount.ToString();
    }

    public void SetData(P_Item items, UiWorkshopMenu workshop)
    {
        // The seen flag is read on every call, defaulting to 0, so an item never opened before
        // shows its badge.
        savedString = NotificationManager.WORKSHOP + items.id;
        openedInt = PlayerPrefs.GetInt(savedString, 0);

        // Only the first call fills the row, including the workshop reference. Later calls only
        // refresh the count through CheckItem.
        if (this.pItem == null)
        {
            itemTypeID = items.type.ID;
            this.pItem = items;
            itemId = items.id;
            theName = items.name;
            description = items.description;
            if (!GameManager.Instance.isTutorial)
            {
                amount = items.quantity;
            }
            else if (GameManager.Instance.isTutorial)
            {
                if (itemId == "IM003")
                {
                    amount = 1;
                }
                else
                {
                    amount = items.quantity;
                }
            }

            // Quantities of -1 and 0 are both shown as 1, so a fresh row never displays less than
            // 1.
            if (amount == -1)
            {
                amount = 1;
            }
            else if (amount == 0)
            {
                amount = 1;
            }

            amountLbl.text = amount.ToString();
            icon.sprite = ResourceManager.Instance.GetSprite(itemId);
            this.workshop = workshop;

            if (!GameManager.Instance.isTutorial)
            {
                // A negative stored value matches neither branch and leaves the badge as it is.
                if (openedInt >= 1)
                {
                    notification.SetActive(false);
                }
                else if (openedInt == 0)
                {
                    ShowNotification();
                }
            }
            else
            {
                notification.SetActive(false);
            }
        }

        CheckItem();
    }

    /// <summary>
    /// Re-reads the quantity from DataViewManager and applies the same tutorial and -1 or 0 rules
    /// as SetData. If no data is found for the id, nothing changes.
    /// </summary>
    private void CheckItem()
    {
        P_Item bannerData = DataViewManager.Instance.GetItemByID(itemId);
        if (bannerData != null)
        {
            if (!GameManager.Instance.isTutorial)
            {
                amount = bannerData.quantity;
            }
            else if (GameManager.Instance.isTutorial)
            {
                if (itemId == "IM003")
                {
                    amount = 1;
                }
                else
                {
                    amount = bannerData.quantity;
                }
            }

            if (amount == -1)
            {
                amount = 1;
            }

            if (amount == 0)
            {
                amount = 1;
            }

            if (amount != 0)
            {
                if (amountLbl.gameObject.activeInHierarchy)
                {
                    StartCoroutine(setText(amountLbl, amount.ToString()));
                }
            }
        }
    }

    /// <summary>
    /// Selecting the row lowers the workshop's badge count for this item type and stores the seen
    /// flag as 1, so the badge stays hidden on later loads.
    /// </summary>
    public void ShowDescription()
    {
        workshop.SubstractNotification(itemTypeID);
        openedInt = 1;
        PlayerPrefs.SetInt(savedString, openedInt);
        notification.SetActive(false);
        AudioManager.Instance.PlaySFX(SFX.button);
        workshop.SetRightFrameInventory(theName, description, amount.ToString(), itemId);
        if (workshop.GetVfxItemList() != null)
        {
            // The single shared effect object is moved under this row at local position (0, -35).
            // Sibling index 1 places it right after the first child.
            workshop.GetVfxItemList().transform.SetParent(gameObject.transform);
            workshop.GetVfxItemList().transform.localPosition = new Vector3(0, -35f, 0);
            workshop.GetVfxItemList().transform.SetSiblingIndex(1);
            workshop.GetVfxItemList().SetActive(true);
        }

        workshop.SetItemSelectedId(itemId);
        workshop.CheckInventoryButton(itemTypeID);
    }

    /// <summary>
    /// Does nothing during tutorials. Otherwise it resets the stored flag to 0 and lights both the
    /// row badge and the home screen's workshop badge.
    /// </summary>
    private void ShowNotification()
    {
        if (!GameManager.Instance.isTutorial)
        {
            workshop.ShowNotification(itemTypeID);
            openedInt = 0;
            PlayerPrefs.SetInt(savedString, openedInt);
            if (notification != null)
            {
                notification.SetActive(true);
            }

            UIManager.Instance.GetHomeUI().notificationWorkshop.SetActive(true);
        }
    }
}
