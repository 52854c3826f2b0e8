/*
 * Shows the help overlay page for the screen named by helpState, reports the tap to Analytic and
 * binds the device back button to Hide. Hide closes every page, removes the popup dimmer, tells
 * the tutorial manager during the tutorial, and gives back handling to the home screen or the
 * header.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiHelp : MonoBehaviour
{
    [SerializeField]
    private Transform container;

    [SerializeField]
    private GameObject[] menu;
		
	public HelpState helpState;
	/// <summary>
	/// Show indexes menu with (int)helpState, so the menu array must follow this enum's order, with
	/// None at element 0.
	/// </summary>
	public enum HelpState
	{
		None,
		home,
		workshop,
		gyropedia,
		preview,
		shop,
		achievement,
		selectMode,
		daily,
		leaderboard,
		selectPveMode,
		selectPvpMode,
		pveStageSelection,
		social,
		Shadow
	}

    public void DeactivateAll()
    {
        for (int i = 0; i < menu.Length; i++)
        {
            menu[i].gameObject.SetActive(false);
        }

    }

    public void Show()
    {
        gameObject.SetActive(true);

        for (int i = 0; i < menu.Length; i++)
        {
			menu [(int)helpState].SetActive (true);
        }

		Analytic.Instance.SendTapHelpMenu (helpState);

        transform.SetAsLastSibling();
        // Back now closes help; Hide later hands back control depending on whether the home screen
        // is active.
        SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Hide);
    }

    public void Hide()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.back_button);
        DeactivateAll();

        gameObject.SetActive(false);

        SingletonMonoBehaviour<UIManager>.Instance.RemoveDimmerForPopup();

        if (SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
        {
            // Lets the tutorial continue once help has been closed.
            SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.OnCloseHelp();
        }
        
        if (SingletonMonoBehaviour<UIManager>.Instance.GetHomeUI().gameObject.activeInHierarchy)
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.CheckBackOnHome);
        } else
        {
            SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().OnBtnBackClicked);
        }
    }

}
