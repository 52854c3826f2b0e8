/*
 * Fills one claimed-reward row: the sprite is looked up by item ID, the display name comes from
 * the item database entry and is upper-cased, and the quantity gets an "X" suffix, e.g. 5 becomes
 * "5X".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClaimedAttachment : MonoBehaviour
{
    [SerializeField]
    Image imgItem;
    [SerializeField]
    TextMeshProUGUI lblItemName;
    [SerializeField]
    TextMeshProUGUI lblItemValue;

    public void SetData(string itemID, int itemQuantity)
    {
        imgItem.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(itemID);

        string tempItemName = X_Client.Instance.DatabaseManager.GetPItemByID(itemID).name;
        lblItemName.text = tempItemName.ToUpper();
        lblItemValue.text = itemQuantity.ToString() + "X";
    }
}
