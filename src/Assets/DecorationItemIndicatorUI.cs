/*
 * Serves as the base for indicator bubbles that float above a decoration: subclasses supply the
 * prefab path and decide in Refresh when to call Show or Hide. Start skips visit mode, waits until
 * the controller is ready and the frame has ended, skips do-it-yourself items that are not yet
 * complete, and then runs Init and Refresh. The bubble is visible only in the Action game state,
 * kept up to date through the GameManager StateChanged event.
 */
using System.Collections;
using com.calnero.xml;
using UnityEngine;

/// <summary>
/// This class shows an indicator bubble above a decoration item.
/// </summary>
public abstract class DecorationItemIndicatorUI : SubscriberBase, ISubscriber
{
    public DecorationItemController DecorationController;

    protected SpritePath currentSprite;
    protected GameObject indicatorBubble;

    protected abstract string PrefabPath { get; }

    public abstract void Refresh();

    /// <summary>
    /// Clears both fields so that the next Show always builds a new bubble.
    /// </summary>
    public void Hide()
    {
        if (indicatorBubble != null)
        {
            Destroy(indicatorBubble);
        }

        indicatorBubble = null;
        currentSprite = null;
    }

    /// <summary>
    /// Calling Show again with the same sprite keeps the existing bubble, and a different sprite
    /// replaces it. Nothing is shown when the prefab fails to load.
    /// </summary>
    protected void Show(SpritePath indicatorIcon)
    {
        if (indicatorBubble != null)
        {
            if (currentSprite == indicatorIcon)
            {
                return;
            }
            Destroy(indicatorBubble);
        }

        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        GameObject indicatorPrefab = Resources.Load<GameObject>(PrefabPath);
        if (indicatorPrefab == null)
        {
            return;
        }
        indicatorBubble = Instantiate(indicatorPrefab);
        indicatorBubble.transform.parent = transform;
        // Places the bubble at the top of the box collider: y = (size.y + 2 * center.y) / 2, so a
        // size of 2 with a center of 0.5 gives 1.5.
        indicatorBubble.transform.localPosition = new Vector3(0f, (boxCollider.bounds.size.y + 2 * boxCollider.center.y) * 0.5f, 0f);

        Vector3 spriteSize = indicatorBubble.GetComponent<SpriteRenderer>().bounds.size;
        Vector3 indicatorPosition = Camera.main.WorldToViewportPoint(indicatorBubble.transform.position + new Vector3(0f, spriteSize.y, 0f));
        // When the top of the bubble would sit above 90% of the viewport height, it is moved in
        // front of the collider, at just over half its depth, and lowered to the world height of
        // the 0.9 viewport line.
        if (indicatorPosition.y > 0.9f)
        {
            indicatorBubble.transform.localPosition = new Vector3(0f, 0f, boxCollider.bounds.size.z * 0.51f);
            indicatorBubble.transform.SetPositionY(Camera.main.ViewportToWorldPoint(new Vector2(indicatorPosition.x, 0.9f)).y);
        }

        // The icon goes on the SpriteRenderer of the prefab's first child.
        ManagerBase<AtlasManager>.Instance.SetSprite(indicatorBubble.transform.GetChild(0).GetComponent<SpriteRenderer>(), indicatorIcon, Vector2.one / 2, Vector2.one * 100f);

        // Applies the current game state at once, so a new bubble starts hidden outside the Action
        // state.
        OnStateChange(ManagerBase<GameManager>.Instance.GameState);
    }

    protected IEnumerator Start()
    {
        if (ManagerBase<VisitManager>.Instance.IsVisitMode())
        {
            yield break;
        }

        yield return new WaitUntil(() => DecorationController.isReady);

        yield return new WaitForEndOfFrame();

        if (DecorationController.decorationDetails.IsDoItYourselfItem && !DecorationController.isDIYComplete)
        {
            yield break;
        }

        Init();
        Refresh();
    }

    private void OnStateChange(GameStateKeys state)
    {
        if (indicatorBubble != null)
        {
            indicatorBubble.SetActive(state == GameStateKeys.Action);
        }
    }

    #region ISubscriber implements
    public void Subscribe()
    {
        ManagerBase<GameManager>.Instance.StateChanged += OnStateChange;
    }

    public void CancelSubscription()
    {
        if (ManagerBase<GameManager>.IsManagerActive())
        {
            ManagerBase<GameManager>.Instance.StateChanged -= OnStateChange;
        }
    }
    #endregion ISubscriber implements
}
