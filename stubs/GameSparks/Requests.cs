// Replacement for the GameSparks client library: the requests the game sends; each is answered in-process by the server stand-in.
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Server;

namespace GameSparks.Api.Requests
{
    /// <summary>
    /// Collects the request's fields; Send hands them to the server at once and queues the answer
    /// (then any script messages the request caused) for the next frame.
    /// </summary>
    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        internal abstract TResponse Answer(GSData data);

        internal TRequest Set(string key, object value)
        {
            fields[key] = value;
            return (TRequest)this;
        }

        public void Send(Action<TResponse> callback)
        {
            // The server handles the request inside Send itself, while GameSparks sends it over
            // its connection and the answer arrives later. Here only the session update and the
            // callback wait for a posted frame.
            var answer = new GSData(GameServer.Handle(GetType().Name, fields, GS.GSPlatform.AuthToken));
            var response = Answer(answer);
            GS.Post(() =>
            {
                if (!response.HasErrors && answer.ContainsKey("authToken"))
                    GS.SetSession(answer.GetString("authToken"), answer.GetString("userId"));
                if (callback != null) callback(response);
            });
            foreach (var message in GameServer.TakeMessages())
            {
                var m = message;
                GS.Post(() => ScriptMessage.Dispatch(m));
            }
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        internal override LogEventResponse Answer(GSData data) { return new LogEventResponse(data); }

        public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }

        public LogEventRequest SetEventAttribute(string name, string value) { return Set(name, value); }

        public LogEventRequest SetEventAttribute(string name, long value) { return Set(name, value); }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        internal override AuthenticationResponse Answer(GSData data) { return new AuthenticationResponse(data); }
    }

    public class GameCenterConnectRequest : GSTypedRequest<GameCenterConnectRequest, AuthenticationResponse>
    {
        internal override AuthenticationResponse Answer(GSData data) { return new AuthenticationResponse(data); }

        public GameCenterConnectRequest SetExternalPlayerId(string id) { return Set("externalPlayerId", id); }

        public GameCenterConnectRequest SetPublicKeyUrl(string url) { return Set("publicKeyUrl", url); }

        public GameCenterConnectRequest SetSalt(string salt) { return Set("salt", salt); }

        public GameCenterConnectRequest SetSignature(string signature) { return Set("signature", signature); }

        public GameCenterConnectRequest SetTimestamp(long timestamp) { return Set("timestamp", timestamp); }

        public GameCenterConnectRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        internal override AccountDetailsResponse Answer(GSData data) { return new AccountDetailsResponse(data); }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        internal override ChangeUserDetailsResponse Answer(GSData data) { return new ChangeUserDetailsResponse(data); }

        public ChangeUserDetailsRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }

        public ChangeUserDetailsRequest SetLanguage(string language) { return Set("language", language); }
    }
}
