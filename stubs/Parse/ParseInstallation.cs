// Stand-in for the Parse client SDK's installations and push, delivered through the in-process ParseServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
    [ParseClassName("_Installation")]
    public class ParseInstallation : ParseObject
    {
        internal static ParseInstallation current;
        static readonly object gate = new object();

        // This device's installation; made once (per ParseServer.Reset) with a device token of its own.
        public static ParseInstallation CurrentInstallation
        {
            get
            {
                lock (gate)
                {
                    if (current == null) { current = new ParseInstallation(); current["deviceToken"] = Guid.NewGuid().ToString("N"); }
                    return current;
                }
            }
        }

        public static ParseQuery<ParseInstallation> Query { get { return new ParseQuery<ParseInstallation>(); } }

        public string DeviceToken { get { return GetProperty<string>("deviceToken"); } }
    }

    public class ParsePushNotificationEventArgs : EventArgs
    {
        public string StringPayload { get; }

        internal ParsePushNotificationEventArgs(IDictionary<string, object> payload)
        {
            StringPayload = JsonSerializer.Serialize(payload);
        }
    }

    public class ParsePush
    {
        public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

        public ParseQuery<ParseInstallation> Query { get; set; }
        public IDictionary<string, object> Data { get; set; }

        // Goes to the installations the query matches (all when none is set); this device is told when it is one of them.
        public Task SendAsync()
        {
            var targets = (Query ?? ParseInstallation.Query).FindAsync().Result;
            var me = ParseInstallation.current?.ObjectId;
            if (me == null || !targets.Any(i => i.ObjectId == me)) return Task.CompletedTask;
            var args = new ParsePushNotificationEventArgs((IDictionary<string, object>)ParseServer.Normalize(Data ?? new Dictionary<string, object>()));
            // A failing receiver is logged, as the engine would; the send itself has succeeded.
            foreach (EventHandler<ParsePushNotificationEventArgs> h in ParsePushNotificationReceived?.GetInvocationList() ?? new Delegate[0])
                try { h(this, args); } catch (Exception e) { UnityEngine.Debug.LogError("Push receiver failed: " + e.Message); }
            return Task.CompletedTask;
        }
    }
}
