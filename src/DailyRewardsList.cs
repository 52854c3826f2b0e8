/*
 * Shows one day's tile in the daily login list and opens the reward popup for that day. SetData
 * reads the current time and the day's date, fills the day number and icon, and builds parallel
 * item and quantity arrays; OnClick passes those arrays and both times to UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Globalization;

public class DailyRewardsList : MonoBehaviour
{
    N_Item[] items;
    P_Item[] pItems;
    int[] quantityRewards;
    [SerializeField] Image rewardIcon;
    [SerializeField] GameObject checkmark;
    [SerializeField] TextMeshProUGUI count;
    [SerializeField] GameObject line;
    [SerializeField] Button thisButton;
    DateTime timeNow;
    DateTime timeReward;

    public void SetData(int countDay, N_DailyLogin dailyLogin)
    {
        timeNow = GUtil.JavaTimestampToDate(Convert.ToInt64(X_Client.Instance.currentTime));
        // ParseExact throws FormatException unless Date is exactly yyyy-MM-dd; the parsed value is
        // midnight of that day.
        timeReward = DateTime.ParseExact(dailyLogin.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);

        items = dailyLogin.rewards;

        // Every pass writes the same label and icon, so the tile ends up showing the last reward's
        // sprite.
        for (int i = 0; i < items.Length; i++)
        {
            count.text = countDay.ToString();
            rewardIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(items[i].ItemID);
        }

        // The checkmark is only ever hidden here, and only when the reward date is still ahead of
        // now. On the reward day itself timeNow is not earlier, so the checkmark keeps its prefab
        // state.
        if (timeNow < timeReward)
        {
            checkmark.SetActive(false);
        }

        // pItems[i] and quantityRewards[i] describe the same reward as items[i].
        pItems = new P_Item[items.Length];
        quantityRewards = new int[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            pItems[i] = DataViewManager.Instance.GetItemByID(items[i].ItemID);
            quantityRewards[i] = items[i].Quantity;
        }
    }

    public void OnClick()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
        
        SingletonMonoBehaviour<UIManager>.Instance.ShowRewardPopUp(UiRewardPopup.PopupState.DailyReward, 
                                                                   UiRewardPopup.OnMenuState.DailyMenu, 
                                                                   items.Length, 
                                                                   pItems,
                                                                   quantityRewards);
        SingletonMonoBehaviour<UIManager>.Instance.SetRewardPopupTime(timeReward, timeNow);
    }
}
