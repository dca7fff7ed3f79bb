/*
 * Drives a seven-dot pager strip centred on the current item. Dots sit in slots 30 units apart;
 * the centre dot is opaque, and its neighbours fade with distance and with whether items exist on
 * that side. Show and the Jump methods snap the layout through InitDots. MoveLeft and MoveRight
 * settle all tweens, snap to the old index, step the index by one and slide the row one slot with
 * DOTween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIDotNavigation : MonoBehaviour
{
    /// <summary>
    /// Needs at least seven images, because slots 0 to 6 are addressed directly and slot 3 is the
    /// centre.
    /// </summary>
    public Image[] dots;
    public Image cross;
    [SerializeField]
    int index;
    [SerializeField]
    int numDots;
    public Sprite dot;
    public Sprite empty;

    static float dotMargin = 30f;
    static float moveDur = 0.15f;
    static float halfAlpha = 0.4f;
    static float quarterAlpha = 0.2f;
    static Ease ease = Ease.OutSine;

    void Start()
    {
        cross.color = cross.color.SetAlpha(0f);
    }

    public void Show(int numDots, int index)
    {
        this.numDots = numDots;
        this.index = index;
        gameObject.SetActive(true);
	// With one item or none, every dot is made transparent and no layout is applied.
	if (numDots <= 1) {
            for (int i = 0; i < dots.Length; i++)
            {
                dots[i].color = dots[i].color.SetAlpha(0f);
            }
	    return;
	}
        InitDots();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void FlashCross()
    {
        // Finishing a running flash lets repeated calls restart from transparent, and each flash
        // takes 0.1 s in and 0.1 s out.
        cross.DOComplete();
        cross.color = cross.color.SetAlpha(0f);
        DOTween.Sequence()
            .Append(cross.DOFade(1f, 0.1f))
            .Append(cross.DOFade(0f, 0.1f));
    }

    void InitDots()
    {
        // Example with numDots 5: index 0 gives slots 1 and 2 alpha 0, slot 4 alpha 0.4 and slot 5
        // alpha 0.2, and index 4 mirrors this. Slots 0 and 6 stay hidden as spares for the slides.
        dots[0].color = dots[0].color.SetAlpha(0f);
        dots[1].color = dots[1].color.SetAlpha(index > 1 ? quarterAlpha : 0f);
        dots[2].color = dots[2].color.SetAlpha(index > 0 ? halfAlpha : 0f);
        dots[3].color = dots[3].color.SetAlpha(1f);
        dots[4].color = dots[4].color.SetAlpha(index < numDots - 1 ? halfAlpha : 0f);
        dots[5].color = dots[5].color.SetAlpha(index < numDots - 2 ? quarterAlpha : 0f);
        dots[6].color = dots[6].color.SetAlpha(0f);

        dots[0].rectTransform.localPosition = new Vector2(-dotMargin * 3f, 0f);
        dots[1].rectTransform.localPosition = new Vector2(-dotMargin * 2f, 0f);
        dots[2].rectTransform.localPosition = new Vector2(-dotMargin, 0f);
        dots[3].rectTransform.localPosition = new Vector2(0f, 0f);
        dots[4].rectTransform.localPosition = new Vector2(dotMargin, 0f);
        dots[5].rectTransform.localPosition = new Vector2(dotMargin * 2f, 0f);
        dots[6].rectTransform.localPosition = new Vector2(dotMargin * 3f, 0f);

        // The slot standing for item 0 uses the empty sprite: slot 3 at index 0, slot 2 at index 1
        // and slot 1 at index 2.
        dots[0].sprite = dot;
        dots[1].sprite = index == 2 ? empty : dot;
        dots[2].sprite = index == 1 ? empty : dot;
        dots[3].sprite = index == 0 ? empty : dot; 
    }


    public void MoveLeft()
    {
        // DOComplete jumps running fades and moves to their end values, so they cannot keep
        // writing over the snapped layout.
        CompleteTweens();
        InitDots();
        Mathf.Clamp(index--, 0, this.numDots - 1);
        // Slots 0 to 5 tween to the alpha and x of the slot to their right, which makes slot 2 the
        // centre. Going from index 3 of 5 to index 2, slots 0 and 4 fade to 0.2.
        dots[0].DOFade(index > 1 ? quarterAlpha : 0f, moveDur).SetEase(ease);
        dots[1].DOFade(index > 0 ? halfAlpha : 0f, moveDur).SetEase(ease);
        dots[2].DOFade(1f, moveDur).SetEase(ease);
        dots[3].DOFade(index < numDots - 1 ? halfAlpha : 0f, moveDur).SetEase(ease);
        dots[4].DOFade(index < numDots - 2 ? quarterAlpha : 0f, moveDur).SetEase(ease);
        dots[5].DOFade(0f, moveDur).SetEase(ease);

        dots[0].rectTransform.DOLocalMoveX(-dotMargin * 2f, moveDur).SetEase(ease);
        dots[1].rectTransform.DOLocalMoveX(-dotMargin, moveDur).SetEase(ease);
        dots[2].rectTransform.DOLocalMoveX(0f, moveDur).SetEase(ease);
        dots[3].rectTransform.DOLocalMoveX(dotMargin, moveDur).SetEase(ease);
        dots[4].rectTransform.DOLocalMoveX(dotMargin * 2f, moveDur).SetEase(ease);
        dots[5].rectTransform.DOLocalMoveX(dotMargin * 3f, moveDur).SetEase(ease);

        // Sprites switch at once rather than tweening, by the same item-0 rule as InitDots.
        dots[0].sprite = index == 2 ? empty : dot;
        dots[1].sprite = index == 1 ? empty : dot;
        dots[2].sprite = index == 0 ? empty : dot; 
        dots[3].sprite = dot;
    }

    public void MoveRight()
    {
        CompleteTweens();
        InitDots();
        Mathf.Clamp(index++, 0, this.numDots - 1);

        // Mirror of MoveLeft: slots 1 to 6 take the alpha and x of the slot to their left, slot 4
        // becomes the centre and slot 0 stays a hidden spare.
        dots[1].DOFade(0f, moveDur).SetEase(ease);
        dots[2].DOFade(index > 1 ? quarterAlpha : 0f, moveDur).SetEase(ease);
        dots[3].DOFade(index > 0 ? halfAlpha : 0f, moveDur).SetEase(ease);
        dots[4].DOFade(1f, moveDur).SetEase(ease);
        dots[5].DOFade(index < numDots - 1 ? halfAlpha : 0f, moveDur).SetEase(ease);
        dots[6].DOFade(index < numDots - 2 ? quarterAlpha : 0f, moveDur).SetEase(ease);

        dots[1].rectTransform.DOLocalMoveX(-dotMargin * 3f, moveDur).SetEase(ease);
        dots[2].rectTransform.DOLocalMoveX(-dotMargin * 2f, moveDur).SetEase(ease);
        dots[3].rectTransform.DOLocalMoveX(-dotMargin, moveDur).SetEase(ease);
        dots[4].rectTransform.DOLocalMoveX(0f, moveDur).SetEase(ease);
        dots[5].rectTransform.DOLocalMoveX(dotMargin, moveDur).SetEase(ease);
        dots[6].rectTransform.DOLocalMoveX(dotMargin * 2f, moveDur).SetEase(ease);
    }

    public void JumpToStart()
    {
        this.index = 0;
        CompleteTweens();
        InitDots();
    }

    public void JumpToEnd(int endIndex)
    {
        // The index is stored as given, and InitDots reads it as a position from 0 to numDots - 1.
        this.index = endIndex;
        CompleteTweens();
        InitDots();
    }

    void CompleteTweens()
    {
        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].DOComplete();
            dots[i].rectTransform.DOComplete();
        }
    }
}
