/*
 * Fills one shop row either from a shop offer in SetData or from an in-app product in SetDataIAP,
 * and routes the buy button to the matching purchase path. SetData looks up the offered item and
 * its cost item in the data view, shows price and icons, and keeps a per-offer "seen" flag in
 * PlayerPrefs for the notification badge. ClickBtn chooses between IAP, unit and item purchases
 * from the flags and IDs left by whichever setup ran last.
 */
using UnityEngine;
using System.Collections;
using server;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class ShopList : MonoBehaviour {
	private UiShopMenu shopMenu;
	private P_Shop pshop;
	private P_Item pItem;
	private string id;
	private string nameLabel;
	private string description;
	private int quantity;
	private int toQuantity;
	private string price;
	private string itemId;
	private string fromItem;
	private P_Item toPItemId;
	[SerializeField]
	private Image itemIcon;
	[SerializeField]
	private TextMeshProUGUI lblPriceFromItem;
	[SerializeField]
	private TextMeshProUGUI lblPriceIAP;
	[SerializeField]
	private TextMeshProUGUI lblDescription;
	[SerializeField]
	private TextMeshProUGUI lblItemName;
	[SerializeField]
	private Button button;
	[SerializeField]
	private Image fullyEvolved;
	[SerializeField]
	private Button buttonBuyIap;
	[SerializeField]
	private GameObject buttonBuyItemFrom;
	[SerializeField]
	private Image buyFromIcon;
	[SerializeField]
	private GameObject notification;
	/// <summary>
	/// isIAP and isUnit choose the ClickBtn branch; savedString is the PlayerPrefs key for the seen
	/// flag and stays null outside tabs 1 and 4; openedInt holds that flag.
	/// </summary>
	string shopItemId;
	bool isIAP;
	bool isUnit;
	string savedString;
	int openedInt;
	/// <summary>
	/// On showing the row again, hides the badge once the offer has been seen, except during the
	/// tutorial.
	/// </summary>
	private void OnEnable()
	{
		if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial && notification != null && openedInt >= 1)
		{
			notification.SetActive(false);
		}
	}
	public void SetData(UiShopMenu shopMenu,P_Shop item,bool isUnit)
	{
		savedString = null;
		// Only tabs 1 and 4 track the flag, keyed by a prefix plus the offer's open date, so an
		// offer with a new open date shows the badge again.
		if(item.ShopTabID == 1){
			savedString = NotificationManager.SHOP_RECOMMEND + item.DateOpen;
			openedInt = PlayerPrefs.GetInt(savedString,0);
		}else if(item.ShopTabID == 4){
			savedString = NotificationManager.SHOP_ELITE + item.DateOpen;
			openedInt = PlayerPrefs.GetInt(savedString,0);
		}

		isIAP = false;
		this.isUnit = isUnit;
		pshop = item;

		fromItem = item.FromID;
		toQuantity = item.ToQuantity;
		pItem = DataViewManager.Instance.GetItemByID(fromItem);
		toPItemId = DataViewManager.Instance.GetItemByID(item.ToID);

		id = toPItemId.id;
		nameLabel = toPItemId.name.ToUpper();
		quantity = item.FromQuantity;

		Sprite icon = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(id);
		itemIcon.sprite = icon;
		lblItemName.text = nameLabel;
		// For this target ID the amount goes in front of the name, so 500 gives "500 NAME", and
		// the description is hidden.
		if (toPItemId.id == "IM001")
		{
			lblItemName.text = toQuantity.ToString() + " " + nameLabel;
		}
		// The cost quantity is written after SetPriceLabel's 0.1 s delay.
		StartCoroutine(SetPriceLabel(lblPriceFromItem,quantity.ToString()));
		shopItemId = item.ID;
		if (toPItemId.id != "IM001"){
			if (lblDescription != null)
			{
				lblDescription.gameObject.SetActive(true);
				lblDescription.text = toPItemId.description;
			}
		}else{
			lblDescription.gameObject.SetActive(false);
		}
		this.shopMenu = shopMenu;
		if (buttonBuyIap != null)
		{
			buttonBuyIap.gameObject.SetActive(false);
		}
		if (buttonBuyItemFrom != null)
		{
			buttonBuyItemFrom.SetActive(true);
			buyFromIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(fromItem);
		}
		if (notification != null)
		{		
			if(openedInt >= 1){
				notification.SetActive(false);
			}else if(openedInt <= 0){
				notification.SetActive(true);
			}
		}
		// The badge was set above from the stored value; the row now counts as seen and is saved,
		// so the next SetData for this offer hides the badge.
		openedInt = 1;
		if (savedString != null)
		{
			PlayerPrefs.SetInt(savedString,openedInt);
		}
	}

	/// <summary>
	/// Items is read as "itemId,quantity"; fewer than two comma parts make items[1] throw. The icon
	/// falls back to the item's sprite when the SKU gives none or gives the sprite named a1.
	/// </summary>
	public void SetDataIAP(B_IAP bIAP)
	{
		isIAP = true;
		id = bIAP.SKU;
		nameLabel = bIAP.Name;
		description = bIAP.Description;

		string[] items = new string[2];
		items = bIAP.Items.Split(new string[] { "," }, System.StringSplitOptions.None);
		quantity = int.Parse(items[1]);
		itemId = items[0];
		Sprite itemFrom = null;
		lblItemName.text = nameLabel.ToUpper();
	
		Sprite icon = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(id);

		if (icon == null || icon.name == "a1")
		{
			icon = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(itemId);
		}
		
		itemIcon.sprite = icon;
		
		StartCoroutine(SetPriceLabel(lblPriceIAP,IapManager.Instance.GetProductLocalPrice(id)));
		
		lblDescription.gameObject.SetActive(true);
		lblDescription.text = description;
		if (buttonBuyIap != null)
		{
			buttonBuyIap.gameObject.SetActive(true);
		}
		if (buttonBuyItemFrom != null)
		{
			buttonBuyItemFrom.SetActive(false);
		}
	}

	/// <summary>
	/// Adds ClickBtn to the IAP button; Start wires only the main button.
	/// </summary>
	public void EnableIAPClick()
	{
		buttonBuyIap.onClick.AddListener(ClickBtn);
	}

	IEnumerator SetPriceLabel(TextMeshProUGUI label,string price)
	{
		yield return new WaitForSeconds(0.1f);
		label.text = price;
	}

	private void BuyItem()
	{
		shopMenu.SetDataPopUp(pshop, pItem, false, true);
	}

	private void BuyOneItem()
	{
		shopMenu.BuyRecommendItem(pshop.ID, toQuantity, pItem, pshop, quantity);
	}

	private void BuyWithToken()
	{
		shopMenu.BuyBattleShop(pshop.ID, toQuantity, pItem, pshop, quantity);
	}

	private void BuyBit()
	{
		shopMenu.BuyBit(pshop.ID, 1, pItem, pshop, quantity, pshop.ToQuantity);
	}


	private void Start()
	{
		button.onClick.AddListener(ClickBtn);
	}

	/// <summary>
	/// IAP takes priority, then unit. Otherwise the cost item decides: IM001 calls
	/// BuyRecommendItem; IM087 uses BuyBit for targets IM088 through IM092 and BuyRecommendItem for
	/// other targets; IM174 calls BuyBattleShop. Any other cost item does nothing.
	/// </summary>
	private void ClickBtn()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
		if (isIAP)
		{
			SingletonMonoBehaviour<GameManager>.Instance.BuyIAP(id);
		}
		else if(isUnit){
		 	BuyItem();
		}else{
			if (fromItem == "IM001")
			{
				BuyOneItem();
			}
			else if (fromItem == "IM087")
			{
                if (toPItemId.id == "IM088")
                {
                    BuyBit();
                }
                else if (toPItemId.id == "IM089")
                {
                    BuyBit();
                }
                else if (toPItemId.id == "IM090")
                {
                    BuyBit();
                }
                else if (toPItemId.id == "IM091")
                {
                    BuyBit();
                }
                else if (toPItemId.id == "IM092")
                {
                    BuyBit();
                }
				else { 
                    BuyOneItem();
			    }
		    }
		    if (fromItem == "IM174")
		    {
			    BuyWithToken();
		    }
		}
	}
}
