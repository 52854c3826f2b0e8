/*
 * Shows one leaderboard row. SetData stores the player's position, name, rating and win and loss
 * counts, fills the labels and tier badge, and plays a scale-in whose delay grows with position.
 * Start sets the row to zero scale so it stays invisible until the tween scales it up. Clicking
 * sends an inspect request for the name shown in the label.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ListLeaderboard : MonoBehaviour
{
    int count;
    int avatarId;
    public string name;
    int rating;
    int rank;
    int win;
    int lose;

    [SerializeField]
    TextMeshProUGUI labelNumberCount;
    [SerializeField]
    Image avatarIcon;
    [SerializeField]
    TextMeshProUGUI labelName;
    [SerializeField]
    TextMeshProUGUI labelRating;
    [SerializeField]
    Image rankIcon;
    [SerializeField]
    TextMeshProUGUI labelRankValue;
    [SerializeField]
    TextMeshProUGUI labelWin;
    [SerializeField]
    TextMeshProUGUI labelLose;
    [SerializeField]
    GameObject isPlayerLine;
    [SerializeField]
    GameObject bottomLine;

    private void Start()
    {
        transform.localScale = new Vector3(0, 0, 0);
    }


    public void SetData(int count, int avatarId, string name, int rating, int win, int lose)
    {
        this.count = count;
        this.name = name;
        this.rating = rating;
        this.rank = rank;
        this.win = win;
        this.lose = lose;

        // The delay is count/10 seconds, so row 1 starts after 0.1 s and row 10 after 1 s; each
        // row grows from (0.5, 1.1, 1) to full size over 0.1 s.
        LeanTween.scale(gameObject, new Vector3(1, 1, 1), 0.1f).setDelay(count / 10f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(0.5f, 1.1f, 1));
        labelNumberCount.text = "" + count;
        DataViewManager.Instance.GetRatingPVPTier(rating, labelRankValue, rankIcon);
        this.avatarId = avatarId;
        string tempAvatarIconName = SingletonMonoBehaviour<UIManager>.Instance.GetAvatarIconName(avatarId);
        avatarIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(tempAvatarIconName);
        labelName.text = name;
        labelRating.text = "" + rating;
        labelWin.text = "" + win;
        labelLose.text = "" + lose;

        bottomLine.SetActive(false);

        // Avatar offsets alternate, with even positions at X -200 and odd at -160, giving a zigzag
        // down the list.
        if (count % 2 == 0)
        {

            avatarIcon.rectTransform.localPosition = new Vector2(-200, 0);
        }
        else
        {
            avatarIcon.rectTransform.localPosition = new Vector2(-160, 0);
        }

        // The local player's row is found by comparing the name with the stored nickname, so
        // another player with the same name would also be highlighted.
        if (name == UserDataManager.Nickname)
        {
            isPlayerLine.SetActive(true);
        }
        else
        {
            isPlayerLine.SetActive(false);
        }

        // Rows from position 10 on show the bottom line; it is switched off first so a reused row
        // starts without it.
        if (count >= 10)
        {
            bottomLine.SetActive(true);
        }

        // Filling any row clears the player-info flag and turns the dimmer off.
        SingletonMonoBehaviour<GameManager>.Instance.isPlayerInfo = false;
        SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().UseDimmer(false);
    }

    public void ClickPlayerInfo()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.menu_button);
        SingletonMonoBehaviour<GameManager>.Instance.isPlayerInfo = true;
        // Unlike the chat row, this inspect leaves the dimmer off.
        SingletonMonoBehaviour<UIManager>.Instance.GetUIPlayerInfo().UseDimmer(false);
        X_Client.Instance.CommandManager.DoSocial(Enums.SOCIAL_COMMAND.INSPECT, -1, -1, labelName.text);
        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
    }
}
