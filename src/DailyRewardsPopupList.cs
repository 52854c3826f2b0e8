/*
 * Shows one reward entry in the daily reward popup: an icon, the uppercased name and a localized
 * quantity line. SetData must run before SetQuantity, because SetQuantity does nothing without a
 * stored item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections;

public class DailyRewardsPopupList : MonoBehaviour
{
    P_Item item;
    [SerializeField] Image itemIcon;
    [SerializeField] TextMeshProUGUI lblValue;
    [SerializeField] TextMeshProUGUI lblItemName;

    /// <summary>
    /// Null items are ignored. The name is written at once and written again by a coroutine after
    /// 0.3 seconds.
    /// </summary>
    public void SetData(P_Item item)
    {
        if (item != null)
        {
            this.item = item;
            itemIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.id);
            lblItemName.text = item.name.ToUpper();
            StartCoroutine(SetText(lblItemName, item.name.ToUpper()));
        }
    }

    public void SetQuantity(int quantity)
    {
        if(item != null)
        {
            if(item.id != string.Empty && item.id != null)
            {
                // The format template is looked up by the label's GameObject name, so renaming
                // that object changes which text is used.
                string msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(lblValue.name);
                string finalMsg = server.Util.GetFormattedString(msg, quantity.ToString());
                lblValue.text = finalMsg;
                
                // Zero or negative quantities hide the entry. The check below then skips the
                // delayed rewrite, because Unity cannot start a coroutine on an inactive object.
                if (quantity <= 0)
                {
                    this.gameObject.SetActive(false);
                }

                if (this.gameObject.activeInHierarchy)
                {
                    StartCoroutine(SetText(lblValue, quantity.ToString(), true));
                }
            }
        }
    }

    IEnumerator SetText(TextMeshProUGUI text, string label, bool isQuantity = false)
    {
        yield return new WaitForSeconds(0.3f);
        if (isQuantity)
        {
            string msg = X_Client.Instance.DatabaseManager.uis.GetContentByName(text.name);
            string finalMsg = server.Util.GetFormattedString(msg, label);
            text.text = finalMsg;
        }
        else
        {
            text.text = label;
        }
    }
}
