/*
 * Runs a mailbox popup with an inbox tab and a compose tab. Choosing the inbox tab sends a sync
 * command. The reply arrives through RefreshInbox, which refills the shared inboxMails list over
 * several physics steps and then calls ShowPage to draw four rows per page, newest first. Opening
 * a row marks it read and lists its attachments. Claim and delete only send commands; their
 * replies come back through ShowClaimedPopup and DeleteFromInbox, which update the list and the
 * view. The compose tab collects a recipient from a social sync reply and up to two inventory
 * attachments, each set through a quantity popup, and SendMail issues the send command. Each popup
 * reassigns the device back-button handler as it opens and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiMailbox : MonoBehaviour {
    /// <summary>
    /// Tracks the active tab so that clicking the tab already shown does nothing. Show resets it to
    /// None so the inbox tab's sync always runs on opening.
    /// </summary>
    private enum StateMail { None, Mail, Compose }

    [SerializeField] private RectTransform frame;
    [SerializeField] private Button tabInbox, tabCompose, btnClose,
        btnClaim, btnDelete, btnClaimAll, btnDeleteAll, btnNextPage, btnPrevPage;
    [SerializeField] private GameObject checkmarkInbox, checkmarkCompose, menuInbox,
        menuCompose, dimmer, popUpDeleteMail, lineTop;
    [SerializeField] private InboxItem inboxItemPrefab;
    [SerializeField] private InboxAttachment inboxAttachmentPrefab;
    [SerializeField] private MailClaimedPopup claimedPopupPrefab;
    [SerializeField] private RectTransform inboxParent, itemsParent;
    [SerializeField] private TextMeshProUGUI senderText, subjectText, timestampText,
        contentText, totalMailText, totalPageText;

    /// <summary>
    /// Mails in the order received. ShowPage indexes from the end, so the last mail received
    /// appears first on page 1.
    /// </summary>
    private List<N_Mail> inboxMails;
    private N_Mail[] shownMails;
    private InboxItem lastSelected, currentSelected;
    /// <summary>
    /// Unix epoch in UTC. GetDateTime treats CreatedAt as milliseconds after it.
    /// </summary>
    private readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private const int mailPerPage = 4;
    /// <summary>
    /// Appears only in the total-mail label text.
    /// </summary>
    private const int inboxLimit = 60;
    /// <summary>
    /// Both are recomputed by ShowPage. SetButtonAll reads totalMail as it was left by the last
    /// ShowPage call.
    /// </summary>
    private int totalMail, totalPage;

    /// <summary>
    /// The row whose details are displayed. Claim and delete act on its mail ID.
    /// </summary>
    private InboxItem currentOpened;
    /// <summary>
    /// Attachment views of the opened mail. DeleteMail refuses to delete while this list is
    /// non-empty.
    /// </summary>
    private List<GameObject> currentAttachments = new List<GameObject>();

    //Send Mail
    [SerializeField] private TMP_InputField ifSubject, ifContent;
    [SerializeField] private Button btnCloseAttach, btnCloseRecipient, btnRecipient, btnAttach1,
        btnAttach2, btnSend;
    [SerializeField] private GameObject popupAttach;
    [SerializeField] private RectTransform attachParent;
    [SerializeField] private ItemSelectedAttachment isaPrefab;
    [SerializeField] private GameObject popupRecipient, popupSendConfirm;
    [SerializeField] private Button btnSendConfirm;
    [SerializeField] private RectTransform recipientParent;
    [SerializeField] private ItemSelectRecipient isrPrefab;
    [SerializeField] private GameObject popupQuantity;
    [SerializeField] private TextMeshProUGUI toNickname, crystalCost;
    [SerializeField] private Image imgAttach1, imgAttach2, imgToUser;
    [SerializeField] private Button btnMin, btnMax, btnAttachQ, btnCloseQ, btnRemove;
    [SerializeField] private Image imgItemQ;
    [SerializeField] private TextMeshProUGUI txtItemNameQ, txtItemDescQ, txtValueOwnedQ, txtValueAttachQ, txtSendNoAttach, txtSendWithAttach, labelHaveNoMail;

    private Sprite plusIcon;

    /// <summary>
    /// sendToNickname stays empty until a recipient is picked, and SendMail refuses to send while
    /// it is empty.
    /// </summary>
    private string defaultPlaceholder, defaultRecipientText, sendToNickname = string.Empty,
        sendSubject, sendContent;
    /// <summary>
    /// Two attachment slots, indexed 0 and 1; a null entry means the slot is unused.
    /// </summary>
    private N_Item[] itemsToSend = new N_Item[2];
    /// <summary>
    /// Item IDs held in each slot. ShowAttachments uses them to hide items that are already
    /// attached.
    /// </summary>
    private string[] idTemp = new string[2] { string.Empty, string.Empty };
    /// <summary>
    /// quantitySell is the count shown in the quantity popup, kept between 1 and the owned amount.
    /// sendCost is either 0 or 150.
    /// </summary>
    private int currentPage, quantitySell, sendCost;
    private N_Items cItemsToSend;
    /// <summary>
    /// Blocks ClickClose until StartCanClick sets it, which keeps the opening animation from being
    /// cut short.
    /// </summary>
    private bool canClick = false;
    private StateMail stateMail = StateMail.None;

    void Start() {

        // Max char input
        ifSubject.characterLimit = 30;

        // Max char input content
        ifContent.characterLimit = 500;

        // The recipient image's starting sprite becomes the empty-slot marker for all three
        // images. RemoveAttachment compares against it to detect empty slots.
        plusIcon = imgToUser.sprite;
        defaultRecipientText = toNickname.text;
        sendCost = 0;

        totalMailText.text = "Total Mail(s): " + 0.ToString() + "/" + inboxLimit.ToString();
        totalPageText.text = "1 of 1";

        btnNextPage.gameObject.SetActive(false);
        btnPrevPage.gameObject.SetActive(false);

        // Tab listeners pass true for the inbox tab and false for the compose tab.
        tabInbox.onClick.AddListener(() => ClickTab(true));
        tabCompose.onClick.AddListener(() => ClickTab(false));
        btnRecipient.onClick.AddListener(OpenPopupRecipient);
        btnSend.onClick.AddListener(OpenPopupSendConfirm);
        btnCloseRecipient.onClick.AddListener(ClosePopupRecipient);
        btnCloseAttach.onClick.AddListener(ClosePopupAttach);
        btnNextPage.onClick.AddListener(ClickNextPage);
        btnPrevPage.onClick.AddListener(ClickPrevPage);
        btnClaim.onClick.AddListener(ClaimAttachment);
        btnClose.onClick.AddListener(ClickClose);
        btnSendConfirm.onClick.AddListener(SendMail);

        // Start from the first page; ShowPage clamps the value if fewer pages exist.
        currentPage = 1;

        btnAttach1.onClick.AddListener(OpenPopupAttachWithFirstIndex);
        btnAttach2.onClick.AddListener(OpenPopupAttachWithSecondIndex);
    }

    /// <summary>
    /// Asks for the following page; ShowPage clamps it to the last page.
    /// </summary>
    public void ClickNextPage() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ShowPage(currentPage + 1);
    }

    public void ClickPrevPage() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        ShowPage(currentPage - 1);
    }

    /// <summary>
    /// Rebuilds the visible rows for one page. For example, with 10 mails there are 3 pages. Page 1
    /// shows list indices 9, 8, 7 and 6, and page 3 shows 10 % 4 = 2 rows, at indices 1 and 0.
    /// </summary>
    public void ShowPage(int pageNumber) {
        totalMail = inboxMails.Count;
        totalMailText.text = "Total Mail(s): " + totalMail.ToString() + "/" + inboxLimit.ToString();

        // With no mail the list area is hidden and the empty label is shown in its place.
        if (totalMail <= 0) {
            menuInbox.SetActive(false);
            labelHaveNoMail.gameObject.SetActive(true);
        } else {
            menuInbox.SetActive(true);
            labelHaveNoMail.gameObject.SetActive(false);
        }

        // Ceiling division: 9 mails give 3 pages, and 8 give 2.
        if(totalMail % mailPerPage != 0){
            totalPage = (totalMail/mailPerPage) + 1;    
        }else{
            totalPage = (totalMail/mailPerPage);
        }

        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs.
        for (int i = 0; i < inboxParent.childCount; i++) {
            Destroy(inboxParent.GetChild(i).gameObject);
        }

        // An empty inbox gives totalPage 0, so pageNumber becomes 0 and the method returns. The
        // old rows are cleared, but currentPage and the navigation buttons are left as they were.
        if (pageNumber > totalPage)
            pageNumber = totalPage;
        if (pageNumber < 1)
            return;

        // Every page holds mailPerPage rows except the last, which holds the remainder, or a full
        // page when the remainder is 0.
        int howManyShow = mailPerPage;
        if (pageNumber == totalPage) {
            howManyShow = totalMail % mailPerPage;
            if (howManyShow == 0)
                howManyShow = mailPerPage;
        }

        shownMails = new N_Mail[howManyShow];
        for (int i = 0; i < shownMails.Length; i++) {
            // Counts back from the end of the list, skipping the rows of earlier pages.
            int selectedIndex = inboxMails.Count - 1 - (mailPerPage * (pageNumber - 1) + i);
            shownMails[i] = inboxMails[selectedIndex];
        }

        for (int i = 0; i < shownMails.Length; i++) {
            N_Mail nm = shownMails[i];
            N_Item[] atch = null;

            // Attachments are parsed only when the field is present, is not the literal text
            // "null", and Read is not 2. Read is set to 2 after a claim, so claimed mails show no
            // attachments and no Claim button.
            if (nm.Attachment != null && !nm.Attachment.Equals("null") && nm.Read != 2) {
                N_Items n_atch = JsonUtility.FromJson<N_Items>(nm.Attachment);
                atch = n_atch.Collections;
            }

            string dateTime = GetDateTime(nm.CreatedAt);

            InboxItem mail = Instantiate(inboxItemPrefab, inboxParent);
            mail.SetData(nm.From, nm.Subject, dateTime, nm.Body, nm.ID, atch, nm.Read);
            mail.GetComponent<Button>().onClick.RemoveAllListeners();
            // mail is declared inside the loop body, so each listener opens its own row.
            mail.GetComponent<Button>().onClick.AddListener(() => OpenMail(mail));
        }

        currentPage = pageNumber;

        // Navigation buttons are hidden at the ends of the range.
        if (currentPage >= totalPage) {
            btnNextPage.gameObject.SetActive(false);
        } else {
            btnNextPage.gameObject.SetActive(true);
        }

        if (currentPage <= 1) {
            btnPrevPage.gameObject.SetActive(false);
        } else {
            btnPrevPage.gameObject.SetActive(true);
        }

        totalPageText.text = currentPage.ToString() + " of " + totalPage.ToString();

    }

   /// <summary>
   /// Opens the popup: clears the home inbox badge, plays the scale and fade tween, and switches to
   /// the inbox tab, which requests a sync.
   /// </summary>
   public void Show() {
        SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationInbox.SetActive(false);   
        stateMail = StateMail.None;
        // Closing stays blocked for 0.5 s, just past the 0.4 s of the opening tweens.
        canClick = false;
        gameObject.SetActive(true);
        dimmer.SetActive(true);

        // Scales up from 0 to 1.1 over 0.2 s, then settles from 1.1 to 1 during the next 0.2 s.
        LeanTween.scale(frame, new Vector3(1.1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeOutBack).setFrom(new Vector3(0f, 0f, 0f));
        LeanTween.scale(frame, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeOutBack).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(frame, 1f, 0.4f).setEase(LeanTweenType.easeOutBack).setFrom(new Vector3(0f, 0f, 0f));

        ClickTab(true);

        StartCoroutine(StartCanClick(0.5f, true));
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClickClose);
    }

    /// <summary>
    /// Converts milliseconds since the Unix epoch into local time formatted as "HH:mm, dd MMMM
    /// yyyy". For example, 0 gives "00:00, 01 January 1970" at a zero local offset. The month name
    /// follows the current culture.
    /// </summary>
    public string GetDateTime(long _epoch) {
        string result = string.Empty;

        DateTime dateTime = epoch.AddMilliseconds(Convert.ToDouble(_epoch)).ToLocalTime();
        string lblTime = dateTime.ToString("HH:mm");
        string lblTanggal = dateTime.ToString("dd MMMM yyyy");
        result = lblTime + ", " + lblTanggal;

        return result;
    }

    /// <summary>
    /// Handles a mail sync reply. It starts a fresh empty list and lights the home badge only when
    /// some mail has Read 0 and the mailbox is not on screen.
    /// </summary>
    public void RefreshInbox(N_Mails mails) {
        menuInbox.SetActive(false);
        labelHaveNoMail.gameObject.SetActive(false);
       inboxMails = new List<N_Mail>();

       SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationInbox.SetActive(false);
        for (int i = 0; i < mails.Collections.Length; i++) {
            if (mails.Collections[i].Read == 0) {
                if (!gameObject.activeInHierarchy) {
                    SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationInbox.SetActive(true);
                }
                break;
            }
        }

        // Unity cannot start a coroutine on an inactive object. While hidden, inboxMails stays
        // empty until the next sync received while open.
        if (gameObject.activeInHierarchy) {
            StartCoroutine(_RefreshInbox(mails.Collections));
        }
    }
    /// <summary>
    /// Appends one mail per fixed-update step, so N mails take N physics steps to load. It then
    /// redraws the remembered page, which ShowPage clamps to the new page count.
    /// </summary>
    private System.Collections.IEnumerator _RefreshInbox(N_Mail[] _mails){
        if(inboxMails != null){
            for(int j = 0; j < inboxMails.Count; j++){
                inboxMails.Remove(inboxMails[j]);
            }
        }

        for(int i = 0; i < _mails.Length; i++){
            N_Mail nm = _mails[i];
            inboxMails.Add(nm);

            yield return new WaitForFixedUpdate();
        }

        ShowPage(currentPage);
    }
    /// <summary>
    /// Removes the attachment views of the previously opened mail.
    /// </summary>
    private void CleanItemsParent() {
        if (itemsParent.childCount != 0) {
            for (int i = 0; i < itemsParent.childCount; i++) {
                Destroy(itemsParent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Shows one mail's details, moves the selection highlight and rebuilds its attachment list.
    /// </summary>
    private void OpenMail(InboxItem _ii) {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        CleanItemsParent();
        btnDelete.gameObject.SetActive(false);
        btnClaim.gameObject.SetActive(false);

        lineTop.SetActive(true);

        senderText.text = _ii.GetSenderName();
        subjectText.text = _ii.GetSubject();
        timestampText.text = _ii.GetTimestamp();
        contentText.text = _ii.GetContent();

        // A status below 1 means unread. The READ command is sent, and the row icon is updated
        // locally without waiting for a reply.
        if (_ii.GetReadStatus() < 1) {
            X_Client.Instance.CommandManager.DoMail(Enums.MAIL_COMMAND.READ, _ii.GetMailID().ToString(), string.Empty, string.Empty, string.Empty, null);
            _ii.SetIconNew(1);
        }

        // Only the previous and the new row have their highlight changed.
        lastSelected = currentSelected;
        currentSelected = _ii;

        if (lastSelected != null) {
            lastSelected.SetSelected(false);
        }

        if (currentSelected != null) {
            currentSelected.SetSelected(true);
        }

        btnDelete.gameObject.SetActive(true);

        currentOpened = _ii;

        // The views themselves were destroyed by CleanItemsParent above; this only forgets the
        // references.
        currentAttachments.RemoveRange(0, currentAttachments.Count);

        // The Claim button appears only when the first attachment entry is non-null. A mail
        // without attachments returns here with only Delete visible.
        if (_ii.GetAttachments() == null) {
            btnClaim.gameObject.SetActive(false);
            return;
        } else if (_ii.GetAttachments() != null) {
            N_Item[] atc = _ii.GetAttachments();
            if (atc.Length > 0) {
                if (atc[0] != null) {
                    btnClaim.gameObject.SetActive(true);
                }else {
                btnClaim.gameObject.SetActive(false);
            }
            }else {
                btnClaim.gameObject.SetActive(false);
            }
        }

        // One attachment view per entry, each tracked in currentAttachments so claiming can remove
        // them and so delete can be blocked.
        N_Item[] atc2 = _ii.GetAttachments();
        for (int i = 0; i < atc2.Length; i++) {
            InboxAttachment ia = Instantiate(inboxAttachmentPrefab, itemsParent);
            ia.SetData(atc2[i].ItemID, atc2[i].Quantity);

            currentAttachments.Add(ia.gameObject);
        }

        N_Items atachsSend = new N_Items();
        atachsSend.Collections = _ii.GetAttachments();
    }

    /// <summary>
    /// Ignored until canClick is set. The 0.2 s close tween matches the StartHide delay, so the
    /// object is deactivated only after it has shrunk. Compose fields, selection and attachment IDs
    /// are all reset.
    /// </summary>
    public void ClickClose() {
        if (canClick) {
            dimmer.SetActive(false);
            LeanTween.scale(frame, new Vector3(1.1f, 1.1f, 1.1f), 0.1f).setEase(LeanTweenType.easeOutBack).setFrom(new Vector3(1f, 1f, 1f));
            LeanTween.scale(frame, new Vector3(0.4f, 0.4f, 0.4f), 0.1f).setDelay(0.1f).setEase(LeanTweenType.easeOutBack).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
            LeanTween.alpha(frame, 0f, 0.2f).setEase(LeanTweenType.easeOutBack).setFrom(new Vector3(1f, 1f, 1f));
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
            SetNoneSelected();
            CleanItemsParent();
            ClearSend();
            if (gameObject.activeInHierarchy) {
                StartCoroutine(StartHide());
            }

            idTemp[0] = string.Empty;
            idTemp[1] = string.Empty;

            // Returns the device back button to the home screen's handler.
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        }
    }

    /// <summary>
    /// Sets canClick to the given value after a delay in scaled time.
    /// </summary>
    private IEnumerator StartCanClick(float timer, bool isTrue) {
        yield return new WaitForSeconds(timer);
        canClick = isTrue;
    }

    private IEnumerator StartHide() {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Empties the detail pane and hides its action buttons; the row highlight is not touched.
    /// </summary>
    public void SetNoneSelected() {
        btnClaim.gameObject.SetActive(false);
        btnDelete.gameObject.SetActive(false);

        lineTop.SetActive(false);

        senderText.text = string.Empty;
        subjectText.text = string.Empty;
        timestampText.text = string.Empty;
        contentText.text = string.Empty;
    }

    /// <summary>
    /// Switches tabs. Each branch is guarded by stateMail, so a repeated click on the active tab
    /// sends nothing.
    /// </summary>
    public void ClickTab(bool isInbox) {
        if (!isInbox) {
            if (stateMail != StateMail.Compose) {
                // On the compose tab, the loading indicator is turned on and off within the same
                // call.
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
                menuInbox.SetActive(false);
                labelHaveNoMail.gameObject.SetActive(false);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);

                menuCompose.SetActive(true);
                checkmarkInbox.SetActive(false);
                checkmarkCompose.SetActive(true);

                stateMail = StateMail.Compose;

                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
                SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClickClose);
            }
        } else {
            if (stateMail != StateMail.Mail) {
                menuInbox.SetActive(false);
                labelHaveNoMail.gameObject.SetActive(false);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);

                menuCompose.SetActive(false);
                checkmarkInbox.SetActive(true);
                checkmarkCompose.SetActive(false);
                // Requests the inbox; RefreshInbox handles the reply. This branch turns the
                // loading indicator on, and this method never turns it off.
                X_Client.Instance.CommandManager.DoMail(Enums.MAIL_COMMAND.SYNC, string.Empty, string.Empty, string.Empty, string.Empty, null);
                SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
                stateMail = StateMail.Mail;
                SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClickClose);
            }
        }
    }

    /// <summary>
    /// Resets the recipient, text fields, cost and both attachment slots. The image sprites go back
    /// to the empty marker, which RemoveAttachment relies on.
    /// </summary>
    public void ClearSend() {
        sendToNickname = string.Empty;

        toNickname.text = defaultRecipientText;

        ifContent.text = string.Empty;
        ifSubject.text = string.Empty;

        crystalCost.text = "0";
        sendCost = 0;

        imgToUser.sprite = plusIcon;
        imgAttach1.sprite = plusIcon;
        imgAttach2.sprite = plusIcon;
        itemsToSend = new N_Item[2];
        idTemp = new string[2] { string.Empty, string.Empty };
    }

    public int GetMailCost() {
        return sendCost;
    }

    /// <summary>
    /// Checks the recipient first, then the subject. An empty body is allowed.
    /// </summary>
    public void SendMail() {
        if (sendToNickname.Equals(string.Empty)) {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_no_recipient"), X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_okay"), string.Empty, null, false, true);
        } else if (ifSubject.text.Equals(string.Empty)) {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_no_subject"), X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_okay"), string.Empty, null, false, true);
        } else {
            string subject = ifSubject.text;
            string content = ifContent.text;

            cItemsToSend = new N_Items();

            // Null slots are dropped, so filling only slot 1 still sends a one-element array. With
            // both slots empty, Collections is left unset.
            if (itemsToSend[0] != null || itemsToSend[1] != null) {
                N_Item[] tempItems = itemsToSend.Where(c => c != null).ToArray();
                cItemsToSend.Collections = tempItems;
            }

            if (cItemsToSend != null) {
                X_Client.Instance.CommandManager.DoMail(Enums.MAIL_COMMAND.SEND, string.Empty, sendToNickname, subject, content, cItemsToSend);
            } else {
                X_Client.Instance.CommandManager.DoMail(Enums.MAIL_COMMAND.SEND, string.Empty, sendToNickname, subject, content, null);
            }

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        }
    }

    /// <summary>
    /// Returns the payload built by the last SendMail call; it is null before the first send.
    /// </summary>
    public N_Items GetItemsToSend() {
        return cItemsToSend;
    }

    /// <summary>
    /// Only sends the claim command. Inventory and view updates happen in ShowClaimedPopup when the
    /// reply arrives.
    /// </summary>
    public void ClaimAttachment() {
        if (currentOpened == null)
            return;

        if (currentOpened.GetAttachments() != null) {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            X_Client.Instance.CommandManager.DoMail(Enums.MAIL_COMMAND.GET_ATTACHMENT, currentOpened.GetMailID().ToString(), string.Empty, string.Empty, string.Empty, null);
        }
    }

    /// <summary>
    /// Handles a claim reply. The attachment JSON is found by mail ID, with the last match winning,
    /// and each item is added to the inventory. The mail is then marked as claimed and the
    /// attachment views are removed.
    /// </summary>
    public void ShowClaimedPopup(int mailID) {
        N_Items atc = null;

        foreach (var i in inboxMails) {
            if (i.ID == mailID) {
                atc = JsonUtility.FromJson<N_Items>(i.Attachment);
            }
        }

        if (atc == null)
            return;

        foreach (N_Item item in atc.Collections) {
            SingletonMonoBehaviour<UIManager>.Instance.RefreshInventoryNItem(item, item.Quantity);
        }

        for(int i = 0; i < inboxMails.Count; i++){
            if(inboxMails[i].ID == mailID){
                // Read 2 makes ShowPage skip the attachments and CheckAllMails ignore this mail.
                inboxMails[i].Read = 2;
                break;
            }
        }

        // SetData is called on the referenced popup object itself, with no new instance.
        claimedPopupPrefab.SetData(atc);

        foreach (GameObject obj in currentAttachments) {
            Destroy(obj);
        }

        currentAttachments.RemoveRange(0, currentAttachments.Count);
        btnClaim.gameObject.SetActive(false);
        // After a claim no attachment views remain, so DeleteMail will now accept this mail.
        btnDelete.gameObject.SetActive(true);

        currentOpened.Claimed();
    }

    public void PlaySFXBtnOK() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
    }

    public void PlaySFXBtnNegative() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
    }

    /// <summary>
    /// Mails with unclaimed attachment views cannot be deleted; a message is shown in place of the
    /// command.
    /// </summary>
    public void DeleteMail() {
        if (currentOpened == null)
            return;

        if (currentAttachments.Count == 0) {
            X_Client.Instance.CommandManager.DoMail(Enums.MAIL_COMMAND.DELETE, currentOpened.GetMailID().ToString(), string.Empty, string.Empty, string.Empty, null);
        } else {
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(string.Empty, X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_delete_with_attach"), X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_okay"), string.Empty, null, false, true);
        }
    }

    /// <summary>
    /// Only moves the back-button handler to HideDeleteMail.
    /// </summary>
    public void OpenDeleteMail() {
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(HideDeleteMail);
    }

    public void HideDeleteMail() {
        popUpDeleteMail.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClickClose);
    }

    /// <summary>
    /// Handles a delete reply. The break is required, because continuing a foreach after Remove
    /// would throw. The page is then redrawn and clamped: with 5 mails on page 2, deleting one
    /// leaves 1 page, so page 1 is shown.
    /// </summary>
    public void DeleteFromInbox(int mailID) {
        foreach (var m in inboxMails) {
            if (m.ID == mailID) {
                inboxMails.Remove(m);
                break;
            }
        }

        SetNoneSelected();
        ShowPage(currentPage);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClickClose);
    }

    /// <summary>
    /// Claim All takes priority whenever any mail still has an unclaimed attachment. Delete All is
    /// shown only when none do and totalMail is above 0.
    /// </summary>
    public void SetButtonAll() {
        if (CheckAllMails()) {
            btnClaimAll.gameObject.SetActive(true);
            btnDeleteAll.gameObject.SetActive(false);
        } else if (!CheckAllMails() && totalMail > 0) {
            btnDeleteAll.gameObject.SetActive(true);
            btnClaimAll.gameObject.SetActive(false);
        } else {
            btnDeleteAll.gameObject.SetActive(false);
            btnClaimAll.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true on the first mail that has an attachment field and a Read value below 2.
    /// </summary>
    public bool CheckAllMails() {
        bool isAttachment = false;
        foreach (var m in inboxMails) {
            if (m.Attachment != null && m.Read < 2) {
                isAttachment = true;
                return isAttachment;
            }
        }

        return isAttachment;
    }

    public void SetSendItem(string itemID, int itemQuantity) {
        N_Item nItem = new N_Item();
        nItem.ItemID = itemID;
        nItem.Quantity = itemQuantity;
    }

    /// <summary>
    /// Picks the confirmation text from the cost label: "0" or empty means sending without
    /// attachments.
    /// </summary>
    public void OpenPopupSendConfirm() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        popupSendConfirm.SetActive(true);

        if (crystalCost.text.Equals("0") || crystalCost.text.Equals(string.Empty)) {
            txtSendNoAttach.gameObject.SetActive(true);
            txtSendWithAttach.gameObject.SetActive(false);
        } else {
            txtSendWithAttach.gameObject.SetActive(true);
            txtSendNoAttach.gameObject.SetActive(false);
        }

        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopUpSendConfirm);
    }

    private void ClosePopUpSendConfirm() {
        popupSendConfirm.SetActive(false);
    }

    /// <summary>
    /// Requests the social list; ShowRecipients fills the popup when the reply arrives. The back
    /// button does nothing until ShowRecipients rebinds it.
    /// </summary>
    public void OpenPopupRecipient() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        popupRecipient.SetActive(true);
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.SYNC, -1, -1, string.Empty);

        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
    }

    public void OpenPopupAttachWithFirstIndex() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        OpenPopupAttach(0);
    }

    public void OpenPopupAttachWithSecondIndex() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        OpenPopupAttach(1);
    }

    /// <summary>
    /// The slot index is captured by the Remove listener. Old listeners are cleared first, so
    /// Remove affects only the slot that was opened last.
    /// </summary>
    public void OpenPopupAttach(int index) {
        popupAttach.SetActive(true);
        P_Item[] packItem = UserDataManager.Instance.GetPlayerInventory();
        ShowAttachments(packItem, index);

        btnRemove.onClick.RemoveAllListeners();
        btnRemove.onClick.RemoveAllListeners();
        btnRemove.onClick.AddListener(() => RemoveAttachment(index));

        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopupAttach);
    }

    public void ClosePopupRecipient() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
        popupRecipient.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClickClose);
    }

    public void ClosePopupAttach() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
        popupAttach.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClickClose);
    }

    /// <summary>
    /// Lists only social entries with Status 2. Picking one calls SetRecipient. This method also
    /// turns the loading indicator off and rebinds the back button.
    /// </summary>
    public void ShowRecipients(P_Social psocial) {
        for (int i = 0; i < recipientParent.childCount; i++) {
            Destroy(recipientParent.GetChild(i).gameObject);
        }

        N_Socials socials = psocial.socials;

        foreach (N_Social nSocial in socials.Collections) {
            if (nSocial.Status == 2) { //Followed
                ItemSelectRecipient isr = Instantiate(isrPrefab, recipientParent);
                isr.SetData(nSocial);
                isr.GetButtonObject().onClick.RemoveAllListeners();
                isr.GetButtonObject().onClick.AddListener(() => SetRecipient(isr.GetNickname(), isr.GetAvatarSprite()));
            }
        }

        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopupRecipient);
    }

    /// <summary>
    /// Stores the nickname that SendMail checks and sends, then closes the picker.
    /// </summary>
    public void SetRecipient(string nickname, Sprite avatarIcon) {
        imgToUser.sprite = avatarIcon;
        toNickname.text = nickname;
        sendToNickname = nickname;
        ClosePopupRecipient();
    }

    /// <summary>
    /// Items already placed in either slot are left out. If slot 0 holds item X, opening slot 1
    /// does not offer X, so one item cannot fill both slots.
    /// </summary>
    public void ShowAttachments(P_Item[] items, int index) {
        for (int i = 0; i < attachParent.childCount; i++) {
            Destroy(attachParent.GetChild(i).gameObject);
        }

        foreach (P_Item item in items) {
            if (item.id != idTemp[0] && item.id != idTemp[1]) { //If the item already selected, won't show again
                ItemSelectedAttachment isa = Instantiate(isaPrefab, attachParent);
                isa.SetData(item);
                isa.GetComponent<Button>().onClick.RemoveAllListeners();
                isa.GetComponent<Button>().onClick.AddListener(() => OpenPopupQuantity(item, index));
            }
        }
    }

    /// <summary>
    /// One N_Item, starting at quantity 1, is shared by the plus, minus and attach closures. The
    /// quantity adjusted here is therefore the one SetAttachment stores. Listeners are cleared on
    /// each open so earlier items are not affected.
    /// </summary>
    public void OpenPopupQuantity(P_Item item, int index) {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);

        N_Item nItem = new N_Item();
        nItem.ItemID = item.id;
        nItem.Quantity = 1;

        popupQuantity.SetActive(true);
        quantitySell = 1;
        txtValueAttachQ.text = quantitySell.ToString();
        txtValueOwnedQ.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned") + ": " + item.quantity.ToString();
        txtItemNameQ.text = item.name;
        txtItemDescQ.text = item.description;
        imgItemQ.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.id);

        btnCloseQ.onClick.RemoveAllListeners();
        btnCloseQ.onClick.AddListener(() => ClosePopupQuantity(false));

        btnMax.onClick.RemoveAllListeners();
        btnMax.onClick.AddListener(() => AddSellQuantity(item, nItem));

        btnMin.onClick.RemoveAllListeners();
        btnMin.onClick.AddListener(() => SubstractSellQuantity(item, nItem));

        btnAttachQ.onClick.RemoveAllListeners();
        btnAttachQ.onClick.AddListener(() => SetAttachment(nItem, index));

        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopupQuantityWithoutAttach);
    }

    public void PlaySFXBtnBack() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
    }

    /// <summary>
    /// Closes only the quantity popup; the item list stays open.
    /// </summary>
    public void ClosePopupQuantityWithoutAttach() {
        popupQuantity.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopupAttach);
    }

    /// <summary>
    /// Closes both popups. Back is then bound to ClosePopupAttach, which only hides the already
    /// hidden list and plays a sound.
    /// </summary>
    public void ClosePopupQuantityWithAttach() {
        popupQuantity.SetActive(false);
        popupAttach.SetActive(false);
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopupAttach);
    }

    /// <summary>
    /// Closes the quantity popup and, when asked, the item list too.
    /// </summary>
    public void ClosePopupQuantity(bool withAttachPopup) {
        popupQuantity.SetActive(false);

        if (withAttachPopup) {
            popupAttach.SetActive(false);
        }

        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(ClosePopupAttach);
    }

    /// <summary>
    /// Raises the count up to the owned amount and keeps the label and the shared item in step. For
    /// example, with 3 owned, presses go 1, 2, 3, and later presses are ignored.
    /// </summary>
    public void AddSellQuantity(P_Item itm, N_Item _nItem) {
        if (quantitySell >= itm.quantity) {
            return;
        } else if (quantitySell < itm.quantity) {
            quantitySell++;
            txtValueAttachQ.text = quantitySell.ToString();
            _nItem.Quantity = quantitySell;
        }
    }

    /// <summary>
    /// Lowers the count, never going below 1.
    /// </summary>
    public void SubstractSellQuantity(P_Item itm, N_Item _nItem) {
        if (quantitySell <= 1) {
            return;
        } else if (quantitySell > 1) {
            quantitySell--;
            _nItem.Quantity = quantitySell;
            txtValueAttachQ.text = quantitySell.ToString();
        }
    }

    /// <summary>
    /// Empties one slot. The cost returns to 0 only when both slot images show the empty marker.
    /// </summary>
    public void RemoveAttachment(int index) {
        itemsToSend[index] = null;
        idTemp[index] = string.Empty;

        if (index == 0) {
            imgAttach1.sprite = plusIcon;
        } else if (index == 1) {
            imgAttach2.sprite = plusIcon;
        }

        if (imgAttach1.sprite == plusIcon && imgAttach2.sprite == plusIcon) {
            crystalCost.text = "0";
            sendCost = 0;
        }

        ClosePopupAttach();
    }

    /// <summary>
    /// Fills a slot and shows its sprite. Any attachment sets a flat cost of 150, so two
    /// attachments still cost 150. The quantity popup and item list are then closed.
    /// </summary>
    public void SetAttachment(N_Item item, int index) {
        itemsToSend[index] = item;
        idTemp[index] = item.ItemID;

        if (index == 0) {
            imgAttach1.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.ItemID);
            crystalCost.text = "150";
            sendCost = 150;
        } else if (index == 1) {
            imgAttach2.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.ItemID);
            crystalCost.text = "150";
            sendCost = 150;
        }

        ClosePopupQuantity(true);
    }
}
