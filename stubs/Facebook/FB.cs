// Stand-in for the Facebook SDK's static FB class: answers from FakeFacebook's settings, no network.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var result = new Result();
            if (string.IsNullOrEmpty(FakeFacebook.userId))
            {
                result.Cancelled = true;
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(FakeFacebook.userId, permissions.ToList());
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            var result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in";
            }
            else
            {
                // With no recipients given, the player picks them in the dialog: here, every friend.
                var recipients = (to ?? FakeFacebook.friendIds).ToList();
                result.Cancelled = recipients.Count == 0;
                result.To = recipients;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in";
            }
            else if (query.StartsWith("/me/friends"))
            {
                var friends = new List<object>();
                foreach (string id in FakeFacebook.friendsUsingAppIds)
                {
                    friends.Add(new Dictionary<string, object> { { "id", id } });
                }
                result.ResultDictionary = new Dictionary<string, object> { { "data", friends } };
            }
            else if (query.StartsWith("/me"))
            {
                // Only id and name come back, whatever fields the query asks for, whereas the
                // Graph API returns the fields requested.
                result.ResultDictionary = new Dictionary<string, object>
                {
                    { "id", AccessToken.CurrentAccessToken.UserId },
                    { "name", FakeFacebook.userName }
                };
            }
            else
            {
                // Any path other than /me and /me/friends gets an error here, whereas the Graph
                // API would answer it.
                result.Error = "Unknown query: " + query;
            }
            callback(result);
        }
    }
}
