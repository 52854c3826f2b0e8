/*
 * Drives one entry on the stage map. SetData picks top or bottom placement from the entry's index
 * and works out the locked state from the stage's prerequisite and the difficulty tier. It also
 * loads the boss icon, name and drop list, and marks stages already won. CheckUnlockState sets the
 * lock visuals and the isUnlocked flag, which ShowPopUp later reads to decide whether a tap opens
 * the battle popup. SetData must run before ShowPopUp, since it stores the selection screen and
 * the stage that the popup uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StageList : MonoBehaviour
{
    /// <summary>
    /// Entry index from SetData; its parity chooses the top or bottom layout.
    /// </summary>
    private int count;
    [SerializeField]
    private GameObject top;
    [SerializeField]
    private GameObject bottom;
    
    [SerializeField]
    private TextMeshProUGUI lblStageTop;
    [SerializeField]
    private TextMeshProUGUI lblStageBottom;
    [SerializeField]
    private Image gyroIconTop;
    [SerializeField]
    private Image gyroIconBottom;
    [SerializeField]
    private GameObject lineTop;
    [SerializeField]
    private GameObject lineBottom;
    [SerializeField]
    private GameObject unlockedTop;
    [SerializeField]
    private GameObject lockTop;
    [SerializeField]
    private GameObject unlockedBottom;
    [SerializeField]
    private GameObject lockBottom;
    [SerializeField]
    private GameObject currentTop;
    [SerializeField]
    private GameObject currentBottom;

    [SerializeField]
    private GameObject vfxCurrentStageTop;
    [SerializeField]
    private GameObject vfxCurrentStageBottom;

    private string stageId;
    /// <summary>
    /// Copy of the stage's enemies, with null slots left null at the same index.
    /// </summary>
    P_Gyro[] gyroEnemy;
    /// <summary>
    /// Ends as the last non-null enemy in the stage's list; gyroName likewise holds that enemy's
    /// name.
    /// </summary>
    P_Gyro mainEnemy;
    B_StageDropDetail[] dropItem;
    private string gyroName;
    private P_Stage pStage;
    private UiPveStageSelection pve;
    /// <summary>
    /// The stage's unlockInfo split on ';'; only the first part, a prerequisite stage id or "-1",
    /// is read.
    /// </summary>
    private string[] unlockInfo;
    /// <summary>
    /// Last value passed to CheckUnlockState; ShowPopUp does nothing while it is false.
    /// </summary>
    private bool isUnlocked;

    public void DisableLine()
    {
        lineTop.SetActive(false);
        lineBottom.SetActive(false);
    }

    /// <summary>
    /// Sets both top and bottom variants together, so the state stays the same whichever layout
    /// SetData shows.
    /// </summary>
    public void CheckUnlockState(bool isUnlocked)
    {
        this.isUnlocked = isUnlocked;

        if (isUnlocked)
        {
            currentTop.SetActive(true);
            currentBottom.SetActive(true);
            vfxCurrentStageTop.SetActive(true);
            vfxCurrentStageBottom.SetActive(true);
            lockTop.SetActive(false);
            lockBottom.SetActive(false);
            // Full white leaves the sprite's own colors; locked entries dim the icon to dark gray
            // instead.
            gyroIconTop.color = new Color32(255, 255, 255, 255);
            gyroIconBottom.color = new Color32(255, 255, 255, 255);
        }
        else if (!isUnlocked)
        {
            currentTop.SetActive(false);
            currentBottom.SetActive(false);
            vfxCurrentStageTop.SetActive(false);
            vfxCurrentStageBottom.SetActive(false);
            lockTop.SetActive(true);
            lockBottom.SetActive(true);
            gyroIconTop.color = new Color32(50, 50, 50, 255);
            gyroIconBottom.color = new Color32(50, 50, 50, 255);
        }
    }

   
    public void SetData(P_Stage stg, UiPveStageSelection pve, int count, UiPveStageSelection.SelectRank rank)
    {
        // Markers start on; CheckUnlockState or the cleared-stage check below may turn them off
        // again.
        currentTop.SetActive(true);
        currentBottom.SetActive(true);
        vfxCurrentStageTop.SetActive(true);
        vfxCurrentStageBottom.SetActive(true);
        this.count = count;

        // Even index shows the bottom layout and odd shows the top, so entries alternate: 1 top, 2
        // bottom, 3 top.
        if (count % 2 == 0)
        {
            top.SetActive(false);
            bottom.SetActive(true);
        }
        else
        {
            top.SetActive(true);
            bottom.SetActive(false);
        }

        unlockInfo = stg.unlockInfo.Split(';');
            
        this.pve = pve;

        stageId = stg.id;
        // A prerequisite of "-1" unlocks the entry outright. Otherwise it stays locked unless the
        // prerequisite id is among the UIManager selection's unlocked stages. The loop does not
        // stop at a match, but only a match calls CheckUnlockState(true), so any single match
        // unlocks it.
        if (rank == UiPveStageSelection.SelectRank.kilo)
        {
            if(unlockInfo[0] != "-1")
            {
                CheckUnlockState(false);

                if(SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage != null)
                {
                    for (int i = 0; i < SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage.Length; i++)
                    {
                        if (unlockInfo[0] == SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage[i])
                        {
                            CheckUnlockState(true);
                        }
                    }
                }
            }
            else
            {
                CheckUnlockState(true);
            }
        }
        else if (rank == UiPveStageSelection.SelectRank.mega)
        {
            if (SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().isMegaUnlock)
            {
                if (unlockInfo[0] != "-1")
                {
                    CheckUnlockState(false);

                    if (SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage != null)
                    {
                        for (int i = 0; i < SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage.Length; i++)
                        {
                            if (unlockInfo[0] == SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage[i])
                            {
                                CheckUnlockState(true);
                            }
                        }
                    }
                }
                else
                {
                    CheckUnlockState(true);
                }
            }
            else
            {
                CheckUnlockState(false);
            }
        }
        else if(rank == UiPveStageSelection.SelectRank.giga)
        {
            if (SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().isGigaUnlock)
            {
                if (unlockInfo[0] != "-1")
                {
                    CheckUnlockState(false);

                    if (SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage != null)
                    {
                        for (int i = 0; i < SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage.Length; i++)
                        {
                            if (unlockInfo[0] == SingletonMonoBehaviour<UIManager>.Instance.GetPveStageSelection().unlockedStage[i])
                            {
                                CheckUnlockState(true);
                            }
                        }
                    }
                }
                else
                {
                    CheckUnlockState(true);
                }
            }
            else
            {
                CheckUnlockState(false);
            }          
        }

        // An entry whose stage id is "SE999" is deactivated and skips all remaining setup.
        if (stg.id != "SE999")
        {
            gyroEnemy = new P_Gyro[stg.enemies.Length];
            for (int i = 0; i < stg.enemies.Length; i++)
            {
                if (stg.enemies[i] != null)
                {
                    gyroEnemy[i] = stg.enemies[i];
                    mainEnemy = stg.enemies[i];
                    
                    gyroName = stg.enemies[i].name;
                }
            }

            // A coroutine needs an active object; if this one is inactive, the labels keep
            // whatever text they had before.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(SetText(stg.name));
            }

            pStage = stg;

            // The icon always comes from the last non-null enemy in the list.
            gyroIconTop.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(mainEnemy.id);

            gyroIconBottom.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(mainEnemy.id);

            P_StageDrop e = stg.stageDrop;
            // Drop details are copied only when the stage has a drop table; otherwise dropItem
            // keeps its earlier value.
            if (e != null)
            {
                dropItem = new B_StageDropDetail[e.details.Length];
                for (int j = 0; j < dropItem.Length; j++)
                {
                    dropItem[j] = e.details[j];
                }
            }
            // This check uses the passed pve rather than the UIManager selection used above. A
            // stage whose own id is in the unlocked list and has at least one win loses the
            // current-stage markers and shows the unlocked markers instead.
            if (pve != null && pve.unlockedStage != null)
            {
                for (int i = 0; i < pve.unlockedStage.Length; i++)
                {
                    if (stageId == pve.unlockedStage[i])
                    {
                        if (UserDataManager.GetTrSTage(stageId).Win >= 1)
                        {
                            currentTop.SetActive(false);
                            currentBottom.SetActive(false);
                            vfxCurrentStageTop.SetActive(false);
                            vfxCurrentStageBottom.SetActive(false);
                            unlockedTop.SetActive(true);
                            unlockedBottom.SetActive(true);
                        }
                    }
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Waits 0.1 seconds, then writes the upper-cased name into both labels.
    /// </summary>
    IEnumerator SetText(string text)
    {
        yield return new WaitForSeconds(0.1f);
        lblStageTop.text = text.ToUpper();
        lblStageBottom.text = text.ToUpper();
    }

    /// <summary>
    /// When unlocked, opens the battle popup first, then plays the button sound and hands this
    /// entry's stage to the selection screen.
    /// </summary>
    public void ShowPopUp()
    {
        if(isUnlocked)
        {
            pve.ShowBattlePopUp();

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
            pve.SetData(pStage);
        }
    }
}
