/*
 * One skill panel. SetData fills the name, description, icon and a cooldown such as "CD: 12s", and
 * treats a null sprite as locked by darkening the icon to grey 50 and showing the lock.
 * SetDataLocked changes only the lock visuals and puts the description in the locked label.
 * ToggleDescription hides an open description box, or asks UiManageGyroInfo to show the
 * description for this panel's skillCount.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkillInfo : MonoBehaviour
{
    #region Serialized fields
    [SerializeField]
    private UiManageGyroInfo manageGyroInfo; 
    [SerializeField]
    private TextMeshProUGUI skillName;

    [SerializeField]
    private TextMeshProUGUI skillDescription;

    [SerializeField]
    private TextMeshProUGUI lockedText;

    [SerializeField]
    private  TextMeshProUGUI coolDown;

    [SerializeField]
    private Image skillIcon;

    [SerializeField]
    private GameObject lockIcon;

    [SerializeField]
    private GameObject descriptionBox;

    /// <summary>
    /// Index passed to ShowSkillDesc to choose which skill's description opens.
    /// </summary>
    [SerializeField]
    private int skillCount;
    #endregion

    #region Public Methods
    public void SetData(string name, string description, Sprite iconSpr, int cd)
    {
        this.skillName.text = name;
        this.skillDescription.text = description;
        this.skillIcon.sprite = iconSpr;
        this.coolDown.text = "CD: " + cd + "s";
        // Both branches clear the locked text; only SetDataLocked fills it.
        if (iconSpr == null)
        {
            skillIcon.color = new Color32(50, 50, 50, 255);
            this.lockIcon.SetActive(true);
            this.lockedText.text = string.Empty;
        }
        else
        {
            skillIcon.color = new Color32(255, 255, 255, 255);
            this.lockIcon.SetActive(false);
            this.lockedText.text = string.Empty;
        }
    }
		
	public void SetDataLocked(string name, string description, bool locked)
	{
		if (locked)
		{
			skillIcon.color = new Color32(50, 50, 50, 255);
			this.lockIcon.SetActive(true);
			this.lockedText.text = description;
		}
		else
		{
			skillIcon.color = new Color32(255, 255, 255, 255);
			this.lockIcon.SetActive(false);
			this.lockedText.text = string.Empty;
		}
	}

	public void ToggleDescription()
	{
		AudioManager.Instance.PlaySFX(SFX.button);
		// This panel only ever hides the box; showing it is left to UiManageGyroInfo.
		if (this.descriptionBox.activeInHierarchy)
		{
			this.descriptionBox.SetActive(false);
		}else
		{
			this.manageGyroInfo.ShowSkillDesc(this.skillCount);
		}
	}
    #endregion Public Methods
}
