/*
 * Fills the leaderboard panel from a list of ranked players. SetData clears the old rows, builds
 * one row from the prefab per entry, shows the panel with a short scale and fade-in, and takes
 * over the header and device back buttons. SetRankPlayer separately shows the player's own rating
 * and tier icon.
 */
using PRIRONOR.ThirdParty;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UiLeaderBoard
/// </summary>
public class UiLeaderBoard : MonoBehaviour
{
    [SerializeField] private GameObject gradientWhite;
    [SerializeField] private RectTransform gradientWhiteRectTransform;
    [SerializeField] private RectTransform[] labelRectTransform;
    [SerializeField] private ListLeaderboard listLeaderboardPrefab;
    /// <summary>
    /// Serialized, but SetData replaces it with a new array sized to the incoming list.
    /// </summary>
    [SerializeField] private ListLeaderboard[] listLeaderboards;
    [SerializeField] private RectTransform containerListLeaderboard;
    [SerializeField] private TextMeshProUGUI labelValueRankPlayer;
    [SerializeField] private Image iconRankPlayer;
    private N_ShadowBattleInformation[] listPlayer;
    /// <summary>
    /// Hands control back to UIManager, which is registered as both the header and device back
    /// handler while the panel is open.
    /// </summary>
    public void Back()
    {
        SingletonMonoBehaviour<UIManager>.Instance.BackFromLeaderboard();
    }

    public void SetRankPlayer()
    {
        // The rating is read twice: once for the label and once to pick the tier icon.
        labelValueRankPlayer.text = UserDataManager.Instance.GetRating().ToString();
        DataViewManager.Instance.GetRatingPVPTier(UserDataManager.Instance.GetRating(), null, iconRankPlayer);
    }


    /// <summary>
    /// SetData
    /// </summary>
    /// <param name="info"></param>
    public void SetData(N_ShadowBattleInformations info)
    {
        // A null info or null Collections does nothing, so the panel keeps its current rows and
        // visibility.
        if (info != null)
        {
            if(info.Collections != null)
            {
                SingletonMonoBehaviour<GameManager>.Instance.ShadowBattlegetInfoPlayer();
                // Old rows are destroyed before the new list is stored, so repeated calls never
                // stack rows; an empty Collections shows the panel with no rows.
                ClearLeaderboard();

                listPlayer = info.Collections;

                gameObject.SetActive(true);
                // The gradient shrinks its width from 1.4 to 1 over 0.2 seconds while the labels
                // fade in from alpha 0 over 0.4 seconds.
                LeanTween.scale(gradientWhite, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutSine)
                    .setFrom(new Vector3(1.4f, 1f, 1f));

                if (labelRectTransform != null)
                {
                    for (int i = 0; i < labelRectTransform.Length; i++)
                    {
                        if(labelRectTransform[i] != null)
                        {
                            LeanTween.alpha(labelRectTransform[i], 1f, 0.4f).setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0f, 0f, 0f));
                        }
                    }
                }

                SingletonMonoBehaviour<UIManager>.Instance.SetBtnBackCallback(Back);
                SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Back);
                listLeaderboards = new ListLeaderboard[info.Collections.Length];

                for (int i = 0; i < listLeaderboards.Length; i++)
                {
                    // Each row is parented under the container, so the container's layout decides
                    // its place.
                    listLeaderboards[i] =
                        Instantiate(
                            listLeaderboardPrefab,
                            containerListLeaderboard);
                    bool isNeedLine = false;
                    if (i == listLeaderboards.Length - 1)
                    {
                        isNeedLine = true;
                    }

                    listLeaderboards[i].SetData(listPlayer[i].RankingPosition,
                        listPlayer[i].AvatarIconName, listPlayer[i].Nickname,
                        listPlayer[i].Rating, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Hide
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// RefreshLeaderboard
    /// </summary>
    public void RefreshLeaderboard()
    {
        ClearLeaderboard();
    }

    /// <summary>
    /// ClearLeaderboard
    /// </summary>
    public void ClearLeaderboard()
    {
        // Null checks let this run before any data arrives or several times in a row; afterwards
        // both arrays are null until the next SetData.
        if (listLeaderboards != null)
        {
            for (int i = 0; i < listLeaderboards.Length; i++)
            {
                if (listLeaderboards[i] != null)
                {
                    Destroy(listLeaderboards[i].gameObject);
                }
            }
        }

        listPlayer = null;
        listLeaderboards = null;
    }
}
