/*
 * Shows one inventory item slot. SetData copies an item record's ID, name and description into the
 * slot and loads its icon by ID. SetAmount and Substract keep a count whose label is refreshed on
 * each change, and a click runs a callback supplied from outside. When opened, the description box
 * is reparented to the top canvas as its last child so it draws above other UI; when closed, it
 * moves back under the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemList : MonoBehaviour
{
    string id;
    string itemName;
    B_ItemType type;
    B_Rank rank;
    string description;

    [SerializeField]
    Button button;
    [SerializeField]
    Image icon;
    int amount;
    [SerializeField]
    TextMeshProUGUI amountLbl;
    [SerializeField]
    Image selectedImg;
    public TextMeshProUGUI lblItemDesc;
    public GameObject descriptionBox;

    System.Action btnCallback;
    bool hasTooltip = true;

    public string ID
    {
        get
        {
            return id;
        }
    }

    public string Name
    {
        get
        {
            return itemName;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public void SetData(P_Item p_Item, bool _hasTooltip = true)
    {
        // A null item leaves all previous data and the tooltip flag unchanged.
        if (p_Item!=null)
        {
            this.id = p_Item.id;
            this.itemName = p_Item.name;
            this.description = p_Item.description;
            icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(ID);
            description = p_Item.description;
            lblItemDesc.text = description;

            hasTooltip = _hasTooltip;
        }
    }

    /// <summary>
    /// In tutorial mode item IM003 is always set to 1 whatever is passed, and for every item -1
    /// becomes 1, so SetAmount(-1) displays 1.
    /// </summary>
    public void SetAmount(int amount)
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            this.amount = amount;
        }

        else if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            if (ID == "IM003")
            {
                this.amount = 1;
            }
            else
            {
                this.amount = amount;
            }
        }

        if (this.amount == -1)
        {
            this.amount = 1;
        }

        SetTextMesh();
    }

    /// <summary>
    /// There is no lower bound here: subtracting 3 from 2 leaves -1, and the label then keeps its
    /// previous text.
    /// </summary>
    public void Substract(int amount)
    {
      this.amount = this.amount- amount;
      SetTextMesh();
    }

    public int GetAmount()
    {
        return amount;
    }

    /// <summary>
    /// Selection is read from whether the highlight image is active in the hierarchy, so a slot
    /// under an inactive parent reports false.
    /// </summary>
    public bool isBtnSelected
    {
        get
        {
            return selectedImg.gameObject.activeInHierarchy;
        }
    }

    public void SetAsSelected(bool isActive)
    {
        selectedImg.gameObject.SetActive(isActive);
    }

    public void SetBtnCallback(System.Action callback)
    {
        btnCallback = callback;
    }

    /// <summary>
    /// Zero is displayed as "1", not "0"; negative counts leave the label untouched.
    /// </summary>
    void SetTextMesh()
    {
        if (amount > 0)
        {
            amountLbl.text = amount.ToString();
        }
        else if (amount == 0)
        {
            string text = "1";
            amountLbl.text = text;
        }
    }

    /// <summary>
    /// The listener is added once, but the callback is read on each click, so SetBtnCallback can
    /// replace it at any time and a null callback makes clicks do nothing.
    /// </summary>
    void Start()
    {
        button.onClick.AddListener(ClickBtn);
    }

    void ClickBtn()
    {
        if(btnCallback != null)
        {
            btnCallback();
        }
    }

    public void ShowDesc()
    {
        // Other open stage reward descriptions are closed first and this box is registered as the
        // open one; nothing happens if it is already open or tooltips were turned off in SetData.
        if (!descriptionBox.activeInHierarchy && hasTooltip)
        {
            SingletonMonoBehaviour<UIManager>.Instance.CloseAllStageRewardDesc();
            descriptionBox.SetActive(true);
            SingletonMonoBehaviour<UIManager>.Instance.SetActiveOpenedDescriptionBox(descriptionBox);
            descriptionBox.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
            descriptionBox.transform.SetAsLastSibling();
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
    }
    public void CloseDesc()
    {
        if (descriptionBox.activeInHierarchy && hasTooltip)
        {
            descriptionBox.transform.SetParent(transform);
            descriptionBox.transform.SetAsLastSibling();
            descriptionBox.SetActive(false);
        }
    }

}
