// Stand-in for the Parse client SDK's set-up, cloud calls, config and errors (served by the in-process ParseServer).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseClient
    {
        public class Configuration
        {
            public string ApplicationId { get; set; }
            public string WindowsKey { get; set; }
            public string Server { get; set; }
        }

        // Kept only; nothing goes over the network.
        internal static Configuration current;
        public static void Initialize(Configuration configuration) { current = configuration; }
    }

    public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
    {
        public string applicationID;
        public string dotnetKey;

        // The subclass initializes the client.
        public virtual void Awake() { }
    }

    public static class ParseCloud
    {
        /// <summary>
        /// Runs the function in process and returns a task that has already finished, unlike the
        /// Parse SDK, which sends the call to the server.
        /// </summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            try { return Task.FromResult((T)ParseServer.Call(name, parameters ?? new Dictionary<string, object>(), typeof(T))); }
            catch (Exception e) { return Task.FromException<T>(e as ParseException ?? new ParseException(ParseException.ErrorCode.OtherCause, e.Message)); }
        }
    }

    public class ParseConfig
    {
        readonly Dictionary<string, object> values;
        internal ParseConfig(Dictionary<string, object> values) { this.values = values; }

        // The last fetched config; empty before the first fetch.
        public static ParseConfig CurrentConfig { get; internal set; } = new ParseConfig(new Dictionary<string, object>());

        public static Task<ParseConfig> GetAsync()
        {
            lock (ParseServer.Objects) CurrentConfig = new ParseConfig((Dictionary<string, object>)ParseServer.Normalize(ParseServer.Config));
            return Task.FromResult(CurrentConfig);
        }

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            if (!values.TryGetValue(key, out var v)) return false;
            try { result = ParseServer.Convert<T>(v); return true; } catch (InvalidCastException) { return false; }
        }
    }

    public class ParseException : Exception
    {
        /// <summary>
        /// Only three of the Parse SDK's error codes exist here, and they keep the SDK's numbers.
        /// </summary>
        public enum ErrorCode { OtherCause = -1, ObjectNotFound = 101, ScriptFailed = 141 }

        public ErrorCode Code { get; }
        public ParseException(ErrorCode code, string message) : base(message) { Code = code; }
    }
}
