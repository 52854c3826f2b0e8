/*
 * Shows one on-screen notification frame for game events, reusing a single icon and either a
 * one-row or a two-row text layout. Achievements, daily missions and friend requests are queued in
 * string arrays and shown one entry at a time. Mail, message and rank-unlock events are held as
 * flags. Sends, deletes, friend replies and item sales are shown at once with no queue. Queued and
 * flagged events are drained by StartNotification, which runs the category coroutines in a fixed
 * order, while notreadyNewNotif stops a second queued coroutine from drawing while one entry is on
 * screen. Each Show coroutine fills the frame, plays Animate, waits timer seconds and hides the
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiNotification : MonoBehaviour
{
  #region Inspector
  [SerializeField] private GameObject frame;
  [SerializeField] private RectTransform frameRectTransform;
  [SerializeField] private Image icon;
  [SerializeField] private GameObject oneRow;
  [SerializeField] private GameObject twoRow;
  [SerializeField] private TextMeshProUGUI titleOnRowOneLine;
  [SerializeField] private TextMeshProUGUI titleOnRowTwoLine;
  [SerializeField] private TextMeshProUGUI titleTwoRow;
  [SerializeField] private TextMeshProUGUI subtitleTwoRow;
  [SerializeField] private TextMeshProUGUI sold;
  /// <summary>
  /// Seconds each notice stays visible before its frame is hidden; ShowItemSold adds a 0.1 second
  /// wait on top of it.
  /// </summary>
  [SerializeField] private float timer = 2.0f;
  #endregion Inspector

  /// <summary>
  /// True while a queued achievement, daily mission or friend request entry is on screen; the
  /// queued Show coroutines skip their work while it is set, and it is cleared after the entry is
  /// removed and in OnDisable.
  /// </summary>
  private bool notreadyNewNotif = false;
  /// <summary>
  /// Kept equal to achievementList.Length so the Show coroutine can test for pending entries; 0
  /// means nothing is queued.
  /// </summary>
  private int isHaveAchievement = 0;
  private string[] achievementList;
  /// <summary>
  /// Set by SetHaveMail and cleared by ShowGotMail after its display; the message and rank-unlock
  /// flags below follow the same pattern.
  /// </summary>
  private bool isHaveMail = false;
  private bool isHaveMessage = false;
  /// <summary>
  /// Kept equal to dailyMissionList.Length.
  /// </summary>
  private int isHaveDailyMission = 0;
  private string[] dailyMissionList;
  private string[] friendRequestList;
  /// <summary>
  /// Kept equal to friendRequestList.Length.
  /// </summary>
  private int isHaveFriendRequest = 0;
  private bool isHaveUnlockMegaRankStage = false;
  private bool isHaveUnlockGigaRankStage = false;

  /// <summary>
  /// Queues an achievement name unless it is null or already queued (Array.IndexOf compares strings
  /// by value), keeps isHaveAchievement equal to the array length, and starts a pass only if the
  /// object is active; when inactive the entry waits for a later ShowNotification. Example: with
  /// ["A"] queued, "B" gives ["A","B"] and a count of 2, while "A" again changes nothing.
  /// </summary>
  public void SetAchievement(string achievementName)
  {
    if(achievementName != null)
    {
      if(achievementList != null)
      {
        if(Array.IndexOf(achievementList, achievementName) < 0)
        {
          List<string> newList = null;
          if(achievementList != null)
            newList = new List<string>(achievementList);
          else
            newList = new List<string>();

          newList.Add(achievementName);
          achievementList = newList.ToArray();

          isHaveAchievement = achievementList.Length;

          // Every accepted entry starts a new pass, even if one is already running;
          // notreadyNewNotif keeps a second pass from showing a queued entry while another is on
          // screen.
          if(this.gameObject.activeInHierarchy)
            StartCoroutine(StartNotification());
        }
      }
      else
      {
        // First entry: the array is still null, so this branch creates it holding just this name.
        List<string> newList = null;
        if(achievementList != null)
          newList = new List<string>(achievementList);
        else
          newList = new List<string>();

        newList.Add(achievementName);
        achievementList = newList.ToArray();

        isHaveAchievement = achievementList.Length;

        if(this.gameObject.activeInHierarchy)
          StartCoroutine(StartNotification());
      }
    }
  }

  /// <summary>
  /// Same queueing rules as SetAchievement, applied to dailyMissionList and isHaveDailyMission.
  /// </summary>
  public void SetDailyMission(string missionName)
  {
    if(missionName != null)
    {
      if(dailyMissionList != null)
      {
        if(Array.IndexOf(dailyMissionList, missionName) < 0)
        {
          List<string> newList = null;
          if(dailyMissionList != null)
            newList = new List<string>(dailyMissionList);
          else
            newList = new List<string>();

          newList.Add(missionName);
          dailyMissionList = newList.ToArray();

          isHaveDailyMission = dailyMissionList.Length;

          if(this.gameObject.activeInHierarchy)
            StartCoroutine(StartNotification());
        }
      }
      else
      {
        List<string> newList = null;
        if(dailyMissionList != null)
          newList = new List<string>(dailyMissionList);
        else
          newList = new List<string>();

        newList.Add(missionName);
        dailyMissionList = newList.ToArray();
        
        isHaveDailyMission = dailyMissionList.Length;

        if(this.gameObject.activeInHierarchy)
          StartCoroutine(StartNotification());
      }
    }
  }

  /// <summary>
  /// Same queueing rules as SetAchievement, applied to friendRequestList and isHaveFriendRequest.
  /// </summary>
  public void SetNewFriendRequest(string nickname)
  {
    if(nickname != null)
    {
      if(friendRequestList != null)
      {
        if(Array.IndexOf(friendRequestList, nickname) < 0)
        {
          List<string> newList = null;
          if(friendRequestList != null)
            newList = new List<string>(friendRequestList);
          else
            newList = new List<string>();

          newList.Add(nickname);
          friendRequestList = newList.ToArray();
          isHaveFriendRequest = friendRequestList.Length;
          
          if(this.gameObject.activeInHierarchy)
            StartCoroutine(StartNotification());
        }
      }
      else
      {
        List<string> newList = null;
        if(friendRequestList != null)
          newList = new List<string>(friendRequestList);
        else
          newList = new List<string>();

        newList.Add(nickname);
        friendRequestList = newList.ToArray();
        
        isHaveFriendRequest = friendRequestList.Length;
        
        if(this.gameObject.activeInHierarchy)
          StartCoroutine(StartNotification());
      }
    }
  }

  /// <summary>
  /// Records pending mail and, when active, starts a pass; ShowGotMail shows it once the
  /// achievement and daily mission steps ahead of it in that pass have returned.
  /// </summary>
  public void SetHaveMail()
  {
    isHaveMail = true;

    if(this.gameObject.activeInHierarchy)
    {
      StopCoroutine("ShowGotMail");
      StartCoroutine(StartNotification());
    }
  }

  /// <summary>
  /// Shown at once rather than queued; stopping by the same name first restarts the display and its
  /// timer if an earlier one is still running.
  /// </summary>
  public void SetMailSent()
  {
    StopCoroutine("ShowMailSent");
    StartCoroutine("ShowMailSent");
  }

  public void SetMailDeleted()
  {
    StopCoroutine("ShowMailDelete");
    StartCoroutine("ShowMailDelete");
  }

  /// <summary>
  /// The nickname reaches the coroutine through the string-based StartCoroutine overload, which
  /// passes one argument.
  /// </summary>
  public void SetFriendRequestSent(string nickname)
  {
    StopCoroutine("ShowFriendRequestSent");
    StartCoroutine("ShowFriendRequestSent", nickname);
  }

  public void SetFriendAccepted(string nickname)
  {
    StopCoroutine("ShowFriendRequestAccepted");
    StartCoroutine("ShowFriendRequestAccepted", nickname);
  }

  public void SetFriendRejected(string nickname)
  {
    StopCoroutine("ShowFriendRequestRejected");
    StartCoroutine("ShowFriendRequestRejected", nickname);
  }

  public void SetFriendRemoved(string name)
  {
    StopCoroutine("ShowRemovedFriend");
    StartCoroutine("ShowRemovedFriend", name);
  }

  /// <summary>
  /// bit is the sale amount as text; ShowItemSold appends it to the sold label followed by " Bit".
  /// </summary>
  public void SetItemSold(string bit)
  {
    StopCoroutine("ShowItemSold");
    StartCoroutine("ShowItemSold", bit);
  }

  /// <summary>
  /// Flag counterpart of SetHaveMail for messages, shown by ShowGotMessage.
  /// </summary>
  public void SetHaveMessage()
  {
    isHaveMessage = true;

    if(this.gameObject.activeInHierarchy)
    {
      StopCoroutine("ShowGotMessage");
      StartCoroutine(StartNotification());
    }
  }

  /// <summary>
  /// Flag counterpart of SetHaveMail for the Mega rank unlock; SetUnlockGigaRank below does the
  /// same for Giga.
  /// </summary>
  public void SetUnlockMegaRank()
  {
    isHaveUnlockMegaRankStage = true;
    
    if(this.gameObject.activeInHierarchy)
    {
      StopCoroutine("ShowUnlockMegaStage");
      StartCoroutine(StartNotification());
    }
  }

  public void SetUnlockGigaRank()
  {
    isHaveUnlockGigaRankStage = true;
    
    if(this.gameObject.activeInHierarchy)
    {
      StopCoroutine("ShowUnlockGigaStage");
      StartCoroutine(StartNotification());
    }
  }

  /// <summary>
  /// Shows the head of achievementList in the two-row layout, then removes it after timer seconds.
  /// While entries remain, it starts another ShowAchievement without waiting for it. The
  /// WaitForFixedUpdate at the top makes that new instance test notreadyNewNotif only after this
  /// one has cleared it below, so the queue drains one entry per timer period. When the queue
  /// empties, it hides the frame and starts a new pass so the other categories get their turn.
  /// </summary>
  IEnumerator ShowAchievement()
  {
    yield return new WaitForFixedUpdate();
    // If nothing is queued or another queued entry is already on screen, this instance ends
    // without showing anything.
    if(isHaveAchievement > 0 && notreadyNewNotif == false)
    {
      notreadyNewNotif = true;
      frame.SetActive(true);
      Animate();
      icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_achievement");
      icon.rectTransform.sizeDelta = new Vector2(40, 40);

      oneRow.SetActive(false);
      twoRow.SetActive(true);
      titleTwoRow.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_achievement_unlocked");
      subtitleTwoRow.text = achievementList[0];

      yield return new WaitForSeconds(timer);
      List<string> newList = null;
      if(achievementList != null)
      {
        newList = new List<string>(achievementList);
        if(achievementList[0] != null)
        {
          // List.Remove drops the first element equal to the head; SetAchievement keeps names
          // unique, so that element is the head itself.
          newList.Remove(achievementList[0]);
          achievementList = newList.ToArray();
          isHaveAchievement = achievementList.Length;
        }
      }
      
      if(isHaveAchievement > 0)
      {
        StartCoroutine(ShowAchievement());
      }
      else if(isHaveAchievement <= 0)
      {
        frame.SetActive(false);
        StartCoroutine(StartNotification());
      }

      // Cleared after the follow-up coroutine has started; that coroutine is still parked at its
      // WaitForFixedUpdate, so it sees the cleared flag when it resumes.
      notreadyNewNotif = false;
    }
  }

  /// <summary>
  /// Same queue-draining flow as ShowAchievement, for daily missions, with a 30 by 30 icon and the
  /// mission label.
  /// </summary>
  IEnumerator ShowDailyMission()
  {
    yield return new WaitForFixedUpdate();
    if(isHaveDailyMission > 0 && notreadyNewNotif == false)
    {
      notreadyNewNotif = true;
      frame.SetActive(true);
      Animate();
      icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_daily");
      icon.rectTransform.sizeDelta = new Vector2(30, 30);

      oneRow.SetActive(false);
      twoRow.SetActive(true);
      titleTwoRow.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_mission_unlocked");
      subtitleTwoRow.text = dailyMissionList[0];

      yield return new WaitForSeconds(timer);
      List<string> newList = null;
      if(dailyMissionList != null)
      {
        newList = new List<string>(dailyMissionList);
        if(dailyMissionList[0] != null)
        {
          newList.Remove(dailyMissionList[0]);
          dailyMissionList = newList.ToArray();
          isHaveDailyMission = dailyMissionList.Length;
        }
      }
      
      if(isHaveDailyMission > 0)
      {
        StartCoroutine(ShowDailyMission());
      }
      else if(isHaveDailyMission <= 0)
      {
        frame.SetActive(false);
        StartCoroutine(StartNotification());
      }

      notreadyNewNotif = false;
    }
  }

  /// <summary>
  /// Has no initial wait and does not check notreadyNewNotif; when isHaveMail is false it returns
  /// at once and StartNotification moves to the next step.
  /// </summary>
  IEnumerator ShowGotMail()
  {
    if(isHaveMail)
    {
      frame.SetActive(true);
      Animate();
      icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_mail");
      icon.rectTransform.sizeDelta = new Vector2(30, 30);
      
      oneRow.SetActive(true);
      twoRow.SetActive(false);
      titleOnRowOneLine.gameObject.SetActive(true);
      titleOnRowTwoLine.gameObject.SetActive(false);
      titleOnRowOneLine.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_you_got_mail");

      yield return new WaitForSeconds(timer);
      // Cleared only after the display, so the flag stays set while the notice is on screen.
      isHaveMail = false;
      frame.SetActive(false);
    }
  }

  /// <summary>
  /// One-shot notice in the single-line layout; it touches no pending flag or queue, and
  /// ShowMailDelete below works the same way with another label.
  /// </summary>
  IEnumerator ShowMailSent()
  {
    frame.SetActive(true);
    Animate();
    icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_mail");
    icon.rectTransform.sizeDelta = new Vector2(30, 30);
    
    oneRow.SetActive(true);
    twoRow.SetActive(false);
    titleOnRowOneLine.gameObject.SetActive(true);
    titleOnRowTwoLine.gameObject.SetActive(false);
    titleOnRowOneLine.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_mail_sended");

    yield return new WaitForSeconds(timer);
    frame.SetActive(false);
  }

  IEnumerator ShowMailDelete()
  {
    frame.SetActive(true);
    Animate();
    icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_mail");
    icon.rectTransform.sizeDelta = new Vector2(30, 30);
    
    oneRow.SetActive(true);
    twoRow.SetActive(false);
    titleOnRowOneLine.gameObject.SetActive(true);
    titleOnRowTwoLine.gameObject.SetActive(false);
    titleOnRowOneLine.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_mail_deleted");

    yield return new WaitForSeconds(timer);
    frame.SetActive(false);
  }

  /// <summary>
  /// Reads its label template from X_Client's database rather than DataManager and fills it with
  /// the nickname through server.Util.GetFormattedString before showing it; the accepted and
  /// rejected variants below do the same.
  /// </summary>
  IEnumerator ShowFriendRequestSent(string _nickname)
  {
    frame.SetActive(true);
    Animate();
    icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_social");
    icon.rectTransform.sizeDelta = new Vector2(40, 40);
    
    oneRow.SetActive(true);
    twoRow.SetActive(false);
    titleOnRowOneLine.gameObject.SetActive(true);
    titleOnRowTwoLine.gameObject.SetActive(false);
    string beforeFormat = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_friend_req_send");
    string afterFormat = server.Util.GetFormattedString(beforeFormat, _nickname);
    titleOnRowOneLine.text = afterFormat;
    yield return new WaitForSeconds(timer);
    frame.SetActive(false);
  }

  IEnumerator ShowFriendRequestAccepted(string _nickname)
  {
    frame.SetActive(true);
    Animate();
    icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_social");
    icon.rectTransform.sizeDelta = new Vector2(40, 40);
    
    oneRow.SetActive(true);
    twoRow.SetActive(false);
    titleOnRowOneLine.gameObject.SetActive(true);
    titleOnRowTwoLine.gameObject.SetActive(false);
    string beforeFormat = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_social_accepted");
    string afterFormat = server.Util.GetFormattedString(beforeFormat, _nickname);
    titleOnRowOneLine.text = afterFormat;

    yield return new WaitForSeconds(timer);
    frame.SetActive(false);
  }

  IEnumerator ShowFriendRequestRejected(string _nickname)
  {
    frame.SetActive(true);
    Animate();
    icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_social");
    icon.rectTransform.sizeDelta = new Vector2(40, 40);
    
    oneRow.SetActive(true);
    twoRow.SetActive(false);
    titleOnRowOneLine.gameObject.SetActive(true);
    titleOnRowTwoLine.gameObject.SetActive(false);
    string beforeFormat = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_social_rejected");
    string afterFormat = server.Util.GetFormattedString(beforeFormat, _nickname);
    titleOnRowOneLine.text = afterFormat;

    yield return new WaitForSeconds(timer);
    frame.SetActive(false);
  }

  /// <summary>
  /// Shows the passed text as it is, with no label lookup.
  /// </summary>
  IEnumerator ShowRemovedFriend(string name)
  {
    frame.SetActive(true);
    Animate();
    icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_social");
    icon.rectTransform.sizeDelta = new Vector2(40, 40);
    
    oneRow.SetActive(true);
    twoRow.SetActive(false);
    titleOnRowOneLine.gameObject.SetActive(true);
    titleOnRowTwoLine.gameObject.SetActive(false);
    titleOnRowOneLine.text = name;

    yield return new WaitForSeconds(timer);
    frame.SetActive(false);
  }

  /// <summary>
  /// Uses the separate sold text instead of the row titles, so both title texts are hidden and sold
  /// is switched off again at the end.
  /// </summary>
  IEnumerator ShowItemSold(string bit)
  {
    frame.SetActive(true);
    Animate();
    sold.gameObject.SetActive(true);
    icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_coin");
    icon.rectTransform.sizeDelta = new Vector2(30, 30);
    
    oneRow.SetActive(true);
    twoRow.SetActive(false);
    titleOnRowOneLine.gameObject.SetActive(false);
    titleOnRowTwoLine.gameObject.SetActive(false);

    // The sold text is written after this 0.1 second wait, so the frame stays up for timer plus
    // 0.1 seconds in total.
    yield return new WaitForSeconds(0.1f);
    // Example: with bit "250", the text is the lbl_sold label, a space, then "250 Bit".
    sold.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_sold") + " " +  bit + " Bit";
    yield return new WaitForSeconds(timer);
    sold.gameObject.SetActive(false);
    frame.SetActive(false);
  }

  IEnumerator ShowGotMessage()
  {
    if(isHaveMessage)
    {
      frame.SetActive(true);
      Animate();
      icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_mail");
      icon.rectTransform.sizeDelta = new Vector2(30, 30);
      
      oneRow.SetActive(true);
      twoRow.SetActive(false);
      titleOnRowOneLine.gameObject.SetActive(true);
      titleOnRowTwoLine.gameObject.SetActive(false);
      titleOnRowOneLine.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_you_got_message");

      yield return new WaitForSeconds(timer);
      isHaveMessage = false;
      frame.SetActive(false);
    }
  }

  /// <summary>
  /// Queue-draining flow of ShowAchievement applied to friend requests, shown in one row with the
  /// head nickname placed in the lbl_new_friend_request template.
  /// </summary>
  IEnumerator ShowGotFriendRequest()
  {
    yield return new WaitForFixedUpdate();
    if(isHaveFriendRequest > 0 && notreadyNewNotif == false)
    {
      notreadyNewNotif = true;
      frame.SetActive(true);
      Animate();
      icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("symbol_social");
      icon.rectTransform.sizeDelta = new Vector2(40, 40);
      
      oneRow.SetActive(true);
      twoRow.SetActive(false);
      titleOnRowOneLine.gameObject.SetActive(true);
      titleOnRowTwoLine.gameObject.SetActive(false);
      string beforeFormat = X_Client.Instance.DatabaseManager.uis.GetContentByName("lbl_new_friend_request");
      string afterFormat = server.Util.GetFormattedString(beforeFormat, friendRequestList[0]);
      titleOnRowOneLine.text = afterFormat;

      yield return new WaitForSeconds(timer);
      List<string> newList = null;
      if(friendRequestList != null)
      {
        newList = new List<string>(friendRequestList);
        if(friendRequestList[0] != null)
        {
          newList.Remove(friendRequestList[0]);
          friendRequestList = newList.ToArray();
          isHaveFriendRequest = friendRequestList.Length;
        }
      }
      
      if(isHaveFriendRequest > 0)
      {
        StartCoroutine(ShowGotFriendRequest());
      }
      else if(isHaveFriendRequest <= 0)
      {
        frame.SetActive(false);
        StartCoroutine(StartNotification());
      }

      notreadyNewNotif = false;
    }
  }

  /// <summary>
  /// Follows the flag pattern of ShowGotMail, using glow button sprites as icons;
  /// ShowUnlockGigaStage below is the Giga counterpart.
  /// </summary>
  IEnumerator ShowUnlockMegaStage()
  {
    if(isHaveUnlockMegaRankStage)
    {
      frame.SetActive(true);
      Animate();
      icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_m_glow");
      icon.rectTransform.sizeDelta = new Vector2(40, 40);
      
      oneRow.SetActive(true);
      twoRow.SetActive(false);
      titleOnRowOneLine.gameObject.SetActive(true);
      titleOnRowTwoLine.gameObject.SetActive(false);
      titleOnRowOneLine.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_unlock_mega_rank");

      yield return new WaitForSeconds(timer);
      isHaveUnlockMegaRankStage = false;
      frame.SetActive(false);
    }
  }

  IEnumerator ShowUnlockGigaStage()
  {
    if(isHaveUnlockGigaRankStage)
    {
      frame.SetActive(true);
      Animate();
      icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("button_g_glow");
      icon.rectTransform.sizeDelta = new Vector2(40, 40);
      
      oneRow.SetActive(true);
      twoRow.SetActive(false);
      titleOnRowOneLine.gameObject.SetActive(true);
      titleOnRowTwoLine.gameObject.SetActive(false);
      titleOnRowOneLine.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_unlock_giga_rank");

      yield return new WaitForSeconds(timer);
      isHaveUnlockGigaRankStage = false;
      frame.SetActive(false);
    }
  }

  /// <summary>
  /// Starts a pass by name. The string form of StopCoroutine reaches only passes started by name,
  /// such as this one, and not those started by the Set methods. Calling this replays entries that
  /// were queued while the object was inactive.
  /// </summary>
  public void ShowNotification()
  {
    StopCoroutine("StartNotification");
    StartCoroutine("StartNotification");
  }

  /// <summary>
  /// Runs the pending-event steps in a fixed priority: achievements, daily missions, mail,
  /// messages, friend requests, then Mega and Giga rank unlocks. Each step is awaited, but a queue
  /// step returns after its first entry, because later entries run in coroutines it starts without
  /// waiting.
  /// </summary>
  IEnumerator StartNotification()
  {
    yield return StartCoroutine(ShowAchievement());
    yield return StartCoroutine(ShowDailyMission());
    yield return StartCoroutine(ShowGotMail());
    yield return StartCoroutine(ShowGotMessage());
    yield return StartCoroutine(ShowGotFriendRequest());
    yield return StartCoroutine(ShowUnlockMegaStage());
    yield return StartCoroutine(ShowUnlockGigaStage());
  }

  /// <summary>
  /// Stops a pass started by name and deactivates the object that holds frameRectTransform.
  /// </summary>
  public void DisableFrame()
  {
    StopCoroutine("StartNotification");
    frameRectTransform.gameObject.SetActive(false);
  }

  /// <summary>
  /// Deactivating the GameObject stops its coroutines, which can leave notreadyNewNotif set partway
  /// through a display; resetting it lets the queued steps run on the next pass, while queued
  /// entries and flags are kept.
  /// </summary>
  void OnDisable()
  {
    notreadyNewNotif = false;
  }

  /// <summary>
  /// Replays the entry effect each time a notice is shown: the frame grows from zero width to full
  /// scale over 0.1 s while its alpha rises from 0 to 1 over 0.2 s, both with quadratic ease-in.
  /// </summary>
  void Animate()
  {
    LeanTween.scale(frameRectTransform, new Vector3(1, 1, 1), 0.1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 1, 1));
    LeanTween.alpha(frameRectTransform, 1, 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0, 0, 0));
  }
}
