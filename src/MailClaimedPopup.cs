/*
 * Popup listing claimed mail items. SetData shows the dimmer and popup, spawns one
 * ClaimedAttachment per item and routes the device back button to ClickOK. ClickOK destroys the
 * spawned children, hides both objects and hands the back button to the mailbox's ClickClose.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MailClaimedPopup : MonoBehaviour {

    #region Serialized fields

    [SerializeField]
    private RectTransform itemsParent;

    [SerializeField]
    private ClaimedAttachment claimedAttachmentPrefab;

    [SerializeField]
    private Button btnOK;

    [SerializeField]
    private GameObject dimmer;

    #endregion

    private N_Items items;

    #region Public methods

    public void SetData(N_Items _items) {
        this.dimmer.SetActive(true);
        this.gameObject.SetActive(true);
        // Removing before adding keeps repeated SetData calls from stacking duplicate OK handlers.
        this.btnOK.onClick.RemoveListener(ClickOK);
        this.btnOK.onClick.AddListener(ClickOK);

        items = _items;

        // With null items the popup still opens, but the back button is not rerouted.
        if(items == null) {
            return;
        }
        foreach(N_Item item in items.Collections) {
            ClaimedAttachment newItem = GameObject.Instantiate(claimedAttachmentPrefab, itemsParent);
            newItem.SetData(item.ItemID, item.Quantity);
        }
        UIManager.Instance.SetBackButtonDevice(ClickOK);
    }
    #endregion

    #region Private methods

    private void CleanParent() {
        if(this.itemsParent == null) {
            return;
        }

        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop.
        for(int i = 0; i < this.itemsParent.childCount; ++i) {
            Destroy(this.itemsParent.GetChild(i).gameObject);
        }
    }

    private void ClickOK() {
        CleanParent();

        this.dimmer.SetActive(false);
        this.gameObject.SetActive(false);

        UIManager.Instance.SetBackButtonDevice(UIManager.Instance.GetMailbox.ClickClose);
    }
    #endregion
}
