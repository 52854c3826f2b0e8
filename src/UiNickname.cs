/*
 * Pop-up with a text field and a register button that sends the typed nickname to GameManager and
 * turns the loading indicator on.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiNickname : MonoBehaviour {

    public TMP_InputField nickname;
    public Button registerBtn;

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
    }

    public void ClickRegister(){
        
        string nick = nickname.text;
        // Moves the pop-up to the end of its parent's children so it draws above its siblings.
        transform.SetAsLastSibling ();
        GameManager.RegisterNickname(nick);
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<UIManager>.Instance.tutorial.SetBtnSubmitPressed(true);
    }
    public void EmptyInputField()
    {
        nickname.text = string.Empty;
    }

}
