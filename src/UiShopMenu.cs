/*
 * Runs the shop screen: a column of left tab buttons, tab contents built from row prefabs into one
 * of three scroll containers, a buy popup with a quantity stepper, and a purchased popup. The
 * Show* methods set stateShowed, and OpenTab builds or reuses that tab's cached row array while
 * hiding the rows shown before. A purchase starts in SetDataPopUp or one of the Buy* entry points,
 * which check the balance of the currency picked by the paying item's id and fill the shared
 * purchase fields. MinBuy and MaxBuy step those fields, and BuyItem re-checks the balance and
 * sends the request through GameManager. An OnBoughtItem* callback then deducts the price locally,
 * updates the workshop inventory and opens the purchased popup; the device back button is rebound
 * at each popup change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UiShopMenu : MonoBehaviour
{
	/// <summary>
	/// Tab currently on screen. OpenTab switches on this field, not on its own argument, so each
	/// Show* method sets it before calling OpenTab.
	/// </summary>
	public ShopState stateShowed = ShopState.Recommend;

	[SerializeField]
	public GameObject shopLeftButtons;
	[SerializeField]
	private GameObject labelEmptyRecommendItem;
	[SerializeField]
    private RectTransform[] leftBtnRectTransform;

	[SerializeField]
	private ScrollRect horizontalContainer;
	[SerializeField]
	private ScrollRect verticalContainer;
	[SerializeField]
	private ScrollRect recommendContainer;

	[SerializeField]
	private ShopList shopHorizontalPrefab;
	[SerializeField]
	private ShopList shopVerticalPrefab;
	[SerializeField]
	private ShopList shopRecommendPrefab;

	/// <summary>
	/// Per-tab row caches, kept between tab switches so rows are reused rather than instantiated
	/// again. InitItem and InitIAP only ever grow them.
	/// </summary>
	private ShopList[] recommendList;
	private ShopList[] crystalList;
	private ShopList[] bitList;
	private ShopList[] eliteShopList;
	private ShopList[] potionList;
	private ShopList[] augChipList;
	private ShopList[] battleShopList;
	/// <summary>
	/// Rows of the tab that was built last. The next InitItem or InitIAP call hides every entry
	/// here before enabling its own rows, which matters because several tabs share the vertical
	/// container.
	/// </summary>
	private ShopList[] currentActiveList;

	/// <summary>
	/// Purchase in progress. These are filled by SetDataPopUp and the Buy* methods, changed by
	/// MinBuy and MaxBuy, and read by BuyItem and the OnBoughtItem* callbacks, so they must not
	/// change between the request and its callback.
	/// </summary>
	private string buyItemId;
	private P_Item toItem;
	private P_Item fromItem;
	/// <summary>
	/// Total cost of the current quantity: valueBuy times fromItemQuantity, recomputed at each
	/// stepper change.
	/// </summary>
	private int priceItem;
	private int valueOwned;
	private int valueBuy;
	/// <summary>
	/// Cost of one step of toItemQuantity units, taken from the shop row's FromQuantity.
	/// </summary>
	private int fromItemQuantity;
	private string fromItemId;
	/// <summary>
	/// Units added or removed by one press of MaxBuy or MinBuy, and the smallest quantity MinBuy
	/// allows.
	/// </summary>
	private int toItemQuantity;

	// BUY POPUP STUFF
	[SerializeField]
	private GameObject buyPopUp;
	[SerializeField]
	private RectTransform buyPopUpFrame;

	[SerializeField]
	private Image popUpBuyFromIcon;
	[SerializeField]
	private Image popUpItemIcon;
	[SerializeField]
	private TextMeshProUGUI popUpOwned;
	[SerializeField]
	private TextMeshProUGUI popUpValueBuy;
	[SerializeField]
	private TextMeshProUGUI popUpPrice;
	[SerializeField]
	private TextMeshProUGUI popUpItemName;
	[SerializeField]
	private TextMeshProUGUI popUpItemDescription;

	/// <summary>
	/// Highlight objects for the left tab buttons, indexed in tab order: 0 Recommend through 6
	/// BattleShop, as used by OpenTab.
	/// </summary>
	[SerializeField]
	private GameObject[] glowButton;

	bool isIAPInited = false;

    [SerializeField]
    private GameObject purchasedPopUp;
	[SerializeField]
	private RectTransform framePurchasedPopUp;
	[SerializeField]
	private GameObject popupDimmer;

	[SerializeField]
	private TextMeshProUGUI labelItemName;
	[SerializeField]
	private TextMeshProUGUI labelItemQuantity;
	[SerializeField]
	private Image itemGet;

	[Header("New Icon")]
	public GameObject notificationRecommend;
	public GameObject notificationElite;

	[SerializeField]
	private RectTransform itemBuyInfo;
	[SerializeField]
	private GameObject changeValue;

	[SerializeField]
	private TextMeshProUGUI labelValueBattleToken;
	[SerializeField]
	private TextMeshProUGUI labelTokenDesc;
	[SerializeField]
	private GameObject tokenDescBox;

	/// <summary>
	/// Turns on only the highlight at the given index and turns off all others; an index outside
	/// the array turns every highlight off.
	/// </summary>
	private void SetGlowButton(int button)
	{
		for (int i = 0; i < glowButton.Length; i++)
		{
			if (i == button)
			{
				glowButton[i].SetActive(true);
			}else
			{
				glowButton[i].SetActive(false);
			}
		}
	}
	/// <summary>
	/// Opens the buy popup for one shop row, paid with fromItem. The branch is chosen by
	/// fromItem.id, and each branch compares a different balance with the row's FromQuantity: Bit,
	/// Crystal, or the battle token count. If the balance is enough, the purchase fields are filled
	/// and the popup is shown; otherwise a message popup offers to go and get more. For any other
	/// id, only the back button and the stepper visibility are changed. isOneItem is not read.
	/// </summary>
	public void SetDataPopUp(P_Shop toItem, P_Item fromItem, bool isOneItem, bool isCanChangeValue)
	{
		// This binding is replaced again inside OpenBuyPopUp; if no branch opens the popup, it
		// stays bound to CloseBuyPopUp.
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate { 
			CloseBuyPopUp();
		});

		// The quantity stepper and the owned count are shown only when the quantity may change.
		// BuyBit passes false, so crystal-to-Bit buys have a fixed quantity.
		changeValue.SetActive(isCanChangeValue);

		popUpOwned.gameObject.SetActive(isCanChangeValue);

		// user BIT
		DataManager dataManager = SingletonMonoBehaviour<DataManager>.Instance;

		// Paying-item id whose branch checks UserDataManager.Bit; the next two ids check Crystal
		// and the battle token count.
		if (fromItem.id == "IM001")
		{
			if (UserDataManager.Bit >= toItem.FromQuantity)
			{
				buyItemId = toItem.ID;
	
				this.toItem = DataViewManager.Instance.GetItemByID(toItem.ToID);
				// Read after this.toItem is set, because CheckOwnedValue classifies the catalog
				// item rather than the shop row.
				valueOwned = CheckOwnedValue(this.toItem);

				this.fromItem = fromItem;
				toItemQuantity = toItem.ToQuantity;
				valueBuy = toItemQuantity;
				fromItemQuantity = toItem.FromQuantity;


				// Starts at one step. For example, ToQuantity 5 and FromQuantity 20 give valueBuy
				// 5 and priceItem 100. The guard above only compared the balance with 20, which is
				// why BuyItem checks priceItem again at confirm time.
				priceItem = valueBuy * fromItemQuantity;
				fromItemId = fromItem.id;

				// Any -1 owned value is shown as 0.
				if (valueOwned == -1)
				{
					valueOwned = 0;
				}	

				popUpBuyFromIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(fromItem.id);
				popUpItemIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(toItem.ToID);

				popUpOwned.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned").ToUpper() + ": " + valueOwned.ToString();
				popUpValueBuy.text = valueBuy.ToString();
				popUpPrice.text = priceItem.ToString();

				// Name and description are written 0.1 s later by coroutines, after OpenBuyPopUp
				// has already activated the popup.
				StartCoroutine(SetTextUI(popUpItemName, this.toItem.name));
				StartCoroutine(SetTextMesh(popUpItemDescription, this.toItem.description));

				OpenBuyPopUp();
			}
			else if (UserDataManager.Bit < toItem.FromQuantity)
			{
                // On Yes, the message popup calls ShowBit, which switches the shop to the Bit tab.
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
				dataManager.GetLabel("lbl_not_enough_bit"),
				dataManager.GetLabel("lbl_get_more_bit"),
				dataManager.GetLabel("lbl_yes"),
				dataManager.GetLabel("lbl_no"),
                ShowBit, true, true);
			}
		}
		else if (fromItem.id == "IM087")
		{

			if (UserDataManager.Crystal >= toItem.FromQuantity)
			{
				buyItemId = toItem.ID;
	
				this.toItem = DataViewManager.Instance.GetItemByID(toItem.ToID);
				this.fromItem = fromItem;

				valueOwned = CheckOwnedValue(this.toItem);

				toItemQuantity = toItem.ToQuantity;
				valueBuy = toItemQuantity;
				fromItemQuantity = toItem.FromQuantity;

				priceItem = valueBuy * fromItemQuantity;
				fromItemId = fromItem.id;

				if (valueOwned == -1)
				{
					valueOwned = 0;
				}	

				popUpBuyFromIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(fromItem.id);
				popUpItemIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(toItem.ToID);

				popUpOwned.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned").ToUpper() + ": " + valueOwned.ToString();
				popUpValueBuy.text = valueBuy.ToString();
				popUpPrice.text = priceItem.ToString();

				StartCoroutine(SetTextUI(popUpItemName, this.toItem.name));
				StartCoroutine(SetTextMesh(popUpItemDescription, this.toItem.description));

				OpenBuyPopUp();
			}
			else if (UserDataManager.Crystal < toItem.FromQuantity)
			{
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
				dataManager.GetLabel("lbl_not_enough_crystal"),
				dataManager.GetLabel("lbl_get_more_crystal"),
				dataManager.GetLabel("lbl_yes"),
				dataManager.GetLabel("lbl_no"),
                ShowCrystall, true, true);
			}
		}
		else if (fromItem.id == "IM174")
		{
            // Read once and used for both the check and the else-if below.
            var tempToken = UserDataManager.Instance.GetBattleToken();
			if (tempToken >= toItem.FromQuantity)
			{
				buyItemId = toItem.ID;
	
				this.toItem = DataViewManager.Instance.GetItemByID(toItem.ToID);
				this.fromItem = fromItem;

				valueOwned = CheckOwnedValue(this.toItem);

				toItemQuantity = toItem.ToQuantity;
				valueBuy = toItemQuantity;
				fromItemQuantity = toItem.FromQuantity;

				priceItem = valueBuy * fromItemQuantity;
				fromItemId = fromItem.id;

				if (valueOwned == -1)
				{
					valueOwned = 0;
				}	

				popUpBuyFromIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(fromItem.id);
				popUpItemIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(toItem.ToID);

				popUpOwned.text = SingletonMonoBehaviour<DataManager>.Instance.GetLabel("lbl_owned").ToUpper() + ": " + valueOwned.ToString();
				popUpValueBuy.text = valueBuy.ToString();
				popUpPrice.text = priceItem.ToString();

				StartCoroutine(SetTextUI(popUpItemName, this.toItem.name));
				StartCoroutine(SetTextMesh(popUpItemDescription, this.toItem.description));

				OpenBuyPopUp();
			}
			else if (tempToken < toItem.FromQuantity)
			{
                // Without enough tokens, Yes sends the player to the PVP select screen's battle
                // mode instead of a shop tab.
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
				dataManager.GetLabel("lbl_not_enough_token"),
				dataManager.GetLabel("lbl_get_more_token"),
				dataManager.GetLabel("lbl_yes"),
				dataManager.GetLabel("lbl_no"),
                SingletonMonoBehaviour<UIManager>.Instance.GetPVPSelectMode().GoToShadowBattleMode, true, true);
			}
		}
	}

	/// <summary>
	/// Entry point for recommended rows. The balance check uses priceItem against Bit whatever
	/// fromItem is. When it passes, SetDataPopUp overwrites valueBuy and priceItem from the P_Shop
	/// row, so the quantity and price passed here only decide this check and the fields left if the
	/// popup does not open.
	/// </summary>
	public void BuyRecommendItem(string itemId, int quantity, P_Item fromItem, P_Shop toItem, int priceItem)
	{
		DataManager dataManager = SingletonMonoBehaviour<DataManager>.Instance;
		buyItemId = itemId;

		this.toItem = DataViewManager.Instance.GetItemByID(toItem.ToID);

		valueBuy = quantity;
		this.priceItem = priceItem;

		if (UserDataManager.Bit >= priceItem)
		{
			SetDataPopUp(toItem, fromItem, true, true);
		}
		else if (UserDataManager.Bit < priceItem)
		{
			// Closes any open buy popup before the shortage message, which also rebinds back to
			// home.
			CloseBuyPopUp();
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
			dataManager.GetLabel("lbl_not_enough_bit"),
			dataManager.GetLabel("lbl_get_more_bit"),
			dataManager.GetLabel("lbl_yes"),
			dataManager.GetLabel("lbl_no"),
            ShowBit, true, true);
		}
	}

    /// <summary>
    /// Battle shop entry point. It follows the same flow as BuyRecommendItem, but the check is
    /// against the battle token count and a shortage leads to the PVP battle mode.
    /// </summary>
    public void BuyBattleShop(string itemId, int quantity, P_Item fromItem,P_Shop toItem,int priceItem){
        DataManager dataManager = SingletonMonoBehaviour<DataManager>.Instance;
		buyItemId = itemId;

		this.toItem = DataViewManager.Instance.GetItemByID(toItem.ToID);

		valueBuy = quantity;
		this.priceItem = priceItem;

		if (UserDataManager.Instance.GetBattleToken() >= priceItem)
		{
			SetDataPopUp(toItem, fromItem, true, true);
		}
		else if (UserDataManager.Instance.GetBattleToken() < priceItem)
		{
			CloseBuyPopUp();
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
			dataManager.GetLabel("lbl_not_enough_token"),
			dataManager.GetLabel("lbl_get_more_token"),
			dataManager.GetLabel("lbl_yes"),
			dataManager.GetLabel("lbl_no"),
             SingletonMonoBehaviour<UIManager>.Instance.GetPVPSelectMode().GoToShadowBattleMode, true, true);
		}
    }

	/// <summary>
	/// Returns how many of itm the player holds. Categories are tested in order and the first match
	/// decides which user collection is searched. The battle token case reads the quantity of the
	/// catalog item from DataViewManager instead of a user collection. It returns 0 when no
	/// category matches or the lookup gives null.
	/// </summary>
	public int CheckOwnedValue(P_Item itm)
	{
		P_Item helpItem = null;

		if (DataViewManager.Instance.IsValidPotion(itm))
		{
			helpItem = UserDataManager.GetPotionById(itm.id);
		}
		else if (DataViewManager.Instance.IsValidPart(itm))
		{
			helpItem = UserDataManager.GetPartById(itm.id);
		}
		else if (DataViewManager.Instance.IsValidGyroData(itm))
		{
			helpItem = UserDataManager.GetGyroDataById(itm.id);
		}
		else if (DataViewManager.Instance.IsValidBlueprint(itm))
		{
            
			helpItem = UserDataManager.GetBlueprintById(itm.id);
		}
		else if (DataViewManager.Instance.IsValidAugmentationChip(itm))
		{
			helpItem = UserDataManager.GetAugmentationById(itm.id);
		}
		else if (DataViewManager.Instance.IsValidPackItem(itm))
		{
			helpItem = UserDataManager.GetPackById(itm.id);
		}
		else if (DataViewManager.Instance.IsValidBattleToken(itm))
		{
			// Uses the same id that SetDataPopUp and BuyItem treat as the battle-token currency.
			helpItem = DataViewManager.Instance.GetItemByID("IM174");
		}

		if (helpItem != null)
		{
			return helpItem.quantity;
		}
		return 0;
	}
	/// <summary>
	/// Entry point for buying with crystals; toItemQuantity is stored here as well as by
	/// SetDataPopUp. The popup opens with the stepper hidden (isCanChangeValue false), so the
	/// bought amount stays at one step.
	/// </summary>
	public void BuyBit(string itemId, int quantity, P_Item fromItem,P_Shop toItem,int priceItem,int toItemQuantity)
	{
		DataManager dataManager = SingletonMonoBehaviour<DataManager>.Instance;
		buyItemId = itemId;
		this.toItem = DataViewManager.Instance.GetItemByID(toItem.ToID);

		valueBuy = quantity;
		this.priceItem = priceItem;
		this.toItemQuantity = toItemQuantity;

		if (UserDataManager.Crystal >= priceItem)
		{
			SetDataPopUp(toItem, fromItem, true, false);
		}
		else if (UserDataManager.Crystal < priceItem)
		{
			CloseBuyPopUp();
            SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
			dataManager.GetLabel("lbl_not_enough_crystal"),
			dataManager.GetLabel("lbl_get_more_crystal"),
			dataManager.GetLabel("lbl_yes"),
			dataManager.GetLabel("lbl_no"),
            ShowCrystall, true, true);
		}
	}

	/// <summary>
	/// Fills the purchased popup from the fields of the finished purchase (toItem, valueBuy) and
	/// binds back to close it. OnBoughtItem* calls it after the server reply.
	/// </summary>
	public void SetDataPurchasedPopUp()
	{
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate { 
			ClosePurchasedPopUp();
		});

		StartCoroutine(SetTextUI(labelItemName, this.toItem.name));
		// Pack-bit items show no quantity line; their contents are reported by the unpack flow in
		// the workshop.
		if (DataViewManager.Instance.IsPackBit(this.toItem.id))
		{
			labelItemQuantity.text = string.Empty;
		}else{
			StartCoroutine(SetTextUI(labelItemQuantity, this.valueBuy.ToString(), true));
		}
		itemGet.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(this.toItem.id);

		OpenPurchasedPopUp();
	}
	/// <summary>
	/// Writes text after a 0.1 s wait. For a quantity label, the label's GameObject name is used to
	/// look up a UI content template, and text is formatted into it. Otherwise the text is written
	/// in upper case.
	/// </summary>
	private IEnumerator SetTextUI(TextMeshProUGUI label, string text, bool isQuantity = false)
	{
		yield return new WaitForSeconds(.1f);
		if (isQuantity)
		{
			// The lookup key is the label object's name, so renaming that object in the scene
			// changes which template is used.
			string content = X_Client.Instance.DatabaseManager.uis.GetContentByName(label.name);
            string completeText = server.Util.GetFormattedString(content, text);
			label.text = completeText;
		}else{
			label.text = text.ToUpper();
		}
	}

	/// <summary>
	/// Same 0.1 s delay as SetTextUI, but writes the text unchanged, keeping the description's
	/// case.
	/// </summary>
	private IEnumerator SetTextMesh(TextMeshProUGUI label, string text)
	{
		yield return new WaitForSeconds(.1f);
		label.text = text;
	}

	/// <summary>
	/// Shows the purchased popup for an in-app purchase result, using the given item and quantity
	/// rather than the shop purchase fields.
	/// </summary>
	public void OpenPurchasedIAPPopUp(P_Item item, int quantity)
	{
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate {
			ClosePurchasedPopUp();
		});

		// These coroutines run on GameManager rather than this component, so the label update does
		// not need the shop object to be active.
		SingletonMonoBehaviour<GameManager>.Instance.StartCoroutine(SetTextUI(labelItemName, item.name));
		SingletonMonoBehaviour<GameManager>.Instance.StartCoroutine(SetTextUI(labelItemQuantity, quantity.ToString()));
		itemGet.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.id);

		OpenPurchasedPopUp();
	}
	public void playSfxButton()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
	}
	/// <summary>
	/// Each Show* method rebuilds only when switching to a different tab; pressing the current
	/// tab's button does nothing.
	/// </summary>
	public void ShowRecommend()
	{
		if (stateShowed != ShopState.Recommend)
		{
			stateShowed = ShopState.Recommend;
			OpenTab(ShopState.Recommend);
		}
	}

	public void ShowCrystall()
	{
		if (stateShowed != ShopState.Crystall)
		{
			stateShowed = ShopState.Crystall;
			OpenTab(ShopState.Crystall);//change to crystall
		}
	}

    public void ShowBit()
	{
		if (stateShowed != ShopState.Bit)
		{
			stateShowed = ShopState.Bit;
			OpenTab(ShopState.Bit);//change to BIT
		}
	}

	public void ShowEliteShop()
	{
		if (stateShowed != ShopState.Elite)
		{
			stateShowed = ShopState.Elite;
			OpenTab(ShopState.Elite);
		}
	}

	public void ShowPotionShop()
	{
		if (stateShowed != ShopState.Potion)
		{
			stateShowed = ShopState.Potion;
			OpenTab(ShopState.Potion);
		}
	}

	public void ShowAugChip()
	{
		if (stateShowed != ShopState.Augmented)
		{
			stateShowed = ShopState.Augmented;
			OpenTab(ShopState.Augmented);
		}
	}

    public void ShowBattleShop(){
   
		if (stateShowed != ShopState.BattleShop)
		{
			stateShowed = ShopState.BattleShop;
			OpenTab(ShopState.BattleShop);
		}
    }

	/// <summary>
	/// Activates exactly one of the three scroll containers and deactivates the other two.
	/// </summary>
	private void ChangeContainerState(ContainerShopState state)
	{
		switch (state)
		{
			case ContainerShopState.Horizontal:
				horizontalContainer.gameObject.SetActive(true);
				verticalContainer.gameObject.SetActive(false);
				recommendContainer.gameObject.SetActive(false);
				break;

			case ContainerShopState.Vertical:
				horizontalContainer.gameObject.SetActive(false);
				verticalContainer.gameObject.SetActive(true);
				recommendContainer.gameObject.SetActive(false);
				break;
			case ContainerShopState.Recommend:
				horizontalContainer.gameObject.SetActive(false);
				verticalContainer.gameObject.SetActive(false);
				recommendContainer.gameObject.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Enters the shop. The back callbacks are bound to home first, and then the tab named by
	/// stateShowed is opened. That is Recommend by default, and nothing is built if LogOut set it
	/// to None.
	/// </summary>
	public void Show()
	{
		SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback(BackToHome);
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate { BackToHome(); });

		gameObject.SetActive(true);
		// Slides the left buttons in each time the shop opens.
		AnimateLeftBtns();
		OpenTab();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// None is used by LogOut so that no tab counts as shown and every Show* guard passes on the
	/// next call.
	/// </summary>
	public enum ShopState
	{
		None,
		Recommend,
		Crystall,
		Bit,
		Elite,
		Potion,
		Augmented,
		BattleShop
	}

	public enum ContainerShopState
	{
		Horizontal,
		Vertical,
		Recommend
	}

	/// <summary>
	/// Builds or reuses rows for one P_Shop tab. On first use, one row per entry is instantiated
	/// under container. Later calls instantiate only the shortfall, for example 4 cached rows and 6
	/// entries add 2, and then enable the first pShops.Length rows. Extra cached rows stay hidden
	/// because the previously active list was disabled first. The resulting array is returned
	/// through outputItems and becomes currentActiveList.
	/// </summary>
	private void InitItem(P_Shop[] pShops, ShopList[] shopItems, out ShopList[] outputItems, RectTransform container, ShopList prefab)
	{
		if (pShops != null)
		{
			// Hides the previous tab's rows; when the same tab is rebuilt this may be the same
			// array as shopItems.
			if (currentActiveList != null)
			{
				Array.ForEach(currentActiveList, DisableListItem);
			}

			var length = pShops.Length;

			if (shopItems == null)
			{
				shopItems = new ShopList[length];
				for (int i = 0; i < length; i++)
				{
					shopItems[i] = Instantiate(prefab, container);
				}
			}
			else
			{
				if (pShops.Length > shopItems.Length)
				{
					var tmpLst = new List<ShopList>(shopItems);

					var newItemCount = pShops.Length - shopItems.Length;
					for (int i = 0; i < newItemCount; i++)
					{
						tmpLst.Add(Instantiate(prefab, container));
					}

					shopItems = tmpLst.ToArray();
				}

				// Only the cached branch re-enables rows, since they may have been hidden by an
				// earlier tab switch.
				EnableListItem(shopItems, length);
			}
		}

		// RefreshItemData indexes shopItems by pShops' length, which the growth step above keeps
		// in range.
		RefreshItemData(pShops, shopItems, prefab);
		currentActiveList = shopItems;

		outputItems = shopItems;
	}

	/// <summary>
	/// Same build-or-reuse logic as InitItem, for in-app purchase entries, always in the horizontal
	/// container using the horizontal prefab.
	/// </summary>
	private void InitIAP(B_IAP[] pShops, ShopList[] shopItems, out ShopList[] outputItems)
	{
		if (currentActiveList != null)
		{
			Array.ForEach(currentActiveList, DisableListItem);
		}

		var length = pShops.Length;

		if (shopItems == null)
		{
			shopItems = new ShopList[length];
			for (int i = 0; i < length; i++)
			{
				shopItems[i] = Instantiate(shopHorizontalPrefab, horizontalContainer.content);
				// On the first build, each new row is switched to IAP click handling before
				// RefreshIAP fills it.
				shopItems[i].EnableIAPClick();
			}
		}
		else
		{
			if (pShops.Length > shopItems.Length)
			{
				var tmpLst = new List<ShopList>(shopItems);

				var newItemCount = pShops.Length - shopItems.Length;
				for (int i = 0; i < newItemCount; i++)
				{
					tmpLst.Add(Instantiate(shopHorizontalPrefab, horizontalContainer.content));
				}

				shopItems = tmpLst.ToArray();
			}

			EnableListItem(shopItems, length);
		}

		RefreshIAP(pShops, shopItems);
		currentActiveList = shopItems;

		outputItems = shopItems;
	}

	/// <summary>
	/// Confirms the purchase shown in the buy popup. The branch is chosen by the paying item id
	/// stored in fromItemId, and the balance is checked again against priceItem, which MaxBuy may
	/// have raised. If it is enough, the request goes to GameManager with the matching
	/// OnBoughtItem* callback, the loading overlay is shown and the popup closes; otherwise a
	/// shortage message is shown.
	/// </summary>
	public void BuyItem()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
		// user BIT
		DataManager dataManager = SingletonMonoBehaviour<DataManager>.Instance;
		if (fromItemId == "IM001")
		{
		if (UserDataManager.Bit >= priceItem)
			{
				// The request uses buyItemId and valueBuy; the local deduction only happens in the
				// callback.
				SingletonMonoBehaviour<GameManager>.Instance.BuyItem(buyItemId, valueBuy, OnBoughtItemWithBit);
				SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
				CloseBuyPopUp();
			}
			else if (UserDataManager.Bit < priceItem)
			{
				CloseBuyPopUp();
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
				dataManager.GetLabel("lbl_not_enough_bit"),
				dataManager.GetLabel("lbl_get_more_bit"),
				dataManager.GetLabel("lbl_yes"),
				dataManager.GetLabel("lbl_no"),
                ShowBit, true, true);
			}
		}
		else if (fromItemId == "IM087")
		{
			if (UserDataManager.Crystal >= priceItem)
			{
				SingletonMonoBehaviour<GameManager>.Instance.BuyItem(buyItemId, valueBuy, OnBoughtItemWithCrystal);
				SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
				CloseBuyPopUp();
			}
			else if (UserDataManager.Crystal < priceItem)
			{
				CloseBuyPopUp();
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
				dataManager.GetLabel("lbl_not_enough_crystal"),
				dataManager.GetLabel("lbl_get_more_crystal"),
				dataManager.GetLabel("lbl_yes"),
				dataManager.GetLabel("lbl_no"),
                ShowCrystall, true, true);
			}
		}else if (fromItemId == "IM174")
		{
			if (UserDataManager.Instance.GetBattleToken() >= priceItem)
			{
				SingletonMonoBehaviour<GameManager>.Instance.BuyItem(buyItemId, valueBuy, OnBoughtItemWithToken);
				SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
				CloseBuyPopUp();
			}
			else if (UserDataManager.Instance.GetBattleToken() < priceItem)
			{
				CloseBuyPopUp();
                SingletonMonoBehaviour<UIManager>.Instance.ShowMessagePopUp(
				dataManager.GetLabel("lbl_not_enough_token"),
				dataManager.GetLabel("lbl_get_more_token"),
				dataManager.GetLabel("lbl_yes"),
				dataManager.GetLabel("lbl_no"),
                SingletonMonoBehaviour<UIManager>.Instance.GetPVPSelectMode().GoToShadowBattleMode, true, true);
			}
		}
	}
	/// <summary>
	/// Lowers the quantity by one step and recomputes the price. For example, a step of 5 at 20 per
	/// step takes valueBuy from 15 to 10 and priceItem to 200. At one step (valueBuy 5) the press
	/// is refused with the negative sound.
	/// </summary>
	public void MinBuy()
	{
		if (valueBuy > toItemQuantity)
		{
			valueBuy = valueBuy - toItemQuantity;

			popUpValueBuy.text = valueBuy.ToString();

			priceItem = valueBuy * fromItemQuantity;

			popUpPrice.text = priceItem.ToString();
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
		}
		else
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
		}
	}

	/// <summary>
	/// Raises the quantity by one step while it is under 99. The check uses the value before the
	/// step, so with a step of 10 a value of 95 becomes 105. The price is recomputed as valueBuy
	/// times fromItemQuantity.
	/// </summary>
	public void MaxBuy()
	{
		if (valueBuy < 99)
		{
			valueBuy = valueBuy + toItemQuantity;

			popUpValueBuy.text = valueBuy.ToString();

			priceItem = valueBuy * fromItemQuantity;

			popUpPrice.text = priceItem.ToString();
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
		}
		else
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
		}
	}

	/// <summary>
	/// Server callback for a Bit purchase. It hides the loading overlay, subtracts priceItem from
	/// the local Bit balance, adds valueBuy of toItem to the workshop inventory and opens the
	/// purchased popup. tx is not read.
	/// </summary>
	private void OnBoughtItemWithBit(P_TxShop tx)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.buy_coin);
		SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
		UserDataManager.SubstractBit(priceItem);

		SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().RefreshInventory(this.toItem, this.valueBuy);
		SetDataPurchasedPopUp();
	}

	/// <summary>
	/// Crystal purchase callback. Pack-bit items are not added to the inventory; they are used
	/// immediately through GameManager.DoUseItem, with the workshop's Unpacked as the result
	/// handler.
	/// </summary>
	private void OnBoughtItemWithCrystal(P_TxShop tx)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.buy_coin);
		SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
		UserDataManager.SubstractCrystal(priceItem);
		if (!DataViewManager.Instance.IsPackBit(this.toItem.id))
		{
			SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().RefreshInventory(this.toItem, this.valueBuy);
		}
        else
        {
            var workShopUIMgr = SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop();
            // Set before DoUseItem so the workshop treats the coming result as an unpack.
            workShopUIMgr.doUserActivity = UiWorkshopMenu.DoUserActivity.Unpack;
            SingletonMonoBehaviour<GameManager>.Instance.DoUseItem(this.toItem.id, workShopUIMgr.Unpacked);
        }
		
		SetDataPurchasedPopUp();
	}

	/// <summary>
	/// Battle-token purchase callback, with the same inventory-or-unpack split as the crystal
	/// callback.
	/// </summary>
	private void OnBoughtItemWithToken(P_TxShop tx)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.buy_coin);
		SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);
		UserDataManager.SubstractBattleToken(priceItem);
		if (!DataViewManager.Instance.IsPackBit(this.toItem.id))
		{
			SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().RefreshInventory(this.toItem, this.valueBuy);
		}
        else
        {
            var workShopUIMgr = SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop();
            workShopUIMgr.doUserActivity = UiWorkshopMenu.DoUserActivity.Unpack;
            SingletonMonoBehaviour<GameManager>.Instance.DoUseItem(this.toItem.id, workShopUIMgr.Unpacked);
        }
		
		SetDataPurchasedPopUp();
	}

	/// <summary>
	/// Fills each row from its P_Shop entry; the third SetData argument is true only for rows built
	/// from the vertical prefab.
	/// </summary>
	private void RefreshItemData(P_Shop[] pShops, ShopList[] shopItems, ShopList list)
	{
		for (int i = 0, n = pShops.Length; i < n; i++)
		{
			if (list == shopVerticalPrefab)
			{
				shopItems[i].SetData(this, pShops[i], true);
			}
			else
			{
				shopItems[i].SetData(this, pShops[i], false);
			}
		}
	}

	/// <summary>
	/// Fills the first iap.Length rows; shopItems must be at least that long, which InitIAP
	/// ensures.
	/// </summary>
	private void RefreshIAP(B_IAP[] iap, ShopList[] shopItems)
	{
		for (int i = 0, n = iap.Length; i < n; i++)
		{
			shopItems[i].SetDataIAP(iap[i]);
		}
	}

	private void DisableListItem(ShopList listItem)
	{
		listItem.gameObject.SetActive(false);
	}

	/// <summary>
	/// Enables only the first length rows; rows past that stay as they are.
	/// </summary>
	private void EnableListItem(ShopList[] items, int length)
	{
		for (int i = 0; i < length; i++)
		{
			items[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Slides each left button from x -220 to x -5 in 0.1 s, keeping its y and z. Button i starts i
	/// * 0.05 s later, so button 3 starts after 0.15 s.
	/// </summary>
	private void AnimateLeftBtns()
	{
		int i = 0;  
		for (int n = leftBtnRectTransform.Length; i < n; i++)
		{
			Vector3 pos = new Vector3(0, leftBtnRectTransform[i].localPosition.y, leftBtnRectTransform[i].localPosition.z);

	        // Holds the button at -220 for 0.1 s so it stays off its resting place until its
	        // delayed slide-in begins.
	        LeanTween.move(leftBtnRectTransform[i], new Vector3(-220, pos.y, pos.z), 0.1f)
	        .setFrom(new Vector3(-220, pos.y, pos.z));

	        LeanTween.move(leftBtnRectTransform[i], new Vector3(-5, pos.y, pos.z), 0.1f)
	        .setDelay(i * 0.05f)
	        .setFrom(new Vector3(-220, pos.y, pos.z));
		}
	}

	private void BackToHome()
	{
		SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Home, true);
	}

	/// <summary>
	/// Moves the buy popup under the UIManager canvas as its last child so it draws above other
	/// canvas children. It then plays a scale-up from 0 to 1.1 over 0.2 s, a settle back to 1 after
	/// that, and a 0.3 s fade-in.
	/// </summary>
	public void OpenBuyPopUp()
	{
		// Back is cleared while the popup is set up and rebound to CloseBuyPopUp at the end of
		// this method.
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(null);
		SingletonMonoBehaviour<UIManager>.Instance.makeDimmerForPopup();

		buyPopUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
		buyPopUp.transform.SetAsLastSibling();
		buyPopUp.SetActive(true);

        LeanTween.scale(buyPopUpFrame, new Vector3(1.1f, 1.1f, 1.1f), 0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(0f, 0f, 0f));

        LeanTween.scale(buyPopUpFrame, new Vector3(1f, 1f, 1f), 0.2f)
        .setDelay(0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1.1f, 1.1f, 1.1f));

        LeanTween.alpha(buyPopUpFrame, 1f, 0.3f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(0f, 0f, 0f));

		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate {
			CloseBuyPopUp();
		});
	}

	/// <summary>
	/// Returns the buy popup under this menu, plays the shrink and fade-out, and deactivates it
	/// after 0.3 s. Back is rebound to go home.
	/// </summary>
	public void CloseBuyPopUp()
	{
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate { 
			BackToHome();
		});

		SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
		buyPopUp.transform.SetParent(gameObject.transform);
		buyPopUp.transform.SetAsLastSibling();


        LeanTween.scale(buyPopUpFrame, new Vector3(1.1f, 1.1f, 1f), 0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1f, 1f, 1f));

        LeanTween.scale(buyPopUpFrame, new Vector3(.3f, .3f, .3f), 0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1.1f, 1.1f, 1.1f));        

        LeanTween.alpha(buyPopUpFrame, 0f, 0.3f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1f, 1f, 1f));

		// The coroutine runs on this component, so the shop object must be active for the popup to
		// be deactivated.
		StartCoroutine(closeBuyPopUpAnimate());
	}

	/// <summary>
	/// Waits the same 0.3 s as the fade-out before hiding the popup.
	/// </summary>
	private IEnumerator closeBuyPopUpAnimate()
	{
		yield return new WaitForSeconds(.3f);
		buyPopUp.SetActive(false);
	}
	
	/// <summary>
	/// Moves the dimmer and then the purchased popup to the end of the canvas, in that order, so
	/// the popup draws above the dimmer. It then plays the same overshoot-and-fade as the buy popup
	/// and refreshes the battle token label after the purchase.
	/// </summary>
	public void OpenPurchasedPopUp()
	{
		popupDimmer.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);
		purchasedPopUp.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.canvas.transform);

		popupDimmer.transform.SetAsLastSibling();
		purchasedPopUp.transform.SetAsLastSibling();

		popupDimmer.SetActive(true);
		purchasedPopUp.SetActive(true);

        LeanTween.scale(framePurchasedPopUp, new Vector3(1.1f, 1.1f, 1.1f), 0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(0f, 0f, 0f));

        LeanTween.scale(framePurchasedPopUp, new Vector3(1f, 1f, 1f), 0.2f)
        .setDelay(0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1.1f, 1.1f, 1.1f));

        LeanTween.alpha(framePurchasedPopUp, 1f, 0.3f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(0f, 0f, 0f));

		labelValueBattleToken.text = UserDataManager.Instance.GetBattleToken().ToString();
	}
	/// <summary>
	/// Reverses OpenPurchasedPopUp. The dimmer is hidden at once, while the popup is deactivated
	/// 0.3 s later, after its fade-out.
	/// </summary>
	public void ClosePurchasedPopUp()
	{
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate { 
			BackToHome();
		});

		SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();
		popupDimmer.transform.SetParent(gameObject.transform);
		purchasedPopUp.transform.SetParent(gameObject.transform);

		popupDimmer.transform.SetAsLastSibling();
		purchasedPopUp.transform.SetAsLastSibling();

		popupDimmer.SetActive(false);

        LeanTween.scale(framePurchasedPopUp, new Vector3(1.1f, 1.1f, 1f), 0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1f, 1f, 1f));

        LeanTween.scale(framePurchasedPopUp, new Vector3(.3f, .3f, .3f), 0.2f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1.1f, 1.1f, 1.1f));        

        LeanTween.alpha(framePurchasedPopUp, 0f, 0.3f)
        .setEase(LeanTweenType.easeInOutSine)
        .setFrom(new Vector3(1f, 1f, 1f));

		StartCoroutine(closePurchasedPopUpAnimate());
	}

	private IEnumerator closePurchasedPopUpAnimate()
	{
		yield return new WaitForSeconds(.3f);
		purchasedPopUp.SetActive(false);
	}

	/// <summary>
	/// Clears the shown tab so that after the next login Show builds nothing and the first Show*
	/// call rebuilds its tab.
	/// </summary>
	public void LogOut()
	{
		stateShowed = ShopState.None;
	}

	/// <summary>
	/// Builds the tab named by stateShowed; the state argument is not read. Each case sets the glow
	/// index, chooses the container, fetches that tab's items, builds rows into the tab's cache and
	/// scrolls to the start. A vertical position of 1 is the top, and a horizontal position of 0 is
	/// the left edge.
	/// </summary>
	private void OpenTab(ShopState state = ShopState.Recommend)
	{
		// Each tab switch closes the token tooltip.
		tokenDescBox.SetActive(false);
		switch (stateShowed)
		{
			case ShopState.Recommend:
				SetGlowButton(0);
				ChangeContainerState(ContainerShopState.Recommend);
				P_Shop[] recommend = DataViewManager.Instance.GetShopItems(ShopTab.Recommend);
				// recommendList is passed in and also receives the result, so a grown array
				// replaces the cached one.
				InitItem(recommend, recommendList, out recommendList, recommendContainer.content, shopRecommendPrefab);
				recommendContainer.verticalNormalizedPosition = 1;
				stateShowed = ShopState.Recommend;
				// An empty recommend list shows the empty-state label; every other tab hides it.
				if (recommend.Length == 0)
				{
					labelEmptyRecommendItem.SetActive(true);
				}else if (recommend.Length > 0)
				{
					labelEmptyRecommendItem.SetActive(false);
				}
				break;

			case ShopState.Crystall:
				labelEmptyRecommendItem.SetActive(false);
				SetGlowButton(1);
				ChangeContainerState(ContainerShopState.Horizontal);
				// The crystal tab lists in-app purchase products instead of P_Shop rows, so it
				// goes through InitIAP.
				B_IAP[] iap = DataViewManager.Instance.GetIAPItems();
				InitIAP(iap, crystalList, out crystalList);
				horizontalContainer.horizontalNormalizedPosition = 0;
				stateShowed = ShopState.Crystall;
				break;

			case ShopState.Bit:
				labelEmptyRecommendItem.SetActive(false);
				SetGlowButton(2);
				ChangeContainerState(ContainerShopState.Horizontal);
				P_Shop[] Bit = DataViewManager.Instance.GetShopItems(ShopTab.Bit);
				InitItem(Bit, bitList, out bitList, horizontalContainer.content, shopHorizontalPrefab);
				horizontalContainer.horizontalNormalizedPosition = 0;
				stateShowed = ShopState.Bit;
				break;

			case ShopState.Elite:
				labelEmptyRecommendItem.SetActive(false);
				SetGlowButton(3);
				ChangeContainerState(ContainerShopState.Vertical);
				P_Shop[] eliteShop = DataViewManager.Instance.GetShopItems(ShopTab.EliteShop);
				InitItem(eliteShop, eliteShopList, out eliteShopList, verticalContainer.content, shopVerticalPrefab);
				verticalContainer.verticalNormalizedPosition = 1;
				stateShowed = ShopState.Elite;
				break;

			case ShopState.Potion:
				labelEmptyRecommendItem.SetActive(false);
				SetGlowButton(4);
				ChangeContainerState(ContainerShopState.Vertical);
				P_Shop[] potion = DataViewManager.Instance.GetShopItems(ShopTab.Potion);
				InitItem(potion, potionList, out potionList, verticalContainer.content, shopVerticalPrefab);
				verticalContainer.verticalNormalizedPosition = 1;
				stateShowed = ShopState.Potion;
				break;

			case ShopState.Augmented:
				labelEmptyRecommendItem.SetActive(false);
				SetGlowButton(5);
				ChangeContainerState(ContainerShopState.Vertical);
				P_Shop[] augChip = DataViewManager.Instance.GetShopItems(ShopTab.AugChip);
				InitItem(augChip, augChipList, out augChipList, verticalContainer.content, shopVerticalPrefab);
				verticalContainer.verticalNormalizedPosition = 1;
				stateShowed = ShopState.Augmented;
				break;
            case ShopState.BattleShop:
                labelEmptyRecommendItem.SetActive(false);
                SetGlowButton(6);
                ChangeContainerState(ContainerShopState.Vertical);
                P_Shop[] arenaShop = DataViewManager.Instance.GetShopItems(ShopTab.BatlleShop);
                InitItem(arenaShop, battleShopList, out battleShopList, verticalContainer.content, shopVerticalPrefab);
                verticalContainer.verticalNormalizedPosition = 1;
                stateShowed = ShopState.BattleShop;
                break;
        }
		// Back from any tab returns home.
		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(delegate {
			BackToHome();
		});

		labelValueBattleToken.text = UserDataManager.Instance.GetBattleToken().ToString();
	}

	/// <summary>
	/// Toggles the battle token tooltip and fills its text from the token item's catalog
	/// description each time it opens.
	/// </summary>
	public void SetActiveToolTipToken()
	{
		if (tokenDescBox.activeInHierarchy)
		{
			tokenDescBox.SetActive(false);
		}else{
			labelTokenDesc.text = DataViewManager.Instance.GetItemByID("IM174").description;
			tokenDescBox.SetActive(true);
		}
	}
}
