// Stand-in for the game's server: HTTP routes (this file), the match server (Match.cs) and the room
// server (Room.cs). State lives in memory only; every answer comes from the request and that state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BerryServer.Lib.Utils;

namespace GameServer
{
    public partial class Server
    {
        const int StartGold = 100;
        const int TipPrice = 10;
        const int AdReward = 20;
        const int AdsPerDay = 5;

        class User
        {
            public Bnuser info;
            public int score;
            public DateTime renamed = DateTime.MinValue;
            public DateTime day;
            public int adsLeft;
            public HashSet<string> adLevels = new HashSet<string>();
            public Numlevel numlevel = new Numlevel();
        }

        readonly int httpPort;
        readonly int matchPort;
        readonly int roomPort;
        readonly object gate = new object();
        readonly List<TcpClient> connections = new List<TcpClient>();
        HttpListener http;
        TcpListener matchListener;
        TcpListener roomListener;
        Timer timer;

        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        readonly Dictionary<string, int> devices = new Dictionary<string, int>();
        readonly Dictionary<string, int> socials = new Dictionary<string, int>();
        readonly Dictionary<string, Intlevel> hourLevels = new Dictionary<string, Intlevel>();
        // Best time of each player on an on-the-hour board, by the board's key.
        readonly Dictionary<string, Dictionary<int, int>> hourResults = new Dictionary<string, Dictionary<int, int>>();
        int nextUid = 1;

        public Server(int httpPort = 5080, int matchPort = 5015, int roomPort = 5016)
        {
            this.httpPort = httpPort;
            this.matchPort = matchPort;
            this.roomPort = roomPort;
        }

        /// <summary>
        /// Listens on IPUtils.Host (GAME_SERVER_HOST or 127.0.0.1) and returns at once.
        /// </summary>
        public void Start()
        {
            IPAddress address = Dns.GetHostAddresses(IPUtils.Host)[0];
            http = new HttpListener();
            http.Prefixes.Add("http://" + IPUtils.Host + ":" + httpPort + "/");
            http.Start();
            matchListener = new TcpListener(address, matchPort);
            matchListener.Start();
            roomListener = new TcpListener(address, roomPort);
            roomListener.Start();
            Task.Run(ServeHttp);
            Task.Run(() => Accept(matchListener, ServeMatch));
            Task.Run(() => Accept(roomListener, ServeRoom));
            timer = new Timer(Tick, null, 1000, 1000);
        }

        public void Stop()
        {
            timer.Dispose();
            http.Close();
            matchListener.Stop();
            roomListener.Stop();
            lock (gate)
            {
                foreach (TcpClient tcp in connections)
                {
                    tcp.Close();
                }
            }
        }

        async Task Accept(TcpListener listener, Action<TcpClient> serve)
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = await listener.AcceptTcpClientAsync();
                    lock (gate)
                    {
                        connections.Add(tcp);
                    }
                    _ = Task.Run(() =>
                    {
                        serve(tcp);
                        lock (gate)
                        {
                            connections.Remove(tcp);
                        }
                        tcp.Close();
                    });
                }
            }
            catch (Exception)
            {
                // Stop ends the listener.
            }
        }

        void Tick(object state)
        {
            lock (gate)
            {
                MatchTick();
                RoomTick();
            }
        }

        async Task ServeHttp()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await http.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                try
                {
                    MessageData reply;
                    lock (gate)
                    {
                        reply = Answer(context.Request.Url.AbsolutePath.Trim('/'), MessageData.CreateMessage(body.ToArray()));
                    }
                    if (reply == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.OutputStream.Write(reply.ToDataBytes());
                    }
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// The reply to one route, reading the parameters in the order the client adds them; null
        /// for an unknown route.
        /// </summary>
        MessageData Answer(string route, MessageData request)
        {
            MessageData reply = new MessageData();
            switch (route)
            {
                case "login":
                    reply.AddBean(Login(request.GetString()).info);
                    break;
                case "wxlogin":
                    {
                        // The first bind ties the social id to the device's account (reply: its
                        // uid); later the device takes over the account bound before.
                        string device = request.GetString();
                        string social = request.GetString();
                        // The claimed social id counts only when the sign-in's id token vouches
                        // for it (the sign-in stand-in's token is "id-token-<id>"); else 400.
                        if (request.GetString() != "id-token-" + social)
                        {
                            throw new UnauthorizedAccessException();
                        }
                        int bound;
                        if (socials.TryGetValue(social, out bound))
                        {
                            devices[device] = bound;
                            reply.AddBean(new BnuserAndNumlevel { UserInfo = Find(bound).info, numlevel = Find(bound).numlevel });
                        }
                        else
                        {
                            socials[social] = Login(device).info.uid;
                            reply.AddInt(socials[social]);
                        }
                        break;
                    }
                case "sexname":
                    {
                        User user = Find(request.GetInt());
                        string name = request.GetString();
                        if (DateTime.Now - user.renamed < TimeSpan.FromMinutes(5))
                        {
                            reply.AddInt(-1);
                        }
                        else
                        {
                            user.renamed = DateTime.Now;
                            user.info.nikename = name;
                            reply.AddInt(1);
                        }
                        break;
                    }
                case "mailsGlodNotice":
                    {
                        User user = Find(request.GetInt());
                        reply.AddInt(0); // the stand-in sends no mail
                        reply.AddInt(user.info.glod);
                        reply.AddInt(user.score);
                        reply.AddInt(hourResults.Values.Count(r => r.ContainsKey(user.info.uid)));
                        break;
                    }
                case "lookAdNum":
                    {
                        User user = Today(request.GetInt());
                        reply.AddInt(user.adsLeft > 0 ? user.adsLeft : -1);
                        break;
                    }
                case "adManager":
                    {
                        // GetAdReward and ADreward send uid and device id: the uid is enough.
                        User user = Today(request.GetInt());
                        if (user.adsLeft > 0)
                        {
                            user.adsLeft--;
                            user.info.glod += AdReward;
                            reply.AddInt(AdReward);
                        }
                        else
                        {
                            reply.AddInt(-1);
                        }
                        break;
                    }
                case "tipGlod":
                    {
                        User user = Find(request.GetInt());
                        if (user.info.glod >= TipPrice)
                        {
                            user.info.glod -= TipPrice;
                            reply.AddInt(1);
                        }
                        else
                        {
                            reply.AddInt(-1);
                        }
                        break;
                    }
                case "lookLevelAdvenceGet":
                    {
                        User user = Today(request.GetInt());
                        reply.AddInt(user.adLevels.Contains(request.GetString()) ? -1 : 1);
                        break;
                    }
                case "getAdLevel":
                    {
                        User user = Today(request.GetInt());
                        user.adLevels.Add(request.GetString());
                        reply.AddInt(user.adLevels.Count);
                        break;
                    }
                case "Wholechallengelevel":
                    {
                        int uid = request.GetInt();
                        int type = request.GetInt();
                        int page = request.GetInt();
                        // Page 1 is the last ten hours, newest first; page 2 the ten before.
                        DateTime hour = DateTime.Today.AddHours(DateTime.Now.Hour - 10 * (page - 1));
                        List<Intlevel2> levels = new List<Intlevel2>();
                        for (int i = 0; i < 10; i++)
                        {
                            levels.Add(HourEntry(type, hour.AddHours(-i), uid));
                        }
                        reply.AddObject(levels);
                        break;
                    }
                case "searchwholelevel":
                    {
                        int type = request.GetInt();
                        DateTime hour;
                        // On-the-hour boards are of types 0 to 4 only.
                        bool found = DateTime.TryParseExact(request.GetString(), "yyMMddHH", CultureInfo.InvariantCulture, DateTimeStyles.None, out hour)
                            && hour <= DateTime.Now && type <= 4;
                        reply.AddInt(found ? HourLevel(type, hour).levelCode : -1);
                        break;
                    }
                case "wholelevelresult":
                    {
                        // uid, the board's nid and code, its type and the seconds taken; a
                        // player's best time is kept.
                        int uid = request.GetInt();
                        int nid = request.GetInt();
                        request.GetInt();
                        string key = request.GetInt() + "/" + nid;
                        int time = request.GetInt();
                        if (!hourResults.ContainsKey(key))
                        {
                            hourResults[key] = new Dictionary<int, int>();
                        }
                        int best;
                        hourResults[key][uid] = hourResults[key].TryGetValue(uid, out best) ? Math.Min(best, time) : time;
                        reply.AddInt(1);
                        break;
                    }
                case "passlevel":
                    {
                        // uid, the challenge mode key and the levels completed in it.
                        Numlevel numlevel = Find(request.GetInt()).numlevel;
                        string[] modes = { "4_1", "6_1", "9_1", "9_2", "9_3", "9_4", "9_5", "9_6" };
                        FieldInfo field = typeof(Numlevel).GetFields()[Array.IndexOf(modes, request.GetString())];
                        field.SetValue(numlevel, Math.Max((int)field.GetValue(numlevel), request.GetInt()));
                        reply.AddInt(1);
                        break;
                    }
                case "rankpass":
                    reply.AddObject(RankPage(request.GetInt()));
                    break;
                case "userpassrank":
                    reply.AddObject(RankPage(Ranking().IndexOf(Find(request.GetInt())) / 10 + 1));
                    break;
                case "usermessage":
                    {
                        User user = Find(request.GetInt());
                        reply.AddBean(RankEntry(user, Ranking().IndexOf(user) + 1));
                        break;
                    }
                case "verRank":
                    {
                        User user = Find(request.GetInt());
                        reply.AddObject(new List<VerRank> { new VerRank { rank = Ranking().IndexOf(user) + 1, num = user.score } });
                        break;
                    }
                default:
                    return null;
            }
            return reply;
        }

        /// <summary>
        /// The user with that uid; one the server has not seen yet (kept by a client across a
        /// restart of this in-memory server) is made anew.
        /// </summary>
        User Find(int uid)
        {
            User user;
            if (!users.TryGetValue(uid, out user))
            {
                user = new User { info = new Bnuser { uid = uid, nikename = "Player" + uid, avatar = uid % 20, glod = StartGold } };
                users[uid] = user;
                nextUid = Math.Max(nextUid, uid + 1);
            }
            return user;
        }

        User Login(string device)
        {
            int uid;
            if (!devices.TryGetValue(device, out uid))
            {
                uid = nextUid;
                devices[device] = uid;
            }
            User user = Find(uid);
            user.info.phoneip = device;
            return user;
        }

        /// <summary>
        /// The user, with the daily ad count and the levels opened by ads reset on a new day.
        /// </summary>
        User Today(int uid)
        {
            User user = Find(uid);
            if (user.day != DateTime.Today)
            {
                user.day = DateTime.Today;
                user.adsLeft = AdsPerDay;
                user.adLevels.Clear();
            }
            return user;
        }

        /// <summary>
        /// The on-the-hour board of a type for an hour: its id is the hour as yyMMddHH (what the
        /// search takes) and its seed is drawn from id and type, so it is the same on every run.
        /// </summary>
        Intlevel HourLevel(int type, DateTime hour)
        {
            int nid = int.Parse(hour.ToString("yyMMddHH", CultureInfo.InvariantCulture));
            string key = type + "/" + nid;
            if (!hourLevels.ContainsKey(key))
            {
                hourLevels[key] = new Intlevel { nid = nid, ttime = hour.Hour, levelCode = new Random(nid * 5 + type).Next(1, 1000000) };
            }
            return hourLevels[key];
        }

        /// <summary>
        /// The board with its results: players, best time, the first three and the asking user's
        /// own place (state "0" until finished).
        /// </summary>
        Intlevel2 HourEntry(int type, DateTime hour, int uid)
        {
            Intlevel2 entry = new Intlevel2 { intlevel = HourLevel(type, hour) };
            Dictionary<int, int> results;
            if (!hourResults.TryGetValue(type + "/" + entry.intlevel.nid, out results))
            {
                return entry;
            }
            List<IntlevelUser> places = results.OrderBy(r => r.Value).ThenBy(r => r.Key)
                .Select((r, i) => new IntlevelUser { index = i, uid = r.Key, nikename = Find(r.Key).info.nikename, avatar = Find(r.Key).info.avatar, time = r.Value }).ToList();
            entry.intlevel.usernum = places.Count;
            entry.intlevel.ptime = places[0].time;
            IntlevelUser mine = places.Find(p => p.uid == uid);
            entry.state = mine == null ? "0" : mine.index + 1 + string.Empty;
            entry.list = places.Take(3).ToList();
            if (mine != null && mine.index >= 3)
            {
                entry.list.Add(mine);
            }
            return entry;
        }

        List<User> Ranking()
        {
            return users.Values.OrderByDescending(u => u.score).ThenBy(u => u.info.uid).ToList();
        }

        /// <summary>
        /// Ten places of the rank by score, page 1 from place 1.
        /// </summary>
        List<RankUserLevel> RankPage(int page)
        {
            int first = (Math.Max(page, 1) - 1) * 10;
            return Ranking().Skip(first).Take(10).Select((u, i) => RankEntry(u, first + i + 1)).ToList();
        }

        /// <summary>
        /// A row of the rank, with the levels the user completed in each challenge mode.
        /// </summary>
        RankUserLevel RankEntry(User user, int index)
        {
            Numlevel n = user.numlevel;
            return new RankUserLevel { index = index, uid = user.info.uid, nikename = user.info.nikename, avatar = user.info.avatar, score = user.score,
                sigong = n.sigong, liugong = n.liugong, putong = n.putong, zhuanjia = n.zhuanjia, dashi = n.dashi, daoshi = n.daoshi, yinshi = n.yinshi, guoshou = n.guoshou };
        }
    }
}
