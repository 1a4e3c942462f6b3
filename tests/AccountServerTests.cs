// Account, server and ranking jobs, played through the scene against the in-process
// server stand-in: sign-in, main-menu refresh, rename, ads, hints, on-the-hour list, search, ranks,
// rank reward, Google sign-in, pushed messages and the mail item.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Mod;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts its own GameHost against the shared in-process server. PlayerData is static, so
/// it always describes the player of the latest GameHost. Tests that stop the server start it again
/// so that later tests can sign in.
/// </summary>
public class AccountServerTests
{
    /// <summary>
    /// Clicks OK on the dialog; every step that raises a dialog clicks this before moving on.
    /// </summary>
    const string Ok = "click UIDialog/dialogRoot/btn_ok";

    /// <summary>
    /// True while the dialog's loading overlay is up; the hint test waits for it to clear before
    /// checking the keyboard.
    /// </summary>
    static bool Loading => UIDialog.Instance.loadingRoot.activeSelf;

    /// <summary>
    /// Builds the expected message: the translated text for the id, with the value put in by
    /// GameUtils.StrReplace, as the tests expect the game to show it.
    /// </summary>
    static string Msg(string id, object value)
    {
        string text = GameHost.T(id);
        GameUtils.StrReplace(ref text, value + string.Empty);
        return text;
    }

    /// <summary>The digits a board shows, row by row, 0 for a blank.</summary>
    static string Board(GameHost game, int size)
    {
        // Index i gives row i / size and column i % size, so with size 4, i = 6 reads Cell_1_2. A
        // blank becomes 0, so the result can be compared with what the board makers return.
        string digits = string.Empty;
        for (int i = 0; i < size * size; i++)
        {
            string text = game.TextAt("Board" + size + "/Cell_" + i / size + "_" + i % size + "/Text");
            digits += text == string.Empty ? "0" : text;
        }
        return digits;
    }

    /// <summary>The keys the hint left untinted.</summary>
    static string[] PlainKeys()
    {
        // A hint tints the keys that cannot be the answer, so after a hint only the answer's key
        // should still be white.
        return GameMain.Instance.uikeyboard.keys.Where(k => k.GetComponent<Image>().color == Color.white).Select(k => k.GetComponent<UIKey>().key).ToArray();
    }

    static T[] Items<T>(UIListView list) where T : Component
    {
        // Only items already built under the list's content are counted, so the count grows as
        // pages load.
        return list.contentRect.GetComponentsInChildren<T>();
    }

    [Fact]
    public void SignInKeepsUserAndNextStartSkipsLogin()
    {
        // The first start signs in against the server and writes the user to its save folder.
        var first = new GameHost();
        Bnuser user = PlayerData.GetUserInfo();
        Assert.NotEqual(0, user.uid);
        // With the server down, a start that asked for login would stop at 10140.
        new GameHost(withServer: false, saveFolder: first.SaveFolder);
        Assert.Equal(user.uid, PlayerData.userinfo.uid);
        Assert.Equal(user.nikename, first.TextAt("Panel_Main/textUsername"));
        // Other tests expect the server to be running again.
        GameHost.StartServer();
    }

    [Fact]
    public void MainMenuRefreshKeepsServerGoldMailFlagAndScores()
    {
        var game = new GameHost();
        int gold = PlayerData.userinfo.glod;
        // Gold from an ad first, so the server's gold differs from the starting value.
        game.Do("call Panel_Main.ADreward");
        Assert.True(game.RunUntil(() => game.TextAt("Panel_Main/textGoldCount") != gold.ToString()));
        game.Get<UIPanelMainUI>("Panel_Main").mailFlag.SetActive(true);
        // Every refreshed value is set to -1 locally, so the asserts below can only pass if the
        // return to the main menu refetches them.
        PlayerData.userinfo.glod = PlayerData.Scoreguoguan = PlayerData.ScoreZhengdian = -1;
        game.Do("call UIController.StartGame 4_1");
        game.Do("call UIController.BackMainUI");
        // Gold above the earlier value, with the label matching it, shows the server value
        // replaced the local -1.
        Assert.True(game.RunUntil(() => PlayerData.userinfo.glod > gold));
        Assert.Equal(game.TextAt("Panel_Main/textGoldCount"), PlayerData.userinfo.glod.ToString());
        Assert.False(game.Get<UIPanelMainUI>("Panel_Main").mailFlag.activeSelf);
        Assert.Equal(0, PlayerData.Scoreguoguan);
        Assert.Equal(0, PlayerData.ScoreZhengdian);
    }

    [Fact]
    public void RenameOnMainMenu()
    {
        var game = new GameHost();
        // N plus at most five digits is six characters at most, inside the 2 to 12 limit, and it
        // differs from run to run.
        string name = "N" + Environment.TickCount % 100000;
        // One character and thirteen characters both give 10131, and xadminx gives 10127; each
        // dialog comes up straight away on submit, with no wait.
        foreach (var (input, id) in new[] { ("A", "10131"), ("ABCDEFGHIJKLM", "10131"), ("xadminx", "10127") })
        {
            game.Do("call Panel_Main.ShowChangeNamePanel");
            game.Do("type inputChangeName " + input);
            game.Do("click btnChangeNameSubmit");
            Assert.Equal(GameHost.T(id), game.Dialog());
            game.Do(Ok);
        }
        game.Do("type inputChangeName " + name);
        game.Do("click btnChangeNameSubmit");
        Assert.True(game.RunUntil(() => game.TextAt("Panel_Main/textUsername") == name));
        Assert.False(game.Get<UIPanelMainUI>("Panel_Main").changeNamePanel.activeSelf);
        // A second rename right after a successful one is refused with 10079, and the name stays.
        game.Do("call Panel_Main.ShowChangeNamePanel");
        game.Do("type inputChangeName Other");
        game.Do("click btnChangeNameSubmit");
        Assert.True(game.RunUntil(() => game.Dialog() != null));
        Assert.Equal(GameHost.T("10079"), game.Dialog());
        Assert.Equal(name, game.TextAt("Panel_Main/textUsername"));

        // A new host on the same save folder still shows the new name, so the rename was stored.
        game = new GameHost(saveFolder: game.SaveFolder);
        Assert.Equal(name, game.TextAt("Panel_Main/textUsername"));
    }

    [Theory]
    [InlineData("AB")]
    [InlineData("ABCDEFGHIJKL")]
    public void RenameAcceptsTwoToTwelveCharacters(string name)
    {
        var game = new GameHost();
        game.Do("call Panel_Main.ShowChangeNamePanel");
        game.Do("type inputChangeName " + name);
        game.Do("click btnChangeNameSubmit");
        Assert.True(game.RunUntil(() => game.TextAt("Panel_Main/textUsername") == name));
    }

    [Fact]
    public void AdsGiveGoldUntilTheDailyCountIsSpent()
    {
        var game = new GameHost();
        int wins = 0;
        // At most 12 tries; the loop stops as soon as a dialog appears, which is the daily limit.
        for (int i = 0; i < 12 && game.Dialog() == null; i++)
        {
            // The reward tip stays up for about five seconds (see the pushed-message test), so an
            // old tip could otherwise match the next Shows check.
            game.Wait(5.1f); // the last tip is gone
            string gold = game.TextAt("Panel_Main/textGoldCount");
            // The first reward goes through ADreward and the rest through ShowAD, so both entry
            // points count toward the same limit.
            game.Do(i == 0 ? "call Panel_Main.ADreward" : "call Panel_Main.ShowAD");
            Assert.True(game.RunUntil(() => game.Dialog() != null || game.TextAt("Panel_Main/textGoldCount") != gold));
            if (game.Dialog() == null)
            {
                // The gain is read from the label, e.g. 120 to 170 gives 50, and the tip must name
                // that amount.
                int got = int.Parse(game.TextAt("Panel_Main/textGoldCount")) - int.Parse(gold);
                Assert.True(got > 0);
                Assert.True(game.Shows(Msg("10075", got)));
                wins++;
            }
        }
        Assert.True(wins > 1);
        Assert.Equal(GameHost.T("15001"), game.Dialog());
        game.Do(Ok);
        string spent = game.TextAt("Panel_Main/textGoldCount");
        // Once the limit is hit, ADreward also gives 15001 and the gold label stays the same.
        game.Do("call Panel_Main.ADreward");
        Assert.True(game.RunUntil(() => game.Dialog() != null));
        Assert.Equal(GameHost.T("15001"), game.Dialog());
        Assert.Equal(spent, game.TextAt("Panel_Main/textGoldCount"));
    }

    [Fact]
    public void HintSpendsGoldThenOffersOneVideoPerLevel()
    {
        var game = new GameHost();
        game.Do("call UIController.StartGame 9_1");
        GameLevel level = GameMain.Instance.currentLevels[0];
        // Cell a is the first blank. Cell b is a blank whose answer differs from a's, so the key
        // left white after the video hint can only belong to b.
        int a = level.puzzle.IndexOf('0');
        int b = Enumerable.Range(0, 81).First(i => level.puzzle[i] == '0' && level.answer[i] != level.answer[a]);
        game.Do("click Board9/Cell_" + a / 9 + "_" + a % 9);
        int paid = 0;
        // Paid hints are repeated until gold runs out, up to 30. Each one asks with 15003; after
        // OK, either the loading ends with the hint shown or a dialog says gold is gone.
        for (; paid < 30; paid++)
        {
            game.Do("click TipsKey(Clone)");
            Assert.Equal(GameHost.T("15003"), game.Dialog());
            game.Do(Ok);
            Assert.True(game.RunUntil(() => !Loading || game.Dialog() != null));
            if (game.Dialog() != null)
            {
                break;
            }
            // A paid hint leaves only the selected cell's answer key white.
            Assert.Equal(new[] { level.answer[a] + string.Empty }, PlainKeys());
        }
        Assert.True(paid > 0);
        // With no gold left, the dialog joins text 10138 and the video offer 15002.
        Assert.Equal(GameHost.T("10138") + GameHost.T("15002"), game.Dialog());
        game.Do("click UIDialog/dialogRoot/btn_cancel");
        game.Do("click Board9/Cell_" + b / 9 + "_" + b % 9);
        // Each round goes through the paid prompt, the no-gold video offer and the video itself.
        // After two rounds, b's answer is the only white key and the dialog is 15006.
        for (int video = 0; video < 2; video++)
        {
            game.Do("click TipsKey(Clone)");
            game.Do(Ok);
            Assert.True(game.RunUntil(() => game.Dialog() == GameHost.T("10138") + GameHost.T("15002")));
            game.Do(Ok);
            Assert.True(game.RunUntil(() => !Loading));
        }
        Assert.Equal(new[] { level.answer[b] + string.Empty }, PlainKeys());
        Assert.Equal(GameHost.T("15006"), game.Dialog());
        // A failed hint request says so and drops the loading tips.
        game.Do(Ok);
        // The server stays stopped for the failing request; the test expects 10093 and the loading
        // overlay gone.
        GameHost.StopServer();
        game.Do("click TipsKey(Clone)");
        game.Do(Ok);
        Assert.True(game.RunUntil(() => game.Dialog() != null));
        Assert.Equal(GameHost.T("10093"), game.Dialog());
        Assert.False(Loading);
    }

    [Fact]
    public void OnTheHourListFillsPagesAndStartsABoard()
    {
        var game = new GameHost();
        UIPanelZhengDian panel = game.Get<UIPanelZhengDian>("Panel_zhngdianlist");
        // Level code 1 lists 6×6 boards, as the board check at the end shows.
        game.Do("call Panel_zhngdianlist.SetLevelCode 1");
        game.Do("call Panel_zhngdianlist.Display");
        Assert.Equal(GameHost.T("10036"), game.TextAt("Panel_zhngdianlist/text_title"));
        Assert.True(game.RunUntil(() => Items<UIZhengdianItem>(panel.listview).Length == 10));
        UIZhengdianItem first = Items<UIZhengdianItem>(panel.listview).First();
        // The id is # followed by yyMMddHH, three spaces, and the hour without a leading zero. At
        // 9 o'clock, for example, the eight digits end in 09 and the text goes on with 9.
        string hour = DateTime.Now.ToString("yyMMddHH", CultureInfo.InvariantCulture);
        Assert.Equal("#" + hour + "   " + DateTime.Now.Hour + GameHost.T("10051"), first.txt_levelID.text);
        // The current hour's board is fresh: 0 players, 0 finish time, not finished, and the first
        // rank row shows the 10050 placeholder.
        Assert.Equal("0 " + GameHost.T("10111"), first.txt_challangeNums.text);
        Assert.Equal(GameHost.T("10049") + "0", first.txt_FinishNums.text);
        Assert.Equal(GameHost.T("10011"), first.txt_isComplete.text);
        Assert.Equal(GameHost.T("10050"), first.ranks[0].transform.Find("Text_Name").GetComponent<Text>().text);
        game.Wait(0.2f);
        // After a short wait, an upward drag of 400 pulls in the second page of ten.
        game.Do("drag Panel_zhngdianlist/listview -400");
        Assert.True(game.RunUntil(() => Items<UIZhengdianItem>(panel.listview).Length == 20));
        // Newest first on each page, and the next page holds the hours before.
        string[] ids = Items<UIZhengdianItem>(panel.listview).Select(x => x.txt_levelID.text.Substring(1, 8)).ToArray();
        Assert.Equal(ids.OrderByDescending(x => x), ids);
        // A large pull the other way leaves a single page of ten again.
        game.Do("drag Panel_zhngdianlist/listview 8000");
        Assert.True(game.RunUntil(() => Items<UIZhengdianItem>(panel.listview).Length == 10));
        game.Wait(0.1f);
        game.Do("click ZhengdianItem(Clone)/btn_start");
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(game.Get<HWindowBase>("Canvas_Main_Game").gameObject.activeSelf);
        // A 6×6 board from the list must match CreateRandomMap for the level code with 1.
        Assert.Equal(GameCore.Instance.CreateRandomMap(PlayerData.intlevel.levelCode, 1), Board(game, 6));
    }

    /// <summary>A finished on-the-hour board shows on its list item; a slower player ranks below.</summary>
    [Fact]
    public void OnTheHourFinishShowsOnItsListItem()
    {
        var game = new GameHost();
        UIPanelZhengDian panel = game.Get<UIPanelZhengDian>("Panel_zhngdianlist");
        // Level code 0 gives a 4×4 board, which FillSolution solves with 2×2 boxes.
        game.Do("call Panel_zhngdianlist.SetLevelCode 0");
        game.Do("call Panel_zhngdianlist.Display");
        Assert.True(game.RunUntil(() => Items<UIZhengdianItem>(panel.listview).Length == 10));
        game.Wait(0.1f);
        game.Do("click ZhengdianItem(Clone)/btn_start");
        SinglePlayerTests.FillSolution(game, 4, 2, 2);
        // The finish time text mm:ss becomes seconds, e.g. 01:05 gives 65.
        int time = (int)TimeSpan.ParseExact(game.TextAt("Panel_LevelFinish/text_time"), @"mm\:ss", CultureInfo.InvariantCulture).TotalSeconds;
        var other = new MessageData();
        // A result posted straight to the server for player 99999 on the same board, one second
        // slower than this player.
        foreach (int value in new[] { 99999, PlayerData.intlevel.nid, PlayerData.intlevel.levelCode, 0, time + 1 })
        {
            other.AddInt(value);
        }
        new System.Net.Http.HttpClient().PostAsync(HttpUrls.GetURL("wholelevelresult"), new System.Net.Http.ByteArrayContent(other.ToDataBytes())).Result.EnsureSuccessStatusCode();
        game.Do("call UIController.BackMainUI");
        game.Do("call Panel_zhngdianlist.Display");
        Assert.True(game.RunUntil(() => Items<UIZhengdianItem>(panel.listview).Length == 10));
        UIZhengdianItem item = Items<UIZhengdianItem>(panel.listview).First();
        // After reopening, the item counts 2 players and shows this player's time. Its first rank
        // row is labelled 10112, and Player99999 is second with time + 1.
        Assert.Equal("2 " + GameHost.T("10111"), item.txt_challangeNums.text);
        Assert.Equal(GameHost.T("10049") + time, item.txt_FinishNums.text);
        Assert.Equal(GameHost.T("10034") + "1", item.txt_isComplete.text);
        Assert.Equal(new[] { GameHost.T("10112"), "Player99999" }, item.ranks.Take(2).Select(r => r.transform.Find("Text_Name").GetComponent<Text>().text));
        Assert.Equal(time + 1 + string.Empty, item.ranks[1].transform.Find("Text_Time").GetComponent<Text>().text);
    }

    [Fact]
    public void OnTheHourNineBoardsComeFromTheSudokuMaker()
    {
        var game = new GameHost();
        // Level code 3 gives a 9×9 board that must match CreateRandomSudu for the level code with
        // 2.
        game.Do("call Panel_zhngdianlist.SetLevelCode 3");
        game.Do("call Panel_zhngdianlist.Display");
        Assert.True(game.RunUntil(() => Items<UIZhengdianItem>(game.Get<UIPanelZhengDian>("Panel_zhngdianlist").listview).Length > 0));
        game.Wait(0.1f);
        game.Do("click ZhengdianItem(Clone)/btn_start");
        Assert.Equal(GameUtils.CreateRandomSudu(PlayerData.intlevel.levelCode, 2), Board(game, 9));
    }

    [Fact]
    public void OnTheHourListWithoutServerShowsNetworkDialog()
    {
        var game = new GameHost();
        GameHost.StopServer();
        game.Do("call Panel_zhngdianlist.SetLevelCode 0");
        game.Do("call Panel_zhngdianlist.Display");
        // With the server stopped, Display gives 10093. OK closes the list instead of leaving it
        // empty.
        Assert.True(game.RunUntil(() => game.Dialog() != null));
        Assert.Equal(GameHost.T("10093"), game.Dialog());
        game.Do(Ok);
        Assert.False(game.Get<UIPanelZhengDian>("Panel_zhngdianlist").gameObject.activeSelf);
        GameHost.StartServer();
    }

    [Fact]
    public void WholeSearchStartsTheBoardOfTheHourOrSaysNotFound()
    {
        var game = new GameHost();
        // The hour id the search box takes, the same yyMMddHH used in the list.
        string hour = DateTime.Now.ToString("yyMMddHH", CultureInfo.InvariantCulture);
        game.Do("call Panel_zhngdianlist.SetLevelCode 2");
        game.Do("call Panel_zhngdianlist.Display");
        Assert.True(game.RunUntil(() => Items<UIZhengdianItem>(game.Get<UIPanelZhengDian>("Panel_zhngdianlist").listview).Length > 0));
        game.Wait(0.1f);
        game.Do("click ZhengdianItem(Clone)/btn_start");
        // The 9×9 board reached from the level-code-2 list; the search must start the same one.
        string listBoard = Board(game, 9);
        game.Do("call UIController.BackMainUI");
        game.Do("call Canvas_Main_New.OpenPanel Panel_Search");
        game.Do("click tr_mode/Toggle_1");
        // An unknown id, and types with no on-the-hour boards, are not found.
        foreach (string search in new[] { "2 99999999", "5 " + hour, "6 " + hour, "7 " + hour })
        {
            game.Do("click tr_level/Toggle_" + search.Split(' ')[0]);
            game.Do("type input_sort " + search.Split(' ')[1]);
            game.Do("click btn_search");
            Assert.True(game.RunUntil(() => game.Dialog() != null));
            Assert.Equal(GameHost.T("10132"), game.Dialog());
            game.Do(Ok);
        }
        game.Do("click tr_level/Toggle_2");
        game.Do("type input_sort " + hour);
        game.Do("click btn_search");
        // Toggle 2 with the current hour opens the game, with the same digits as from the list.
        Assert.True(game.RunUntil(() => game.Get<HWindowBase>("Canvas_Main_Game").gameObject.activeSelf));
        Assert.Equal(listBoard, Board(game, 9));
    }

    [Fact]
    public void RankListPagesMyRankDetailAndRename()
    {
        // A restart gives a fresh server, which the rank positions below depend on.
        GameHost.StopServer();
        GameHost.StartServer();
        GameHost game = null;
        for (int i = 0; i < 20; i++)
        {
            // On a fresh server nine players sign in before this one and ten after: it is 10th.
            if (i == 9)
            {
                game = new GameHost();
                continue;
            }
            // The other players sign in by posting a login with a random string straight to the
            // server.
            var body = new MessageData();
            body.AddString("other-" + Guid.NewGuid());
            new System.Net.Http.HttpClient().PostAsync(HttpUrls.GetURL("login"), new System.Net.Http.ByteArrayContent(body.ToDataBytes())).Result.EnsureSuccessStatusCode();
        }
        UIPanelRankPass panel = game.Get<UIPanelRankPass>("Panel_Rank");
        string me = PlayerData.userinfo.nikename;
        game.Do("call Canvas_Main_New.OpenPanel Panel_Rank");
        // The first page of ten and the bottom row holding this player's name both have to arrive.
        Assert.True(game.RunUntil(() => Items<UIRankPassItem>(panel.listview).Length == 10 && panel.text_bottom_name.text == me));
        UIRankPassItem[] items = Items<UIRankPassItem>(panel.listview);
        // The top three rows use their own titles and the fourth uses the numbered form.
        Assert.Equal(new[] { "冠军", "亚军", "季军", "第4名" }, items.Take(4).Select(x => x.txt_rank.text));
        Assert.All(items, x => Assert.NotEmpty(x.txt_nickName.text));
        Assert.All(items, x => Assert.StartsWith("四宫 第", x.txt_passinfo.text));
        // Clicking the first row opens the detail view with rank 1.
        Commands.Click(items[0].gameObject);
        Assert.Equal("第1名", game.TextAt("uiLevelDetail/Child/content/Text_rank"));
        // The bottom row shows 10th place, with zero score and zero progress, since nothing has
        // been played.
        Assert.Equal("第10名", panel.text_bottom_rank.text);
        Assert.Equal("总积分：0", panel.text_bottom_totalScore.text);
        Assert.Equal("四宫 第0", panel.text_bottom_progress.text);
        game.Do("drag Panel_Rank/listview -400");
        Assert.True(game.RunUntil(() => Items<UIRankPassItem>(panel.listview).Length > 10));
        Assert.Equal("第11名", Items<UIRankPassItem>(panel.listview)[10].txt_rank.text);
        // After jumping to my rank, my row appears once at 10th and the list still begins with
        // first place. Paging with a drag then works again.
        game.Do("click btn_bottom_mineRank");
        Assert.True(game.RunUntil(() => Items<UIRankPassItem>(panel.listview).Count(x => x.txt_nickName.text == me) == 1 && !Loading));
        UIRankPassItem mine = Items<UIRankPassItem>(panel.listview).Single(x => x.txt_nickName.text == me);
        Assert.Equal("第10名", mine.txt_rank.text);
        Assert.Equal("冠军", Items<UIRankPassItem>(panel.listview)[0].txt_rank.text);
        Commands.Click(mine.gameObject);
        Assert.True(panel.uiLevelDetail.activeSelf);
        Assert.Equal(me, game.TextAt("uiLevelDetail/Child/content/Text_name"));
        game.Do("drag Panel_Rank/listview -400");
        Assert.True(game.RunUntil(() => Items<UIRankPassItem>(panel.listview).Length > 10));
        Assert.Equal("第11名", Items<UIRankPassItem>(panel.listview)[10].txt_rank.text);
        // Renaming from the rank panel: X is refused for length, Renamed is accepted and closes
        // the panel, and an immediate second submit is refused.
        game.Do("click btn_bottom_setNickName");
        game.Do("type input_changeName_name X");
        game.Do("click btn_changeName_submit");
        Assert.Equal("昵称长度必须在2~12个字符内", game.Dialog());
        game.Do(Ok);
        game.Do("type input_changeName_name Renamed");
        game.Do("click btn_changeName_submit");
        Assert.True(game.RunUntil(() => panel.text_bottom_name.text == "Renamed"));
        Assert.False(panel.panel_ChangeName.activeSelf);
        game.Do("click btn_bottom_setNickName");
        game.Do("click btn_changeName_submit");
        Assert.True(game.RunUntil(() => game.Dialog() != null));
        Assert.Equal("修改失败！5分钟内只能修改一次。", game.Dialog());
    }

    [Fact]
    public void RankRewardShowsMyPlaceRow()
    {
        var game = new GameHost();
        UIPanelRankPass rank = game.Get<UIPanelRankPass>("Panel_Rank");
        game.Do("call Canvas_Main_New.OpenPanel Panel_Rank");
        // Opening the rank panel first gives the bottom rank to compare with.
        Assert.True(game.RunUntil(() => rank.text_bottom_rank.text.StartsWith("第")));
        game.Do("call Canvas_Main_New.OpenPanel Panel_RankReward");
        Assert.True(game.RunUntil(() => game.TextAt("Panel_RankReward/Item_0/Text") != string.Empty));
        // The reward row holds the bare number: a bottom rank of 第10名 means Item_0 reads 10.
        Assert.Equal(rank.text_bottom_rank.text, "第" + game.TextAt("Panel_RankReward/Item_0/Text") + "名");
        Assert.Equal("0", game.TextAt("Panel_RankReward/Item_0/Text (1)"));
    }

    [Fact]
    public void GoogleSignInBindsOnceAndRestoresOnANewInstall()
    {
        var game = new GameHost();
        int uid = PlayerData.userinfo.uid;
        // The stub's Google id is SystemInfo.deviceUniqueIdentifier. The first call binds and
        // gives 10143; a second call gives 10142 at once, with no wait.
        game.Do("call UIController.WeixinLogin");
        Assert.True(game.RunUntil(() => game.Dialog() != null));
        Assert.Equal(GameHost.T("10143"), game.Dialog());
        game.Do(Ok);
        game.Do("call UIController.WeixinLogin");
        Assert.Equal(GameHost.T("10142"), game.Dialog());
        // The same device with a fresh save: the bound account comes back.
        var again = new GameHost(saveFolder: Path.Combine(Path.GetTempPath(), "sudoku-test-" + Guid.NewGuid().ToString("N")));
        again.Do("call UIController.WeixinLogin");
        Assert.True(again.RunUntil(() => again.Dialog() != null));
        Assert.Equal(GameHost.T("10144"), again.Dialog());
        Assert.Equal(uid, PlayerData.userinfo.uid);
        Assert.Equal("true", PlayerData.GetUserMate("weixin"));
    }

    /// <summary>A finished challenge level shows on my rank row and comes back with a Google restore.</summary>
    [Fact]
    public void ChallengeProgressShowsOnTheRankAndComesBackOnRestore()
    {
        var game = new GameHost();
        game.Do("call UIController.StartGame 4_1");
        // Solves the 4_1 challenge level before binding, so the bound account has progress to
        // restore.
        SinglePlayerTests.FillSolution(game, 4, 2, 2);
        game.Do("call UIController.BackMainUI");
        game.Do("call UIController.WeixinLogin");
        Assert.True(game.RunUntil(() => game.Dialog() != null));
        game.Do(Ok);
        game.Do("call Canvas_Main_New.OpenPanel Panel_Rank");
        Assert.True(game.RunUntil(() => game.Get<UIPanelRankPass>("Panel_Rank").text_bottom_progress.text == "四宫 第1"));
        var again = new GameHost(saveFolder: Path.Combine(Path.GetTempPath(), "sudoku-test-" + Guid.NewGuid().ToString("N")));
        // A new install starts with no 4_1 progress; the Google restore brings back 1.
        Assert.Equal(string.Empty, PlayerData.GetUserMate("4_1"));
        again.Do("call UIController.WeixinLogin");
        Assert.True(again.RunUntil(() => again.Dialog() != null));
        Assert.Equal("1", PlayerData.GetUserMate("4_1"));
    }

    [Fact]
    public void PushedMessageTipsForFiveSecondsAndMailItemShowsItsMail()
    {
        var game = new GameHost();
        game.Do("call NetController.OnReceiveMessage {\"message\":\"Gold for you\",\"extras\":{}}");
        Assert.Equal("Gold for you", game.TextAt("UIWindowTips/Image/Text"));
        // The tip is still showing at 4.8 seconds and gone by 5.2, so it lasts about five seconds.
        game.Wait(4.8f);
        Assert.True(game.Shows("Gold for you"));
        game.Wait(0.4f);
        Assert.False(game.Shows("Gold for you"));

        // A mail item wired up by hand, with two different sprites so the icon choice can be
        // checked.
        var go = new GameObject("MailItem", typeof(RectTransform));
        UIEmailItem item = go.AddComponent<UIEmailItem>();
        item.textEmailTitle = new GameObject("title", typeof(RectTransform)).AddComponent<Text>();
        item.textEmailTime = new GameObject("time", typeof(RectTransform)).AddComponent<Text>();
        item.iamgeEmailIcon = go.AddComponent<Image>();
        item.sprites = new[] { AssetManager.Instance.LoadSprite("light"), AssetManager.Instance.LoadSprite("light_2") };
        Assert.NotSame(item.sprites[0], item.sprites[1]);
        // A mail with gold and exisTime 3 shows the 10031 text with 3 and the first sprite.
        item.SetMailInfo(new MailMsg { mailHead = "Gift", exisTime = 3, isIncludeGlod = 1 });
        Assert.Equal("Gift", item.textEmailTitle.text);
        Assert.Equal(Msg("10031", 3), item.textEmailTime.text);
        Assert.Same(item.sprites[0], item.iamgeEmailIcon.sprite);
        // exisTime 1 without gold gives the 10032 text and the second sprite.
        item.SetMailInfo(new MailMsg { mailHead = "Note", exisTime = 1 });
        Assert.Equal(GameHost.T("10032"), item.textEmailTime.text);
        Assert.Same(item.sprites[1], item.iamgeEmailIcon.sprite);
    }
}
