/*
 * Shows a single in-app purchase offer and lets the player buy it or opt out of seeing it again.
 * Whether the popup may appear is kept in UIManager for each origin: c_offerPopupStatus for the
 * shop and s_offerPopupStatus for the start button. SetData decides visibility and fills the view,
 * and while the popup is shown the device back button calls Hide.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class UiOfferPopup : MonoBehaviour
{
  #region Inspector
  [SerializeField] private Toggle dontShowToggle;
  [SerializeField] private Image iconItem;
  [SerializeField] private TextMeshProUGUI nameItem;
  [SerializeField] private TextMeshProUGUI descItem;
  [SerializeField] private TextMeshProUGUI priceItem;
  #endregion Inspector

  /// <summary>
  /// SKU of the last offer shown; BuyItem purchases this value.
  /// </summary>
  private string id;
  private bool isFromShop;
  
  /// <summary>
  /// Checking the toggle stores false for the popup's origin, so later SetData calls from that
  /// origin hide the popup and return.
  /// </summary>
  public void ToggleChange()
  {
    if(isFromShop)
      SingletonMonoBehaviour<UIManager>.Instance.c_offerPopupStatus = !dontShowToggle.isOn;
    else
      SingletonMonoBehaviour<UIManager>.Instance.s_offerPopupStatus = !dontShowToggle.isOn;
  }

  public void SetToggle(bool _isOn)
  {
    dontShowToggle.isOn = _isOn;
  }

  /// <summary>
  /// When the origin's status is off, the popup is hidden and nothing else changes, so id keeps its
  /// earlier value. Otherwise the toggle is reset to unchecked, the icon is looked up by SKU and
  /// the price string comes from IapManager.
  /// </summary>
  public void SetData(B_IAP iap, bool _isFromShop)
  {
    isFromShop = _isFromShop;
    // when open offer popup from shop
    if(_isFromShop && !SingletonMonoBehaviour<UIManager>.Instance.c_offerPopupStatus)
    {
      this.gameObject.SetActive(false);
      return;
    }

    // when open offer popup from start button
    if(!_isFromShop && !SingletonMonoBehaviour<UIManager>.Instance.s_offerPopupStatus)
    {
      this.gameObject.SetActive(false);
      return;
    }

    this.id = iap.SKU;
    this.gameObject.SetActive(true);
    SetToggle(false);
    this.iconItem.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(iap.SKU);
    this.nameItem.text = iap.Name;
    this.descItem.text = iap.Description;
    this.priceItem.text = IapManager.Instance.GetProductLocalPrice(iap.SKU);

    SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Hide);
  }

  /// <summary>
  /// Does nothing if already inactive; otherwise it restores UIManager.CheckBackOnHome as the
  /// back-button handler that SetData replaced.
  /// </summary>
  public void Hide()
  {
    if(this.gameObject.activeInHierarchy)
    {
      SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
      this.gameObject.SetActive(false);
      SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
    }
  }

  public void BuyItem()
  {
    SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
    SingletonMonoBehaviour<GameManager>.Instance.BuyIAP(this.id);
  }
}
