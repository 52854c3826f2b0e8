/*
 * Keeps one persistent Unity component that owns a SmartFox client connection. It connects, logs
 * in, pumps SmartFox events from Update and turns each handled server reply into an N_Packet
 * raised through onPacketReceived. Init builds the SmartFox object and wires its listeners.
 * Connect or Retry open the socket, and DoLogin and PostLogin go through the command manager.
 * OnExtensionResponse decodes replies by request code and sub-command before dispatch. Connection
 * state lives in sfs, isInit, isLoggedIn and mustQuit; resetConnection discards sfs and calls Init
 * to build a new one unless mustQuit is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using server;
using Sfs2X.Logging;

/// <summary>
/// The command and database manager fields are static, so every X_Client sees the same two
/// managers.
/// </summary>
public class X_Client : MonoBehaviour
{
    /// <summary>
    /// Raised with SUCCESS and the decoded P_User from OnLogin. It is raised with FAILED and an
    /// empty string when the user does not parse, or with the server's error message text from
    /// OnLoginError.
    /// </summary>
    public delegate void OnLoginCompleted(NetworkEnum.LOGIN_RESULT result, object obj);
    public event OnLoginCompleted onLoginCompleted;

    /// <summary>
    /// Raised by OnConnection, OnConnectionUDP, OnConnectionResume and OnConnectionRetry. Connect
    /// and ConnectOnline also raise FAILED when no SmartFox object exists. A successful UDP init
    /// raises SUCCESS as well, separately from the TCP result.
    /// </summary>
    public delegate void OnConnectionCompleted(NetworkEnum.CONNECTION_RESULT result);
    public event OnConnectionCompleted onConnectionCompleted;

    /// <summary>
    /// Raised for idle, manual and unknown connection loss, for kick replies from the extension,
    /// and by ForceDisconnectByClient. A lost connection whose reason is kick does not raise it.
    /// </summary>
    public delegate void OnDisconnected(NetworkEnum.DISCONNECTED_REASON type, string reason);
    public event OnDisconnected onDisconnected;

    /// <summary>
    /// When anything subscribes, _CheckConfig hands the raw config text here and skips its own
    /// parsing.
    /// </summary>
    public delegate void OnConfig(string result);
    public event OnConfig onConfig;

    public delegate void OnRetry();
    public event OnRetry onRetry;

    /// <summary>
    /// Receives every dispatched reply. The packet's raw JSON fields and SFS object are cleared
    /// before it arrives, and the same instance may be raised several times in a row with a
    /// different obj.
    /// </summary>
    public delegate void OnPacketReceived(N_Packet packet);
    public event OnPacketReceived onPacketReceived;

    public delegate void OnWaitResponse(int s);
    public event OnWaitResponse onWaitResponse;

    private static X_Client instance;

    /// <summary>
    /// Sent as part of the login request and appended to the config request query.
    /// </summary>
    private int VERSION = 28;

    /// <summary>
    /// Created by Init and replaced by resetConnection. It is null before Init and after a reset
    /// made while mustQuit is set.
    /// </summary>
    private SmartFox sfs;

    /// <summary>
    /// Host passed to Connect. SetIPByName overwrites it with a server's IPv4 text or a matching
    /// IPv6 address, and _CheckConfig clears it when it parses the config itself.
    /// </summary>
    public string serverAddress = "192.168.1.9";
    /// <summary>
    /// Connect overwrites this from configs[1] before each attempt, and _CheckConfig sets it to 0
    /// when it parses the config itself.
    /// </summary>
    public int serverPortTCP = 9933;
    public int serverPortUDP = 9934;
    public string serverZone = "XZone";

    private static X_CommandManager commandManager;

    private static X_DatabaseManager databaseManager;

    /// <summary>
    /// Server time taken from SYNC_TIME replies. Once it is positive, Update advances it locally in
    /// milliseconds per frame.
    /// </summary>
    public double currentTime;

    /// <summary>
    /// Set after a successful login callback and cleared by resetConnection. While it is true,
    /// Update requests a time sync about every 20 seconds.
    /// </summary>
    public bool isLoggedIn = false;
    public bool isInit = false;
    /// <summary>
    /// Set when the connection is lost with reason kick. Once true, Init, Connect and Update return
    /// at once, so the client stays idle.
    /// </summary>
    public bool mustQuit = false;
    /// <summary>
    /// Counts replies still expected. Each login or extension reply decrements it with a floor of
    /// 0, and Connect sets it to -1. Update runs the response timeout only while it is above 0.
    /// </summary>
    public int packetSeq = 0;
    /// <summary>
    /// Index 0 is the host name resolved by isIPV6Old, and index 1 is parsed as the TCP port by
    /// Connect, so Connect needs at least two entries.
    /// </summary>
    public string[] configs;

    /// <summary>
    /// Seconds spent in the connecting state. Update compares it with LIMIT_CONNECTING_TIME, and it
    /// is zeroed on a connect result, on a timeout retry and on connection loss.
    /// </summary>
    private float connectingTime = 0;
    private float LIMIT_CONNECTING_TIME = 8f;
    public int LIMIT_SENDING_TIME = 10;
    public string DEVICE_ID = string.Empty;
    public string DEVICE_OS = string.Empty;
    public string DEVICE_NAME = string.Empty;
    public string uniqueId = "YOUR_UNIQUE_ID";
    public string token = "YOUR_TOKEN";
    public string URL_CONFIG = "https://platform.example/game-version-control/gyro.php?v=";

    /// <summary>
    /// Milliseconds left before Update forces a client-side disconnect. The value -1 turns the
    /// check off, and Connect and OnLoginError set it back to -1.
    /// </summary>
    public long remainingTime = -1;
    /// <summary>
    /// Seconds since the last periodic SyncTime call made by Update.
    /// </summary>
    private float syncDelta;
    public string FOOTER = string.Empty;

    /// <summary>
    /// Searched by name in SetIPByName and GetServerByName. SetIPByName may rewrite an entry's IPV6
    /// field.
    /// </summary>
    public List<B_Server> servers = new List<B_Server>();

    /// <summary>
    /// Resolves the host named in configs[0] and returns true on the first IPv6 address that is not
    /// link-local and whose text contains a fixed marker substring. Each address is logged at error
    /// level and through SLogger.D before the test. An absent or empty configs array, or a lookup
    /// with no addresses, gives false. Exceptions from the DNS lookup are not caught here.
    /// </summary>
    public bool isIPV6Old()
    {
        if (instance.configs == null) return false;
        if (instance.configs.Length < 1) return false;

        System.Net.IPHostEntry host;
        host = System.Net.Dns.GetHostEntry(instance.configs[0]);
        if (host.AddressList.Length < 1) return false;

        foreach (System.Net.IPAddress ip in host.AddressList)
        {
            Debug.LogError("IPv6 Check " + ip + " -- " + ip.AddressFamily + " -- " + ip.IsIPv6SiteLocal + " -- " + ip.IsIPv6LinkLocal + " -- " + ip.IsIPv6Multicast);
            SLogger.D(ip + " -- " + ip.AddressFamily + " -- " + ip.IsIPv6SiteLocal + " -- " + ip.IsIPv6LinkLocal + " -- " + ip.IsIPv6Multicast);

            if (ip.AddressFamily == System.Net.IPAddress.IPv6Any.AddressFamily && ip.ToString().Contains(":b6fd:eeb4") && !ip.IsIPv6LinkLocal)
            {
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// Turns dotted IPv4 text into the hex groups used as the tail of an embedded IPv6 address.
    /// Octets are shifted into a running value; after the second octet the first 16 bits are
    /// written as a group with a colon, and the remaining octets form the final group. For octets
    /// 10, 0, 1 and 2, the first group is (10 &lt;&lt; 8) | 0 = 2560, written a00. The second is (1
    /// &lt;&lt; 8) | 2 = 258, written 102, giving a00:102.
    /// </summary>
    public string IP4ToIP6(string ip)
    {
        string result = string.Empty;
        string[] parts = ip.Split('.');
        int i = 0;
        int group = 0;
        foreach(string part in parts)
        {
            // Each octet is ORed into the low byte after an 8-bit shift, so two octets fill one
            // 16-bit group. int.Parse throws on a part that is not a number.
            group = (group << 8) | int.Parse(part);
            if (i == 1)
            {
                result += group.ToString("x") + ":";
                group = 0;
            }

            i++;
        }
        // Hex output has no leading zeros, which matches how IPAddress writes IPv6 groups, so the
        // EndsWith test in isIPV6 can line up.
        result += group.ToString("x");

        return result;
    }

    /// <summary>
    /// Resolves the host x and returns the text of its first IPv6 address that is not link-local
    /// and ends with the tail IP4ToIP6 builds from x, or an empty string when none matches. Both
    /// sides are compared in lower case. It returns empty at once when configs is null or empty,
    /// even though only x is looked up. An empty address list also gives empty, and x must be
    /// dotted IPv4 text for the tail to be built.
    /// </summary>
    public string isIPV6(string x)
    {
        if (instance.configs == null) return string.Empty;
        if (instance.configs.Length < 1) return string.Empty;

        System.Net.IPHostEntry host;
        host = System.Net.Dns.GetHostEntry(x);
        if (host.AddressList.Length < 1) return string.Empty;
        string xsubIPV6 = IP4ToIP6(x);
        xsubIPV6 = xsubIPV6.ToLower();

        foreach (System.Net.IPAddress ip in host.AddressList)
        {
            UnityEngine.Debug.LogError("IPv6 Check " + ip + " -- " + ip.AddressFamily + " -- " + ip.IsIPv6SiteLocal + " -- " + ip.IsIPv6LinkLocal + " -- " + ip.IsIPv6Multicast);
            SLogger.D(ip + " -- " + ip.AddressFamily + " -- " + ip.IsIPv6SiteLocal + " -- " + ip.IsIPv6LinkLocal + " -- " + ip.IsIPv6Multicast);

            if (ip.AddressFamily == System.Net.IPAddress.IPv6Any.AddressFamily && ip.ToString().ToLower().EndsWith(xsubIPV6) && !ip.IsIPv6LinkLocal)
            {
                return ip.ToString();
            }

        }

        return string.Empty;
    }

    /// <summary>
    /// Creates the command manager on a new child object of the client the first time it is read.
    /// Going through Instance means reading this can also create the client itself.
    /// </summary>
    public X_CommandManager CommandManager
    {
        get
        {
            if (commandManager == null)
            {
                GameObject gameObject = new GameObject("CommandManager");
                commandManager = gameObject.AddComponent<X_CommandManager>();
                commandManager.gameObject.transform.parent = Instance.gameObject.transform;
            }

            return commandManager;
        }
    }

    /// <summary>
    /// Same lazy creation as CommandManager, but it parents to the instance field directly, so the
    /// client must already exist when this is first read.
    /// </summary>
    public X_DatabaseManager DatabaseManager
    {
        get
        {
            if (databaseManager == null)
            {
                GameObject gameObject = new GameObject("DatabaseManager");
                databaseManager = gameObject.AddComponent<X_DatabaseManager>();
                databaseManager.gameObject.transform.parent = instance.gameObject.transform;
            }

            return databaseManager;
        }
    }

    /// <summary>
    /// Returns the existing client, searching the scene first. A client found that way is returned
    /// before the manager setup below, so its managers are created later on demand by the
    /// CommandManager and DatabaseManager getters. Otherwise a new object kept across scene loads
    /// is created, holding the client with both managers as children.
    /// </summary>
    public static X_Client Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<X_Client>();
                if (instance != null)
                {
                    return instance;
                }

                var gameObject = new GameObject("X_Client");
                DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<X_Client>();

                if (commandManager == null)
                {
                    GameObject gameObject2 = new GameObject("CommandManager");
                    commandManager = gameObject2.AddComponent<X_CommandManager>();
                    commandManager.gameObject.transform.parent = instance.gameObject.transform;
                }

                if (databaseManager == null)
                {
                    GameObject gameObject2 = new GameObject("DatabaseManager");
                    databaseManager = gameObject2.AddComponent<X_DatabaseManager>();
                    databaseManager.gameObject.transform.parent = instance.gameObject.transform;
                }

            }

            return instance;
        }
    }

    /// <summary>
    /// Tells SmartFox that a reconnection attempt failed. It does nothing before Init or after a
    /// reset made under mustQuit.
    /// </summary>
    public void FailedReconnection()
    {
        if (sfs != null)
        {
            sfs.HandleReconnectionFailure();
        }
    }

    public int GetVersion()
    {
        return VERSION;
    }

    /// <summary>
    /// Points serverAddress at the server with the given name by looking for an IPv6 address
    /// matching the server's IPv4 text. If one is found, a stored IPV6 value other than xxx takes
    /// priority over the resolved one, and the chosen value is written back to the server and used.
    /// Without an IPv6 match the IPv4 text is used. The loop does not stop at the first match, so
    /// with duplicate names the last one wins, and an unknown name leaves serverAddress unchanged.
    /// </summary>
    public void SetIPByName(string name)
    {
        foreach (B_Server server in servers)
        {
            if (server.Name == name)
            {
                string ipv6 = isIPV6(server.IPV4);
                if (ipv6 != string.Empty)
                {
                    if (server.IPV6 != "xxx")
                        ipv6 = server.IPV6;
                    server.IPV6 = ipv6;
                    this.serverAddress = ipv6;
                }
                else
                {
                    this.serverAddress = server.IPV4;
                }
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first server with the given name, or null.
    /// </summary>
    public B_Server GetServerByName(string name)
    {
        foreach (B_Server server in servers)
        {
            if (server.Name == name)
            {
                return server;
            }
        }

        return null;
    }

    /// <summary>
    /// Runs _CheckConfig as a coroutine on this component, so it stops if the component is
    /// destroyed.
    /// </summary>
    public void CheckConfig()
    {
        StartCoroutine(_CheckConfig());
    }

    /// <summary>
    /// Fetches the config text over HTTP, putting the version and the current tick count in the
    /// query so that no two requests share a URL. A subscriber to onConfig receives the text and
    /// the loop ends. Without one, serverAddress and serverPortTCP are cleared and a
    /// semicolon-separated reply of exactly four fields goes to _GetIPFromDNS. Any other field
    /// count only ends the loop, leaving address and port cleared.
    /// </summary>
    IEnumerator _CheckConfig()
    {
        while (true)
        {
            WWW www = new WWW(this.URL_CONFIG + VERSION + "&a=" + System.DateTime.Now.Ticks);
            yield return www;
            // An empty body starts the loop over with a new request, so a server that keeps
            // returning nothing keeps the coroutine running.
            if (www.text != null && www.text != string.Empty)
            {
                if (onConfig != null)
                {
                    onConfig(www.text);
                    break;
                }

                Instance.serverAddress = string.Empty;
                Instance.serverPortTCP = 0;
                string getConfig = www.text;
                string[] s = getConfig.Split(';');
                SLogger.E("configResult: " + getConfig + " (" + s.Length + ")");
                if (s.Length == 4)
                {
                    StartCoroutine(_GetIPFromDNS(s));
                }
                // Waits one fixed-update step after _GetIPFromDNS has been started, then ends the
                // loop.
                yield return new WaitForFixedUpdate();
                break;
            }
        }
    }

    IEnumerator _GetIPFromDNS(string[] results)
    {
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Builds the SmartFox client once per reset: isInit blocks repeated calls and mustQuit blocks
    /// all of them. Device id, OS and name are captured here for DoLogin. ThreadSafeMode queues
    /// SmartFox events so the listeners below run only when Update calls ProcessEvents, on Unity's
    /// main thread. The reconnection window is set to 120 seconds.
    /// </summary>
    public void Init()
    {

        trace("init X_Client  : " + !isInit);

        if (isInit) return;
        if (mustQuit) return;

        isInit = true;

        DEVICE_ID = SystemInfo.deviceUniqueIdentifier;
        DEVICE_OS = SystemInfo.operatingSystem;
        DEVICE_NAME = SystemInfo.deviceName;

        sfs = new SmartFox();
        sfs.ThreadSafeMode = true;
        sfs.SetReconnectionSeconds(120);

        // Every listener added here is removed again by resetConnection: event listeners all at
        // once, log listeners one by one.
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.UDP_INIT, OnConnectionUDP);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
        sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
        sfs.AddEventListener(SFSEvent.MODERATOR_MESSAGE, OnModeratorMessage);

        sfs.AddEventListener(SFSEvent.SOCKET_ERROR, OnSocketError);

        sfs.AddLogListener(LogLevel.INFO, SLogger.OnInfoMessage);
        sfs.AddLogListener(LogLevel.WARN, SLogger.OnWarnMessage);
        sfs.AddLogListener(LogLevel.ERROR, SLogger.OnErrorMessage);

        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoined);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinedError);
        sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);
    }

    /// <summary>
    /// True only when a SmartFox object exists and reports a live connection; isConnected()
    /// computes the same thing.
    /// </summary>
    public bool IsConnected
    {
        get
        {
            if (sfs == null) return false;
            if (sfs.IsConnected)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Tears the client down and builds a new one. An open or opening connection is closed, and
    /// listeners are detached so the old object no longer calls into this component. The login and
    /// init flags are cleared before Init runs. If mustQuit is set, Init returns early and sfs
    /// stays null, so Send reports false and Connect and Update do nothing.
    /// </summary>
    public void resetConnection()
    {
        trace("resetConnection");
        if (sfs != null)
        {
            if (sfs.IsConnected || sfs.IsConnecting)
                sfs.Disconnect();

            sfs.RemoveAllEventListeners();
            sfs.RemoveLogListener(LogLevel.INFO, SLogger.OnInfoMessage);
            sfs.RemoveLogListener(LogLevel.WARN, SLogger.OnWarnMessage);
            sfs.RemoveLogListener(LogLevel.ERROR, SLogger.OnErrorMessage);
        }

        sfs = null;

        isInit = false;
        isLoggedIn = false;

        Init();
    }

    /// <summary>
    /// Returns false when there is no live connection. An extension request made while there is no
    /// logged-in user (MySelf is null) is not sent, and true is still returned. Every other request
    /// goes to SmartFox.
    /// </summary>
    public bool Send(IRequest request)
    {
        if (!IsConnected)
        {
            return false;
        }

        if (request is ExtensionRequest && sfs.MySelf == null)
        {
            return true;
        }

        sfs.Send(request);

        return true;
    }

    /// <summary>
    /// Sends a join for a fixed room name without the checks in Send, so sfs must exist. The result
    /// reaches OnRoomJoined or OnRoomJoinedError, which only log it.
    /// </summary>
    public void JoinRoom()
    {
        sfs.Send(new JoinRoomRequest("Room1"));
    }

    public void Disconnect()
    {
        resetConnection();
    }

    private Coroutine retryCoroutine;

    /// <summary>
    /// Stops any retry coroutine still running before starting _Retry, which resets the connection,
    /// waits 0.1 seconds and calls Connect. Socket errors, the connect timeout in Update, a
    /// POST_LOGIN reply with nrc equal to 1, and Connect while a connect is in progress all lead
    /// here.
    /// </summary>
    public void Retry()
    {
        if (retryCoroutine != null)
            StopCoroutine(retryCoroutine);
        retryCoroutine = StartCoroutine(_Retry());
    }

    public IEnumerator _Retry()
    {
        resetConnection();
        yield return new WaitForSeconds(0.1f);
        Connect();
    }

    /// <summary>
    /// Opens the TCP connection to serverAddress with the port parsed from configs[1] and the
    /// configured zone. Without a SmartFox object it reports FAILED, and when already connected it
    /// does nothing. When a connect is in progress it goes through Retry, which resets and starts
    /// over. After the call, packetSeq and remainingTime are both -1, so the response timeout in
    /// Update stays off. The outcome arrives later through OnConnection.
    /// </summary>
    public void Connect()
    {
        if (mustQuit) return;

        if (this.sfs == null)
        {
            if (onConnectionCompleted != null)
            {
                onConnectionCompleted(NetworkEnum.CONNECTION_RESULT.FAILED);
            }
            return;
        }

        if (this.sfs.IsConnected)
        {
            return;
        }

        if (this.sfs.IsConnecting)
        {
            Retry();
            return;
        }

        // System.Convert.ToInt32 throws on text that is not a number, and configs must have an
        // entry at index 1 here.
        Instance.serverPortTCP = System.Convert.ToInt32(configs[1]);
        SLogger.E("IP: " + Instance.serverAddress + " -- Port: " + Instance.serverPortTCP);
        ConfigData cfg = new ConfigData();
        cfg.Host = this.serverAddress;
        cfg.Port = this.serverPortTCP;
        cfg.Zone = this.serverZone;
        cfg.Debug = false;

        if (cfg == null)
        {
            trace("sfs is null");
        }

        sfs.Connect(cfg);
        packetSeq = -1;
        remainingTime = -1;
        SLogger.Inspector("<color=green>Connecting to Server ... " + cfg.Host + ":" + cfg.Port + "</color>");
    }

    /// <summary>
    /// Connects to a fixed host and port with SmartFox debug output on. Unlike Connect, it kills a
    /// connection still in progress instead of retrying, does not read configs, and leaves
    /// packetSeq and remainingTime as they are.
    /// </summary>
    public void ConnectOnline()
    {
        if (this.sfs == null)
        {
            if (onConnectionCompleted != null)
            {
                onConnectionCompleted(NetworkEnum.CONNECTION_RESULT.FAILED);
            }
            return;
        }

        if (this.sfs.IsConnected)
        {
            return;
        }

        if (this.sfs.IsConnecting)
        {
            this.sfs.KillConnection();
        }

        ConfigData cfg = new ConfigData();
        cfg.Host = "203.0.113.10";
        cfg.Port = 12043;
        cfg.Zone = this.serverZone;
        cfg.Debug = true;

        if (cfg == null)
        {
            trace("sfs is null");
        }

        sfs.Connect(cfg);
    }

    /// <summary>
    /// Handles the SmartFox login event; the reply's data object carries the user as JSON under j.
    /// If no user comes back, FAILED is raised with an empty string and the client stays logged
    /// out. nc defaults to 1 when absent. On success, _PostLogin starts the lag monitor, and
    /// SUCCESS is raised before isLoggedIn becomes true, so a subscriber that reads isLoggedIn
    /// inside the callback still sees false.
    /// </summary>
    private void OnLogin(BaseEvent evt)
    {
        // After Connect packetSeq is -1; decrementing gives -2, and the floor brings it back to 0.
        packetSeq--;
        if (packetSeq < 0) packetSeq = 0;

        string target = evt.Target.ToString();
        string type = evt.Type.ToString();

        Util.PrintParams(evt.Params);

        ISFSObject data = (ISFSObject)evt.Params["data"];

        P_User user = JsonUtility.FromJson<P_User>(data.GetUtfString("j"));
        if (user == null)
        {
            if (onLoginCompleted != null)
            {
                onLoginCompleted(NetworkEnum.LOGIN_RESULT.FAILED, string.Empty);
            }
            this.isLoggedIn = false;
            return;
        }

        if (data.ContainsKey("nc"))
            user.NC = data.GetInt("nc");
        else
            user.NC = 1;

        user.print();

        StartCoroutine(_PostLogin());
        if (onLoginCompleted != null)
        {
            onLoginCompleted(NetworkEnum.LOGIN_RESULT.SUCCESS, user);
        }
        this.isLoggedIn = true;
    }

    /// <summary>
    /// Asks the command manager to send the post-login request. Its reply is decoded in the
    /// POST_LOGIN branch of OnExtensionResponse.
    /// </summary>
    public void PostLogin()
    {
        CommandManager.PostLogin();
    }

    /// <summary>
    /// Turns on SmartFox's lag monitor, whose measurements arrive in OnPingPong, then waits two
    /// fixed-update steps and ends.
    /// </summary>
    IEnumerator _PostLogin()
    {
        sfs.EnableLagMonitor(true);
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Zeroes packetSeq and turns off the response timeout, then raises FAILED with the server's
    /// errorMessage text as the object.
    /// </summary>
    private void OnLoginError(BaseEvent evt)
    {
        packetSeq = 0;
        remainingTime = -1;
        string target = evt.Target.ToString();
        string type = evt.Type.ToString();

        Util.PrintParams(evt.Params);
        SLogger.E("OnLoginError " + (string)evt.Params["errorMessage"]);

        if (onLoginCompleted != null)
        {
            onLoginCompleted(NetworkEnum.LOGIN_RESULT.FAILED, (string)evt.Params["errorMessage"]);
        }
    }

    /// <summary>
    /// Room join success and failure are only logged; no event is raised for either.
    /// </summary>
    private void OnRoomJoined(BaseEvent evt)
    {
        string target = evt.Target.ToString();
        string type = evt.Type.ToString();

        Util.PrintParams(evt.Params);
    }

    private void OnRoomJoinedError(BaseEvent evt)
    {
        string target = evt.Target.ToString();
        string type = evt.Type.ToString();

        Util.PrintParams(evt.Params);
    }

    /// <summary>
    /// Reports SUCCESS through onConnectionCompleted when UDP initialisation succeeds. A failed UDP
    /// init is logged, and nothing is raised.
    /// </summary>
    private void OnConnectionUDP(BaseEvent evt)
    {
        Util.PrintParams(evt.Params);

        // Check if the connection was established or not
        if ((bool)evt.Params["success"])
        {
            trace("Connection UDP established successfully");
            if (onConnectionCompleted != null)
                onConnectionCompleted(NetworkEnum.CONNECTION_RESULT.SUCCESS);
        }
    }

    /// <summary>
    /// Clears the command manager's queue whether the connection succeeded or not, then raises the
    /// matching result. connectingTime is reset so the next attempt gets the full timeout in
    /// Update.
    /// </summary>
    private void OnConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
        {
            trace("Connection established successfully");
            CommandManager.commandQueue.Clear();

            if (onConnectionCompleted != null)
                onConnectionCompleted(NetworkEnum.CONNECTION_RESULT.SUCCESS);
        }
        else
        {
            trace("Connection failed");
            CommandManager.commandQueue.Clear();

            if (onConnectionCompleted != null)
                onConnectionCompleted(NetworkEnum.CONNECTION_RESULT.FAILED);
        }
        connectingTime = 0;
    }

    /// <summary>
    /// Requests a time sync every 20 seconds while connected, and stops at the first check that
    /// finds the connection gone.
    /// </summary>
    IEnumerator doSyncTime()
    {
        while (true)
        {
            if (!isConnected()) break;

            CommandManager.SyncTime();
            yield return new WaitForSeconds(20);
        }
    }

    public bool isConnected()
    {
        if (sfs == null) return false;
        if (!sfs.IsConnected) return false;

        return true;
    }

    /// <summary>
    /// Drops the connection through SmartFox only when it is currently connected; the loss is then
    /// reported through SmartFox's events.
    /// </summary>
    public void KillConnection()
    {
        if (sfs != null && sfs.IsConnected)
        {
            sfs.KillConnection();
        }
    }

    /// <summary>
    /// Packs the stored token, unique id, device fields and VERSION into a login request for the
    /// command manager. It reads the static commandManager field rather than the CommandManager
    /// property, so the manager must already exist. Init must also have run for the device fields
    /// to be filled. The reply lands in OnLogin or OnLoginError.
    /// </summary>
    public void DoLogin()
    {
        N_Login n_login = new N_Login();
        n_login.token = token;
        n_login.uniqueId = uniqueId;
        n_login.deviceId = DEVICE_ID;
        n_login.deviceName = DEVICE_NAME;
        n_login.deviceOS = DEVICE_OS;
        n_login.VERSION = VERSION;
        commandManager.Login(n_login);
    }

    /// <summary>
    /// Sends a fixed public chat message through the command manager; it has the same static-field
    /// requirement as DoLogin.
    /// </summary>
    public void SendChat()
    {
        N_Chat nc_ = new N_Chat();
        nc_.Message = "gaspoljaya";
        commandManager.Chat(nc_, Enums.CHAT_COMMAND.PUBLIC);
    }

    /// <summary>
    /// When the application regains focus while connected, a time sync is requested at once instead
    /// of waiting for the 20-second timer in Update.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus && sfs != null && isConnected())
        {
            CommandManager.SyncTime();
        }
    }

    /// <summary>
    /// Keeps the client across scene loads even when it was placed in a scene rather than created
    /// by Instance.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    private void OnResume()
    {
    }

    /// <summary>
    /// Sends a createRoom command as an extension request named request, without the connection and
    /// login checks in Send, so sfs must exist.
    /// </summary>
    public void CreateRoom()
    {
        SFSObject sfso = new SFSObject();
        sfso.Put("command", new SFSDataWrapper(SFSDataType.UTF_STRING, "createRoom"));
        sfs.Send(new ExtensionRequest("request", sfso));
    }

    /// <summary>
    /// Turns a moderator message into a chat packet. Every backslash is removed from the data
    /// object's j string before it is parsed as N_Chat, and c goes into _msg.
    /// </summary>
    private void OnModeratorMessage(BaseEvent evt)
    {
        ISFSObject data = (ISFSObject)evt.Params["data"];
        string message = (string)evt.Params["message"];

        Util.PrintParams(evt.Params);

        N_Packet packet = new N_Packet();
        packet.code = N_Constants.REQUEST.CODE.CHAT;
        packet.obj = JsonUtility.FromJson<N_Chat>(data.GetUtfString("j").Replace(@"\", string.Empty));
        packet._msg = data.GetInt("c");

        _onPacketReceived(packet);
    }

    /// <summary>
    /// Last step for every packet: the raw j, j1, j2, j3 and sfsObj fields are nulled before
    /// subscribers run, so handlers see only obj, code, status, msg and _msg. The same packet is
    /// often dispatched several times, so any raw field still needed must be read before the first
    /// dispatch.
    /// </summary>
    void _onPacketReceived(N_Packet packet)
    {
        packet.j = null;
        packet.sfsObj = null;
        packet.j2 = null;
        packet.j3 = null;
        packet.j1 = null;
        if (onPacketReceived != null) onPacketReceived(packet);
    }

    /// <summary>
    /// Builds the common part of an extension reply: cmd is mapped to a request code through
    /// N_Constants.REQUEST.SEDOC, and params becomes sfsObj. A SYNC_TIME reply gets status 1 and
    /// the long t as obj. Any other reply takes status from s (default 1), msg from msg or m, _msg
    /// from _m, and the raw JSON strings j to j3.
    /// </summary>
    private N_Packet buildResponse(BaseEvent evt)
    {
        N_Packet packet = new N_Packet();
        string cmd_ = (string)evt.Params["cmd"];

        Util.PrintParams(evt.Params);
        packet.code = N_Constants.REQUEST.SEDOC[cmd_];
        packet.sfsObj = (ISFSObject)evt.Params["params"];

        if (packet.code == N_Constants.REQUEST.CODE.SYNC_TIME)
        {
            packet.status = 1;
            packet.obj = packet.sfsObj.GetLong("t");
        }
        else
        {
            if (packet.sfsObj.ContainsKey("s"))
                packet.status = packet.sfsObj.GetInt("s");
            else
                packet.status = 1;

            // When both msg and m are present, m wins because it is read second.
            if (packet.sfsObj.ContainsKey("msg"))
                packet.msg = packet.sfsObj.GetUtfString("msg");

            if (packet.sfsObj.ContainsKey("m"))
                packet.msg = packet.sfsObj.GetUtfString("m");

            if (packet.sfsObj.ContainsKey("_m"))
                packet._msg = packet.sfsObj.GetInt("_m");

            if (packet.sfsObj.ContainsKey("j"))
                packet.j = packet.sfsObj.GetUtfString("j");

            if (packet.sfsObj.ContainsKey("j1"))
                packet.j1 = packet.sfsObj.GetUtfString("j1");

            if (packet.sfsObj.ContainsKey("j2"))
                packet.j2 = packet.sfsObj.GetUtfString("j2");

            if (packet.sfsObj.ContainsKey("j3"))
                packet.j3 = packet.sfsObj.GetUtfString("j3");
        }
        // _msg always ends as the integer under c, replacing any _m value read above. The later
        // branches that set _msg to the sub-command store the same c value again.
        packet._msg = packet.sfsObj.GetInt("c");
        return packet;
    }

    public void TestCmd()
    {
        CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.ENTER_BATTLE, "SE001", 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
    }

    public void TestSocial()
    {
        CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_REWARDS, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
        CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_INFO_PLAYER, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
        CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_TOP_10, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
        CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.GET_ENEMY, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
        CommandManager.DoShadowBattle(Enums.SHADOW_BATTLE_COMMAND.REFRESH_ENEMY, 0, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.NONE, string.Empty);
    }

    /// <summary>
    /// Wraps the lag monitor's lagValue in an N_PingPong and dispatches it with status 1; the
    /// packet code stays as the new N_Packet has it.
    /// </summary>
    private void OnPingPong(BaseEvent evt)
    {
        N_PingPong pingPong = new N_PingPong();
        pingPong.latency = (int)evt.Params["lagValue"];
        pingPong.print();

        N_Packet packet = new N_Packet();
        packet.status = 1;
        packet.obj = pingPong;
        _onPacketReceived(packet);
    }

    /// <summary>
    /// Central decoder for extension replies. After buildResponse, packetSeq drops by one with a
    /// floor of 0. A reply with status 0 is dispatched raw, and no per-code decoding runs.
    /// Otherwise the branch for the request code decodes sfsObj or the JSON fields into typed
    /// objects, usually switching on the sub-command under c. Codes with no branch here are not
    /// dispatched, and KICK raises onDisconnected instead of dispatching.
    /// </summary>
    private void OnExtensionResponse(BaseEvent evt)
    {
        N_Packet packet = buildResponse(evt);
        this.packetSeq--;
        if (this.packetSeq < 0) this.packetSeq = 0;
        if (packet.status == 0)
        {
            _onPacketReceived(packet);
            return;
        }
        if (packet.code == N_Constants.REQUEST.CODE.POST_LOGIN)//just for success post login
        {
            // A post-login reply with nrc equal to 1 restarts the whole connection through Retry
            // and dispatches nothing.
            if(packet.sfsObj.ContainsKey("nrc"))
            {
                if (packet.sfsObj.GetInt("nrc") == 1)
                {
                    Retry();
                    return;
                }
            }

            //RECEIVE ITEM
            N_PostLogin o = JsonUtility.FromJson<N_PostLogin>(packet.j);
            // j1 must be parsed here, before the first _onPacketReceived call nulls it.
            N_DailyLoginPostLogin dailyLogin = JsonUtility.FromJson<N_DailyLoginPostLogin>(packet.j1);
            if (o != null)
            {
                string Items = o.Items;
                string ItemsE = o.ItemsE;
                string Gyros = o.Gyros;
                string GyrosE = o.GyrosE;
                string AugChipsE = o.AugChipsE;
                // Each X_Tractor call turns one encoded string from the post-login object into an
                // array.
                P_Item[] itemList = X_Tractor.Items(Items);
                P_Gyro[] gyroList = X_Tractor.Gyros(Gyros);
                P_AugChipEquipped[] augChipsEquipped = X_Tractor.AugChipsEquipped(AugChipsE);

                P_ItemEquipped[] itemsEquipped = X_Tractor.ItemsEquipped(ItemsE);
                P_GyroEquipped[] gyrosEquipped = X_Tractor.GyrosEquipped(GyrosE);
                // The same packet goes out five times in a fixed order: gyros, items, equipped
                // items, equipped gyros, equipped aug chips. Only obj changes, so subscribers tell
                // these apart by the type of obj.
                packet.obj = gyroList;
                _onPacketReceived(packet);
                packet.obj = itemList;
                _onPacketReceived(packet);
                packet.obj = itemsEquipped;
                _onPacketReceived(packet);
                packet.obj = gyrosEquipped;
                _onPacketReceived(packet);
                packet.obj = augChipsEquipped;
                _onPacketReceived(packet);
            }

            // The daily login part is processed and dispatched only when it parsed and carries
            // items.
            if (dailyLogin != null)
            {
                dailyLogin.process();
                dailyLogin.print();
                if (dailyLogin.items != null)
                {
                    packet.obj = dailyLogin;
                    _onPacketReceived(packet);
                }
            }
        }
        else if (packet.code == N_Constants.REQUEST.CODE.CHAT)
        {
            // Chat replies always get status 1 here and the chat object from j, and c is read into
            // _msg again.
            packet.code = N_Constants.REQUEST.CODE.CHAT;
            packet.status = 1;
            packet.obj = JsonUtility.FromJson<N_Chat>(packet.j);
            packet._msg = packet.sfsObj.GetInt("c");
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.SYNC_WORKSHOP)
        {
            // Workshop sync carries its item list as an encoded string in j.
            P_Item[] o = X_Tractor.Items(packet.j);
            packet.obj = o;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.EQUIPPED)
        {
            // The c value selects the equip sub-command and is also what subscribers get in _msg,
            // except for OPEN_SLOT below.
            Enums.EQUIPPED_COMMAND c_ = (Enums.EQUIPPED_COMMAND)packet.sfsObj.GetInt("c");
            packet._msg = (int)c_;

            switch (c_)
            {
                case Enums.EQUIPPED_COMMAND.SYNC:
                    {
                        // SYNC dispatches four times: equipped items, equipped gyros, equipped aug
                        // chips and finally the NSP entry.
                        N_EquippedSync sync_ = JsonUtility.FromJson<N_EquippedSync>(packet.j);
                        string ie_ = sync_.IE;
                        string ge_ = sync_.GE;
                        string ace_ = sync_.ACE;
                        string nsp_ = sync_.NSP;
                        P_ItemEquipped[] itemsEquipped = X_Tractor.ItemsEquipped(ie_);
                        P_GyroEquipped[] gyrosEquipped = X_Tractor.GyrosEquipped(ge_);
                        P_AugChipEquipped[] augChipsEquipped = X_Tractor.AugChipsEquipped(ace_);

                        packet.obj = itemsEquipped;
                        _onPacketReceived(packet);
                        packet.obj = gyrosEquipped;
                        _onPacketReceived(packet);
                        packet.obj = augChipsEquipped;
                        _onPacketReceived(packet);

                        N_Item nsp = new N_Item();
                        // NSP is an item id and a quantity separated by a comma; abc,3 gives item
                        // id abc and quantity 3. A value without a comma makes the index 1 access
                        // throw.
                        string[] nspParts = nsp_.Split(',');
                        nsp.ItemID = nspParts[0];
                        nsp.Quantity = int.Parse(nspParts[1]);

                        packet.obj = nsp;
                        _onPacketReceived(packet);
                    }
                    break;

                case Enums.EQUIPPED_COMMAND.CHANGE_GYRO:
                    {
                        P_ChangeGyroEquipped item_ = new P_ChangeGyroEquipped();
                        item_.oldGyro = packet.sfsObj.GetUtfString("o");
                        item_.newGyro = packet.sfsObj.GetUtfString("n");
                        packet.obj = item_;
                        _onPacketReceived(packet);
                    }
                    break;

                case Enums.EQUIPPED_COMMAND.CHANGE_ITEMS:
                    {
                        // Old and new equipped items are semicolon lists paired by position. With
                        // two ids in o and three in n, the first two entries get an old and a new
                        // id and the third gets only a new one. An empty o still splits into one
                        // empty string, so the first entry's oldItem is empty rather than unset.
                        string[] oldItems = packet.sfsObj.GetUtfString("o").Split(';');
                        string newItems = packet.sfsObj.GetUtfString("n");

                        P_ChangeItemEquipped[] item_ = null;

                        // An empty n list is dispatched with a null obj, and the method returns at
                        // once.
                        if (newItems == string.Empty)
                        {
                            packet.obj = item_;
                            _onPacketReceived(packet);
                            return;
                        }

                        string[] newItems_ = newItems.Split(';');
                        int lenNewItems = newItems_.Length;
                        item_ = new P_ChangeItemEquipped[lenNewItems];

                        int lenOldItems = 0;
                        if (oldItems != null)
                        {
                            lenOldItems = oldItems.Length;
                        }
                        for (int i = 0; i < lenNewItems; i++)
                        {
                            item_[i] = new P_ChangeItemEquipped();
                            if (i < lenOldItems)
                            {
                                item_[i].oldItem = oldItems[i];
                            }
                            item_[i].newItem = newItems_[i];
                        }

                        packet.obj = item_;
                        _onPacketReceived(packet);
                    }
                    break;

                case Enums.EQUIPPED_COMMAND.CHANGE_AUG_CHIPS:
                    {
                        string newItems = packet.sfsObj.GetUtfString("n");
                        P_AugChipEquipped[] augChipsEquipped = X_Tractor.AugChipsEquipped(newItems);

                        packet.obj = augChipsEquipped;
                        _onPacketReceived(packet);
                    }
                    break;

                case Enums.EQUIPPED_COMMAND.OPEN_SLOT:
                    {
                        // OPEN_SLOT replaces the sub-command in _msg with the integer under ns,
                        // and obj is not set.
                        packet._msg = packet.sfsObj.GetInt("ns");
                        _onPacketReceived(packet);
                    }
                    break;
            }
        }
        else if (packet.code == N_Constants.REQUEST.CODE.USER_ACTIVITY)
        {
            // Each user activity sub-command decodes j into its own type. Any other sub-command is
            // dispatched with obj left as buildResponse built it, and _msg carries the
            // sub-command.
            Enums.USER_ACTIVITY_COMMAND c_ = (Enums.USER_ACTIVITY_COMMAND)packet.sfsObj.GetInt("c");
            switch (c_)
            {
                case Enums.USER_ACTIVITY_COMMAND.SYNC:
                    {
                        P_User user_ = JsonUtility.FromJson<P_User>(packet.j);
                        packet.obj = user_;
                    }
                    break;

                case Enums.USER_ACTIVITY_COMMAND.USE_ITEM:
                    {
                        N_Items nItems = JsonUtility.FromJson<N_Items>(packet.j);
                        packet.obj = nItems;
                    }
                    break;

                case Enums.USER_ACTIVITY_COMMAND.SELL_ITEM:
                    {
                        N_Items nItems = JsonUtility.FromJson<N_Items>(packet.j);

                        packet.obj = nItems;
                    }
                    break;

                case Enums.USER_ACTIVITY_COMMAND.SYNC_DAILY_REWARDS:
                    {
                        P_Item[] items = X_Tractor.Items(packet.j);
                        packet.obj = items;
                    }
                    break;
            }
            packet._msg = (int)c_;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.SYNC_TIME)
        {
            // buildResponse already put t into obj. Here t also becomes currentTime, which Update
            // then advances locally, and its text goes into msg.
            currentTime = packet.sfsObj.GetLong("t");
            packet.msg = currentTime.ToString();
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.REFRESH_SHOP)
        {
            // Shop, news and movement replies each parse j straight into one type.
            SLogger.W("packet.j : " + packet.j);
            P_Shops shop_ = JsonUtility.FromJson<P_Shops>(packet.j);
            packet.obj = shop_;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.REFRESH_NEWS)
        {
            P_Newss news = JsonUtility.FromJson<P_Newss>(packet.j);
            packet.obj = news;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.TEST_MOVEMENT)
        {
            N_Movement nm = JsonUtility.FromJson<N_Movement>(packet.j);
            packet.obj = nm;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.DO_EXCHANGE)
        {
            // An exchange reply carries the transaction id under tx and the quantity under q as
            // separate fields, not as JSON.
            P_TxShop item_ = new P_TxShop();
            item_.txId = packet.sfsObj.GetUtfString("tx");
            item_.quantity = packet.sfsObj.GetInt("q");
            packet.obj = item_;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.BATTLE_STAGE)
        {
            // A P_Battle built from the whole SFS object is the default obj. Sub-commands below
            // may replace it, and ATTACKING, ATTACKED and LOG keep it.
            P_Battle pb = new P_Battle(packet.sfsObj);
            packet.obj = pb;
            Enums.BATTLE_COMMAND bc_ = (Enums.BATTLE_COMMAND)packet.sfsObj.GetInt("c");
            packet._msg = (int)bc_;
            switch (bc_)
            {
                case Enums.BATTLE_COMMAND.BEGIN:
                    {
                        // j is parsed before the empty check, and obj is replaced by the enemy
                        // only when j is not empty.
                        N_Enemy nn = JsonUtility.FromJson<N_Enemy>(packet.j);

                        if (packet.j != string.Empty)
                        {
                            nn.print();
                            packet.obj = nn;
                        }
                    }
                    break;

                case Enums.BATTLE_COMMAND.END:
                    {
                        N_BattleResult n_ = new N_BattleResult();
                        n_ = JsonUtility.FromJson<N_BattleResult>(packet.j);

                        if (n_ != null)
                        {
                            // The result's Information comes from the separate j1 string and is
                            // filled only when j parsed.
                            n_.Information = JsonUtility.FromJson<N_BattleInformation>(packet.j1);
                        }

                        packet.obj = n_;
                    }
                    break;

                case Enums.BATTLE_COMMAND.ATTACKING:
                    {

                    }
                    break;

                case Enums.BATTLE_COMMAND.ATTACKED:
                    {

                    }
                    break;

                case Enums.BATTLE_COMMAND.CASTING_SKILL:
                    {
                        N_SkillResult nsr = new N_SkillResult();
                        nsr = JsonUtility.FromJson<N_SkillResult>(packet.j);
                        packet.obj = nsr;
                    }
                    break;

                case Enums.BATTLE_COMMAND.CANCEL_SKILL:
                    {
                        N_SkillCancellation nsr = new N_SkillCancellation();
                        // Each cancellation field is copied only when its key exists, so missing
                        // fields keep their defaults.
                        if (packet.sfsObj.ContainsKey("skid"))
                        {
                            nsr.skillId = packet.sfsObj.GetUtfString("skid");
                        }
                        if (packet.sfsObj.ContainsKey("st"))
                        {
                            nsr.status = packet.sfsObj.GetInt("st");
                        }
                        if (packet.sfsObj.ContainsKey("i"))
                        {
                            nsr.index = packet.sfsObj.GetInt("i");
                        }
                        packet.obj = nsr;
                    }
                    break;

                case Enums.BATTLE_COMMAND.SKILL_COOLDOWN:
                    {
                        N_SkillCooldown nsr = new N_SkillCooldown();
                        // A cooldown object is always marked with status 1; only the skill id
                        // comes from the reply.
                        nsr.status = 1;
                        if (packet.sfsObj.ContainsKey("skid"))
                        {
                            nsr.skillId = packet.sfsObj.GetUtfString("skid");
                        }
                        packet.obj = nsr;
                    }
                    break;

                case Enums.BATTLE_COMMAND.ENTER_BATTLE:
                    {
                        N_EnterStage nes = new N_EnterStage();

                        // Reads d, sid, re, en and psm without checking that they exist. Rewards
                        // come as id,quantity pairs separated by semicolons, with empty entries
                        // dropped, so A,2;B,5; yields two rewards: A with 2 and B with 5. Enemy
                        // ids keep empty entries, so an empty en gives one empty id. When re has
                        // no entries, rewards is not assigned.
                        nes.duration = packet.sfsObj.GetInt("d");
                        nes.stageId = packet.sfsObj.GetUtfString("sid");
                        string rewards_ = packet.sfsObj.GetUtfString("re");
                        string enemies_ = packet.sfsObj.GetUtfString("en");
                        P_StageMultipliers psm_ = JsonUtility.FromJson<P_StageMultipliers>(packet.sfsObj.GetUtfString("psm"));
                        nes.stageMultipliers = psm_;
                        string[] rewardItems_ = rewards_.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                        nes.enemyIds = enemies_.Split(';');

                        if (rewardItems_.Length > 0)
                        {
                            nes.rewards = new N_Item[rewardItems_.Length];
                            int i = 0;
                            foreach (string i_ in rewardItems_)
                            {
                                string[] rewardParts = i_.Split(',');
                                N_Item n = new N_Item();
                                n.ItemID = rewardParts[0];
                                n.Quantity = int.Parse(rewardParts[1]);

                                nes.rewards[i] = n;
                                i++;
                            }
                        }

                        packet.obj = nes;

                        nes.print();
                    }
                    break;

                case Enums.BATTLE_COMMAND.COLLIDING_OBSTACLE:
                    {
                        N_BattleStage n_ = new N_BattleStage();
                        if (packet.sfsObj.ContainsKey("cp"))
                        {
                            n_.ChargePower = packet.sfsObj.GetInt("cp");
                        }
                        if (packet.sfsObj.ContainsKey("i"))
                        {
                            n_.IndexActor = packet.sfsObj.GetInt("i");
                        }
                        packet.obj = n_;
                    }
                    break;

                case Enums.BATTLE_COMMAND.COLLIDING_GYRO:
                    {
                        N_BattleStages n_ = new N_BattleStages();
                        n_ = JsonUtility.FromJson<N_BattleStages>(packet.j);

                        packet.obj = n_;
                    }
                    break;

                case Enums.BATTLE_COMMAND.GET_ENEMY:
                    {
                        // GET_ENEMY carries either an index under i, dispatched as an int obj, or
                        // a full enemy as JSON in j.
                        if (packet.sfsObj.ContainsKey("i"))
                        {
                            packet.obj = packet.sfsObj.GetInt("i");
                        }
                        else
                        {
                            N_Enemy n_ = JsonUtility.FromJson<N_Enemy>(packet.j);
                            n_.print();
                            packet.obj = n_;
                        }
                    }
                    break;

                case Enums.BATTLE_COMMAND.GET_STAT:
                    {
                        N_Stat n_ = new N_Stat();
                        n_.StatModifier = (Enums.STAT_MODIFIER)packet.sfsObj.GetInt("st");
                        n_.Value = packet.sfsObj.GetInt("v");
                        n_.IndexTarget = packet.sfsObj.GetInt("i");
                        packet.obj = n_;
                    }
                    break;

                case Enums.BATTLE_COMMAND.USE_ITEM:
                    {
                        // USE_ITEM fills the same N_Stat as GET_STAT but without a target index.
                        // The ii value, which ITEM_COOLDOWN reads as an ItemID, goes into msg
                        // instead.
                        N_Stat n_ = new N_Stat();
                        n_.StatModifier = (Enums.STAT_MODIFIER)packet.sfsObj.GetInt("st");
                        n_.Value = packet.sfsObj.GetInt("v");
                        packet.msg = packet.sfsObj.GetUtfString("ii");
                        packet.obj = n_;
                    }
                    break;

                case Enums.BATTLE_COMMAND.ITEM_COOLDOWN:
                    {
                        N_Item n_ = new N_Item();
                        n_.ItemID = packet.sfsObj.GetUtfString("ii");
                        // Quantity is set to -1 rather than read from the reply.
                        n_.Quantity = -1;
                        packet.obj = n_;
                    }
                    break;

                case Enums.BATTLE_COMMAND.LOG:
                    {
                        packet.msg = packet.sfsObj.GetUtfString("m");
                    }
                    break;
            }
            // Every battle stage reply is dispatched once, with _msg holding the battle
            // sub-command.
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.SOCIAL)
        {
            // A P_Social carrying the sub-command is the obj. List replies fill socials from j,
            // ADD, ONLINE and OFFLINE fill a single social from id and nn, and the other commands
            // carry only the sub-command.
            P_Social s = new P_Social();
            s.cmd = (Enums.SOCIAL_COMMAND)packet.sfsObj.GetInt("c");
            packet.obj = s;
            switch (s.cmd)
            {
                case Enums.SOCIAL_COMMAND.SYNC:
                    s.socials = JsonUtility.FromJson<N_Socials>(packet.j);
                    break;
                case Enums.SOCIAL_COMMAND.GET:
                    break;
                case Enums.SOCIAL_COMMAND.ADD:
                    s.social = new N_Social();
                    s.social.UserID = packet.sfsObj.GetInt("id");
                    s.social.Nickname = packet.sfsObj.GetUtfString("nn");
                    break;
                case Enums.SOCIAL_COMMAND.ACCEPT:
                    break;
                case Enums.SOCIAL_COMMAND.REJECT:
                    break;
                case Enums.SOCIAL_COMMAND.REMOVE:
                    break;
                case Enums.SOCIAL_COMMAND.BLACKLIST:
                    s.socials = JsonUtility.FromJson<N_Socials>(packet.j);
                    break;
                case Enums.SOCIAL_COMMAND.APPLICATION_LIST:
                    s.socials = JsonUtility.FromJson<N_Socials>(packet.j);
                    break;
                case Enums.SOCIAL_COMMAND.SEARCH:
                    s.socials = JsonUtility.FromJson<N_Socials>(packet.j);
                    break;
                case Enums.SOCIAL_COMMAND.ONLINE:
                    s.social = new N_Social();
					// IO is 1 for ONLINE and 0 for OFFLINE; otherwise these cases match ADD.
					s.social.IO = 1;
					s.social.UserID = packet.sfsObj.GetInt("id");
					s.social.Nickname = packet.sfsObj.GetUtfString("nn");
					break;
				case Enums.SOCIAL_COMMAND.OFFLINE:
                    s.social = new N_Social();
					s.social.IO = 0;
					s.social.UserID = packet.sfsObj.GetInt("id");
					s.social.Nickname = packet.sfsObj.GetUtfString("nn");
					break;
                case Enums.SOCIAL_COMMAND.INSPECT:
                    // INSPECT is the one social reply whose obj is not the P_Social: it becomes
                    // the inspected user, with aug chips decoded when StrAugChips is not empty.
                    N_UserInspect ui = JsonUtility.FromJson<N_UserInspect>(packet.j);
                    if (ui.StrAugChips != string.Empty)
                    {
                        ui.AugChipEquipped = X_Tractor.AugChipsEquipped(ui.StrAugChips);
                    }
                    packet.obj = ui;
                    ui.print();
                    break;
            }
            s.print();
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.DAILY)
        {
            // Each daily login list entry gets process() before dispatch, and the obj is the
            // P_DailyLogin wrapper.
            P_DailyLogin p = new P_DailyLogin();
            p.cmd = (Enums.DAILY_COMMAND)packet.sfsObj.GetInt("c");
            packet.obj = p;
            switch (p.cmd)
            {
                case Enums.DAILY_COMMAND.GET_DAILY_LOGIN_LIST:
                    p.dailyLogins = JsonUtility.FromJson<N_DailyLogins>(packet.j);
                    if (p != null && p.dailyLogins != null)
                    {
                        foreach (N_DailyLogin x in p.dailyLogins.Collections)
                        {
                            x.process();
                        }
                    }
                    break;
            }
            p.print();
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.ACTIVITY)
        {
            // Most activity sub-commands parse j into one type and print it before it becomes obj.
            Enums.ACTIVITY_COMMAND c_ = (Enums.ACTIVITY_COMMAND)packet.sfsObj.GetInt("c");

            switch (c_)
            {
                case Enums.ACTIVITY_COMMAND.REWARDED_ADS_GET:
                    {
                        N_RewardedAds o = JsonUtility.FromJson<N_RewardedAds>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.REWARDED_ADS_END:
                    {
                        N_RewardedAds o = JsonUtility.FromJson<N_RewardedAds>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.ACHIEVEMENT_GET:
                    {
                        B_Achievements o = JsonUtility.FromJson<B_Achievements>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.ACHIEVEMENT_CLAIM:
                    {
                        N_Items o = JsonUtility.FromJson<N_Items>(packet.j);
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.COUNTER_UPDATE:
                    {
                        N_Counter o = JsonUtility.FromJson<N_Counter>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.COUNTER_COMPLETE:
                    {
                        N_Counter o = JsonUtility.FromJson<N_Counter>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.COUNTER_GET:
                    {
                        N_Counters o = JsonUtility.FromJson<N_Counters>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.COUNTER_CLAIM_GET:
                    {
                        N_CounterClaims o = JsonUtility.FromJson<N_CounterClaims>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.MISSION_GET:
                    {
                        B_Missions o = JsonUtility.FromJson<B_Missions>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.MISSION_CLAIM:
                    {
                        N_Items o = JsonUtility.FromJson<N_Items>(packet.j);
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.STAGE_GET:
                    {
                        N_TrStages o = JsonUtility.FromJson<N_TrStages>(packet.j);
                        o.print();
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.IS_ON_BATTLE:
                    {
                        // In-battle flags keep the N_IsInBattle defaults and are copied only when
                        // bs or bsf exist.
                        N_IsInBattle o = new N_IsInBattle();
                        if (packet.sfsObj.ContainsKey("bs"))
                        {
                            o.inBattleStage = packet.sfsObj.GetBool("bs");
                        }
                        if (packet.sfsObj.ContainsKey("bsf"))
                        {
                            o.inBattleShadowFight = packet.sfsObj.GetBool("bsf");
                        }
                        packet.obj = o;
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.BIND_ACCOUNT:
                    {
                        // BIND_ACCOUNT stores the returned unique id and token on the singleton,
                        // so the next DoLogin sends the new values.
                        N_Login o = JsonUtility.FromJson<N_Login>(packet.j);
                        X_Client.Instance.uniqueId = o.uniqueId;
                        X_Client.Instance.token = o.token;
                        packet.obj = o;
                        o.print();
                    }
                    break;

                case Enums.ACTIVITY_COMMAND.M:
                    {
                        // M defaults to true and takes the boolean under ig when present.
                        packet.obj = true;
                        if(packet.sfsObj.ContainsKey("ig"))
                        {
                            packet.obj = (bool)packet.sfsObj.GetBool("ig");
                        }
                    }
                    break;
            }
            packet._msg = (int)c_;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.MAIL)
        {
            // MAIL SYNC parses the mail list from j, and RECEIVE puts the string under f into msg.
            Enums.MAIL_COMMAND c_ = (Enums.MAIL_COMMAND)packet.sfsObj.GetInt("c");
            switch (c_)
            {
                case Enums.MAIL_COMMAND.SYNC:
                    {
                        N_Mails d = JsonUtility.FromJson<N_Mails>(packet.j);
                        d.print();
                        packet.obj = d;
                    }
                    break;

                case Enums.MAIL_COMMAND.RECEIVE:
                    {
                        packet.msg = packet.sfsObj.GetUtfString("f");
                    }
                    break;
            }
            packet._msg = (int)c_;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.IAP)
        {
            // IAP SYNC parses j into B_IAPs and VERIFY into N_Items. Other IAP sub-commands are
            // dispatched with obj as buildResponse left it.
            Enums.IAP_COMMAND c_ = (Enums.IAP_COMMAND)packet.sfsObj.GetInt("c");
            switch (c_)
            {
                case Enums.IAP_COMMAND.SYNC:
                    {
                        B_IAPs n_ = JsonUtility.FromJson<B_IAPs>(packet.j);

                        packet.obj = n_;
                    }
                    break;

                case Enums.IAP_COMMAND.VERIFY:
                    {
                        N_Items n_ = JsonUtility.FromJson<N_Items>(packet.j);

                        packet.obj = n_;
                    }
                    break;
            }
            packet._msg = (int)c_;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.BATTLE_SHADOW)
        {


            // Shadow battle replies switch on the raw integer value of the sub-command. Several
            // cases decode exactly like the BATTLE_STAGE branches, with the P_Battle from sfsObj
            // as the default obj.
            Enums.SHADOW_BATTLE_COMMAND c_ = (Enums.SHADOW_BATTLE_COMMAND)packet.sfsObj.GetInt("c");
            P_Battle pb = new P_Battle(packet.sfsObj);
            packet.obj = pb;

            switch ((int)c_)
            {
                case 101:
                    {
                        N_ShadowBattleRewards n_ = JsonUtility.FromJson<N_ShadowBattleRewards>(packet.j);
                        n_.ExtractRewards();
                        n_.print();
                        packet.obj = n_;
                    }
                    break;

                case 102:
                    {
                        N_ShadowBattleInformation n_ = JsonUtility.FromJson<N_ShadowBattleInformation>(packet.j);
                        n_.print();
                        packet.obj = n_;
                    }
                    break;


                case 103:
                    {
                        N_ShadowBattleInformations n_ = JsonUtility.FromJson<N_ShadowBattleInformations>(packet.j);
                        if(n_!=null)
                        {
                            n_.print();
                        }
                        packet.obj = n_;
                    }
                    break;


                case 104:
                    {
                        N_ShadowBattleUserData n_ = JsonUtility.FromJson<N_ShadowBattleUserData>(packet.j);
                        if(n_ != null)
                        {
                            n_.print();
                        }

                        packet.obj = n_;
                    }
                    break;

                case 105:
                    {
                        N_ShadowBattleUserData n_ = JsonUtility.FromJson<N_ShadowBattleUserData>(packet.j);
                        
                        if(n_ != null)
                        {
                            n_.print();
                        }
                        packet.obj = n_;
                    }
                    break;


                case 1:
                    {
                        N_Enemy n_ = JsonUtility.FromJson<N_Enemy>(packet.j);
                        if (packet.j != string.Empty)
                        {
                            n_.print();
                            packet.obj = n_;
                        }
                    }
                    break;

                case 2:
                    {
                        // j, j1, j2 and j3 are all parsed first because the dispatches below clear
                        // them. This case can emit three packets: the j2 object with _msg 102, the
                        // j3 object with _msg 104 (the values whose own cases decode those same
                        // types), and finally the battle result.
                        N_ShadowBattleInformation nsbi = JsonUtility.FromJson<N_ShadowBattleInformation>(packet.j2);
                        N_ShadowBattleUserData nsbui = JsonUtility.FromJson<N_ShadowBattleUserData>(packet.j3);

                        N_BattleResult n_ = JsonUtility.FromJson<N_BattleResult>(packet.j);


                        if (n_ != null)
                        {
                            n_.Information = JsonUtility.FromJson<N_BattleInformation>(packet.j1);

                            n_.print();
                        }

                        if (nsbi != null)
                        {
                            nsbi.print();
                        }

                        if (nsbui != null)
                        {
                            nsbui.print();
                        }

                        if (nsbi != null)
                        {
                            packet.obj = nsbi;
                            packet._msg = 102;
                            _onPacketReceived(packet);
                        }

                        if (nsbui != null)
                        {
                            packet.obj = nsbui;
                            packet._msg = 104;
                            _onPacketReceived(packet);
                        }


                        packet.obj = n_;
                        packet._msg = 2;
                    }
                    break;

                case 5:
                    {
                        N_SkillResult nsr = new N_SkillResult();
                        nsr = JsonUtility.FromJson<N_SkillResult>(packet.j);
                        packet.obj = nsr;
                    }
                    break;

                case 998:
                    {
                        N_SkillCancellation nsr = new N_SkillCancellation();
                        if (packet.sfsObj.ContainsKey("skid"))
                        {
                            nsr.skillId = packet.sfsObj.GetUtfString("skid");
                        }
                        if (packet.sfsObj.ContainsKey("st"))
                        {
                            nsr.status = packet.sfsObj.GetInt("st");
                        }
                        if (packet.sfsObj.ContainsKey("i"))
                        {
                            nsr.index = packet.sfsObj.GetInt("i");
                        }
                        packet.obj = nsr;
                    }
                    break;

                case 10:
                    {
                        N_SkillCooldown nsr = new N_SkillCooldown();
                        nsr.status = 1;
                        if (packet.sfsObj.ContainsKey("skid"))
                        {
                            nsr.skillId = packet.sfsObj.GetUtfString("skid");
                        }
                        packet.obj = nsr;
                    }
                    break;

                case 6:
                    break;

                case 7:
                    {
                        N_BattleStage n_ = new N_BattleStage();
                        if (packet.sfsObj.ContainsKey("cp"))
                        {
                            n_.ChargePower = packet.sfsObj.GetInt("cp");
                        }
                        if (packet.sfsObj.ContainsKey("i"))
                        {
                            n_.IndexActor = packet.sfsObj.GetInt("i");
                        }
                        packet.obj = n_;
                    }
                    break;

                case 8:
                    {
                        N_BattleStages n_ = new N_BattleStages();
                        n_ = JsonUtility.FromJson<N_BattleStages>(packet.j);
                        packet.obj = n_;
                    }
                    break;

                // Unlike the stage GET_ENEMY branch, this reads i without checking that it exists.
                case 9:
                    {
                        packet.obj = packet.sfsObj.GetInt("i");
                    }
                    break;

                case 13:
                    {
                        N_Stat n_ = new N_Stat();
                        n_.StatModifier = (Enums.STAT_MODIFIER)packet.sfsObj.GetInt("st");
                        n_.Value = packet.sfsObj.GetInt("v");
                        n_.IndexTarget = packet.sfsObj.GetInt("i");
                        packet.obj = n_;
                    }
                    break;

                case 11:
                    {
                        N_Stat n_ = new N_Stat();
                        n_.StatModifier = (Enums.STAT_MODIFIER)packet.sfsObj.GetInt("st");
                        n_.Value = packet.sfsObj.GetInt("v");
                        packet.msg = packet.sfsObj.GetUtfString("ii");
                        packet.obj = n_;
                    }
                    break;

                case 14:
                    {
                        N_Item n_ = new N_Item();
                        n_.ItemID = packet.sfsObj.GetUtfString("ii");
                        n_.Quantity = -1;
                        packet.obj = n_;
                    }
                    break;

                case 999:
                    {
                        packet.msg = packet.sfsObj.GetUtfString("m");
                    }
                    break;
            }
            // _msg is set to the sub-command after the switch, so the last packet of case 2
            // carries 2.
            packet._msg = (int)c_;
            _onPacketReceived(packet);
        }
        else if (packet.code == N_Constants.REQUEST.CODE.PUSH)
        {
            // Only the ITEM push decodes a payload; other push sub-commands are dispatched with
            // obj as buildResponse left it.
            Enums.PUSH_COMMAND c_ = (Enums.PUSH_COMMAND)packet.sfsObj.GetInt("c");
            switch (c_)
            {
                case Enums.PUSH_COMMAND.ITEM:
                    {
                        N_Items o = JsonUtility.FromJson<N_Items>(packet.j);
                        packet.obj = o;
                    }
                    break;
            }
            packet._msg = (int)c_;
            _onPacketReceived(packet);
        }
        else if(packet.code == N_Constants.REQUEST.CODE.KICK)
        {
            // A kick reply raises onDisconnected instead of dispatching a packet and does not
            // reset the connection itself. dual_login maps to DUAL_LOGIN, and any other reason
            // maps to KICKED with the reason text.
            string reason = packet.sfsObj.GetUtfString("reason");
            switch (reason)
            {
                case "dual_login":
                    if (onDisconnected != null)
                        onDisconnected(NetworkEnum.DISCONNECTED_REASON.DUAL_LOGIN, string.Empty);
                    break;
                default:
                    if (onDisconnected != null)
                        onDisconnected(NetworkEnum.DISCONNECTED_REASON.KICKED, reason);
                    break;
            }
        }
    }



    /// <summary>
    /// SmartFox reconnection events map straight onto the RESUME and RETRY results of
    /// onConnectionCompleted.
    /// </summary>
    private void OnConnectionResume(BaseEvent evt)
    {
        Util.PrintParams(evt.Params);
        if (onConnectionCompleted != null)
            onConnectionCompleted(NetworkEnum.CONNECTION_RESULT.RESUME);
    }

    private void OnConnectionRetry(BaseEvent evt)
    {
        Util.PrintParams(evt.Params);
        if (onConnectionCompleted != null)
            onConnectionCompleted(NetworkEnum.CONNECTION_RESULT.RETRY);
    }


    /// <summary>
    /// Called by the response timeout in Update. It rebuilds the client first, then raises UNKNOWN
    /// with a fixed reason string.
    /// </summary>
    void ForceDisconnectByClient()
    {
        resetConnection();
        if (onDisconnected != null)
            onDisconnected(NetworkEnum.DISCONNECTED_REASON.UNKNOWN, "force by client");
    }

    /// <summary>
    /// Rebuilds the client before looking at the reason, then maps idle, manual and any other
    /// reason to onDisconnected. For kick, mustQuit is set and the client is reset a second time.
    /// Init then returns early, sfs stays null and no disconnect event is raised, leaving the
    /// component idle.
    /// </summary>
    private void OnConnectionLost(BaseEvent evt)
    {
        Util.PrintParams(evt.Params);
        connectingTime = 0;
        trace("Connection was lost; reason is: " + (string)evt.Params["reason"]);
        resetConnection();
        if ((string)evt.Params["reason"] == "idle")
        {
            if (onDisconnected != null)
                onDisconnected(NetworkEnum.DISCONNECTED_REASON.IDLE, string.Empty);
        }
        else if ((string)evt.Params["reason"] == "kick")
        {
            mustQuit = true;
            resetConnection();
        }
        else if ((string)evt.Params["reason"] == "manual")
        {
            if (onDisconnected != null)
                onDisconnected(NetworkEnum.DISCONNECTED_REASON.MANUAL, string.Empty);
        }
        else
        {
            if (onDisconnected != null)
                onDisconnected(NetworkEnum.DISCONNECTED_REASON.UNKNOWN, string.Empty);
        }
    }

    /// <summary>
    /// Any socket error is logged and answered with Retry.
    /// </summary>
    void OnSocketError(BaseEvent evt)
    {
        SLogger.E("OnSocket ERROR");
        Util.PrintParams(evt.Params);
        Retry();
    }

    /// <summary>
    /// Runs every frame unless mustQuit is set. Both timeouts are checked before ProcessEvents,
    /// which is where queued SmartFox events reach the listeners. The connect timeout counts
    /// seconds while connecting and calls Retry once they pass LIMIT_CONNECTING_TIME.
    /// </summary>
    void Update()
    {

        if (mustQuit) return;

        if (sfs != null)
        {
            if (sfs.IsConnecting)
            {
                connectingTime += Time.deltaTime;
                if (connectingTime > LIMIT_CONNECTING_TIME)
                {
                    Retry();
                    connectingTime = 0;
                }
            }
            // The response timeout runs only while remainingTime is at least 0 and packetSeq is
            // positive. Frame time is truncated to whole milliseconds: at 60 frames a second,
            // 0.0166 seconds gives 16, so 10000 ms runs out after about 625 frames.
            if (remainingTime > -1 && packetSeq > 0)
            {
                remainingTime -= (long)(Time.deltaTime * 1000);
                if (remainingTime <= 0)
                {
                    ForceDisconnectByClient();
                }
            }
            sfs.ProcessEvents();
        }

        // currentTime advances in milliseconds only once a SYNC_TIME reply has made it positive.
        if(currentTime >0)
        {
            currentTime += Time.deltaTime * 1000;
        }

        // While logged in, syncDelta adds frame seconds, and a time sync is sent as soon as it
        // passes 20. syncDelta then restarts from 0, so any time past 20 is dropped.
        if(isLoggedIn)
        {
            syncDelta += Time.deltaTime;
            if(syncDelta > 20f)
            {
                CommandManager.SyncTime();
                syncDelta = 0f;
            }
        }
    }

    private void trace(string msg)
    {
        SLogger.D(msg);
    }


    /// <summary>
    /// Prefixes the message with its level as [SFS &gt; level] before tracing it.
    /// </summary>
    void ShowLogMessage(string level, string message)
    {
        message = "[SFS > " + level + "] " + message;
        trace(message);
    }

    /// <summary>
    /// Closes the SmartFox connection when the component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        SLogger.D("DESTROY");
        if (sfs != null)
        {
            sfs.Disconnect();
        }
    }
}
