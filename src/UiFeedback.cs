/*
 * Runs a feedback dialog. A trigger button opens an input menu over a shared dimmer with a
 * grow-and-fade-in animation. Submitting sends the typed text through the client command manager
 * and swaps the menu for a confirmation popup. OK or Close shrink both panels and restore the
 * trigger button and speech balloon. Start must run first: it wires the button listeners and moves
 * both panels under the UI manager's canvas. Every open or close also reassigns the device back
 * button handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiFeedback : MonoBehaviour
{

    #region Editor params

    //참조 버튼
    [SerializeField]
    Button btnGyrobo;
    //참조 풍선 팝업
    [SerializeField]
    GameObject balloonFeedback;
    //참조 보내기 버튼
    [SerializeField]
    Button btnSubmit;
    //참조 확인 버튼
    [SerializeField]
    Button btnOK;
    //참조 닫기 버튼
    [SerializeField]
    Button btnClose;
    //참조 내용 입력창
    [SerializeField]
    InputField contentFeedback;
    //참조 팝업
    [SerializeField]
    GameObject menuFeedback;
    //참조 프레임
    [SerializeField]
    RectTransform frameMenuFeedBack;
    //참조 팝업
    [SerializeField]
    GameObject popupFeedback;
    //참조 프레임
    [SerializeField]
    RectTransform framePopUpFeedBack;

    #endregion

    void Start()
    {

        // 버튼 클릭 이벤트 처리
        btnGyrobo.onClick.AddListener(ClickBtnGyrobo);
        btnSubmit.onClick.AddListener(ClickBtnSubmit);
        btnOK.onClick.AddListener(ClickBtnOK);
        btnClose.onClick.AddListener(ClickBtnClose);

        //parent 설정
        menuFeedback.transform.SetParent(UIManager.Instance.canvas.transform);
        // Moving the panel to last sibling draws it above everything else already under the
        // canvas.
        menuFeedback.transform.SetAsLastSibling();
        //값 초기화
        RectTransform rectFrame = menuFeedback.GetComponent<RectTransform>();
        RectTransform rectPopUp = popupFeedback.GetComponent<RectTransform>();

        rectFrame.anchoredPosition = new Vector3(0, 0);
        // With both anchors at the center, sizeDelta is the panel's actual size, here 677 by 476;
        // the Vector3 is implicitly converted to Vector2, dropping z.
        rectFrame.sizeDelta = new Vector3(677, 476);
        rectFrame.anchorMin = new Vector2(0.5f, 0.5f);
        rectFrame.anchorMax = new Vector2(0.5f, 0.5f);
        //parent 설정
        popupFeedback.transform.SetParent(UIManager.Instance.canvas.transform);
        popupFeedback.transform.SetAsLastSibling();
        //값 초기화

        rectPopUp.anchoredPosition = new Vector3(0, 0);
        rectPopUp.sizeDelta = new Vector3(484, 375);
        rectPopUp.anchorMin = new Vector2(0.5f, 0.5f);
        rectPopUp.anchorMax = new Vector2(0.5f, 0.5f);
    }

    public void ClickBtnGyrobo()
    {
        //팝업 활성화
        menuFeedback.SetActive(true);
        // The two scale tweens give an overshoot: 0 to 1.1 over 0.2 s, then 1.1 back to 1 after a
        // 0.2 s delay, so the menu settles at 0.4 s. Because setFrom is used, the shrunken scale
        // left by a previous close is reset.
        LeanTween.scale(frameMenuFeedBack, new Vector3(1.1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
        LeanTween.scale(frameMenuFeedBack, new Vector3(1f, 1, 1), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(frameMenuFeedBack, 1, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));

        //오디오
        AudioManager.Instance.PlaySFX(SFX.button);
        // The dimmer added here is removed again by ClickBtnOK or ClickBtnClose.
        UIManager.Instance.makeDimmerForPopup();
        //버튼 비활성화
        btnGyrobo.gameObject.SetActive(false);
        //말풍선 끄기
        balloonFeedback.SetActive(false);
        //백버튼 설정
        UIManager.Instance.SetBackButtonDevice(ClickBtnClose);
    }

    // feedback 입력창 조건에 따른
    public void SetBtnSubmit()
    {
        // Only a truly empty string disables submit; whitespace-only text still enables it.
        if (contentFeedback.text.Equals(string.Empty))
        {
            btnSubmit.interactable = false;
        }
        else
        {
            btnSubmit.interactable = true;
        }
    }
    public void ClickBtnSubmit()
    {
        AudioManager.Instance.PlaySFX(SFX.button);
        // The click sound plays before this guard, so an empty submit still gives audio feedback
        // but sends nothing.
        if (contentFeedback.text.Equals(string.Empty))
        {
            return;
        }
        string sendText = contentFeedback.text;
        X_Client.Instance.CommandManager.SendFeedback(sendText);
        // The input is cleared after sending, but SetBtnSubmit is not called here, so the button's
        // interactable state is left as it was.
        contentFeedback.text = string.Empty;
        //팝업 변경
        menuFeedback.SetActive(false);
        // The menu is hidden at once with no closing animation, and the confirmation popup
        // replaces it.
        popupFeedback.SetActive(true);
        //팝업 활성화

        LeanTween.scale(popupFeedback, new Vector3(1.1f, 1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
        LeanTween.scale(popupFeedback, new Vector3(1f, 1, 1), 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(popupFeedback, 1, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
        //백버튼 설정
        UIManager.Instance.SetBackButtonDevice(UIManager.Instance.GetHeaderUI().OnBtnBackClicked);

    }
    //팝업 닫기
    public void ClickBtnOK()
    {
        //팝업 끄기
        AudioManager.Instance.PlaySFX(SFX.button);

        // Closing animation: the scale goes from 1 to 1.1 over 0.1 s, then from 1.1 to 0.3 over
        // 0.2 s, and alpha fades to 0 over 0.3 s, so everything ends at 0.3 s. Both panels are
        // animated because either one may be the visible one.
        LeanTween.scale(frameMenuFeedBack, new Vector3(1.1f, 1.1f, 1f), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));
        LeanTween.scale(frameMenuFeedBack, new Vector3(0.3f, 0.3f, 0.3f), 0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(frameMenuFeedBack, 0, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));

        LeanTween.scale(popupFeedback, new Vector3(1.1f, 1.1f, 1f), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));
        LeanTween.scale(popupFeedback, new Vector3(0.3f, 0.3f, 0.3f), 0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(popupFeedback, 0, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));

        UIManager.Instance.RemoveDimmerForPopup();
        //버튼 활성화
        btnGyrobo.gameObject.SetActive(true);
        //말풍선 온
        balloonFeedback.gameObject.SetActive(true);
        // A coroutine cannot start on an inactive object, so this guard is needed; if the object
        // is inactive, the panels are left active.
        if (this.gameObject.activeInHierarchy == true)
        {
            StartCoroutine(StartHide());
        }
        //백버튼 설정
        UIManager.Instance.SetBackButtonDevice(UIManager.Instance.GetHeaderUI().OnBtnBackClicked);
    }
    //팝업 닫기
    public void ClickBtnClose()
    {
        LeanTween.scale(frameMenuFeedBack, new Vector3(1.1f, 1.1f, 1f), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));
        LeanTween.scale(frameMenuFeedBack, new Vector3(0.3f, 0.3f, 0.3f), 0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(frameMenuFeedBack, 0, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));

        LeanTween.scale(popupFeedback, new Vector3(1.1f, 1.1f, 1f), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));
        LeanTween.scale(popupFeedback, new Vector3(0.3f, 0.3f, 0.3f), 0.2f).setDelay(0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1.1f, 1.1f, 1.1f));
        LeanTween.alpha(popupFeedback, 0, 0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(1, 1, 1));

        // Close uses the back-button sound, unlike OK. It is also the handler ClickBtnGyrobo
        // registers for the device back button.
        AudioManager.Instance.PlaySFX(SFX.back_button);

        if (this.gameObject.activeInHierarchy == true)
        {
            StartCoroutine(StartHide());
        }
        UIManager.Instance.RemoveDimmerForPopup();
        //버튼 활성화
        btnGyrobo.gameObject.SetActive(true);
        //말풍선 온
        balloonFeedback.gameObject.SetActive(true);
        UIManager.Instance.SetBackButtonDevice(UIManager.Instance.GetHeaderUI().OnBtnBackClicked);
    }
    /// <summary>
    /// The 0.3 s wait matches the length of the closing tweens, so the panels are deactivated only
    /// after they have shrunk and faded out.
    /// </summary>
    IEnumerator StartHide()
    {
        //팝업 끄기
        yield return new WaitForSeconds(0.3f);
        menuFeedback.SetActive(false);
        popupFeedback.SetActive(false);

    }

}
