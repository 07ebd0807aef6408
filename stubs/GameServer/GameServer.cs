// Stands in for the studio's game server (the REST API at FBLeaderBoardManager.serverBaseUrl) and,
// for requests the default web proxy sends it, for the outside web: a small HTTP/1.1 server on
// 127.0.0.1 (a TcpListener, as HttpListener refuses proxy requests for other hosts).
// REST: any path on this host, "?methodName=..." picks user.login, score.save, leaderboard.get,
// user.friendLevelSearch, store.getNewTransaction, store.updateTransaction; answers come from
// what it stored: users by Facebook id, best score per user and level, pending coin transactions.
// Proxy: http://www.google.com/ (the game's connectivity check) gets 200, anything else 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Facebook.Unity;

namespace GameServerStub
{
    public class GameServer
    {
        class User
        {
            public int Id;
            public string FbId;
            public string AccessToken;
            public Dictionary<int, int> Scores = new Dictionary<int, int>();
        }

        class Transaction
        {
            public int Id;
            public string FbId;
            public int Coins;
            public bool Done;
        }

        readonly object stateLock = new object();
        readonly List<User> users = new List<User>();
        readonly List<Transaction> transactions = new List<Transaction>();
        TcpListener listener;
        int port;

        /// <summary>Listens on a free port of 127.0.0.1; returns "http://127.0.0.1:PORT/".</summary>
        public string Start()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string baseUrl = "http://127.0.0.1:" + port + "/";
            TcpListener l = listener;
            Thread thread = new Thread(() => AcceptLoop(l));
            thread.IsBackground = true;
            thread.Name = "GameServer";
            thread.Start();
            return baseUrl;
        }

        public void Stop()
        {
            if (listener != null)
                listener.Stop();
            listener = null;
        }

        /// <summary>Coins waiting on the server for this Facebook user (credited at the next login).</summary>
        public void AddPendingCoins(string fbId, int amount)
        {
            lock (stateLock)
            {
                UserByFbId(fbId, true);
                Transaction t = new Transaction();
                t.Id = transactions.Count + 1;
                t.FbId = fbId;
                t.Coins = amount;
                transactions.Add(t);
            }
        }

        /// <summary>Stores a score as score.save does (the best one is kept), e.g. a friend's.</summary>
        public void SaveScore(string fbId, int level, int score)
        {
            lock (stateLock)
                Keep(UserByFbId(fbId, true), level, score);
        }

        /// <summary>The stored best score of this Facebook user on this level, or null.</summary>
        public int? GetScore(string fbId, int level)
        {
            lock (stateLock)
            {
                User u = UserByFbId(fbId, false);
                int score;
                return u != null && u.Scores.TryGetValue(level, out score) ? score : (int?)null;
            }
        }

        // ---- HTTP ----

        void AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;     // stopped
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    client.ReceiveTimeout = 5000;
                    client.SendTimeout = 5000;
                    NetworkStream stream = client.GetStream();
                    string head = ReadHead(stream);
                    if (head == null)
                        return;
                    string[] lines = head.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    string[] start = lines[0].Split(' ');
                    if (start.Length < 3)
                    {
                        Send(stream, 400, "text/plain", "Bad Request");
                        return;
                    }
                    int contentLength = 0;
                    for (int i = 1; i < lines.Length; i++)
                        if (lines[i].StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            int.TryParse(lines[i].Substring(15).Trim(), out contentLength);
                    if (contentLength > 65536)
                    {
                        Send(stream, 413, "text/plain", "Too Large");
                        return;
                    }
                    byte[] body = new byte[contentLength];
                    for (int read = 0; read < contentLength;)
                    {
                        int n = stream.Read(body, read, contentLength - read);
                        if (n <= 0)
                            break;
                        read += n;
                    }
                    Route(stream, start[0], start[1]);
                }
            }
            catch (Exception)
            {
                // a client that went away or timed out
            }
        }

        static string ReadHead(NetworkStream stream)
        {
            MemoryStream head = new MemoryStream();
            int matched = 0;
            while (head.Length < 16384)
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return null;
                head.WriteByte((byte)b);
                matched = (b == '\r' || b == '\n') ? (b == "\r\n\r\n"[matched] ? matched + 1 : (b == '\r' ? 1 : 0)) : 0;
                if (matched == 4)
                    return Encoding.ASCII.GetString(head.ToArray(), 0, (int)head.Length - 4);
            }
            return null;
        }

        void Route(NetworkStream stream, string method, string target)
        {
            if (method == "CONNECT")
            {
                Send(stream, 404, "text/plain", "Not Found");     // no tunnels to the outside
                return;
            }
            string pathAndQuery = target;
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                if (!Uri.TryCreate(target, UriKind.Absolute, out uri))
                {
                    Send(stream, 400, "text/plain", "Bad Request");
                    return;
                }
                bool own = (uri.Host == "127.0.0.1" || uri.Host == "localhost") && uri.Port == port;
                if (!own)
                {
                    // A short fixed page stands in for the real Google home page, so only the 200
                    // status matches the real site.
                    if (uri.Scheme == "http" && uri.Host.Equals("www.google.com", StringComparison.OrdinalIgnoreCase) && uri.AbsolutePath == "/")
                        Send(stream, 200, "text/html; charset=utf-8", "<!doctype html><html><head><title>Search</title></head><body>Search</body></html>");
                    else
                        Send(stream, 404, "text/plain", "Not Found");
                    return;
                }
                pathAndQuery = uri.PathAndQuery;
            }
            Dictionary<string, string> query = ParseQuery(pathAndQuery);
            string answer;
            lock (stateLock)
                answer = global::MiniJSON.Json.Serialize(Api(query));
            Send(stream, 200, "application/json", answer);
        }

        static void Send(NetworkStream stream, int code, string contentType, string body)
        {
            string reason = code == 200 ? "OK" : code == 404 ? "Not Found" : code == 413 ? "Payload Too Large" : "Bad Request";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            string head = "HTTP/1.1 " + code + " " + reason + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + bytes.Length
                          + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        static Dictionary<string, string> ParseQuery(string pathAndQuery)
        {
            Dictionary<string, string> query = new Dictionary<string, string>();
            int q = pathAndQuery.IndexOf('?');
            if (q < 0)
                return query;
            foreach (string pair in pathAndQuery.Substring(q + 1).Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                query[Decode(key)] = Decode(value);
            }
            return query;
        }

        static string Decode(string s)
        {
            try
            {
                return Uri.UnescapeDataString(s.Replace('+', ' '));
            }
            catch (Exception)
            {
                return s;
            }
        }

        // ---- the REST API (called under stateLock) ----

        Dictionary<string, object> Api(Dictionary<string, string> q)
        {
            string methodName = Get(q, "methodName");
            if (methodName == "user.login")
                return Login(Get(q, "facebookAccessToken"));

            User user = Authorised(Get(q, "userId"), Get(q, "accessToken"));
            if (methodName != "score.save" && methodName != "leaderboard.get" && methodName != "user.friendLevelSearch"
                && methodName != "store.getNewTransaction" && methodName != "store.updateTransaction")
                return Answer(0, "Unknown methodName: " + methodName);
            if (user == null)
                return Answer(0, "Invalid userId or accessToken");

            switch (methodName)
            {
                case "score.save":
                    int level, score;
                    if (!int.TryParse(Get(q, "level_id"), out level) || !int.TryParse(Get(q, "score"), out score))
                        return Answer(0, "level_id and score must be numbers");
                    Keep(user, level, score);
                    return Answer(1, "Score saved");
                case "leaderboard.get":
                    int leaderboardLevel;
                    if (!int.TryParse(Get(q, "level_id"), out leaderboardLevel))
                        return Answer(0, "level_id must be a number");
                    return Answer(1, Leaderboard(user, leaderboardLevel, FbIds(Get(q, "fbFriendList"))));
                case "user.friendLevelSearch":
                    return Answer(1, FriendLevels(FbIds(Get(q, "facebook_id"))));
                case "store.getNewTransaction":
                    return Answer(1, PendingTransactions(user));
                default:
                    return UpdateTransaction(user, Get(q, "user_store_transaction_id"));
            }
        }

        Dictionary<string, object> Login(string facebookAccessToken)
        {
            string fbId = FacebookAccount.UserIdForToken(facebookAccessToken);
            if (fbId == null)
                return Answer(0, "Invalid facebookAccessToken");
            User user = UserByFbId(fbId, true);
            user.AccessToken = Guid.NewGuid().ToString("N");
            Dictionary<string, object> msg = new Dictionary<string, object>();
            msg["user_id"] = user.Id;
            msg["access_token"] = user.AccessToken;
            return Answer(1, msg);
        }

        /// <summary>The player and the listed friends who have a score on the level, best first.</summary>
        Dictionary<string, object> Leaderboard(User user, int level, List<string> friendIds)
        {
            List<User> rows = new List<User>();
            foreach (User u in users)
                if ((u == user || friendIds.Contains(u.FbId)) && u.Scores.ContainsKey(level))
                    rows.Add(u);
            rows.Sort((a, b) => b.Scores[level] != a.Scores[level] ? b.Scores[level].CompareTo(a.Scores[level]) : a.Id.CompareTo(b.Id));
            Dictionary<string, object> msg = new Dictionary<string, object>();
            msg["maxKeyValue"] = rows.Count - 1;
            int smartRank = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                if (i == 0 || rows[i].Scores[level] != rows[i - 1].Scores[level])
                    smartRank = i + 1;          // equal scores share a rank
                Dictionary<string, object> row = new Dictionary<string, object>();
                row["normal_Rank"] = i + 1;
                row["smart_Rank"] = smartRank;
                row["user_id"] = rows[i].Id;
                row["total_score"] = rows[i].Scores[level];
                row["facebook_id"] = rows[i].FbId;
                msg[i.ToString()] = row;
            }
            return msg;
        }

        /// <summary>Each listed user with scores, on their level: the highest level they have a score on.</summary>
        Dictionary<string, object> FriendLevels(List<string> fbIds)
        {
            Dictionary<string, object> msg = new Dictionary<string, object>();
            foreach (string fbId in fbIds)
            {
                User u = UserByFbId(fbId, false);
                if (u == null || u.Scores.Count == 0)
                    continue;
                int level = 0;
                foreach (int l in u.Scores.Keys)
                    level = Math.Max(level, l);
                Dictionary<string, object> row = new Dictionary<string, object>();
                row["level_id"] = level;
                row["facebook_id"] = u.FbId;
                msg[msg.Count.ToString()] = row;
            }
            return msg;
        }

        Dictionary<string, object> PendingTransactions(User user)
        {
            Dictionary<string, object> pending = new Dictionary<string, object>();
            foreach (Transaction t in transactions)
            {
                if (t.FbId != user.FbId || t.Done)
                    continue;
                Dictionary<string, object> row = new Dictionary<string, object>();
                row["user_store_transaction_id"] = t.Id;
                row["diamond_count"] = t.Coins;
                pending[pending.Count.ToString()] = row;
            }
            Dictionary<string, object> msg = new Dictionary<string, object>();
            msg["user_store_transaction"] = pending;
            return msg;
        }

        Dictionary<string, object> UpdateTransaction(User user, string transactionId)
        {
            foreach (Transaction t in transactions)
            {
                if (t.Id.ToString() == transactionId && t.FbId == user.FbId)
                {
                    if (t.Done)
                        return Answer(0, "Transaction already updated");
                    t.Done = true;
                    return Answer(1, "Transaction updated");
                }
            }
            return Answer(0, "No such transaction");
        }

        // ---- state helpers ----

        User UserByFbId(string fbId, bool create)
        {
            foreach (User u in users)
                if (u.FbId == fbId)
                    return u;
            if (!create)
                return null;
            User user = new User();
            user.Id = users.Count + 1;
            user.FbId = fbId;
            users.Add(user);
            return user;
        }

        User Authorised(string userId, string accessToken)
        {
            foreach (User u in users)
                if (u.Id.ToString() == userId && u.AccessToken != null && u.AccessToken == accessToken)
                    return u;
            return null;
        }

        static void Keep(User user, int level, int score)
        {
            int old;
            if (!user.Scores.TryGetValue(level, out old) || score > old)
                user.Scores[level] = score;
        }

        /// <summary>A list of Facebook ids: comma-separated, brackets and quotes ignored.</summary>
        static List<string> FbIds(string list)
        {
            List<string> ids = new List<string>();
            foreach (string part in (list ?? "").Split(','))
            {
                string id = part.Trim(' ', '[', ']', '"', '\'');
                if (id.Length > 0)
                    ids.Add(id);
            }
            return ids;
        }

        static string Get(Dictionary<string, string> q, string key)
        {
            string value;
            return q.TryGetValue(key, out value) ? value : null;
        }

        static Dictionary<string, object> Answer(int code, object msg)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["responseCode"] = code;
            answer["responseMsg"] = msg;
            return answer;
        }
    }
}
