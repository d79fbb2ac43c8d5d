// Stand-in for the Firebase Unity SDK (Firebase, Firebase.RemoteConfig, Firebase.Analytics,
// Firebase.Messaging): there is no server here, so remote config keeps and serves its defaults,
// analytics prints what it would send while collection is enabled, and no message ever arrives.
// No registry serves the Unity SDK.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        /// <summary>
        /// Completes at once with Available; the real SDK checks, and may try to fix, Google Play
        /// services first and can report other statuses.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        internal object value;
        public double DoubleValue => Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var pair in values) defaults[pair.Key] = pair.Value;
        }

        /// <summary>Completes with nothing fetched.</summary>
        public static Task FetchAsync() => Task.CompletedTask;

        /// <summary>
        /// Always false here, since nothing is fetched; the real call reports whether fetched
        /// values were activated.
        /// </summary>
        public static bool ActivateFetched() => false;

        public static ConfigValue GetValue(string key) => new ConfigValue { value = defaults.TryGetValue(key, out var v) ? v : 0 };
    }
}

namespace Firebase.Messaging
{
    public class MessageReceivedEventArgs : EventArgs { }

    public static class FirebaseMessaging
    {
#pragma warning disable CS0067 // nothing raises it: no message ever arrives here
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
#pragma warning restore CS0067
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string name, long value) { text = name + "=" + value; }
    }

    public static class FirebaseAnalytics
    {
        static bool collecting = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collecting = enabled;
            Console.WriteLine("[analytics] collection " + (enabled ? "enabled" : "disabled"));
        }

        static void Send(string what)
        {
            if (collecting) Console.WriteLine("[analytics] " + what);
        }

        public static void SetUserProperty(string name, string property) => Send("property " + name + "=" + property);
        public static void LogEvent(string name) => Send("event " + name);
        public static void LogEvent(string name, string parameterName, long parameterValue) => Send("event " + name + " " + parameterName + "=" + parameterValue);
        public static void LogEvent(string name, params Parameter[] parameters) =>
            Send("event " + name + " " + string.Join(" ", Array.ConvertAll(parameters, p => p.text)));
    }
}
