using System;
using System.Collections.Generic;

namespace FluxCore.Social
{
    /// <summary>
    /// A social network the player can sign in to: the sign-in, the signed-in user's id, the user's friends there
    /// and invitations to the game.
    /// </summary>
    public abstract class SocialApi
    {
        public readonly VendorType Type;
        // Set when the player was signed in once and the sign-in has to be made again.
        public bool isReconnectNeeded;
        public event Action OnLoginSuccess;

        protected readonly List<string> readPermissions = new List<string>();

        protected SocialApi(VendorType type)
        {
            Type = type;
        }

        // Signed in.
        public abstract bool IsActive { get; }

        // The signed-in user's id on the network (null when not signed in).
        public abstract string VendorUserId { get; }

        public void AddReadPermission(List<string> permissions)
        {
            foreach (string permission in permissions)
            {
                if (!readPermissions.Contains(permission))
                {
                    readPermissions.Add(permission);
                }
            }
        }

        // Signs in; callback gets whether it worked and, when not, why.
        public void Login(Action<bool, string> callback)
        {
            DoLogin((success, error) =>
            {
                if (success)
                {
                    isReconnectNeeded = false;
                    if (OnLoginSuccess != null)
                    {
                        OnLoginSuccess();
                    }
                }
                callback(success, error);
            });
        }

        protected abstract void DoLogin(Action<bool, string> callback);

        // The user's friends on the network (none when not signed in).
        public abstract void GetFriends(SocialFriendType friendType, Action<List<FriendSocialData>> callback);

        // Invites the user's friends to the game, letting the user choose them.
        public abstract void Invite();

        public abstract void InviteFriends(string message, IEnumerable<string> friendIds, string title);
    }
}
