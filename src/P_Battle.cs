/*
 * Parses a battle message object. Each key is read only when present, so a missing key leaves the
 * command at its default, the stage ID empty and that array null.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class P_Battle
{
    public Enums.BATTLE_COMMAND cmd;
    public string stageId = string.Empty;
    public N_BattleStage[] nbs;
    public P_Gyro[] enemies;

    public P_Battle(ISFSObject obj)
    {
        if (obj.ContainsKey("c")) cmd = (Enums.BATTLE_COMMAND)obj.GetInt("c");

        if (obj.ContainsKey("sid")) stageId = obj.GetUtfString("sid");

        if (obj.ContainsKey("j"))
        {
            string enemiesJson = obj.GetUtfString("j");
            if (enemiesJson != string.Empty) nbs = JsonUtility.FromJson<N_BattleStage[]>(obj.GetUtfString("j"));
        }

        if (obj.ContainsKey("en"))
        {
            string enemyIds = obj.GetUtfString("en");
            // Splits on semicolons and looks each ID up in order, so "a;b" gives two gyros; an
            // empty string still yields one empty entry.
            string[] ss = enemyIds.Split(new[] { ';' });
            enemies = new P_Gyro[ss.Length];
            for (int i = ss.Length, j = 0; j < i; j++)
            {
                enemies[j] = X_Client.Instance.DatabaseManager.GetPGyroByID(ss[j]);
            }
        }
    }
}
