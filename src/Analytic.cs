/*
 * Turns gameplay and UI actions into analytics events: a small serializable payload is filled,
 * converted with JsonUtility.ToJson, and passed to ThirdParty.Instance.SendEvent under the
 * ToString name of an AnalyticType value. Each payload class fills nickname, and some also fill
 * other fields, from UserDataManager in its constructor. Those values are therefore read when the
 * payload is built, not when the event is sent. Init currently does nothing.
 */
using System;
using UnityEngine;
using PRIRONOR.ThirdParty;

public class Analytic
{
    #region SINGLETON_IMPLEMENTATION

    private static readonly Analytic instance = new Analytic();

    public static Analytic Instance
    {
        get { return instance; }
    }

    private Analytic()
    {
    }

    #endregion

    #region PUBLIC_METHOD

    public void Init()
    {
    }

    /// <summary>
    /// Use this function to send event to analytic service.
    /// </summary>
    /// <param name="type"><see cref="AnalyticType"/></param>
    /// <param name="parameter"> Parameter should be class from <see cref="AnalyticParameter"/></param>
    public void Send(AnalyticType type, object parameter = null)
    {
        // Only bgm, sfx and player_info_tapped are handled; any other type sends nothing. The
        // parameter is cast to the class matching the type, so passing a different class throws
        // InvalidCastException.
        switch (type)
        {
            case AnalyticType.bgm:
            case AnalyticType.sfx:
                PlayerSfxBgm playerSfxBgm = (PlayerSfxBgm) parameter;
                ThirdParty.Instance.SendEvent(type.ToString(), JsonUtility.ToJson(playerSfxBgm));
                break;
            case AnalyticType.player_info_tapped:
                PlayerInfoTap playerinfoTap = (PlayerInfoTap) parameter;
                ThirdParty.Instance.SendEvent(type.ToString(), JsonUtility.ToJson(playerinfoTap));
                break;
        }
    }

    /// <summary>
    /// The menu's enum name becomes menu_name, and the event name is always menu_tapped.
    /// </summary>
    public void SendTapMenu(MenuAnalyticType type)
    {
        PlayerMenu playerMenu = new PlayerMenu();
        playerMenu.menu_name = type.ToString();
        ThirdParty.Instance.SendEvent(AnalyticType.menu_tapped.ToString(), JsonUtility.ToJson(playerMenu));
    }

    /// <summary>
    /// Same payload as menu taps, but named help_tapped and carrying the help state name.
    /// </summary>
    public void SendTapHelpMenu(UiHelp.HelpState type)
    {
        PlayerMenu playerMenu = new PlayerMenu();
        playerMenu.menu_name = type.ToString();
        ThirdParty.Instance.SendEvent(AnalyticType.help_tapped.ToString(), JsonUtility.ToJson(playerMenu));
    }
    /// <summary>
    /// The constructor already stores gyroId in gyro_detail. A null gyroId throws at the Length
    /// check.
    /// </summary>
    public void SendPlayerGyro(AnalyticType type, string gyroId)
    {
        PlayerGyro playerGyro = new PlayerGyro(gyroId);
        if (gyroId.Length > 0)
        {
            playerGyro.gyro_detail = gyroId;
        }
        ThirdParty.Instance.SendEvent(type.ToString(), JsonUtility.ToJson(playerGyro));
    }

    /// <summary>
    /// gyro_detail comes from the equipped gyro's id at construction, so an equipped gyro must
    /// exist.
    /// </summary>
    public void SendPlayerGyroStage(AnalyticType type, string stageDetailId)
    {
        PlayerGyroStage pGyroStage = new PlayerGyroStage();
        pGyroStage.stage_detail = stageDetailId;
        ThirdParty.Instance.SendEvent(type.ToString(), JsonUtility.ToJson(pGyroStage));
    }

    /// <summary>
    /// The caller builds the payload and sets val; nickname is filled by PlayerIntVal's
    /// constructor.
    /// </summary>
    public void SendPlayerValInt(AnalyticType type, PlayerIntVal intVal)
    {
        ThirdParty.Instance.SendEvent(type.ToString(), JsonUtility.ToJson(intVal));
    }

    /// <summary>
    /// Reuses PlayerMenu, with the rewarded-ads placement name in menu_name, under a caller-chosen
    /// event name.
    /// </summary>
    public void SendRewardedAds(AnalyticType analyticType, RewardedAdsMenu type)
    {
        PlayerMenu playerMenu = new PlayerMenu();
        playerMenu.menu_name = type.ToString();
        ThirdParty.Instance.SendEvent(analyticType.ToString(), JsonUtility.ToJson(playerMenu));
    }
    #endregion
}

/// <summary>
/// JsonUtility writes public fields under their exact names, so renaming a field changes the JSON
/// key sent.
/// </summary>
[Serializable]
public class PlayerMenu
{
    public string menu_name;
    public string nickname;

    public PlayerMenu()
    {
        nickname = UserDataManager.Nickname;
    }
}


[Serializable]
public class PlayerSfxBgm
{
    public string nickname;
    public string value;

    public PlayerSfxBgm()
    {
        nickname = UserDataManager.Nickname;
    }
}

/// <summary>
/// Both values are snapshots of UserDataManager taken when the object is constructed.
/// </summary>
[Serializable]
public class PlayerInfoTap
{
    public string nickname;
    public int avatar_icon;

    public PlayerInfoTap()
    {
        nickname = UserDataManager.Nickname;
        avatar_icon = UserDataManager.AvatarId;
    }
}

[Serializable]
public class PlayerGyro
{
    public string nickname;
    public string gyro_detail;

    public PlayerGyro(string gyroID)
    {
        nickname = UserDataManager.Nickname;
        gyro_detail = gyroID;
    }
}

[Serializable]
public class PlayerGyroStage
{
    public string nickname;
    public string gyro_detail;
    public string stage_detail;

    public PlayerGyroStage()
    {
        nickname = UserDataManager.Nickname;
        gyro_detail = UserDataManager.GyroEquipped.id;
    }
}

[Serializable]
public class PlayerIntVal
{
    public int val;
    public string nickname;

    public PlayerIntVal()
    {
        nickname = UserDataManager.Nickname;
    }
}
