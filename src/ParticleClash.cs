/*
 * Applies a skill when its trigger touches a Gyro. SetData supplies the skill, the actor and
 * target indices, and a lifetime, after which the object destroys itself. A hit counts only on the
 * right side: on enemies when indexTarget is set, and on players when it is -1. On such a hit, it
 * asks the command manager for the target's HP stat according to the battle type, spawns clash and
 * follow-the-opponent effects taken from ParticleSkill, plays the skill sound, and may then end
 * the skill under its ENDED_BY rule. Hits on child colliders arrive through MoveColliderSkill
 * calling OnTriggerEnter.
 */
using System.Collections;
using UnityEngine;

public class ParticleClash : MonoBehaviour
{
    private string skillId;

    private ParticleSkill particleSkill;

    private GameObject onClashVfx, onOpponentVfx;

    /// <summary>
    /// At most one of each effect instance is alive per object, so repeated hits while one exists
    /// spawn no more. Once Unity destroys it, the field reads null and a later hit can spawn
    /// another.
    /// </summary>
    private GameObject vfxClash, vfxOpponent;

    int indexActor, indexTarget;

    bool isOnOpponent, isDestroyable;
    string summonId, vfxId;

    System.Action<int, string, Enums.SKILL_COMMAND> onSkillCalculate;
    float duration;
    Enums.ENDED_BY endedBy;

    /// <summary>
    /// Must run before any hit, since the collision path reads particleSkill, the indices and
    /// endedBy. Each call starts another lifetime timer of duration seconds.
    /// </summary>
    public void SetData(string skillId, ParticleSkill ps, GameObject onClash, int value, int s, float duration, string skillDetailId, bool isLerp, string summonId,
                        Enums.SUMMON_TYPE st, Enums.TRIGGERED_BY tb, Enums.ENDED_BY eb, Enums.IGNORE_COLLISION ic, float alpha, float interval,float distance,
                        int total, float lerpDuration, Enums.OPERATOR op, Enums.DIRECTION dHorizontal, Enums.DIRECTION dVertical, int indexActor, int indexTarget, string vfxId)
    {
        this.skillId = skillId;
        this.particleSkill = ps;

        this.indexActor = indexActor;
        this.indexTarget = indexTarget;

        this.summonId = summonId;

        this.vfxId = vfxId;

        this.endedBy = eb;

        this.duration = duration;

        StartCoroutine(DestroyGameObject(duration));
    }

    public void OnTriggerEnter(Collider other)
    {
        TriggerEnter(other);
    }

    private void TriggerEnter(Collider other)
    {
        if(GameplayManager.Instance.IsGameplay())
        {
            // An indexTarget of -1 aims the skill at the player's own Gyro; any other value aims
            // it at enemy Gyros. Colliders without a Gyro are ignored.
            if (indexTarget != -1)
            {
                //enemy
                if (other.GetComponent<Gyro>() && other.GetComponent<Gyro>().Type == GyroType.Enemy)
                {
                    //apply skill
                    if (summonId != null)
                    {
                        // Only the enemy branch invokes the gameplay skill event with
                        // CAST_AND_CALCULATE; the player branch below goes straight to the stat
                        // request.
                        GameplayManager.Instance.onGameplaySkill.Invoke(-1, summonId, Enums.SKILL_COMMAND.CAST_AND_CALCULATE);

                        // Normal and gauntlet modes send the same battle-stage HP request, shadow
                        // battles use the shadow command, and any other battle type sends none.
                        switch (GameplayManager.Instance.battleType)
                        {
                            case Enums.BATTLE_TYPE.NORMAL_MODE:

                                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);

                            break;

                            case Enums.BATTLE_TYPE.GAUNTLET_MODE:

                                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);

                            break;

                            case Enums.BATTLE_TYPE.SHADOW_BATTLE:

                                X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.GET_STAT, indexTarget, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);

                            break;
                        }

                        if (particleSkill.GetOnClashVfx() != null && vfxClash == null)
                        {
                            // Spawned at the hit object's position without a parent, and destroyed
                            // after the skill duration.
                            vfxClash = Instantiate(particleSkill.GetOnClashVfx(), other.transform.position, Quaternion.identity);

                            Destroy(vfxClash, duration);

                        }

                        if (particleSkill.GetOnOpponentVfx() != null && vfxOpponent == null)
                        {
                            vfxOpponent = Instantiate(particleSkill.GetOnOpponentVfx(), other.transform.position, Quaternion.identity);

                            // FollowGameObject keeps this effect on the hit object as it moves.
                            vfxOpponent.AddComponent<FollowGameObject>().SetParent (other.transform);

                            Destroy(vfxOpponent, duration);
                        }

                        // DestroyParticleCollision may destroy this object here; Unity defers
                        // destruction to the end of the frame, so CheckEndedBy below still runs.
                        if (this.gameObject.GetComponent<DestroyParticleCollision>() != null)
                        {
                            this.gameObject.GetComponent<DestroyParticleCollision>().CheckAfterCollide();
                        }

                        CheckEndedBy(endedBy);
                    }

                    // The sound plays on every valid contact, even when summonId is null and
                    // nothing else happened.
                    if(AudioManager.Instance.GetSkillSFXClip(vfxId) != null)
                    {
                        AudioManager.Instance.PlaySkillSFX (vfxId);
                    }
                }
            }
            //berarti buff
            else if (indexTarget == -1)
            {
                //melawan player
                if (other.GetComponent<Gyro>() && other.GetComponent<Gyro>().Type == GyroType.Player)
                {
                    if (summonId != null)
                    {
                        switch (GameplayManager.Instance.battleType)
                        {
                            case Enums.BATTLE_TYPE.NORMAL_MODE:

                                // Here indexTarget is -1, so that is the value the request
                                // carries.
                                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);

                                break;

                            case Enums.BATTLE_TYPE.GAUNTLET_MODE:

                                X_Client.Instance.CommandManager.DoBattleStage(Enums.BATTLE_COMMAND.GET_STAT, string.Empty, indexTarget, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);

                                break;

                            case Enums.BATTLE_TYPE.SHADOW_BATTLE:

                                X_Client.Instance.CommandManager.DoShadowBattle(Enums.BATTLE_COMMAND.GET_STAT, indexTarget, string.Empty, Enums.SKILL_COMMAND.NONE, Enums.STAT_MODIFIER.HP, string.Empty);

                                break;
                        }

                        if (particleSkill.GetOnClashVfx() != null && vfxClash == null)
                        {
                            vfxClash = Instantiate(particleSkill.GetOnClashVfx(), other.transform.position, Quaternion.identity);

                            Destroy(vfxClash, duration);
                        }

                        if (particleSkill.GetOnOpponentVfx() != null && vfxOpponent == null)
                        {
                            vfxOpponent = Instantiate(particleSkill.GetOnOpponentVfx(), other.transform.position, Quaternion.identity);

                            vfxOpponent.AddComponent<FollowGameObject>().SetParent (other.transform);

                            Destroy(vfxOpponent, duration);
                        }

                        if (this.gameObject.GetComponent<DestroyParticleCollision>() != null)
                        {
                            this.gameObject.GetComponent<DestroyParticleCollision>().CheckAfterCollide();
                        }

                        CheckEndedBy(endedBy);
                    }

                    if (AudioManager.Instance.GetSkillSFXClip(vfxId) != null)
                    {
                        AudioManager.Instance.PlaySkillSFX(vfxId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// COLLISION and DURATION_AND_COLLISION cancel the actor's skill through GameManager and remove
    /// this object on the first hit. NONE and DURATION leave removal to the lifetime timer, so with
    /// DURATION and a duration of 3, the object keeps applying hits for 3 seconds.
    /// </summary>
    private void CheckEndedBy(Enums.ENDED_BY eb)
    {
        switch (eb)
        {
            case Enums.ENDED_BY.NONE:

                //Do Nothing

            break;

            case Enums.ENDED_BY.COLLISION:

                GameManager.Instance.CancelSkill(indexActor, skillId);

                Destroy(this.gameObject);

            break;

            case Enums.ENDED_BY.DURATION:

                //Do Nothing

            break;

            case Enums.ENDED_BY.DURATION_AND_COLLISION:

                GameManager.Instance.CancelSkill(indexActor, skillId);

                Destroy(this.gameObject);

            break;
        }
    }

    /// <summary>
    /// Destroys unconditionally after duration; if the object is removed first, the coroutine stops
    /// with it.
    /// </summary>
    private IEnumerator DestroyGameObject(float duration)
    {
        yield return new WaitForSeconds(duration);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Destroys the given effect after the delay, but only if it still exists and is active in the
    /// hierarchy.
    /// </summary>
    private IEnumerator DestroySkill(float duration, GameObject vfx)
    {
        yield return new WaitForSeconds(duration);

        if (vfx != null && vfx.activeInHierarchy)
        {
            Destroy(vfx);
        }
    }
}
