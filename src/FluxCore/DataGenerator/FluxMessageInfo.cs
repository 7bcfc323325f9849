namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A message as the server keeps it: who sent it to whom (game ids, "playerId.appId"), its kind, when it was
    /// sent (seconds since 1970) and, for the receiver, whether it was claimed.
    /// </summary>
    public class FluxMessageInfo : FluxMessageBase
    {
        public string Id;
        public string senderId;
        public string receiverId;
        public FluxMessageType MessageType;
        public long Timestamp;
        public MessageState State;
    }
}
