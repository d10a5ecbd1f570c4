// Stand-in for the Facebook SDK (the sign-in service), plain and in memory: the player signed in on
// this device, their friends and profile pictures. The host gives it its users. Answers come at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result);
    public enum HttpMethod { GET }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public interface ILoginResult { AccessToken AccessToken { get; } string Error { get; } }

    public interface IGraphResult { IDictionary<string, object> ResultDictionary { get; } Texture2D Texture { get; } string Error { get; } }

    class Result : ILoginResult, IGraphResult
    {
        public AccessToken AccessToken { get; set; }
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        // The host's part: every user's name by id, who uses this device, and that user's friends.
        public static Dictionary<string, string> Users = new Dictionary<string, string>();
        public static string DeviceUserId;
        public static List<string> FriendIds = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            AccessToken.CurrentAccessToken = null;
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var result = new Result();
            if (!IsInitialized || DeviceUserId == null)
                result.Error = "Login cancelled";
            else
                result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken { UserId = DeviceUserId, TokenString = Guid.NewGuid().ToString("N") };
            callback(result);
        }

        // Answers "me/friends" with {"data": [{"id", "name"}, ...]} and "/{id}/picture?..." with a Texture.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            string[] path = query.Split('?')[0].Trim('/').Split('/');
            if (AccessToken.CurrentAccessToken == null)
                result.Error = "Not logged in";
            else if (query.Trim('/') == "me/friends")
                result.ResultDictionary = new Dictionary<string, object> { ["data"] = FriendIds.ConvertAll(id => (object)new Dictionary<string, object> { ["id"] = id, ["name"] = Users[id] }) };
            else if (path.Length == 2 && path[1] == "picture" && Users.ContainsKey(path[0]))
                result.Texture = new Texture2D(64, 64) { name = "picture of " + Users[path[0]] };
            else
                result.Error = "Unknown query " + query;
            callback(result);
        }
    }
}
