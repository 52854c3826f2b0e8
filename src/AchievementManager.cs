/*
 * Unlocks achievements through ThirdParty.Instance.UnlockAchievement, in two ways. Achieve routes
 * each AchievementType to a pair of parallel arrays: thresholds, and achievement ids at the same
 * index. The Run type compares the caller's value against every threshold directly. Every other
 * type ignores the value and instead counts calls in a PlayerPrefs integer under its own key,
 * unlocking an id only on the call where the count equals a threshold. Counters persist across
 * sessions, so each counted Achieve call is one event toward its achievement.
 */
using PRIRONOR.ThirdParty;
using UnityEngine;

/// <summary>
/// Manager for unlocking achievement.
/// </summary>
public class AchievementManager
{
    #region SINGLETON IMPLEMENTATION

    /// <summary>
    /// Created eagerly when the class is first used, so Instance is never null and no locking is
    /// needed.
    /// </summary>
    private static readonly AchievementManager instance = new AchievementManager();

    public static AchievementManager Instance
    {
        get { return instance; }
    }

    private AchievementManager()
    {
    }

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Distance-style thresholds for Run, matched to runIds by index; both arrays must stay the
    /// same length.
    /// </summary>
    private readonly int[] runStep =
    {
        5000, 15000, 30000, 45000,
        60000
    };

    /// <summary>
    /// Call counts at which the first and second skill achievement of each character unlock; each
    /// pairs by index with the matching ids array.
    /// </summary>
    private readonly int[] oliverSkillStep = {15, 35};
    private readonly int[] bobSkillStep = {15, 35};
    private readonly int[] noirSkillStep = {15, 35};
    private readonly int[] charlesSkillStep = {15, 35};
    private readonly int[] hanaSkillStep = {15, 35};
    private readonly int[] hugoSkillStep = {15, 35};
    private readonly int[] muraSkillStep = {15, 35};
    /// <summary>
    /// Three tiers, so failIds also needs three entries.
    /// </summary>
    private readonly int[] failStep = {15, 30, 50};
    private readonly int[] useReviveStep = {10, 30};
    private readonly int[] useDashStep = {10, 30};
    private readonly int[] useMagnetStep = {10, 30};
    private readonly int[] useSheildStep = {10, 30};
    
    /// <summary>
    /// Ids passed unchanged to ThirdParty.Instance.UnlockAchievement; entry i belongs to threshold
    /// i.
    /// </summary>
    private readonly string[] runIds =
    {
        "RUN_ACHIEVEMENT_ID_1", "RUN_ACHIEVEMENT_ID_2", "RUN_ACHIEVEMENT_ID_3", "RUN_ACHIEVEMENT_ID_4",
        "RUN_ACHIEVEMENT_ID_5"
    };

    private string[] oliverSkillIds = {"OLIVER_SKILL_ACHIEVEMENT_ID_1", "OLIVER_SKILL_ACHIEVEMENT_ID_2"};
    private string[] bobSkillIds = {"BOB_SKILL_ACHIEVEMENT_ID_1", "BOB_SKILL_ACHIEVEMENT_ID_2"};
    private string[] noirSkillIds = {"NOIR_SKILL_ACHIEVEMENT_ID_1", "NOIR_SKILL_ACHIEVEMENT_ID_2"};
    private string[] charlesSkillIds = {"CHARLES_SKILL_ACHIEVEMENT_ID_1", "CHARLES_SKILL_ACHIEVEMENT_ID_2"};
    private string[] hanaSkillIds = {"HANA_SKILL_ACHIEVEMENT_ID_1", "HANA_SKILL_ACHIEVEMENT_ID_2"};
    private string[] hugoSkillIds = {"HUGO_SKILL_ACHIEVEMENT_ID_1", "HUGO_SKILL_ACHIEVEMENT_ID_2"};
    private string[] muraSkillIds = {"MURA_SKILL_ACHIEVEMENT_ID_1", "MURA_SKILL_ACHIEVEMENT_ID_2"};
    private string[] failIds = {"FAIL_ACHIEVEMENT_ID_1", "FAIL_ACHIEVEMENT_ID_2", "FAIL_ACHIEVEMENT_ID_3"};
    private string[] useReviveIds = {"REVIVE_ACHIEVEMENT_ID_1", "REVIVE_ACHIEVEMENT_ID_2"};
    private string[] useDashIds = {"DASH_ACHIEVEMENT_ID_1", "DASH_ACHIEVEMENT_ID_2"};
    private string[] useMagnetIds = {"MAGNET_ACHIEVEMENT_ID_1", "MAGNET_ACHIEVEMENT_ID_2"};
    private string[] useSheildIds = {"SHIELD_ACHIEVEMENT_ID_1", "SHIELD_ACHIEVEMENT_ID_2"};
    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Achieve and unlock achievement
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void Achieve(AchievementType type, int value = 0)
    {
        // Types not listed here fall through and do nothing.
        switch (type)
        {
            case AchievementType.Run:
                // Example: value 20000 unlocks the ids at 5000 and 15000, and calling again with
                // the same value unlocks them again.
                ProcessStepNotSequential(value, runStep, runIds);
                break;
            case AchievementType.OliverSkill:
                // Each counted type has its own PlayerPrefs key; reusing a key would merge two
                // counters, and renaming one starts its count again at zero.
                ProcessStep("ach0", oliverSkillStep, oliverSkillIds);
                break;
            case AchievementType.BobSkill:
                ProcessStep("ach1", bobSkillStep, bobSkillIds);
                break;
            case AchievementType.NoirSkill:
                ProcessStep("ach2", noirSkillStep, noirSkillIds);
                break;
            case AchievementType.CharlesSkill:
                ProcessStep("ach3", charlesSkillStep, charlesSkillIds);
                break;
            case AchievementType.HanaSkill:
                ProcessStep("ach4", hanaSkillStep, hanaSkillIds);
                break;
            case AchievementType.HugoSkill:
                ProcessStep("ach5", hugoSkillStep, hugoSkillIds);
                break;
            case AchievementType.MuraSkill:
                ProcessStep("ach6", muraSkillStep, muraSkillIds);
                break;
            case AchievementType.Fail:
                ProcessStep("ach7", failStep, failIds);
                break;
            case AchievementType.UseRevive:
                ProcessStep("ach8", useReviveStep, useReviveIds);
                break;
            case AchievementType.UseDash:
                ProcessStep("ach9", useDashStep, useDashIds);
                break;
            case AchievementType.UseMagnet:
                ProcessStep("ach10", useMagnetStep, useMagnetIds);
                break;
            case AchievementType.UseSheild:
                ProcessStep("ach11", useSheildStep, useSheildIds);
                break;
        }
    }
    
    #endregion

    #region PRIVATE_METHODS

    /// <summary>
    /// Check and control all about achievement step
    /// </summary>
    /// <param name="dataKey">use to save on player prefs storage</param>
    /// <param name="steps"></param>
    /// <param name="ids"></param>
    private void ProcessStep(string dataKey, int[] steps, string[] ids)
    {
        // A missing key reads as 0, so the first call yields 1.
        int currentAchievement = PlayerPrefs.GetInt(dataKey, 0) + 1;
        // Once the count passes the last threshold it stops being saved. With steps {15, 35} the
        // stored value stays at 35, because every later call computes 36 and returns here.
        if (currentAchievement < 0 ||
            currentAchievement > steps[steps.Length - 1])
        {
            return;
        }
        // Saved before any unlock, so the count advances even when no threshold is hit.
        PlayerPrefs.SetInt(dataKey, currentAchievement);
        for (int i = 0; i < steps.Length; i++)
        {
            // Exact match: with steps {15, 35}, only the 15th and 35th calls unlock; calls 1–14
            // and 16–34 only raise the counter.
            if (steps[i] == currentAchievement)
            {
                ThirdParty.Instance.UnlockAchievement(ids[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Check and control all about achievement step
    /// </summary>
    /// <param name="currentStep"></param>
    /// <param name="steps"></param>
    /// <param name="ids"></param>
    private void ProcessStepNotSequential(int currentStep, int[] steps, string[] ids)
    {
        // Negative values are ignored; zero passes but matches no positive threshold.
        if (currentStep < 0)
        {
            return;
        }
        for (int i = 0; i < steps.Length; i++)
        {
            // No break, so every threshold at or below the value unlocks, in array order, whatever
            // was unlocked before.
            if (steps[i] <= currentStep)
            {
                ThirdParty.Instance.UnlockAchievement(ids[i]);
            }
        }
    }

    #endregion
}
