/*
 * Shows three progress bars (friend, romance and enemy) for one friend's relation. Init with a
 * non-empty id fetches the RelationInfo from VisitManager and hides the object when there is none.
 * Otherwise it calls the base Init and fills the bars. Start repeats this for an id set in the
 * inspector. Progress change events for the same friend replace the info and refresh the bars,
 * while level change events are ignored.
 */
using UnityEngine;

public class RelationProgressUI : SubscriberBase, IRelationSubscriber
{
    [SerializeField]
    private UIProgressBar enemyBar;

    [SerializeField]
    private UIProgressBar friendBar;

    [SerializeField]
    private string friendId;

    private RelationInfo relationInfo;

    [SerializeField]
    private UIProgressBar romanceBar;

    public void Init(string fId)
    {
        if (string.IsNullOrEmpty(fId))
        {
            return;
        }

        friendId = fId;
        relationInfo = ManagerBase<VisitManager>.Instance.GetFriendRelationInfo(friendId, false);

        if (relationInfo == null)
        {
            gameObject.SetActive(false);

            return;
        }

        base.Init();
        Refresh();
    }

    private void Refresh()
    {
        // Each bar takes the progress value reported for its own relation type.
        friendBar.value = relationInfo.GetProgressForType(RelationType.Friend);
        romanceBar.value = relationInfo.GetProgressForType(RelationType.Romance);
        enemyBar.value = relationInfo.GetProgressForType(RelationType.Enemy);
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
    }

    public void OnRelationProgressChanged(string fId, RelationInfo relationProgress)
    {
        if (friendId == fId)
        {
            relationInfo = relationProgress;
            Refresh();
        }
    }
}
