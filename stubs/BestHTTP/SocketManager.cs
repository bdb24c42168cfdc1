// Stand-in replacement for the BestHTTP Socket.IO client, built on SocketIOClient (NuGet): the manager.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.SocketIO.JsonEncoders;
using BestHTTP.SocketIO.Transports;
using SocketIOClient;
using SocketIOClient.Common;

namespace BestHTTP.SocketIO
{
    /// <summary>
    /// One connection to a Socket.IO server, made with SocketIOClient. The URI's scheme, host and port
    /// name the server, its path (e.g. "/socket.io/") the engine path. Open connects in the
    /// background; every callback is posted to the SynchronizationContext current at Open.
    /// Emits made before the connection is up are queued and sent, in order, once it is.
    /// </summary>
    public sealed class SocketManager
    {
        private readonly object gate = new object();
        private readonly SocketIOClient.SocketIO client;
        private readonly List<KeyValuePair<string, object[]>> pending = new List<KeyValuePair<string, object[]>>();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private Task sendChain = Task.CompletedTask;
        private SynchronizationContext context;
        private bool opened, connected, closed;

        public SocketOptions Options { get; }
        public Socket Socket { get; }

        public bool IsOpen { get { lock (gate) return connected; } }

        public SocketManager(Uri uri, SocketOptions options = null)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            Options = options ?? new SocketOptions();
            Socket = new Socket(this);

            string path = uri.AbsolutePath.TrimEnd('/');
            bool polling = Options.ConnectWith == TransportTypes.Polling;
            var ioOptions = new SocketIOOptions
            {
                Path = path.Length == 0 ? "/socket.io" : path,
                Transport = polling ? TransportProtocol.Polling : TransportProtocol.WebSocket,
                AutoUpgrade = !polling,
                // One attempt: a missing server gives an Error promptly instead of endless retries.
                Reconnection = false,
                ConnectionTimeout = Options.Timeout,
            };
            client = new SocketIOClient.SocketIO(new Uri(uri.GetLeftPart(UriPartial.Authority)), ioOptions);

            client.OnConnected += (s, e) => OnConnected();
            client.OnDisconnected += (s, reason) =>
            {
                lock (gate) connected = false;
                Socket.DispatchBuiltIn(SocketIOEventTypes.Disconnect,
                    new Packet("disconnect", null), reason);
            };
            client.OnError += (s, message) => RaiseError();

            if (Options.AutoConnect) Open();
        }

        /// <summary>Starts connecting in the background. Only the first call does anything.</summary>
        public SocketManager Open()
        {
            lock (gate)
            {
                if (opened || closed) return this;
                opened = true;
                context = SynchronizationContext.Current;
            }
            Task.Run(async () =>
            {
                try
                {
                    await client.ConnectAsync(cancel.Token).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    bool wasClosed;
                    lock (gate) wasClosed = closed;
                    if (!wasClosed) RaiseError();
                }
            });
            return this;
        }

        /// <summary>Disconnects; safe to call when never connected or already closed.</summary>
        public void Close()
        {
            bool wasOpened;
            lock (gate)
            {
                if (closed) return;
                closed = true;
                connected = false;
                wasOpened = opened;
                pending.Clear();
            }
            try { cancel.Cancel(); } catch (Exception) { }
            if (!wasOpened) return;
            try
            {
                // Run off the caller's context so waiting here cannot block a continuation it needs.
                Task.Run(async () =>
                {
                    try { await client.DisconnectAsync().ConfigureAwait(false); } catch (Exception) { }
                    try { client.Dispose(); } catch (Exception) { }
                }).Wait(TimeSpan.FromSeconds(2));
            }
            catch (Exception) { }
        }

        internal void Post(Action action)
        {
            SynchronizationContext ctx;
            lock (gate) ctx = context;
            if (ctx == null) action();
            else ctx.Post(_ => action(), null);
        }

        internal void Listen(string eventName)
        {
            client.On(eventName, ctx =>
            {
                string raw = ctx.RawText ?? "[]";
                object[] args;
                try
                {
                    // RawText is the JSON array: the event name, then each value the server emitted.
                    var values = JsonDecoder.Decode(raw) as List<object> ?? new List<object>();
                    if (values.Count > 0 && values[0] is string first && first == eventName) values.RemoveAt(0);
                    args = values.ToArray();
                }
                catch (JsonException ex)
                {
                    Console.Error.WriteLine("[SocketIO] bad JSON in '" + eventName + "': " + ex.Message);
                    args = Array.Empty<object>();
                }
                Socket.DispatchEvent(eventName, new Packet(eventName, raw), args);
                return Task.CompletedTask;
            });
        }

        internal void Send(string eventName, object[] args)
        {
            lock (gate)
            {
                if (closed)
                {
                    Console.Error.WriteLine("[SocketIO] '" + eventName + "' not sent: the manager is closed");
                    return;
                }
                if (!connected)
                {
                    pending.Add(new KeyValuePair<string, object[]>(eventName, args));
                    return;
                }
                Enqueue(eventName, args);
            }
        }

        // Called under the lock; chains the sends so they leave in the order they were made.
        private void Enqueue(string eventName, object[] args)
        {
            sendChain = sendChain.ContinueWith(async _ =>
            {
                try
                {
                    if (args.Length == 0) await client.EmitAsync(eventName).ConfigureAwait(false);
                    else await client.EmitAsync(eventName, args).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("[SocketIO] emit '" + eventName + "' failed: " + ex.Message);
                }
            }, TaskScheduler.Default).Unwrap();
        }

        private void OnConnected()
        {
            lock (gate)
            {
                if (closed) return;
                connected = true;
                foreach (var p in pending) Enqueue(p.Key, p.Value);
                pending.Clear();
            }
            Socket.DispatchBuiltIn(SocketIOEventTypes.Connect, new Packet("connect", null));
        }

        private void RaiseError()
        {
            Socket.DispatchBuiltIn(SocketIOEventTypes.Error, new Packet("error", null),
                new Error(SocketIOErrors.Internal));
        }
    }
}
