/// <summary>
/// Subscriber told when a friend's relation level changes or its progress moves.
/// </summary>
public interface IRelationSubscriber : ISubscriber
{
    void OnRelationChanged(string friendId, RelationLevel oldRelationLevel, RelationLevel newRelationLevel);

    void OnRelationProgressChanged(string friendId, RelationInfo relationProgress);
}
