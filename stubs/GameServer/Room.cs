// Stand-in for the game's room server: BerryServer frames (BerryClient) carrying
// BerryServer.MessageData, op codes from LobbyOperationCode.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using BerryServer;
using BerryServer.Lib;

namespace GameServer
{
    public partial class Server
    {
        static readonly TimeSpan PrepareTime = TimeSpan.FromSeconds(2);
        static readonly TimeSpan RoomLimit = TimeSpan.FromMinutes(30);
        const int RobotUid = 0;

        class Room
        {
            public string id;
            public bool machine;
            public Bnuser2 info = new Bnuser2();
            public Dictionary<int, BerryClient> clients = new Dictionary<int, BerryClient>();
            public DateTime created = DateTime.Now;
            public DateTime startAt = DateTime.MaxValue;
            public bool started;
            public int time;
            public float robotProgress;
        }

        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        readonly Random random = new Random();
        int nextRoom;

        /// <summary>
        /// A duel on a random seed and board type (0..4) for the players, plus the robot in machine
        /// mode.
        /// </summary>
        Room NewRoom(bool machine, params int[] uids)
        {
            Room room = new Room { id = "" + ++nextRoom, machine = machine };
            room.info.numid = random.Next(1, 1000000);
            room.info.level = random.Next(0, 5);
            foreach (int uid in uids)
            {
                User user = Find(uid);
                room.info.list.Add(new Bnuser2Player { UID = uid, name = user.info.nikename, score = user.score });
            }
            if (machine)
            {
                room.info.list.Add(new Bnuser2Player { UID = RobotUid, name = "Robot" });
            }
            rooms[room.id] = room;
            return room;
        }

        void ServeRoom(TcpClient tcp)
        {
            BerryClient client = new BerryClient(tcp);
            Send(client, LobbyOperationCode.Server_OnConnected, null);
            try
            {
                BerryServer.MessageData message;
                while ((message = client.Receive()) != null)
                {
                    lock (gate)
                    {
                        Handle(client, message);
                    }
                }
            }
            catch (Exception)
            {
                // The connection is gone.
            }
            lock (gate)
            {
                foreach (Room room in rooms.Values)
                {
                    foreach (int uid in room.clients.Where(c => c.Value == client).Select(c => c.Key).ToList())
                    {
                        room.clients.Remove(uid);
                    }
                }
            }
        }

        void Handle(BerryClient client, BerryServer.MessageData message)
        {
            LobbyOperationCode code = (LobbyOperationCode)message.GetOperationCode();
            Room room = rooms.Values.FirstOrDefault(r => r.clients.ContainsValue(client));
            switch (code)
            {
                case LobbyOperationCode.Client_Prepare:
                case LobbyOperationCode.Client_MachineMode:
                case LobbyOperationCode.Client_ReJoinRoom:
                    {
                        // Body: room id, uid. The room knows from the match whether it has a robot.
                        string id = message.GetString();
                        int uid = message.GetInt();
                        if (!rooms.TryGetValue(id, out room) || !room.info.list.Any(p => p.UID == uid))
                        {
                            Send(client, LobbyOperationCode.Server_TimeOut, null);
                            break;
                        }
                        room.clients[uid] = client;
                        if (code == LobbyOperationCode.Client_ReJoinRoom)
                        {
                            if (room.started)
                            {
                                Send(client, LobbyOperationCode.Server_StratGame, room.info);
                            }
                        }
                        else if (room.startAt == DateTime.MaxValue && room.clients.Count == room.info.list.Count - (room.machine ? 1 : 0))
                        {
                            SendAll(room, LobbyOperationCode.Server_BeginPrepare, room.info);
                            room.startAt = DateTime.Now + PrepareTime;
                        }
                        break;
                    }
                case LobbyOperationCode.Client_Sync when room != null:
                    {
                        float progress = message.GetFloat();
                        foreach (BerryClient other in room.clients.Values.Where(c => c != client))
                        {
                            Send(other, LobbyOperationCode.Server_Sync, progress);
                        }
                        break;
                    }
                case LobbyOperationCode.Client_Surrender when room != null:
                    {
                        Send(client, LobbyOperationCode.Server_SurrenderComplete, null);
                        int loser = room.clients.First(c => c.Value == client).Key;
                        room.clients.Remove(loser);
                        End(room, room.info.list.First(p => p.UID != loser).UID);
                        break;
                    }
                case LobbyOperationCode.Client_CompleteEvent when room != null:
                    {
                        End(room, room.clients.First(c => c.Value == client).Key);
                        break;
                    }
            }
        }

        /// <summary>
        /// Each second: a room whose players are prepared starts (Server_StratGame), a running one
        /// counts its seconds (Server_TimeCount) and every third second moves its robot on
        /// (Server_Sync_RandomMode, the robot wins at 1); a room past RoomLimit times out.
        /// </summary>
        void RoomTick()
        {
            foreach (Room room in rooms.Values.ToList())
            {
                if (DateTime.Now - room.created > RoomLimit)
                {
                    SendAll(room, LobbyOperationCode.Server_TimeOut, null);
                    rooms.Remove(room.id);
                }
                else if (!room.started)
                {
                    if (DateTime.Now >= room.startAt)
                    {
                        room.started = true;
                        SendAll(room, LobbyOperationCode.Server_StratGame, room.info);
                    }
                }
                else
                {
                    room.time++;
                    SendAll(room, LobbyOperationCode.Server_TimeCount, room.time);
                    if (room.machine && room.time % 3 == 0)
                    {
                        room.robotProgress = Math.Min(1f, room.robotProgress + random.Next(1, 4) / 100f);
                        SendAll(room, LobbyOperationCode.Server_Sync_RandomMode, room.robotProgress);
                        if (room.robotProgress >= 1f)
                        {
                            End(room, RobotUid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Server_Win with the winner's uid to those still in the room; a player who wins scores a
        /// point.
        /// </summary>
        void End(Room room, int winner)
        {
            SendAll(room, LobbyOperationCode.Server_Win, winner);
            if (!(room.machine && winner == RobotUid))
            {
                Find(winner).score++;
            }
            rooms.Remove(room.id);
        }

        void SendAll(Room room, LobbyOperationCode code, object body)
        {
            foreach (BerryClient client in room.clients.Values)
            {
                Send(client, code, body);
            }
        }

        /// <summary>
        /// body (an int, a float or a bean) follows the head; null sends the op code alone.
        /// </summary>
        static void Send(BerryClient client, LobbyOperationCode code, object body)
        {
            BerryServer.MessageData message = new BerryServer.MessageData();
            message.SetOperationCode((byte)code);
            if (body != null)
            {
                message.AddObject(body);
            }
            try
            {
                client.Send(message);
            }
            catch (Exception)
            {
                // A closed connection; its reader cleans up.
            }
        }
    }
}
