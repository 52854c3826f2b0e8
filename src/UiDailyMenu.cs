/*
 * Runs a daily menu with four tabs: missions, login rewards, events and news. Each tab method
 * lights a glow button by index and calls changeTab, which records menuState, toggles the tab
 * panels and headers, and points device back at BackToHome. Mission rows and login reward rows are
 * prefab instances built from DataViewManager data. The reward list is requested from the server
 * only until SetRewardsList has run. A reward popup is moved under the UIManager canvas while
 * open, and LogOut destroys the built rows and resets the request flag.
 */
using UnityEngine;
using System;

public class UiDailyMenu : MonoBehaviour {

	/// <summary>
	/// Declaration order matches the glow indices the tab methods pass: 0 DailyMission, 1
	/// DailyReward, 2 Event, 3 News.
	/// </summary>
	private enum Menu{
		DailyMission, DailyReward, Event, News,
	}
	
	[SerializeField]
	public GameObject dailyLeftButtons;

	[SerializeField]
	GameObject tabDailyMission;

	[SerializeField]
	GameObject tabDailyReward;

	[SerializeField]
	GameObject tabEvent;

	[SerializeField]
	GameObject limit;

	[SerializeField]
	GameObject reset;

	[SerializeField]
	GameObject daysLeft;

	[SerializeField]
	GameObject lblDailyMission;
	[SerializeField]
	GameObject lblDailyReward;
	[SerializeField]
	GameObject lblEvent;		


	DailyRewardsList[] dailyRewardsList;
	[SerializeField]
	DailyRewardsList dailyRewardListPrefab;
	[SerializeField]
	UiNews uiNews;

	[SerializeField]
	RectTransform containerDailyMission;

	[SerializeField]
	RectTransform containerDaiyEvent;

	[SerializeField]
	RectTransform containerDailyRewards;

	[SerializeField]
	RectTransform[] leftBtnRectTransform;

	[SerializeField]
	TMPro.TextMeshProUGUI countdownLimitTimer;
	[SerializeField]
	TMPro.TextMeshProUGUI countdownResetTimer;

	[SerializeField]
	GameObject[] glowButton;

	Menu menuState;
	N_DailyLogin[] dailyRewards;
	/// <summary>
	/// Set true by SetRewardsList and false again only by LogOut. While false, each switch to the
	/// reward tab sends GET_DAILY_LOGIN_LIST and shows the loading overlay.
	/// </summary>
	bool isRewardListOpened = false;

	[SerializeField]
	GameObject labelNoNews;

	MissionList[] missionList;
	[SerializeField]
	MissionList missionListPrefab;
	[SerializeField]
	RectTransform containerMission;

	//daily reward popup
	[SerializeField]
	GameObject popUpRewardDailyMission;
	DailyRewardsPopupList[] rewardListDailyMission;
	[SerializeField]
	DailyRewardsPopupList missionRewardPrefab;
	[SerializeField]
	RectTransform containerRewardDailyMission;
	//daily reward popup
	
	[SerializeField]
	GameObject activeDescriptionRewardBox;
	
	public void SetActiveDescriptionRewardBox(GameObject box){
		activeDescriptionRewardBox = box;
	}
	
	/// <summary>
	/// Hides and forgets the one tracked description box; does nothing when none is set.
	/// </summary>
	public void CloseAllRewardDesc(){
		if(activeDescriptionRewardBox != null){
			activeDescriptionRewardBox.SetActive(false);
			activeDescriptionRewardBox = null;
		}
	}

	public UiNews GetUiNews () {
		return uiNews;
	}

	/// <summary>
	/// Always resets to the missions tab and scrolls it to the top, whatever tab was last open.
	/// </summary>
	public void Show() {
		gameObject.SetActive(true);
		SetGlowButton(0);
		changeTab (Menu.DailyMission);
		uiNews.HideOpenedNews();

		tabDailyMission.GetComponent<UnityEngine.UI.ScrollRect> ().verticalNormalizedPosition = 1.0f;

		SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback(new Action(BackToHome));

		// Each button is pinned at x = -220 for 0.1 s, then slides to x = -5 after i * 0.05 s.
		// With four buttons they start at 0, 0.05, 0.1 and 0.15 s; y and z keep their current
		// values.
		int leftBtnLength = leftBtnRectTransform.Length;
		for (int i = 0; i < leftBtnLength; i++) {
			Vector3 tempPos = new Vector3(0, leftBtnRectTransform [i].localPosition.y, leftBtnRectTransform [i].localPosition.z);
			LeanTween.move (leftBtnRectTransform[i], new Vector3(-220, tempPos.y, tempPos.z), 0.1f).setFrom (new Vector3 (-220, tempPos.y, tempPos.z));
			LeanTween.move (leftBtnRectTransform[i], new Vector3(-5, tempPos.y, tempPos.z), 0.1f).setDelay (i * 0.05f).setFrom (new Vector3 (-220, tempPos.y, tempPos.z));
		}
		
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
	}
	
	/// <summary>
	/// Only the glow at the given index is lit; an out-of-range index turns all of them off.
	/// </summary>
	void SetGlowButton(int button) {
		for(int i=0;i<glowButton.Length;i++) {
			if(i==button) {
				glowButton[i].SetActive(true);
			} else {
				glowButton[i].SetActive (false);
			}
		}
	}

	public void BackToHome() {
		SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home, true);
		uiNews.DeleteNews ();
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
	}

	public void Hide () {
		CloseAllRewardDesc();
		gameObject.SetActive(false);
		uiNews.DeleteNews ();
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
	}

	/// <summary>
	/// The sound and closing of descriptions run on every tap, but the reset runs only when another
	/// tab is current, so tapping the open tab keeps its scroll.
	/// </summary>
	public void ShowTabDailyMission () {
		CloseAllRewardDesc();
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
		if (menuState != Menu.DailyMission) {
			SetGlowButton(0);
			changeTab (Menu.DailyMission);
			uiNews.HideOpenedNews();
			tabDailyMission.GetComponent<UnityEngine.UI.ScrollRect> ().verticalNormalizedPosition = 1.0f;
		}
	}

	public void ShowTabDailyReward () {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
		if (menuState != Menu.DailyReward) {
			SetGlowButton(1);
			// Only the request is sent here; the rows are built by SetRewardsList.
			if(!isRewardListOpened){
				X_Client.Instance.CommandManager.Daily (Enums.DAILY_COMMAND.GET_DAILY_LOGIN_LIST);
				SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess (true);
			}
			changeTab (Menu.DailyReward);
			uiNews.HideOpenedNews();
			tabDailyReward.GetComponentInChildren<UnityEngine.UI.ScrollRect> ().verticalNormalizedPosition = 1.0f;
		}
	}

	public void ShowTabDailyEvent () {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
		if (menuState != Menu.Event) {
			SetGlowButton(2);
			changeTab (Menu.Event);
			uiNews.HideOpenedNews();
			tabEvent.GetComponent<UnityEngine.UI.ScrollRect> ().verticalNormalizedPosition = 1.0f;
		}
	}

	public void ShowTabNews() {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
		if(menuState != Menu.News) {
			SetGlowButton (3);
			changeTab(Menu.News);
			if (uiNews.newsList.Length == 0) {
				uiNews.LoadNews ();
			}
			uiNews.HideOpenedNews ();
			uiNews.tabNews.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 1.0f;
			SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
		}
	}

	/// <summary>
	/// Same as ShowTabNews, but without the sound and without the menuState check, so it always
	/// re-applies the News tab.
	/// </summary>
	public void OpenTabNews() {
		SetGlowButton (3);
		changeTab(Menu.News);
		if (uiNews.newsList.Length == 0) {
			uiNews.LoadNews ();
		}
		uiNews.HideOpenedNews ();
		uiNews.tabNews.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 1.0f;
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
	}

	/// <summary>
	/// Creates one row per login entry, numbered from 1, so entry 0 is day 1. Rows are removed only
	/// in LogOut.
	/// </summary>
	public void SetRewardsList() {
		isRewardListOpened = true;
		dailyRewards = DataViewManager.Instance.GetDailyLogin ();
		dailyRewardsList = new DailyRewardsList[dailyRewards.Length];

		for(int i=0; i < dailyRewardsList.Length; i++) {
			dailyRewardsList[i] = Instantiate(dailyRewardListPrefab, containerDailyRewards) as DailyRewardsList;
			dailyRewardsList[i].SetData(i+1, dailyRewards[i]);
		}
	}

	/// <summary>
	/// ClearListMission leaves missionList null, so each call destroys the old rows and rebuilds
	/// them. If Missions is null, no rows are built.
	/// </summary>
	public void LoadDailyMission() {
		ClearListMission();
		
		if(missionList == null) {
			B_Mission[] missions = DataViewManager.Instance.Missions;
			
			if(missions != null){
				missionList = new MissionList[missions.Length];
				if(missionList != null) {
					for(int i=0; i<missions.Length; i++) {
						missionList[i] = Instantiate(missionListPrefab, containerMission) as MissionList;
						missionList[i].SetData(missions[i]);
					}
				}
				
				// Marks as claimed every row whose id appears anywhere in claimedId.
				if(DataViewManager.Instance.claimedId != null) {
					for(int i=0; i<missionList.Length; i++) {
						for(int j=0; j<DataViewManager.Instance.claimedId.Length; j++) {
							if(missionList[i].GetId() == DataViewManager.Instance.claimedId[j]) {
								missionList[i].SetClaimed();
							}
						}	
					}
				}
				
			}
		}
	}

	/// <summary>
	/// Old entries are destroyed first. The popup is moved under the main canvas as its last child,
	/// so it renders over earlier siblings. Then one entry per reward is created with its item and
	/// quantity; an empty array opens an empty popup.
	/// </summary>
	public void ShowRewardMissionPopUp(N_Item[] itm){
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
		if (rewardListDailyMission != null) {
			for (int i = 0; i < rewardListDailyMission.Length; i++) {
				if (rewardListDailyMission[i] != null) {
					Destroy (rewardListDailyMission [i].gameObject);
				}
			}
			rewardListDailyMission = null;
		}
		SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup ();
		this.popUpRewardDailyMission.transform.SetParent (SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
		this.popUpRewardDailyMission.transform.SetAsLastSibling ();
		this.popUpRewardDailyMission.SetActive(true);		
		
		rewardListDailyMission = new DailyRewardsPopupList[itm.Length];
		
		for(int i=0; i<rewardListDailyMission.Length; i++) {
			P_Item item = DataViewManager.Instance.GetItemByID (itm[i].ItemID);
			rewardListDailyMission[i] = Instantiate(missionRewardPrefab, containerRewardDailyMission) as DailyRewardsPopupList;
			rewardListDailyMission[i].SetData(item);
			rewardListDailyMission[i].SetQuantity(itm[i].Quantity);
			
		}
		
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(CloseRewardMission);
	}

	void ClearListMission() {
		if (missionList != null) {
			for (int i = 0; i < missionList.Length; i++) {
				if (missionList[i] != null) {
					Destroy (missionList [i].gameObject);
				}
			}
			missionList = null;
		}
	}

	/// <summary>
	/// Removes the dimmer and moves the popup back under this menu before hiding it; its entries
	/// stay until the next popup or LogOut.
	/// </summary>
	public void CloseRewardMission() {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.back_button);
		SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
		this.popUpRewardDailyMission.transform.SetParent (this.gameObject.transform);
		this.popUpRewardDailyMission.transform.SetAsLastSibling ();
		this.popUpRewardDailyMission.SetActive(false);
	}

	/// <summary>
	/// Resetting isRewardListOpened makes the next reward-tab visit request the list again.
	/// </summary>
	public void LogOut () {
		CloseAllRewardDesc();
		if(dailyRewardsList!=null) {
			for(int i=0;i<dailyRewardsList.Length;i++) {
				if(dailyRewardsList[i]!=null) {
					Destroy(dailyRewardsList[i].gameObject);
				}
			}
			dailyRewardsList = null;
		}

		dailyRewards = null;
		isRewardListOpened = false;

		if(missionList != null) {
			for(int i=0; i<missionList.Length; i++) {
				Destroy(missionList[i].gameObject);
			}
			missionList = null;
		}
		
		if(rewardListDailyMission!=null) {
			for(int i=0;i<rewardListDailyMission.Length;i++) {
				Destroy(rewardListDailyMission[i].gameObject);
			}
			rewardListDailyMission = null;
		}
	}

	public GameObject GetLabelNoNews() {return labelNoNews;}

	/// <summary>
	/// menuState is set first so the tab guards see the new tab. Only DailyMission reloads
	/// missions, and only News refreshes news from the server. The final call sets device back to
	/// BackToHome for every value, default included.
	/// </summary>
	void changeTab (Menu tab) {
		menuState = tab;
		switch (tab) {
		case Menu.DailyMission:
			GetLabelNoNews().SetActive(false);
			tabDailyMission.SetActive (true);
			tabDailyReward.SetActive (false);
			tabEvent.SetActive (false);
			uiNews.tabNews.SetActive (false);
			uiNews.newsOpened.SetActive (false);
			limit.SetActive (false);
			reset.SetActive(true);
			daysLeft.SetActive (false);
			lblDailyMission.SetActive (true);
			lblDailyReward.SetActive (false);
			lblEvent.SetActive (false);
			uiNews.lblNews.SetActive(false);
			LoadDailyMission();
			popUpRewardDailyMission.SetActive(false);
			break;
		case Menu.DailyReward:
			GetLabelNoNews().SetActive(false);
			tabDailyMission.SetActive (false);
			tabDailyReward.SetActive (true);
			tabEvent.SetActive (false);
			uiNews.tabNews.SetActive (false);
			uiNews.newsOpened.SetActive (false);
			limit.SetActive (false);
			reset.SetActive(false);
			daysLeft.SetActive (true);
			lblDailyMission.SetActive (false);
			lblDailyReward.SetActive (true);
			lblEvent.SetActive (false);
			uiNews.lblNews.SetActive(false);
			break;
		case Menu.Event:
			GetLabelNoNews().SetActive(false);
			tabDailyMission.SetActive (false);
			tabDailyReward.SetActive (false);
			tabEvent.SetActive (true);
			uiNews.tabNews.SetActive (false);
			uiNews.newsOpened.SetActive (false);
			limit.SetActive (true);
			reset.SetActive(false);
			daysLeft.SetActive (false);
			lblDailyMission.SetActive (false);
			lblDailyReward.SetActive (false);
			lblEvent.SetActive (true);
			uiNews.lblNews.SetActive(false);
			break;
		case Menu.News:
			X_Client.Instance.CommandManager.RefreshNews();
			tabDailyMission.SetActive (false);
			tabDailyReward.SetActive (false);
			tabEvent.SetActive (false);
			uiNews.tabNews.SetActive (true);
			uiNews.newsOpened.SetActive (false);
			limit.SetActive (false);
			reset.SetActive(false);
			daysLeft.SetActive (false);
			lblDailyMission.SetActive (false);
			lblDailyReward.SetActive (false);
			lblEvent.SetActive (false);
			uiNews.lblNews.SetActive(true);
			SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
			break;
		default:
			break;
		}
		
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
	}
}
