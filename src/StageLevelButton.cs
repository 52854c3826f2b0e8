/*
 * Carries one stage's battle settings (stamina cost, enemy count, enemy prefabs and avatars,
 * reward medal image) and collects enemy information when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageLevelButton : MonoBehaviour {
	//戰鬥需要花費的體力
	public int staminaRequired;
	//敵人的數量
	public int enemyAmount;

	//敵方回合圖標顯示出相應的人物頭像
	public GameObject[] enemyPrefab;

	//敵人的技能名字
	private string[] enemySkillName;
	//敵人的技能詳細介紹
	private string[] enemySkillDesc;
	//敵人的大頭像
	public Sprite[] enemyAvatar;
	//敵人的技能圖標
	private Sprite[] enemySkillIcon;
	//敵人陀螺圖標
	private Sprite[] enemyGyroIcon;
	//戰鬥獎勵的勳章
	public Image medal;


	/// <summary>
	/// Public and parameterless, so a UI Button's OnClick event can target it.
	/// </summary>
	public void clickLevelButton()
	{
		GetEnemyInfo();
	}


	//得到敵人的技能資訊
	void GetEnemyInfo(){


	}
    
}
