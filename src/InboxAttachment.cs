/*
 * Fills one inbox attachment row with the item's sprite, looked up by ID, and its database name
 * followed by the quantity, e.g. a quantity of 3 appends " x3".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InboxAttachment : MonoBehaviour
{
    [SerializeField]
    Image imgItem;
    [SerializeField]
    TextMeshProUGUI itemNameText;

    public void SetData(string itemID, int itemQuantity)
    {
        imgItem.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(itemID);
        itemNameText.text = X_Client.Instance.DatabaseManager.GetPItemByID(itemID).name + " x" + itemQuantity.ToString();
    }
}
