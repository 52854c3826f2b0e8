/*
 * Fills one reward slot from an item id: it sets the icon, the description, an optional amount
 * label and, for the win popup, a quantity-and-name line. Toggle shows or hides the slot's
 * description box.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StageRewardList : MonoBehaviour
{
    public string itemId;
    private string theName;
    private B_ItemType type;
    private B_Rank rank;
    private string description;

    public Button button;
    public Image icon;
    public TextMeshProUGUI lblItemDesc;
    public GameObject descriptionBox;
    [SerializeField]
    private TextMeshProUGUI rightDesc;
    [SerializeField]
    private TextMeshProUGUI itemQuantity;

    private int quantity;


    /// <summary>
    /// rightDesc is hidden first, so a reused slot only shows it when isWinPopUp is true; for
    /// example, a quantity of 3 and the name Potion gives "X3 Potion".
    /// </summary>
    public void SetData(string itm, bool isShowAmount, int quantity, bool isWinPopUp)
    {
        rightDesc.gameObject.SetActive(false);

        P_Item item = DataViewManager.Instance.GetItemByID(itm);
        itemId = itm;
        theName = item.name;
        description = item.description;
        lblItemDesc.text = description;

        icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(itemId);
        this.quantity = quantity;

        if(isShowAmount)
        {
            itemQuantity.gameObject.SetActive(true);
            itemQuantity.text = this.quantity.ToString();
        }
        else
        {
            itemQuantity.gameObject.SetActive(false);
        }

        if(isWinPopUp)
        {
            rightDesc.gameObject.SetActive(true);
            rightDesc.text = "X" + quantity + " " + theName;
        }
    }

    /// <summary>
    /// Before opening, asks UIManager to close all stage reward descriptions; the button sound
    /// plays only on open, not on close.
    /// </summary>
    public void Toggle()
    {
        if (!descriptionBox.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.CloseAllStageRewardDesc();

            descriptionBox.SetActive(true);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
        else
        {
            descriptionBox.SetActive(false);
        }
    }

}
