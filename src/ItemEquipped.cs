/*
 * Fills the equipped-potion slots from UserDataManager.PotionEquipped. A slot with an item id
 * shows that item's sprite and name; an empty id, a null entry or a slot index past the array
 * length shows the "symbol_add" sprite with the label that uis returns for an empty name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemEquipped : MonoBehaviour {

    #region Serialized fields
    [SerializeField]
    private Image[] icons;

    [SerializeField]
    private TextMeshProUGUI[] labels;

    #endregion

    public void SetIcons() {
        N_Item[] nItem = UserDataManager.PotionEquipped;
        int len = nItem.Length;
        int maxLen = this.icons.Length;

        for (int i = 0; i < len; ++i) {
            // A null entry swaps the sprite but does not reactivate the icon, so it keeps its
            // earlier active state.
            if (UserDataManager.PotionEquipped[i] != null) {
                if (UserDataManager.PotionEquipped [i].ItemID != string.Empty) {
                    P_Item pItem = DataViewManager.Instance.GetItemByID (UserDataManager.PotionEquipped [i].ItemID);
                    this.icons [i].sprite = ResourceManager.Instance.GetSprite (nItem [i].ItemID);
                    this.icons [i].gameObject.SetActive (true);
                    this.labels [i].text = pItem.name;
                } else if (UserDataManager.PotionEquipped [i].ItemID == string.Empty) {
                    this.icons [i].gameObject.SetActive (true);
                    this.icons [i].sprite = ResourceManager.Instance.GetSprite ("symbol_add");
                    this.labels [i].text = X_Client.Instance.DatabaseManager.uis.GetContentByName (string.Empty);
                }
            } else {
                this.icons [i].sprite = ResourceManager.Instance.GetSprite ("symbol_add");
                this.labels [i].text = X_Client.Instance.DatabaseManager.uis.GetContentByName (string.Empty);
            }
        }

        // Covers slots the equipped array does not reach; for example, 2 equipped and 3 icons
        // resets only index 2.
        for(int j = len; j < maxLen; ++j) {
            this.icons[j].sprite = ResourceManager.Instance.GetSprite("symbol_add");
            this.labels[j].text = X_Client.Instance.DatabaseManager.uis.GetContentByName(string.Empty);
        }
    }
}
