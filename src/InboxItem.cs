/*
 * Holds one mail entry in the inbox list. SetData stores the sender, subject, timestamp, body,
 * mail ID, attachments and read flag, then fills the visible labels. The getters hand these values
 * back to whatever shows the selected mail. Claimed drops the attachment array, so later reads
 * return null.
 */
using UnityEngine;
using TMPro;
using X_Framework;

public class InboxItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI senderText;
    [SerializeField] private TextMeshProUGUI subjectText;
    [SerializeField] private GameObject iconNew;
    [SerializeField] private GameObject bgActive;
    [SerializeField] private GameObject bgInactive;
    private int mailID;
    private string senderName;
    private string subject;
    private string timestamp;
    private string content;
    private int readStatus;
    N_Item[] nis;

    public void SetData(string _senderName, string _subject, string _timestamp, string _content, int _mailID, N_Item[] _nis, int _isRead)
    {
        senderName = _senderName;
        mailID = _mailID;
        // An empty subject is stored and shown as "No Subject"; a null subject throws on this
        // Equals call instead of reaching the check.
        if (_subject.Equals(string.Empty))
        {
            subject = "No Subject";
        }
        else
        {
            subject = _subject;
        }
        timestamp = _timestamp;
        content = _content;
        nis = _nis;

        senderText.text = _senderName;
        subjectText.text = subject;
        readStatus = _isRead;

        SetIconNew(_isRead);
    }

  

    public void Claimed()
    {
        nis = null;
    }

    public int GetReadStatus()
    {
        return readStatus;
    }
    /// <summary>
    /// Any read value of 1 or more hides the new badge, while 0 or a negative value shows it.
    /// </summary>
    public void SetIconNew(int isRead)
    {
        if (isRead >=1)
        {
            iconNew.SetActive(false);
        }
        else
        {
            iconNew.SetActive(true);
        }
    }

    public N_Item[] GetAttachments()
    {
        return nis;
    }
    /// <summary>
    /// Exactly one of the two backgrounds is shown at a time.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        bgActive.SetActive(isSelected);
        bgInactive.SetActive(!isSelected);
    }

    public string GetSenderName()
    {
        return senderName;
    }

    public int GetMailID()
    {
        return mailID;
    }

    public string GetSubject()
    {
        return subject;
    }

    public string GetContent()
    {
        return content;
    }

    public string GetTimestamp()
    {
        return timestamp;
    }
        
    /// <summary>
    /// Unlike the int overload, the flag here is the badge state itself: true shows the badge.
    /// </summary>
    public void SetIconNew(bool activeSelf)
    {
        iconNew.SetActive(activeSelf);
    }

}
