/*
 * Manages a rename popup. Every edit to the input field is rewritten in upper case with spaces
 * removed, and the submit button appears only once the text reaches four characters. Submitting
 * clears the error label and passes the field's text to the game manager. SetErrorMessage writes
 * or clears the error label, then refreshes the upper-case preview label and the button state.
 * Hide deactivates the popup, removes the popup dimmer and rebinds the device back button.
 */
using TMPro;
using UnityEngine;

public class UIRenamePopup : MonoBehaviour
{

    string newName;

    [SerializeField]
    private RectTransform frame;

    [SerializeField]
    private RectTransform dimmer;

    [SerializeField]
    private TMP_InputField nameInputField;

    [SerializeField]
    private TextMeshProUGUI labelShow;

    [SerializeField]
    private GameObject submitNameButton;

    [SerializeField]
    private TextMeshProUGUI errorMessage;

    private void Start()
    {
        // The changed string is ignored, and ManageInputFIeld reads the field itself.
        nameInputField.onValueChanged.AddListener((string a) => ManageInputFIeld() );
    }

    public void SetErrorMessage(string message)
    {
        if (message != null && message != string.Empty)
        {
            errorMessage.text = message;
        }
        else
        {
            errorMessage.text = string.Empty;
        }

        ValueChangeCheck();
    }

    public void ValueChangeCheck()
    {
        labelShow.text = nameInputField.text.ToUpper();
        CheckNameLength();
    }

    public void CheckNameLength()
    {
        // For example, "ABCD" shows the button and "ABC" hides it.
        if (nameInputField.text.Length >= 4)
        {
            submitNameButton.gameObject.SetActive(true);
        }
        else
        {
            submitNameButton.gameObject.SetActive(false);
        }
    }

    private void ManageInputFIeld()
    {
        //Uppercase
        nameInputField.text = nameInputField.text.ToUpper();
        //and remove spaces
        string newText = nameInputField.text;
        // Assigning the text back to the field raises onValueChanged again.
        newText = newText.Replace(" ", string.Empty);
        nameInputField.text = newText;
    }

    public void Show()
    {
        this.gameObject.SetActive(value: true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(value: false);

        //Remove current dimmer.
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();

        // The back button goes to CheckBackOnHome when the home UI is active in the hierarchy, and
        // otherwise to the header's back handler.
        if (SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
        }
    }

    public void SubmitName()
    {
        // Any earlier error is cleared before the rename request is made.
        errorMessage.text = string.Empty;

        SingletonMonoBehaviour<GameManager>.Instance.RenameUserName(nameInputField.text);
    }
}
