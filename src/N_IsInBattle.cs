/// <summary>
/// Two flags that tell whether the player is in a stage battle or a shadow fight.
/// </summary>
public class N_IsInBattle : P_Inspector {
    public bool inBattleStage;
    public bool inBattleShadowFight;
}
