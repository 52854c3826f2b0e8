/*
 * Builds a stage view from a B_Stage. It copies the basic fields, looks up rank and type, resolves
 * the ';'-separated enemy IDs into P_Gyro objects, and fetches the stage's drop table by stage ID.
 */
using UnityEngine;

public class P_Stage : P_Inspector {

	public string id = string.Empty;
	public string name = string.Empty;
	public int totalWave = -1;
	public int waveDelay = -1;
	public int cost = -1;
	public string unlockInfo;

	public B_Rank rank;
	public B_StageType type;
	public P_Gyro[] enemies;
	public P_StageDrop stageDrop;

	public P_Stage (B_Stage stage) {
		id = stage.ID;
		name = stage.Name;
		rank = X_Client.Instance.DatabaseManager.ranks.GetByID (stage.Rank);
		type = X_Client.Instance.DatabaseManager.stageTypes.GetByID (stage.Type);
		totalWave = stage.TotalWave;
		waveDelay = stage.WaveDelay;
		cost = stage.Cost;
		unlockInfo = stage.UnlockInfo;
		SetEnemies (stage.EnemyIDs);
        stageDrop = X_Client.Instance.DatabaseManager.GetPStageDropByStageID(stage.ID);
	}

	/// <summary>
	/// The array is sized to the ID count, but a missing gyro is skipped without advancing i. So
	/// for "a;x;b" with no gyro for x, enemies becomes [a, b, null].
	/// </summary>
	private void SetEnemies (string ids){
		var idArray = ids.Split (';');
		enemies = new P_Gyro[idArray.Length];
		int i = 0;
		foreach (var id in idArray) {
			var gyro = X_Client.Instance.DatabaseManager.GetPGyroByID (id);
			if (gyro == null)
				continue;
			enemies [i] = gyro;
			++i;
		}
	}
}
