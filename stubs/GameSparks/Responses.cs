// Replacement for the GameSparks client library: the answers and the pushed script messages, read from the server stand-in's reply.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    /// <summary>An answer: "error" holds the errors (absent on success), "scriptData" what the server script returned.</summary>
    public class GSTypedResponse
    {
        internal readonly GSData response;

        internal GSTypedResponse(GSData data) { response = data; }

        public bool HasErrors { get { return Errors != null; } }

        public GSData Errors { get { return response.GetGSData("error"); } }

        public GSData ScriptData { get { return response.GetGSData("scriptData"); } }

        public string JSONString { get { return response.JSON; } }
    }

    public class LogEventResponse : GSTypedResponse
    {
        internal LogEventResponse(GSData data) : base(data) { }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        internal AuthenticationResponse(GSData data) : base(data) { }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        internal ChangeUserDetailsResponse(GSData data) : base(data) { }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        internal AccountDetailsResponse(GSData data) : base(data) { }

        public string DisplayName { get { return response.GetString("displayName"); } }

        public string UserId { get { return response.GetString("userId"); } }

        public GSData Currencies { get { return response.GetGSData("currencies"); } }

        public _Location Location
        {
            get
            {
                var d = response.GetGSData("location");
                return d == null ? null : new _Location(d.BaseData);
            }
        }

        public class _Location : GSData
        {
            internal _Location(IDictionary<string, object> data) : base(data) { }
        }
    }
}

namespace GameSparks.Api.Messages
{
    /// <summary>A message the server pushes to the player; every listener gets it on the frame it is delivered.</summary>
    public class ScriptMessage
    {
        internal ScriptMessage(string extCode, GSData data)
        {
            ExtCode = extCode;
            Data = data;
        }

        public static event Action<ScriptMessage> Listener;

        public string ExtCode { get; private set; }

        public GSData Data { get; private set; }

        internal static void Dispatch(ScriptMessage message)
        {
            var listener = Listener;
            if (listener != null) listener(message);
        }

        internal static void ClearListeners() { Listener = null; }
    }
}
