/*
 * Opens a Socket.IO connection through BestHTTP's SocketManager when ConnectToChat is called. It
 * registers handlers that log connection lifecycle events and incoming chat messages.
 * SendChatMessage and SendTimerMessage emit fixed payloads on that socket. OnDestroy closes the
 * manager if one was created.
 */
using System;
using BestHTTP.SocketIO;
using UnityEngine;

public class SimpleChat : MonoBehaviour
{
    private SocketManager manager;

    public void ConnectToChat()
    {
        SocketOptions options = new SocketOptions();
        // Auto-connect is off so every handler below is registered before Open starts the
        // connection.
        options.AutoConnect = false;
        manager = new SocketManager(new Uri("http://localhost:4000/socket.io/"), options);

        // Set subscriptions
        manager.Socket.On(SocketIOEventTypes.Connect, OnServerConnect);
        manager.Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect);
        manager.Socket.On(SocketIOEventTypes.Error, OnError);
        // The reconnection events are subscribed by name, not through SocketIOEventTypes.
        manager.Socket.On("reconnect", OnReconnect);
        manager.Socket.On("reconnecting", OnReconnecting);
        manager.Socket.On("reconnect_attempt", OnReconnectAttempt);
        manager.Socket.On("reconnect_failed", OnReconnectFailed);
        manager.Socket.On("chat message", OnChatMessage);
        manager.Open();
    }

    /// <summary>
    /// Both senders need ConnectToChat first, because manager is only created there.
    /// </summary>
    public void SendChatMessage()
    {
        manager.Socket.Emit("chat message", "hello!!!");
    }
    public void SendTimerMessage()
    {
        manager.Socket.Emit("timer", "12321312");
    }
    private void OnChatMessage(Socket socket, Packet packet, params object[] args)
    {
        // Logs the first argument of each received chat message.
        Debug.Log("OnChatMessage : " + args[0].ToString());
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        // manager is null if ConnectToChat was never called.
        if (manager != null)
            manager.Close();
    }

    #region Default Event Handlers

    void OnServerConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Connected");
    }

    void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Disconnected");
    }

    void OnError(Socket socket, Packet packet, params object[] args)
    {
        Error error = args[0] as Error;

        // User marks an exception thrown inside one of these handlers and Internal marks a library
        // error; any other code is logged as a server error.
        switch (error.Code)
        {
            case SocketIOErrors.User:
                Debug.LogWarning("Exception in an event handler!");
                break;

            case SocketIOErrors.Internal:
                Debug.LogWarning("Internal error!");
                break;

            default:
                Debug.LogWarning("server error!");

                break;
        }
    }

    void OnReconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnected");
    }

    void OnReconnecting(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Reconnecting");
    }

    void OnReconnectAttempt(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("ReconnectAttempt");
    }

    void OnReconnectFailed(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("ReconnectFailed");
    }
    #endregion
}
