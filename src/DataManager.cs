/*
 * Loads the game matrix JSON from Resources asynchronously, copies its values into GameMatrix
 * statics, then calls back. The other members are lookups on X_Client's DatabaseManager. Init
 * starts LoadData, which waits on LoadTextAsset; that coroutine stores its request in the shared
 * rr field, and LoadData reads it afterwards.
 */
using System;
using System.Linq;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;

public sealed class DataManager : SingletonMonoBehaviour<DataManager>
{
    /// <summary>
    /// Set by LoadTextAsset and read by LoadData once that coroutine ends, so two loads running at
    /// once would share this field.
    /// </summary>
    private ResourceRequest rr = null;

	public void Init(Action onFinish)
    {
        StartCoroutine(LoadData(onFinish));
    }

    IEnumerator LoadData(Action onFinish)
    {
        // A null callback skips the whole load, so GameMatrix is left untouched.
        if(onFinish != null)
        {
            //LOAD GAME MATRIX
            yield return StartCoroutine(LoadTextAsset(Data.rawDataPath,Data.gameMatrixName));
            GameMatrixData _gameMatrixData = JsonUtility.FromJson<GameMatrixData>((rr.asset as TextAsset).text);
            GameMatrix.iap_coin_reward = _gameMatrixData.iap_coin_reward;
            GameMatrix.initial_coin = _gameMatrixData.initial_coin;
            GameMatrix.iap_pack_1_reward = _gameMatrixData.iap_pack_1_reward.ToArray();
            GameMatrix.iap_pack_2_reward = _gameMatrixData.iap_pack_2_reward.ToArray();
            GameMatrix.iap_pack_3_reward = _gameMatrixData.iap_pack_3_reward.ToArray();
            GameMatrix.iap_pack_4_reward = _gameMatrixData.iap_pack_4_reward.ToArray();

            onFinish();
        }
    }

    IEnumerator LoadTextAsset(string folderPath, string testAssetName)
    {
        rr = Resources.LoadAsync(folderPath + "/" + testAssetName);
        yield return rr;
    }

    public P_Stage GetStageById(string id)
    {
        return X_Client.Instance.DatabaseManager.GetPStageByID(id);
    }

    public string GetLabel(string labelKey)
    {
        return X_Client.Instance.DatabaseManager.uis.GetContentByName(labelKey);
    }

	public static P_Stage[] GetAllStages()
	{
        return X_Client.Instance.DatabaseManager.pStages;
	}

	public static B_GyroEvo[] GetAllEvos()
	{
		return X_Client.Instance.DatabaseManager.gyroEvos.Collections;
	}

	public static P_Skill GetSkillByID(string id)
    {
        // Scans in order and returns the first skill whose id matches, or null when none does.
        for(int i = 0 ; i < X_Client.Instance.DatabaseManager.pSkills.Length ; i++)
        {
            if(id == X_Client.Instance.DatabaseManager.pSkills[i].id)
            {
                return X_Client.Instance.DatabaseManager.pSkills[i];
            }
        }
        return null;
    }

	public static string GetConvertResult(string id)
	{
		string currID = string.Empty;
		int resultIdNum = 0;

		// Takes the first run of digits. For example, "GH050" gives 50; subtracting 46 gives 4,
		// which is padded to "00004"; the first two characters then become "IM", giving "IM004".
		// An id with no digits makes int.Parse throw.
		resultIdNum = int.Parse(Regex.Match( id, @"\d+" ).Value);

		resultIdNum -= 46;

		currID = resultIdNum.ToString().PadLeft(5,'0');
		char [] tempCharArray = currID.ToCharArray();
		tempCharArray[0] = 'I';
		tempCharArray[1] = 'M';

		string result = new string(tempCharArray);
		currID = result;

		return currID;
	}
}
