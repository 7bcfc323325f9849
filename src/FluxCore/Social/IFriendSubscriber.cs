/*
 * Told by FriendManager of each friend added or removed.
 */
namespace FluxCore.Social
{
    public interface IFriendSubscriber : ISubscriber
    {
        void FriendAdded(FriendInfo friendInfo);

        void FriendRemoved(FriendInfo friendInfo);
    }
}
