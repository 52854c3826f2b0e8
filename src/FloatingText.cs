/*
 * Shows a short-lived popup label for a number or status, styled by its TextType.
 * FloatingTextManager creates each instance and calls SetText once. SetText reads per-type colours
 * from the FloatingTextManager singleton, picks a font size and lifetime, and schedules the
 * object's destruction. It then starts two LeanTween animations: a drift upward, and a fade whose
 * delay depends on the lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
    /// <summary>
    /// Moved by the drift tween and faded by the alpha tween.
    /// </summary>
    [SerializeField] private RectTransform transformText;
    [SerializeField] private Text damageText;
    [SerializeField] private FloatingTextManager.TextType type;

    /// <summary>
    /// Lifetime in seconds for the chosen type; it times both the destroy and the fade delay.
    /// </summary>
    private float timer;

    /// <summary>
    /// Must be called right after instantiation, because the lifetime and destruction are only set
    /// here.
    /// </summary>
    public void SetText(string text, FloatingTextManager.TextType type)
    {
        // Outside gameplay the method returns before any styling, tweening or timed destroy
        // happens.
        if (!SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay()) return;

        string newText = text;
        int value = 0;
        // Moves this object to the front of its parent's child list.
        transform.SetAsFirstSibling();
        // Numeric types need integer text, because int.Parse throws a FormatException on anything
        // else and stops the method. None has no case, so no destroy is scheduled and the fade
        // delay uses timer's current value.
        switch (type)
        {
            case FloatingTextManager.TextType.DamageIn:
                // DamageIn parses the value but keeps the prefab's font size; only the colour and
                // lifetime change.
                value = int.Parse(text);
                newText = CheckValue(value);
                timer = 1.5f;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorDamageIn;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.DamageOut:
                value = int.Parse(text);
                // The parsed amount only chooses the font size; the label still shows the original
                // text.
                newText = CheckValue(value);
                timer = 1.5f;
                damageText.fontSize = int.Parse(newText);
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorDamageOut;
                Destroy(gameObject, timer);
                break;

            case FloatingTextManager.TextType.HealOverTime:
                value = int.Parse(text);
                newText = CheckValue(value);
                // Over-time ticks live 1 second, shorter than the 1.5 seconds of one-off damage
                // and heals.
                timer = 1f;
                damageText.fontSize = int.Parse(newText);
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorHealOverTime;
                Destroy(gameObject, timer);
                break;

            case FloatingTextManager.TextType.Heal:
                value = int.Parse(text);
                newText = CheckValue(value);
                timer = 1.5f;
                damageText.fontSize = int.Parse(newText);
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorHeal;
                Destroy(gameObject, timer);
                break;

            case FloatingTextManager.TextType.DamageOverTime:
                value = int.Parse(text);
                newText = CheckValue(value);
                timer = 1f;
                damageText.fontSize = int.Parse(newText);
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorDamageOverTime;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.Stun:
                // Status types skip parsing, so their text can be any word; they use a fixed size
                // of 30 and a 2 second lifetime.
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorStun;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.AttackUp:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorAttackUp;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.AttackDown:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorAttackDown;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.ArmorUp:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorArmorUp;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.ArmorDown:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorArmorDown;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.SpeedUp:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorSpeedUp;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.SpeedDown:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorSpeedDowm;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.Ovveride:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorOverride;
                Destroy(gameObject, timer);
                break;
            case FloatingTextManager.TextType.Muted:
                timer = 2f;
                damageText.fontSize = 30;
                damageText.color = SingletonMonoBehaviour<FloatingTextManager>.Instance.ColorMuted;
                Destroy(gameObject, timer);
                break;
        }
        damageText.text = text;
        // Random offset in local space: x from -1 to 1, y from 1.2 to 1.5, so labels go up and
        // spread sideways.
        float x = Random.Range(-1f, 1f);
        float y = Random.Range(1.2f, 1.5f);
        // Drifts from the current local position to the offset over 0.4 seconds.
        LeanTween.moveLocal(transformText.gameObject, new Vector3(x, y, 0f), 0.4f).setEase(LeanTweenType.easeInSine).setFrom(transformText.localPosition);
        // Fades from alpha 1 to 0 in 0.1 seconds, starting halfway through the lifetime. For
        // example, a 1.5 second Heal starts fading at 0.75 seconds and is destroyed at 1.5.
        LeanTween.alpha(transformText, 0f, 0.1f).setDelay(timer / 2f).setFrom(new Vector3(1f, 1f, 1f));
    }

    /// <summary>
    /// Maps an amount to a font size string, which callers parse back to an int. For example, 750
    /// gives "35".
    /// </summary>
    private string CheckValue(int value)
    {
        string result = string.Empty;
        if (value >= 1 && value <= 500)
        {
            result = "30";
        }
        else if (value >= 501 && value <= 1000)
        {
            result = "35";
        }
        else if (value >= 1001 && value <= 5000)
        {
            result = "40";
        }
        else if (value >= 5001 && value <= 10000)
        {
            result = "45";
        }
        else if (value >= 10000)
        {
            result = "55";
        }
        else
        {
            result = "30";
        }

        return result;
    }
}
