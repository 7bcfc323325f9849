/*
 * Shows the title of one friend's current relation level as a localized label. Init with a
 * non-empty id fetches the level from VisitManager and hides the object when there is none.
 * Otherwise it calls the base Init and sets the label key. Start repeats this for an id set in the
 * inspector. Relation change events for the same friend replace the level and refresh the label.
 */
using UnityEngine;

public class RelationTitleUI : SubscriberBase, IRelationSubscriber
{
    [SerializeField]
    private string friendId;

    [SerializeField]
    private LocalizedLabelUI friendshipLabelUi;

    private RelationLevel relationLevel;

    public void Init(string fId)
    {
        if (string.IsNullOrEmpty(fId))
        {
            return;
        }

        friendId = fId;
        relationLevel = ManagerBase<VisitManager>.Instance.GetCurrentRelationLevel(friendId);

        if (relationLevel == null)
        {
            gameObject.SetActive(false);

            return;
        }

        base.Init();
        Refresh();
    }

    private void Refresh()
    {
        friendshipLabelUi.SetLocalizationTextKey(relationLevel.Title);
    }

    private void Start()
    {
        if (string.IsNullOrEmpty(friendId))
        {
            return;
        }

        Init(friendId);
    }

    public void CancelSubscription()
    {
        if (ManagerBase<VisitManager>.IsManagerActive())
        {
            ManagerBase<VisitManager>.Instance.RemoveDelegate(this);
        }
    }

    public void Subscribe()
    {
        if (ManagerBase<VisitManager>.IsManagerActive())
        {
            ManagerBase<VisitManager>.Instance.AddDelegate(this);
        }
    }

    public void OnRelationChanged(string fId, RelationLevel oldRelationLevel, RelationLevel newRelationLevel)
    {
        if (friendId == fId)
        {
            relationLevel = newRelationLevel;
            Refresh();
        }
    }

    /// <summary>
    /// Progress changes do not alter the title, so they are ignored.
    /// </summary>
    public void OnRelationProgressChanged(string fId, RelationInfo relationProgress)
    {
    }
}
