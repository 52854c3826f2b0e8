/*
 * JSON shape of the game matrix asset, read by JsonUtility; field names must match the JSON keys.
 */
using System.Collections.Generic;
[System.Serializable]
public class GameMatrixData
{
    public List<int> iap_coin_reward;
    public List<IAPItemReward> iap_pack_1_reward;
    public List<IAPItemReward> iap_pack_2_reward;
    public List<IAPItemReward> iap_pack_3_reward;
    public List<IAPItemReward> iap_pack_4_reward;
    public int initial_coin;
}
