using System;
using BerryServer;
using UnityEngine;

/// <summary>
/// The room server's client. Update pumps the peer, so every received message, Server_OnConnected
/// included, reaches HandleOperationResponseEvent on the main thread.
/// </summary>
public class OnLineRoomService : MonoBehaviour, IBerryPeerListener
{
    public Action<BerryServer.MessageData> HandleOperationResponseEvent;
    private BerryPeer peer;

    public void Connect(string addr)
    {
        Disconnect();
        peer = new BerryPeer(this);
        peer.Connect(addr);
    }

    public void Disconnect()
    {
        if (peer != null)
        {
            peer.Disconnect();
            peer = null;
        }
    }

    public void SendMessageData(BerryServer.MessageData messageData)
    {
        peer.Send(messageData);
    }

    /// <summary>
    /// Sends a message with only the op code.
    /// </summary>
    public void SendMessageData(MatchOperationCode code)
    {
        BerryServer.MessageData messageData = new BerryServer.MessageData();
        messageData.SetOperationCode((byte)code);
        peer.Send(messageData);
    }

    void Update()
    {
        if (peer != null)
        {
            peer.Service();
        }
    }

    public void OnFristConnect(BerryClient client)
    {
        Debug.Log("room server connected");
    }

    public void OnReceiveHandler(global::MessageData messageData)
    {
        if (HandleOperationResponseEvent != null)
        {
            HandleOperationResponseEvent((BerryServer.MessageData)messageData);
        }
    }

    public void OnSyncResponse(BerryClient client)
    {
    }

    public void OnConnectStatusChange(ConnectStatus connectStatus)
    {
        Debug.Log("room server: " + connectStatus);
    }
}
