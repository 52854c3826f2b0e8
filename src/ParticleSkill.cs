/*
 * Spawns and times the visual and sound effects of one skill use. SetData stores the skill's
 * parameters and walks the skill's effect ids. For phase 1 entries it acts by type: self effects
 * follow the actor, opponent and clash prefabs are kept for later, and environment effects are
 * placed at the actor. It then starts two coroutines that wait the same duration: one removes the
 * start effect and spawns the phase 2 effects, the other destroys this object. Most parameters are
 * only passed on to the ParticleClash components it attaches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Enums;

public class ParticleSkill : MonoBehaviour
{
	private P_Skill pSkill;
	private GameObject[] vfx;
	private P_Vfx[] pVfx;
	private string[] skillFxId;
	private GameObject onSelfStart;
	private GameObject onSelfEnd;
	/// <summary>
	/// A prefab, not a live instance, handed to clash components and spawned at the target in phase
	/// 2.
	/// </summary>
	private GameObject onOpponent;
	private GameObject onEnvi;
	private GameObject onClash;
	/// <summary>
	/// The actor's position when the phase 1 environment effect spawned; phase 2 environment
	/// effects reuse it, so without such an entry they spawn at the zero vector.
	/// </summary>
	private Vector3 onEnviPosition;
	private string[] sfx;
	private float duration;
	private int indexTarget;
	private Quaternion qRotation;
	private Gyro actor, target;
	private string skillId;
	private int value;
	private int s;
	private string skillDetailId;
	private bool isLerp;
	private string summonId;
	private SUMMON_TYPE st;
	private TRIGGERED_BY tb;
	private ENDED_BY eb;
	private IGNORE_COLLISION ic;
	private float alpha;
	private float interval;
	private float distance;
	private int total;
	private float lerpDuration;
	private OPERATOR op;
	private Enums.DIRECTION dHorizontal;
	private Enums.DIRECTION dVertical;
	private int indexActor;
	AnimateParticle animateParticle;
	private const string FX_PREFAB_PATH = "Prefabs/Fx/";

	public GameObject GetOnClashVfx()
	{
		// Returns the stored prefab, which is null until a type 3 entry has been read.
		return onClash;
	}

	public GameObject GetOnOpponentVfx()
	{
		// Returns the stored prefab, which is null until a type 2 entry has been read.
		return onOpponent;
	}

	public void SetData(P_Skill ps, Gyro actor, Gyro target, Quaternion rot,
		int value, int s, float duration, string skillDetailId, bool isLerp,
		string summonId, SUMMON_TYPE st, TRIGGERED_BY tb, ENDED_BY eb, IGNORE_COLLISION ic,
		float alpha, float interval, float distance, int total, float lerpDuration, OPERATOR op, Enums.DIRECTION dHorizontal, Enums.DIRECTION dVertical, int indexActor, int indexTarget)
	{
		// A zero duration becomes one second, so the end phase and self-destruction happen a full
		// second later instead of at once.
		if (duration == 0)
		{
			duration = 1;
		}
		if (duration != 0)
		{
			// Without a skill there are no effects to show, so the object destroys itself instead.
			if (ps != null)
			{
				pSkill = ps;

				// The three arrays run parallel, indexed like the skill's effect id list.
				vfx = new GameObject[pSkill.skillVfx.Length];
				pVfx = new P_Vfx[pSkill.skillVfx.Length];
				skillFxId = new string[pSkill.skillVfx.Length];

				this.actor = actor;
				this.target = target;
				this.indexTarget = indexTarget;
				this.duration = duration;
				this.actor = actor;
				this.qRotation = rot;
				this.skillId = skillDetailId;
				this.value = value;
				this.s = s;
				this.skillDetailId = skillDetailId;
				this.isLerp = isLerp;
				this.summonId = summonId;
				this.st = st;
				this.tb = tb;
				this.eb = eb;
				this.ic = ic;
				this.alpha = alpha;
				this.interval = interval;
				this.distance = distance;
				this.total = total;
				this.lerpDuration = lerpDuration;
				this.op = op;
				this.dHorizontal = dHorizontal;
				this.dVertical = dVertical;
				this.indexActor = indexActor;
				
				// -1 is treated like 0 and gives a one-second lifetime; other negative values are
				// kept unchanged.
				if (this.duration == -1)
				{
					this.duration = 1;
				}

				// Order matters: type 1 and type 4 entries bind whatever opponent or clash prefab
				// earlier entries have set, so they do not see a prefab listed after them.
				for (int a = 0; a < pSkill.skillVfx.Length; a++)
				{
					skillFxId[a] = pSkill.skillVfx[a];
					vfx[a] = Resources.Load("Prefabs/Fx/" + skillFxId[a]) as GameObject;
					pVfx[a] = DataViewManager.Instance.GetPVfxById(skillFxId[a]);
					
					// Only phase 1 entries are handled here, and ids with no data entry are
					// skipped; phase 2 entries wait for DestroySkill.
					if (pVfx[a] != null && pVfx[a].phase.ID == 1)
					{
						if (pVfx[a].type.ID == 1)
						{
							// The start effect spawns at the actor and follows its transform. It
							// is registered in the actor's list so it can be removed when the
							// phase ends.
							onSelfStart = Instantiate(vfx[a], this.actor.transform.position, qRotation);
							onSelfStart.AddComponent<FollowGameObject>().SetParent(this.actor.transform);
							actor.onSelfFXs.Add(onSelfStart);

							if (onSelfStart.GetComponent<AnimateParticle>() != null)
							{
								animateParticle = onSelfStart.GetComponent<AnimateParticle>();
								animateParticle.SetRigidBody(this.actor.GetRigibody());
							}

							// A sound plays only when the audio manager has a clip under the
							// effect id.
							if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
							{
								SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
							}

							ParticleClash particleClash1 = onSelfStart.GetComponent<ParticleClash>();
							// A clash component is attached only if the object has none yet, so
							// the first branch to reach an object decides which prefab it
							// receives.
							if (particleClash1 == null)
							{
								onSelfStart.AddComponent<ParticleClash>().SetData(skillDetailId, this, onOpponent,
									value, s, this.duration, skillDetailId, isLerp,
									summonId, st, tb, eb, ic,
									alpha, interval, distance, total, lerpDuration, op, dHorizontal, dVertical, indexActor, indexTarget, pVfx[a].id);
							}
						}

						if (pVfx[a].type.ID == 2)
						{
							// Stored as a prefab only; it is spawned at the target in phase 2 or
							// passed on to clash components.
							onOpponent = vfx[a];

							if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
							{
								SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
							}
						}

						if (pVfx[a].type.ID == 3)
						{
							onClash = vfx[a];

							// The clash prefab reaches the start effect only if that object has no
							// clash component yet.
							if (onSelfStart != null)
							{
								ParticleClash particleClash = onSelfStart.GetComponent<ParticleClash>();
								if (particleClash == null)
								{
									onSelfStart.AddComponent<ParticleClash>().SetData(pSkill.id, this, onClash,
									value, s, duration, skillDetailId, isLerp,
									summonId, st, tb, eb, ic,
									alpha, interval, distance, total, lerpDuration, op, dHorizontal, dVertical, indexActor, indexTarget, pVfx[a].id);
								}
							}

							if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
							{
								SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
							}
						}

						if (pVfx[a].type.ID == 4)
						{
							// Unlike the start effect, this one does not follow the actor; its
							// spawn position is kept for the phase 2 environment effect.
							onEnvi = Instantiate(vfx[a], this.actor.transform.position, qRotation);
							onEnviPosition = this.actor.transform.position;

							if (onEnvi != null)
							{
								ParticleClash particleClash = onEnvi.GetComponent<ParticleClash>();
								if (particleClash == null)
								{
									// The opponent prefab wins over the clash prefab; if neither
									// is set yet, the component gets null.
									if (onOpponent != null)
									{
										onEnvi.AddComponent<ParticleClash>().SetData(skillDetailId, this, onOpponent,
											value, s, this.duration, skillDetailId, isLerp,
											summonId, st, tb, eb, ic,
											alpha, interval, distance, total, lerpDuration, op, dHorizontal, dVertical, indexActor, indexTarget, pVfx[a].id);
									}
									else if (onClash != null)
									{
										onEnvi.AddComponent<ParticleClash>().SetData(skillDetailId, this, onClash,
											value, s, this.duration, skillDetailId, isLerp,
											summonId, st, tb, eb, ic,
											alpha, interval, distance, total, lerpDuration, op, dHorizontal, dVertical, indexActor, indexTarget, pVfx[a].id);
									}
									else
									{
										onEnvi.AddComponent<ParticleClash>().SetData(skillDetailId, this, null,
										value, s, this.duration, skillDetailId, isLerp,
										summonId, st, tb, eb, ic,
										alpha, interval, distance, total, lerpDuration, op, dHorizontal, dVertical, indexActor, indexTarget, pVfx[a].id);
									}
								}

								// Navigation-driven effects are given the target index.
								if (onEnvi.GetComponent<ParticleNavMeshAgent>() != null)
								{
									onEnvi.GetComponent<ParticleNavMeshAgent>().SetTarget(indexTarget);
								}
							}

							if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
							{
								SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
							}
						}
					}
				}
			}
			else
			{
				Destroy(gameObject);
			}
		}

		// Coroutines can't start on an inactive object, so an inactive skill object gets no end
		// phase and is not destroyed here.
		if (this.gameObject.activeInHierarchy)
		{
			// Both coroutines wait the same duration; with 2.5, the phase 2 effects and this
			// object's destruction both come 2.5 seconds after SetData.
			StartCoroutine(DestroySkill(pSkill, rot));
			StartCoroutine(DestroyParticleSkill());
		}
	}

	public GameObject GetOnClash()
	{
		return onClash;
	}

	IEnumerator DestroySkill(P_Skill skill, Quaternion rot)
	{
		yield return new WaitForSeconds(this.duration);

		// Removes the start effect from the actor's list before destroying it, so the list holds
		// no destroyed entries.
		if (this.duration > 0f)
		{
			if (this.actor.onSelfFXs.Contains(onSelfStart))
			{
				this.actor.onSelfFXs.Remove(onSelfStart);
			}
			Destroy(onSelfStart);
		}

		for (int a = 0; a < skill.skillVfx.Length; a++)
		{
			// Prefabs and data are looked up again for each id, refreshing the arrays filled in
			// SetData.
			skillFxId[a] = skill.skillVfx[a];
			vfx[a] = Resources.Load("Prefabs/Fx/" + skillFxId[a]) as GameObject;
			pVfx[a] = DataViewManager.Instance.GetPVfxById(skillFxId[a]);
			if (pVfx[a] != null && pVfx[a].phase.ID == 2)
			{
				if (pVfx[a].type.ID == 1)
				{
					// Only one end effect is spawned even if several phase 2 type 1 entries exist,
					// but each such entry adds another FollowGameObject to it.
					if (onSelfEnd == null)
					{
						onSelfEnd = Instantiate(vfx[a], this.actor.transform.position, rot);
					}
					onSelfEnd.AddComponent<FollowGameObject>().SetParent(this.actor.transform);

					if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
					{
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
					}

					ParticleClash particleClash = onSelfEnd.GetComponent<ParticleClash>();
					if (particleClash == null)
					{
						onSelfEnd.AddComponent<ParticleClash>().SetData(skillDetailId, this, onOpponent,
							value, s, duration, skillDetailId, isLerp,
							summonId, st, tb, eb, ic,
							alpha, interval, distance, total, lerpDuration, op, dHorizontal, dVertical, indexActor, indexTarget, pVfx[a].id);
					}
				}

				if (pVfx[a].type.ID == 2)
				{
					onOpponent = vfx[a];
					// The opponent effect spawns at the target's current position, not where the
					// target was when the skill began.
					Instantiate(onOpponent, this.target.transform.position, qRotation);

					if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
					{
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
					}
				}

				if (pVfx[a].type.ID == 3)
				{
					// Only the stored prefab and its sound change here; a clash entry spawns
					// nothing in this phase.
					onClash = vfx[a];

					if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
					{
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
					}
				}

				if (pVfx[a].type.ID == 4)
				{
					onEnvi = vfx[a];
					// Spawned where the phase 1 environment effect started, not at the actor's
					// current position.
					Instantiate(onEnvi, onEnviPosition, rot);

					if (SingletonMonoBehaviour<AudioManager>.Instance.GetSkillSFXClip(pVfx[a].id) != null)
					{
						SingletonMonoBehaviour<AudioManager>.Instance.PlaySkillSFX(pVfx[a].id);
					}
				}
			}
		}

	}

	IEnumerator DestroyParticleSkill()
	{
		// Removes only the skill object; the spawned effects were instantiated as separate objects
		// and are not destroyed by this call.
		yield return new WaitForSeconds(this.duration);
		Destroy(this.gameObject);
	}

}
