// Stand-in for Facebook's server side (host only): the player's profile and session, the friends the graph
// lists, and what the player picks in the request dialog. The host or a test fills it.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FacebookAccount
    {
        public static string Id;
        public static string FirstName;
        public static string LastName;
        /// <summary>A stored session: FB.IsLoggedIn is true once FB.Init has run. The login dialog sets it.</summary>
        public static bool HasSession;
        public static List<FacebookUser> Friends = new List<FacebookUser>();
        /// <summary>The friend ids the request dialog sends to; null (or none) means the player cancels.</summary>
        public static string[] RequestPicks;

        /// <summary>No account, no session, no friends, and the SDK not initialised.</summary>
        public static void Reset()
        {
            Id = FirstName = LastName = null;
            HasSession = false;
            Friends = new List<FacebookUser>();
            RequestPicks = null;
            FB.IsInitialized = false;
        }
    }

    public class FacebookUser
    {
        public string Id, FirstName, LastName;

        public FacebookUser(string id, string firstName, string lastName)
        {
            Id = id;
            FirstName = firstName;
            LastName = lastName;
        }
    }
}
