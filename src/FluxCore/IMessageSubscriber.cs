/*
 * Lets a subscriber hear about messages that arrive from other players and about messages this
 * player sends.
 */
using System.Collections.Generic;
using FluxCore.DataGenerator;

namespace FluxCore
{
    public interface IMessageSubscriber : ISubscriber
    {
        // New messages received from other players.
        void MessageArrived(List<FluxMessageInfo> messageList);

        void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType);
    }
}
