// Stand-in for the Facebook SDK. The login uses the account in the FACEBOOK_ACCOUNT setting
// ("id;name;e-mail;picture URL") and comes back cancelled when none is set; API answers the profile
// and picture queries from that account; ShareLink prints the link.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }

    class Result : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public override string ToString() { return RawResult ?? Error; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        static string[] Account
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");
                return string.IsNullOrEmpty(setting) ? null : setting.Split(';');
            }
        }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// The callback runs at once, inside this call, whereas the real SDK calls it only after
        /// its initialisation finishes.
        /// </summary>
        public static void Init(InitDelegate onInitComplete) { onInitComplete?.Invoke(); }

        /// <summary>
        /// The permissions are ignored here, whereas the real SDK shows a login dialog asking the
        /// user to grant them.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string[] account = Account;
            if (account == null)
            {
                callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
                return;
            }
            AccessToken.CurrentAccessToken = new AccessToken { UserId = account[0] };
            callback(new Result { RawResult = "{\"user_id\":\"" + account[0] + "\"}" });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        /// <summary>
        /// The method and formData are ignored, whereas the real SDK sends the query to the Graph
        /// API with them.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            string[] account = Account;
            if (!IsLoggedIn || account == null)
                callback(new Result { Error = "Not logged in" });
            else if (query.StartsWith("/me/picture"))
            {
                if (account.Length < 4) callback(new Result { Error = "No picture" });
                else callback(new Result { RawResult = query, ResultDictionary = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", account[3] } } } } });
            }
            else if (query.StartsWith("/me"))
            {
                // An account without an e-mail is a user who declined the email permission: the key is left out.
                var profile = new Dictionary<string, object> { { "id", account[0] }, { "name", account[1] } };
                if (account.Length > 2 && account[2] != "") profile["email"] = account[2];
                callback(new Result { RawResult = query, ResultDictionary = profile });
            }
            else
                callback(new Result { Error = "Unknown query " + query });
        }

        /// <summary>
        /// Always reports a post, with no dialog, whereas the real SDK opens a share dialog that
        /// the user can cancel.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("[facebook] share link " + contentURL + " \"" + contentTitle + "\"");
            callback?.Invoke(new Result { RawResult = "{\"posted\":true}" });
        }
    }
}
