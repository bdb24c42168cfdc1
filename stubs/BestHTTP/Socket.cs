// Stand-in replacement for the BestHTTP Socket.IO client, built on SocketIOClient (NuGet): the socket.
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO
{
    /// <summary>
    /// The default namespace's socket of a SocketManager. Handlers are kept here; the manager hands
    /// each incoming event to Dispatch, which runs the handlers through the manager's captured
    /// SynchronizationContext (the engine's main thread), or inline when there was none.
    /// </summary>
    public sealed class Socket
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, List<SocketIOCallback>> named = new Dictionary<string, List<SocketIOCallback>>();
        private readonly Dictionary<SocketIOEventTypes, List<SocketIOCallback>> builtIn = new Dictionary<SocketIOEventTypes, List<SocketIOCallback>>();

        public SocketManager Manager { get; }

        internal Socket(SocketManager manager)
        {
            Manager = manager;
        }

        /// <summary>Registers a handler for the event the server emits under this name.</summary>
        public void On(string eventName, SocketIOCallback callback)
        {
            if (eventName == null || callback == null) return;
            bool first;
            lock (gate)
            {
                first = !named.TryGetValue(eventName, out var list);
                if (first) named[eventName] = list = new List<SocketIOCallback>();
                list.Add(callback);
            }
            if (first) Manager.Listen(eventName);
        }

        /// <summary>Registers a handler for Connect, Disconnect or Error.</summary>
        public void On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            if (callback == null) return;
            lock (gate)
            {
                if (!builtIn.TryGetValue(type, out var list)) builtIn[type] = list = new List<SocketIOCallback>();
                list.Add(callback);
            }
        }

        /// <summary>Sends an event with its arguments (queued until connected).</summary>
        public Socket Emit(string eventName, params object[] args)
        {
            Manager.Send(eventName, args ?? Array.Empty<object>());
            return this;
        }

        internal void DispatchEvent(string eventName, Packet packet, object[] args)
        {
            Manager.Post(() =>
            {
                SocketIOCallback[] list;
                lock (gate)
                {
                    if (!named.TryGetValue(eventName, out var l)) return;
                    list = l.ToArray();
                }
                Run(list, packet, args, true);
            });
        }

        internal void DispatchBuiltIn(SocketIOEventTypes type, Packet packet, params object[] args)
        {
            Manager.Post(() => Run(Handlers(type), packet, args, type != SocketIOEventTypes.Error));
        }

        private SocketIOCallback[] Handlers(SocketIOEventTypes type)
        {
            lock (gate)
                return builtIn.TryGetValue(type, out var l) ? l.ToArray() : Array.Empty<SocketIOCallback>();
        }

        // An exception in a handler is logged and reported to the Error handlers as a User error.
        private void Run(SocketIOCallback[] list, Packet packet, object[] args, bool reportToErrorHandlers)
        {
            foreach (SocketIOCallback cb in list)
            {
                try
                {
                    cb(this, packet, args);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("[SocketIO] exception in handler of '" + packet.EventName + "': " + ex);
                    if (!reportToErrorHandlers) continue;
                    var error = new Error(SocketIOErrors.User);
                    Run(Handlers(SocketIOEventTypes.Error), new Packet("error", null), new object[] { error }, false);
                }
            }
        }
    }
}
