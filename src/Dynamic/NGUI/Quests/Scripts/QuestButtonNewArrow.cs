/*
 * Runs the new-quest arrow through three tween groups on this object: the show group on start, the
 * effect group after OnAppearComplete, and the hide group on HideArrow or on the first click or
 * touch. OnHideComplete then destroys the arrow.
 */
using UnityEngine;

public class QuestButtonNewArrow : MonoBehaviour
{
    private bool isDestroying;

    public int EffectTweenGroup;
    public int HideTweenGroup;

    public int ShowTweenGroup;

    /// <summary>
    /// Holds every UITweener on this object, cached in Start; the groups are filtered from it, so
    /// HideArrow needs Start to have run.
    /// </summary>
    private UITweener[] tweeners;

    public void HideArrow()
    {
        tweeners.FilterByGroup(EffectTweenGroup).Stop();
        tweeners.FilterByGroup(HideTweenGroup).PlayForward();
    }

    /// <summary>
    /// Switches from the show tweens to the effect tweens.
    /// </summary>
    public void OnAppearComplete()
    {
        tweeners.FilterByGroup(ShowTweenGroup).Stop();
        tweeners.FilterByGroup(EffectTweenGroup).PlayForward();
    }

    public void OnHideComplete()
    {
        Destroy(gameObject);
    }

    private void Start()
    {
        tweeners = GetComponents<UITweener>();
        tweeners.FilterByGroup(ShowTweenGroup).PlayForward();
    }

    private void Update()
    {
        if (isDestroying)
            return;

        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            HideArrow();
            // Stops further input from calling HideArrow again.
            isDestroying = true;
        }
    }
}
