/*
 * The broadcast banner on the home screen: shows the sender and text of a broadcast chat message
 * for a few seconds, then hides itself. A new broadcast replaces the one shown and restarts the
 * time.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class UiBroadcast : MonoBehaviour
{
    private const float SHOW_TIME = 5.0f;

    [SerializeField] TextMeshProUGUI lblSender;
    [SerializeField] TextMeshProUGUI lblMessage;

    private Coroutine hiding;

    public void DisplayMessage(N_Chat nChat)
    {
        lblSender.text = nChat.Sender;
        lblMessage.text = nChat.Message;

        if (hiding != null)
        {
            StopCoroutine(hiding);
        }
        hiding = StartCoroutine(HideLater());
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(SHOW_TIME);
        hiding = null;
        gameObject.SetActive(false);
    }
}
