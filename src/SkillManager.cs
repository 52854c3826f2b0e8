/*
 * Applies server-driven skill effects to the two battle gyros and spawns their skill particles.
 * SetGyro must run first, because almost every method reads gyros[0] (the player) and gyros[1]
 * (the enemy). Update keeps two aim rotations smoothed each frame, and the cast coroutines read
 * them when they spawn a ParticleSkill. The cast coroutines wait their delay and then apply the
 * effect through UIManager and GameplayManager. Most timed effects start a companion coroutine
 * that undoes them after the duration, so effect state lives on the Gyro objects between those two
 * points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : MonoBehaviour
{

	private const string PARTICLE_SKILL = "ParticleSkill";
	private const string FX_BASIC_ATTACK = "Prefabs/Fx/FXBasicATK";
	private const string FX_MATERIALS_PATH = "Materials/";
	private const string FX_PREFAB_PATH = "Prefabs/Fx/";

	/// <summary>
	/// Filled only through the Inspector; none of the methods here read or write it.
	/// </summary>
	public List<GameObject> skillVfxs = new List<GameObject>();

	/// <summary>
	/// Slot 0 holds the player gyro and slot 1 the enemy, as SetGyro assigns them; the cast methods
	/// match a server index against GyroIndexInServer to pick a slot.
	/// </summary>
	public Gyro[] gyros = new Gyro[2];
	/// <summary>
	/// Smoothed by Update and handed to ParticleSkill as the aim rotation when the player casts.
	/// </summary>
	private Quaternion rotationSkillPlayer;
	/// <summary>
	/// Smoothed by Update to face from the enemy toward the player, and used as the aim when the
	/// enemy casts.
	/// </summary>
	private Quaternion rotationSkillEnemy;
	private GameObject playerTrail;
	/// <summary>
	/// Holds the player's material from before ghosting, so the ghost effect can be undone later;
	/// EnableGhost and CheckSkillActive read it.
	/// </summary>
	private Material savedMaterialPlayer;
	private Material savedMaterialEnemy;
	private GameObject enemyTrail;
	/// <summary>
	/// Teleport sends the gyro's basic-attack move toward this object's position.
	/// </summary>
	private GameObject targetGyroPosition;

	/// <summary>
	/// Must be called before any cast, because the rotation, ghost, disable and teleport code all
	/// read these references without checking them for null.
	/// </summary>
	public void SetGyro(Gyro p, Gyro e, GameObject pt, GameObject et, GameObject tp)
	{
		gyros[0] = p;
		gyros[1] = e;
		playerTrail = pt;
		enemyTrail = et;
		targetGyroPosition = tp;
	}

	void Update()
	{
		// Rotations only advance during gameplay, so outside it they keep their last values.
		if (SingletonMonoBehaviour<GameplayManager>.Instance != null 
			&& SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{
			float horizontalValue = CnControls.CnInputManager.GetAxis("Horizontal");
			float verticalValue = CnControls.CnInputManager.GetAxis("Vertical");
			Vector3 vector = new Vector3(horizontalValue, 0, verticalValue);
			Quaternion toRotationSkillPlayer = rotationSkillPlayer;
			Quaternion toRotationSkillEnemy = rotationSkillEnemy;
			// A centred stick gives a zero vector, and LookRotation cannot use that, so the player
			// aim keeps its last direction when the stick is released.
			if (vector != Vector3.zero)
			{
				toRotationSkillPlayer = Quaternion.LookRotation(vector);
			}

			if (gyros[0] != null && gyros[1] != null)
			{
				// Direction from the enemy to the player, so the enemy's skills aim at the player.
				toRotationSkillEnemy = Quaternion.LookRotation(gyros[0].transform.position - gyros[1].transform.position);
			}

			// Each frame closes a share of the remaining angle equal to deltaTime*10; at 60 fps
			// that is about 0.17 per frame, so the aim settles within a fraction of a second
			// instead of snapping.
			rotationSkillPlayer = Quaternion.Slerp(rotationSkillPlayer, toRotationSkillPlayer, Time.deltaTime * 10);
			rotationSkillEnemy = Quaternion.Slerp(rotationSkillEnemy, toRotationSkillEnemy, Time.deltaTime * 10);
		}
	}

	/// <summary>
	///START: CAST SPECIAL SKILL
	/// </summary>
	public IEnumerator CastSkillStatsModifier(P_Skill pSkill, int value, Enums.STAT_MODIFIER s, float duration, string skillDetailId, int indexActor, int indexTarget, float delay)
	{
		// If the target id does not resolve to a gyro, the coroutine ends at once, without waiting
		// and without spawning anything.
		Gyro gyroTarget = (Gyro)SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget);
		if(gyroTarget != null)
		{
			float usedDuration = duration;
			if(usedDuration == -1)
			{
				usedDuration = 1;
			}
			
			// The wait comes before the switch, so the buff UI, the stat change and the particle
			// all appear after the delay.
			yield return new WaitForSeconds(delay);

			switch (s)
			{
				case Enums.STAT_MODIFIER.ATK:
					SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, Enums.STAT_MODIFIER.ATK.ToString(), duration, indexTarget);
					// Shows the floating ATTACK text over the caster's gyro, found by matching the
					// actor's server index, not over the target.
					for (int i = 0; i < gyros.Length; i++)
					{
						if (indexActor == gyros[i].GyroIndexInServer)
						{
							SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager().gyros[i].ShowFloating("[ATTACK+]", FloatingTextManager.TextType.ArmorUp);
						}
					}
					break;
				case Enums.STAT_MODIFIER.B_ATK:
					break;
				case Enums.STAT_MODIFIER.MSPD:
					SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, "MSPD", duration, indexTarget);
					// A value of 0 takes this first branch and passes mode 2; only values of 1 or
					// more reach mode 1.
					if (value <= 0)
					{
						SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, value, duration, 2, true);
					}
					else if (value >= 0)
					{
						SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, value, duration, 1, true);
					}
					break;
				case Enums.STAT_MODIFIER.B_MSPD:
					
					break;
				case Enums.STAT_MODIFIER.HP:
					// The buff icon for an instant heal always uses a duration of 1, whatever
					// duration was passed.
					SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, Enums.STAT_MODIFIER.HP.ToString(), 1, indexTarget);
					// The final argument selects the effect type for the health update: 1 here,
					// EffectType.DAMAGE_OUT in the damage case.
					SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(indexTarget, indexActor, value, FloatingTextManager.TextType.Heal, false, 1);
					gyroTarget.ShowFloating(((int)value).ToString(), FloatingTextManager.TextType.Heal);
					break;
				case Enums.STAT_MODIFIER.B_HP:
					break;
				case Enums.STAT_MODIFIER.ARMOR:
					SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, Enums.STAT_MODIFIER.ARMOR.ToString(), duration, indexTarget);
					gyroTarget.ShowFloating("[ARMOR+]", FloatingTextManager.TextType.ArmorUp);
					break;
				case Enums.STAT_MODIFIER.B_ARMOR:
					break;
				case Enums.STAT_MODIFIER.CHARGE_RATE:
					break;
				case Enums.STAT_MODIFIER.DAMAGE:
					SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, Enums.STAT_MODIFIER.DAMAGE.ToString(), 1, indexTarget);
					SingletonMonoBehaviour<GameplayManager>.Instance.UpdateHealthFromServer(indexTarget, indexActor, value, FloatingTextManager.TextType.DamageOut, false, EffectType.DAMAGE_OUT);
					gyroTarget.ShowFloating(((int)value).ToString(), FloatingTextManager.TextType.DamageOut);
					break;
				case Enums.STAT_MODIFIER.POSITION:
					
					break;
				case Enums.STAT_MODIFIER.ROTATION:
					
					break;
				case Enums.STAT_MODIFIER.SCALE:
					
					break;
				case Enums.STAT_MODIFIER.SKILL:
					
					break;
				default:
					break;
			}

			Gyro actor = null;
			Gyro target = null;
			Quaternion targetSkill = new Quaternion();
			// Whichever slot the actor matches decides the aim: the player's stick rotation or the
			// enemy's facing rotation. If the actor matches neither slot, no particle is spawned.
			if (indexActor == gyros[0].GyroIndexInServer)
			{
				actor = gyros[0];
				target = gyros[1];
				targetSkill = rotationSkillPlayer;
			}
			else if (indexActor == gyros[1].GyroIndexInServer)
			{
				actor = gyros[1];
				target = gyros[0];
				targetSkill = rotationSkillEnemy;
			}

			if (actor != null)
			{
				// The prefab is placed at the actor's local position and then parented to the
				// actor, so the particle follows the gyro as it moves.
				GameObject skill = Instantiate(Resources.Load("Prefabs/Fx/" + PARTICLE_SKILL) as GameObject, actor.transform.localPosition, Quaternion.identity);
				skill.transform.SetParent(actor.transform);
				// A stat cast has no summon, lerp or direction data, so those parameters get NONE,
				// zero, false or null.
				skill.GetComponent<ParticleSkill>().SetData(
					pSkill,
					actor,
					target,
					targetSkill,
					value,
					(int)s,
					duration,
					skillDetailId,
					false,
					null,
					Enums.SUMMON_TYPE.NONE,
					Enums.TRIGGERED_BY.NONE,
					Enums.ENDED_BY.NONE,
					Enums.IGNORE_COLLISION.NONE,
					0,
					0,
					0,
					0,
					0,
					Enums.OPERATOR.NONE,
					Enums.DIRECTION.NONE,
					Enums.DIRECTION.NONE,
					indexActor,
					indexTarget
					);
			}
		}
	}


	public IEnumerator CastSkillEffectModifier(P_Skill pSkill, int value, Enums.EFFECT_MODIFIER s, float duration, string skillDetailId, bool isLerp, string summonId, Enums.SUMMON_TYPE st, Enums.TRIGGERED_BY tb, Enums.ENDED_BY eb
		, Enums.IGNORE_COLLISION ic, float alpha, float interval, float distance, int total, float lerpDuration, Enums.OPERATOR op, Enums.DIRECTION dHorizontal, Enums.DIRECTION dVertical, int indexActor, int indexTarget, float delay)
	{
		Gyro gyroTarget = (Gyro)SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget);
		if (gyroTarget != null)
		{
			// The target is checked once, before the delay; the effect methods below receive that
			// same Gyro reference after the wait.
			yield return new WaitForSeconds(delay);
			switch (s)
			{
				case Enums.EFFECT_MODIFIER.BUFF_OR_DEBUFF:
					break;
				case Enums.EFFECT_MODIFIER.DEAL_DAMAGE:
					break;
				case Enums.EFFECT_MODIFIER.INVINCIBLE:
					SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, s.ToString(), duration, indexTarget);
					SetGyroInvincible(indexTarget, duration, gyroTarget);
					break;
				case Enums.EFFECT_MODIFIER.SWAP:
					// Swap, pull and control run as coroutines of their own because they wait
					// partway through; the particle below is spawned without waiting for them.
					StartCoroutine(SwapPositionGyro(duration, indexActor, indexTarget, value, isLerp, gyroTarget));
					break;
				case Enums.EFFECT_MODIFIER.CONTROL:
					SingletonMonoBehaviour<UIManager>.Instance.SetBuff(0, "CONFUSE", duration, indexTarget);
					StartCoroutine(SetControlSkill(duration, indexTarget, (int)dHorizontal, (int)dVertical, gyroTarget));
					break;
				case Enums.EFFECT_MODIFIER.TRANSFORM:
					// The value picks the kind of transform: 14 scales the gyro to the interval
					// value, and 13 teleports it by the interval distance. Any other value does
					// nothing here.
					if (value == 14)
					{
						SetGyroScale(indexTarget, interval, duration, gyroTarget);
					}
					else if (value == 13)
					{
						Teleport(indexTarget, interval, isLerp, duration, gyroTarget);
					}
					break;
				case Enums.EFFECT_MODIFIER.SUMMON:
					break;
				case Enums.EFFECT_MODIFIER.GHOST:
					EnableGhost(value, indexTarget, duration, ic, eb, gyroTarget, alpha);
					break;
				case Enums.EFFECT_MODIFIER.DISABLE:
					SetGyroDisable(value, indexActor, indexTarget, duration, gyroTarget);
					break;
				case Enums.EFFECT_MODIFIER.ACTION_OVER_TIME:
					SetActionOverTime(value, interval, duration, indexTarget, gyroTarget);
					break;
				default:
					break;
			}

			Gyro actor = null;
			Gyro target = null;
			Quaternion targetSkill = new Quaternion();
			if (indexActor == gyros[0].GyroIndexInServer)
			{
				actor = gyros[0];
				target = gyros[1];
				targetSkill = rotationSkillPlayer;
			}
			else if (indexActor == gyros[1].GyroIndexInServer)
			{
				actor = gyros[1];
				target = gyros[0];
				targetSkill = rotationSkillEnemy;
			}

			if (actor != null)
			{
				GameObject skill = Instantiate(Resources.Load("Prefabs/Fx/" + PARTICLE_SKILL) as GameObject, actor.transform.localPosition, Quaternion.identity);
				skill.transform.SetParent(actor.transform);
				// Unlike the stat cast, the effect cast passes every parameter it received through
				// to the particle.
				skill.GetComponent<ParticleSkill>().SetData(pSkill, actor, target, targetSkill, value, (int)s, duration, skillDetailId, isLerp, summonId, st, tb,
					eb, ic, alpha, interval, distance, total, lerpDuration, op, dHorizontal, dVertical, indexActor, indexTarget);
			}

		}
	}

	/// <summary>
	/// Ends a player ghost early, but only when the ghost was set to end by DURATION_AND_COLLISION;
	/// an enemy ghost is not touched here.
	/// </summary>
	public void CheckSkillActive(Enums.EFFECT_MODIFIER s, int skillTarget)
	{
		if (skillTarget == gyros[0].GyroIndexInServer)
		{
			if (s == Enums.EFFECT_MODIFIER.GHOST)
			{
				if (gyros[0].endedBy == Enums.ENDED_BY.DURATION_AND_COLLISION)
				{
					gyros[0].gyroMaterial.material = savedMaterialPlayer;
					gyros[0].isGhost = false;
					// These collider sizes are the same normal values that DisableGhost and
					// Teleported restore.
					gyros[0].colliderGyro.radius = .35f;
					gyros[0].colliderGyro.height = .5f;
					gyros[0].colliderGyro.center = new Vector3(0, .25f, 0);
				}
			}
		}
	}

	/// <summary>
	/// The effect modifier selects the tick type: 5 heals over time and 16 damages over time. Both
	/// kinds of tick run through DoActionOverTime.
	/// </summary>
	public void SetActionOverTime(int effectModifier, float interval, float duration, int indexTarget, Gyro gyro)
	{
		if (effectModifier == 5)
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetBuff(effectModifier, Enums.STAT_MODIFIER.HP.ToString(), duration, indexTarget);
			StartCoroutine(DoActionOverTime(Enums.STAT_MODIFIER.HP, duration, interval, indexTarget));
		}
		if (effectModifier == 16)
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetBuff(effectModifier, Enums.STAT_MODIFIER.DAMAGE.ToString(), duration, indexTarget);
			StartCoroutine(DoActionOverTime(Enums.STAT_MODIFIER.DAMAGE, duration, interval, indexTarget));
		}
	}

	/// <summary>
	/// Each call waits one interval, asks the server for fresh stats, and then starts itself again
	/// with the duration reduced by that interval. For example, a duration of 3 and an interval of
	/// 1 give requests at 1, 2 and 3 seconds: d goes 3, 2, 1 and then reaches 0, which stops the
	/// chain.
	/// </summary>
	private IEnumerator DoActionOverTime(Enums.STAT_MODIFIER s, float duration, float interval, int indexTarget)
	{
		// Gameplay is checked at the start of each call, so a chain that is running stops at the
		// next tick once gameplay ends.
		if (SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{
			float d = duration;
			yield return new WaitForSeconds(interval);
			if (s == Enums.STAT_MODIFIER.HP)
			{
				// The flags passed to SetGetStats differ between the heal tick and the damage
				// tick; the request sent to the server is then chosen by battle type.
				SingletonMonoBehaviour<GameManager>.Instance.SetGetStats(true, false, false);
				switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
				{
					case Enums.BATTLE_TYPE.NORMAL_MODE:
						X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty,
							Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
						break;
					case Enums.BATTLE_TYPE.GAUNTLET_MODE:
						X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty,
							Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty); break;
					// Shadow battles use a different command entry point that takes no stage
					// string.
					case Enums.BATTLE_TYPE.SHADOW_BATTLE:
						X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.GET_STAT, indexTarget, string.Empty, 
							Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
						break;
					default:
						break;
				}
			}
			if (s == Enums.STAT_MODIFIER.DAMAGE)
			{
				// The damage tick differs from the heal tick only in these flags; the command sent
				// is the same.
				SingletonMonoBehaviour<GameManager>.Instance.SetGetStats(false, false, true);
				switch (SingletonMonoBehaviour<GameplayManager>.Instance.battleType)
				{
					case Enums.BATTLE_TYPE.NORMAL_MODE:
						X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty, 
							Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
						break;
					case Enums.BATTLE_TYPE.GAUNTLET_MODE:
						X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty, 
							Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
						break;
					case Enums.BATTLE_TYPE.SHADOW_BATTLE:
						X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.GET_STAT, indexTarget, string.Empty, 
							Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);
						break;
					default:
						break;
				}
			}

				// The next call gets the remaining time, so the chain ends once the elapsed
				// intervals cover the duration.
				d -= interval;
				if (d > 0)
				{
					StartCoroutine(DoActionOverTime(s, d, interval, indexTarget));
				}
		}
	}

	public void EnableGhost(int value, int indexTarget, float duration, Enums.IGNORE_COLLISION ic, Enums.ENDED_BY eb, Gyro gyro, float alpha)
	{
		if (SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{

			// The invisible material is loaded here but is only applied when value is 1.
			Material mat = Resources.Load("Materials/" + "Mat_FX_Gyro_Invisible", typeof(Material)) as Material;
			bool isPlayer = indexTarget == gyros[0].GyroIndexInServer;
			// The original material is saved only if the gyro is not already a ghost. A second
			// ghost cast would otherwise save the invisible material as the one to restore.
			if (!gyro.isGhost)
			{
				if (isPlayer)
				{
					savedMaterialPlayer = gyro.gyroMaterial.materials[0];
				}
				else
				{
					savedMaterialEnemy = gyro.gyroMaterial.materials[0];
				}
			}
			Material savedMaterial = isPlayer ? savedMaterialPlayer : savedMaterialEnemy;
			gyro.isGhost = true;
			SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, "GHOST", duration, indexTarget);
			// All three collision modes apply the same visuals: value 1 swaps in the invisible
			// material, and value 0 hides the renderer, the face view and the battle FX. Only
			// GYRO_COLLISION also shrinks the collider to almost nothing. For any other mode, only
			// isGhost and the buff are set.
			if (ic == Enums.IGNORE_COLLISION.GYRO_COLLISION)
			{
				gyro.colliderGyro.radius = .001f;
				gyro.colliderGyro.height = .01f;
				gyro.colliderGyro.center = new Vector3(0, 0, 0);
				if (value == 1)
				{
					gyro.gyroMaterial.material = mat;
				}
				else if (value == 0)
				{
					gyro.gyroMaterial.enabled = false;
					SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetFacedgyro(indexTarget).SetActive(false);
					gyro.battleFx.SetActive(false);
				}
				gyro.SetIgnoreCollisio(eb);
			}
			else if (ic == Enums.IGNORE_COLLISION.OBSTACLE_COLLISION)
			{
				if (value == 1)
				{
					gyro.gyroMaterial.material = mat;
				}
				else if (value == 0)
				{
					gyro.gyroMaterial.enabled = false;
					SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetFacedgyro(indexTarget).SetActive(false);
					gyro.battleFx.SetActive(false);
				}
				gyro.SetIgnoreCollisio(eb);
			}
			else if (ic == Enums.IGNORE_COLLISION.NONE)
			{
				if (value == 1)
				{
					gyro.gyroMaterial.material = mat;
				}
				else if (value == 0)
				{
					gyro.gyroMaterial.enabled = false;
					SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetFacedgyro(indexTarget).SetActive(false);
					gyro.battleFx.SetActive(false);
				}
				gyro.SetIgnoreCollisio(eb);
			}

			// With a duration of zero or less no timer is started, so the ghost stays until
			// something else restores it, such as CheckSkillActive for the player.
			if (duration > 0)
			{
				StartCoroutine(DisableGhost(duration, indexTarget, savedMaterial));
			}
		}
	}

	/// <summary>
	/// The gyro is looked up again by id after the wait, so a gyro removed in the meantime is
	/// skipped and not touched.
	/// </summary>
	private IEnumerator DisableGhost(float duration, int indexTarget, Material materialGyro)
	{
		yield return new WaitForSeconds(duration);
		if (SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{
			Gyro gyroTarget = (Gyro)SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget);
			if(gyroTarget != null)
			{
				gyroTarget.gyroMaterial.material = materialGyro;
				gyroTarget.isGhost = false;
				gyroTarget.colliderGyro.radius = .35f;
				gyroTarget.colliderGyro.height = .5f;
				gyroTarget.colliderGyro.center = new Vector3(0, .25f, 0);
				gyroTarget.gyroMaterial.enabled = true;
				SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetFacedgyro(indexTarget).SetActive(true);
				gyroTarget.battleFx.SetActive(true);
			}
		}
	}

	public void SetGyroInvincible(int indexTarget, float duration, Gyro gyro)
	{
		if (SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{
			gyro.isInvincible = true;
		}

		// The removal timer starts even when the flag was not set because gameplay was inactive.
		if (duration > 0)
		{
			StartCoroutine(DisableInvincible(indexTarget, duration));
		}
	}

	private IEnumerator DisableInvincible(int indexTarget, float duration)
	{
		yield return new WaitForSeconds(duration);
		if (SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{
			Gyro gyro = (Gyro)SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget);
			gyro.isInvincible = false;
		}
	}

	public void SetGyroDisable(int value, int indexActor, int indexTarget, float duration, Gyro gyro)
	{
		// The value selects the disable type: 3 stuns by setting movement speed to 0, 1 blocks
		// basic attacks, and 17 blocks skills. Each type starts its own undo coroutine when the
		// duration is positive.
		if (value == 3)
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, "STUN", duration, indexTarget);
			bool isTriggerByOpponent = false;
			// A stun counts as coming from the opponent whenever the caster and the target differ;
			// that flag is passed on to UpdateMovementSpeed.
			if (indexActor != indexTarget)
			{
				isTriggerByOpponent = true;
			}

			SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, 0, duration, 0, isTriggerByOpponent);

			if(duration > 0)
			{
				StartCoroutine(SingletonMonoBehaviour<GameplayManager>.Instance.ReverseMovementSpeed(duration, indexTarget));
			}
		}
		if (value == 1)
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, "DISABLE", duration, indexTarget);
			gyro.isDisableAttack = true;

			if(duration > 0)
			{
				StartCoroutine(ReverseDisableAttack(duration, indexTarget, gyro));
			}
		}
		if (value == 17)
		{
			SingletonMonoBehaviour<UIManager>.Instance.SetBuff(value, "DISABLE", duration, indexTarget);
			gyro.isSkillDisabled = true;
			// Only the player's skill buttons are muted, because the enemy has no skill UI here.
			if (indexTarget == gyros[0].GyroIndexInServer)
			{
				//Mute skill
				SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.SetMuteSkill(true);
			}

			if (duration > 0)
			{
				StartCoroutine(EnableSkill(duration, indexTarget, gyro));
			}
		}
	}

	private IEnumerator ReverseDisableAttack(float duration, int indexTarget, Gyro gyro)
	{
		yield return new WaitForSeconds(duration);
		if (gyro != null)
		{
			gyro.isDisableAttack = false;
		}
	}

	private IEnumerator EnableSkill(float duration, int indexTarget, Gyro gyro)
	{
		yield return new WaitForSeconds(duration);
		if (gyro != null)
		{
			gyro.isSkillDisabled = false;
			if(indexTarget == gyros[0].GyroIndexInServer)
			{
				//Mute skill
				SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.SetMuteSkill(false);
			}
		}
	}

	public void SetGyroScale(int indexTarget, float size, float duration, Gyro gyro)
	{
		if (gyro != null)
		{
			// The size is applied evenly on all three axes, and ResetGyroScale later restores it
			// to 1 whatever it was before.
			gyro.transform.localScale = new Vector3(size, size, size);
			if (duration > 0)
			{
				StartCoroutine(ResetGyroScale(indexTarget, size, duration, gyro));
			}
		}
	}

	private IEnumerator ResetGyroScale(int indexTarget, float size, float duration, Gyro gyro)
	{
		yield return new WaitForSeconds(duration);
		if (gyro != null)
		{
			gyro.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// The direction enums arrive as ints cast to floats and are added to the gyro's movement for d
	/// seconds. After that both offsets are set back to 0.
	/// </summary>
	private IEnumerator SetControlSkill(float d, int indexTarget, float dh, float dv, Gyro gyro)
	{
		if(gyro != null)
		{
			gyro.SetAddMoveHorizontal(dh);
			gyro.SetAddMoveVertical(dv);
		}
		yield return new WaitForSeconds(d);
		if(gyro != null)
		{
			gyro.SetAddMoveHorizontal(0);
			gyro.SetAddMoveVertical(0);
		}
	}

	private IEnumerator SwapPositionGyro(float duration, int indexActor, int indexTarget, float value, bool isLerp, Gyro gyro)
	{
		if (SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
		{

			// The positions are captured before any wait, and the value-3 swap uses these captured
			// positions.
			Vector3 actorPos = SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(-1).transform.position;
			Vector3 targetPos = SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(1).transform.position;
			float d = duration;
			// Zero or negative durations fall back to 0.3 seconds. This fallback is used only for
			// the pull timers; WaitToDistance still gets the raw duration.
			if(d <= 0)
			{
				d = .3f;
			}
			// Value 1 moves the actor onto the target, value 2 pulls the target toward the actor,
			// and value 3 swaps positions at once. Values 1 and 2 do nothing unless isLerp is
			// true.
			if (value == 1)
			{
				if (isLerp)
				{
					if (indexTarget == gyros[0].GyroIndexInServer)
					{
						// The target is stopped first, and the 0.1 second wait lets that stop take
						// effect before the agent is given a new destination.
						SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, 0, 0, 0, false);
						yield return new WaitForSeconds(.1f);
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexActor).GetAgent().enabled = true;
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexActor).GetAgent().destination = gyros[0].transform.position;
						StartCoroutine(SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexActor).EndBasicAttack(1));
						// The actor's destination stays locked until ResetCanSetDestinationAgent
						// clears it.
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexActor).isCanSetDestination = false;
						StartCoroutine(WaitToDistance(gyro, indexTarget, duration));
					}
					else if (indexTarget != gyros[0].GyroIndexInServer)
					{
						SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, 0, 0, 0, false);
						yield return new WaitForSeconds(.1f);
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexActor).GetAgent().destination = SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).transform.position;
						StartCoroutine(WaitToDistance(gyro, indexTarget, duration));
					}
				}
			}
			//PULL GYRO TARGET
			else if (value == 2)
			{
				if (isLerp)
				{
					if (indexTarget == gyros[0].GyroIndexInServer)
					{
						SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, 0, 0, 0, false);
						yield return new WaitForSeconds(.1f);
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).GetAgent().enabled = true;
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).GetAgent().destination = SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexActor).transform.position;
						// Speed is reset after d seconds, and EndBasicAttack is scheduled with the
						// same d, so the pull lasts at most d.
						StartCoroutine(SetAccleleration(d, -1, gyro));
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).SetLerpToPositionNavmesh(50f);
						StartCoroutine(WaitToDistance(gyro, indexTarget, duration));
						StartCoroutine(SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).EndBasicAttack(d));
					}
					else if (indexTarget != gyros[0].GyroIndexInServer)
					{
						SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, 0, 0, 0, false);
						yield return new WaitForSeconds(.1f);
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).GetAgent().destination = SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexActor).transform.position;
						StartCoroutine(SetAccleleration(d, 1, gyro));
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).SetLerpToPositionNavmesh(50f);
						SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).isCanSetDestination = false;
						StartCoroutine(WaitToDistance(gyro, indexTarget, duration));
					}
				}
			}
			//SWAP GYRO POSITION
			else if (value == 3)
			{
				SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(-1).transform.position = new Vector3(targetPos.x, targetPos.y, targetPos.z);
				SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(1).transform.position = new Vector3(actorPos.x, actorPos.y, actorPos.z);
			}
		}
	}

	/// <summary>
	/// Polls once per physics step, restarting itself until the agent is within 1 unit of its
	/// destination. The chain also stops quietly if the gyro is destroyed or deactivated, or its
	/// agent is disabled.
	/// </summary>
	private IEnumerator WaitToDistance(Gyro gyro, int indexTarget, float duration)
	{
		yield return new WaitForFixedUpdate();
		if (gyro != null && gyro.gameObject.activeInHierarchy && gyro.GetAgent().enabled)
		{
			if (gyro.GetAgent().remainingDistance <= 1)
			{
				// On arrival the target is frozen for 0.3 seconds, and its destination lock is
				// released after the full duration.
				SingletonMonoBehaviour<GameplayManager>.Instance.UpdateMovementSpeed(indexTarget, 0, .3f, 0, false);
				if (gyro.gameObject.activeInHierarchy && gyro.GetAgent().enabled)
				{
					StartCoroutine(ResetCanSetDestinationAgent(gyro, duration));
				}
			}
			else
			{
				if (gyro.gameObject.activeInHierarchy && gyro.GetAgent().enabled)
				{
					StartCoroutine(WaitToDistance(gyro, indexTarget, duration));
				}
			}
		}
	}

	/// <summary>
	/// Teleport gyro
	/// </summary>
	public void Teleport(int indexTarget, float value, bool isLerp, float duration, Gyro gyro)
	{
		// For the player, the 3D view's target distance is set to the teleport distance and the
		// trail is hidden, so no streak is drawn across the jump.
		if (indexTarget == gyros[0].GyroIndexInServer)
		{
			Vector3 position = SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetTargetGyroPosition().transform.position;
			SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().SetTargetDistance(value);
			playerTrail.SetActive(false);
		}
		// An instant teleport hides the gyro, raises the agent's speed and acceleration to 100 and
		// shrinks the collider. A lerped one moves visibly instead.
		if (isLerp == false)
		{
			gyro.gyroMaterial.enabled = false;
			gyro.battleFx.SetActive(false);
			gyro.GetAgent().speed = 100;
			gyro.GetAgent().acceleration = 100;
			gyro.colliderGyro.radius = .001f;
			gyro.colliderGyro.height = .01f;
		}
		else if (isLerp == true)
		{
			gyro.SetMovementSpeed(0, 0, false);
			// With value 5 and duration -1, lerpDuration is 0.5, so speed and acceleration become
			// 10, and the move spans about half a second.
			float lerpDuration = duration > 0 ? duration : .5f;
			gyro.GetAgent().speed = value / lerpDuration;
			gyro.GetAgent().acceleration = value / lerpDuration;
			gyro.SetEndBasicAttack(duration);
		}
		// The move itself uses the basic-attack path toward targetGyroPosition; Teleported
		// restores state afterwards.
		gyro.BasicAttack(targetGyroPosition.transform.position);
		StartCoroutine(Teleported(indexTarget, isLerp, duration, gyro));
	}

	private IEnumerator Teleported(int indextarget, bool isLerp, float duration, Gyro gyro)
	{
		float d = duration;
		// Only -1 becomes 0.5 seconds here. A duration of 0 waits for zero seconds, even though
		// Teleport treated 0 as 0.5 for the speed.
		if (duration == -1)
		{
			d = .5f;
		}
		yield return new WaitForSeconds(d);
		if (indextarget == gyros[0].GyroIndexInServer)
		{
			playerTrail.SetActive(true);
			SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().SetTargetDistance(2.5f);
		}
		else if (indextarget != gyros[0].GyroIndexInServer)
		{
			// When the enemy teleports, the player's agent is re-enabled.
			gyros[0].GetAgent().enabled = true;
		}
		if (isLerp == false && gyro != null)
		{
			gyro.gyroMaterial.enabled = true;
			gyro.battleFx.SetActive(true);
			gyro.colliderGyro.radius = .35f;
			gyro.colliderGyro.height = .5f;
		}
		if(gyro != null)
		{
			gyro.ResetSpeed();
			gyro.SetEndBasicAttack(.5f);
			// Constraints are cleared and then set to freeze rotation, which leaves position free
			// and rotation locked.
			gyro.GetRigibody().constraints = RigidbodyConstraints.None;
			gyro.GetRigibody().constraints = RigidbodyConstraints.FreezeRotation;
		}
	}

	private IEnumerator SetAccleleration(float d, int indexTarget, Gyro gyro)
	{
		yield return new WaitForSeconds(d);
		// The gyro is not null-checked after the wait, unlike the other undo coroutines.
		gyro.ResetSpeed();
	}

	private IEnumerator ResetCanSetDestinationAgent(Gyro gyro, float duration)
	{
		yield return new WaitForSeconds(duration);
		if(gyro != null)
		{
			gyro.isCanSetDestination = true;
		}
	}

	public void SetSummonSkill(int indexTarget, float duration, int summonType, string summonId, int triggerBy)
	{
		if(duration >= 1)
		{
			StartCoroutine(DestroySummonSkill(duration));
		}
		
	}

	private IEnumerator DestroySummonSkill(float duration)
	{
		yield return new WaitForSeconds(duration);
	}

	public void CastFxBasicAttack(int indexTarget)
	{

		// The target is looked up once per use; the effect is placed at the target's position and
		// parented to it, so it follows the gyro.
		if (SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget) != null)
		{
			GameObject fx = Instantiate(Resources.Load(FX_BASIC_ATTACK) as GameObject, SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).transform.position, Quaternion.identity);
			fx.transform.SetParent(SingletonMonoBehaviour<GameplayManager>.Instance.GetGyroById(indexTarget).transform);
			// Each basic-attack effect is destroyed one second after it spawns.
			StartCoroutine(DestroyFx(fx, 1f));
		}
	}

	private IEnumerator DestroyFx(GameObject fx, float interval)
	{
		yield return new WaitForSeconds(interval);
		Destroy(fx);
	}
}
