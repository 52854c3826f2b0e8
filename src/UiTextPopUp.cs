/*
 * Holds one TextMeshPro label whose text callers replace through SetLabelContent.
 */
using UnityEngine;
using TMPro;

public class UiTextPopUp : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI lblText;

    public void SetLabelContent(string content)
    {
        lblText.text = content;
    }
    
}
