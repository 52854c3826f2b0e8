/*
 * Allocates a private array of effect objects, sized by the value passed to SetData.
 */
using UnityEngine;

public class GyroSkill : MonoBehaviour
{
	private GameObject[] fxSkill;

	private void SetData(int skillValue)
	{
		fxSkill = new GameObject[skillValue];
	}

	private void CastFxSKill(int skillNumber)
	{
	}

	private void DestroyFxSkill()
	{

	}
}
