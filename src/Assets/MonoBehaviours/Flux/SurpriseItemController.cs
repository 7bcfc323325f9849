using UnityEngine;

/// <summary>
/// A surprise item lying in a room: collected once the player has touched it as many times as ReInitialize asked,
/// it does its SurpriseItem's action and goes back to the pool.
/// </summary>
public class SurpriseItemController : MonoBehaviour
{
    private const int CollectReasonId = 4402000;

    public SurpriseItemType ItemType;

    private int remainingTouches;

    public void ReInitialize(int touchCount)
    {
        remainingTouches = touchCount;
    }

    private void OnClick()
    {
        if (remainingTouches <= 0)
        {
            return;
        }

        if (--remainingTouches > 0)
        {
            return;
        }

        var actionParameter = ManagerBase<HouseManager>.Instance.CollectSurpriseItem(this);
        if (actionParameter != null)
        {
            actionParameter.AffectAll(true, CollectReasonId, (int)ItemType);
        }

        ObjectPool.Recycle(gameObject);
    }
}
