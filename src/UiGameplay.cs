/*
 * Runs the in-battle HUD. SetData resets the screen for each new fight: names, icons, the skill
 * layout for the player's skill count, potion slots from the user's equipped potions, cleared
 * buffs and the battle log. Gameplay code then pushes health, charge, signal and buff changes
 * through the public methods. The basic attack and potion handlers pass the action on to
 * GameplayManager or GameManager, then start one-second coroutines that restart themselves to
 * count a cooldown down before re-enabling the button. Buff icons are tracked per side by icon
 * name, where target or index -1 means the player and any other value means the enemy. LeanTween
 * sequences play the battle-start countdown and the gauntlet phase banners.
 */
using CnControls;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;

public class UiGameplay : MonoBehaviour
{
	[SerializeField] GyroStatUI playerStatsUI;
	[SerializeField] GyroStatUI enemyStatsUI;

	[SerializeField] GameObject headerUI;
	[SerializeField] GameObject basicAttackUI;
	[SerializeField] GameObject skillUI;
	[SerializeField] GameObject ItemUI;
	[SerializeField] GameObject popUpLabel;
	
	//-- Parent
	[Header("Battle Start")]
	[SerializeField] GameObject signBattleMode;
	//-- Battle Start
	[SerializeField] RectTransform signBattleLbl3;
	[SerializeField] RectTransform signBattleLbl2;
	[SerializeField] RectTransform signBattleLbl1;
	[SerializeField] RectTransform signBattleLblStart;
	[Header("Gauntlet phase 1")]
	[SerializeField] GameObject signGauntletModePhase1;
	//-- Phase 1
	[SerializeField] RectTransform signGauntletLbl3;
	[SerializeField] RectTransform signGauntletLbl2;
	[SerializeField] RectTransform signGauntletLbl1;
	[SerializeField] RectTransform signGauntletLblStart;
	[Header("Gauntlet phase 2")]
	[SerializeField] GameObject signGauntletModePhase2;
	//-- Phase 2
	[SerializeField] RectTransform signGauntletPhase2Animate;
	[Header("Gauntlet phase 3")]
	[SerializeField] GameObject signGauntletModePhase3;
	// -- Phase 3
	[SerializeField] RectTransform signGauntletPhase3Animate;
	[Header("Gauntlet warning")]
	[SerializeField] GameObject signGauntletModePhaseWarning;
	// -- Phase 4
	[SerializeField] RectTransform signGauntletWarningLblWarning;
	[SerializeField] RectTransform signGauntletWarningRight;
	[SerializeField] RectTransform signGauntletWarningLeft;
	[SerializeField] RectTransform signGauntletWarningTop;
	[SerializeField] RectTransform signGauntletWarningBottom;
	[SerializeField] Button pauseButton;

	[SerializeField] GameObject[] potionsObject;
	/// <summary>
	/// Potions used in the current battle. SetData resets it to 0, and in normal mode the third use
	/// hides both potion slots.
	/// </summary>
	int potionUsed;

	[SerializeField] Button[] potionButton;
	[SerializeField] TextMeshProUGUI potionName;
	[SerializeField] TextMeshProUGUI[] potionCooldwn;
	[SerializeField] TextMeshProUGUI[] labelpotionValue;
	
	[SerializeField] TextMeshProUGUI lblPlayerName;
	[SerializeField] TextMeshProUGUI lblEnemyName;
	[SerializeField] Image playerIcon;
	[SerializeField] Image enemyIcon;

	public CnControls.SensitiveJoystick joystick;
	public GameObject arrowJoystick;

	[SerializeField] GameObject[] skillButton;
	[SerializeField] Button basicAttackButton;
	[SerializeField] GameObject[] lockIconSkill;
	public Image[] skillIcon;
	[SerializeField] Image basicAttackIcon;
	public TextMeshProUGUI[] skillCoolDown;
	[SerializeField] TextMeshProUGUI basicAttackCollDownLabel;
	[SerializeField] Image[] equippedPotionIcon;
	public TextMeshProUGUI lblTimerGameplay;
	[SerializeField] GameObject ItemUsedAnimation;

	[SerializeField] GyroStatUI playerStat;
	[SerializeField] GyroStatUI enemyStat;

	[SerializeField] Transform playerBuffContainer;
	[SerializeField] Transform enemyBuffContainer;

	[SerializeField] BuffList buffListPrefab;

	/// <summary>
	/// Rebuilt as a new array on every add or remove. It is null until the first buff of a battle,
	/// and SetData sets it back to null.
	/// </summary>
	BuffList[] buffListPlayer;
	BuffList[] buffListEnemy;

	public SensitiveJoystick[] skillJoystick;

	/// <summary>
	/// Basic attack cooldown in whole seconds. SetData sets it to 5 and UseBasicAttack passes it to
	/// CollDownBasicAttack.
	/// </summary>
	int basicAttackColldown;
	public RectTransform frontBasicAttack;
	public RectTransform[] frontSkill;

	public GameObject leftJoystick;

	/// <summary>
	/// Filled from UserDataManager.PotionEquipped. Index i here is the same slot as potionButton,
	/// potionCooldwn, equippedPotionIcon and labelpotionValue at i.
	/// </summary>
	N_Item[] potionEquipped;

	/// <summary>
	/// Remaining quantity per slot, shown on labelpotionValue and lowered by one per use.
	/// isPotionReady is false while a slot is cooling down or was never shown.
	/// </summary>
	int[] potionValue;
	bool[] isPotionReady;
	public GameObject battleLogFrame;
	[SerializeField] TextMeshProUGUI battleLog;
	/// <summary>
	/// Accumulated battle log text. SetBattleLog puts two newlines before each entry.
	/// </summary>
	string log;

	[SerializeField] Image signal;
	[SerializeField] GameObject noSignal;
	[SerializeField] TextMeshProUGUI lblLatency;
	[SerializeField] ParticleSystem signalFx;
	[SerializeField] Image batteryFill;

	/// <summary>
	/// Four overlay objects that SetMuteSkill switches together and SetData hides.
	/// </summary>
	[SerializeField] GameObject[] muteSkill;
	/// <summary>
	/// A latency of 0 means no connection: the no-signal marker shows and the icon takes the color
	/// UIManager returns for 500. The label text and its color, plus the particle color, change
	/// only while this object is active in the hierarchy, because the text is written through a
	/// coroutine.
	/// </summary>
	public void SetSignal (int latency)
	{
		if(latency == 0){
			noSignal.SetActive(true);
			signal.color = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(500);
		}else{
			noSignal.SetActive(false);
			signal.color = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(latency);
		}

		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine(SetLatency(latency));
			lblLatency.color = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(latency);
			signalFx.startColor = SingletonMonoBehaviour<UIManager>.Instance.GetSignalColor(latency);
		}
	}

	/// <summary>
	/// Writes the latency number 0.1 seconds later; the value 0 is shown as is.
	/// </summary>
	IEnumerator SetLatency (int latency)
	{
		yield return new WaitForSeconds(0.1f);
		lblLatency.text = latency.ToString(); 
	}

	public GameObject GetHeaderUI()
	{
		return headerUI;
	}

	public GameObject GetBasicAttack()
	{
		return basicAttackUI;
	}

	public GameObject GetSkillUI()
	{
		return skillUI;
	}

	public GameObject GetItemUI()
	{
		return ItemUI;
	}

	public GameObject GetPopUpLabel()
	{
		return popUpLabel;
	}

	public Button GetPauseButton()
	{
		return pauseButton;
	}

	/// <summary>
	/// DataViewManager builds an icon name from value, stats and duration. If CheckBuff finds no
	/// entry with that name for the side, a BuffList is created under that side's container and
	/// appended to the side's array. A repeat of an icon already shown for that side is ignored
	/// rather than refreshed.
	/// </summary>
	public void SetBuff(int value, string stats, float duration, int target)
	{
		string buffIcon = DataViewManager.Instance.GetBuffIcon(value, stats, duration);
		
		BuffList buff = null;

		if(target == -1)
		{
			if(CheckBuff(target, buffIcon))
			{
				buff = Instantiate(buffListPrefab, playerBuffContainer);
				buff.SetData(buffIcon, duration, target);

				// The array is grown by copying it into a List, adding the new buff and converting
				// back.
				List<BuffList> tempBuffList = null;

				if(buffListPlayer == null)
				{
					tempBuffList = new List<BuffList>();
					tempBuffList.Add(buff);
				}
				else{
					tempBuffList = new List<BuffList>(buffListPlayer);
					tempBuffList.Add(buff);
				}
				buffListPlayer = tempBuffList.ToArray();
			}
		}
		else
		{
			if(CheckBuff(target, buffIcon))
			{
				buff = Instantiate(buffListPrefab, enemyBuffContainer);
				buff.SetData(buffIcon, duration, target);

				List<BuffList> tempBuffList = null;

				if(buffListEnemy == null)
				{
					tempBuffList = new List<BuffList>();
					tempBuffList.Add(buff);
				}
				else{
					tempBuffList = new List<BuffList>(buffListEnemy);
					tempBuffList.Add(buff);
				}

				buffListEnemy = tempBuffList.ToArray();
			}
		}
	}
	
	/// <summary>
	/// Scans the side's array (index -1 for player, else enemy) for an entry whose icon name
	/// matches the given buff. On a match it rebuilds the array without this exact instance, since
	/// List.Remove compares references. The BuffList GameObject itself is not destroyed here.
	/// </summary>
	public void DestroyBuff(BuffList buffList, int index)
	{
		List<BuffList> tempBuffList = null;

		if(index == -1)
		{
			if(buffListPlayer != null)
			{
				for (int i = 0; i < buffListPlayer.Length; i++)
				{
					if(buffList.GetBuffIconName() == buffListPlayer[i].GetBuffIconName())
					{
						if (buffListPlayer[i] != null && buffListPlayer != null)
						{
							tempBuffList = new List<BuffList>(buffListPlayer);
							tempBuffList.Remove(buffList);
							buffListPlayer = tempBuffList.ToArray();
						}
					}
				}
			}
		}else{
			if(buffListEnemy != null)
			{
				for (int i = 0; i < buffListEnemy.Length; i++)
				{
					if(buffList.GetBuffIconName() == buffListEnemy[i].GetBuffIconName())
					{
						if (buffListEnemy[i] != null && buffListEnemy != null)
						{
							tempBuffList = new List<BuffList>(buffListEnemy);
							tempBuffList.Remove(buffList);
							buffListEnemy = tempBuffList.ToArray();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns false only when the side's array already holds an entry whose icon name equals buff.
	/// A null array means no buffs yet, so it returns true.
	/// </summary>
	bool CheckBuff(int index, string buff)
	{
		if(index == -1)
		{	if(buffListPlayer != null)
			{
				for (int i = 0; i < buffListPlayer.Length; i++)
				{
					if(buff == buffListPlayer[i].GetBuffIconName())
						return false;
				}
				return true;
			}
		}else {
			if(buffListEnemy != null)
			{
				for (int i = 0; i < buffListEnemy.Length; i++)
				{
					if(buff == buffListEnemy[i].GetBuffIconName())
						return false;
				}
				return true;
			}
		}
		return true;
	}

	/// <summary>
	/// Sets the text after 0.1 seconds; the caller must run it through StartCoroutine.
	/// </summary>
	IEnumerator _SetText(TextMeshProUGUI textField, string content)
	{
		yield return new WaitForSeconds(0.1f);
		textField.text = content;
	}

	/// <summary>
	/// Resets the HUD for a battle between pg (the player) and eg (the enemy). The player name
	/// label reads UserDataManager.GyroEquipped, while the player icon and skills come from pg.
	/// </summary>
	public void SetData(P_Gyro pg, P_Gyro eg)
	{
		SetSignal(SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().latencyPing);

		var comp = SingletonMonoBehaviour<ResourceManager>.Instance;
		StartCoroutine(_SetText(lblPlayerName, UserDataManager.GyroEquipped.name.ToUpper()));
		StartCoroutine(_SetText(lblEnemyName, eg.name.ToUpper()));
		playerIcon.sprite = comp.GetSprite(pg.id);
		enemyIcon.sprite = comp.GetSprite(eg.id);

		// Both potion slots start hidden; the potion block below shows again only the slots that
		// pass its checks.
		potionButton[0].gameObject.SetActive(false);
		potionButton[1].gameObject.SetActive(false);
		potionCooldwn[0].gameObject.SetActive(false);
		potionCooldwn[1].gameObject.SetActive(false);

		// Puts the basic attack back to ready: full-color icon, enabled button and empty countdown
		// label.
		basicAttackIcon.color = new Color32(255,255,255,255);
		basicAttackButton.enabled = true;
		basicAttackCollDownLabel.text = string.Empty;
		P_Skill basicAttack = DataManager.GetSkillByID("SH043");
		basicAttackColldown = 5;
		potionUsed = 0;
		pauseButton.enabled = true;
		pauseButton.gameObject.SetActive(true);

		playerStat.RefreshFillAmount();
		enemyStat.RefreshFillAmount();

		// Destroy takes effect at the end of the frame, so GetChildCount stays the same while
		// these index loops run over the old buff icons.
		buffListPlayer = null;
		buffListEnemy = null;
		for (int i = 0; i < skillCoolDown.Length; i++) 
		{
			skillCoolDown[i].gameObject.SetActive(false);
			skillCoolDown[i].text = string.Empty;
		}

		for (int i = 0; i < playerBuffContainer.GetChildCount(); i++)
		{
			Destroy(playerBuffContainer.GetChild(i).gameObject);
		}

		for (int i = 0; i < enemyBuffContainer.GetChildCount(); i++)
		{
			Destroy(enemyBuffContainer.GetChild(i).gameObject);
		}

		// One, two or three skills choose the button layout; any other count leaves the buttons as
		// they were. The icon loop needs skillIcon to have at least pg.skills.Length entries.
		if(pg.skills.Length == 1)
			setGyro1SkillButton();
		else if(pg.skills.Length == 2)
			setGyro2SkillButton();
		else if(pg.skills.Length == 3)
			setGyro3SkillButton();

		for (int i = 0; i < pg.skills.Length; i++) 
		{
			skillIcon[i].sprite = comp.GetSprite(pg.skills[i].id);
		}

		// muteSkill must hold at least four entries.
		for (int i = 0; i < 4; i++) 
		{
			muteSkill[i].SetActive(false);
		}

		// Potion slots are set up only outside the tutorial. A slot shows when its item ID is not
		// empty, its equipped Quantity is above 0, and the user's inventory holds that potion with
		// quantity above 0. The count shown is the inventory quantity. Slots that fail these
		// checks keep isPotionReady false, so UsePotion ignores them.
		if(SingletonMonoBehaviour<GameManager>.Instance.isTutorial == false)
		{
			var potions = UserDataManager.PotionEquipped;
			if(potions.Length > 0)	{
				potionEquipped = UserDataManager.PotionEquipped;
				int count = potionEquipped.Length;
				isPotionReady = new bool[count];
				potionValue = new int[count];
				for (int i = 0; i < count; i++) {
					if(potionEquipped[i].ItemID != string.Empty && potionEquipped[i].Quantity > 0 && UserDataManager.GetPotionById(potionEquipped[i].ItemID) != null)
					{
						if(UserDataManager.GetPotionById(potionEquipped[i].ItemID).quantity > 0)
						{
							equippedPotionIcon[i].sprite = comp.GetSprite(potionEquipped[i].ItemID);
							equippedPotionIcon[i].color = new Color32(255,255,255,255);
							potionButton[i].gameObject.SetActive(true);
							potionButton[i].enabled = true;
							isPotionReady[i] = true;

							potionValue[i] = UserDataManager.GetPotionById(potionEquipped[i].ItemID).quantity;
							StartCoroutine(SetLabelValue(labelpotionValue[i], potionValue[i].ToString()));
						}
					}
				}
			}
		}

		// Appending an empty entry to an empty log leaves the log as two newlines, which clears
		// the visible text.
		log = string.Empty;
		StartCoroutine(SetBattleLog(log));

		SetAimButton(pg);
	}

	/// <summary>
	/// Shows or hides all four skill mute overlays together.
	/// </summary>
	public void SetMuteSkill(bool isEnabled)
	{
		for (int i = 0; i < 4; i++) 
		{
			muteSkill[i].SetActive(isEnabled);
		}
	}

	public void SetToTutorial()
	{
		potionButton[0].gameObject.SetActive(false);
		potionButton[1].gameObject.SetActive(false);
		potionCooldwn[0].gameObject.SetActive(false);
		potionCooldwn[1].gameObject.SetActive(false);			
	}

	/// <summary>
	/// Unlike SetData, sets the enemy name at once with no 0.1 second delay.
	/// </summary>
	public void SetEnemyData(P_Gyro eg)
	{
		var comp = SingletonMonoBehaviour<ResourceManager>.Instance;
		lblEnemyName.text = eg.name.ToUpper();
		enemyIcon.sprite = comp.GetSprite(eg.id);
	} 

	/// <summary>
	/// Skills whose action is 1 or 2 get a joystick MovementRange of 1; other action values leave
	/// the range unchanged.
	/// </summary>
	public void SetAimButton(P_Gyro pg)
	{
		for (int i = 0; i < pg.skills.Length; i++)
		{
			if(pg.skills[i].action == 1)
				skillJoystick[i].MovementRange = 1f;
			else if(pg.skills[i].action == 2)
				skillJoystick[i].MovementRange = 1f;
		}
	}

	/// <summary>
	/// Lock icons follow the skill count: one skill shows both, two show only the second, and three
	/// show none. The matching skill buttons and joysticks are turned on or off to fit.
	/// </summary>
	public void setGyro1SkillButton()
	{
		skillButton[0].SetActive(true);
		skillButton[1].SetActive(false);
		skillButton[2].SetActive(false);

		lockIconSkill[0].SetActive(true);
		lockIconSkill[1].SetActive(true);

		skillJoystick[0].enabled = true;
		skillJoystick[1].enabled = false;
		skillJoystick[2].enabled = false;
	}

	public void setGyro2SkillButton()
	{
		skillButton[0].SetActive(true);
		skillButton[1].SetActive(true);
		skillButton[2].SetActive(false);

		lockIconSkill[0].SetActive(false);
		lockIconSkill[1].SetActive(true);

		skillJoystick[0].enabled = true;
		skillJoystick[1].enabled = true;
		skillJoystick[2].enabled = false;
	}

	public void setGyro3SkillButton()
	{
		skillButton[0].SetActive(true);
		skillButton[1].SetActive(true);
		skillButton[2].SetActive(true);

		lockIconSkill[0].SetActive(false);
		lockIconSkill[1].SetActive(false);

		skillJoystick[0].enabled = true;
		skillJoystick[1].enabled = true;
		skillJoystick[2].enabled = true;
	}

	public GyroStatUI GetStatsUI(bool isPlayer)
	{
		return isPlayer ? playerStat : enemyStat;
	}

	public void UpdateHealthUI(float playerHealth, float enemyHealth)
	{
		playerStat.UpdateHealth(playerHealth);
		enemyStat.UpdateHealth(enemyHealth);
	}

	/// <summary>
	/// Index -1 marks the player's HP bar as lost; any other value marks the enemy's.
	/// </summary>
	public void SetHpBarLose(int index)
	{
		if(index == -1)
			playerStat.SetLose();
		else
			enemyStat.SetLose();
	}

	public void UpdateHealthText(int index, int currentHP)
	{
		if(index == -1)
			playerStat.UpdateHealthText(currentHP);
		else
			enemyStat.UpdateHealthText(currentHP);
	}

	public void UpdateChargeUI(float playerCharge, float enemyCharge)
	{
		playerStat.UpdateCharge(playerCharge);
		enemyStat.UpdateCharge(enemyCharge);
	}

	/// <summary>
	/// SystemInfo.batteryLevel returns -1 when the battery level is unknown, so the fill is left
	/// untouched then. Otherwise its 0 to 1 value goes straight into fillAmount. Pause is
	/// registered as the device back-button handler while the HUD is shown.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		ItemUsedAnimation.SetActive(false);
		headerUI.SetActive(true);
		basicAttackUI.SetActive(true);
		ItemUI.SetActive(true);
		skillUI.SetActive(true);

		var batteryLevelGet = SystemInfo.batteryLevel;
		if(batteryLevelGet != -1){
			batteryFill.fillAmount = batteryLevelGet;
			batteryFill.color = SingletonMonoBehaviour<UIManager>.Instance.GetHeaderUI().GetBatteryColor(batteryLevelGet);
		}

		SingletonMonoBehaviour<UIManager>.Instance.SetBackButtonDevice(Pause);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Pausing works only during live gameplay and never in the tutorial.
	/// </summary>
	public void Pause()
	{
		if(SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay() && !SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
		{
			SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.Pause);
			SingletonMonoBehaviour<GameplayManager>.Instance.PauseOrResumeGame(true);
		}
	}

	/// <summary>
	/// Blocked while the player's gyro (ID -1) has isSkillDisabled set. Otherwise the button is
	/// disabled and dimmed before the attack is sent, and the cooldown coroutine re-enables it.
	/// </summary>
	public void UseBasicAttack()
	{
		if(SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay() && !SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(-1).isSkillDisabled)
		{
			basicAttackButton.enabled = false;
			basicAttackIcon.color = new Color32(50, 50, 50, 255);
			SingletonMonoBehaviour<GameplayManager>.Instance.UseBasicAttack();
			StartCoroutine(CollDownBasicAttack(basicAttackColldown));
		}
	}

	public void EnableAllButton()
	{
		basicAttackButton.enabled = true;
		for (int i = 0; i < skillJoystick.Length; i++) 
		{
			skillJoystick[i].enabled = true;
		}
	}

	/// <summary>
	/// Shows cd, waits one second, subtracts one, then either restores the button or starts itself
	/// again with the lower value. For cd 5 the label reads 5, 4, 3, 2, 1 at one-second steps, and
	/// the button returns after 5 seconds.
	/// </summary>
	IEnumerator CollDownBasicAttack(int cooldown)
	{
		var cd = cooldown;
		basicAttackCollDownLabel.text = cd.ToString();
		yield return new WaitForSeconds (1f);
		cd -= 1;
		if(cd < 1){
			basicAttackIcon.color = new Color32(255,255,255,255);
			basicAttackButton.enabled = true;
			basicAttackCollDownLabel.text = string.Empty;
		}else if(cd >= 1){
			StartCoroutine(CollDownBasicAttack(cd));
		}
	}

	/// <summary>
	/// During gameplay, a slot with an equipped item that is ready is used. It is counted toward
	/// the normal-mode limit, reported to GameManager, greyed out with a 30 second cooldown, and
	/// its shown count drops by one. The stat request at the end is sent on every call made during
	/// gameplay, whether or not a potion was used.
	/// </summary>
	public void UsePotion(int potionNumber)
	{
		if(SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{
			if(potionEquipped[potionNumber] != null)
			{
				if(isPotionReady[potionNumber] == true)
				{
					potionUsed += 1;
					if(SingletonMonoBehaviour<GameplayManager>.Instance.battleType == Enums.BATTLE_TYPE.NORMAL_MODE)
					{
						// In normal mode the third potion of a battle hides both slots and their
						// cooldown labels.
						if(potionUsed >= 3)
						{
							potionButton[0].gameObject.SetActive(false);
							potionButton[1].gameObject.SetActive(false);
							potionCooldwn[0].gameObject.SetActive(false);
							potionCooldwn[1].gameObject.SetActive(false);
						}
					}

					StartCoroutine(ShowItemLabelUsedAnimation());

					SingletonMonoBehaviour<GameManager>.Instance.UsePotion(potionEquipped[potionNumber].ItemID);
					isPotionReady[potionNumber] = false;
					equippedPotionIcon[potionNumber].color = new Color32(20,20,20,255);
					potionButton[potionNumber].enabled = false;
					potionCooldwn[potionNumber].gameObject.SetActive(true);
					potionCooldwn[potionNumber].text = "30";
					P_Item itemDB = DataViewManager.Instance.GetItemByID(potionEquipped[potionNumber].ItemID);
					potionName.text = itemDB.name;
					StartCoroutine(CoolDownPotion(potionNumber, 30));

					// When the count reaches 0 the slot button is hidden. The running cooldown
					// still re-enables the button component later, but not its GameObject.
					if(potionValue[potionNumber] > 0)
					{
						potionValue[potionNumber] -= 1;
						StartCoroutine(SetLabelValue(labelpotionValue[potionNumber], potionValue[potionNumber].ToString()));

						if(potionValue[potionNumber] == 0){
							potionButton[potionNumber].gameObject.SetActive(false);
						}
					}
				}
			}

			// Requests the player's HP stat from the server. Normal and gauntlet modes use
			// DoBattleStage and shadow battles use DoShadowBattle; other battle types send
			// nothing.
			switch(SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
			{
				case Enums.BATTLE_TYPE.NORMAL_MODE:
					X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, -1, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
				break;

				case Enums.BATTLE_TYPE.GAUNTLET_MODE:
					X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, -1, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
				break;

				case Enums.BATTLE_TYPE.SHADOW_BATTLE:
					X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.GET_STAT, -1, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
				break;
			}
		}
	}

	/// <summary>
	/// Same one-second countdown as the basic attack. Started with 30, the slot becomes ready and
	/// its label hides after 30 seconds.
	/// </summary>
	IEnumerator CoolDownPotion(int potionNumber, int cd)
	{
		var cooldown = cd;
		potionCooldwn[potionNumber].text = cd.ToString();
		yield return new WaitForSeconds (1f);
		cooldown -= 1;
		if(cooldown < 1){
			isPotionReady[potionNumber] = true;
			equippedPotionIcon[potionNumber].color = new Color32(255,255,255,255);
			potionButton[potionNumber].enabled = true;
			potionCooldwn[potionNumber].gameObject.SetActive(false);
		}else if(cooldown >= 1){
			StartCoroutine(CoolDownPotion(potionNumber, cooldown));
		}
	}

	/// <summary>
	/// Shows the item-used banner for 3 seconds.
	/// </summary>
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

	/// <summary>
	/// Appends to log at once and writes the label 0.1 seconds later. As an iterator it does
	/// nothing unless it is run through StartCoroutine.
	/// </summary>
	public IEnumerator SetBattleLog(string logGet)
	{
		log = log + Environment.NewLine + Environment.NewLine + logGet;
		yield return new WaitForSeconds(0.1f);
		battleLog.text = log.ToString(); 
	}

	IEnumerator SetLabelValue(TextMeshProUGUI label, string text)
	{
		yield return new WaitForSeconds(0.1f);
		label.text = text;
	}

	/// <summary>
	/// Each countdown label slides from x -600 to 0 over 0.5 seconds, then jumps off to the right
	/// in 0.001 seconds. Entries start at 1, 1.5, 2 and 3 seconds and exit at 1.8, 2.3, 2.8 and 4
	/// seconds, so each number stays centered for 0.3 seconds.
	/// </summary>
	public void ShowSignBatlleStart()
	{
		signBattleMode.SetActive(true);
		signGauntletModePhase1.SetActive(false);
		signGauntletModePhase2.SetActive(false);
		signGauntletModePhase3.SetActive(false);
		signGauntletModePhaseWarning.SetActive(false);

		LeanTween.move(signBattleLbl3, new Vector3(0f, 15f, 0f), 0.5f).setDelay(1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signBattleLbl3, new Vector3(600f, 15f, 0f), 0.001f).setDelay(1.8f).setEase(LeanTweenType.easeOutQuad);

		LeanTween.move(signBattleLbl2, new Vector3(0f, 15f, 0f), 0.5f).setDelay(1.5f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signBattleLbl2, new Vector3(600f, 15f, 0f), 0.001f).setDelay(2.3f).setEase(LeanTweenType.easeOutQuad);

		LeanTween.move(signBattleLbl1, new Vector3(0f, 15f, 0f), 0.5f).setDelay(2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signBattleLbl1, new Vector3(600f, 15f, 0f), 0.001f).setDelay(2.8f).setEase(LeanTweenType.easeOutQuad);

		LeanTween.move(signBattleLblStart, new Vector3(0f, 15f, 0f), 0.5f).setDelay(3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signBattleLblStart, new Vector3(700f, 15f, 0f), 0.001f).setDelay(4f).setFrom(new Vector3(0f, 15f, 0f));
	}

	/// <summary>
	/// Phases 1 to 3 show their banner and phase 4 shows the warning. Any other value only hides
	/// the battle-start sign and leaves the gauntlet signs unchanged.
	/// </summary>
	public void ShowSignGauntlet(int phase)
	{
		//Normal Animation
		signBattleMode.SetActive(false);
		if(phase == 1)
		{
			signGauntletModePhase1.SetActive(true);
			signGauntletModePhase2.SetActive(false);
			signGauntletModePhase3.SetActive(false);
			signGauntletModePhaseWarning.SetActive(false);
			ShowSignGauntletPhase1();
		}
		else if (phase == 2)
		{
			signGauntletModePhase1.SetActive(false);
			signGauntletModePhase2.SetActive(true);
			signGauntletModePhase3.SetActive(false);
			signGauntletModePhaseWarning.SetActive(false);
			ShowSignGauntletPhase2();
		}
		else if (phase == 3)
		{
			signGauntletModePhase1.SetActive(false);
			signGauntletModePhase2.SetActive(false);
			signGauntletModePhase3.SetActive(true);
			signGauntletModePhaseWarning.SetActive(false);
			ShowSignGauntletPhase3();
		}
		else if (phase == 4)
		{
			signGauntletModePhase1.SetActive(false);
			signGauntletModePhase2.SetActive(false);
			signGauntletModePhase3.SetActive(false);
			signGauntletModePhaseWarning.SetActive(true);
			ShowSignGauntletWarning();
		}
	}

	/// <summary>
	/// Uses the same timings as the battle-start countdown, except that the final label exits to x
	/// 800.
	/// </summary>
	private void ShowSignGauntletPhase1()
	{
		LeanTween.move(signGauntletLbl3, new Vector3(0f, 15f, 0f), 0.5f).setDelay(1f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signGauntletLbl3, new Vector3(600f, 15f, 0f), 0.001f).setDelay(1.8f).setEase(LeanTweenType.easeOutQuad);

		LeanTween.move(signGauntletLbl2, new Vector3(0f, 15f, 0f), 0.5f).setDelay(1.5f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signGauntletLbl2, new Vector3(600f, 15f, 0f), 0.001f).setDelay(2.3f).setEase(LeanTweenType.easeOutQuad);

		LeanTween.move(signGauntletLbl1, new Vector3(0f, 15f, 0f), 0.5f).setDelay(2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signGauntletLbl1, new Vector3(600f, 15f, 0f), 0.001f).setDelay(2.8f).setEase(LeanTweenType.easeOutQuad);

		LeanTween.move(signGauntletLblStart, new Vector3(0f, 15f, 0f), 0.5f).setDelay(3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-600f, 15f, 0f));
		LeanTween.move(signGauntletLblStart, new Vector3(800f, 15f, 0f), 0.001f).setDelay(4f).setEase(LeanTweenType.easeOutQuart);
	}

	/// <summary>
	/// The banner slides in from x -700 to the center at once over 0.5 seconds and jumps off at 1
	/// second.
	/// </summary>
	private void ShowSignGauntletPhase2()
	{
		LeanTween.move(signGauntletPhase2Animate, new Vector3(0f, 15f, 0f), 0.5f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-700f, 15f, 0f));
		LeanTween.move(signGauntletPhase2Animate, new Vector3(800f, 15f, 0f), 0.001f).setDelay(1f).setEase(LeanTweenType.easeOutQuart);
	}

	private void ShowSignGauntletPhase3()
	{
		LeanTween.move(signGauntletPhase3Animate, new Vector3(0f, 15f, 0f), 0.5f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-700f, 15f, 0f));
		LeanTween.move(signGauntletPhase3Animate, new Vector3(800f, 15f, 0f), 0.001f).setDelay(1f).setEase(LeanTweenType.easeOutQuart);
	}

	/// <summary>
	/// The warning text fades in between 0.5 and 1 second and is set to fade out from 1 second. The
	/// side strips and the top and bottom strips slide in from opposite edges and are set to leave
	/// between 1 and 1.2 seconds. DisableGauntlet hides the whole warning group 1.2 seconds after
	/// the call.
	/// </summary>
	private void ShowSignGauntletWarning()
	{
		LeanTween.textAlpha(signGauntletWarningLblWarning, 1f, 0.5f).setDelay(0.5f).setFrom(new Vector3(0f, 0f, 0f));
		LeanTween.textAlpha(signGauntletWarningLblWarning, 0f, 1f).setDelay(1f).setFrom(new Vector3(1f, 0f, 0f));

		LeanTween.move(signGauntletWarningRight, new Vector3(302, -32f, 0f), 0.5f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-850f, -32f, 0f));
		LeanTween.move(signGauntletWarningRight, new Vector3(700, -32f, 0f), 0.5f).setDelay(1f).setEase(LeanTweenType.easeOutQuad).setFrom(new Vector3(302f, -32f, 0f));
		LeanTween.move(signGauntletWarningLeft, new Vector3(-607, -32f, 0f), 0.5f).setFrom(new Vector3(540f, -32f, 0f));
		LeanTween.move(signGauntletWarningLeft, new Vector3(-1000, -32f, 0f), 0.5f).setDelay(1f).setEase(LeanTweenType.easeOutQuad).setFrom(new Vector3(-607f, -32f, 0f));

		LeanTween.move(signGauntletWarningTop, new Vector3(0f, 13f, 0f), 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-1051f, 13f, 0f));
		LeanTween.move(signGauntletWarningTop, new Vector3(1121f, 13f, 0f), 0.5f).setDelay(1.2f).setEase(LeanTweenType.easeOutQuad).setFrom(new Vector3(0f, 13f, 0f));
	
		LeanTween.move(signGauntletWarningBottom, new Vector3(0f, -78f, 0f), 0.5f).setDelay(0.4f).setFrom(new Vector3(1125f, -78f, 0f));
		LeanTween.move(signGauntletWarningBottom, new Vector3(-1146f, -78f, 0f), 0.5f).setDelay(1.2f).setFrom(new Vector3(0f, -78f, 0f));

		StartCoroutine(DisableGauntlet());
	}

	IEnumerator DisableGauntlet()
	{
		yield return new WaitForSeconds(1.2f);
		signGauntletModePhaseWarning.gameObject.SetActive(false);
	}
}
