/*
 * Shows one selected attachment: the sprite keyed by the item id and its quantity as text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemSelectedAttachment : MonoBehaviour {

    #region Serialized fields
    [SerializeField]
    private Image imgItem;

    [SerializeField]
    private TextMeshProUGUI txtItemQuantity;
    #endregion

    #region Public methods
    public void SetData(P_Item item) {
        this.imgItem.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.id);
        this.txtItemQuantity.text = item.quantity.ToString();
    }
    #endregion
}
