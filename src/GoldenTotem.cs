/*
 * Shows golden-disc progress as a fill bar inside a totem, tinted in the color of the character
 * who is currently scoring. Start removes the object outside golden-disc matches. Otherwise
 * InitColors builds the fill record and resets it to an empty golden tint. SetPlayerTime eases the
 * fill toward a time-to-goal ratio, flashes when the scoring character changes and pulses while
 * the fill rises. WinRound overfills it and plays the win effect. Update only fades the emission
 * flash that those two methods start, and UpdateFillPositions turns the fill amount into scale,
 * position and visibility.
 */
using UnityEngine;

public class GoldenTotem : MonoBehaviour
{
    public Transform fillTransform;
    public GameObject winPFX;
    public ParticleSystem fillPFX;
    public ParticleSystem.MainModule fillPFXMain;
    public ParticleSystem.EmissionModule fillPFXEmission;

    GoldenTotemFill totemFill;
    /// <summary>
    /// No character has ID -1, so the first SetPlayerTime call with a valid ID always takes the
    /// flash branch.
    /// </summary>
    int lastCharacterID = -1;
    Color flashTargetColor;
    Color emptyDefaultColor;
    float flashTimer;
    /// <summary>
    /// Length of the emission flash in seconds, shared by every totem.
    /// </summary>
    static float flashDuration = 0.3f;

    void Start()
    {
        if (Singleton<SettingsManager>.Instance.matchType != SettingsManager.MatchType.GoldenDisc)
        {
            Destroy(gameObject);
            return;
        }

        winPFX.SetActive(false);

        // The modules are cached here, after the golden-disc check, so destroyed totems never
        // touch their particle systems.
        fillPFXMain = fillPFX.main;
        fillPFXEmission = fillPFX.emission;
        fillPFX.gameObject.SetActive(false);

        InitColors();
    }

    void Update()
    {
        if (flashTimer > 0)
        {
            flashTimer -= Time.deltaTime;
            // The lerp starts from the current emission each frame, so the pull toward
            // flashTargetColor compounds as flashTimer / flashDuration falls. Color.Lerp clamps
            // its weight, so the frame where flashTimer dips below zero still gives a valid color.
            totemFill.renderer.material.SetColor("_EmissionColor", Color.Lerp(flashTargetColor, totemFill.renderer.material.GetColor("_EmissionColor"), Easing.EaseOut(flashTimer / flashDuration)));
        }
    }

    public void InitColors()
    {
        // Rebuilds the fill record on every call, so the fill always restarts empty.
        totemFill = new GoldenTotemFill
        {
            transform = fillTransform,
            renderer = fillTransform.GetComponent<Renderer>(),
            fillAmount = 0
        };

        // Lightens the golden disc color by 0.25 per channel. Unity's Color addition does not
        // clamp, so (1, 0.8, 0.2) becomes (1.25, 1.05, 0.45).
        Color baseColor = Singleton<GameManager>.Instance.goldenDiscColor + new Color(0.25f, 0.25f, 0.25f);


        totemFill.renderer.material.color = baseColor;
        // Dim glow: the base color scaled by 0.05 converted to gamma space.
        totemFill.renderer.material.SetColor("_EmissionColor", baseColor * Mathf.LinearToGammaSpace(0.05f));

        totemFill.fillAmount = 0;
        UpdateFillPositions();

        fillPFX.gameObject.SetActive(false);
    }

    public void SetPlayerTime(int characterID, float playerTime, float playerGoal)
    {
        // UpdateFillPositions at the end sets the final visibility for this call from the new
        // fillAmount.
        if (totemFill.fillAmount == 0 && playerTime > 0)
        {
            totemFill.transform.gameObject.SetActive(true);
        }
        else if (playerTime == 0)
        {
            totemFill.transform.gameObject.SetActive(false);
        }

        float oldAmount = totemFill.fillAmount;

        // Eases toward the clamped ratio at rate deltaTime * 10. At 60 fps a step covers about
        // 0.167 of the gap, so a fill going from 0 toward 0.6 reaches about 0.1 in one frame.
        totemFill.fillAmount = Mathf.Lerp(totemFill.fillAmount, Mathf.Clamp01(playerTime / playerGoal), Time.deltaTime * 10f);

        Color playerColor = Singleton<GameManager>.Instance.characterColors[characterID][0];

        // A new scorer snaps the base color and sets white emission. It then arms the Update fade
        // toward that character's dim glow.
        if (characterID != lastCharacterID)
        {
            totemFill.renderer.material.color = playerColor;
            totemFill.renderer.material.SetColor("_EmissionColor", Color.white);

            flashTargetColor = playerColor * Mathf.LinearToGammaSpace(0.05f);

            flashTimer = flashDuration;
        }
        else if (totemFill.fillAmount > oldAmount)
        {
            float mag = Mathf.Clamp01(playerTime / playerGoal);
            // Pulses once per second while the fill grows. The factor swings between 1 - 0.6 * mag
            // and 1, so at mag 0.5 the color dims to 0.7 and back.
            totemFill.renderer.material.color = playerColor * (1f - (mag * 0.3f) + (mag * 0.3f) * Mathf.Cos(Mathf.PI * Time.time * 2f));
        }

        lastCharacterID = characterID;

        UpdateFillPositions();
    }

    public void WinRound(int characterID)
    {
        winPFX.SetActive(true);
        var main = winPFX.GetComponent<ParticleSystem>().main;
        main.startColor = Singleton<GameManager>.Instance.characterColors[characterID][0];
        main = winPFX.transform.Find("WinDebris").GetComponent<ParticleSystem>().main;
        main.startColor = Singleton<GameManager>.Instance.characterColors[characterID][0];

        // Just over full, giving a z scale of about 1.011.
        totemFill.fillAmount = 1.012f;
        UpdateFillPositions();

        // Same white flash as SetPlayerTime. Update fades it toward whatever flashTargetColor was
        // last set.
        totemFill.renderer.material.SetColor("_EmissionColor", Color.white);
        flashTimer = flashDuration;
    }

    void UpdateFillPositions()
    {
        if (totemFill.fillAmount == 0)
        {
            totemFill.transform.gameObject.SetActive(false);
        }
        else
        {
            totemFill.transform.gameObject.SetActive(true);
        }

        // Width stays at 1.01. Depth follows the fill, and the position shifts by half of it along
        // -z, so fill 0.5 gives a z scale of 0.4995 at z -0.25.
        totemFill.transform.localScale = new Vector3(1.01f, 1.01f, totemFill.fillAmount * 0.999f);
        totemFill.transform.localPosition = new Vector3(0, 0, -(totemFill.fillAmount * 0.5f));
    }
}
