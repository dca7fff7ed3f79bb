/*
 * Fades its CanvasGroup from transparent to opaque over fadeInDuration each time the object is
 * enabled, finishing any earlier fade first so every fade starts at zero.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class UIFadeInOnEnable : MonoBehaviour
{
    CanvasGroup canvasGroup;
    public float fadeInDuration;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void OnEnable()
    {
        if (this.canvasGroup != null)
        {
            canvasGroup.DOComplete();
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1f, this.fadeInDuration);
        }
    }
}
