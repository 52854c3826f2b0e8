/*
 * Sets one server button's name, status colour and interactability, and wires its click to
 * ServerSelect.ConnectX with that name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class ServerSelectBtn : MonoBehaviour
{
    [SerializeField] public Button buttonConn;
    [SerializeField] Image status;
    [SerializeField] TextMeshProUGUI nameServer;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetButton(string nameSrv, Color color, bool isInteract)
    {
        // Listeners accumulate, so a second SetButton call would make one click call ConnectX
        // twice.
        buttonConn.onClick.AddListener(delegate { ServerSelect.instance.ConnectX(nameSrv); });
        status.color = color;
        nameServer.text = nameSrv;
        buttonConn.interactable = isInteract;
    }
}
