/*
 * The achievements screen: one AchievementList row per achievement the server sent
 * (DataViewManager.Achievementss), rebuilt each time the screen is shown; the rows claim
 * themselves. A claimed reward is shown in the screen's reward popup. Keeps the reward description
 * box that is open so that a tap elsewhere can close it.
 */
using UnityEngine;
using System;

public class UiAchievement : MonoBehaviour {

	/// <summary>
	/// Holds the rows built by the last LoadAchievements, or null when none exist.
	/// </summary>
	AchievementList[] achievementList;
	[SerializeField]
	AchievementList achievementListPrefab;
	[SerializeField]
	RectTransform containerAchievement;

	//reward popup
	[SerializeField]
	GameObject popUpReward;
	DailyRewardsPopupList[] rewardList;
	[SerializeField]
	DailyRewardsPopupList rewardPrefab;
	[SerializeField]
	RectTransform containerReward;
	//reward popup

	[SerializeField]
	GameObject activeDescriptionRewardBox;

	/// <summary>
	/// Remembers one open box only. Opening another replaces the reference without hiding the
	/// previous one.
	/// </summary>
	public void SetActiveDescriptionRewardBox(GameObject box){
		activeDescriptionRewardBox = box;
	}

	/// <summary>
	/// After hiding the box the reference is cleared, so a second call does nothing.
	/// </summary>
	public void CloseAllRewardDesc(){
		if(activeDescriptionRewardBox != null){
			activeDescriptionRewardBox.SetActive(false);
			activeDescriptionRewardBox = null;
		}
	}

	/// <summary>
	/// Every Show closes the reward popup and rebuilds the rows from the current server data. It
	/// then routes both the on-screen back button and the device back button to BackToHome.
	/// </summary>
	public void Show() {
		gameObject.SetActive(true);
		popUpReward.SetActive(false);
		LoadAchievements();
		SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback(new Action(BackToHome));
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
	}

	/// <summary>
	/// After switching to Home, the device back button goes back to the home screen's own handler.
	/// </summary>
	public void BackToHome() {
		SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home, true);
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
	}

	/// <summary>
	/// Hide leaves the rows in place. They are destroyed by the ClearList at the start of the next
	/// Show.
	/// </summary>
	public void Hide () {
		CloseAllRewardDesc();
		gameObject.SetActive(false);
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
	}

	/// <summary>
	/// Clearing first keeps rows from an earlier Show from piling up. If Achievementss is null, no
	/// rows are built and achievementList stays null.
	/// </summary>
	void LoadAchievements() {
		ClearList();

		B_Achievement[] achievements = DataViewManager.Instance.Achievementss;
		if(achievements != null) {
			achievementList = new AchievementList[achievements.Length];
			for(int i=0; i<achievements.Length; i++) {
				achievementList[i] = Instantiate(achievementListPrefab, containerAchievement) as AchievementList;
				achievementList[i].SetData(achievements[i]);
			}
		}
	}

	public void ClearList() {
		if (achievementList != null) {
			for (int i = 0; i < achievementList.Length; i++) {
				// A destroyed Unity object compares equal to null, so rows that are already gone
				// are skipped.
				if (achievementList[i] != null) {
					Destroy (achievementList [i].gameObject);
				}
			}
			achievementList = null;
		}
	}

	public void ShowRewardPopUp(N_Item item){
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
		ClearRewardList();
		SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup ();
		// Moving the popup under the UIManager canvas and making it the last sibling draws it
		// above the dimmer and the rest of the UI.
		this.popUpReward.transform.SetParent (SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
		this.popUpReward.transform.SetAsLastSibling ();
		this.popUpReward.SetActive(true);

		P_Item pItem = DataViewManager.Instance.GetItemByID (item.ItemID);
		rewardList = new DailyRewardsPopupList[1];
		rewardList[0] = Instantiate(rewardPrefab, containerReward) as DailyRewardsPopupList;
		rewardList[0].SetData(pItem);
		rewardList[0].SetQuantity(item.Quantity);

		// While the popup is open, the device back button closes it instead of leaving the screen.
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(CloseRewardPopUp);
	}

	public void CloseRewardPopUp() {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.back_button);
		SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
		// This undoes ShowRewardPopUp: the popup goes back under this object, and back returns to
		// BackToHome.
		this.popUpReward.transform.SetParent (this.gameObject.transform);
		this.popUpReward.transform.SetAsLastSibling ();
		this.popUpReward.SetActive(false);
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(BackToHome);
	}

	void ClearRewardList() {
		if(rewardList != null) {
			for(int i=0; i<rewardList.Length; i++) {
				Destroy(rewardList[i].gameObject);
			}
			rewardList = null;
		}
	}

	/// <summary>
	/// Resets the popup quietly. Unlike CloseRewardPopUp, it plays no sound, removes no dimmer and
	/// leaves the back buttons unchanged.
	/// </summary>
	public void LogOut () {
		CloseAllRewardDesc();
		ClearRewardList();
		this.popUpReward.transform.SetParent (this.gameObject.transform);
		this.popUpReward.SetActive(false);
	}
}
