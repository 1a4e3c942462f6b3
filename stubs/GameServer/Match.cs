// Stand-in for the game's match server: Photon stand-in frames (ExitGames.Client.Photon.PhotonCodec).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using BerryServer.Lib;
using BerryServer.Lib.Utils;
using ExitGames.Client.Photon;

namespace GameServer
{
    public partial class Server
    {
        static readonly TimeSpan MachineWait = TimeSpan.FromSeconds(3);

        class Waiting
        {
            public Stream stream;
            public int uid;
            public DateTime since;
        }

        readonly List<Waiting> waiting = new List<Waiting>();

        /// <summary>
        /// A connection gets ConnectReturn.Success; each Match_TRYJOIN (parameter 1: a
        /// BerryServer.MessageData holding the uid) queues the player.
        /// </summary>
        void ServeMatch(TcpClient tcp)
        {
            NetworkStream stream = tcp.GetStream();
            Send(stream, (byte)ConnectReturn.Success, new Dictionary<byte, object>());
            try
            {
                byte code;
                Dictionary<byte, object> parameters;
                while ((parameters = PhotonCodec.Read(stream, out code)) != null)
                {
                    if (code == (byte)MatchOperationCode.Match_TRYJOIN)
                    {
                        int uid = new BerryServer.MessageData((byte[])parameters[1]).GetInt();
                        lock (gate)
                        {
                            TryJoin(stream, uid);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The connection is gone.
            }
            lock (gate)
            {
                waiting.RemoveAll(w => w.stream == stream);
            }
        }

        /// <summary>
        /// The client tells its uid only here, not on connecting, so a player whose duel still runs
        /// is sent back to it here, with the connect answer carrying room id and address. Else two
        /// waiting players are paired (Match_JOIN to both), and a player still alone after
        /// MachineWait gets a robot (Match_JOIN_Machine, in MatchTick).
        /// </summary>
        void TryJoin(Stream stream, int uid)
        {
            Room running = rooms.Values.FirstOrDefault(r => r.started && r.info.list.Any(p => p.UID == uid));
            if (running != null)
            {
                Send(stream, (byte)ConnectReturn.Success, RoomParameters(running));
                return;
            }
            waiting.RemoveAll(w => w.uid == uid);
            if (waiting.Count > 0)
            {
                Waiting other = waiting[0];
                waiting.RemoveAt(0);
                Room room = NewRoom(false, other.uid, uid);
                Send(other.stream, (byte)MatchOperationCode.Match_JOIN, RoomParameters(room));
                Send(stream, (byte)MatchOperationCode.Match_JOIN, RoomParameters(room));
            }
            else
            {
                waiting.Add(new Waiting { stream = stream, uid = uid, since = DateTime.Now });
            }
        }

        void MatchTick()
        {
            foreach (Waiting alone in waiting.Where(w => DateTime.Now - w.since >= MachineWait).ToList())
            {
                waiting.Remove(alone);
                Send(alone.stream, (byte)MatchOperationCode.Match_JOIN_Machine, RoomParameters(NewRoom(true, alone.uid)));
            }
        }

        Dictionary<byte, object> RoomParameters(Room room)
        {
            return new Dictionary<byte, object> { { 1, room.id }, { 2, IPUtils.Host + ":" + roomPort } };
        }

        static void Send(Stream stream, byte code, Dictionary<byte, object> parameters)
        {
            byte[] frame = PhotonCodec.Encode(code, parameters);
            try
            {
                lock (stream)
                {
                    stream.Write(frame);
                }
            }
            catch (Exception)
            {
                // A closed connection; its reader cleans up.
            }
        }
    }
}
