// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): initialisation, login dialog, Graph API and the
// app request dialog, answered at once from the data in FacebookAccount.
using System.Collections.Generic;
using System.Linq;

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
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            if (IsInitialized)
            {
                FacebookAccount.AppActivations++;
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized || string.IsNullOrEmpty(FacebookAccount.Id))
            {
                callback?.Invoke(Result.Failed(IsInitialized ? "No Facebook account" : "FB.Init() has not been called"));
                return;
            }
            FacebookAccount.HasSession = true;
            var answer = new Dictionary<string, object>
            {
                ["user_id"] = FacebookAccount.Id,
                ["granted_permissions"] = string.Join(",", permissions ?? Enumerable.Empty<string>()),
            };
            callback?.Invoke(new Result(answer));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback?.Invoke(Result.Failed("An active access token must be used to query information about the current user."));
                return;
            }
            string error = null;
            var answer = method == HttpMethod.GET ? GraphMe(query, out error) : null;
            callback?.Invoke(answer != null ? new Result(answer) : Result.Failed(error ?? "Unsupported request: " + method + " " + query));
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback?.Invoke(Result.Failed("The user is not logged in."));
                return;
            }
            string[] picks = FacebookAccount.RequestPicks;
            if (picks == null || picks.Length == 0)
            {
                callback?.Invoke(new Result(new Dictionary<string, object> { ["cancelled"] = true }));
                return;
            }
            requestCount++;
            callback?.Invoke(new Result(new Dictionary<string, object>
            {
                ["request"] = requestCount.ToString(),
                ["to"] = string.Join(",", picks),
            }));
        }

        /// <summary>Answers "/me?fields=..." with the player's fields, and friends.fields(...) with the friends.</summary>
        static Dictionary<string, object> GraphMe(string query, out string error)
        {
            error = null;
            string[] parts = query.Split('?', 2);
            if (parts[0].Trim('/') != "me")
            {
                error = "Unknown path: " + parts[0];
                return null;
            }
            string fields = "id,name";
            if (parts.Length > 1)
            {
                foreach (string param in parts[1].Split('&'))
                {
                    if (param.StartsWith("fields="))
                    {
                        fields = param.Substring("fields=".Length);
                    }
                }
            }
            var me = new FacebookUser(FacebookAccount.Id, FacebookAccount.FirstName, FacebookAccount.LastName);
            var answer = new Dictionary<string, object>();
            foreach (string field in SplitFields(fields))
            {
                if (field == "friends" || (field.StartsWith("friends.fields(") && field.EndsWith(")")))
                {
                    string sub = field == "friends" ? "id,name" : field.Substring(15, field.Length - 16);
                    var list = new List<object>();
                    foreach (FacebookUser friend in FacebookAccount.Friends)
                    {
                        var entry = UserFields(friend, sub, out error);
                        if (entry == null)
                        {
                            return null;
                        }
                        list.Add(entry);
                    }
                    answer["friends"] = new Dictionary<string, object> { ["data"] = list };
                }
                else
                {
                    var own = UserFields(me, field, out error);
                    if (own == null)
                    {
                        return null;
                    }
                    foreach (var pair in own)
                    {
                        answer[pair.Key] = pair.Value;
                    }
                }
            }
            answer["id"] = me.Id;
            return answer;
        }

        static Dictionary<string, object> UserFields(FacebookUser user, string fields, out string error)
        {
            error = null;
            var answer = new Dictionary<string, object>();
            foreach (string field in SplitFields(fields))
            {
                switch (field)
                {
                    case "id": answer[field] = user.Id; break;
                    case "first_name": answer[field] = user.FirstName; break;
                    case "last_name": answer[field] = user.LastName; break;
                    case "name": answer[field] = (user.FirstName + " " + user.LastName).Trim(); break;
                    default:
                        error = "(#100) Tried accessing nonexisting field (" + field + ")";
                        return null;
                }
            }
            return answer;
        }

        static List<string> SplitFields(string fields)
        {
            var list = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                if (i == fields.Length || fields[i] == ',' && depth == 0)
                {
                    string field = fields.Substring(start, i - start).Trim();
                    if (field.Length > 0)
                    {
                        list.Add(field);
                    }
                    start = i + 1;
                }
                else if (fields[i] == '(')
                {
                    depth++;
                }
                else if (fields[i] == ')')
                {
                    depth--;
                }
            }
            return list;
        }
    }
}
