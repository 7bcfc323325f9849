// Stand-in for the Facebook SDK: sign-in can't be had here. Nobody is ever signed in: a sign-in answers
// "not signed in", a Graph request (friends...) answers the same error, and app requests (invites) are
// recorded in memory and sent nowhere.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class LoginResult
    {
        public string Error;
        public bool Cancelled;
        // The signed-in user's id; null when the sign-in failed.
        public string UserId;
    }

    public class GraphResult
    {
        public string Error;
        public string RawResult;
    }

    public class AppRequestRecord
    {
        public string Message;
        public List<string> To;
        public string Title;
    }

    public static class FB
    {
        public const string NotSignedIn = "not signed in: sign-in is not available in this build";

        public static readonly List<AppRequestRecord> appRequests = new List<AppRequestRecord>();

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<LoginResult> callback)
        {
            callback(new LoginResult { Error = NotSignedIn });
        }

        public static void API(string query, Action<GraphResult> callback)
        {
            callback(new GraphResult { Error = NotSignedIn });
        }

        public static void AppRequest(string message, IEnumerable<string> to, string title)
        {
            appRequests.Add(new AppRequestRecord { Message = message, To = to != null ? new List<string>(to) : new List<string>(), Title = title });
        }
    }
}
