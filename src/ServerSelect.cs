/*
 * Builds a server picker from the client's server list: each server gets an instantiated button
 * whose status dot colour and clickability come from that server's status. A button click ends in
 * ConnectX, which selects the server by name, hides this menu, stores the choice and then
 * connects. At startup, when GetInitReg returns 1, ConnectX runs at once with GetDefReg's value
 * and the menu is skipped. The static instance is how spawned buttons reach ConnectX.
 */
using UnityEngine;

public class ServerSelect : MonoBehaviour
{
    [SerializeField] B_Server[] serverList;

    [SerializeField] GameObject[] buttons;
    [SerializeField] ServerSelectBtn[] btnScript;
    [SerializeField] GameObject prefabBtn;
    [SerializeField] GameObject parentBtn;
    /// <summary>
    /// Assigned first in Start, before any button's listener is added, so every click finds it set.
    /// </summary>
    public static ServerSelect instance;

    private void Start()
    {
        instance = this;
        // Takes a snapshot of the client's list at Start; servers added to it later get no button.
        serverList = new B_Server[X_Client.Instance.servers.Count];
        for (int i = 0; i < serverList.Length; i++)
        {
            serverList[i] = X_Client.Instance.servers[i];
        }

        int array = serverList.Length;
        if(serverList.Length > 0) // if length is zero , it wont create
        {
            // Resize also works when buttons is null, and the loop below overwrites every slot
            // with a new instance, so entries assigned in the Inspector are replaced.
            System.Array.Resize(ref buttons, array);
            btnScript = new ServerSelectBtn[array];
            for (int i = 0; i < array; i++)
            {
                buttons[i] = Instantiate(prefabBtn, parentBtn.transform);
                btnScript[i] = buttons[i].GetComponent<ServerSelectBtn>();
                buttons[i].SetActive(true);
                // Status drives both colour and clickability; for example MAINTENANCE gives a
                // yellow, non-clickable button.
                btnScript[i].SetButton(serverList[i].Name, SetStatusServ(serverList[i].status), SetInteractServ(serverList[i].status));
            }
        }

        // Runs after the buttons are built, so the list exists even when the stored choice
        // connects straight away.
        if (UserDataManager.Instance.GetInitReg() == 1)
        {
            ConnectX(UserDataManager.Instance.GetDefReg());
        }
    }

    /// <summary>
    /// Maps each status to its indicator colour; a value not listed in the switch stays white.
    /// </summary>
    public Color SetStatusServ(B_Server.SERVER_STATUS serv)
    {
        Color color_srv = Color.white;
        switch (serv)
        {
            case B_Server.SERVER_STATUS.DOWN:
                color_srv = Color.red;
                break;
            case B_Server.SERVER_STATUS.MAINTENANCE:
                color_srv = Color.yellow;
                break;
            case B_Server.SERVER_STATUS.NONE:
                color_srv = Color.black;
                break;
            case B_Server.SERVER_STATUS.UP:
                color_srv = Color.green;
                break;
        }
        return color_srv;
    }
    /// <summary>
    /// Only UP leaves the button clickable; a value not listed in the switch falls back to true.
    /// </summary>
    public bool SetInteractServ(B_Server.SERVER_STATUS serv)
    {
        bool isInteract = true;
        switch (serv)
        {
            case B_Server.SERVER_STATUS.DOWN:
                isInteract = false;
                break;
            case B_Server.SERVER_STATUS.MAINTENANCE:
                isInteract = false;
                break;
            case B_Server.SERVER_STATUS.NONE:
                isInteract = false;
                break;
            case B_Server.SERVER_STATUS.UP:
                isInteract = true;
                break;
        }
        return isInteract;
    }

    public void ConnectX(string choose)
    {
        X_Client.Instance.SetIPByName(choose);
        // The picker is hidden before the choice is stored and before Connect is called.
        this.gameObject.SetActive(false);

        //seting in Data file
        UserDataManager.Instance.SetInitReg(choose);

        // Called last so the client already holds the server chosen by SetIPByName when it
        // connects.
        X_Client.Instance.Connect();
    }
}
