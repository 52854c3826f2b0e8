/*
 * Turns this object every frame to face the serialized target.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	[SerializeField]
	private Transform target = null;


	void Update()
	{
		transform.LookAt(target);
	}
}
