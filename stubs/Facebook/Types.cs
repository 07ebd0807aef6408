// Stands in for the Facebook SDK for Unity (Facebook.Unity): the delegates, enums, access token
// and result types the game reads. Results are built from a raw JSON answer, as in the SDK.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        /// <summary>
        /// Only GET and DELETE are defined here, while the SDK's HttpMethod also has POST.
        /// </summary>
        DELETE
    }

    public enum OGActionType
    {
        SEND,
        /// <summary>
        /// The SDK's OGActionType also has TURN, which this stub lacks.
        /// </summary>
        ASKFOR
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }

    public interface IResult
    {
        /// <summary>
        /// Unlike the SDK's IResult, this interface has no ResultDictionary; only FacebookResult
        /// exposes it.
        /// </summary>
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    /// <summary>
    /// This interface is empty here, while the SDK's ILoginResult also gives the AccessToken.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    /// <summary>One result class for every call: the raw JSON and what the SDK reads out of it.</summary>
    internal class FacebookResult : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public string RequestID { get; private set; }

        public FacebookResult(object answer)
        {
            if (answer == null)
            {
                Error = "A network error occurred.";
                return;
            }
            RawResult = global::MiniJSON.Json.Serialize(answer);
            object parsed = global::MiniJSON.Json.Deserialize(RawResult);
            ResultDictionary = parsed as IDictionary<string, object>;
            if (ResultDictionary == null)
                return;
            object value;
            if (ResultDictionary.TryGetValue("cancelled", out value) && value is bool)
                Cancelled = (bool)value;
            if (ResultDictionary.TryGetValue("error", out value))
            {
                IDictionary<string, object> error = value as IDictionary<string, object>;
                Error = error != null && error.ContainsKey("message") ? (string)error["message"] : Convert.ToString(value);
            }
            if (ResultDictionary.TryGetValue("request", out value))
                RequestID = (string)value;
        }
    }
}
