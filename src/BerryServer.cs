using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace BerryServer
{
    /// <summary>
    /// A room message: byte 0 is the op code (SetOperationCode / GetOperationCode), byte 1 the
    /// berry operation (GetBerryOpreation), the body follows. A new message reserves the two head
    /// bytes; one made from received bytes reads its body after them.
    /// </summary>
    public class MessageData : global::MessageData
    {
        public MessageData()
        {
            AddShort(0);
        }

        public MessageData(byte[] bytes) : base(bytes)
        {
            GetShort();
        }
    }

    public enum ConnectStatus
    {
        Connected,
        Failed,
        Disconnected
    }

    public interface IBerryPeerListener
    {
        void OnFristConnect(BerryClient client);
        void OnReceiveHandler(global::MessageData messageData);
        void OnSyncResponse(BerryClient client);
        void OnConnectStatusChange(ConnectStatus connectStatus);
    }

    /// <summary>
    /// One TCP connection carrying frames: a 4-byte big-endian length, then the message bytes
    /// (head included). The room server stand-in uses it for its side of the connection too.
    /// </summary>
    public class BerryClient
    {
        private TcpClient tcp;
        private NetworkStream stream;

        public BerryClient(TcpClient tcp)
        {
            this.tcp = tcp;
            stream = tcp.GetStream();
        }

        public void Send(MessageData message)
        {
            byte[] body = message.ToDataBytes();
            byte[] frame = new byte[4 + body.Length];
            Array.Copy(global::MessageData.Int2Bytes(body.Length, 4), frame, 4);
            Array.Copy(body, 0, frame, 4, body.Length);
            lock (stream)
            {
                stream.Write(frame, 0, frame.Length);
            }
        }

        /// <summary>
        /// Blocks until a whole frame is in; null when the connection is closed.
        /// </summary>
        public MessageData Receive()
        {
            byte[] length = new byte[4];
            if (stream.ReadAtLeast(length, 4, false) < 4)
            {
                return null;
            }
            byte[] body = new byte[global::MessageData.Bytes2Int(length, 0, 4)];
            stream.ReadExactly(body);
            return new MessageData(body);
        }

        public void Close()
        {
            tcp.Close();
        }
    }

    /// <summary>
    /// Client side of a room connection. Connect waits for the TCP connection (at most five
    /// seconds); a background task reads frames, and Service hands connection changes and received
    /// messages to the listener on the calling thread.
    /// </summary>
    public class BerryPeer
    {
        private IBerryPeerListener listener;
        private BerryClient client;
        private ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();

        public BerryPeer(IBerryPeerListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// address is "host:port".
        /// </summary>
        public void Connect(string address)
        {
            string[] hostPort = address.Split(':');
            TcpClient tcp = new TcpClient();
            try
            {
                if (!tcp.ConnectAsync(hostPort[0], int.Parse(hostPort[1])).Wait(5000))
                {
                    throw new TimeoutException("connect to " + address + " timed out");
                }
            }
            catch (Exception)
            {
                tcp.Close();
                events.Enqueue(() => listener.OnConnectStatusChange(ConnectStatus.Failed));
                return;
            }
            client = new BerryClient(tcp);
            events.Enqueue(() => listener.OnConnectStatusChange(ConnectStatus.Connected));
            events.Enqueue(() => listener.OnFristConnect(client));
            Task.Run(Read);
        }

        private void Read()
        {
            try
            {
                MessageData message;
                while ((message = client.Receive()) != null)
                {
                    MessageData received = message;
                    events.Enqueue(() => listener.OnReceiveHandler(received));
                }
            }
            catch (Exception)
            {
            }
            events.Enqueue(() => listener.OnConnectStatusChange(ConnectStatus.Disconnected));
        }

        public void Send(MessageData message)
        {
            client.Send(message);
        }

        public void Service()
        {
            Action action;
            while (events.TryDequeue(out action))
            {
                action();
            }
        }

        public void Disconnect()
        {
            if (client != null)
            {
                client.Close();
            }
        }
    }
}

namespace BerryServer.Lib
{
    /// <summary>
    /// Op codes of room messages (byte 0 of a BerryServer.MessageData).
    /// </summary>
    public enum LobbyOperationCode : byte
    {
        Server_OnConnected = 1,
        Server_BeginPrepare = 2,
        Server_StratGame = 3,
        Server_TimeCount = 4,
        Server_Sync = 5,
        Server_Sync_RandomMode = 6,
        Server_Win = 7,
        Server_SurrenderComplete = 8,
        Server_TimeOut = 9,
        Server_Server_ReqestEvent = 10,
        Client_Prepare = 21,
        Client_MachineMode = 22,
        Client_ReJoinRoom = 23,
        Client_Sync = 24,
        Client_Surrender = 25,
        Client_CompleteEvent = 26,
        Client_ReqestEvent = 27
    }

    /// <summary>
    /// The match server's answer to a connection. Shares a byte switch with MatchOperationCode, so
    /// it must not equal any of its values.
    /// </summary>
    public enum ConnectReturn : byte
    {
        Success = 1
    }
}

namespace BerryServer.Lib.Utils
{
    public static class IPUtils
    {
        /// <summary>
        /// The host of every server: GAME_SERVER_HOST, default 127.0.0.1.
        /// </summary>
        public static string Host
        {
            get
            {
                string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
                return string.IsNullOrEmpty(host) ? "127.0.0.1" : host;
            }
        }

        /// <summary>
        /// "ip:port" becomes "Host:port", so only the port of the given address is kept.
        /// </summary>
        public static string FinalAddr(string addr)
        {
            return Host + ":" + addr.Substring(addr.LastIndexOf(':') + 1);
        }
    }
}
