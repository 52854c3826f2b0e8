/*
 * Drives the gameplay HUD: names and icons, skill and potion buttons, buffs, health and charge
 * bars, and timed labels. SetData configures the HUD from the player and enemy P_Gyro values and
 * then calls SetAimButton. The health and charge updates only write while UIManager's gameplay UI
 * is active in the hierarchy. Several effects are coroutines with fixed delays: the 0.1-second
 * basic-attack flag and the 3-second item and start labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CnControls;
using System.Collections;

using System.Collections.Generic;

public class UiGameplayTutorial : MonoBehaviour
{
    [SerializeField] GameObject headerUI;
    [SerializeField] GameObject basicAttackUI;
    [SerializeField] GameObject skillUI;
    [SerializeField] GameObject ItemUI;
    [SerializeField] GameObject popUpLabel;

    [SerializeField] TextMeshProUGUI lblPlayerName;
    [SerializeField] TextMeshProUGUI lblEnemyName;
    [SerializeField] Image playerIcon;
    [SerializeField] Image enemyIcon;
    public SensitiveJoystick joystick;
    public GameObject arrowJoystick;
    [SerializeField] GameObject[] skillButton;
    [SerializeField] GameObject[] lockIconSkill;
    public Image[] skillIcon;
    public Text[] skillCoolDown;
    [SerializeField] Image[] equippedItemIcon;
    public TextMeshProUGUI lblTimerGameplay;
    [SerializeField] GameObject startAnimation;
    [SerializeField] GameObject ItemUsedAnimation;
    [SerializeField] GyroStatUI playerStat;
    [SerializeField] GyroStatUI enemyStat;
    [SerializeField] Transform playerBuffContainer;
    [SerializeField] Transform enemyBuffContainer;
    [SerializeField] BuffList buffListPrefab;
    public SensitiveJoystick[] skillJoystick;
    /// <summary>
    /// A short pulse: true for about 0.1 seconds after UseBasicAttack, then reset by
    /// AfterUseBasicAtatck.
    /// </summary>
    public bool onBasicAttakUsed = false;

    public RectTransform frontBasicAttack;
    public RectTransform frontFirstSkill;
    public RectTransform frontSecondSkill;
    public RectTransform frontThirdSkill;
    public GameObject leftJoystick;

    /// <summary>
    /// A target of -1 puts the buff in the player's container; any other value puts it in the
    /// enemy's. The icon comes from DataViewManager using value, stat and duration.
    /// </summary>
    public void SetBuff(int value, string stats, float duration, int target)
    {
        string buffIcon = DataViewManager.Instance.GetBuffIcon(value, stats, duration);
        BuffList buff = null;

        if (target == -1)
        {
            buff = Instantiate(buffListPrefab, playerBuffContainer);
            buff.SetData(buffIcon, duration, target);
        }
        else
        {
            buff = Instantiate(buffListPrefab, enemyBuffContainer);
            buff.SetData(buffIcon, duration, target);
        }
    }

    public void SetData(P_Gyro pg, P_Gyro eg)
    {
        ResourceManager res = SingletonMonoBehaviour<ResourceManager>.Instance;

        lblPlayerName.text = UserDataManager.Nickname;
        lblEnemyName.text = eg.name;
        playerIcon.sprite = res.GetSprite(pg.id);
        enemyIcon.sprite = res.GetSprite(eg.id);

        // Skill counts of 1 to 3 pick a button layout. Any other count leaves the buttons as they
        // were, while the icon loop below still runs for each skill.
        if (pg.skills.Length == 1)
        {
            setGyro1SkillButton();
        }
        else if (pg.skills.Length == 2)
        {
            setGyro2SkillButton();
        }
        else if(pg.skills.Length == 3)
        {
            setGyro3SkillButton();
        }
        // skillIcon needs at least as many entries as the gyro has skills, or an
        // IndexOutOfRangeException is thrown.
        for (int i = 0; i < pg.skills.Length; i++)
        {
            skillIcon[i].sprite = res.GetSprite(pg.skills[i].id);
        }

        // One icon per equipped potion, matched by index, so equippedItemIcon needs at least that
        // many slots.
        N_Item[] items = UserDataManager.PotionEquipped;
        int itemsCount = items.Length;
        for (int i = 0; i < itemsCount; i++)
        {
            equippedItemIcon[i].sprite = res.GetSprite(items[i].ItemID);
        }

        SetAimButton(pg);
    }

    /// <summary>
    /// Action 1 gives a skill joystick a movement range of 50 and action 2 a range of 1; any other
    /// action keeps the existing range. Joystick index i matches skill index i.
    /// </summary>
    public void SetAimButton(P_Gyro pg)
    {
        for (int i = 0; i < pg.skills.Length; i++)
        {
            int skillAction = pg.skills[i].action;
            if (skillAction == 1)
            {
                skillJoystick[i].MovementRange = 50;
            }
            else if (skillAction == 2)
            {
                skillJoystick[i].MovementRange = 1;
            }
        }
    }

    /// <summary>
    /// With one skill only the first button shows and both lock icons are on; two skills clear the
    /// first lock, and three skills clear both.
    /// </summary>
    public void setGyro1SkillButton()
    {
        skillButton[0].SetActive(true);
        skillButton[1].SetActive(false);
        skillButton[2].SetActive(false);
        lockIconSkill[0].SetActive(true);
        lockIconSkill[1].SetActive(true);
    }

    public void setGyro2SkillButton()
    {
        skillButton[0].SetActive(true);
        skillButton[1].SetActive(true);
        skillButton[2].SetActive(false);
        lockIconSkill[0].SetActive(false);
        lockIconSkill[1].SetActive(true);
    }

    public void setGyro3SkillButton()
    {
        skillButton[0].SetActive(true);
        skillButton[1].SetActive(true);
        skillButton[2].SetActive(true);
        lockIconSkill[0].SetActive(false);
        lockIconSkill[1].SetActive(false);
    }

    /// <summary>
    /// The health and charge writes are skipped whenever UIManager's gameplay UI is inactive in the
    /// hierarchy.
    /// </summary>
    public void UpdateHealthUI(float playerHealth, float enemyHealth)
    {
        if (SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.activeInHierarchy)
        {
            playerStat.UpdateHealth(playerHealth);
            enemyStat.UpdateHealth(enemyHealth);
        }
    }

    public void UpdateChargeUI(float playerCharge, float enemyCharge)
    {
        if (SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.activeInHierarchy)
        {
            playerStat.UpdateCharge(playerCharge);
            enemyStat.UpdateCharge(enemyCharge);
        }
    }

    /// <summary>
    /// Turns the start label on, shows the HUD and hides the item-used label. StartLabelAnimation
    /// must be started separately to hide the start label after 3 seconds.
    /// </summary>
    public void Show()
    {
        startAnimation.SetActive(true);
        this.gameObject.SetActive(true);
        ItemUsedAnimation.SetActive(false);
        startAnimation.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
    public void Pause()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.Pause);
    }

    public void UseBasicAttack()
    {
        onBasicAttakUsed = true;
        StartCoroutine(AfterUseBasicAtatck());
    }

    IEnumerator AfterUseBasicAtatck()
    {
        yield return new WaitForSeconds(0.1f);
        onBasicAttakUsed = false;
    }

    /// <summary>
    /// Both potion buttons show the same item-used label for 3 seconds; the potion effect itself is
    /// not applied here.
    /// </summary>
    public void UseFirstPotion()
    {
        StartCoroutine(ShowItemLabelUsedAnimation());
    }
    public void UseSecondPotion()
    {
        StartCoroutine(ShowItemLabelUsedAnimation());
    }
    /// <summary>
    /// Public coroutine: callers must pass it to StartCoroutine for the 3-second hide to run.
    /// </summary>
    public IEnumerator StartLabelAnimation()
    {
        yield return new WaitForSeconds(3f);
        startAnimation.SetActive(false);
    }
    IEnumerator ShowItemLabelUsedAnimation()
    {
        ItemUsedAnimation.SetActive(true);
        yield return new WaitForSeconds(3f);
        ItemUsedAnimation.SetActive(false);
    }
    public void DebugWin()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.Win);
    }
    public void DebugLose()
    {
        SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.Lose);
    }
}
