/*
 * Switches the social list area between search and friend modes, and between found and not-found
 * search results, by turning the search input, the not-found label and the list container on or
 * off.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using server;

public class SocialListContainer : MonoBehaviour
{
    public RectTransform listContainer;
    [SerializeField]
    GameObject notFoundLabel;
    [SerializeField]
    GameObject searchInput;
    public void SetAsSearch()
    {
        searchInput.SetActive(true);
        notFoundLabel.SetActive(false);
        listContainer.gameObject.SetActive(true);
    }

    public void SetAsFriend()
    {
        searchInput.SetActive(false);
        notFoundLabel.SetActive(false);
        listContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// The text comes from the localized entry named after the label's GameObject, formatted with
    /// the typed search text. The label is then turned off and back on, and the list is hidden.
    /// </summary>
    public void SetSearchNotFound()
    {
        notFoundLabel.SetActive(true);
        TextMeshProUGUI txtMeshProUgui = notFoundLabel.GetComponent<TextMeshProUGUI>();
        string txtContent = X_Client.Instance.DatabaseManager.uis.GetContentByName(txtMeshProUgui.name);
        string name = searchInput.GetComponentInChildren<InputField>().text;
        string resultTxt =  Util.GetFormattedString(txtContent,name);
        notFoundLabel.GetComponent<TextMeshProUGUI>().text =  resultTxt;
        txtMeshProUgui.gameObject.SetActive(false);
        txtMeshProUgui.gameObject.SetActive(true);
        listContainer.gameObject.SetActive(false);
    }
    
    public void SetSearchFound()
    {
        listContainer.gameObject.SetActive(true);
        notFoundLabel.SetActive(false);
    }

}
