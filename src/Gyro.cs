/*
 * Runs one gyro in battle: the player version is pushed by joystick force on its rigidbody, and
 * the enemy version steers a NavMeshAgent toward a target or wanders, dashes and casts skills.
 * Call SetSpeedMultiplier, then Activate (which ends in Init), before UpdateGame, which an outside
 * loop must call every frame. Activate copies stats from a P_Gyro. UpdateGame also refills the
 * float charge and the integer chargePowerServer. Trigger callbacks lower charge on wall hits and
 * invoke the delegates stored by the two Set…Callback methods. Enemy skill timing depends on
 * skillCountDown, which the StartSkillCountdownEnemy coroutine raises once per second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using Random = UnityEngine.Random;
using UnityEngine.Networking;

public class Gyro: MonoBehaviour {
	private GyroType gyroType;
	private float baseHealth;
	private float baseDamage;
	private float chargeAdditionPerSecond;
	/// <summary>
	/// Grows in UpdateGame at chargeAdditionPerSecond per second while below maxCharge, so one
	/// frame's step can overshoot it slightly. Wall hits and SetPGyroOnAfterCollide lower it, never
	/// below minCharge.
	/// </summary>
	private float charge;
	private float armor = 0;
	private float health = 0;
	private float movementSpeed = 0;

	// Component
	[SerializeField]
	private GyroModel model;
	[SerializeField]
	private GyroSkill gyroSkill;
	[SerializeField]
	private NavMeshAgent agent;
	[SerializeField]
	private Rigidbody rigidBody;
	public CapsuleCollider colliderGyro;
	public MeshRenderer gyroMaterial;

	[Header ("If this gyro become Enemy")]
	public float timeAttack = 0;
	public float timeWander = 0;

	[Header ("Display")]
	public GameObject battleFx;

	// Wander Variable
	private float timer, timeLeft;
	private GameObject enemyTarget;
    private Vector3 enemyTargetPos;
    private Action OnCollide;
    private Action<int> OnCollideWithWall;
	private P_Gyro pgyro;

	private GyroState gyroState;

	private const float maxCharge = 1.2f;
	private const float minCharge = 0.1f;
	private const float chargeSubAfterCollide = 0.4f;
	private float basicAttackCoolDown = 0.0f;
	private const float chargeDelay = 5;
	/// <summary>
	/// Starts at 1 so the first trigger is not ignored; OnTriggerEnter skips triggers arriving
	/// within 0.15 s of the last one it handled.
	/// </summary>
	private float collideTimer = 1;
	private float chargeTimer = 0;
	private const float chargeSubtractor = 0.1f;
	/// <summary>
	/// Grows by one per wall hit, so back-to-back hits cost 0.1, then 0.2, then 0.3 charge; it
	/// returns to 1 once chargeTimer has run chargeDelay (5 s) without a hit, or in
	/// SetPGyroOnAfterCollide.
	/// </summary>
	private int chargeMultiplier = 1;
	/// <summary>
	/// Value -1 selects weight-scaled speed in Init and ResetSpeed and highest-damage reporting in
	/// SetHealth; 0 suppresses floating text; enemies get gyroIndex + 1 in Activate.
	/// </summary>
	private int gyroIndexInServer = 0;

	private bool isAlive = false;

	/// <summary>
	/// Integer gauge from 0 to 120, refilled in UpdateGame by pgyro.chargeRate each time
	/// incrementToAddChargePower reaches one second; with a rate of 15, 60 becomes 75, and 110 is
	/// capped at 120.
	/// </summary>
	public int chargePowerServer = 120;
	private float addChargePerSecond = 1;
	/// <summary>
	/// Collects deltaTime through IncrementCharge up to addChargePerSecond; it is cleared only when
	/// a refill step happens, so it stays full while the gauge is at maximum.
	/// </summary>
	private float incrementToAddChargePower = 0;
	private const int maxChargePowerServer = 120;

	//joystick controller for mobile
	private float moveHorizontal = 0;
    private float moveVertical = 0;
    /// <summary>
    /// Offsets added to the joystick axes for the player force and to the target position in Attack
    /// for enemies; Activate zeroes them.
    /// </summary>
    private float addMoveHorizontal = 0;
    private float addMoveVertical = 0;
    private float endBasicAttack = 0f;
	private float wanderRadius = 4;
    public bool isCanSetDestination = true;
    /// <summary>
    /// A float field starts at 0, and every speed here is multiplied by it, so SetSpeedMultiplier
    /// must run before Activate or all speeds come out as zero.
    /// </summary>
    private float speedMultiplier;
	private Vector3 targetBasicAttack;


	public Gyro () { }

	public GyroType Type {
		get {
			return gyroType;
		}
	}

	public P_Gyro PGyro {
		get {
			return pgyro;
		}
	}

	public int GyroIndexInServer {
		get {
			return gyroIndexInServer;
		}
	}

	/// <summary>
	/// Before Activate both values are 0, and 0/0 gives NaN.
	/// </summary>
	public float HealthPercentage
	{
		get
		{
			return health / baseHealth;
		}
	}

	/// <summary>
	/// For example, 60 of 120 gives 0.5.
	/// </summary>
	public float ChargePercentage
	{
		get
		{
			return (float)chargePowerServer / (float)maxChargePowerServer;
		}
	}

	public float Charge
	{
		get
		{
			return charge;
		}
	}

	public float Health
	{
		get
		{
			return health;
		}
	}

	public GyroModel GetModel() {
		return model;
	}

    /// <summary>
    /// Text appears only during gameplay and never for index 0.
    /// </summary>
    public virtual void ShowFloating(string label, FloatingTextManager.TextType type) {
        if (GameplayManager.Instance.IsGameplay()){
            if(transform != null && gyroIndexInServer != 0)
                FloatingTextManager.Instance.CreateFloatingText(gyroIndexInServer, label, transform, type);
        }
    }
	public float GetMoveHorizontal(){
		return moveHorizontal;
	}

	public float GetMoveVertical(){
		return moveVertical;
	}

	public void SetAddMoveHorizontal(float value){
		addMoveHorizontal = value;
	}
	public void SetAddMoveVertical(float value){
		addMoveVertical = value;
	}

	public Rigidbody GetRigibody(){
		return rigidBody;
	}
	
	//aoe end affect
	public Enums.STAT_MODIFIER aoeStat;

	//Gyro Affect and Buff & Debuff
	public Enums.ENDED_BY endedBy;
	public bool isGhost = false;
	public  bool isInvincible = false;
	public bool isDisableAttack = false;
	public bool isSilence = false;
	public bool isAi = false;
	public bool isSkillDisabled = false;
	public List<GameObject> onSelfFXs;

	private int skillCountDown = 0;

	public void SetAoeStat(Enums.STAT_MODIFIER s){
		aoeStat = s;
	}

	/// <summary>
	/// Destroys each object but leaves the entries in the list.
	/// </summary>
	public void DestroyInList(){
		List<GameObject> list = onSelfFXs;
		if(list != null ){
			foreach (GameObject go in list){
				Destroy(go);
			}
		}
	}

	public void SetEndBasicAttack(float value){
		endBasicAttack = value;
	}

	/// <summary>
	/// Reached at the end of Activate. With index -1, a base speed of 5, weight 2 and multiplier 1
	/// give 10; any other index gives 5. Charge is reset to its minimum and chargePowerServer to
	/// full.
	/// </summary>
	public void Init() {
		if(gyroIndexInServer == -1){
			movementSpeed = (pgyro.movementSpeed * pgyro.weight) * speedMultiplier;
		}else{
			movementSpeed = pgyro.movementSpeed * speedMultiplier;
		}
		
		rigidBody.mass = pgyro.weight;
		charge = minCharge;
		chargePowerServer = maxChargePowerServer;
		
	}

	public void SetIgnoreCollisio(Enums.ENDED_BY eb){
		endedBy = eb;
	}

	public void SetAlive(bool isAlive) {
		this.isAlive = isAlive;
	}

	/// <summary>
	/// Mode 1 heals and clamps to pgyro.hp, mode 2 damages and clamps to 0, and mode 0 sets an
	/// absolute value. For index -1, mode 0 first reports old minus new: 80 set to 50 reports 30.
	/// Any other mode leaves health as it is but still refreshes the UI text.
	/// </summary>
	public void SetHealth(int index , int healthGet, int skillBuffDebuff) {
		if(skillBuffDebuff == 1){
			health += healthGet;
			if(health >= pgyro.hp){
				health = pgyro.hp;
			}
		}else if(skillBuffDebuff == 2){
			health -= healthGet;
			if(health <= 0){
				health = 0;
			}
		}else if(skillBuffDebuff == 0){
			if(this.GyroIndexInServer == -1){
				GameplayManager.Instance.UpdateHighesDamage(health-healthGet);
			}
			health = healthGet;
		}
		UIManager.Instance.GetGameplayUI.UpdateHealthText(index, (int)health);
	}

	public float GetMovementSpeed(){
		return movementSpeed;
	}

	/// <summary>
	/// Mode 0 halts the gyro by stopping the agent, zeroing its speed settings and freezing the
	/// rigidbody; value 0 together with isUseFloat also shows the stun label. Modes 1 and 2 use the
	/// same formula, (base + value) × weight × multiplier, so the sign of value sets the direction
	/// and only the label differs.
	/// </summary>
	public void SetMovementSpeed(int value , int skillBuffDebuff , bool isUseFloat){
		if(gameObject.activeInHierarchy){
			if(skillBuffDebuff == 0){
				movementSpeed = value * speedMultiplier;
				Vector3 currPos = this.transform.localPosition;
				this.transform.localPosition = currPos;
				if(agent.enabled){
					agent.destination = currPos;
					agent.Stop();
					agent.acceleration = 0;
					agent.angularSpeed  = 0;
					agent.speed = 0;
				}
				rigidBody.constraints = RigidbodyConstraints.FreezeAll;
				if(value == 0){
					if(isUseFloat){
						ShowFloating("[STUN] ", FloatingTextManager.TextType.Stun);
					}
				}
			}
			
			if(skillBuffDebuff == 1){
				movementSpeed = ((pgyro.movementSpeed + value) * pgyro.weight) * speedMultiplier;
				if(isUseFloat){
					ShowFloating("[SPEED+]", FloatingTextManager.TextType.SpeedUp);
				}
			}
			if(skillBuffDebuff == 2){
				movementSpeed = ((pgyro.movementSpeed + value) * pgyro.weight) * speedMultiplier;
				if(isUseFloat){
					ShowFloating("[SPEED-]", FloatingTextManager.TextType.SpeedDown);
				}
			}
		}
	}

	/// <summary>
	/// For index -1, movementSpeed includes weight but the agent speed and acceleration do not.
	/// </summary>
	public void ResetSpeed(){
		if(gameObject != null && gameObject.activeInHierarchy){
			if(this.gyroIndexInServer == -1){
				movementSpeed = (pgyro.movementSpeed * pgyro.weight) * speedMultiplier;
				agent.speed = pgyro.movementSpeed * speedMultiplier;
				agent.acceleration = pgyro.movementSpeed * speedMultiplier;
			}else{
				movementSpeed = pgyro.movementSpeed * speedMultiplier;
				agent.speed = pgyro.movementSpeed * speedMultiplier;
				agent.acceleration = pgyro.movementSpeed * speedMultiplier;
			}
		}
	}

	public NavMeshAgent GetAgent() {
		return agent;
	}

	public void SetLerpToPositionNavmesh(float accel) {
		agent.speed = accel;
		agent.acceleration = accel;
	}

	/// <summary>
	/// Takes the new data and costs 0.4 charge: 0.9 becomes 0.5, while 0.3 would drop to -0.1 and
	/// is raised to 0.1. The chargeDelay window also restarts.
	/// </summary>
	public void SetPGyroOnAfterCollide(P_Gyro pgyro) {
		this.pgyro = pgyro;
		charge -= chargeSubAfterCollide;
		charge = charge < minCharge ? minCharge : charge;
		chargeTimer = 0;
		chargeMultiplier = 1;
	}

	/// <summary>
	/// Makes a non-interactive showcase: navigation, physics body and colliders are removed or
	/// disabled, the battle effect is hidden, and only the model spin stays.
	/// </summary>
	public void SetAsDisplay() {
		agent.enabled = false;
		Destroy(rigidBody);
		Collider[] colliders = GetComponents<Collider>();

		for (int i = 0, l = colliders.Length; i < l; i++) {
			colliders[i].enabled = false;
		}

		battleFx.SetActive(false);
		model.SetRotSpeed(10);
	}
	
	/// <summary>
	/// Each call starts again from 1; an IND or MSPD modifier replaces it with its Value, and any
	/// other modifier leaves 1.
	/// </summary>
	public void SetSpeedMultiplier(N_StatMultiplier nsm = null){
		speedMultiplier = 1;
		if(nsm != null){
			if(nsm.GetStatModifier == Enums.STAT_MODIFIER.IND){
				speedMultiplier = nsm.Value;
			}
			if(nsm.GetStatModifier == Enums.STAT_MODIFIER.MSPD){
				speedMultiplier = nsm.Value;
			}
		}
	}
	
    /// <summary>
    /// Enemies get an enabled agent, AI and index + 1; players keep the agent off and move by
    /// force. The player's agent speed uses movementSpeed as it stands before Init recomputes it.
    /// </summary>
    public void Activate(P_Gyro pGyro, GyroState state, GyroType type, int gyroIndex = 0, GameObject enemyTarget = null) {
		this.pgyro = pGyro;

		gyroState = state;

		chargeAdditionPerSecond = pGyro.chargeRate / 100.0f;

		baseDamage = pGyro.attack;

		baseHealth = pGyro.hp;
		health = pGyro.hp;

		armor = pGyro.armor;
		
		addMoveHorizontal = 0;
		addMoveVertical = 0;
		switch(type) {
			case GyroType.Enemy:
				agent.enabled = true;
				movementSpeed = pGyro.movementSpeed * speedMultiplier;
				agent.speed = pGyro.movementSpeed * speedMultiplier;
				agent.acceleration = pGyro.movementSpeed * speedMultiplier;
				agent.angularSpeed = agent.angularSpeed * speedMultiplier;
                isCanSetDestination = true;
				gyroIndexInServer = gyroIndex+1;
				isAi = true;
				endBasicAttack = 0.3f;
				basicAttackCoolDown = 5;
				break;
			
			case GyroType.Player:
				agent.enabled = false;
				gyroIndexInServer = gyroIndex;
				agent.speed = movementSpeed * speedMultiplier;
				agent.acceleration = movementSpeed * speedMultiplier;
				endBasicAttack = 0.3f;
				basicAttackCoolDown = 5;
				break;
			
			default:
				break;
		}

		gyroType = type;
		this.enemyTarget = enemyTarget;
		
		Init();
    }

    public void SetPlayerToEnemyOnCollideCallback(Action onCollide) {
        OnCollide = onCollide;
    }

    public void SetOnCollideWithWallCallback(Action<int> onCollideWithWall) {
        OnCollideWithWall = onCollideWithWall;
    }

    /// <summary>
    /// While disconnected, AI agents are paused and resumed on reconnect.
    /// </summary>
    public void UpdateGame() {
	    if (gameObject.activeInHierarchy && !UIManager.Instance.IsLoadingProccesActive()) {
		    if(agent.enabled){
				if(X_Client.Instance.IsConnected){
					if(isAi){
						agent.isStopped = false;
					}
				}else{
					if(isAi){
						agent.isStopped = true;
					}
				}
			}
		    if (GameplayManager.Instance.IsGameplay()) {
				collideTimer += Time.deltaTime;

				if (gyroType == GyroType.Player) {
					moveHorizontal = CnControls.CnInputManager.GetAxis("Horizontal");
					moveVertical = CnControls.CnInputManager.GetAxis("Vertical");
					Vector3 vector = new Vector3(moveHorizontal + addMoveHorizontal, 0.0f, moveVertical + addMoveVertical);
					rigidBody.AddForce(vector * 1.5f * movementSpeed * speedMultiplier);
				}
				else if(gyroType == GyroType.Enemy && agent.enabled){
                    // Rotation is reset every frame so the agent's turning never tilts the body.
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    if (enemyTarget != null){
                        timer += Time.deltaTime;
                        timeLeft -= Time.deltaTime;
                        basicAttackCoolDown -= Time.deltaTime;
                            if (isCanSetDestination == true)
                            {
                                // If the gyro with id -1 has no more health than this one, the AI
                                // attacks every frame. Otherwise it attacks only in the closing
                                // timeAttack seconds of each timeWander cycle: with 6 and 2,
                                // timeLeft counts from 6 and attacks start once it falls to 2.
                                if (GameplayManager.Instance.GetGyroById(-1).health <= this.health)
                                {
                                    Attack();
                                    SkillEnemy();
                                }
                                else
                                {
                                    if (timer >= timeWander)
                                    {
                                        Wander();
                                        timer = 0;
                                    }
                                    if (timeLeft <= 0)
                                    {
                                        timeLeft = timeWander;
                                        Wander();
                                    }
                                    if(timeLeft <= timeAttack){ 
                                        Attack();
                                        SkillEnemy();
                                    }
                                }
                            }
                    }
				}
				// The gauge refills once a full second has collected.
				IncrementCharge();
				if(chargePowerServer < maxChargePowerServer && incrementToAddChargePower >= addChargePerSecond){
					chargePowerServer += pgyro.chargeRate;
					if(chargePowerServer >= maxChargePowerServer){
						chargePowerServer = maxChargePowerServer;
					}
					incrementToAddChargePower = 0;
				}
				if (charge < maxCharge) {
					charge += chargeAdditionPerSecond * Time.deltaTime;
				}

				if (chargeTimer < chargeDelay) {
					chargeTimer += Time.deltaTime;
				}
				else {
					chargeMultiplier = 1;
				}
		    }
	    }
    }
    /// <summary>
    /// A new random point is chosen only within 2 units of the current destination, so repeated
    /// calls from triggers do not keep re-routing.
    /// </summary>
    private void Wander()
    {
        if (gameObject.activeInHierarchy)
        {
            if (agent.enabled)
            {
                if (agent.remainingDistance <= 2)
                {
                    Vector3 newPos = RandomNavSphere(transform.position, wanderRadius, -1);
                    agent.SetDestination(newPos);
                }

            }
        }
    }

    /// <summary>
    /// The destination is kept at this gyro's own height. A dash fires only when at least 3 units
    /// remain and the 5 s cooldown has expired.
    /// </summary>
    private void Attack()
    {
		enemyTargetPos = new Vector3(enemyTarget.transform.position.x+ addMoveHorizontal, this.transform.position.y, enemyTarget.transform.position.z+ addMoveVertical);
		agent.SetDestination(enemyTargetPos);
		
		if (agent.remainingDistance >= 3)
		{
			if (basicAttackCoolDown <= 0)
			{
				basicAttackCoolDown = 5;
				BasicAttack(enemyTargetPos);
			}
		}
        
    }
    /// <summary>
    /// Random.Range on ints excludes the upper bound, so randChance is 1 to 8, and a 9 threshold
    /// covers all of it. Two skills in normal mode: 1–5 picks skill 0 and 6–8 skill 1. Three skills
    /// in shadow mode: 1, then 2–3, then 4–8. With no skills or more than three, every threshold is
    /// 0 and no branch fires.
    /// </summary>
    private void SkillEnemy()
    {
        if(!this.isSkillDisabled){
			if(GetTimeCastingSkillEnemy() && agent.remainingDistance <= 4){
				int[] chance = new int[3];
				switch (pgyro.skills.Length) {
					case 1:
						chance[0] = 9;
						chance[1] = 0;
						chance[2] = 0;
					break;
					case 2:
						if(GameplayManager.Instance.battleType == Enums.BATTLE_TYPE.SHADOW_BATTLE){
							chance[0] = 3;
							chance[1] = 9;
							chance[2] = 0;
						}else{
							chance[0] = 5;
							chance[1] = 9;
							chance[2] = 0;
						}
					break;
					case 3:
						if(GameplayManager.Instance.battleType == Enums.BATTLE_TYPE.SHADOW_BATTLE){
							chance[0] = 1;
							chance[1] = 3;
							chance[2] = 9;
						}else{
							chance[0] = 3;
							chance[1] = 6;
							chance[2] = 9;
						}
					break;
					default:
					break;
				}

				var randChance = Random.Range(1, 9);
				
				P_Skill pSkill = null;

				if(pgyro.skills.Length >= 1)
				{
					if(randChance >= 1 && randChance <= chance[0]){
						EnemyUseSkill(pSkill, 0);
					}
				}			
				if(pgyro.skills.Length >= 2)
				{
					if(randChance > chance[0] && randChance <= chance[1]){
						EnemyUseSkill(pSkill, 1);
					}
				}			
				if(pgyro.skills.Length >= 3)
				{
					if(randChance > chance[1] && randChance <= chance[2]){
						EnemyUseSkill(pSkill, 2);
					}
				}
			}
		}
    }
	/// <summary>
	/// The three listed ids are never cast here. Casting needs skillCountDown strictly above the
	/// skill's colldown, and the countdown then resets to 0; the pSkill argument is overwritten
	/// before use.
	/// </summary>
	private void EnemyUseSkill(P_Skill pSkill, int skillUsed){
		if(this.pgyro.skills[skillUsed].id != "SH002" &&
		   this.pgyro.skills[skillUsed].id != "SH024" &&
		   this.pgyro.skills[skillUsed].id != "SH036")
		{
			pSkill = DataViewManager.Instance.GetPSkillById(pgyro.skills[skillUsed].id);

			if(this.skillCountDown > pSkill.colldown){
				GameplayManager.Instance.UseSkill(this.gyroIndexInServer, skillUsed);
				this.skillCountDown = 0;
			}
		}
	}
	/// <summary>
	/// Normal and gauntlet modes need 10, 5 or 3 seconds for one, two or three skills; shadow
	/// battle needs 1. Other modes or skill counts return false.
	/// </summary>
	private bool GetTimeCastingSkillEnemy(){
		switch (pgyro.skills.Length) {
			case 1:
				switch (GameplayManager.Instance.battleType) {
					case Enums.BATTLE_TYPE.NORMAL_MODE:
					case Enums.BATTLE_TYPE.GAUNTLET_MODE:
						if(skillCountDown >= 10){
							return true;
						}
					break;
					case Enums.BATTLE_TYPE.SHADOW_BATTLE:
						if(skillCountDown >= 1){
							return true;
						}
					break;
				}
			break;
			case 2:
				switch (GameplayManager.Instance.battleType) {
					case Enums.BATTLE_TYPE.NORMAL_MODE:
					case Enums.BATTLE_TYPE.GAUNTLET_MODE:
						if(skillCountDown >= 5){
							return true;
						}
					break;
					case Enums.BATTLE_TYPE.SHADOW_BATTLE:
						if(skillCountDown >= 1){
							return true;
						}
					break;
				}
			break;
			case 3:
				switch (GameplayManager.Instance.battleType) {
					case Enums.BATTLE_TYPE.NORMAL_MODE:
					case Enums.BATTLE_TYPE.GAUNTLET_MODE:
						if(skillCountDown >= 3){
							return true;
						}
					break;
					case Enums.BATTLE_TYPE.SHADOW_BATTLE:
					if(skillCountDown >= 1){
						return true;
					}
					break;
				}
			break;
		}
		return false;
	}

	/// <summary>
	/// Each run waits one second, adds one, then starts a fresh copy of itself. The chain stops
	/// once the object is inactive at its start, and each extra call adds another parallel chain.
	/// </summary>
	public IEnumerator StartSkillCountdownEnemy(){
		if(gameObject.activeInHierarchy){
			yield return new WaitForSeconds(1);
			skillCountDown ++;
			StartCoroutine(StartSkillCountdownEnemy());
		}
	}

	private void IncrementCharge() {
		if (incrementToAddChargePower < addChargePerSecond) {
			incrementToAddChargePower += Time.deltaTime;
		}
	}

	/// <summary>
	/// Picks a random point inside a sphere of radius dist and snaps it to the nearest NavMesh
	/// point within dist; if none is found, it returns origin. Layermask -1 accepts all areas.
	/// </summary>
	public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
	{
		Vector3 randDirection = Random.insideUnitSphere * dist;
		Debug.DrawLine(Vector3.zero, randDirection, Color.red);
		randDirection += origin;

		NavMeshHit navHit = new NavMeshHit();

		if (!NavMesh.SamplePosition(randDirection, out navHit, dist, layermask))
		{
			return origin;
		}

		return navHit.position;
	}

    public void BasicAttack(Vector3 target) {
		targetBasicAttack = target;
		BasicAttackUsed();
    }

    /// <summary>
    /// Enemies dash at seven times their speed. The agent is switched on for players too, and
    /// EndBasicAttack turns it back off after endBasicAttack seconds (0.3 by default) and restores
    /// the normal speeds.
    /// </summary>
    public void BasicAttackUsed() {
        if (gyroType == GyroType.Enemy) {
			agent.speed = (movementSpeed * speedMultiplier) * 7;
        }
        agent.enabled = true;
        agent.destination = targetBasicAttack;

		StartCoroutine(EndBasicAttack(endBasicAttack));
		GameplayManager.Instance.GetSkillManager().CastFxBasicAttack(gyroIndexInServer);
    }

	public IEnumerator EndBasicAttack(float timer){
		yield return new WaitForSeconds(timer);
		if(gyroType == GyroType.Player){
			agent.enabled = false;
		}
		agent.speed = movementSpeed * speedMultiplier;
		agent.acceleration = movementSpeed * speedMultiplier;
	}

	/// <summary>
	/// The debounce timer resets only during gameplay. The stored delegates are invoked without
	/// null checks, so they must be set before the first hit.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (collideTimer < 0.15f) {
			return;
		}

		if (GameplayManager.Instance.IsGameplay()) {
			if (gyroType == GyroType.Enemy) {
				Wander();
			}

			if (other.gameObject.tag == "gyro") {
				var sfxList = new SFX[] { SFX.hit_1, SFX.hit_2, SFX.hit_3 };
				// The int overload excludes the upper bound, giving index 0 to 2.
				var index = UnityEngine.Random.Range(0, sfxList.Length);
				AudioManager.Instance.PlayHit(sfxList[index]);

				Gyro gyroOther = other.gameObject.GetComponent<Gyro>();
				if (gyroOther != null) {
					if (gyroType == GyroType.Player && gyroOther.Type == GyroType.Enemy) {
						OnCollide();
						GameplayManager.Instance.shakeDuration = 4f;
						if (gyroType == GyroType.Player && UIManager.Instance.GetVibrateSettings() == 1) {
							if (UIManager.Instance.GetSettings().GetVibrateSettings() == 1) {
								Handheld.Vibrate();
							}
						}
					}
				}
			}

			// The wall penalty grows with repeated hits; see chargeMultiplier.
			if (other.gameObject.tag == "w" && isAlive) {
				charge -= (chargeMultiplier * chargeSubtractor);
				charge = charge < minCharge ? minCharge : charge;
				chargeTimer = 0;
				chargeMultiplier++;

				OnCollideWithWall(gyroIndexInServer);
				// On a wall hit the camera shakes only when vibration is enabled, unlike the enemy
				// hit above, which always shakes.
				if(gyroType == GyroType.Player && UIManager.Instance.GetVibrateSettings() == 1){
					GameplayManager.Instance.shakeDuration = 4f;
					if(UIManager.Instance.GetSettings().GetVibrateSettings() == 1){
						Handheld.Vibrate();
					}
				}
			}
			collideTimer = 0;
		}
	}

	/// <summary>
	/// The manager is notified on every exit, whatever the other collider is.
	/// </summary>
	private void OnTriggerExit(Collider target){
		GameplayManager.Instance.OnTriggerExitGyro();	
	}

	/// <summary>
	/// Runs on each physics step while overlapping, so the manager is told continuously while a
	/// player touches an enemy, or a wall while alive.
	/// </summary>
	void OnTriggerStay(Collider other) {
		if (GameplayManager.Instance.IsGameplay()) {
			if (gyroType == GyroType.Enemy) {
				Wander();
			}

			Gyro gyroOther = other.GetComponent<Gyro>();

			if (gyroOther != null && gyroType == GyroType.Player && gyroOther.Type == GyroType.Enemy) {
				GameplayManager.Instance.OnTriggerStayGyro();
			}
			else {
				if (gyroType == GyroType.Player && other.tag == "w" && isAlive) {
					GameplayManager.Instance.OnTriggerStayGyro();
				}
			}
		}
	}
}
