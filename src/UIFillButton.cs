/*
 * Shows a hold-to-fill prompt in one of two looks, a gamepad button or a keyboard key, each made
 * of a fill image and a border. InitButtonPrompt picks the look from whether the player has a
 * valid joystick. SetFill then drives the fill amount, the colour, a small press punch and a
 * looping charge sound. Flash plays a colour and scale burst, particles and an optional one-shot
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Rewired;
using FMODUnity;
using FMOD.Studio;

public class UIFillButton : MonoBehaviour
{
    public Image fillButton;
    public Image fillKey;

    public Image borderButton;
    public Image borderKey;

    public string onFlashSFX = string.Empty;

    public ButtonPrompt buttonPrompt;

    public Color emptyColor;
    public Color fillColor;
    public Color flashColor;
    public ParticleSystem fillPFX;

    /// <summary>
    /// Fill amount from the previous SetFill call, used to detect the step up from zero that starts
    /// the charge loop.
    /// </summary>
    float prevAmt;
    /// <summary>
    /// Scale captured in Awake and restored on enable, so a punch cut short by disabling does not
    /// leave the prompt resized.
    /// </summary>
    Vector3 initScale;

    EventInstance fillSFXEvent;

    public void Awake()
    {
        initScale = transform.localScale;
    }

    void OnEnable()
    {
        transform.localScale = initScale;
    }

    public void InitButtonPrompt(Rewired.Player rewiredPlayer, string action = null)
    {
        if (this.buttonPrompt != null)
        {
            this.buttonPrompt.Init(rewiredPlayer, action);

            if (Singleton<GameManager>.Instance.DoesPlayerHaveValidJoystick(rewiredPlayer))
            {
                this.fillButton.gameObject.SetActive(true);
                this.borderButton.gameObject.SetActive(true);
                this.fillKey.gameObject.SetActive(false);
                this.borderKey.gameObject.SetActive(false);
                this.fillKey.color = emptyColor;
                this.borderKey.color = emptyColor;
            }
            else
            {
                this.fillButton.gameObject.SetActive(false);
                this.borderButton.gameObject.SetActive(false);
                this.fillKey.gameObject.SetActive(true);
                this.borderKey.gameObject.SetActive(true);
                this.fillKey.color = emptyColor;
                this.borderKey.color = emptyColor;
            }
        }
    }

    public void SetFill(float amt)
    {
        // Expects amt from 0 to 1. A rise from exactly 0 creates and starts the loop, and reaching
        // exactly 0 or 1 stops it with a fade-out and releases it.
        if (prevAmt == 0f && amt > 0f)
        {
            fillSFXEvent = Singleton<AudioManager>.Instance.CreateLoop("event:/ui/charge_up", null);
            if (fillSFXEvent.isValid())
            {
                fillSFXEvent.start();
            }
        }
        Singleton<AudioManager>.Instance.SetEventInstanceParameter(fillSFXEvent, "retrieveCharge", amt);
        if (amt == 0f || amt == 1f)
        {
            if (fillSFXEvent.isValid())
            {
                fillSFXEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                fillSFXEvent.release();
            }
        }

        if (this.fillButton != null)
        {
            // Both fill images are updated whichever look is active, so both checks can fire on
            // one call. The second DOComplete and reset then restart a single punch, a brief 5%
            // shrink over 0.2 s.
            if (this.fillButton.fillAmount == 0f && amt > 0f)
            {
                transform.DOComplete();
                transform.localScale = initScale;
                transform.DOPunchScale(Vector3.one * -0.05f, 0.2f, 2, 0f);
            }

            this.fillButton.fillAmount = amt;
            // The colour tracks progress, so amt 0.5 gives the midpoint between emptyColor and
            // fillColor.
            this.fillButton.color = Color.Lerp(emptyColor, fillColor, amt);

            if (amt > 0f)
            {
                this.borderButton.color = fillColor;
            }
            else
            {
                this.borderButton.color = emptyColor;
                if (fillSFXEvent.isValid())
                {
                    fillSFXEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                }
            }
        }
        if (this.fillKey != null)
        {
            if (this.fillKey.fillAmount == 0f && amt > 0f)
            {
                transform.DOComplete();
                transform.localScale = initScale;
                transform.DOPunchScale(Vector3.one * -0.05f, 0.2f, 2, 0f);
            }

            this.fillKey.fillAmount = amt;
            this.fillKey.color = Color.Lerp(emptyColor, fillColor, amt);

            if (amt > 0f)
            {
                this.borderKey.color = fillColor;
            }
            else
            {
                this.borderKey.color = emptyColor;
            }
        }

        prevAmt = amt;
    }

    public void Flash()
    {
        if (this.fillKey != null && this.borderKey != null)
        {
            fillKey.transform.DOComplete();

            // From() makes the colour start at flashColor and ease back to the current colour over
            // 0.25 s.
            fillKey.DOColor(flashColor, 0.25f).SetEase(Ease.InQuad).From();
            borderKey.DOColor(flashColor, 0.25f).SetEase(Ease.InQuad).From();
            // Scale is reset to one before the punch so that repeated flashes do not build on each
            // other.
            fillKey.transform.localScale = Vector3.one;
            fillKey.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 2, 0f);
        }
        if (this.fillButton != null && this.borderButton != null)
        {
            fillButton.transform.DOComplete();

            fillButton.DOColor(flashColor, 0.25f).SetEase(Ease.InQuad).From();
            borderButton.DOColor(flashColor, 0.25f).SetEase(Ease.InQuad).From();
            fillButton.transform.localScale = Vector3.one;
            fillButton.transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 2, 0f);
        }
        if (this.fillPFX != null)
        {
            this.fillPFX.Play();
        }

        if (!string.IsNullOrEmpty(this.onFlashSFX))
        {
            Singleton<AudioManager>.Instance.PlayOneShot(this.onFlashSFX);
        }
    }
    void OnDisable()
    {
        // A charge loop still running when the prompt is disabled is handed to AudioManager to
        // stop.
        if (fillSFXEvent.isValid())
        {
            Singleton<AudioManager>.Instance.StopLooping(fillSFXEvent,true);
        }
    }
}
