/*
 * Keeps a local copy of the player's messages with friends. Once the client is active it reads the
 * whole mailbox and marks itself ready. After that it reads the mailbox again every refreshPeriod
 * seconds and passes only the messages newly received by the player to the MessageArrived
 * subscribers. Messages are matched by server id, so each is stored once; ids are held here in
 * "playerId.appId" form, while the server is given bare player ids. A sent message is stored only
 * after the server accepts it, and the MessageSent subscribers are then told.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using FluxServer;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// The messages (texts and gifts) the player sends to and receives from friends, kept by the server. Loaded once
    /// signed in, then the inbox is looked at every refreshPeriod seconds; subscribers hear of the messages that
    /// arrived and of those sent.
    /// </summary>
    public class MessageManager : BaseManager<MessageManager>
    {
        /// <summary>
        /// Seconds waited between mailbox reads, counted from when the previous read was started,
        /// not from when it was answered.
        /// </summary>
        public float refreshPeriod = 30f;

        private readonly List<FluxMessageInfo> messages = new List<FluxMessageInfo>();
        /// <summary>
        /// Subscribers are held as delegates, so calling AddDelegate twice for one subscriber makes
        /// it hear each event twice.
        /// </summary>
        private event Action<List<FluxMessageInfo>> MessageArrived;
        private event Action<FluxMessageBase, string, FluxMessageType> MessageSent;

        protected override IEnumerator InitializeManager()
        {
            yield return FluxManager.WaitForActivation();
            bool answered = false;
            // The first read fills the list, but its arrivals are not announced: messages already
            // in the mailbox at start are not passed on.
            Refresh(arrived => answered = true);
            yield return new WaitUntil(() => answered);
            SetManagerReady();
            SingletonComponent<LogManager>.Instance.log(messages.Count + " messages loaded", LogPriority.Medium, "MessageManager", "InitializeManager");
            // Runs for the life of the component; a read that fails only yields an empty arrival
            // list.
            while (true)
            {
                yield return new WaitForSeconds(refreshPeriod);
                Refresh(arrived =>
                {
                    if (arrived.Count > 0 && MessageArrived != null)
                    {
                        MessageArrived(arrived);
                    }
                });
            }
        }

        // Reads the player's mail from the server; onDone gets the received messages not known before.
        private void Refresh(Action<List<FluxMessageInfo>> onDone)
        {
            // A failed read still calls onDone, with an empty list, so the startup wait always
            // ends.
            SingletonComponent<FluxManager>.Instance.client.GetMessages(serverMessages =>
            {
                var arrived = new List<FluxMessageInfo>();
                foreach (FluxServerMessage serverMessage in serverMessages)
                {
                    // Messages already known are skipped, so one seen on an earlier read is
                    // neither stored twice nor announced again; its stored copy is not updated
                    // from later reads.
                    if (messages.Exists(m => m.Id == serverMessage.Id))
                    {
                        continue;
                    }
                    FluxMessageInfo message = ToMessageInfo(serverMessage);
                    messages.Add(message);
                    // Messages the player sent are stored too but are not counted as arrivals.
                    if (IsReceived(message))
                    {
                        arrived.Add(message);
                    }
                }
                onDone(arrived);
            }, error => onDone(new List<FluxMessageInfo>()));
        }

        public void SendMessage(FluxMessageBase message, string friendId, FluxMessageType messageType, Action<bool> callback)
        {
            // Refused before any server call; the callback still gets false.
            if (message == null || string.IsNullOrEmpty(friendId))
            {
                SingletonComponent<LogManager>.Instance.logError("message and friendId cannot be null", LogPriority.High, "MessageManager", "SendMessage");
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
            // Sender, id and timestamp are not set here; the state starts as NEW and the type goes
            // as its enum name.
            var serverMessage = new FluxServerMessage
            {
                ReceiverId = FriendIds.ToPlayerId(friendId),
                Type = messageType.ToString(),
                Context = message.MessageContext,
                State = MessageState.NEW.ToString()
            };
            SingletonComponent<FluxManager>.Instance.client.SendMessage(serverMessage, sent =>
            {
                if (sent)
                {
                    // Stored only once the server accepts the message; a failed send leaves the
                    // list unchanged.
                    messages.Add(ToMessageInfo(serverMessage));
                    if (MessageSent != null)
                    {
                        MessageSent(message, friendId, messageType);
                    }
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.logError(messageType + " to " + friendId + " not sent", LogPriority.High, "MessageManager", "SendMessage");
                }
                if (callback != null)
                {
                    callback(sent);
                }
            });
        }

        // Changes the state of a message the player received (a gift is claimed) on the server, then here.
        public void SetMessageState(FluxMessageInfo message, MessageState state, Action<bool> callback)
        {
            // The local state changes only after the server agrees, so a failure leaves both as
            // they were.
            SingletonComponent<FluxManager>.Instance.client.SetMessageState(message.Id, state.ToString(), done =>
            {
                if (done)
                {
                    message.State = state;
                }
                else
                {
                    SingletonComponent<LogManager>.Instance.logError("State of message " + message.Id + " not changed", LogPriority.High, "MessageManager", "SetMessageState");
                }
                if (callback != null)
                {
                    callback(done);
                }
            });
        }

        // The personal texts the player and the friend sent each other.
        public List<FluxMessageInfo> GetMessagesBetweenFriend(string friendId)
        {
            string friendPlayerId = FriendIds.ToPlayerId(friendId);
            // A personal message counts in either direction, and comparing player ids lets either
            // id form match.
            return messages.FindAll(m => m.MessageType == FluxMessageType.msg_type_personal
                && (FriendIds.ToPlayerId(m.senderId) == friendPlayerId || FriendIds.ToPlayerId(m.receiverId) == friendPlayerId));
        }

        // Messages of the type the player received (sentToday: only those sent since midnight).
        public List<FluxMessageInfo> GetReceivedMessages(FluxMessageType messageType, bool sentToday = false)
        {
            return messages.FindAll(m => IsReceived(m) && m.MessageType == messageType && (!sentToday || IsSentToday(m)));
        }

        // Messages of the type the player sent (sentToday: only those sent since midnight).
        public List<FluxMessageInfo> GetSentMessages(FluxMessageType messageType, bool sentToday = false)
        {
            return messages.FindAll(m => !IsReceived(m) && m.MessageType == messageType && (!sentToday || IsSentToday(m)));
        }

        /// <summary>
        /// Hooks the subscriber to both events; each RemoveDelegate call undoes one such call.
        /// </summary>
        public void AddDelegate(IMessageSubscriber subscriber)
        {
            if (subscriber != null)
            {
                MessageArrived += subscriber.MessageArrived;
                MessageSent += subscriber.MessageSent;
            }
        }

        public void RemoveDelegate(IMessageSubscriber subscriber)
        {
            if (subscriber != null)
            {
                MessageArrived -= subscriber.MessageArrived;
                MessageSent -= subscriber.MessageSent;
            }
        }

        private bool IsReceived(FluxMessageInfo message)
        {
            // A message counts as received when its receiver is the signed-in player; every other
            // message is treated as one the player sent.
            return FriendIds.ToPlayerId(message.receiverId) == SingletonComponent<FluxManager>.Instance.client.appuid;
        }

        private static bool IsSentToday(FluxMessageInfo message)
        {
            // Compares calendar days: the message's Unix seconds turned into local time, against
            // the date Timestamp.GetServerDateTime gives.
            return DateTimeOffset.FromUnixTimeSeconds(message.Timestamp).LocalDateTime.Date == Timestamp.GetServerDateTime().Date;
        }

        private static FluxMessageInfo ToMessageInfo(FluxServerMessage serverMessage)
        {
            // Both ids are turned back into "playerId.appId" form; type and state are parsed from
            // their names with Util.ParseEnum.
            return new FluxMessageInfo
            {
                Id = serverMessage.Id,
                senderId = FriendIds.ToFriendId(serverMessage.SenderId),
                receiverId = FriendIds.ToFriendId(serverMessage.ReceiverId),
                MessageType = Util.ParseEnum<FluxMessageType>(serverMessage.Type),
                MessageContext = serverMessage.Context,
                Timestamp = serverMessage.Timestamp,
                State = Util.ParseEnum<MessageState>(serverMessage.State)
            };
        }
    }
}
