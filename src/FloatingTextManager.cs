/*
 * Creates floating popup labels and holds the colour for each popup type. CreateFloatingText
 * instantiates the popup prefab and attaches it to one of the skill manager's two gyros. It places
 * the popup with a side-specific offset, then hands the text and type to FloatingText.SetText.
 * SetText reads the public colour fields back through this singleton.
 */
using UnityEngine;

public class FloatingTextManager : SingletonMonoBehaviour<FloatingTextManager>
{
    public enum TextType
    {
        /// <summary>
        /// None has no styling case in FloatingText.SetText.
        /// </summary>
        None,
        DamageIn,
        DamageOut,
        HealOverTime,
        Heal,
        DamageOverTime,
        Stun,
        AttackUp,
        AttackDown,
        ArmorUp,
        ArmorDown,
        SpeedUp,
        SpeedDown,
        Ovveride,
        Muted
    }

    [SerializeField] private FloatingText popupText;
    [SerializeField] private GameObject canvas;
    /// <summary>
    /// Each colour is read by FloatingText.SetText for the matching type; ColorSpeedDowm serves
    /// SpeedDown.
    /// </summary>
    public Color ColorDamageIn;
    public Color ColorDamageOut;
    public Color ColorHealOverTime;
    public Color ColorHeal;
    public Color ColorDamageOverTime;
    public Color ColorStun;
    public Color ColorAttackUp;
    public Color ColorAttackDown;
    public Color ColorArmorUp;
    public Color ColorArmorDown;
    public Color ColorSpeedUp;
    public Color ColorSpeedDowm;
    public Color ColorOverride;
    public Color ColorMuted;
    /// <summary>
    /// The position argument is not read; placement comes only from indexActor.
    /// </summary>
    public void CreateFloatingText(int indexActor, string text, Transform position, TextType type)
    {
        var floatingText = Instantiate(popupText);

        SkillManager SKM = SingletonMonoBehaviour<GameplayManager>.Instance.GetSkillManager();

        // An indexActor of -1 picks gyros[0], offset 0.5 left and 1.0 up. Any other value picks
        // gyros[1], offset 0.5 right and 0.7 up.
        if (indexActor == -1)
        {
            floatingText.transform.SetParent(SKM.gyros[0].transform);
            floatingText.transform.position = new Vector3(SKM.gyros[0].transform.position.x + (-0.5f), SKM.gyros[0].transform.position.y + 1.0f, SKM.gyros[0].transform.position.z);
        }
        else
        {
            floatingText.transform.SetParent(SKM.gyros[1].transform);
            floatingText.transform.position = new Vector3(SKM.gyros[1].transform.position.x + 0.5f, SKM.gyros[1].transform.position.y + 0.7f, SKM.gyros[1].transform.position.z);
        }
        // Called after parenting and positioning, so the drift tween starts from the final local
        // position.
        floatingText.SetText(text, type);
    }
}
