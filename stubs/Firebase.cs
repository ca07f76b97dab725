// Stand-in for Firebase Analytics and Firebase Messaging. LogEvent prints the event and keeps it in
// logged; the host raises a received token or message with Receive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal string name, value;
        public Parameter(string name, string value) { this.name = name; this.value = value; }
    }

    public static class FirebaseAnalytics
    {
        // Each event as printed, e.g. "Screen Name=Main".
        public static List<string> logged = new List<string>();

        public static void LogEvent(string name) { LogEvent(name, new Parameter[0]); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.name + "=" + p.value)));
            Console.WriteLine("Analytics: " + line);
            logged.Add(line);
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public bool NotificationOpened;
        public IDictionary<string, string> Data = new Dictionary<string, string>();
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        // Host side: a token or a message arrives.
        public static void Receive(string token) { if (TokenReceived != null) TokenReceived(null, new TokenReceivedEventArgs(token)); }
        public static void Receive(FirebaseMessage message) { if (MessageReceived != null) MessageReceived(null, new MessageReceivedEventArgs(message)); }

        internal static void Reset() { TokenReceived = null; MessageReceived = null; }
    }
}
