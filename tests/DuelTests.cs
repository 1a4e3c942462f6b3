// Online duel against the match and room server stand-ins, played through the
// scene. The other player is a second signed-in client on the same servers, using the game's own
// services, or (two players) a second example program on a save folder of its own.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BerryServer.Lib;
using BerryServer.Lib.Utils;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's side runs through the game's own UI commands. The rival is scripted directly with
/// OnLineGameService and OnLineRoomService on a separate GameObject. Each test builds a new
/// GameHost, either itself or through Search.
/// </summary>
public class DuelTests
{
    /// <summary>
    /// game must be set, by Search or by the test, before the accessors below are used.
    /// </summary>
    GameHost game;
    readonly Bnuser rival = new Bnuser();
    /// <summary>
    /// Every match server reply and every room message to the rival is kept in arrival order.
    /// Last() and RivalGot therefore see the newest one.
    /// </summary>
    readonly List<OperationResponse> rivalMatch = new List<OperationResponse>();
    readonly List<BerryServer.MessageData> rivalRoom = new List<BerryServer.MessageData>();
    OnLineRoomService rivalService;

    /// <summary>
    /// These accessors look up the UI through game on every use, so they follow a GameHost that a
    /// test has replaced.
    /// </summary>
    UIOnlineServiceWindow Online => game.Get<UIOnlineServiceWindow>("Canvas_Online");
    UIMainGameWindow GameWindow => game.Get<UIMainGameWindow>("Canvas_Main_Game");
    UIPanelDuiZhanTop Top => game.Get<UIPanelDuiZhanTop>("slider_net");

    /// <summary>Another player signs in and waits at the match server; handed a room, he prepares in it.</summary>
    void RivalWaits()
    {
        // The login reply is unpacked into rival. Its uid is the sign that the login is done, so
        // the next line waits for it to become non-zero.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"), b => MessageData.CreateMessage(b).Pakcet2Object(rival), null, () => "rival-" + System.Guid.NewGuid());
        Assert.True(game.RunUntil(() => rival.uid != 0));
        GameObject go = new GameObject("Rival");
        OnLineGameService match = go.AddComponent<OnLineGameService>();
        rivalService = go.AddComponent<OnLineRoomService>();
        // The room service is assigned before this handler can run. On Match_JOIN, the reply holds
        // the room address under key 2, and the rival connects there.
        match.HandleOperationResponseEvent = r =>
        {
            rivalMatch.Add(r);
            if (r.OperationCode == (byte)MatchOperationCode.Match_JOIN)
            {
                rivalService.Connect(IPUtils.FinalAddr((string)r[2]));
            }
        };
        rivalService.HandleOperationResponseEvent = m =>
        {
            rivalRoom.Add(m);
            // Once the room connection is up, the rival prepares with the room id from the newest
            // match reply (key 1) and his uid. That reply must be the join reply.
            if (m.GetOperationCode() == (byte)LobbyOperationCode.Server_OnConnected)
            {
                RivalSends(LobbyOperationCode.Client_Prepare, (string)rivalMatch.Last()[1], rival.uid);
            }
        };
        match.Connect(IPUtils.Host + ":5015", "SDMatchServer");
        // The test waits for the first match server reply before asking to join. The join message
        // carries only the rival's uid.
        Assert.True(game.RunUntil(() => rivalMatch.Count > 0));
        BerryServer.MessageData join = new BerryServer.MessageData();
        join.AddInt(rival.uid);
        match.SendMessageData(MatchOperationCode.Match_TRYJOIN, join);
    }

    void RivalSends(LobbyOperationCode code, params object[] body)
    {
        // The op code is set first, then each body value is added in the order given. The room
        // reads the values back in that same order.
        BerryServer.MessageData m = new BerryServer.MessageData();
        m.SetOperationCode((byte)code);
        foreach (object o in body)
        {
            m.AddObject(o);
        }
        rivalService.SendMessageData(m);
    }

    BerryServer.MessageData RivalGot(LobbyOperationCode code)
    {
        // Returns the newest room message with that code, or null if none has arrived.
        return rivalRoom.LastOrDefault(m => m.GetOperationCode() == (byte)code);
    }

    /// <summary>The player opens the duel window and searches, with or without a player waiting.</summary>
    void Search(bool withRival)
    {
        // Every search starts a new game on a fresh save folder. When a rival is wanted, he
        // already waits at the match server before Match is clicked.
        game = new GameHost();
        if (withRival)
        {
            RivalWaits();
        }
        game.Do("call UIController.JoinDunzhan");
        game.Do("click Canvas_Online/Panel_RankPass/Button_Match");
    }

    void Playing()
    {
        // Within 15 seconds, the game window must be up and input unlocked, which is after the
        // opening countdown.
        Assert.True(game.RunUntil(() => GameWindow.gameObject.activeSelf && !GameController.Instance.isLockInput, 15), "the duel did not start");
    }

    [Fact]
    public void OpeningConnectsOnServerHostElseShows10113AndShuts()
    {
        game = new GameHost();
        // The test stops the server, so opening the duel must show the 10113 text and leave the
        // online window shut. The finally block restarts the server even if an assert fails, so
        // later steps and tests have it.
        GameHost.StopServer();
        try
        {
            game.Do("call UIController.JoinDunzhan");
            game.Wait(0.5f);
            Assert.Equal(GameHost.T("10113"), game.Dialog());
            Assert.False(Online.gameObject.activeSelf);
            game.Do("click UIDialog/dialogRoot/btn_ok");
        }
        finally
        {
            GameHost.StartServer();
        }
        // The same game, now with the server up, opens the duel window with no dialog.
        game.Do("call UIController.JoinDunzhan");
        game.Wait(0.5f);
        Assert.Null(game.Dialog());
        Assert.True(Online.gameObject.activeSelf);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void SearchCountsSecondsAndJoinsTheRoomHandedOver(bool rivalWaiting)
    {
        Search(rivalWaiting);
        if (rivalWaiting)
        {
            // With a rival queued, both players are put in one room, so the rival's newest match
            // reply is the join.
            Assert.True(game.RunUntil(() => Online.onlineStatus == OnlineStatus.Gaming && rivalRoom.Count > 0));
            Assert.Equal((byte)MatchOperationCode.Match_JOIN, rivalMatch.Last().OperationCode);
            return;
        }
        // After about 2.1 seconds, the tip shows the 15011 text with the count "2" filled in.
        game.Wait(2.1f);
        Assert.Equal(GameUtils.StrReplace(GameHost.T("15011"), "2"), game.TextAt("Panel_RankPass/text_tips"));
        // Alone: the robot comes only after the match server's wait.
        Assert.False(game.RunUntil(() => Online.onlineStatus == OnlineStatus.Gaming, 1));
        // Within 5 more seconds, the robot opponent arrives and the game starts.
        Assert.True(game.RunUntil(() => Online.onlineStatus == OnlineStatus.Gaming, 5));
    }

    [Fact]
    public void RoomShowsPlayersThenBoardFromSeedAndCountsDownLocked()
    {
        Search(true);
        // The Players panel first lists both names with score 0. It is hidden once the board
        // shows.
        Assert.True(game.RunUntil(() => game.Get<UIPanel>("Players").gameObject.activeSelf));
        string me = PlayerData.userinfo.nikename;
        Assert.Equal(new[] { me, "0", rival.nikename, "0" }, new[] { "Image_left/Text_name", "Image_left/Text_score", "Image_right/Text_name", "Image_right/Text_score" }.Select(game.TextAt));
        Assert.True(game.RunUntil(() => GameWindow.gameObject.activeSelf && RivalGot(LobbyOperationCode.Server_StratGame) != null));
        Assert.False(game.Get<UIPanel>("Players").gameObject.activeSelf);
        Bnuser2 duel = new Bnuser2();
        // The rival's StratGame message carries numid and level. Fed to CreateRandomMap, they must
        // rebuild the exact board the player sees.
        RivalGot(LobbyOperationCode.Server_StratGame).Pakcet2Object(duel);
        string map = GameCore.Instance.CreateRandomMap(duel.numid, duel.level);
        // The map holds n * n digits, so a length of 81 gives n = 9.
        int n = (int)System.Math.Sqrt(map.Length);
        char[] shown = new char[map.Length];
        foreach (UISelectItem cell in GameController.Instance.allItem)
        {
            // Cell index x is the row and y is the column. A cell with empty text counts as '0'.
            shown[cell.index.x * n + cell.index.y] = cell.text_value.text == "" ? '0' : cell.text_value.text[0];
        }
        Assert.Equal(map, new string(shown));
        // Both progress texts start at 0 out of the board's number of blanks.
        string progress = "0/" + map.Count(c => c == '0');
        Assert.Equal(new[] { me, "0", rival.nikename, "0", progress, progress }, new[] { Top.text_selfName, Top.text_selfScore, Top.text_outherName, Top.text_outherScore, Top.text_selfprogress, Top.text_outherProgress }.Select(t => t.text));
        // Each count of 3, 2 and 1 shows in turn while input stays locked. After the countdown,
        // input unlocks and the timer panel hides.
        foreach (string count in new[] { "3", "2", "1" })
        {
            Assert.True(game.RunUntil(() => game.TextAt("back_timer/Text") == count));
            Assert.True(GameController.Instance.isLockInput);
        }
        Assert.True(game.RunUntil(() => !GameController.Instance.isLockInput));
        Assert.False(Top.back_timer.activeSelf);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void OpponentProgressAndServerTimeShow(bool rivalPlays)
    {
        Search(rivalPlays);
        Playing();
        // Range(2, 9) covers 2 to 10 seconds. The clock text must match one of those values,
        // formatted by IntToTiemrStr, within 5 seconds.
        Assert.True(game.RunUntil(() => Enumerable.Range(2, 9).Select(GameUtils.IntToTiemrStr).Contains(Top.text_time.text), 5));
        int blanks = GameController.Instance.GetBlankCount();
        if (rivalPlays)
        {
            // Three cells as a fraction can fall a hair short of 3 (3f / 37 * 37 is 2.9999998): still 3.
            float three = System.MathF.BitDecrement(3f / blanks);
            // The bar must hold exactly the value sent, while the text rounds it back to three
            // cells.
            RivalSends(LobbyOperationCode.Client_Sync, three);
            Assert.True(game.RunUntil(() => GameWindow.slider_ouhter.value == three));
            Assert.Equal("3/" + blanks, Top.text_outherProgress.text);
            return;
        }
        // The robot moves on a few hundredths every third second; its bar moves by whole cells.
        Assert.True(game.RunUntil(() => GameWindow.slider_ouhter.value > 0, 40));
        // The shown count is the bar value times the blanks, rounded. For example, 0.05 with 40
        // blanks shows 2/40.
        Assert.Equal((int)System.Math.Round(GameWindow.slider_ouhter.value * blanks) + "/" + blanks, Top.text_outherProgress.text);
    }

    [Fact]
    public void SurrenderAsksThenTheServerEndsTheDuel()
    {
        Search(true);
        Playing();
        // Surrender first asks with the 10108 text. Only the OK button sends it.
        game.Do("call Canvas_Online.Surrender");
        Assert.Equal(GameHost.T("10108"), game.Dialog());
        game.Do("click UIDialog/dialogRoot/btn_ok");
        Assert.True(game.RunUntil(() => RivalGot(LobbyOperationCode.Server_Win) != null));
        // The Server_Win body begins with the winner's uid, and the winner here is the rival.
        Assert.Equal(rival.uid, RivalGot(LobbyOperationCode.Server_Win).GetInt());
        Assert.Equal(OnlineStatus.Lobby, Online.onlineStatus);
        game.Wait(0.1f);
        // Once the duel ends, the clock stops: its text must not change for 2.5 seconds.
        string time = Top.text_time.text;
        Assert.False(game.RunUntil(() => Top.text_time.text != time, 2.5f));
        // The ended room ignores a late surrender or sync: the connection still answers.
        RivalSends(LobbyOperationCode.Client_Surrender);
        RivalSends(LobbyOperationCode.Client_Sync, 1f);
        RivalSends(LobbyOperationCode.Client_ReJoinRoom, "none", rival.uid);
        // Asking to rejoin a room named "none" gets a Server_TimeOut reply, which shows the
        // connection still answers after the ignored messages.
        Assert.True(game.RunUntil(() => RivalGot(LobbyOperationCode.Server_TimeOut) != null));
    }

    /// <summary>Player B is the example program; A's digits reach A's board and B's screen,
    /// and A's full board, its last digit included, ends the duel for both.</summary>
    [Fact]
    public void TwoPlayersSeeEachOthersDigitsAndAFullBoardEndsTheDuel()
    {
        game = new GameHost();
        List<string> b = new List<string>();
        // Player B is the example program run by dotnet from the assembly that holds Commands. It
        // uses a save folder of its own (game.SaveFolder + "-B").
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(typeof(Commands).Assembly.Location);
        start.ArgumentList.Add("--save");
        start.ArgumentList.Add(game.SaveFolder + "-B");
        using Process playerB = Process.Start(start);
        // B's output arrives on another thread, so every read and write of the list locks it.
        playerB.OutputDataReceived += (sender, e) => { lock (b) b.Add(e.Data); };
        playerB.BeginOutputReadLine();
        System.Func<string, bool> bShows = line => { lock (b) return b.Contains(line); };
        try
        {
            // B waits 5 seconds, then opens the duel and searches. A opens at once but clicks
            // Match only after B's log shows its search line, so both players meet at the match
            // server.
            playerB.StandardInput.WriteLine("wait 5\ncall UIController.JoinDunzhan\nclick Canvas_Online/Panel_RankPass/Button_Match");
            game.Do("call UIController.JoinDunzhan");
            Assert.True(game.RunUntil(() => bShows("[Log] 匹配中"), 30), "player B did not search");
            game.Do("click Canvas_Online/Panel_RankPass/Button_Match");
            Playing();
            List<BerryServer.MessageData> a = new List<BerryServer.MessageData>();
            // Hooked after Playing, this handler keeps A's room messages from the start of play
            // on.
            Online.roomService.HandleOperationResponseEvent += a.Add;

            int n = (int)System.Math.Sqrt(GameController.Instance.allItem.Count);
            // Board reads the digits shown, and Solve fills a copy. The block shape follows n: 9
            // gives 3x3, 6 gives 2x3 and 4 gives 2x2.
            int[] board = SinglePlayerTests.Board(game, n), solved = (int[])board.Clone();
            Assert.True(SinglePlayerTests.Solve(solved, n, n == 9 ? 3 : 2, n == 4 ? 2 : 3));
            int[] blanks = Enumerable.Range(0, n * n).Where(i => board[i] == 0).ToArray();
            // The first blank gets its solved digit. It must show in that cell and count as one
            // filled cell.
            SinglePlayerTests.Put(game, n, blanks[0], (char)('0' + solved[blanks[0]]));
            Assert.Equal("" + solved[blanks[0]], game.TextAt(SinglePlayerTests.Cell(n, blanks[0]) + "/Text"));
            Assert.Equal("1/" + blanks.Length, Top.text_selfprogress.text);
            // B prints its screen after one second, and its view of A's progress must read 1 out
            // of the blanks.
            playerB.StandardInput.WriteLine("wait 1\nshow");
            Assert.True(game.RunUntil(() => bShows("UIRoot/Canvas_Main_Game/slider_net/text_outherProgress: 1/" + blanks.Length)));

            // Filling every remaining blank completes A's board. A must then get Server_Win, and B
            // must log that op code.
            foreach (int i in blanks.Skip(1))
            {
                SinglePlayerTests.Put(game, n, i, (char)('0' + solved[i]));
            }
            Assert.True(game.RunUntil(() => a.Any(m => m.GetOperationCode() == (byte)LobbyOperationCode.Server_Win)));
            Assert.True(game.RunUntil(() => bShows("[Log] 收到消息：" + (byte)LobbyOperationCode.Server_Win)));
            playerB.StandardInput.WriteLine("show");
            // B's view must then show all blanks filled, so the finishing digit reached B as well
            // as the win.
            Assert.True(game.RunUntil(() => bShows("UIRoot/Canvas_Main_Game/slider_net/text_outherProgress: " + blanks.Length + "/" + blanks.Length)), "A's finishing digit did not reach B");
        }
        finally
        {
            // B is killed whatever happens, so no process outlives the test.
            playerB.Kill();
        }
    }

    [Fact]
    public void ComingBackRejoinsTheRunningDuel()
    {
        Search(true);
        Playing();
        // A new GameHost on the same save folder keeps the same device id. It stands for the game
        // coming back on the same device while the duel still runs.
        game = new GameHost(saveFolder: game.SaveFolder);
        game.Do("call UIController.JoinDunzhan");
        game.Do("click Canvas_Online/Panel_RankPass/Button_Match");
        Assert.True(game.RunUntil(() => GameWindow.gameObject.activeSelf && Top.text_time.text != ""));
        // Searching again lands in the running duel: the 10114 text shows and the opponent's name
        // is kept.
        Assert.Equal(GameHost.T("10114"), game.Dialog());
        Assert.Equal(rival.nikename, Top.text_outherName.text);
    }
}
