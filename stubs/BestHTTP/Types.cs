// Stand-in replacement for the BestHTTP Socket.IO client, built on SocketIOClient (NuGet): the small types.
using System;

namespace BestHTTP.SocketIO
{
    /// <summary>Built-in events a handler can be registered for with Socket.On(SocketIOEventTypes, ...).</summary>
    public enum SocketIOEventTypes
    {
        Connect,
        Disconnect,
        Error
    }

    /// <summary>What an Error is about: Internal = connection or transport trouble, User = a handler threw.</summary>
    public enum SocketIOErrors
    {
        Internal,
        User
    }

    /// <summary>Passed as args[0] to the Error handlers.</summary>
    public sealed class Error
    {
        public SocketIOErrors Code { get; }

        public Error(SocketIOErrors code)
        {
            Code = code;
        }
    }

    /// <summary>The packet a callback came with: its event name and its JSON (an array: name, then the values).</summary>
    public sealed class Packet
    {
        public string EventName { get; }
        /// <summary>The JSON array text, e.g. ["closeKali",{"success":true}].</summary>
        public string Payload { get; }

        public Packet(string eventName, string payload)
        {
            EventName = eventName ?? "";
            Payload = string.IsNullOrEmpty(payload)
                ? "[" + System.Text.Json.JsonSerializer.Serialize(EventName) + "]"
                : payload;
        }

        public override string ToString() => Payload;
    }

    /// <summary>Options read by SocketManager.</summary>
    public sealed class SocketOptions
    {
        /// <summary>When true (the default) the manager opens the connection from its constructor.</summary>
        public bool AutoConnect { get; set; } = true;
        public Transports.TransportTypes ConnectWith { get; set; } = Transports.TransportTypes.WebSocket;
        /// <summary>Time allowed for one connection attempt.</summary>
        public TimeSpan Timeout { get; } = TimeSpan.FromSeconds(20);
    }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        Polling,
        WebSocket
    }
}
