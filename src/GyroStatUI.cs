/*
 * Drives a health and charge bar pair. Health jumps straight to its new fill while a trailing
 * effect bar catches up through self-restarting coroutines. Charge moves one step toward its
 * target on each call, and its colour shifts from red to yellow as it fills. Most updates are
 * skipped while the game is paused or the object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class GyroStatUI : MonoBehaviour
{
    [SerializeField]
    Image health;
    [SerializeField]
    Image charge;
    [SerializeField]
    Image healthEffect;
    [SerializeField]
    TextMeshProUGUI lblHP;
    [SerializeField]
    TextMeshProUGUI lblCP;
    /// <summary>
    /// Scales charge so that a fill of 1.0 shows as 100% and each downward step is at most
    /// timeScale/100.
    /// </summary>
    const float chargeRateCons = 100;

    public void RefreshFillAmount()
    {
        health.fillAmount = 1;
        charge.fillAmount = 1;
    }

    void OnEnable()
    {
        // Charge starts yellow on every enable until UpdateCharge recolours it.
        charge.color = new Color32(255, 255, 0, 255);
    }

    public void UpdateHealth(float val)
    {
        if (gameObject.activeInHierarchy)
        {
            if (!SingletonMonoBehaviour<GameplayManager>.Instance.IsPaused())
            {

                health.fillAmount = val;
                // On damage the effect bar lags above the health bar and drains; on healing it
                // rises at ten times the drain rate, 0.05 against 0.005 per step.
                if (healthEffect.fillAmount > val)
                {
                    StartCoroutine(DecreaseHealthFx(val));
                }
                else if (healthEffect.fillAmount <val)
                {
                    StartCoroutine(IncreaseHealthFx(val));
                }
         
            }
        }
    }

    /// <summary>
    /// Forces the bar and label to zero and drains the effect bar the same way as damage, but only
    /// when active and not paused.
    /// </summary>
    public void SetLose()
    {
        if (gameObject.activeInHierarchy)
        {
            if(!SingletonMonoBehaviour<GameplayManager>.Instance.IsPaused())
            {

            health.fillAmount = 0;
            if (healthEffect.fillAmount > 0)
            {
                StartCoroutine(DecreaseHealthFx(0));
            }
            lblHP.text = "0";
            }
        }
    }

    /// <summary>
    /// Negative health shows as 0, e.g. -12 displays "0"; nothing happens when no HP label is
    /// assigned.
    /// </summary>
    public void UpdateHealthText(int health)
    {
        if (lblHP != null)
        {
            int lbl = health;
            if (lbl <= 0)
            {
                lbl = 0;
            }
            lblHP.text = lbl.ToString();
        }
    }

    /// <summary>
    /// Each call moves one step. When rising it adds (val/100) times the time scale, so val 0.5
    /// adds 0.005 per call. When falling it moves toward val by at most timeScale/100, and when
    /// equal it sets the fill directly.
    /// </summary>
    public void UpdateCharge(float val)
    {
        if (!SingletonMonoBehaviour<GameplayManager>.Instance.IsPaused())
        {
            if (gameObject.activeInHierarchy && SingletonMonoBehaviour<UIManager>.Instance.GetGameplayUI.gameObject.activeInHierarchy)
            {
                float r = 255;
                if (charge.fillAmount < val)
                {
                    charge.fillAmount += (val / chargeRateCons) * Time.timeScale;
                    // The green channel follows the fill, so 0.4 gives green 102 and full gives
                    // 255 (yellow); Image clamps fillAmount to 0..1, keeping the byte in range.
                    r = 255 * charge.fillAmount;
                    charge.color = new Color32(255, System.Convert.ToByte(r), 0, 255);
                }
                else if (charge.fillAmount > val)
                {
                    charge.fillAmount = Mathf.MoveTowards(charge.fillAmount, val, Time.timeScale / chargeRateCons);
                    r = 255 * charge.fillAmount;
                    charge.color = new Color32(255, System.Convert.ToByte(r), 0, 255);
                }
                else
                {
                    charge.fillAmount = val;
                    r = 255 * charge.fillAmount;
                    charge.color = new Color32(255, System.Convert.ToByte(r), 0, 255);
                }

                if (lblCP != null)
                {
                    // Shows the fill as a rounded percentage, e.g. 0.456 gives "46%".
                    lblCP.text = Mathf.RoundToInt(charge.fillAmount * chargeRateCons) + "%";
                }
            }
        }
    }

    /// <summary>
    /// Each step waits one physics update, then lowers the effect bar by 0.005 times the time scale
    /// and restarts itself while it is still above val; going from 1 to 0.5 takes about 100 steps.
    /// </summary>
    IEnumerator DecreaseHealthFx(float val)
    {
        yield return new WaitForFixedUpdate();

        if (healthEffect.fillAmount > val)
        {
            float valTemp = val;
            healthEffect.fillAmount -= 0.005f * Time.timeScale;
            if (healthEffect.fillAmount > valTemp)
            {
                StartCoroutine(DecreaseHealthFx(valTemp));
            }
        }
        else
        {
            healthEffect.fillAmount = val;
        }
    }
    /// <summary>
    /// Mirrors DecreaseHealthFx at 0.05 per step, so a rise of 0.5 takes about 10 steps.
    /// </summary>
    IEnumerator IncreaseHealthFx(float val)
    {
        yield return new WaitForFixedUpdate();

        if (healthEffect.fillAmount < val)
        {
            float valTemp = val;
            healthEffect.fillAmount += 0.05f * Time.timeScale;
            if (healthEffect.fillAmount < valTemp)
            {
                StartCoroutine(IncreaseHealthFx(valTemp));
            }
        }
        else
        {
            healthEffect.fillAmount = val;
        }
    }
}
