/*
 * Context-menu helper that builds one collectible drop widget for the configured id and places it
 * at its parent's origin.
 */
using UnityEngine;

public class CreateCollectibleDropHelper : MonoBehaviour
{
    [SerializeField]
    private int dropId = 183;

    [ContextMenu("Create Collectible Drop")]
    public void CreateCollectibleDrop()
    {
        // An unknown id only logs an error, and nothing is created.
        if (!ManagerBase<CollectibleItemManager>.Instance.DoesItemExists(dropId))
        {
            Debug.LogError("No Drop item with id: " + dropId);
            return;
        }
        // The drop is given a possibility of 100 and a size of 220 by 220.
        UIDropControl _drop = UIDropFactory.Create(new Drop() { Id = dropId, Possibility = 100 }, 0, 0).SetSize(new Vector2(220, 220));
        _drop.name = "CreatedCollectibleDrop -- Test";
        _drop.transform.localPosition = Vector3.zero;
    }
}
