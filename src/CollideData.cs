using UnityEngine;

public class CollideData{
	public float maxPlayerHealth;
	public float playerHeath;             //Value of the player's health.
	public float maxEnemyHealth;
	public float enemyHealth;
	public float maxPlayerCharge;
	public float playerCharge;             //Value of the player's chargemeter.
	public float maxEnemyCharge;
	public float enemyCharge;
}
