// Stand-in for the publisher platform SDK's PlatformScript: account sign-in (email login, the
// login popup, Google Play Games sign-in and achievements) and the time service. Calls that reach
// outside services are recorded (printed); email login answers from the address itself.
using System;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class PlatformScript : MonoBehaviour
{
    public const string EMAIL_WRONG = "Wrong email or password.";
    public const string GYRO_STATUS = "https://platform.example/status?";

    public delegate void LoginSuccessHandler(string[] data);
    public delegate void LoginFailedHandler(string msg);

    public event LoginSuccessHandler _LoginSuccess;
    public event LoginFailedHandler _LoginFailed;

    public bool isAutoLogin;
    public bool IsAllowedAutoGPGS;
    public string tmp;

    static PlatformScript instance;

    public static PlatformScript Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("PlatformScript");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PlatformScript>();
            }
            return instance;
        }
    }

    public void Init(string appKey, bool debug)
    {
        Debug.Log("[PlatformScript] init " + appKey + " debug=" + debug);
    }

    // True while nothing listens for a successful login yet (the game hooks GameManager first).
    public bool isEventNull()
    {
        return _LoginSuccess == null;
    }

    // Shows the game's own login popup: UIManager.ShowPopup(Popup.Login), found by name.
    public void showLogin()
    {
        Debug.Log("[PlatformScript] show login");
        Type type = null;
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            type = type ?? a.GetType("UIManager");
        UnityEngine.Object ui = type == null ? null : FindObjectOfType(type);
        if (ui == null) return;
        MethodInfo show = type.GetMethod("ShowPopup");
        show.Invoke(ui, new object[] { Enum.Parse(show.GetParameters()[0].ParameterType, "Login") });
    }

    public string doLogin(string email, string password, string url)
    {
        Debug.Log("[PlatformScript] login " + email);
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)
            || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$"))
            return EMAIL_WRONG;
        string key = email.Trim().ToLowerInvariant();
        string id = "em" + Hash("id:" + key).Substring(0, 16);
        string token = Hash("token:" + key).Substring(0, 32);
        StartCoroutine(RaiseLoginSuccess(new[] { id, token }));
        return "";
    }

    IEnumerator RaiseLoginSuccess(string[] data)
    {
        yield return null;
        if (_LoginSuccess != null) _LoginSuccess(data);
    }

    static string Hash(string s)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
    }

    public void doForgetPassword(string email, string url)
    {
        Debug.Log("[PlatformScript] forget password " + email);
    }

    public void SignInGooglePlatform() { Debug.Log("[PlatformScript] sign in google"); }

    public void OpenAchievement() { Debug.Log("[PlatformScript] open achievements"); }

    public void UnlockAchievement(string achievementId)
    {
        Debug.Log("[PlatformScript] unlock achievement " + achievementId);
    }

    // Time service: the real UTC clock.
    public long getSystemTicks() { return DateTime.UtcNow.Ticks; }

    public void setUTCTicks()
    {
        Debug.Log("[PlatformScript] set utc ticks " + DateTime.UtcNow.Ticks);
    }

    public IEnumerator execSH(int seconds, bool isFinal)
    {
        Debug.Log("[PlatformScript] clock off by " + seconds + " s, final=" + isFinal);
        yield break;
    }
}
