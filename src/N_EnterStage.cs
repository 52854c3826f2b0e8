/// <summary>
/// Plain public fields for entering a stage: duration, rewards, stage ID, enemy IDs and
/// multipliers.
/// </summary>
public class N_EnterStage : P_Inspector
{
    public int duration;
    public N_Item[] rewards;

    public string stageId = string.Empty;

    public string[] enemyIds;
    public P_StageMultipliers stageMultipliers;
}
