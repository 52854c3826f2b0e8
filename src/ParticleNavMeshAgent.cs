/*
 * Each frame, turns toward the Gyro chosen by SetTarget and sets it as the NavMeshAgent's
 * destination; until a target is set, Update does nothing.
 */
using UnityEngine;
using UnityEngine.AI;

public class ParticleNavMeshAgent : MonoBehaviour
{
    [SerializeField]
    private NavMeshAgent agent;

    private Transform targetPosition;

    public void SetTarget(int index)
    {
        targetPosition = GameplayManager.Instance.GetGyroById(index).transform;
    }

    public void Update()
    {
        if (targetPosition != null)
        {
            transform.LookAt(targetPosition);

            agent.SetDestination(targetPosition.position);
        }
    }
}
