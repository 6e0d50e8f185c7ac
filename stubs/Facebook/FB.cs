// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): initialisation, login dialog, Graph API and the
// app request dialog, answered at once from the data in FacebookAccount.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public static class FB
    {
        static int requestCount;

        public static bool IsInitialized { get; internal set; }

        public static bool IsLoggedIn => IsInitialized && FacebookAccount.HasSession && !string.IsNullOrEmpty(FacebookAccount.Id);

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            // Initialises at once and calls back before returning, whereas the SDK initialises
            // asynchronously.
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Does nothing in this stub; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized || string.IsNullOrEmpty(FacebookAccount.Id))
            {
                callback(Result.Failed(IsInitialized ? "No Facebook account" : "FB.Init() has not been called"));
                return;
            }
            // No dialog is shown and the permissions are ignored: the login succeeds whenever an
            // account id is set.
            FacebookAccount.HasSession = true;
            callback(new Result(new Dictionary<string, object> { ["user_id"] = FacebookAccount.Id }));
        }

        /// <summary>
        /// Answers "/me" with the player's id and names, and with the friends' when the query asks for friends.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback(Result.Failed("An active access token must be used to query information about the current user."));
                return;
            }
            var me = new FacebookUser(FacebookAccount.Id, FacebookAccount.FirstName, FacebookAccount.LastName);
            // Only whether the query mentions friends matters here, and the method is ignored; the
            // Graph API answers with the fields the query names.
            if (!query.Contains("friends"))
            {
                callback(new Result(Fields(me)));
                return;
            }
            var friends = new List<object>();
            foreach (FacebookUser friend in FacebookAccount.Friends)
            {
                friends.Add(Fields(friend));
            }
            callback(new Result(new Dictionary<string, object>
            {
                ["id"] = me.Id,
                ["friends"] = new Dictionary<string, object> { ["data"] = friends },
            }));
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback(Result.Failed("The user is not logged in."));
                return;
            }
            string[] picks = FacebookAccount.RequestPicks;
            if (picks == null || picks.Length == 0)
            {
                callback(new Result(new Dictionary<string, object> { ["cancelled"] = true }));
                return;
            }
            requestCount++;
            callback(new Result(new Dictionary<string, object>
            {
                ["request"] = requestCount.ToString(),
                ["to"] = string.Join(",", picks),
            }));
        }

        static Dictionary<string, object> Fields(FacebookUser user)
        {
            return new Dictionary<string, object>
            {
                ["id"] = user.Id,
                ["first_name"] = user.FirstName,
                ["last_name"] = user.LastName,
            };
        }
    }
}
