using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class UiLogin : MonoBehaviour {

    public InputField email;
    public InputField password;
    public TextMeshProUGUI errorMessage;
    [SerializeField]
    private Button guestBtn;
    void Start()
    {
        guestBtn.onClick.AddListener(ClickGuest);
        if (PlatformScript.Instance.isEventNull())
        {
            server.SLogger.D("initiate event on UiLogin");
            PlatformScript.Instance._LoginSuccess += success;
            PlatformScript.Instance._LoginFailed += failed;
        }
        if (!string.IsNullOrEmpty(UserDataManager.Instance.LastEmail)) {
            email.text = UserDataManager.Instance.LastEmail;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
    }

    public void Login()
    {
            
        Debug.Log("logging in: " + this.email.text);
        string err = PlatformScript.Instance.doLogin(email.text, password.text, "https://platform.example/user/mobile/login_token.php");
        ProcessErrorMessage(err);
    }

    void ProcessErrorMessage(string errorMessage)
    {
        if (errorMessage == PlatformScript.EMAIL_WRONG)
        {
            StartCoroutine(hideErrorMessage());
            this.errorMessage.text = errorMessage;
            this.errorMessage.gameObject.SetActive(true);
        }

    }

    public void success(string[] data)
    {
        Hide();
        if (data == null || data.Length == 0)
        {
            //no email -> guest login
            string userId = GUtil.GenerateGuestUniqueID();
            SingletonMonoBehaviour<GameManager>.Instance.AuthenticateUser(userId, string.Empty, string.Empty);

        }
        else {
            //has email
            SingletonMonoBehaviour<GameManager>.Instance.AuthenticateUser(data[0], data[1], email.text);
        }
    }

    public void failed(string msg)
    {
        StartCoroutine(hideErrorMessage());
        this.errorMessage.text = msg;
        this.errorMessage.gameObject.SetActive(true);
    }

    public void ForgetPassword()
    {
        PlatformScript.Instance.doForgetPassword(this.email.text, "https://platform.example/user/mobile/forget_password.php");
    }

    public void ChangePassword()
    {
    }

    void ClickGuest() {

#if UNITY_ANDROID
        success(null);
#elif UNITY_IOS
        success(null);
#endif

    }

    private IEnumerator hideErrorMessage()
    {
        yield return new WaitForSeconds(2.0f);
        SingletonMonoBehaviour<UIManager>.Instance.HideLoading();
        this.errorMessage.gameObject.SetActive(false);
    }
}
