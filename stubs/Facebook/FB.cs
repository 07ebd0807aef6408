// Stands in for the Facebook SDK for Unity's FB class: init, login/logout, share, app requests and
// the Graph API, answered from the in-memory FacebookAccount. Callbacks come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        internal static void ResetState()
        {
            IsInitialized = false;
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Sets IsInitialized at once and takes no init callback, whereas the SDK's Init finishes
        /// later and reports through the delegate passed to it.
        /// </summary>
        public static void Init()
        {
            IsInitialized = true;
            Debug.Log("[Facebook] Init");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        /// <summary>
        /// No login dialog is shown: FacebookAccount.LoginSucceeds alone decides the outcome, and
        /// every permission asked for is reported granted with none declined, unlike the SDK, where
        /// the player chooses.
        /// </summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            List<string> granted = permissions == null ? new List<string>() : new List<string>(permissions);
            Debug.Log("[Facebook] login asked for " + string.Join(",", granted));
            NextFrame.Call(() =>
            {
                Dictionary<string, object> answer = new Dictionary<string, object>();
                AccessToken token = null;
                if (FacebookAccount.LoginSucceeds)
                {
                    DateTime expires = DateTime.UtcNow.AddDays(60);
                    token = new AccessToken(FacebookAccount.IssueToken(FacebookAccount.Player.Id), FacebookAccount.Player.Id);
                    AccessToken.CurrentAccessToken = token;
                    IsLoggedIn = true;
                    answer["access_token"] = token.TokenString;
                    answer["user_id"] = token.UserId;
                    answer["expiration_timestamp"] = new DateTimeOffset(expires).ToUnixTimeSeconds().ToString();
                    answer["granted_permissions"] = string.Join(",", granted);
                    answer["declined_permissions"] = "";
                    Debug.Log("[Facebook] logged in as " + FacebookAccount.Player.Name + " (" + FacebookAccount.Player.Id + ")");
                }
                else
                {
                    answer["cancelled"] = true;
                    Debug.Log("[Facebook] login cancelled");
                }
                if (callback != null)
                    callback(new FacebookResult(answer));
            });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logged out");
        }

        /// <summary>
        /// photoURL is ignored and no dialog appears, so the share cannot be cancelled and always
        /// answers with a made-up postId, unlike the SDK's share dialog.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Share("ShareLink", contentURL, contentTitle, contentDescription, callback);
        }

        static void Share(string kind, Uri link, string title, string description, FacebookDelegate<IShareResult> callback)
        {
            FacebookShare share = new FacebookShare();
            share.Link = link == null ? null : link.ToString();
            share.PostId = FacebookAccount.Player.Id + "_" + FacebookAccount.NewId();
            FacebookAccount.Shares.Add(share);
            Debug.Log("[Facebook] " + kind + " " + share.Link + " \"" + title + "\" \"" + description + "\"");
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["postId"] = share.PostId;
            Answer(callback, answer);
        }

        /// <summary>
        /// objectId is dropped here, though the SDK sends it with Send and AskFor requests.
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            SendRequest(message, actionType, to, data, title, callback);
        }

        /// <summary>
        /// filters, excludeIds and maxRecipients are ignored and the request goes to every friend,
        /// while the SDK lets the player pick in a dialog limited by them.
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            SendRequest(message, actionType, null, data, title, callback);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            SendRequest(message, null, to, data, title, callback);
        }

        /// <summary>With no recipients given, the friend picker is taken to choose every friend.</summary>
        static void SendRequest(string message, OGActionType? actionType, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            if (!IsLoggedIn)
            {
                answer["error"] = ErrorBody("The user is not logged in.");
                Answer(callback, answer);
                return;
            }
            FacebookAppRequest request = new FacebookAppRequest();
            request.Id = FacebookAccount.NewId();
            request.FromId = FacebookAccount.Player.Id;
            request.FromName = FacebookAccount.Player.Name;
            if (to != null)
                request.To.AddRange(to);
            else
                foreach (FacebookUser friend in FacebookAccount.Friends)
                    request.To.Add(friend.Id);
            request.Message = message;
            request.Data = data;
            request.ActionType = actionType;
            FacebookAccount.SentRequests.Add(request);
            Debug.Log("[Facebook] AppRequest " + request.Id + " " + (actionType.HasValue ? actionType.Value.ToString() : "invite")
                      + " to " + string.Join(",", request.To) + " data=" + data + " title=" + title + " \"" + message + "\"");
            answer["request"] = request.Id;
            answer["to"] = string.Join(",", request.To);
            Answer(callback, answer);
        }

        /// <summary>
        /// Answers from FacebookAccount in memory instead of calling the Graph API; with
        /// NetworkDown the callback is handed null as the answer.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            object answer = FacebookAccount.NetworkDown ? null : Graph(query, method);
            Debug.Log("[Facebook] API " + method + " " + query);
            Answer(callback, answer);
        }

        static void Answer<T>(FacebookDelegate<T> callback, object answer) where T : IResult
        {
            if (callback == null)
                return;
            FacebookResult result = new FacebookResult(answer);
            NextFrame.Call(() => callback((T)(IResult)result));
        }

        static Dictionary<string, object> ErrorBody(string message)
        {
            Dictionary<string, object> error = new Dictionary<string, object>();
            error["message"] = message;
            error["type"] = "OAuthException";
            error["code"] = 2500;
            return error;
        }

        static Dictionary<string, object> Error(string message)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["error"] = ErrorBody(message);
            return answer;
        }

        // ---- the Graph API, from memory ----

        static object Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn)
                return Error("An active access token must be used to query information about the current user.");
            string path = query ?? "";
            string fields = null;
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (string pair in path.Substring(q + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    string key = eq < 0 ? pair : pair.Substring(0, eq);
                    string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                    if (key == "fields")
                        fields = value;
                    else if (key == "method" && value.ToLowerInvariant() == "delete")
                        method = HttpMethod.DELETE;
                }
                path = path.Substring(0, q);
            }
            path = path.Trim('/');
            string[] parts = path.Split('/');
            string userId = parts[0] == "me" ? FacebookAccount.Player.Id : parts[0];

            if (method == HttpMethod.DELETE && parts.Length == 1)
            {
                FacebookAppRequest found = FacebookAccount.Inbox.Find(r => r.Id == path);
                if (found == null)
                    return Error("Unsupported delete request. Object with ID '" + path + "' does not exist.");
                FacebookAccount.Inbox.Remove(found);
                Dictionary<string, object> ok = new Dictionary<string, object>();
                ok["success"] = true;
                return ok;
            }

            // Only GET on a single user path (me or an id) is served; other paths and methods get
            // an OAuth-style error, where the real Graph API serves many other paths.
            FacebookUser user = FacebookAccount.FindUser(userId);
            if (user == null || method != HttpMethod.GET || parts.Length > 1)
                return Error("Unsupported " + method + " request: " + query);
            return UserObject(user, fields ?? "id,name");
        }

        static Dictionary<string, object> UserObject(FacebookUser user, string fields)
        {
            Dictionary<string, object> userObject = new Dictionary<string, object>();
            foreach (string field in SplitFields(fields))
            {
                string name = FieldName(field);
                switch (name)
                {
                    case "id":
                        userObject["id"] = user.Id;
                        break;
                    case "name":
                        userObject["name"] = user.Name;
                        break;
                    // Modifiers such as .limit(10) are ignored and every friend is returned with
                    // no paging, unlike the real friends edge.
                    case "friends":
                        if (user == FacebookAccount.Player)
                            userObject["friends"] = FriendsEdge(SubFields(field));
                        break;
                    case "apprequests":
                        // Graph leaves the field out when there is nothing in it.
                        if (user == FacebookAccount.Player && FacebookAccount.Inbox.Count > 0)
                            userObject["apprequests"] = RequestsEdge();
                        break;
                }
            }
            if (!userObject.ContainsKey("id"))
                userObject["id"] = user.Id;
            return userObject;
        }

        static Dictionary<string, object> FriendsEdge(string fields)
        {
            List<object> data = new List<object>();
            foreach (FacebookUser friend in FacebookAccount.Friends)
                data.Add(UserObject(friend, fields ?? "id,name"));
            Dictionary<string, object> summary = new Dictionary<string, object>();
            summary["total_count"] = FacebookAccount.Friends.Count;
            Dictionary<string, object> edge = new Dictionary<string, object>();
            edge["data"] = data;
            edge["summary"] = summary;
            return edge;
        }

        static Dictionary<string, object> RequestsEdge()
        {
            List<object> data = new List<object>();
            foreach (FacebookAppRequest request in FacebookAccount.Inbox)
            {
                Dictionary<string, object> from = new Dictionary<string, object>();
                from["id"] = request.FromId;
                from["name"] = request.FromName;
                Dictionary<string, object> to = new Dictionary<string, object>();
                to["id"] = FacebookAccount.Player.Id;
                to["name"] = FacebookAccount.Player.Name;
                Dictionary<string, object> mail = new Dictionary<string, object>();
                mail["id"] = request.Id;
                mail["created_time"] = request.CreatedTime.ToString("yyyy-MM-ddTHH:mm:ss") + "+0000";
                mail["from"] = from;
                mail["to"] = to;
                mail["message"] = request.Message;
                if (request.Data != null)
                    mail["data"] = request.Data;
                data.Add(mail);
            }
            Dictionary<string, object> edge = new Dictionary<string, object>();
            edge["data"] = data;
            return edge;
        }

        /// <summary>Splits "id,name,friends.limit(10){id,name}" at the commas outside brackets.</summary>
        static List<string> SplitFields(string fields)
        {
            List<string> list = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                if (i == fields.Length || (fields[i] == ',' && depth == 0))
                {
                    string field = fields.Substring(start, i - start).Trim();
                    if (field.Length > 0)
                        list.Add(field);
                    start = i + 1;
                }
                else if (fields[i] == '{' || fields[i] == '(')
                    depth++;
                else if (fields[i] == '}' || fields[i] == ')')
                    depth--;
            }
            return list;
        }

        static string FieldName(string field)
        {
            int end = field.IndexOfAny(new char[] { '.', '{', '(' });
            return end < 0 ? field : field.Substring(0, end);
        }

        static string SubFields(string field)
        {
            int open = field.IndexOf('{');
            int close = field.LastIndexOf('}');
            return open < 0 || close < open ? null : field.Substring(open + 1, close - open - 1);
        }
    }
}
