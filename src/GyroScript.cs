/*
 * Runs one gyro in play: Activate copies stats from a P_Gyro and picks player or enemy mode, and
 * Init then sets mass and scales speed by weight. UpdateGame has to be called from outside once
 * per frame. In player mode it pushes the rigidbody from joystick axes. In enemy mode the
 * NavMeshAgent alternates between wandering and chasing the target. In both modes it builds up a
 * float charge and an integer charge power. Trigger contacts raise the collide callbacks, so those
 * callbacks must be set before contacts happen.
 */
using UnityEngine;
using System;
using CnControls;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GyroScript : MonoBehaviour
{
	private GyroType gyroType;
	private float defHealth;
	private float defDamage;
	/// <summary>
	/// Charge added per second, taken from pGyro.chargeRate / 100; for example, a rate of 20 adds
	/// 0.2 per second.
	/// </summary>
	private float chargeAdditionPerSecond;
	private float charge;
	private float armor;
	private float health;

	[SerializeField]
	private GyroModel model = null;

	[SerializeField]
	private NavMeshAgent agent = null;

	[SerializeField]
	private Rigidbody rigidBody;

	[HideInInspector] public GameObject skillPrefab;

	[Header("If this gyro become Enemy")]
	public float timeAttack;
	public float timeWander;


	[Header("Display")]
	public GameObject battleFx;

	//enemy
	private float timer;
	/// <summary>
	/// Serves both as the radius of the random offset and as the NavMesh sampling distance in
	/// RandomNavSphere.
	/// </summary>
	private float wanderRadius = 8;

	/// <summary>
	/// Counts down once per wander cycle; while it is at or below timeAttack, the enemy heads
	/// straight for its target.
	/// </summary>
	private float timeLeft;

	private GameObject enemyTarget;
	private Vector3 enemyTargetPos;
	private Action OnCollide;
	private Action<int> OnCollideWithWall;

	private P_Gyro pgyro;

	private const float maxCharge = 1.2f;
	private const float minCharge = 0.1f;
	private const float chargeSubAfterCollide = 0.4f;
	private const float chargeDelay = 5f;
	/// <summary>
	/// Seconds since charge was last lost; once it reaches chargeDelay, the wall-hit multiplier
	/// goes back to 1.
	/// </summary>
	private float chargeTimer;
	private const float chargeSubtractor = 0.1f;

	private int gyroIndexInServer;
	private bool isAlive;
	private const int maxChargePowerServer = 120;
	/// <summary>
	/// Seconds gathered toward the next charge-power refill; it stops growing at
	/// addChargePerSecond.
	/// </summary>
	private float incrementToAddChargePower;
	private float addChargePerSecond = 1f;
	/// <summary>
	/// Starts at 1 so the first trigger contact is not skipped by the 0.15 second debounce.
	/// </summary>
	private float collideTimer = 1f;

	/// <summary>
	/// Goes up by one on each wall hit, so hits close together cost more and more charge.
	/// </summary>
	private int chargeMultiplier = 1;
	public int chargePowerServer = 120;
	private float moveHorizontal;
	private float moveVertical;

	public GyroType Type
	{
		get
		{
			return gyroType;
		}
	}

	public P_Gyro PGyro
	{
		get
		{
			return pgyro;
		}
	}

	public int GyroIndexInServer
	{
		get
		{
			return gyroIndexInServer;
		}
	}

	public float HealthPercentage
	{
		get
		{
			// Health as a share of the hp copied in Activate; for example, 30 of 120 gives 0.25.
			return health / defHealth;
		}
	}

	public float ChargePercentage
	{
		get
		{
			return chargePowerServer / (float)maxChargePowerServer;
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

	public float GetMoveHorizontal()
	{
		return moveHorizontal;
	}

	public float GetMoveVertical()
	{
		return moveVertical;
	}

	/// <summary>
	/// Changes pgyro.movementSpeed in place, so calling this twice multiplies it twice; with weight
	/// 2 and speed 5, mass becomes 2 and speed becomes 10.
	/// </summary>
	public void Init()
	{
		rigidBody.mass = pgyro.weight;
		pgyro.movementSpeed *= pgyro.weight;
		charge = minCharge;
	}

	public void SetAlive(bool isAlive)
	{
		this.isAlive = isAlive;
	}

	public void SetHealth(int healthGet)
	{
		health = healthGet;
	}

	/// <summary>
	/// Swaps in new stats and removes 0.4 charge with a floor of 0.1; for example, 0.3 becomes 0.1.
	/// It also resets the delay timer and the multiplier.
	/// </summary>
	public void SetPGyroOnAfterCollide(P_Gyro pgyro)
	{
		this.pgyro = pgyro;
		charge -= chargeSubAfterCollide;
		charge = (charge < minCharge) ? minCharge : charge;
		chargeTimer = 0;
		chargeMultiplier = 1;
	}

	/// <summary>
	/// Stops all physics and trigger handling by turning off the agent and colliders and destroying
	/// the rigidbody.
	/// </summary>
	public void SetAsDisplay()
	{
		agent.enabled = false;
		Destroy(rigidBody);
		Collider[] cols = GetComponents<Collider>();
		for (int i = 0, length = cols.Length; i < length; i++)
		{
			cols[i].enabled = false;
		}
		battleFx.SetActive(false);
		model.SetRotSpeed(10);
	}

	/// <summary>
	/// Init has to run last because it reads the pgyro assigned here. Enemy indices are shifted by
	/// one, so gyroIndex 0 becomes 1 for an enemy and stays 0 for the player.
	/// </summary>
	public void Activate(P_Gyro pGyro, GyroType type, int gyroIndex = 0, GameObject enemyTarget = null)
	{
		this.pgyro = pGyro;
		chargeAdditionPerSecond = (pGyro.chargeRate / 100f);
		defDamage = pgyro.attack;
		defHealth = pgyro.hp;
		health = pgyro.hp;
		armor = pgyro.armor;

		switch (type)
		{
			case GyroType.Enemy:
				agent.enabled = true;
				agent.speed = pGyro.movementSpeed;
				gyroIndexInServer = gyroIndex + 1;
				break;
			case GyroType.Player:
				agent.enabled = false;
				gyroIndexInServer = gyroIndex;
				break;
		}

		gyroType = type;
		this.enemyTarget = enemyTarget;
		Init();
	}

	public void SetPlayerToEnemyOnCollideCallback(Action onCollide)
	{
		this.OnCollide = onCollide;
	}

	public void SetOnCollideWithWallCallback(Action<int> onCollideWithWall)
	{
		this.OnCollideWithWall = onCollideWithWall;
	}

	public void UpdateGame()
	{
		collideTimer += Time.deltaTime;
		if (gyroType == GyroType.Player)
		{
			moveHorizontal = CnInputManager.GetAxis("Horizontal");
			moveVertical = CnInputManager.GetAxis("Vertical");

			Vector3 movement = new Vector3(moveHorizontal, 0f, moveVertical);
			// The force grows with movementSpeed, which Init has already multiplied by weight to
			// make up for the larger mass.
			rigidBody.AddForce(movement * 1 * pgyro.movementSpeed);
		}
		else if (gyroType == GyroType.Enemy)
		{
			if (enemyTarget != null)
			{
				timer += Time.deltaTime;
				timeLeft -= Time.deltaTime;
				// With timeWander 4 and timeAttack 1: every 4 seconds the enemy picks a point near
				// itself. When timeLeft runs out, it resets to 4 and a point near the target is
				// chosen. During the last second, the destination becomes the target itself on
				// every frame.
				if (timer >= timeWander)
				{
					Vector3 point = RandomNavSphere(transform.position, wanderRadius, -1); //pass in our centre point and radius of area
					agent.SetDestination(point);
					timer = 0;
				}
				if (timeLeft <= 0)
				{
					timeLeft = timeWander;
					Vector3 point = RandomNavSphere(enemyTarget.transform.position, wanderRadius, -1); //pass in our centre point and radius of area
					agent.SetDestination(point);
				}
				if (timeLeft <= timeAttack)
				{
					// Keeps this gyro's own height so that only the horizontal target position is
					// used.
					enemyTargetPos = new Vector3(enemyTarget.transform.position.x, transform.position.y, enemyTarget.transform.position.z);
					agent.SetDestination(enemyTargetPos);//this function for NavMesh Agent to move Gyro
				}
			}
		}

		IncrementCharge();
		// Once per second, chargeRate is added with a cap of 120; for example, 100 plus 30 is
		// clamped to 120.
		if (chargePowerServer < maxChargePowerServer)
		{
			if (incrementToAddChargePower >= addChargePerSecond)
			{
				chargePowerServer += pgyro.chargeRate;
				if (chargePowerServer >= maxChargePowerServer)
				{
					chargePowerServer = maxChargePowerServer;
				}
				incrementToAddChargePower = 0f;
			}
		}

		if (charge < maxCharge)
		{
			charge += chargeAdditionPerSecond * Time.deltaTime;
		}
		if (chargeTimer < chargeDelay)
		{
			chargeTimer += Time.deltaTime;
		}
		else
		{
			chargeMultiplier = 1;
		}
	}

	private void IncrementCharge()
	{
		if (incrementToAddChargePower < addChargePerSecond)
		{
			incrementToAddChargePower += Time.deltaTime;
		}
	}

	public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
	{
		// Picks a random offset inside a sphere of radius dist, then snaps it to the nearest
		// NavMesh point within dist. If no point is found, it falls back to origin.
		Vector3 randDirection = UnityEngine.Random.insideUnitSphere * dist;
		Debug.DrawLine(Vector3.zero, randDirection, Color.red);
		randDirection += origin;

		NavMeshHit navHit;

		if (!NavMesh.SamplePosition(randDirection, out navHit, dist, layermask))
		{
			return origin;
		}

		return navHit.position;
	}

	public void UseSkill()
	{
		// skillPrefab is assigned from outside; its local position is reset to zero before it is
		// shown.
		skillPrefab.transform.localPosition = new Vector3(0f, 0f, 0f);
		skillPrefab.SetActive(true);
	}

	/// <summary>
	/// Dashes using the agent at full movement speed; the coroutine then slows it and turns the
	/// agent off.
	/// </summary>
	public void BasicAttack(Vector3 target)
	{
		agent.enabled = true;
		agent.destination = target;
		agent.speed = pgyro.movementSpeed;
		agent.acceleration = pgyro.movementSpeed;
		StartCoroutine(EndBasicAttack());
	}

	private IEnumerator EndBasicAttack()
	{
		// Runs before the first yield, so within the same BasicAttack call; for example, speed 100
		// at timeScale 1 drops to 30.
		agent.speed -= 70 * Time.timeScale;
		agent.acceleration -= 70 * Time.timeScale;
		yield return new WaitForSeconds(0.3f);
		agent.enabled = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Debounce shared by both branches: contacts less than 0.15 seconds after the previous one
		// are ignored.
		if (collideTimer < 0.15f)
		{
			return;
		}
		collideTimer = 0f;
		GyroScript g = other.GetComponent<GyroScript>();
		if (g != null && gyroType == GyroType.Player && g.Type == GyroType.Enemy)
		{
			OnCollide();
		}
		else if (other.tag == "w" && isAlive)
		{
			// With charge 0.8, successive wall hits take 0.1, then 0.2, then 0.3, leaving 0.5 and
			// then 0.2. Charge never goes below 0.1.
			charge -= (chargeMultiplier * chargeSubtractor);
			charge = (charge < minCharge) ? minCharge : charge;
			chargeTimer = 0;
			chargeMultiplier++;
			OnCollideWithWall(gyroIndexInServer);
		}
	}

	private void OnTriggerExit(Collider target)
	{
		GyroScript g = target.gameObject.GetComponent<GyroScript>();
		if (g != null && g.gyroType == GyroType.Enemy)
		{
			// Requires the main camera to carry a MainCamera component.
			Camera.main.GetComponent<MainCamera>().isColide = false;
		}
		
	}
}
