/*
 * Game-wide tuning values read from Resources/raw_data/game_matrix by DataManager: the coins each
 * in-app purchase grants, the starting coins and the rewards of the four purchase packs.
 */
using System.Collections.Generic;

public static class GameMatrix
{
    public static List<int> iap_coin_reward;
    public static int initial_coin;
    public static IAPItemReward[] iap_pack_1_reward;
    public static IAPItemReward[] iap_pack_2_reward;
    public static IAPItemReward[] iap_pack_3_reward;
    public static IAPItemReward[] iap_pack_4_reward;
}
