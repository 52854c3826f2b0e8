/*
 * Builds and drives the gyro collection screen. Init instantiates one list item per entry in
 * UserDataManager.GyrosState and splits the items into a top half and a bottom half. Show
 * refreshes each item's data and then applies the current rank view. Rank filtering runs through
 * FilterDisplayedGyro, reached from Show and from the toggle listeners registered in Start; it
 * shows or hides items, recomputes the owned and total counts, fills currViewState for the info
 * popup, and replays the staggered animation. LogOut destroys the items and resets every counter,
 * so the next Show rebuilds the list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiManageGyroList : MonoBehaviour
{
	[SerializeField] private ScrollRect gyroListScrollRect;
	[SerializeField] private Transform gyroList;
	[SerializeField] private GyroListItem	gyroListItemPrefab;
	[SerializeField] private RectTransform containerGyros;
	[SerializeField] private RectTransform gyroListAnimated;
	[SerializeField] private Toggle allToggle;
	[SerializeField] private Toggle kiloToggle;
	[SerializeField] private Toggle megaToggle;
	[SerializeField] private Toggle gigaToggle;
	[SerializeField] private Toggle toggleOwned;

	/// <summary>
	/// One item per gyro state, in the same order as UserDataManager.GyrosState; Show relies on
	/// that index pairing when it calls SetData.
	/// </summary>
	private GyroListItem[] gyroListItems;
	private P_Gyro maxGyro;

	/// <summary>
	/// Owned count used by the All and Owned views; in this class only AddHaveGyro raises it and
	/// only LogOut clears it.
	/// </summary>
	private int haveGyro;
	/// <summary>
	/// Unlocked count inside the current Kilo, Mega or Giga view, recomputed by EnableGyroListItems
	/// on each filter.
	/// </summary>
	private int haveRankGyro;
	/// <summary>
	/// Denominator of the count label: the full gyro count in the All and Owned views, and a third
	/// of it in a rank view.
	/// </summary>
	private int totalGyro;

	[SerializeField] private TextMeshProUGUI lblHaveGyro;

	private bool inited;
	
	public bool isInited () {
		return inited;
	}

	public void AddHaveGyro () {
		haveGyro++;
	}

	public Transform GetContainerList () {
		return gyroList;
	}

	public ScrollRect GetContainerListScrollRect () {
		return gyroListScrollRect;
	}

	public Toggle GetToggleOwned () {
		return toggleOwned;
	}

	private B_GyroEvo[] gyroEvos;
	/// <summary>
	/// First and second halves of gyroListItems, which AnimateGyro animates in alternation.
	/// </summary>
	private GyroListItem[] topList;
	private GyroListItem[] bottomList;
	/// <summary>
	/// Pair index shared by AnimateGyro and passed to GetSpeedAnimate.
	/// </summary>
	private int count;

	public void ToggleOwned () {
	}

    /// <summary>
    /// Runs only until inited is set, and LogOut clears inited again. Item i goes to topList when i
    /// &lt;= Length/2 - 1, so 7 states put indices 0-2 in topList and 3-6 in bottomList; with an
    /// odd count the bottom half is the larger one.
    /// </summary>
    public void Init()
	{
		if (!inited)
		{
			gyroEvos = DataManager.GetAllEvos();
			var states = UserDataManager.GyrosState;
			int itemCount = states.Length;
			gyroListItems = new GyroListItem[itemCount];

			for (int i = 0; i < itemCount; i++)
			{
				// Each item is parented under containerGyros and receives OnGyroClicked as its
				// click handler.
				gyroListItems[i] = Instantiate(gyroListItemPrefab, containerGyros);
				gyroListItems[i].SetInitialData(states[i], OnGyroClicked, this);

                if (i <= gyroListItems.Length /2 -1 )
				{
					if (topList == null)
					{
						var l = new List<GyroListItem>();
						l.Add(gyroListItems[i]);
						topList = l.ToArray();
					}
					else
					{
						var l = new List<GyroListItem>(topList);
						l.Add(gyroListItems[i]);
						topList = l.ToArray();
					}
					
				}
				else 
				{
					if (bottomList == null)
					{
						var l = new List<GyroListItem>();
						l.Add(gyroListItems[i]);
						bottomList = l.ToArray();
					}
					else
					{
						var l = new List<GyroListItem>(bottomList);
						l.Add(gyroListItems[i]);
						bottomList = l.ToArray();
					}
				}
			}

			DataViewManager.InitMaxGyroStat();

			inited = true;
		}
	}


	/// <summary>
	/// Takes gyroListItems.Length steps, alternating topList[k] and bottomList[k]; tempCount
	/// advances count after each pair, so both items of pair k get the same speed argument. With 3
	/// top and 4 bottom items the steps are top0, bottom0, top1, bottom1, top2, bottom2, and then
	/// topList is exhausted, so the last step falls through to bottom3. Items inactive in the
	/// hierarchy are not animated but still use up a step, which keeps the pairing intact after
	/// filtering.
	/// </summary>
	void AnimateGyro () {
		count = 0;

		int tempCount = 0;
		var switchList = false;

		if (gyroListItems != null) {
			for (int i = 0; i < gyroListItems.Length; i++) {
				if (!switchList && topList != null && count < topList.Length) {
					if (topList[count] != null) {
						if (topList[count].gameObject.activeInHierarchy) {
							var speed = GetSpeedAnimate(count);
							topList[count].animateFrame(speed);
						}
						switchList = true;
						tempCount += 1;
						if (tempCount == 2) {
							tempCount = 0;
							count += 1;
						}
					}
				}else {
					if (bottomList != null && count < bottomList.Length) {
						if (bottomList[count] != null) {
							if (bottomList[count].gameObject.activeInHierarchy) {
								var speed = GetSpeedAnimate(count);
								bottomList[count].animateFrame(speed);
							}
							tempCount += 1;
							switchList = false;
							if (tempCount == 2) {
								tempCount = 0;
								count += 1;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps the pair index to the value passed to animateFrame. It is unchanged in the All and
	/// Owned views and divided by three with integer division in a rank view, so pair 7 gives 2.
	/// </summary>
	int GetSpeedAnimate (int count) {
		switch (currentRankView) {
			case GyroRank.None:
				return count;
			case GyroRank.Kilo:
			case GyroRank.Mega:
			case GyroRank.Giga:
				return count/3;
			default:
				return count;
		}
	}

	public B_GyroEvo[] gyroEvo () {
		return gyroEvos;
	}

	/// <summary>
	/// Requires Init to have run. Every item whose gyro id matches is notified, not just the first
	/// one.
	/// </summary>
	public void ShowNotificationNewGyro (string id) {
		for (int i = 0; i < gyroListItems.Length; i++) {
			if (gyroListItems[i].GyroState.gyro.id == id) {
				gyroListItems[i].ShowNotification();
			}
		}
	}

	public void BackToHome()
	{
		SingletonMonoBehaviour<UIManager>.Instance.BackFromGyroList();
    }

    private GyroRank currentRankView;
	public void SetCurrentView(GyroRank rank) {
		currentRankView = rank;
	}

	public GyroRank GetCurrentView() {
		return currentRankView;
	}

	/// <summary>
	/// Refreshes item data, then re-applies currentRankView. On the first call gyroListItems is
	/// null, so it runs Init and calls itself once; after that inner call returns, the outer call
	/// runs the rank switch and the final filter again.
	/// </summary>
	public void Show () {
		gyroEvos = DataManager.GetAllEvos();

		if (gyroListItems != null) {
			SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().notificationGyropedia.SetActive(false);

			var states = UserDataManager.GyrosState;
			int itemCount = states.Length;


			// With the All toggle off, the label counts against a third of all gyros, the same
			// denominator EnableGyroListItems uses; 90 gyros give 30.
			if (allToggle.isOn) {
				totalGyro = DataViewManager.Instance.GetAllGyro().Length;
			}else {
				totalGyro = DataViewManager.Instance.GetAllGyro().Length /3;
			}

			for (int i = 0; i < itemCount; i++) {
				gyroListItems[i].SetData(states[i].state, states[i].current_rank);
			}

			gameObject.SetActive (true);

			SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback (BackToHome);
			Array.ForEach (gyroListItems, item => item.SetText ());
			SingletonMonoBehaviour<UIManager>.Instance.HideEquipGyroOnHeader();

			// haveGyro is captured now, but totalGyro is read only when the coroutine resumes, so
			// the filter below can still change it.
			StartCoroutine (WaitForLabel(haveGyro));
		
		}else {
			if (gyroListItems == null) {
				var states = UserDataManager.GyrosState;
				P_Gyro[] gyroArrays = null;
				gyroArrays = new P_Gyro[states.Length];
				for (int i =0; i < gyroArrays.Length; i++) {
					gyroArrays[i] = DataViewManager.Instance.GetGyroByID (states[i].gyro.id);
				}

				Init();
				Show();
			}
		}

		// Setting isOn fires the toggle listeners, but each Click handler does nothing when the
		// value is false or currentRankView already equals its rank. For Kilo, Mega and Giga the
		// Click call is therefore also a no-op, and the filtering comes from the
		// FilterDisplayedGyro call after the switch.
		switch (currentRankView) {
			case GyroRank.None:
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
				FilterDisplayedGyro(GyroRank.None);
				toggleOwned.isOn 	= false;
				allToggle.isOn 		= true;
				kiloToggle.isOn 	= false;
				megaToggle.isOn 	= false;
				gigaToggle.isOn 	= false;
				break;
			case GyroRank.Kilo:
				ClickKiloBtn (true);
				toggleOwned.isOn 	= false;
                allToggle.isOn 		= false;
				kiloToggle.isOn 	= true;
				megaToggle.isOn 	= false;
				gigaToggle.isOn 	= false;
				break;
			case GyroRank.Mega:
				ClickMegaBtn (true);
				toggleOwned.isOn 	= false;
                allToggle.isOn 		= false;
				kiloToggle.isOn 	= false;
				megaToggle.isOn 	= true;
				gigaToggle.isOn 	= false;
				break;
			case GyroRank.Giga:
				ClickGigaBtn (true);
				toggleOwned.isOn 	= false;
                allToggle.isOn 		= false;
				kiloToggle.isOn 	= false;
				megaToggle.isOn 	= false;
				gigaToggle.isOn 	= true;
				break;
			// The Owned view is not restored. It filters as None, which sets currentRankView to
			// None, so the call after the switch also shows all items.
			case GyroRank.Owned:
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
				FilterDisplayedGyro(GyroRank.None);
				toggleOwned.isOn 	= false;
                allToggle.isOn 		= true;
				kiloToggle.isOn 	= false;
				megaToggle.isOn 	= false;
				gigaToggle.isOn 	= false;
				break;
			default:
				break;
		}
		// For None this filters a second time; for the rank views it is the only call that
		// filters.
		FilterDisplayedGyro(currentRankView);

		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice (SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
	}

	/// <summary>
	/// After 0.1 s, writes have, the uppercased lbl_of text from the uis database, and totalGyro,
	/// separated by spaces; 12 and 30 give "12 &lt;text&gt; 30".
	/// </summary>
	IEnumerator WaitForLabel (int have){
		yield return new WaitForSeconds (0.1f);
		lblHaveGyro.text = have.ToString () + " " + X_Client.Instance.DatabaseManager.uis.GetContentByName ("lbl_of").ToUpper() + " " + totalGyro.ToString();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Simulates a click on every item whose GetId equals id.
	/// </summary>
	public void EvolveOnHome (string id) {
		for (int i = 0; i < gyroListItems.Length; i++) {
			if (id == gyroListItems[i].GetId()) {
				gyroListItems[i].ClickBtn();
			}
		}
	}

	/// <summary>
	/// In the All view the info popup receives the full state array; in any other view it receives
	/// the filtered currViewState. During the tutorial only the unlocked gyro with id "GD034"
	/// responds, and clicking it also advances the tutorial manager.
	/// </summary>
	private void OnGyroClicked(GyroState gs)
	{
		if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial) {
			if(currentRankView == GyroRank.None){
				SingletonMonoBehaviour<UIManager>.Instance.ShowManageGyroInfo(gs, UserDataManager.GyrosState);
			}
			else{
				SingletonMonoBehaviour<UIManager>.Instance.ShowManageGyroInfo(gs, currViewState);
			}
		}else {
			if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial && gs.state == UnlockGyroState.Unlocked && gs.gyro.id == "GD034") {
				if(currentRankView == GyroRank.None){
					SingletonMonoBehaviour<UIManager>.Instance.ShowManageGyroInfo(gs, UserDataManager.GyrosState);
				}
				else{
					SingletonMonoBehaviour<UIManager>.Instance.ShowManageGyroInfo(gs, currViewState);
				}
				SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnClickGyroList ();
			}
		}
	}

	/// <summary>
	/// The listeners are attached here, so toggle changes made before Start do not filter.
	/// </summary>
	private void Start()
	{
		allToggle.onValueChanged.AddListener(ClickAllBtn);
		kiloToggle.onValueChanged.AddListener(ClickKiloBtn);
		megaToggle.onValueChanged.AddListener(ClickMegaBtn);
		gigaToggle.onValueChanged.AddListener(ClickGigaBtn);
		toggleOwned.onValueChanged.AddListener(ClickOwnedBtn);
	}

	private void ClickAllBtn (bool isEnable) {
		if (currentRankView != GyroRank.None && isEnable) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
			FilterDisplayedGyro(GyroRank.None);
		}
	}

	private void ClickOwnedBtn (bool isEnable) {
		if (currentRankView != GyroRank.Owned && isEnable) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
			FilterDisplayedGyro(GyroRank.Owned);
		}
	}

	private void ClickKiloBtn (bool isEnable) {
		if (currentRankView != GyroRank.Kilo && isEnable) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
			FilterDisplayedGyro(GyroRank.Kilo);
		}
	}

	private void ClickMegaBtn (bool isEnable) {
		if (currentRankView != GyroRank.Mega && isEnable) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
			FilterDisplayedGyro(GyroRank.Mega);
		}
	}

	private void ClickGigaBtn (bool isEnable) {
		if (currentRankView != GyroRank.Giga && isEnable) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX (SFX.button);
			FilterDisplayedGyro(GyroRank.Giga);
		}
	}

	/// <summary>
	/// currentRankView is set first, so later toggle events for the same rank are ignored by the
	/// Click handlers. Every branch, including default, ends by replaying AnimateGyro.
	/// </summary>
	private void FilterDisplayedGyro (GyroRank rank) {

		currentRankView = rank;

		switch (rank) {
			case GyroRank.None:
				Array.ForEach (gyroListItems, item => item.Show(true));

				totalGyro = DataViewManager.Instance.GetAllGyro().Length;
				StartCoroutine (WaitForLabel(haveGyro));
				break;
			case GyroRank.Owned:
				Array.ForEach (gyroListItems, item => item.Show(true));

				// All items are made visible first, then those whose GetIsHave is false are
				// hidden; currViewState keeps only the owned states, in list order.
				for (int i = 0; i < gyroListItems.Length; i++) {
					if (!gyroListItems[i].GetIsHave()) {
						gyroListItems[i].Show(false);
					}
				}
				currViewState = gyroListItems.Where(item => item.GetIsHave()).Select(item => item.GyroState).ToArray();

				totalGyro = DataViewManager.Instance.GetAllGyro().Length;
				StartCoroutine (WaitForLabel(haveGyro));
				break;
			case GyroRank.Kilo:
			case GyroRank.Mega:
			case GyroRank.Giga:
				EnableGyroListItems (rank);
				break;
			default:
				break;
		}
		AnimateGyro();

		ToggleOwned();
	}

	private GyroState[] currViewState = null;

	/// <summary>
	/// Shows only the items whose current_rank equals rank and counts the unlocked ones. For
	/// example, 30 Kilo items with 8 unlocked, out of 90 gyros in all, put 8 and 30 on the label.
	/// </summary>
	private void EnableGyroListItems (GyroRank rank) {
		List<GyroState> currView = new List<GyroState>();
		int currHave = 0;
		Array.ForEach (gyroListItems, item => {
			if (item.GyroState.current_rank == rank) {
				item.Show(true);
				currView.Add(item.GyroState);

				if (item.GyroState.state == UnlockGyroState.Unlocked) {
					currHave += 1;
				}
			}else {
				item.Show(false);
			}
		});

		currViewState = currView.ToArray();

		haveRankGyro = currHave;
		totalGyro = DataViewManager.Instance.GetAllGyro().Length /3;
		StartCoroutine(WaitForLabel(haveRankGyro));
	}

	public void LogOut()
	{
		inited = false;
		
		gyroEvos = null;
		topList = null;
		bottomList = null;
		count = 0;

		if (gyroListItems != null) {
			for (int i = 0; i < gyroListItems.Length; i++) {
				Destroy(gyroListItems[i].gameObject);
			}

			gyroListItems = null;
		}

		haveGyro 			= 0;
		haveRankGyro 		= 0;
		totalGyro 			= 0;
		count 				= 0;
		inited 				= false;

		currViewState 		= null;
		currentRankView = GyroRank.None;

		// toggleOwned is turned on while its script listeners are removed, so ClickOwnedBtn does
		// not run while gyroListItems is null; the listener is added back right after.
		toggleOwned.onValueChanged.RemoveAllListeners();
		toggleOwned.isOn = true;
		toggleOwned.onValueChanged.AddListener(ClickOwnedBtn);
	}
}
