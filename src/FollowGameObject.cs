/*
 * Copies a target transform's position every frame; with no target set, or once the target is
 * destroyed, it stays put.
 */
using UnityEngine;

public class FollowGameObject : MonoBehaviour
{
    private Transform parent;

    public void SetParent(Transform parent)
    {
        this.parent = parent;
    }

    private void Update()
    {
        if (parent != null)
        {
            transform.position = parent.position;
        }
    }
}
