// Stands in for the Facebook service behind the SDK: an in-memory account (the player and a few
// friends), the app requests friends sent to the player, and what the game sent or shared.
// Host- and test-facing; the game itself only goes through FB.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public class FacebookUser
    {
        public string Id;
        public string Name;

        public FacebookUser(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }

    /// <summary>An app request: sent by the game (SentRequests) or received by the player (Inbox).</summary>
    public class FacebookAppRequest
    {
        public string Id;
        public string FromId;
        public string FromName;
        public List<string> To = new List<string>();
        public string Message;
        public string Data;
        public OGActionType? ActionType;
        public DateTime CreatedTime = DateTime.UtcNow;
    }

    public class FacebookShare
    {
        public string Link;
        public string PostId;
    }

    public static class FacebookAccount
    {
        public static FacebookUser Player = DefaultPlayer();
        public static List<FacebookUser> Friends = DefaultFriends();
        /// <summary>Set false to make the next logins come back cancelled.</summary>
        public static bool LoginSucceeds = true;
        /// <summary>Set true to make Graph API calls fail as on a network error, with no answer.</summary>
        public static bool NetworkDown;
        public static List<FacebookAppRequest> SentRequests = new List<FacebookAppRequest>();
        public static List<FacebookShare> Shares = new List<FacebookShare>();
        /// <summary>Requests friends sent to the player that were not deleted yet.</summary>
        public static List<FacebookAppRequest> Inbox = new List<FacebookAppRequest>();

        static readonly object tokenLock = new object();
        static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        static long nextId = 1000;

        /// <summary>A friend sends the player an app request; the game finds it when it polls me?fields=apprequests.</summary>
        public static string ReceiveRequest(string fromId, string fromName, string data, string message)
        {
            FacebookAppRequest request = new FacebookAppRequest();
            request.Id = NewId() + "_" + Player.Id;
            request.FromId = fromId;
            request.FromName = fromName;
            request.To.Add(Player.Id);
            request.Data = data;
            request.Message = message;
            Inbox.Add(request);
            Debug.Log("[Facebook] request " + request.Id + " from " + fromName + " (" + fromId + "): " + data + " \"" + message + "\"");
            return request.Id;
        }

        /// <summary>Back to the default account and friends, logged out, nothing sent or received.</summary>
        public static void Reset()
        {
            Player = DefaultPlayer();
            Friends = DefaultFriends();
            LoginSucceeds = true;
            NetworkDown = false;
            SentRequests.Clear();
            Shares.Clear();
            Inbox.Clear();
            lock (tokenLock)
                tokens.Clear();
            FB.ResetState();
        }

        static FacebookUser DefaultPlayer()
        {
            return new FacebookUser("1000000000001", "Sam Player");
        }

        static List<FacebookUser> DefaultFriends()
        {
            return new List<FacebookUser>
            {
                new FacebookUser("1000000000002", "Ann Lee"),
                new FacebookUser("1000000000003", "Ben Cruz"),
                new FacebookUser("1000000000004", "Cara Diaz")
            };
        }

        internal static string NewId()
        {
            nextId++;
            return nextId.ToString();
        }

        internal static FacebookUser FindUser(string id)
        {
            if (Player.Id == id)
                return Player;
            foreach (FacebookUser friend in Friends)
                if (friend.Id == id)
                    return friend;
            return null;
        }

        internal static string IssueToken(string userId)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (tokenLock)
                tokens[token] = userId;
            return token;
        }

        /// <summary>The user a token was issued to, or null (the game server checks tokens with this).</summary>
        internal static string UserIdForToken(string token)
        {
            if (token == null)
                return null;
            lock (tokenLock)
            {
                string id;
                return tokens.TryGetValue(token, out id) ? id : null;
            }
        }
    }
}
