/*
 * Animates up or down arrows beside a NeedsUI when its need changes by a non-tick delta of at
 * least 5. Start collects the child objects under each root as arrows and caches their tweens.
 * NeedRefreshed picks the direction from the sign of the delta. It starts a coroutine that shows a
 * number of arrows derived from the delta's size, slides and scales them in, then scales them out
 * and hides them. While either routine runs, further changes are ignored, so only one arrow
 * animation plays at a time.
 */
using System.Collections.Generic;

using FluxCore;

using UnityEngine;

public class NeedsUIChangeArrowControl : BaseUI, INeedSubscriber
{
    /// <summary>
    /// Filled in Start from the root's children in hierarchy order; the first entries are the ones
    /// shown first.
    /// </summary>
    private readonly List<GameObject> decreaseArrows = new List<GameObject>();

    private readonly List<GameObject> increaseArrows = new List<GameObject>();

    [SerializeField]
    private GameObject needDecreasedRoot;

    [SerializeField]
    private GameObject needIncreasedRoot;

    /// <summary>
    /// Delta used by the Simulate Need Increase context menu entry.
    /// </summary>
    [SerializeField]
    private float simulateDelta = 1000f;

    private bool decreaseArrowTweenIsPlaying;
    private bool increaseArrowTweenIsPlaying;
    private NeedsUI needsUI;

    private TweenScale NeedDecreasedTweenScale { get; set; }

    private TweenPosition NeedDecreasedTweenPosition { get; set; }

    private TweenScale NeedIncreasedTweenScale { get; set; }

    private TweenPosition NeedIncreasedTweenPosition { get; set; }

    [ContextMenu("Simulate Need Increase")]
    public void SimulateNeedIncrease()
    {
        // Goes through the normal NeedRefreshed path, so the delta must reach 5 and the name
        // checks still apply.
        this.NeedRefreshed(NeedManager.Instance.GetNeedDetails(needsUI.needName), simulateDelta, false);
    }

    private void HideAllDecreaseArrows()
    {
        foreach (GameObject g in decreaseArrows)
        {
            g.SetActive(false);
        }
    }

    private void HideAllIncreaseArrows()
    {
        foreach (GameObject g in increaseArrows)
        {
            g.SetActive(false);
        }
    }

    private int HowManyArrowsToShow(float needDelta)
    {
        // Truncates the absolute delta to an int and maps it through
        // NeedManager.CalculateNeedState, never returning fewer than one arrow; for example, -12.7
        // is looked up as 12.
        return Mathf.Max(1, NeedManager.CalculateNeedState((int)Mathf.Abs(needDelta)));
    }

    private void ShowDecreaseArrows(int quantity)
    {
        this.HideAllDecreaseArrows();

        // Capped by the number of arrows, so a larger request simply shows them all.
        int arrowQuantity = Mathf.Min(decreaseArrows.Count, quantity);
        for (int i = 0; i < arrowQuantity; i++)
        {
            decreaseArrows[i].SetActive(true);
        }
    }

    private System.Collections.IEnumerator ShowDecreaseArrowsRoutine(int arrowQuantity)
    {
        // If a routine is already running, this call ends without doing anything.
        if (decreaseArrowTweenIsPlaying) yield break;

        decreaseArrowTweenIsPlaying = true;
        ShowDecreaseArrows(arrowQuantity);
        NeedDecreasedTweenPosition.ResetToBeginning();
        NeedDecreasedTweenPosition.PlayForward();
        NeedDecreasedTweenScale.PlayForward();

        // Scaling out starts 0.2 s before the slide ends. With a 1 s slide and a 0.3 s scale, the
        // reverse starts at 0.8 s and the arrows are hidden at 1.1 s.
        yield return new WaitForSeconds(NeedDecreasedTweenPosition.duration - 0.2f);

        NeedDecreasedTweenScale.PlayReverse();

        yield return new WaitForSeconds(NeedDecreasedTweenScale.duration);

        HideAllDecreaseArrows();

        decreaseArrowTweenIsPlaying = false;
    }

    private void ShowIncreaseArrows(int quantity)
    {
        this.HideAllIncreaseArrows();

        // Increase arrows also start the need increase tutorial while the player is inside a
        // house.
        if (HouseManager.Instance.IsInHouse())
        {
            TutorialManager.Instance.StartTutorial(TutorialType.NeedIncreaseTutorial);
        }

        int arrowQuantity = Mathf.Min(increaseArrows.Count, quantity);
        for (int i = 0; i < arrowQuantity; i++)
        {
            increaseArrows[i].SetActive(true);
        }
    }

    private System.Collections.IEnumerator ShowIncreaseArrowsRoutine(int arrowQuantity)
    {
        if (increaseArrowTweenIsPlaying) yield break;

        increaseArrowTweenIsPlaying = true;
        ShowIncreaseArrows(arrowQuantity);
        NeedIncreasedTweenPosition.ResetToBeginning();
        NeedIncreasedTweenPosition.PlayForward();
        NeedIncreasedTweenScale.PlayForward();

        yield return new WaitForSeconds(NeedIncreasedTweenPosition.duration - 0.2f);

        NeedIncreasedTweenScale.PlayReverse();

        yield return new WaitForSeconds(NeedIncreasedTweenScale.duration);

        HideAllIncreaseArrows();

        increaseArrowTweenIsPlaying = false;
    }

    #region Monobeaviour Methods

    private void Start()
    {
        needsUI = GetComponentInParent<NeedsUI>();

        foreach (Transform arrow in needIncreasedRoot.transform)
        {
            increaseArrows.Add(arrow.gameObject);
        }

        NeedIncreasedTweenPosition = needIncreasedRoot.GetComponent<TweenPosition>();
        NeedIncreasedTweenScale = needIncreasedRoot.GetComponent<TweenScale>();
        // Reversing the scale tween at start leaves both roots collapsed until a change plays them
        // forward.
        NeedIncreasedTweenScale.PlayReverse();

        HideAllIncreaseArrows();

        foreach (Transform arrow in needDecreasedRoot.transform)
        {
            decreaseArrows.Add(arrow.gameObject);
        }

        NeedDecreasedTweenPosition = needDecreasedRoot.GetComponent<TweenPosition>();
        NeedDecreasedTweenScale = needDecreasedRoot.GetComponent<TweenScale>();
        NeedDecreasedTweenScale.PlayReverse();

        HideAllDecreaseArrows();

        // Init runs only after both arrow lists and all four tween references are set.
        Init();
    }

    #endregion

    #region NeedSubscriber members

    public void CancelSubscription()
    {
        if (NeedManager.IsManagerActive())
        {
            NeedManager.Instance.RemoveDelegate(this);
        }
    }

    public void NeedRefreshed(ActiveNeed aNeed, float delta, bool isTick)
    {
        if (aNeed == null)
        {
            LogManager.Instance.logError("aNeed cannot be null");
            return;
        }

        // There are no point to animate change arrow
        if (Mathf.Abs(delta) < 5f) return;

        // Only non-tick changes to this NeedsUI's own need animate; needsUI is set in Start, which
        // has to have run first.
        if (!isTick && needsUI.needName == aNeed.Need.Name)
        {
            // An opposite change that arrives during a running animation is dropped as well, not
            // queued.
            if (decreaseArrowTweenIsPlaying || increaseArrowTweenIsPlaying)
            {
                return;
            }

            if (delta > 0)
            {
                StartCoroutine(ShowIncreaseArrowsRoutine(HowManyArrowsToShow(delta)));
            }
            else
            {
                StartCoroutine(ShowDecreaseArrowsRoutine(HowManyArrowsToShow(delta)));
            }
        }
    }

    public void Subscribe()
    {
        NeedManager.Instance.AddDelegate(this);
    }

    #endregion
}
