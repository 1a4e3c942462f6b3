// Single-player jobs, played through the scene the example builds: challenge levels and
// their progress, board tools, the tip key, random boards, search, leaving and coming back, the
// escape key, help pages, night mode, the test game, settings and the frame counter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SinglePlayerTests
{
    /// <summary>
    /// Builds the path of cell i on an n by n board from its row i / n and column i % n; for
    /// example n = 9 and i = 20 give "Board9/Cell_2_2".
    /// </summary>
    internal static string Cell(int n, int i)
    {
        return "Board" + n + "/Cell_" + i / n + "_" + i % n;
    }

    /// <summary>
    /// The cell is clicked before the key, so the digit goes into the cell just selected rather
    /// than into whichever cell was selected before.
    /// </summary>
    internal static void Put(GameHost g, int n, int i, char digit)
    {
        g.Do("click " + Cell(n, i));
        g.Do("click keyRootContent/Key(Clone)#" + digit);
    }

    internal static int[] Board(GameHost g, int n)
    {
        // Reads every cell in row-major order; empty text becomes 0, so the array lines up with
        // the level strings, where '0' marks a blank; any other non-number text would make
        // int.Parse throw.
        return Enumerable.Range(0, n * n).Select(i => g.TextAt(Cell(n, i) + "/Text")).Select(t => t == "" ? 0 : int.Parse(t)).ToArray();
    }

    static void AssertClues(GameHost g, int n, string puzzle)
    {
        // Each value is a single digit from 0 to 9, so joining them gives a string of exactly n *
        // n characters that can be compared with the puzzle string.
        Assert.Equal(puzzle, string.Concat(Board(g, n)));
    }

    static bool Shown(string path)
    {
        // activeInHierarchy is false when any parent is inactive, so an object counts as shown
        // only if its whole chain of parents is active.
        return Commands.Find(path).activeInHierarchy;
    }

    static Color KeyColor(int digit)
    {
        return Commands.Find("keyRootContent/Key(Clone)#" + digit).GetComponent<Image>().color;
    }

    static string Marks(GameHost g, int n, int i)
    {
        // Joins the mark texts in the order of flag_texts, so a cell with no marks gives "" and
        // marks 3 and 4 give "34".
        return string.Concat(g.Get<UISelectItem>(Cell(n, i)).flag_texts.Select(t => t.text));
    }

    /// <summary>Both in the same row, column or block of a board of blocks br x bc.</summary>
    internal static bool Sees(int a, int b, int n, int br, int bc)
    {
        // Blocks are br rows high and bc columns wide; for n = 6, br = 2 and bc = 3, cells 7 (row
        // 1, column 1) and 14 (row 2, column 2) differ in row, column and block row (0 against 1),
        // so the result is false; a cell always sees itself.
        return a / n == b / n || a % n == b % n || (a / n / br == b / n / br && a % n / bc == b % n / bc);
    }

    internal static bool Solve(int[] grid, int n, int br, int bc)
    {
        // Backtracking fills the first blank with the lowest digit that no cell in its row, column
        // or block holds, then recurses; a full grid ends the search with true and leaves the
        // solution in place.
        int i = Array.IndexOf(grid, 0);
        if (i < 0)
        {
            return true;
        }
        for (int v = 1; v <= n; v++)
        {
            // During later tries grid[i] still holds the last value that failed, but that value
            // never equals the new v, so the cell does not block itself.
            if (!Enumerable.Range(0, n * n).Any(j => grid[j] == v && Sees(i, j, n, br, bc)))
            {
                grid[i] = v;
                if (Solve(grid, n, br, bc))
                {
                    return true;
                }
            }
        }
        // The blank is reset before returning false, so the caller's next try sees this cell empty
        // again.
        grid[i] = 0;
        return false;
    }

    /// <summary>Keys a solution of the board on screen into each of its blanks.</summary>
    internal static void FillSolution(GameHost g, int n, int br, int bc)
    {
        int[] board = Board(g, n);
        // Solve changes its array in place, so the clone is solved while board keeps its zeros to
        // tell which cells still need keying.
        int[] solved = (int[])board.Clone();
        Assert.True(Solve(solved, n, br, bc));
        for (int i = 0; i < board.Length; i++)
        {
            if (board[i] == 0)
            {
                // Converts the value into its key character, for example '0' + 5 gives '5'.
                Put(g, n, i, (char)('0' + solved[i]));
            }
        }
    }

    /// <summary>Board, clues and keys; a repeat in a row turns red; the finish panel, the saved
    /// progress the challenge panel shows, the next button, and the front and next buttons.</summary>
    [Theory]
    [InlineData("4_1", 4)]
    [InlineData("6_1", 6)]
    [InlineData("9_1", 9)]
    public void ChallengeLevelPlaysToTheEndAndOnToTheNext(string mode, int n)
    {
        var g = new GameHost();
        g.Do("call UIController.StartGame " + mode);
        // The 9x9 mode uses the level9_1 list; 4 and 6 have one list each.
        List<GameLevel> levels = n == 4 ? GameMain.Instance.level4 : n == 6 ? GameMain.Instance.level6 : GameMain.Instance.level9_1;
        string puzzle = levels[0].puzzle, answer = levels[0].answer;
        Assert.True(Shown("Board" + n));
        AssertClues(g, n, puzzle);
        Assert.Equal(n, Commands.Find("keyRootContent").GetComponentsInChildren<UIKey>().Count(k => k.name == "Key(Clone)"));
        // On the first level there is no earlier level to go back to, and the level is not yet
        // finished.
        Assert.False(Shown("btn_front") || Shown("Canvas_Main_Game/btn_next"));

        // Block width: 2 columns on a 4x4 board, 3 on 6x6 and 9x9.
        int bc = n == 4 ? 2 : 3;
        // c runs over b's own row (from b / n * n, n cells), and the block-column test keeps only
        // a clue outside b's block, so the only conflict is the row. For n = 4 with puzzle[0] ==
        // '0' and puzzle[2] != '0', columns 0 and 2 are in block columns 0 and 1, so the pair is
        // {0, 2}. First throws if no level row has such a pair.
        int[] pair = (from b in Enumerable.Range(0, n * n)
                      from c in Enumerable.Range(b / n * n, n)
                      where puzzle[b] == '0' && puzzle[c] != '0' && c % n / bc != b % n / bc
                      select new[] { b, c }).First();
        int blank = pair[0], clue = pair[1];
        Put(g, n, blank, puzzle[clue]);
        Assert.Equal(Color.red, g.Get<Image>(Cell(n, blank)).color);
        Assert.Equal(Color.red, g.Get<Image>(Cell(n, clue)).color);

        // The wait lets the clock pass 00:00 before the finish; the loop also rewrites the wrong
        // digit in the blank with the answer.
        g.Wait(1.1f);
        for (int i = 0; i < answer.Length; i++)
        {
            if (puzzle[i] == '0')
            {
                Put(g, n, i, answer[i]);
            }
        }
        // The finish panel counts the completed level, while the challenge panel below shows the
        // next level to play, so one finished level reads 2 of the total there and an untouched
        // list reads 0.
        Assert.Equal("1/" + levels.Count, g.TextAt("Panel_LevelFinish/text_progerss"));
        Assert.NotEqual("00:00", g.TextAt("Panel_LevelFinish/text_time"));
        Assert.Equal(g.TextAt("Canvas_Main_Game/text_time"), g.TextAt("Panel_LevelFinish/text_time"));
        Assert.Equal("1", PlayerData.GetUserMate(mode));
        g.Do("call Canvas_Main_New.OpenPanel Panel_Challange");
        Assert.Equal("2/" + levels.Count, g.TextAt("Text_" + mode));
        Assert.Equal("0/" + GameMain.Instance.level9_6.Count, g.TextAt("Text_9_6"));

        // After the next button, the front button returns to level 0, which now shows the next
        // button because it is finished.
        g.Do("click Panel_LevelFinish/btn_next");
        AssertClues(g, n, levels[1].puzzle);
        Assert.True(Shown("btn_front"));
        Assert.False(Shown("Canvas_Main_Game/btn_next"));
        g.Do("click btn_front");
        AssertClues(g, n, puzzle);
        Assert.False(Shown("btn_front"));
        Assert.True(Shown("Canvas_Main_Game/btn_next"));
    }

    /// <summary>Pencil marks, undo and redo of marks and digits, clear; undo after a step in
    /// another cell brings back the cell's own earlier digit or marks, or empty; a mark after an undo ends the redo.</summary>
    [Fact]
    public void PencilUndoRedoAndClearWorkOnACell()
    {
        var g = new GameHost();
        g.Do("call UIController.StartGame 9_1");
        // Guards the precondition that cell 2 is a blank in level 0; a clue cell would not take
        // marks or digits.
        Assert.Equal('0', GameMain.Instance.level9_1[0].puzzle[2]);
        g.Do("click " + Cell(9, 2));
        // btn_flag switches the keys to marking, and a second click on a marked digit removes it,
        // which leaves only "4".
        g.Do("click btn_flag");
        g.Do("click Key(Clone)#3");
        g.Do("click Key(Clone)#4");
        Assert.Equal("34", Marks(g, 9, 2));
        g.Do("click Key(Clone)#3");
        Assert.Equal("4", Marks(g, 9, 2));
        g.Do("click btn_undo");
        Assert.Equal("34", Marks(g, 9, 2));
        g.Do("click btn_redo");
        Assert.Equal("4", Marks(g, 9, 2));

        // With marking off, a digit replaces the marks, and one undo brings back both the empty
        // digit and the mark "4".
        g.Do("click btn_flag");
        g.Do("click Key(Clone)#2");
        Assert.Equal("2", g.TextAt(Cell(9, 2) + "/Text"));
        Assert.Equal("", Marks(g, 9, 2));
        g.Do("click btn_undo");
        Assert.Equal("", g.TextAt(Cell(9, 2) + "/Text"));
        Assert.Equal("4", Marks(g, 9, 2));
        g.Do("click btn_redo");
        Assert.Equal("2", g.TextAt(Cell(9, 2) + "/Text"));
        g.Do("click btn_clear");
        Assert.Equal("", g.TextAt(Cell(9, 2) + "/Text"));

        g.Do("call UIController.BackMainUI");
        // On the 6x6 level, steps in cells 2, 4 and 2 are undone one at a time: the first undo
        // gives cell 2 its earlier 6, and two more clear cell 4 and then cell 2.
        g.Do("call UIController.StartGame 6_1");
        Put(g, 6, 2, '6');
        Put(g, 6, 4, '5');
        Put(g, 6, 2, '1');
        g.Do("click btn_undo");
        Assert.Equal("6", g.TextAt(Cell(6, 2) + "/Text"));
        g.Do("click btn_undo");
        g.Do("click btn_undo");
        Assert.Equal("", g.TextAt(Cell(6, 2) + "/Text"));
        // Marks 1 and 6 go into cell 2 before a digit is keyed there, so undoing that digit brings
        // back the marks "16", not an empty cell.
        g.Do("click " + Cell(6, 2));
        g.Do("click btn_flag");
        g.Do("click Key(Clone)#1");
        g.Do("click Key(Clone)#6");
        g.Do("click btn_flag");
        Put(g, 6, 4, '5');
        Put(g, 6, 2, '6');
        g.Do("click btn_undo");
        Assert.Equal("", g.TextAt(Cell(6, 2) + "/Text"));
        Assert.Equal("16", Marks(g, 6, 2));

        // A mark after an undo ends what redo could bring back.
        g.Do("call UIController.BackMainUI");
        // A fresh level, so the redo checked below can only come from the digit just undone.
        g.Do("call UIController.StartGame 6_1");
        Put(g, 6, 2, '6');
        g.Do("click btn_undo");
        g.Do("click " + Cell(6, 4));
        g.Do("click btn_flag");
        g.Do("click Key(Clone)#3");
        Assert.False(g.Get<Button>("btn_redo").interactable);
        g.Do("click btn_redo");
    }

    /// <summary>On a random 9x9 board the tip key tints the digits the cell can't take.</summary>
    [Fact]
    public void TipKeyTintsDigitsSeenByTheCellAndRestores()
    {
        var g = new GameHost();
        // Random board type 2 is a 9x9 board.
        g.Do("call UIController.ZhengDian 2");
        int[] board = Board(g, 9);
        int cell = Array.IndexOf(board, 0);
        // seen also holds 0 from blanks, including the cell itself, but only the digits 1 to 9 are
        // checked.
        var seen = new HashSet<int>(Enumerable.Range(0, 81).Where(j => Sees(cell, j, 9, 3, 3)).Select(j => board[j]));
        g.Do("click " + Cell(9, cell));
        g.Do("click TipsKey(Clone)");
        // The expected tint is read from the keyboard panel, so the test does not depend on a
        // fixed color value.
        Color tint = g.Get<UIKeyBoard>("Panel_KeyBoard").tipsColor[0];
        for (int d = 1; d <= 9; d++)
        {
            Assert.Equal(seen.Contains(d) ? tint : Color.white, KeyColor(d));
        }
        // A second click on the tip key turns every key back to white.
        g.Do("click TipsKey(Clone)");
        Assert.All(Enumerable.Range(1, 9), d => Assert.Equal(Color.white, KeyColor(d)));
    }

    /// <summary>Each random board type has its size and plays to the finish panel.</summary>
    [Theory]
    [InlineData(0, 4, 2, 2)]
    [InlineData(1, 6, 2, 3)]
    [InlineData(2, 9, 3, 3)]
    [InlineData(3, 9, 3, 3)]
    [InlineData(4, 9, 3, 3)]
    public void RandomBoardPlaysToTheEnd(int type, int n, int br, int bc)
    {
        var g = new GameHost();
        g.Do("call UIController.ZhengDian " + type);
        Assert.True(Shown("Board" + n));
        // The solver may find a solution other than the generator's, so reaching the finish panel
        // shows that any valid fill completes the board.
        FillSolution(g, n, br, bc);
        Assert.True(Shown("Panel_LevelFinish"));
        Assert.Equal(g.TextAt("Canvas_Main_Game/text_time"), g.TextAt("Panel_LevelFinish/text_time"));
    }

    /// <summary>Local search refuses an empty or unknown number and a locked level.</summary>
    [Fact]
    public void LocalSearchStartsAnUnlockedLevelOnly()
    {
        var g = new GameHost();
        g.Do("call Canvas_Main_New.OpenPanel Panel_Search");
        // With this toggle selected, search number 1 opens the first 6x6 level.
        g.Do("click tr_level/Toggle_1");
        // Each refused number opens a dialog, which must be closed with ok before the next search.
        foreach (var (number, id) in new[] { ("", "10132"), ("9", "10132"), ("2", "10133") })
        {
            g.Do("type input_sort " + number);
            g.Do("click btn_search");
            Assert.Equal(GameHost.T(id), g.Dialog());
            g.Do("click dialogRoot/btn_ok");
        }
        g.Do("type input_sort 1");
        g.Do("click btn_search");
        Assert.True(Shown("Board6"));
        AssertClues(g, 6, GameMain.Instance.level6[0].puzzle);
    }

    /// <summary>Leaving saves the game; the list continues it with its digits, the continue
    /// button resumes the level, delete removes it.</summary>
    [Fact]
    public void LeftGameIsListedContinuedAndDeleted()
    {
        var g = new GameHost();
        g.Do("call UIController.StartGame 9_1");
        // A digit in cell 2 and a mark in cell 4 let the resumed game show that both were saved.
        Put(g, 9, 2, '2');
        g.Do("click " + Cell(9, 4));
        g.Do("click btn_flag");
        g.Do("click Key(Clone)#8");
        g.Do("call UIController.BackMainUI");
        // The saved value holds the mode and the 0-based level index, while the list item shows
        // the level as "#1".
        Assert.Equal("9_1~0", PlayerData.GetUserMate("lastLevel"));

        g.Do("call Canvas_Main_New.OpenPanel Panel_wwcdyx");
        Assert.Equal("9_1", g.TextAt("DontItem(Clone)/text_mode"));
        Assert.Equal("#1", g.TextAt("DontItem(Clone)/text_level"));
        g.Do("click DontItem(Clone)");
        Assert.Equal("2", g.TextAt(Cell(9, 2) + "/Text"));
        Assert.Equal("8", Marks(g, 9, 4));
        g.Do("call UIController.BackMainUI");

        g.Do("click Panel_Main/btnContinue");
        Assert.True(Shown("Board9"));
        // Cell 0 of the resumed board shows the level's first puzzle character as its text.
        Assert.Equal(GameMain.Instance.level9_1[0].puzzle[0] + "", g.TextAt(Cell(9, 0) + "/Text"));
        g.Do("call UIController.BackMainUI");

        g.Do("call Canvas_Main_New.OpenPanel Panel_wwcdyx");
        // Deleting must empty both the saved list and the items on screen.
        g.Do("click btn_delete");
        Assert.Empty(PlayerData.gameConfig.dontCompletes);
        Assert.DoesNotContain(g.Screen(), line => line.Contains("DontItem"));
    }

    /// <summary>Escape pauses a game and stops its clock; on the main menu it asks to quit.</summary>
    [Fact]
    public void EscapePausesTheGameAndQuitsFromTheMenu()
    {
        var g = new GameHost();
        g.Do("call UIController.StartGame 9_1");
        // The wait lets the clock run first, so an unchanged time after the pause shows the clock
        // stopped.
        g.Wait(1.2f);
        Assert.False(Shown("Panel_Pause"));
        g.Do("key Escape");
        Assert.True(Shown("Panel_Pause"));
        string time = g.TextAt("Canvas_Main_Game/text_time");
        g.Wait(2);
        Assert.Equal(time, g.TextAt("Canvas_Main_Game/text_time"));

        g.Do("call UIController.BackMainUI");
        // Escape on the main menu opens a dialog instead of pausing, and its ok button requests
        // the quit.
        g.Do("key Escape");
        Assert.Equal(GameHost.T("10128"), g.Dialog());
        g.Do("click dialogRoot/btn_ok");
        Assert.True(Application.QuitRequested);
    }

    /// <summary>Each help page fills the named window's help panel.</summary>
    [Theory]
    [InlineData("ShuDuAbout", "Canvas_Main_New", "10065", 10, 0)]
    [InlineData("ShuduDUIZHAN", "Canvas_Main", "20075", 13, 0)]
    [InlineData("ShuduGZ", "Canvas_Main_Game", "数独规则", 11, 2)]
    [InlineData("ShuduJQ", "Canvas_Main_Game", "数独技巧", 32, 10)]
    [InlineData("ShuduZhengdian", "Canvas_Main", "20000", 16, 0)]
    public void HelpPageFillsTheWindowsHelpPanel(string page, string window, string title, int texts, int images)
    {
        var g = new GameHost();
        g.Do("call UIController." + page + " " + window);
        UIPanelHelp help = g.Get<UIPanelHelp>(window + "/Panel_Help");
        Assert.Equal(PanelStatus.Show, help.status);
        Assert.Equal(GameHost.T(title), help.text_title.text);
        // Inactive children are counted too; no line may be a bare number, and images count only
        // when they have a sprite.
        Text[] lines = help.contentRoot.GetComponentsInChildren<Text>(true);
        Assert.Equal(texts, lines.Length);
        Assert.DoesNotContain(lines, t => int.TryParse(t.text, out _));
        Assert.Equal(images, help.contentRoot.GetComponentsInChildren<Image>(true).Count(i => i.sprite != null));
    }

    /// <summary>Night mode shows and hides the mask; exit quits.</summary>
    [Fact]
    public void NightModeTogglesTheMaskAndExitQuits()
    {
        var g = new GameHost();
        GameObject mask = Commands.Find("NightMask");
        g.Do("call UIController.NightMode");
        // activeSelf checks the mask itself, whatever the state of its parents.
        Assert.True(mask.activeSelf);
        g.Do("call UIController.NightMode");
        Assert.False(mask.activeSelf);
        g.Do("call UIController.ExitGame");
        Assert.True(Application.QuitRequested);
    }

    /// <summary>The test game fills in the level's answers, completes it and stops.</summary>
    [Fact]
    public void TestGameFillsTheAnswersAndCompletes()
    {
        var g = new GameHost();
        // Console output is captured in log while the test game runs and is restored before the
        // asserts.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        g.Do("call UIController.StartTestGame 9_1.0");
        g.Wait(2);
        Console.SetOut(console);
        Assert.DoesNotContain("[Exception]", log.ToString());
        // The whole board must equal the level's answer string.
        Assert.Equal(GameMain.Instance.level9_1[0].answer, string.Concat(Board(g, 9)));
        Assert.Equal("1/" + GameMain.Instance.level9_1.Count, g.TextAt("Panel_LevelFinish/text_progerss"));
    }

    /// <summary>The key click sounds (checked before the next frame ends the short clip).</summary>
    static bool KeyClicks(GameHost g)
    {
        g.Do("call UIController.StartGame 4_1");
        g.Do("click " + Cell(4, 0));
        // The key click goes through Commands.Execute with its output discarded, and isPlaying is
        // read right after it.
        Commands.Execute("click keyRootContent/Key(Clone)#1", TextWriter.Null);
        bool playing = AudioManager.Instance.audioSource.isPlaying;
        g.Do("call UIController.BackMainUI");
        return playing;
    }

    /// <summary>Language and sound settings apply at once and are kept across a restart.</summary>
    [Fact]
    public void LanguageAndSoundSettingsApplyAndAreKept()
    {
        var g = new GameHost();
        // The menu text is taken before the switch, so the change can be seen against it.
        string zh = g.TextAt("Panel_Main/ZhengDian_0");
        g.Do("call Canvas_Main_New.OpenPanel Panel_Setting");
        g.Do("click button_lang");
        Assert.Equal("EN", g.TextAt("button_lang/Text"));
        Assert.NotEqual(zh, g.TextAt("Panel_Main/ZhengDian_0"));
        Assert.Equal(GameHost.T("10035"), g.TextAt("Panel_Main/ZhengDian_0"));
        Assert.True(Commands.Find("Logo_en").activeSelf);
        Assert.False(Commands.Find("Logo_zh").activeSelf);
        g.Do("click toggle_sound");
        // With sound toggled off, a key click plays nothing.
        Assert.False(KeyClicks(g));

        // A new host on the same save folder starts the game again with the settings saved by the
        // first host.
        g = new GameHost(saveFolder: g.SaveFolder);
        Assert.Equal("en_US", PlayerData.GetUserMate("lang"));
        Assert.Equal(GameHost.T("10035"), g.TextAt("Panel_Main/ZhengDian_0"));
        Assert.False(KeyClicks(g));
        g.Do("call Canvas_Main_New.OpenPanel Panel_Setting");
        Assert.False(g.Get<HUIToggle>("toggle_sound").isOn);
        // Both the toggle state and its check graphic come back off after the restart; turning the
        // toggle on again brings back the click sound.
        Assert.False(g.Get<HUIToggle>("toggle_sound").graphic.activeSelf);
        g.Do("click toggle_sound");
        Assert.True(KeyClicks(g));
    }

    /// <summary>The frame counter shows the rate of the frames run.</summary>
    [Fact]
    public void FpsShowsTheFrameRate()
    {
        var g = new GameHost();
        g.Wait(1);
        // One second of frames must read exactly 60 frames per second, shown with two decimals.
        Assert.Equal("FPS:60.00", g.TextAt("FPS/text"));
    }
}
