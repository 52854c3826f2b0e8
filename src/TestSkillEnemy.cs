/*
 * Test hooks that trigger skills 0 to 2 for the gyro with id 1, and freeze that gyro's navigation
 * agent by zeroing its speed and acceleration.
 */
using UnityEngine;

public class TestSkillEnemy : MonoBehaviour {

	public void TestSkillEnemy1()
	{
		GameplayManager.Instance.UseSkill(1,0);
	}
	public void TestSkillEnemy2()
	{
		GameplayManager.Instance.UseSkill(1,1);
	}
	public void TestSkillEnemy3()
	{
		GameplayManager.Instance.UseSkill(1,2);
	}
	public void StopEnemyMovement()
	{
		GameplayManager.Instance.GetGyroById(1).GetAgent().speed = 0;
		GameplayManager.Instance.GetGyroById(1).GetAgent().acceleration = 0;
	}
}
