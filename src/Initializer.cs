/*
 * Boots the game. Start sets up platform, analytics and UI services. If a language has already
 * been saved, GameManager loading starts; otherwise the language picker is shown. Once loading
 * reaches 100, data managers start and Init sets audio and graphics quality, requests the config,
 * and builds the UI before showing the EULA. The config result is parsed into server entries; if
 * it is too short, a retry popup is shown and time is paused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class Initializer : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key that SaveLanguage sets to 1 once a language has been chosen.
	/// </summary>
	private const string SAVEDLANGUAGE = "languagesaved";
	private int isSavedLanguage;
	private bool bannerToggle;

	public void Test()
	{
		X_Client.Instance.CommandManager.SyncTime();
	}

	void Start()
	{
		Application.targetFrameRate = 30;
		server.SLogger.isDebug = false;
		isSavedLanguage = PlayerPrefs.GetInt(SAVEDLANGUAGE);
		// The subscription has to be in place before Init calls CheckConfig, whose reply comes
		// back through OnConfig.
		X_Client.Instance.onConfig += OnConfig;
        PlatformScript.Instance.Init("YOUR_PLATFORM_APP_KEY", true);
        SingletonMonoBehaviour <UIManager>.Instance.StartCoroutine(SingletonMonoBehaviour<UIManager>.Instance.InitFirstPage());

        InitDatabase();
		PRIRONOR.ThirdParty.ThirdParty.Instance.Init ();

		Input.multiTouchEnabled = true;
		AppsFlyer.setAppID ("YOUR_APP_ID");
		AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY"); 
		Analytics.deviceStatsEnabled = true;
		Analytics.enabled = true;
	}

    public void SaveLanguage()
	{
		PlayerPrefs.SetInt(SAVEDLANGUAGE, 1);
	}

	void InitDatabase()
	{
		// PlayerPrefs returns 0 for a missing key, so a first launch shows the language picker.
		if (isSavedLanguage == 1)
		{
			SingletonMonoBehaviour<GameManager>.Instance.Init(OnInitProgress);
		}
		else
		{
			SingletonMonoBehaviour<UIManager>.Instance.GetTitleScreenUI().SetInitializer(this);
			SingletonMonoBehaviour<UIManager>.Instance.GetTitleScreenUI().ShowLanguage(true);
		}
	}

	private string configResult = string.Empty;
	private void OnConfig(string result)
	{
		configResult = result;
		StartCoroutine(check());
	}

	public void OnInitProgress(int p)
	{
		// Progress values below 100 are ignored; data setup runs once loading reports completion.
		if (p >= 100)
		{
			DataViewManager.Instance.Init();
			SingletonMonoBehaviour<DataManager>.Instance.Init(() =>
			{
				StartCoroutine(Init());
			});
		}
	}

	System.Collections.IEnumerator Init()
	{
		Analytic.Instance.Init();
		yield return new WaitForEndOfFrame();

		X_Client.Instance.CheckConfig();

		UserDataManager.Instance.Init();
		bool isSFXEnabled = UserDataManager.Instance.SFXEnabled;
		bool isBGMEnabled = UserDataManager.Instance.BGMEnabled;
		SingletonMonoBehaviour<AudioManager>.Instance.Init(isSFXEnabled, isBGMEnabled);
		SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMClip(BGM.startscreen);

		// -1 means no quality has been saved. Memory is in MB: 1024 gives level 6 and stores 0,
		// 1500 gives 7 and stores 1, and 4096 gives 8 and stores 2. If a value is already saved,
		// the quality level is not changed here.
		int qualityValue = PlayerPrefs.GetInt("graphicSaved", -1);
		if (qualityValue == -1)
		{
			if (SystemInfo.systemMemorySize <= 1024)
			{
				QualitySettings.SetQualityLevel(6 /*low*/);
				qualityValue = 0;
			}
			else if (SystemInfo.systemMemorySize > 1024 && SystemInfo.systemMemorySize <= 2048)
			{
				QualitySettings.SetQualityLevel(7 /*medium*/);
				qualityValue = 1;
			}
			else if (SystemInfo.systemMemorySize > 2048)
			{
				QualitySettings.SetQualityLevel(8 /*high*/);
				qualityValue = 2;
			}
			else
			{
				QualitySettings.SetQualityLevel(7 /*medium*/);
				qualityValue = 1;
			}
		}
		PlayerPrefs.SetInt("graphicSaved", qualityValue);

		// Waits for UI creation, which calls OnUICreated to show the EULA.
		yield return StartCoroutine(SingletonMonoBehaviour<UIManager>.Instance.Init(OnUICreated));
	}

	void OnUICreated()
	{
		SingletonMonoBehaviour<UIManager>.Instance.ShowEula();
	}

    System.Collections.IEnumerator check()
    {
        yield return new WaitForFixedUpdate();
        // Clears the address and port before parsing, so a failed config leaves no old server
        // selected.
        X_Client.Instance.serverAddress = string.Empty;
        X_Client.Instance.serverPortTCP = 0;

        string getConfig = configResult;
        string[] s = getConfig.Split(';');
        server.SLogger.D("configResult: " + configResult + " (" + s.Length + ")");
        // The result is split on semicolons, and at least four fields are needed to continue.
        if (s.Length >= 4)
        {
            string host = s[0];
            string nonceNumber = s[1];

            Time.timeScale = 1f;
            StartCoroutine(GetIPFromDNS(s));
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.ForceHide();
            yield return new WaitForFixedUpdate();
            // The retry button calls CheckConfig, which requests the config again and sets time
            // back to normal speed.
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
                X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_error_occured"),
                X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_conn_error"),
                X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_retry"), string.Empty,
                delegate ()
                {
                    CheckConfig();
                });

            yield return new WaitForSeconds(0.5f);

            // Pauses gameplay after the popup has been on screen for half a second.
            Time.timeScale = 0f;
        }

        yield return new WaitForFixedUpdate();
    }

    void CheckConfig()
    {
        X_Client.Instance.CheckConfig();
        Time.timeScale = 1f;
    }

    System.Collections.IEnumerator GetIPFromDNS(string[] results)
    {
        if (results != null)
        {
            server.SLogger.D("<color=green> Getting IP from DNS. . . </color>");
            X_Client.Instance.configs = results;
            // Field 1 holds the port. The address comes from field 2 or field 3, depending on
            // isIPV6Old.
            X_Client.Instance.serverPortTCP = System.Convert.ToInt32(X_Client.Instance.configs[1]);
            if (X_Client.Instance.isIPV6Old())
            {
                X_Client.Instance.serverAddress = X_Client.Instance.configs[2];
            }
            else
            {
                X_Client.Instance.serverAddress = X_Client.Instance.configs[3];
            }
            // Each server uses four fields starting at index 2: name, IPV6, IPV4 and status. Ten
            // fields give two servers, at indices 2 to 5 and 6 to 9; with nine fields, integer
            // division gives one.
            int len = (X_Client.Instance.configs.Length - 2) / 4;
            X_Client.Instance.servers.Clear();
            for (int i = 0; i < len; i++)
            {
                B_Server s = new B_Server();
                if (X_Client.Instance.configs[i * 4 + 2] != null && X_Client.Instance.configs[i * 4 + 2] != string.Empty)
                {
                    s.Name = X_Client.Instance.configs[i * 4 + 2];
                }

                if (X_Client.Instance.configs[i * 4 + 3] != null && X_Client.Instance.configs[i * 4 + 3] != string.Empty)
                {
                    s.IPV6 = X_Client.Instance.configs[i * 4 + 3];
                }

                if (X_Client.Instance.configs[i * 4 + 4] != null && X_Client.Instance.configs[i * 4 + 4] != string.Empty)
                {
                    s.IPV4 = X_Client.Instance.configs[i * 4 + 4];
                }

                string status = X_Client.Instance.configs[i * 4 + 5];
                // Any status other than UP or DOWN counts as maintenance.
                if (status == "UP")
                {
                    s.status = B_Server.SERVER_STATUS.UP;
                }
                else if (status == "DOWN")
                {
                    s.status = B_Server.SERVER_STATUS.DOWN;
                }
                else
                {
                    s.status = B_Server.SERVER_STATUS.MAINTENANCE;
                }

                server.SLogger.E(s.ToString());

                X_Client.Instance.servers.Add(s);
            }
            server.SLogger.E("IP: " + X_Client.Instance.serverAddress + " -- Port: " + X_Client.Instance.serverPortTCP);
            // Authentication starts only when GameManager's eula flag is set.
            if (SingletonMonoBehaviour<GameManager>.Instance.eula)
            {
                SingletonMonoBehaviour<GameManager>.Instance.CheckAuthentication();
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
