// Stand-in for Photon's client library (ExitGames.Client.Photon): a plain TCP client to the match
// server stand-in, with a small codec of its own that the server stand-in shares.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Tcp
    }

    public enum DebugLevel
    {
        ERROR
    }

    public enum StatusCode
    {
        Connect,
        Disconnect,
        ExceptionOnConnect
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;

        public object this[byte parameterCode]
        {
            get { return Parameters[parameterCode]; }
        }
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
    }

    /// <summary>
    /// One frame: a 4-byte length (little-endian) of what follows, the op code byte, the parameter
    /// count byte, then per parameter its key byte, a type byte ('s' string, 'i' int, 'b' byte[])
    /// and the value (BinaryWriter encoding; byte[] with a 4-byte length first). Used both ways:
    /// requests from the client and responses from the server.
    /// </summary>
    public static class PhotonCodec
    {
        public static byte[] Encode(byte code, Dictionary<byte, object> parameters)
        {
            MemoryStream memory = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memory);
            writer.Write(0);
            writer.Write(code);
            writer.Write((byte)parameters.Count);
            foreach (KeyValuePair<byte, object> parameter in parameters)
            {
                writer.Write(parameter.Key);
                if (parameter.Value is string)
                {
                    writer.Write((byte)'s');
                    writer.Write((string)parameter.Value);
                }
                else if (parameter.Value is int)
                {
                    writer.Write((byte)'i');
                    writer.Write((int)parameter.Value);
                }
                else
                {
                    byte[] bytes = (byte[])parameter.Value;
                    writer.Write((byte)'b');
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                }
            }
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write((int)memory.Length - 4);
            return memory.ToArray();
        }

        /// <summary>
        /// Blocks until a whole frame is in; null when the stream has ended.
        /// </summary>
        public static Dictionary<byte, object> Read(Stream stream, out byte code)
        {
            code = 0;
            byte[] length = new byte[4];
            if (stream.ReadAtLeast(length, 4, false) < 4)
            {
                return null;
            }
            byte[] frame = new byte[BitConverter.ToInt32(length, 0)];
            stream.ReadExactly(frame);
            BinaryReader reader = new BinaryReader(new MemoryStream(frame));
            code = reader.ReadByte();
            int count = reader.ReadByte();
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            for (int i = 0; i < count; i++)
            {
                byte key = reader.ReadByte();
                switch ((char)reader.ReadByte())
                {
                    case 's':
                        parameters[key] = reader.ReadString();
                        break;
                    case 'i':
                        parameters[key] = reader.ReadInt32();
                        break;
                    default:
                        parameters[key] = reader.ReadBytes(reader.ReadInt32());
                        break;
                }
            }
            return parameters;
        }
    }

    /// <summary>
    /// Connect waits for the TCP connection (at most five seconds); a background task reads the
    /// server's frames, and Service hands them and status changes to the listener on the calling
    /// thread, as Photon's client does.
    /// </summary>
    public class PhotonPeer
    {
        private IPhotonPeerListener listener;
        private TcpClient tcp;
        private NetworkStream stream;
        private ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol)
        {
            this.listener = listener;
        }

        /// <summary>
        /// address is "host:port". The stand-in server serves one application, so appName is not
        /// sent.
        /// </summary>
        public void Connect(string address, string appName)
        {
            string[] hostPort = address.Split(':');
            tcp = new TcpClient();
            try
            {
                if (!tcp.ConnectAsync(hostPort[0], int.Parse(hostPort[1])).Wait(5000))
                {
                    throw new TimeoutException("connect to " + address + " timed out");
                }
            }
            catch (Exception e)
            {
                tcp.Close();
                string message = e.GetBaseException().Message;
                events.Enqueue(() => listener.DebugReturn(DebugLevel.ERROR, message));
                events.Enqueue(() => listener.OnStatusChanged(StatusCode.ExceptionOnConnect));
                return;
            }
            stream = tcp.GetStream();
            events.Enqueue(() => listener.OnStatusChanged(StatusCode.Connect));
            Task.Run(Read);
        }

        private void Read()
        {
            try
            {
                byte code;
                Dictionary<byte, object> parameters;
                while ((parameters = PhotonCodec.Read(stream, out code)) != null)
                {
                    OperationResponse response = new OperationResponse { OperationCode = code, Parameters = parameters };
                    events.Enqueue(() => listener.OnOperationResponse(response));
                }
            }
            catch (Exception)
            {
            }
            events.Enqueue(() => listener.DebugReturn(DebugLevel.ERROR, "connection to the match server lost"));
            events.Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
        }

        public void SendOperation(byte operationCode, Dictionary<byte, object> operationParameters)
        {
            byte[] frame = PhotonCodec.Encode(operationCode, operationParameters);
            stream.Write(frame, 0, frame.Length);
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
            tcp.Close();
        }
    }
}
