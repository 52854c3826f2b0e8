/*
 * Pairs a daily command with a daily login data object, which starts null.
 */
using UnityEngine;

public class P_DailyLogin : P_Inspector
{
    public Enums.DAILY_COMMAND cmd;
    public N_DailyLogins dailyLogins;
}
