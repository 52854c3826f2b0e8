/*
 * Runs one battle between the player's gyro in slot 0 of gyros and an enemy gyro in slot 1.
 * EnterStage stores the callbacks and enemy data, then the LoadGameplay coroutine spawns both
 * gyros, trails, camera and UI, and HideStartLabelAndBegin waits four seconds before setting
 * isGameplay, which gates the per-frame Update. Server results come back through
 * SetGyroDataFromCollideGyro, UpdateHealthFromServer, UpdateChargePowerFromServer and
 * UpdateMovementSpeed, which find gyros by their server index, while collisions and skill casts go
 * out through onGameplayAction and onGameplaySkill. DoWaveEnd swaps in the next entry of
 * loadedEnemies, and Win, Lose or ResetGame tear the battle down through the DestroyFx coroutine.
 * Update and the skill methods read both gyro slots and the faced-gyro indicator objects, so they
 * need LoadGameplay to have filled them first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Reached through the inherited singleton Instance, the same way this class reaches UIManager,
/// GameManager and AudioManager.
/// </summary>
public class GameplayManager : SingletonMonoBehaviour<GameplayManager> {
	/// <summary>
	/// Created once from FX_PREFAB_PATH plus PLAYER_TRAIL_NAME in LoadGameplay and parented under
	/// the player gyro, so it moves with it.
	/// </summary>
	private GameObject playerTrail;
	private const string PLAYER_TRAIL_NAME = "FXTrailHero";
	private GameObject enemyTrail;
	private const string ENEMY_TRAIL_NAME = "FXTrailEnemy";
	private const string PARTICLE_SKILL = "ParticleSkill";
	/// <summary>
	/// Folder prefix for gyro prefabs; InstantiateGyro appends the P_Gyro id to pick the prefab to
	/// load.
	/// </summary>
	private const string GYRO_PREFAB_PATH = "Prefabs/Gyro/";
	private const string FX_MATERIALS_PATH = "Materials/";
	
	/// <summary>
	/// Prefix joined with the trail and clash names below to form the Resources.Load paths.
	/// </summary>
	private const string FX_PREFAB_PATH = "Prefabs/Fx/";
	
	private const string FX_CLASH_NORMAL = "FXClashNormal";
	private const string FX_CLASH_LOOP = "FXClashLoop";
	/// <summary>
	/// Created once and kept hidden; OnTriggerStayGyro shows it, OnTriggerExitGyro hides it, and
	/// Update keeps it at the player's position.
	/// </summary>
	private GameObject playerFxClashLoop;
	
	/// <summary>
	/// The two start points lie 8 units apart on z (-104 and -96); DoWaveEnd moves the player back
	/// to playerStartArea between waves.
	/// </summary>
	private Vector3 playerStartArea = new Vector3(0,1,-104) ;
	private Vector3 enemyStartArea = new Vector3(0,1,-96) ;
	
	/// <summary>
	/// Invoked directly once LoadGameplay finishes setup, so EnterStage must be given a non-null
	/// action.
	/// </summary>
	private System.Action onGameLoaded;
	/// <summary>
	/// Receives COLLIDING_GYRO or COLLIDING_OBSTACLE together with the server index of the gyro
	/// involved.
	/// </summary>
	private System.Action<Enums.BATTLE_COMMAND, int> onGameplayAction;
	/// <summary>
	/// Receives the caster's server index, the skill id and the command chosen by SetSkillCommand.
	/// </summary>
	public System.Action<int, string, Enums.SKILL_COMMAND> onGameplaySkill;
	/// <summary>
	/// isGameplay gates Update and the countdown loop; isPaused is only stored and reported here.
	/// </summary>
	private bool isGameplay, isPaused;
	
	/// <summary>
	/// Fixed at two slots: index 0 is always the player, index 1 the current enemy.
	/// </summary>
	private Gyro[] gyros = new Gyro[2];
	/// <summary>
	/// One flag per skill slot (three); UseSkill clears a flag when the cast is sent and SkillReady
	/// sets it again.
	/// </summary>
	private bool[] isPlayerSkillReady;
	/// <summary>
	/// Cleared by UseSkill for enemy casts; only ResetEnemySkill sets them back to true.
	/// </summary>
	private bool[] isEnemySkillReady;
	
	/// <summary>
	/// One entry per enemy id given to EnterStage; currEnemyIndex selects the entry LoadGameplay or
	/// DoWaveBegin spawns.
	/// </summary>
	private P_Gyro[] loadedEnemies; 
	private int currEnemyIndex;
	
	private UiGameplay ui;
	
	/// <summary>
	/// Seconds left; countDownTimerGameplay lowers it once a second and calls Lose when it drops
	/// below 1.
	/// </summary>
	private int timerGameplay;
	
	/// <summary>
	/// Indicator objects fetched from UIManager; Update keeps the three player ones at the player's
	/// position and the enemy one at the enemy's position each frame.
	/// </summary>
	private GameObject playerFacedGyroBasicAttack;
	private GameObject playerFacedGyro;
	private GameObject playerFacedGyroSkill;
	private GameObject enemyFacedGyro;	
	/// <summary>
	/// Passed to SkillManager and used as the aim point for UseBasicAttack.
	/// </summary>
	private GameObject targetGyroPosition;
	
	/// <summary>
	/// Copied from ui.joystick.onDrag every gameplay frame.
	/// </summary>
	private bool isLeftJoystickTouch ;
	
	private MainCamera mainCamera;
	private UnityEngine.Camera theCamera;

	/// <summary>
	/// Assigned in the inspector and handed both gyros and trails whenever a battle or wave begins.
	/// </summary>
	[SerializeField]
	private SkillManager skillManager;

	/// <summary>
	/// Applied to the four player and four enemy indicator materials in LoadGameplay.
	/// </summary>
	[SerializeField]
	private Color playerFacedGyroColorBase,enemyFacedGyroColorBase ;
	
	/// <summary>
	/// Searched in InstantiateGyro for the entry matching currEnemyIndex when spawning an enemy.
	/// </summary>
	private P_StageMultiplier []enemyMultiplier ;
	
	
	//buat finishstage
	private int timeFinishStage;
	/// <summary>
	/// These totals are cleared in EnterStage and sent to the win/lose popup by SetFinalData.
	/// </summary>
	private float highestDamage ;
	private float damageOutput;
	private float damageTaken;
	private float healthLeft;
	/// <summary>
	/// Chooses the start sign in HideStartLabelAndBegin and how enemy health text is scaled;
	/// SetGameplayType sets only NORMAL_MODE or GAUNTLET_MODE.
	/// </summary>
	public Enums.BATTLE_TYPE battleType = Enums.BATTLE_TYPE.NORMAL_MODE;
	
	// camera shake
	public float shakeDuration = 0;
	/// <summary>
	/// Radius of the random offset added to the camera each shaking frame.
	/// </summary>
	public float shakeAmount = 0.7f;
	/// <summary>
	/// Subtracted from shakeDuration once per frame without time scaling, so with a factor of 1 a
	/// shakeDuration of 10 shakes for 10 frames.
	/// </summary>
	public float decreaseFactor = 1.0f;
	
	public bool IsGameplay () { return isGameplay; }
	public bool IsPaused () { return isPaused; }
	/// <summary>
	/// Valid skill indexes are 0 to 2, matching the three-slot array from ResetEnemySkill.
	/// </summary>
	public bool GetIsSkillEnemyReady (int skill) { return isEnemySkillReady[skill]; }
	public void SetStateGameplay (bool state) { isGameplay = state; }
	
	
	/// <summary>
	/// NormalMode maps to NORMAL_MODE and BossMode to GAUNTLET_MODE; any other StageType leaves
	/// battleType unchanged.
	/// </summary>
	public void SetGameplayType(StageType _pveMode)
    {
	    if (_pveMode == StageType.NormalMode)
	    {
		    battleType = Enums.BATTLE_TYPE.NORMAL_MODE;
	    } else if (_pveMode == StageType.BossMode)
	    {
		    battleType = Enums.BATTLE_TYPE.GAUNTLET_MODE;
	    }
    }
	
	public void SetStageMultiplier(P_StageMultiplier[] multiplier)
	{
		enemyMultiplier = multiplier;
	}

	/// <summary>
	/// Getter gyro berdasarkan index nya di server
	/// </summary>
	/// <returns>Gyro</returns>
	public Gyro GetGyroById (int id) {
		// Linear search over both slots by GyroIndexInServer; a destroyed gyro compares equal to
		// null under Unity's equality, so it is skipped and the method returns null.
		for (int i = 0; i < gyros.Length; i++) {
			if ( gyros[i] != null ) {
				if (id == gyros[i].GyroIndexInServer) {
					return gyros[i];
				}
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Memulai stage. 
	/// </summary>
	public void EnterStage (string stageId, int duration, N_Item[] rewards, string[] enemyId, System.Action OnGameLoaded, System.Action<Enums.BATTLE_COMMAND, int> OnGameplayAction) {
		// Clears the death effect left by a previous battle and places the AI gyrobo at z -100,
		// midway between the two start areas.
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().SetActive(false);
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroboAI().SetActiveDeactiveGyrobo(true);
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroboAI().transform.position = new Vector3(0,0.5f,-100);
		
		//untuk di finishStage DLL
		timeFinishStage = 0;
		// Stats are cleared so a new stage does not carry over the previous stage's totals.
		highestDamage = 0;
		damageOutput = 0;
		damageTaken = 0;
		healthLeft = 0;
		// analytics
		if ( stageId != null && stageId != string.Empty ) {
			// The analytics event is sent only for a non-empty stage id.
			Analytic.Instance.SendPlayerGyroStage(AnalyticType.stage_start,stageId);
		}
		
		// Set Callback
		this.onGameplayAction = OnGameplayAction;
		this.onGameLoaded = OnGameLoaded;
		
		// Load enemyData
		loadedEnemies = new P_Gyro[enemyId.Length];
		// Empty or null ids leave their slot in loadedEnemies null.
		for (int i = 0; i < enemyId.Length; i++) {
			if ( enemyId[i] != null && enemyId[i] != string.Empty ) {
				loadedEnemies[i] = DataViewManager.Instance.GetGyroByID(enemyId[i]);	
			}
		}
		
		// Timer
		if ( !SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			// In the tutorial the timer keeps its earlier value; ResetGame sets it to 0.
			timerGameplay = duration;
		}
		
		// Loading continues asynchronously, so EnterStage returns before any gyro exists;
		// onGameLoaded marks when setup is done.
		StartCoroutine(LoadGameplay());
	}
	
	/// <summary>
	/// Clamps the player's remaining health at zero and sends the five stage stats to the win/lose
	/// popup; DestroyFx calls this at the end of a battle that used effects.
	/// </summary>
	public void SetFinalData(){
		healthLeft = gyros[0].Health;
		if (healthLeft <= 0) {
			healthLeft = 0;
		}
		SingletonMonoBehaviour<UIManager>.Instance.GetWinLosePopUp().SetFinalData(timeFinishStage,highestDamage,damageOutput,damageTaken,healthLeft);
	}

	public SkillManager GetSkillManager () 
	{
		return skillManager;
	}
	public bool GetIsJoystickOnDrag ()
	{
		return isLeftJoystickTouch;
	}
	
	
	
	public void SetOnGameplaySkill(System.Action<int, string, Enums.SKILL_COMMAND> onGameplaySkill)
	{
		this.onGameplaySkill = onGameplaySkill;
	}
	
	/// <summary>
	/// For each server entry, charge is applied before health, and the health text type depends on
	/// whether the actor index is -1.
	/// </summary>
	public void SetGyroDataFromCollideGyro(N_BattleStages nBattleStages)
	{
		int totalBattleStages = nBattleStages.Collections.Length;
		int [] indexActorBattleStages = new int[totalBattleStages];
		int [] indexTargetBattleStages = new int[totalBattleStages];
		bool [] isAliveActorBattleStages = new bool[totalBattleStages];
		bool [] isAlivetargetBattleStages = new bool[totalBattleStages];
		int [] hpBattleStages = new int[totalBattleStages];
		int [] damageBattleStages = new int[totalBattleStages];
		int [] chargePowerBattleStages = new int[totalBattleStages];
		for (int i = 0; i < nBattleStages.Collections.Length; i++)
		{
			if(nBattleStages.Collections != null )
			{
				indexActorBattleStages[i] = nBattleStages.Collections[i].IndexActor;
				indexTargetBattleStages[i] = nBattleStages.Collections[i].IndexTarget;
				isAliveActorBattleStages[i] = nBattleStages.Collections[i].IsAliveActor;
				isAlivetargetBattleStages[i] = nBattleStages.Collections[i].IsAliveTarget;
				hpBattleStages[i] = nBattleStages.Collections[i].HP;
				damageBattleStages[i] = nBattleStages.Collections[i].Damage;
				chargePowerBattleStages[i] = nBattleStages.Collections[i].ChargePower;
				
				// Charge is refreshed first so the charge bars update even when
				// UpdateHealthFromServer skips the health change.
				UpdateChargePowerFromServer(indexActorBattleStages[i],indexTargetBattleStages[i],chargePowerBattleStages[i]);
				
				// -1 is the index Update passes to UseSkill for the player; here that actor gives
				// DamageIn text and any other actor gives DamageOut.
				if (indexActorBattleStages[i] == -1) {
					UpdateHealthFromServer(indexActorBattleStages[i],indexTargetBattleStages[i],hpBattleStages[i],FloatingTextManager.TextType.DamageIn,true,0);
				} else {
					UpdateHealthFromServer(indexActorBattleStages[i],indexTargetBattleStages[i],hpBattleStages[i],FloatingTextManager.TextType.DamageOut,true,0);
				}
			}
		}
	}
	
	/// <summary>
	/// Resolves both gyros by server index, stores the new charge on the actor, and redraws the
	/// charge bars in actor-then-target order only when both were found.
	/// </summary>
	public void UpdateChargePowerFromServer (int indexActor, int indexTarget, int chargePower) {
		Gyro gyro = null;
		Gyro targetGyro = null;

		gyro = GetGyroById(indexActor);
		targetGyro = GetGyroById(indexTarget);
		
		// The loop only finds the actor's own slot again, so the charge is written at most once
		// per slot match and not at all when the actor is missing.
		for (int i = 0; i < gyros.Length; i++) {
			if ( gyro != null && gyros[i] != null ) {
				if (gyro.GyroIndexInServer == gyros[i].GyroIndexInServer ) {
					gyro.chargePowerServer = chargePower;
				}
			}
		}
		
		if (gyro != null && targetGyro != null) {
			ui.UpdateChargeUI(gyro.ChargePercentage, targetGyro.ChargePercentage);
		}
	}
	
	/// <summary>
	/// Update HP gyro di dalam gameplay dari hasil server
	/// </summary>
	public void UpdateHealthFromServer (int indexActor, int indexTarget, int health, FloatingTextManager.TextType type, bool useFloatingText, int skillBuffDebuff = -1) {
		Gyro gyro = null;
		Gyro targetGyro = null;

		gyro = GetGyroById(indexActor);
		targetGyro = GetGyroById(indexTarget);
		
		for (int i = 0; i < gyros.Length; i++) {
			// Health changes only when the actor exists, is not invincible, and the target exists
			// with attacks enabled; otherwise only the UI refresh runs.
			if ( gyro != null && gyros[i] != null && gyro.GyroIndexInServer == gyros[i].GyroIndexInServer && gyro.isInvincible == false && targetGyro != null && !targetGyro.isDisableAttack ) {
				
				if (useFloatingText) {
					// The shown number is old minus new health, taken before SetHealth: going from
					// 100 to 80 shows "20".
					gyro.ShowFloating( ( gyro.Health - health ).ToString() , type);
				}
				
				gyro.SetHealth(gyro.GyroIndexInServer , health, skillBuffDebuff);
			}
		}
		
		// Runs whether or not a health value changed.
		RefreshUI();
	}
	
	
	/// <summary>
	/// set final result stage
	/// </summary>
	/// <param name="damageDeal"> total damage deal</param>
	/// <param name="damageTaken"> total damage taken</param>
	/// <param name="time">timers on stage</param>
	/// <param name="hp">hp current</param>
	public void SetFinalData (float damageDeal ,float damageTaken ,int time , int hp ){
		// Overwrites the totals that the parameterless SetFinalData later sends; highestDamage is
		// left alone.
		damageOutput = damageDeal;
		this.damageTaken = damageTaken;
		timeFinishStage = time ;
		healthLeft = hp;
	} 
	
	
	/// <summary>
	/// get hight damage
	/// </summary>
	/// <param name="damage"></param>
	public void UpdateHighesDamage (float damage)
	{
        // Keeps the largest value seen since EnterStage; an equal value simply assigns the same
        // number.
        if (damage >= highestDamage ) {
			highestDamage = damage;
        }
    }
	
	/// <summary>
	/// Refresh UI berdasarkan HP Gyro.
	/// </summary>
	public void RefreshUI () {
		// Needs the enemy slot filled; gyros[0] is read without a check.
		if ( gyros.Length == 2 && gyros[1] != null ) {
			ui.UpdateHealthUI(gyros[0].HealthPercentage, gyros[1].HealthPercentage);
		}
	}
	
	/// <summary>
	/// Update movement speed
	/// </summary>
	/// <param name="value"> stat value from server</param>
	/// <param name="duration"> duration value from server</param>
	/// <param name="skillBuffDebuff"> buff and debuff from server</param>
	public void UpdateMovementSpeed (int indexActor, int value, float duration, int skillBuffDebuff,bool isUseFloat) {
		// Applies only to a gyro that exists and is active; each call with a positive duration
		// starts its own ReverseMovementSpeed, so overlapping buffs each reset when their own
		// timer ends.
		if ( GetGyroById(indexActor) != null && GetGyroById(indexActor).gameObject.activeInHierarchy) {
			GetGyroById(indexActor).SetMovementSpeed(value, skillBuffDebuff, isUseFloat);
			
			if (duration > 0) {
				StartCoroutine(ReverseMovementSpeed(duration, indexActor));
			}
		}
	}
	
	/// <summary>
	/// mengurangi augment yg di gunakan
	/// </summary>
	public void   AugmentedUsed()
	{
		// Outside the tutorial, reads five workshop augment slots and takes one of each filled
		// slot's item; null, "0" and "-1" count as empty slots.
		if (!SingletonMonoBehaviour<GameManager>.Instance.isTutorial)
		{
			
		string[] keyAugmented = new string[5];
		
		for (int i = 0; i < 5; i++)
		{
			keyAugmented[i] = SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().GetAugmentedIdList(i);
			if(keyAugmented[i] != null && keyAugmented[i] != "0" && keyAugmented[i] != "-1")
			{
				P_Item tPItem =   DataViewManager.Instance.GetItemByID(keyAugmented[i]);
								
				SingletonMonoBehaviour<UIManager>.Instance.GetWorkshop().SubstractItem(keyAugmented[i],1);
			}
			
		}
		}
	}
	
	/// <summary>
	/// After the wait, restores base speed, sets the rigidbody constraints back to frozen rotation
	/// and frozen Y, and resumes a stopped, enabled NavMeshAgent; a gyro destroyed in the meantime
	/// is skipped by the null check.
	/// </summary>
	public IEnumerator ReverseMovementSpeed (float duration, int indexActor) {
		yield return new WaitForSeconds(duration);
		for (int i = 0; i < gyros.Length; i++) {
			if ( gyros[i] != null ) {
				if (gyros[i].GyroIndexInServer == indexActor) {
					gyros[i].ResetSpeed();
					gyros[i].GetRigibody().constraints = RigidbodyConstraints.None;
					gyros[i].GetRigibody().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
					
					if (gyros[i].GetAgent().enabled && gyros[i].GetAgent().isStopped) {
						gyros[i].GetAgent().Resume();
						gyros[i].ResetSpeed();
					}
				}
			}
		}
	}
	
	
	public void UpdateRewardWinPopUp(N_Item[] rewards){
		SingletonMonoBehaviour<UIManager>.Instance.SetRewardWinPopUp(rewards);
	}
	
	/// <summary>
	/// reset seluruh data yg ada di dalam gameplay
	/// </summary>
	public void ResetGame (bool win, bool useFx) {
		// DestroyGyro only starts a coroutine, so isGameplay is false at once while removal runs
		// over the following physics steps.
		DestroyGyro(win, useFx);
		isGameplay = false;
		timerGameplay = 0;
	}
	
	private void DestroyGyro (bool win, bool useFx) {
		this.StartCoroutine(DestroyFx(win, useFx));
	}
	
	/// <summary>
	/// With effects, plays the death effect at the loser, removes the loser, waits 1.2 seconds,
	/// removes the winner and shows the Win or Lose popup; without effects both gyros are removed
	/// at once. The AI gyrobo is always deactivated at the end.
	/// </summary>
	private IEnumerator DestroyFx (bool win, bool useFx) {
		// Waits for one physics step before touching either gyro.
		yield return new WaitForFixedUpdate();
		if ( useFx ) {
			if (win) {		
				if ( gyros[1] != null ) {
					SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().transform.position = gyros[1].transform.position;
				}
				// One physics step between placing the effect and showing it, and another before
				// destroying the gyro.
				yield return new WaitForFixedUpdate();
				SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().SetActive(true);
				yield return new WaitForFixedUpdate();
				
				if ( gyros[1] != null ) {
					Destroy(gyros[1].gameObject);
					// Unity defers Destroy to the end of the frame, so the gyro's server index can
					// still be read here.
					ui.SetHpBarLose(gyros[1].GyroIndexInServer);
					SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(1).SetActive(false);
				}
				
				
			} else {
				if ( gyros[0] != null ) {
					SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().transform.position = gyros[0].transform.position;
				}
				yield return new WaitForFixedUpdate();
				SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().SetActive(true);
				yield return new WaitForFixedUpdate();
				
				if ( gyros[0] != null ) {
					Destroy(gyros[0].gameObject);
					ui.SetHpBarLose(gyros[0].GyroIndexInServer);
					SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(-1).SetActive(false);
				}
			}
			
			
			// Gives the death effect 1.2 seconds to play before it is hidden and the popup
			// appears.
			yield return new WaitForSeconds(1.2f);
			SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().SetActive(false);
			
			if (win) {										
				
				if ( gyros[0] != null ) {
					Destroy(gyros[0].gameObject);
					SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(-1).SetActive(false);
				} 
				
				// The popup appears only if the gameplay UI is still active.
				if ( SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.activeInHierarchy ) {
					SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.Win);
				}
				
			}  else {
				
				if ( gyros[1] != null ) {
					Destroy(gyros[1].gameObject);
					SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(1).SetActive(false);
				}
				
				if ( SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.activeInHierarchy ) {
					SingletonMonoBehaviour<UIManager>.Instance.ShowPopup(UIManager.Popup.Lose);
				}
			}
			
			SetFinalData();
			
		} else {
			if ( gyros[0] != null ) {
					Destroy(gyros[0].gameObject);
					SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(-1).SetActive(false);
			}
			if ( gyros[1] != null ) {
				Destroy(gyros[1].gameObject);
				SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(1).SetActive(false);
			}
		}
		
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroboAI().SetActiveDeactiveGyrobo(false);
	}
	
	/// <summary>
	/// delete enemy
	/// </summary>
	private void DestroyEnemy () {
		// Starts at index 1 so only enemies are destroyed, then hides the clash loop effect.
		for (int i = 1; i < gyros.Length; i++) {
			if ( gyros[i] != null ) {
				Destroy(gyros[i].gameObject);
			}
		}
		
		OnTriggerExitGyro();
	}
	
	/// <summary>
	/// reset timer gameplay
	/// </summary>
	private void ResetTimer () {
		timerGameplay = 0;
	}
	
	/// <summary>
	/// function untuk set timer gameplay
	/// </summary>
	/// <param name="duration">durasi dari timer</param>
	private void SetTimer (int duration) {
		// In the tutorial the timer keeps its current value.
		if ( !SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			timerGameplay = duration;
		}
	}
	
	/// <summary>
	/// function untuk mengubah index enemies di dalam array
	/// </summary>
	/// <param name="index">index dari enemies</param>
	public void SetEnemyIndex (int index) {
		currEnemyIndex = index;
	}
	
	/// <summary>
	/// satu satunya fungsi yg bertugas menjadi avatar wave yg selanjutnya
	/// </summary>
	/// <param name="index">indes dari enemies</param>
	public void DoWaveEnd (int index) {
		// Index 0 is ignored. The new index is stored before ChangeWave, so DoWaveBegin spawns
		// loadedEnemies[index]; for example DoWaveEnd(2) spawns the third enemy and the gauntlet
		// sign shows 3. If the player is not active, only gameplay is stopped and the indicators
		// reset, and no new wave starts.
		if ( index > 0 ) {
			SetEnemyIndex(index);
			isGameplay = false;
			ResetFacedGyro();
			if ( gyros[0] != null && gyros[0].gameObject.activeInHierarchy ) {
				gyros[0].transform.position = playerStartArea;
				gyros[0].DestroyInList();
				gyros[0].gameObject.SetActive(false);
				StartCoroutine(ChangeWave());
			}
		} 
	}
	
	/// <summary>
	/// Spawns the enemy for currEnemyIndex, loads its skill sounds, reattaches the trail, rebinds
	/// the indicators and SkillManager, reactivates the player and starts the begin sequence.
	/// </summary>
	private IEnumerator DoWaveBegin () {
		ui = SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI;
		playerFacedGyroBasicAttack.transform.localPosition = gyros[0].transform.position;
		playerFacedGyro.transform.localPosition = gyros[0].transform.position;
		playerFacedGyroSkill.transform.localPosition = gyros[0].transform.position;
		
		P_Gyro enemyG = loadedEnemies[currEnemyIndex];
		
		// Clearing the slot makes InstantiateGyro load and instantiate a new prefab, since it only
		// does so when given null.
		gyros[1] = null;
		yield return StartCoroutine(InstantiateGyro(enemyG, gyros[1], GyroType.Enemy, enemyStartArea, gs => gyros[1] = gs));
		ui = SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI;
		ui.SetEnemyData(enemyG);
		
		// Load enemy sfx
		var vfxids = new List<string>();
		// Collects every skill vfx id of the enemy so AudioManager can load the matching sounds
		// before the wave starts.
		Array.ForEach(enemyG.skills, pSkill => vfxids.AddRange(pSkill.skillVfx));
		yield return StartCoroutine(SingletonMonoBehaviour<AudioManager>.Instance._LoadSkillSfx(vfxids.ToArray()));
		
		// Instantiate enemy trail
		if ( enemyTrail == null ) {
			// Destroying a gyro also destroys its child trail, which then compares as null, so a
			// new trail is built; a surviving trail is moved onto the new gyro and centered.
			enemyTrail = Instantiate(Resources.Load(FX_PREFAB_PATH + ENEMY_TRAIL_NAME) as GameObject, gyros[1].transform.position, Quaternion.identity);
			enemyTrail.transform.SetParent(gyros[1].transform);
		} else {
			if ( enemyTrail != null ) {
				enemyTrail.transform.SetParent(gyros[1].transform);
				enemyTrail.transform.localPosition = new Vector3(0, 0, 0);
			}
		}
		
		playerFacedGyroBasicAttack = SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(0);
		playerFacedGyro = SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(-1);
		playerFacedGyroSkill = SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetFacedSkill();
		enemyFacedGyro = SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(1);
		targetGyroPosition = SingletonMonoBehaviour<UIManager>.Instance.GetTargetGyroPosition();
		
		RefreshUI();
		// Player bar uses the stored server charge; the enemy bar is given 120, the same value
		// LoadGameplay uses for both.
		ui.UpdateChargeUI(gyros[0].chargePowerServer, 120);
		switch (battleType)
        {
	        case Enums.BATTLE_TYPE.NORMAL_MODE:
	        case Enums.BATTLE_TYPE.GAUNTLET_MODE:
		        ui.UpdateHealthText(1, (int)gyros[1].Health);
		        break;
	        case Enums.BATTLE_TYPE.SHADOW_BATTLE:
		        // Only the displayed text is scaled: a health of 500 shows 600; the gyro's own
		        // health is unchanged.
		        ui.UpdateHealthText(1, (int)(gyros[1].Health * 1.2f));
		        break;
	        default:
		        break;
        }

		// Hidden here and enabled again by HideStartLabelAndBegin after its four-second wait.
		ui.leftJoystick.SetActive(false);
		
		skillManager.SetGyro(gyros[0], gyros[1], playerTrail, enemyTrail, targetGyroPosition);
		// The player was deactivated in DoWaveEnd and comes back only once the new enemy exists.
		gyros[0].gameObject.SetActive(true);
		
		
		
		// Not yielded, so DoWaveBegin ends while the start sequence runs on its own.
		StartCoroutine(HideStartLabelAndBegin());
	}
	
	/// <summary>
	/// The death effect is placed at the enemy before DestroyEnemy, then hidden after half a
	/// second, and the next wave begins.
	/// </summary>
	private IEnumerator ChangeWave () {
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().transform.position = gyros[1].transform.position;
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().SetActive(true);
		
		DestroyEnemy();
		yield return new WaitForSeconds(0.5f);
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetDeathFx().SetActive(false);
		yield return StartCoroutine(DoWaveBegin());
	}
	
	/// <summary>
	/// Spawns the player before the enemy because the enemy's Activate call reads
	/// gyros[0].gameObject.
	/// </summary>
	private IEnumerator LoadGameplay () {
		P_Gyro playerG = null;
		// Outside the tutorial the equipped gyro is used; in the tutorial the tutorial's selected
		// gyro wins when set, otherwise the equipped one.
		if ( !SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			playerG = UserDataManager.GyroEquipped;
		} else if ( SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			if ( SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected != null ) {
				playerG = SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.pGyroSelected;
			}
			else {
				playerG = UserDataManager.GyroEquipped;
			}
		}

		// Win and Lose reset currEnemyIndex to 0, so a new stage starts from the first enemy
		// unless SetEnemyIndex was called.
		P_Gyro enemyG = loadedEnemies[currEnemyIndex];

		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().SetTargetDistance(2.50f);
		
		// Instantiate Player
		yield return StartCoroutine(InstantiateGyro(playerG, gyros[0], GyroType.Player, playerStartArea, gs => gyros[0] = gs));
		
		// Instantiate Enemy
		yield return StartCoroutine(InstantiateGyro(enemyG, gyros[1], GyroType.Enemy, enemyStartArea, gs => gyros[1] = gs));
		
		// The UI is switched to gameplay before ui is fetched, and ui is then used for everything
		// below.
		SingletonMonoBehaviour<UIManager>.Instance.GetUIPause().Init();
		SingletonMonoBehaviour<UIManager>.Instance.SetState(UIManager.ViewState.Gameplay, true);
		ui = SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI;
		ui.battleLogFrame.SetActive(false);
		ui.SetData(playerG, enemyG);
		
		//Set skill button untuk player
		isPlayerSkillReady = new bool[3];
		// All three player skills start ready with full-white icons.
		for (int i = 0; i < isPlayerSkillReady.Length; i++) {
			isPlayerSkillReady[i] = true;
			ui.skillIcon[i].color = new Color32(255, 255, 255, 255);
		}
		
		//Set skill button untuk enemy
		ResetEnemySkill();
		
		// Cache skill sfx
		var vfxids = new List<string>();
		Array.ForEach(playerG.skills, pSkill => vfxids.AddRange(pSkill.skillVfx));
		Array.ForEach(enemyG.skills, pSkill => vfxids.AddRange(pSkill.skillVfx));
		// Setup waits until every player and enemy skill sound has loaded.
		yield return StartCoroutine(SingletonMonoBehaviour<AudioManager>.Instance._LoadSkillSfx(vfxids.ToArray()));
		
		// Instantiate player trail
		if ( playerTrail == null ) {
			// Same rule as the enemy trail: built when null, otherwise reparented to the new
			// player and centered.
			playerTrail = Instantiate(Resources.Load(FX_PREFAB_PATH + PLAYER_TRAIL_NAME) as GameObject, gyros[0].transform.position, Quaternion.identity);
			playerTrail.transform.SetParent(gyros[0].transform);
		} else {
			if ( playerTrail != null ) {
				playerTrail.transform.SetParent(gyros[0].transform);
				playerTrail.transform.localPosition = new Vector3(0, 0, 0);
			}
		}
		
		// Instantiate enemy trail
		if ( enemyTrail == null ) {
			enemyTrail = Instantiate(Resources.Load(FX_PREFAB_PATH + ENEMY_TRAIL_NAME) as GameObject, gyros[1].transform.position, Quaternion.identity);
			enemyTrail.transform.SetParent(gyros[1].transform);
		} else {
			if ( enemyTrail != null ) {
				enemyTrail.transform.SetParent(gyros[1].transform);
				enemyTrail.transform.localPosition = new Vector3(0, 0, 0);
			}
		}
		
		if ( !SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			// The tutorial shows an empty timer label.
			ui.lblTimerGameplay.text = timerGameplay.ToString();
		} else if ( SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			ui.lblTimerGameplay.text = string.Empty;
		}
		
		// SetCamera makes the camera follow gyros[0], so it must run after the player is spawned.
		SetCamera();
		
		playerFacedGyroBasicAttack = SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(0);
		playerFacedGyro = SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(-1);
		playerFacedGyroSkill = SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetFacedSkill();
		enemyFacedGyro = SingletonMonoBehaviour<UIManager>.Instance.GetGyroFaced(1);
		targetGyroPosition = SingletonMonoBehaviour<UIManager>.Instance.GetTargetGyroPosition();
		
		// Built once and hidden; later battles reuse the same object.
		if ( playerFxClashLoop == null ) {
			playerFxClashLoop = Instantiate(Resources.Load(FX_PREFAB_PATH + FX_CLASH_LOOP) as GameObject, gyros[0].transform.position, Quaternion.identity);
			playerFxClashLoop.SetActive(false);
		}
		
		// Called before the tutorial starts and before the four-second start delay, while
		// isGameplay is still false.
		onGameLoaded();
		RefreshUI();
		
		if ( SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.StartTutorialBattle();
		}
		ui.UpdateHealthText(-1, (int)gyros[0].Health);

		switch (battleType)
        {
	        case Enums.BATTLE_TYPE.NORMAL_MODE:
	        case Enums.BATTLE_TYPE.GAUNTLET_MODE:
		        ui.UpdateHealthText(1, (int)gyros[1].Health);
		        break;
	        case Enums.BATTLE_TYPE.SHADOW_BATTLE:
		        ui.UpdateHealthText(1, (int)(gyros[1].Health * 1.2f));
		        break;
	        default:
		        break;
        }
		
		// Both charge bars start at 120.
		ui.UpdateChargeUI(120,120);
		ui.leftJoystick.SetActive(false);
		
		skillManager.SetGyro(gyros[0], gyros[1], playerTrail, enemyTrail, targetGyroPosition);
		
		// Indicators are placed on the gyros but left hidden until HideStartLabelAndBegin shows
		// them.
		playerFacedGyroBasicAttack.transform.localPosition = gyros[0].transform.position;
		playerFacedGyro.transform.localPosition = gyros[0].transform.position;
		playerFacedGyro.SetActive(false);
		playerFacedGyroSkill.transform.localPosition = gyros[0].transform.position;
		playerFacedGyroSkill.SetActive(false);
		enemyFacedGyro.SetActive(false);
		enemyFacedGyro.transform.localPosition = gyros[1].transform.position;
		SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroboAI().SetGyro(gyros[0].transform);
		
		// set color

		for (int i = 0; i < 4; i++) 
		{
			// Four materials per side, indexes 0 to 3, get their base colors at each load.
			SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().playerGyroFacedMaterial[i].color = playerFacedGyroColorBase;
		}

		for (int i = 0; i < 4; i++) 
		{
			SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().enemyGyroFacedMaterial[i].color = enemyFacedGyroColorBase;
		}

		
		// Outside the tutorial the start sequence runs and sets isGameplay; the tutorial path only
		// enables the joystick and hands control to the tutorial manager, without setting
		// isGameplay here.
		if ( !SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			yield return this.StartCoroutine(HideStartLabelAndBegin());
		} else if ( SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
			ui.leftJoystick.SetActive(true);
			SingletonMonoBehaviour<GameManager>.Instance.tutorialManager.StartTutorialBattle();
		}
	}
	
	/// <summary>
	/// Shows the start sign for the battle type, waits four seconds, then enables input, marks both
	/// gyros alive, shows the indicators and starts the enemy's skill countdown.
	/// </summary>
	public IEnumerator HideStartLabelAndBegin () {
		if ( battleType == Enums.BATTLE_TYPE.NORMAL_MODE ) {
			ui.ShowSignBatlleStart();
		}
		if ( battleType == Enums.BATTLE_TYPE.GAUNTLET_MODE ) {
			ui.ShowSignGauntlet(currEnemyIndex+1);
		}
		if(battleType == Enums.BATTLE_TYPE.SHADOW_BATTLE) {
			ui.ShowSignBatlleStart();
		}
		
		yield return new WaitForSeconds(4.0f);
		
		ui.leftJoystick.SetActive(true);
		isGameplay = true;
		isPaused = false;
		for (int i = 0; i < gyros.Length; i++) {
			if ( gyros[i] != null ) {
				gyros[i].SetAlive(true);
			}
		}
		
		playerFacedGyro.SetActive(true);
		playerFacedGyroSkill.SetActive(true);
		enemyFacedGyro.SetActive(true);
		StartCoroutine(gyros[1].StartSkillCountdownEnemy());
		// In gauntlet mode BeginBattle is called only for the first enemy; later waves reuse the
		// running battle. Other modes call it every time.
		if ( battleType == Enums.BATTLE_TYPE.GAUNTLET_MODE ) {
			
			if ( currEnemyIndex == 0 ) {
				SingletonMonoBehaviour<GameManager>.Instance.BeginBattle();
			}
			
		} else {
			SingletonMonoBehaviour<GameManager>.Instance.BeginBattle();
		}
		
		// Runs on every begin, including each new wave.
		AugmentedUsed();
		
		StopCoroutine("countDownTimerGameplay");
		this.StartCoroutine(countDownTimerGameplay());	
	}
	
	/// <summary>
	/// Each second lowers the timer and redraws the label; once it drops below 1, Lose ends the
	/// battle. With a duration of 60, Lose fires after about 60 seconds. isGameplay is checked only
	/// before each wait.
	/// </summary>
	private IEnumerator countDownTimerGameplay () {
		while (isGameplay) {
			if ( !SingletonMonoBehaviour<GameManager>.Instance.isTutorial ) {
				yield return new WaitForSeconds(1);
				timerGameplay--;
				ui.lblTimerGameplay.text = timerGameplay.ToString();
				
				if ( timerGameplay > 0 ) {
					
				} else if ( timerGameplay<1 && !SingletonMonoBehaviour<GameManager>.Instance.isTutorial) {
					Lose();
					break;
				}
			} else {
				break;
			}
		}
	}
	
	/// <summary>
	/// Coroutines cannot return values, so the finished Gyro is passed to onSuccess and the caller
	/// stores it in its slot. A prefab is loaded only when gyroScript is null.
	/// </summary>
	private IEnumerator InstantiateGyro (P_Gyro p_Gyro, Gyro gyroScript, GyroType gyroType, Vector3 startArea, System.Action<Gyro> onSuccess)
	{
		if(gyroScript == null)
		{
			yield return StartCoroutine(GUtil.LoadGameObject(GYRO_PREFAB_PATH + p_Gyro.id));
			// Uses the asset read from GUtil.rr once the load coroutine has finished.
			GameObject g = Instantiate(GUtil.rr.asset as GameObject, startArea, Quaternion.identity) as GameObject;
			// The name comes from the enum value, giving "GyroPlayer" or "GyroEnemy".
			g.name = "Gyro" + gyroType.ToString();
			gyroScript = g.GetComponent<Gyro>();
		}
		switch (gyroType) {
			case GyroType.Enemy:
				GyroState tempState = null;
				// The saved GyroState with the same gyro id is used if one exists; otherwise
				// tempState stays null.
				for (int i = 0; i < UserDataManager.GyrosState.Length; i++)
				{
					if ( UserDataManager.GyrosState[i] != null && UserDataManager.GyrosState[i].gyro.id == p_Gyro.id)
					{
						tempState = UserDataManager.GyrosState[i];
						break;
					} 
				}
				
				N_StatMultiplier multiplierValue = null;
				// When several entries match currEnemyIndex, the last one wins; with none, a null
				// multiplier is passed.
				if (enemyMultiplier != null){ 
					for (int i = 0;i < enemyMultiplier.Length ;i++ )
					{
						if(enemyMultiplier[i] != null )
						{	
							if( enemyMultiplier[i].i == currEnemyIndex)
							{
								multiplierValue = enemyMultiplier[i].nsm;
							}
						}
					}
				}
				gyroScript.SetSpeedMultiplier(multiplierValue);
				// The enemy is activated with the current wave index and the player's GameObject,
				// which is why the player must be spawned first.
				gyroScript.Activate(p_Gyro, tempState, gyroType, currEnemyIndex, gyros[0].gameObject); 
				break;
				
			case GyroType.Player:
				GyroState tempStatePlayer = null;
				for (int i = 0; i < UserDataManager.GyrosState.Length; i++)
				{
					if (UserDataManager.GyrosState[i].gyro.id == p_Gyro.id)
					{
						tempStatePlayer = UserDataManager.GyrosState[i];
						break ;
					}
				}
				
				gyroScript.SetSpeedMultiplier(null);
				// The player gets index -1 and no opponent object, plus the callback for hitting
				// the enemy.
				gyroScript.Activate(p_Gyro, tempStatePlayer, gyroType, -1, null); 
				gyroScript.SetPlayerToEnemyOnCollideCallback(OnPlayerToEnemyCollide);

				break;
		} 

		// Both gyro types report wall hits to OnCollideWithWall.
		gyroScript.SetOnCollideWithWallCallback(OnCollideWithWall);
		onSuccess(gyroScript);
	}
	
	/// <summary>
	/// Rebuilds three enemy skill flags, all set to ready.
	/// </summary>
	private void ResetEnemySkill () {
		isEnemySkillReady = new bool[3];
		for (int i = 0; i < isEnemySkillReady.Length; i++) {
			isEnemySkillReady[i] = true;
		}
	}
	
	/// <summary>
	/// Pausing disables each gyro's NavMeshAgent and resuming enables it; isPaused is set even when
	/// no gyro exists.
	/// </summary>
	public void PauseOrResumeGame (bool pause) {
		for (int i = 0; i < gyros.Length; i++) {
			if ( pause ) {
				isPaused = true;
				
				if ( gyros[i] != null && gyros[i].GetAgent().enabled ) {
					gyros[i].GetAgent().enabled = false;
				}
			} else if ( !pause ) {
				isPaused = false;
				
				if ( gyros[i] != null && !gyros[i].GetAgent().enabled ) {
					gyros[i].GetAgent().enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Places the camera at a fixed local position with a 45-degree pitch and a 60-degree field of
	/// view, and makes it follow the player's transform.
	/// </summary>
	private void SetCamera () {
		mainCamera = SingletonMonoBehaviour<UIManager>.Instance.GetMainCamera();
		theCamera = SingletonMonoBehaviour<UIManager>.Instance.GetCamera();
		mainCamera.transform.localPosition = new Vector3(0, -981, -120);
		mainCamera.transform.localEulerAngles = new Vector3(45, 0, 0);
		mainCamera.gameObject.SetActive(true);
		theCamera.fieldOfView = 60;
		mainCamera.player = gyros[0].gameObject.transform;
		mainCamera.enabled = true;
		mainCamera.isColide = false;
	}
	
	/// <summary>
	/// Runs only while isGameplay is true, and then reads both gyro slots and all indicator objects
	/// without checks.
	/// </summary>
	private void Update () {
		
		if ( isGameplay ) {

			for (int i = 0; i < gyros.Length; i++) {
				if ( gyros[i] != null ) {
					gyros[i].UpdateGame();
				}
			}
			
			// Charge bars are redrawn every frame from the gyros' own charge percentages.
			ui.UpdateChargeUI(gyros[0].ChargePercentage, gyros[1].ChargePercentage);
			
			playerFacedGyroBasicAttack.transform.localPosition = gyros[0].transform.position;
			playerFacedGyro.transform.localPosition = gyros[0].transform.position;
			playerFacedGyroSkill.transform.localPosition = gyros[0].transform.position;
			enemyFacedGyro.transform.localPosition = gyros[1].transform.position;
			playerFxClashLoop.transform.localPosition = gyros[0].transform.position;
			
			Vector3 dir = new Vector3(
				gyros[0].GetMoveHorizontal(),
				0,
				gyros[0].GetMoveVertical()
			);
			Quaternion joystickPointer = new Quaternion();
			// LookRotation needs a non-zero direction, so with no joystick input the indicators
			// keep their last rotation.
			if (dir != Vector3.zero) {
				joystickPointer = Quaternion.LookRotation(dir);
				// The skill indicator turns toward the opposite of the joystick direction; a
				// factor of deltaTime*10 at 60 fps covers about 0.17 of the remaining angle per
				// frame.
				playerFacedGyroSkill.transform.rotation = Quaternion.Slerp(playerFacedGyroSkill.transform.rotation, Quaternion.LookRotation(-dir), Time.deltaTime*10);
				
				// arrow joystik
				float angle = Mathf.Atan2(gyros[0].GetMoveHorizontal() * -1, gyros[0].GetMoveVertical()) * Mathf.Rad2Deg;
				// The angle is Atan2(-h, v) in degrees: pushing right (h 1, v 0) gives -90,
				// turning the UI arrow -90 degrees about z.
				ui.arrowJoystick.transform.rotation = Quaternion.Slerp(ui.arrowJoystick.transform.rotation, Quaternion.Euler(0,0,angle), Time.deltaTime*10);
				
				// basic attack
				playerFacedGyroBasicAttack.transform.rotation = Quaternion.Slerp(playerFacedGyroBasicAttack.transform.rotation, joystickPointer, Time.deltaTime*10);
			}
			
			// Look targets use each opposing gyro's x and z with y set to 0.
			Vector3 targetPosition = new Vector3 (gyros[1].transform.transform.position.x, 
				0f,
				gyros[1].transform.transform.position.z);
			Vector3 targetPosition2 = new Vector3 (gyros[0].transform.transform.position.x, 
				0f,
				gyros[0].transform.transform.position.z);

			// The player's indicator turns toward the enemy and the enemy's indicator toward the
			// player.
			playerFacedGyro.transform.LookAt (targetPosition);
			enemyFacedGyro.transform.LookAt (targetPosition2);
			isLeftJoystickTouch = ui.joystick.onDrag;
			
			// Only the first active skill joystick, in order 0, 1, 2, is tried each frame;
			// UseSkill sends nothing while that skill's ready flag is false, so a held joystick
			// does not resend.
			if(ui.skillJoystick[0].skillActive) {
				UseSkill(-1, 0);
			} else if (ui.skillJoystick[1].skillActive) {
				UseSkill(-1, 1);
			} else if (ui.skillJoystick[2].skillActive) {
				UseSkill(-1, 2);
			}
			
			// camere shake when hit 
			if (shakeDuration > 0)
			{
				// Adds a random point within a sphere of radius shakeAmount to the camera position
				// each frame while shakeDuration is above zero.
				mainCamera.transform.localPosition = mainCamera.transform.localPosition + UnityEngine.Random.insideUnitSphere * shakeAmount;
				shakeDuration -= decreaseFactor;
			}
			else {
				shakeDuration = 0;
				mainCamera.transform.localPosition = mainCamera.transform.localPosition;
			}
			
		}

	}
	
	/// <summary>
	/// Only during gameplay with a callback set: reports the hit with the enemy's server index,
	/// spawns a clash effect removed after 0.3 seconds, and checks the ghost skill.
	/// </summary>
	private void OnPlayerToEnemyCollide () {
		if ( isGameplay && onGameplayAction != null ) {
			onGameplayAction(Enums.BATTLE_COMMAND.COLLIDING_GYRO, gyros[1].GyroIndexInServer);
			
			GameObject fxClash = Instantiate(Resources.Load(FX_PREFAB_PATH + FX_CLASH_NORMAL) as GameObject, gyros[0].transform.position, Quaternion.identity);
			StartCoroutine(DestroyClashFx(fxClash));
			
			checkSkillEndedBy();
		}
	}
	
	/// <summary>
	/// Moves the indicators back under the 3D view so destroying a gyro does not take them along,
	/// and hides all but the basic-attack indicator.
	/// </summary>
	public void ResetFacedGyro () {
		playerFacedGyroBasicAttack.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().transform);
		playerFacedGyro.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().transform);
		enemyFacedGyro.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().transform);
		playerFacedGyroSkill.transform.SetParent(SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().transform);
		playerFacedGyro.SetActive(false);
		playerFacedGyroSkill.SetActive(false);
		enemyFacedGyro.SetActive(false);
	}
	
	/// <summary>
	/// When the player is in ghost state, SkillManager is asked to check the GHOST effect for index
	/// -1.
	/// </summary>
	private void checkSkillEndedBy () {
		if ( gyros[0].isGhost ) {
			skillManager.CheckSkillActive(Enums.EFFECT_MODIFIER.GHOST, -1);
		}
	}
	
	
	/// <summary>
	/// Needs onGameplayAction set whenever isGameplay is true; the clash effect spawns at whichever
	/// gyro hit the wall.
	/// </summary>
	private void OnCollideWithWall (int gyroIndexInServer) {
		if ( isGameplay ) {
			onGameplayAction(Enums.BATTLE_COMMAND.COLLIDING_OBSTACLE, gyroIndexInServer);
			
			if (gyroIndexInServer == gyros[0].GyroIndexInServer) {
				GameObject fxClash = Instantiate(Resources.Load(FX_PREFAB_PATH + FX_CLASH_NORMAL) as GameObject, gyros[0].transform.position, Quaternion.identity);
				StartCoroutine(DestroyClashFx(fxClash));
			} else if (gyroIndexInServer == gyros[1].GyroIndexInServer) {
				GameObject fxClash = Instantiate(Resources.Load(FX_PREFAB_PATH + FX_CLASH_NORMAL) as GameObject, gyros[1].transform.position, Quaternion.identity);
				StartCoroutine(DestroyClashFx(fxClash));
			}
		}
	}
	
	/// <summary>
	/// Changes only the enemy health text, not the gyro's health.
	/// </summary>
	public void SetEnemyHp (int hp) {
		ui.UpdateHealthText(1, hp);
	}
	
	public void OnTriggerStayGyro () {
		if ( playerFxClashLoop != null ) {
			playerFxClashLoop.SetActive(true);
		}
	}
	
	public void OnTriggerExitGyro () {
		if ( playerFxClashLoop != null ) {
			playerFxClashLoop.SetActive(false);
		}
	}
	
	private IEnumerator DestroyClashFx (GameObject fx) {
		yield return new WaitForSeconds(0.3f);
		Destroy(fx);
	}
	
	/// <summary>
	/// Matches the finished cooldown's skill id against the player's skills and makes that slot
	/// usable again; enemy flags are not touched.
	/// </summary>
	public void SkillReady (N_SkillCooldown nSkillCooldown) {
		for (int i = 0; i < gyros[0].PGyro.skills.Length; i++) {
			if ( nSkillCooldown.skillId == gyros[0].PGyro.skills[i].id ) {
				isPlayerSkillReady[i] = true;
				ui.skillIcon[i].color = new Color32(255, 255, 255, 255);
				ui.skillJoystick[i].enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Returns CAST when any skill detail has a delay above 0, otherwise CAST_AND_CALCULATE; delays
	/// of 0 and 0.5 give CAST.
	/// </summary>
	private Enums.SKILL_COMMAND SetSkillCommand (P_Skill skill) {
		
		Enums.SKILL_COMMAND sCommand = Enums.SKILL_COMMAND.CAST_AND_CALCULATE;
		P_SkillDetail[] sDetails = skill.skillDetails;
		for ( int i = 0; i < sDetails.Length; i++ ) {
			if ( sDetails[i] != null ) {
				if ( sDetails[i].delay > 0 ) {
					sCommand = Enums.SKILL_COMMAND.CAST;
					break;
				}
			}
		}
		
		return sCommand;
	}
	
	/// <summary>
	/// Aims the basic attack at targetGyroPosition and spins the UI button 359 degrees over 0.5
	/// seconds.
	/// </summary>
	public void UseBasicAttack () {
		gyros[0].BasicAttack(targetGyroPosition.transform.position);
		LeanTween.rotateAround(ui.frontBasicAttack, new Vector3(0, 0, 1), 359, 0.5f).setFrom(new Vector3(0, 0, 0));
	}
	
	/// <summary>
	/// The player branch sends the cast, marks the slot unready, dims its icon, disables its
	/// joystick and starts the cooldown text; the enemy branch only clears the enemy flag and sends
	/// the cast.
	/// </summary>
	public void UseSkill (int gyroIndexInServer, int skillIndex) {
		if ( gyroIndexInServer == gyros[0].GyroIndexInServer ) {

			if ( gyros[0] != null && !gyros[0].isSkillDisabled && isPlayerSkillReady[skillIndex] && gyros[0].gameObject.activeInHierarchy && gyros[0].PGyro.skills[skillIndex] != null ) {
				onGameplaySkill(gyros[0].GyroIndexInServer, gyros[0].PGyro.skills[skillIndex].id, SetSkillCommand(gyros[0].PGyro.skills[skillIndex]));
				isPlayerSkillReady[skillIndex] = false;
				ui.skillIcon[skillIndex].color = new Color32(50, 50, 50, 255);
				ui.skillJoystick[skillIndex].enabled = false;
				ui.skillCoolDown[skillIndex].gameObject.SetActive(true);
				
				StopCoroutine("animateCoolDown");
				StartCoroutine(animateCoolDown(ui.skillCoolDown[skillIndex], gyros[0].PGyro.skills[skillIndex].colldown));
				LeanTween.rotateAround(ui.frontSkill[skillIndex], new Vector3(0, 0, 1), 359, 0.5f).setFrom(new Vector3(0, 0, 0));
			}
		} else if ( gyroIndexInServer != gyros[0].GyroIndexInServer ) {
			if ( isEnemySkillReady[skillIndex] && GetGyroById(gyroIndexInServer) != null ) {
				isEnemySkillReady[skillIndex] = false;
				onGameplaySkill(gyroIndexInServer, GetGyroById(gyroIndexInServer).PGyro.skills[skillIndex].id, SetSkillCommand(GetGyroById(gyroIndexInServer).PGyro.skills[skillIndex]));
			}
		}
	}
	/// <summary>
	/// Counts down one second per step by restarting itself: a cooldown of 3 shows 3, 2, 1 and then
	/// hides the text; 0 or 1 shows the value for one second.
	/// </summary>
	private IEnumerator animateCoolDown (TextMeshProUGUI text, int cd) {
		int cooldown = cd;
		text.text = cd.ToString();
		yield return new WaitForSeconds(1);
		cooldown -= 1;
		if (cooldown < 1) {
			text.text = string.Empty;
			text.gameObject.SetActive(false);
		} else if (cooldown >= 1) {
			StartCoroutine(animateCoolDown(text, cooldown));
		}
	}
	
	/// <summary>
	/// Shows a zero timer, plays the loss teardown with effects, and resets currEnemyIndex so the
	/// next stage starts at the first enemy.
	/// </summary>
	public void Lose () {
        
		ui.lblTimerGameplay.text = "0";
		Application.runInBackground = false;
		DestroyGyro(false, true);
		isGameplay = false;
		playerFacedGyro.SetActive(false);
		playerFacedGyroSkill.SetActive(false);
		enemyFacedGyro.SetActive(false);
		OnTriggerExitGyro();
		currEnemyIndex = 0;
	}
	
	/// <summary>
	/// Same teardown as Lose, but the effects play on the enemy and the Win popup follows.
	/// </summary>
	public void Win () {
		Application.runInBackground = false;
		DestroyGyro(true, true);
		isGameplay = false;
		playerFacedGyro.SetActive(false);
		playerFacedGyroSkill.SetActive(false);
		enemyFacedGyro.SetActive(false);
		OnTriggerExitGyro();
		currEnemyIndex = 0;
	}
	
	/// <summary>
	/// A tie needs both health values at or below zero.
	/// </summary>
	bool IsTie (float playerHP, float enemyHp) {
		return (playerHP <= 0 && enemyHp <= 0);
	}
	
	/// <summary>
	/// True whenever the player's health is at or below zero, ties included.
	/// </summary>
	bool IsLose (float playerHP, float enemyHp) {
		return (playerHP <= 0);
	}
	
	/// <summary>
	/// Needs the enemy at or below zero and the player above it: (10, 0) is a win, (0, 0) is not.
	/// </summary>
	bool IsWin (float playerHp, float enemyHp) {
		return (playerHp > enemyHp && enemyHp <= 0);
	}
}
