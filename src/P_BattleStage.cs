/// <summary>
/// Builds a battle stage from an SFS object, reading each field only when its key is present and
/// otherwise keeping its default (empty stageId, null arrays).
/// </summary>
public class P_BattleStage
{
	public Enums.BATTLE_COMMAND cmd;
	public string stageId = string.Empty;
	public N_BattleStage[] nbs;
	public P_Gyro[] enemies;

	public P_BattleStage (Sfs2X.Entities.Data.ISFSObject obj)
	{
		if (obj.ContainsKey ("c")) {
			cmd = (Enums.BATTLE_COMMAND)obj.GetInt ("c");
		}
		if (obj.ContainsKey ("sid")) {
			stageId = obj.GetUtfString ("sid");
		}
		if (obj.ContainsKey ("j")) {
			string str = obj.GetUtfString ("j");
			if (str != string.Empty) {
				// An empty "j" string leaves nbs null instead of being parsed.
				nbs = UnityEngine.JsonUtility.FromJson<N_BattleStage[]> (obj.GetUtfString ("j"));
			}
		}
		if (obj.ContainsKey ("en")) {
			string tmp = obj.GetUtfString ("en");
			string[] tmps = tmp.Split (';');
			int cnt = tmps.Length;
			// One slot per semicolon-separated ID, so "a;b" gives two enemies.
			enemies = new P_Gyro[cnt];

			for (int i = 0; i < cnt; i++) {
				enemies [i] = X_Client.Instance.DatabaseManager.GetPGyroByID (tmps [i]);
			}
		}
	}
}
