using System;
using System.Collections.Generic;
using BerryServer.Lib.Utils;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// The match server's client. Update pumps the peer, so responses and a failed or lost connection
/// reach the handlers on the main thread.
/// </summary>
public class OnLineGameService : MonoBehaviour, IPhotonPeerListener
{
    public Action<OperationResponse> HandleOperationResponseEvent;
    public Action<DebugLevel, string> HandleDebugEvent;
    private PhotonPeer peer;

    /// <summary>
    /// Only the port of addr is kept: the host is IPUtils.Host.
    /// </summary>
    public void Connect(string addr, string appName)
    {
        Disconnect();
        peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
        peer.Connect(IPUtils.FinalAddr(addr), appName);
    }

    public void Disconnect()
    {
        if (peer != null)
        {
            peer.Disconnect();
            peer = null;
        }
    }

    /// <summary>
    /// The message's bytes go as parameter 1 of the operation.
    /// </summary>
    public void SendMessageData(MatchOperationCode code, BerryServer.MessageData messageData)
    {
        peer.SendOperation((byte)code, new Dictionary<byte, object> { { 1, messageData.ToDataBytes() } });
    }

    void Update()
    {
        if (peer != null)
        {
            peer.Service();
        }
    }

    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log("match server: " + message);
        if (HandleDebugEvent != null)
        {
            HandleDebugEvent(level, message);
        }
    }

    public void OnOperationResponse(OperationResponse operationResponse)
    {
        if (HandleOperationResponseEvent != null)
        {
            HandleOperationResponseEvent(operationResponse);
        }
    }

    public void OnStatusChanged(StatusCode statusCode)
    {
        Debug.Log("match server status: " + statusCode);
    }
}
