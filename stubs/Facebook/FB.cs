// Stand-in for the Facebook SDK for Unity: a plain sign-in with the account the host sets, the graph calls the game makes, and link sharing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    class Result : ILoginResult, IShareResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        public string TokenString { get; }
        internal AccessToken(string userId, string tokenString) { UserId = userId; TokenString = tokenString; }
    }

    public static class FB
    {
        // The account the next login signs in with (set by the host or a test); with none, a login comes back cancelled.
        public static (string Id, string FirstName)? Account { get; set; }
        static string firstName;

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new Result();
            if (Account is { } a)
            {
                AccessToken.CurrentAccessToken = new AccessToken(a.Id, Guid.NewGuid().ToString("N"));
                firstName = a.FirstName;
            }
            else result.Cancelled = true;
            callback?.Invoke(result);
        }

        // "/me?fields=first_name" answers the signed-in account; "/<id>/picture..." a blank placeholder picture.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            var result = new Result();
            var path = query.Split('?')[0].Trim('/').Split('/');
            if (path.Length == 2 && path[1] == "picture")
                result.Texture = new Texture2D(128, 128) { name = path[0] };
            else if (path.Length == 1 && path[0] == "me" && IsLoggedIn)
            {
                result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
                result.ResultDictionary["first_name"] = firstName;
            }
            else result.Error = path[0] == "me" ? "Not logged in" : "Unsupported graph query: " + query;
            callback?.Invoke(result);
        }

        // The share dialog posts when someone is signed in; otherwise it comes back cancelled.
        public static void ShareLink(Uri contentURL, string contentTitle = "", FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(new Result { Cancelled = !IsLoggedIn });
        }
    }
}
