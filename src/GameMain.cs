/*
 * Awake loads the eight challenge level lists. SetGameMode picks the mode, then StartGame shows
 * the board that fits the map's size, the keyboard and the clock; Update advances the clock only
 * while the status is Gaming. GameController's completion event runs OnGameComplete, which records
 * challenge progress under the mode key, shows the finish panel, reports to the server and drops
 * the unfinished entry. SaveLevelProgress and ContinueGame store an unfinished game and restore it
 * by replaying its recorded steps. StartGame sets the status to Gaming, PauseGame to Prepare, and
 * completion to GameOver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A challenge level: the board (digits, 0 for a blank) and its answer.
/// </summary>
public class GameLevel
{
    public string puzzle;
    public string answer;

    public GameLevel(string puzzle, string answer)
    {
        this.puzzle = puzzle;
        this.answer = answer;
    }
}

/// <summary>
/// Runs a game: picks the mode, lays out the board and the keys, keeps the clock, and records
/// progress and unfinished games in PlayerData.
/// </summary>
public class GameMain : MonoBehaviour
{
    public static GameMain Instance;

    public UIKeyBoard uikeyboard;
    public List<ChessBoard4x4> chessBoards = new List<ChessBoard4x4>();
    public UIMainGameWindow gameWindow;
    public UIPanelLevelFinish levelFinish;

    /// <summary>
    /// The order matters: GetLevels pairs each key with the list at the same index, and
    /// curretModeInt is an index into this array.
    /// </summary>
    public string[] modeInfo = { "4_1", "6_1", "9_1", "9_2", "9_3", "9_4", "9_5", "9_6" };
    public List<GameLevel> level4;
    public List<GameLevel> level6;
    public List<GameLevel> level9_1;
    public List<GameLevel> level9_2;
    public List<GameLevel> level9_3;
    public List<GameLevel> level9_4;
    public List<GameLevel> level9_5;
    public List<GameLevel> level9_6;

    public GameMode gameMode;
    public GamingStatus currentGameStatus = GamingStatus.Default;
    public List<GameLevel> currentLevels;
    public string currentMode;
    /// <summary>
    /// Set only for challenge modes; other modes leave it at its last value.
    /// </summary>
    public int curretModeInt;
    /// <summary>
    /// A 0-based index into currentLevels in challenge mode, and the board seed from
    /// GameCore.zhengdiaoCode in on-the-hour mode.
    /// </summary>
    public int currentLevel;

    private string currentMap = string.Empty;
    /// <summary>
    /// Empty when StartGame gets a map directly, so GetCurrentResult then returns an empty string
    /// for every cell.
    /// </summary>
    private string currentAnswer = string.Empty;
    /// <summary>
    /// Elapsed seconds shown on the clock; timer holds the fraction of a second not yet counted.
    /// </summary>
    private int gameTime;
    private float timer;

    void Awake()
    {
        Instance = this;
        level4 = LoadLevels("4_1");
        level6 = LoadLevels("6_1");
        level9_1 = LoadLevels("9_1");
        level9_2 = LoadLevels("9_2");
        level9_3 = LoadLevels("9_3");
        level9_4 = LoadLevels("9_4");
        level9_5 = LoadLevels("9_5");
        level9_6 = LoadLevels("9_6");
    }

    void Update()
    {
        if (currentGameStatus != GamingStatus.Gaming)
        {
            return;
        }
        // The loop counts every whole second, so a frame that takes 2.3 s adds 2 to gameTime and
        // leaves 0.3 in timer.
        timer += Time.deltaTime;
        while (timer >= 1f)
        {
            timer -= 1f;
            gameTime++;
            gameWindow.text_time.text = GameUtils.IntToTiemrStr(gameTime);
        }
    }

    private List<GameLevel> LoadLevels(string mode)
    {
        List<GameLevel> levels = new List<GameLevel>();
        foreach (string line in AssetManager.Instance.LoadText("Level/" + mode).Split('\n'))
        {
            // Lines that do not split into exactly two parts, such as blank lines, are skipped.
            string[] parts = line.Trim().Split(',');
            if (parts.Length == 2)
            {
                levels.Add(new GameLevel(parts[0], parts[1]));
            }
        }
        return levels;
    }

    private List<GameLevel> GetLevels(string mode)
    {
        List<GameLevel>[] all = { level4, level6, level9_1, level9_2, level9_3, level9_4, level9_5, level9_6 };
        int index = Array.IndexOf(modeInfo, mode);
        // A key not in modeInfo gives null, which HasLevel reports as -1.
        return index < 0 ? null : all[index];
    }

    private int CompletedCount(string mode)
    {
        string value = PlayerData.GetUserMate(mode);
        // An empty value means no progress has been stored for the mode yet.
        return value == string.Empty ? 0 : int.Parse(value);
    }

    /// <summary>
    /// A challenge mode key ("4_1" .. "9_6"), a board type "0" .. "4" for an on-the-hour board, or
    /// "net" for a duel.
    /// </summary>
    public void SetGameMode(string key)
    {
        currentMode = key;
        int index = Array.IndexOf(modeInfo, key);
        if (index >= 0)
        {
            gameMode = GameMode.TIAOZHAN;
            curretModeInt = index;
            currentLevels = GetLevels(key);
        }
        else if (key == "net")
        {
            gameMode = GameMode.Net;
        }
        else
        {
            gameMode = GameMode.ZHENGDIAN;
        }
    }

    /// <summary>
    /// Starts a board on the game window with the clock at time seconds. An empty map plays level
    /// `level` of the current challenge mode; an on-the-hour board keeps its seed as the level.
    /// </summary>
    public void StartGame(int time, bool flag, string map, int level = 0)
    {
        currentAnswer = string.Empty;
        if (string.IsNullOrEmpty(map))
        {
            // Only valid once SetGameMode has chosen a challenge mode, because currentLevels comes
            // from there.
            map = currentLevels[level].puzzle;
            currentAnswer = currentLevels[level].answer;
        }
        currentMap = map;
        currentLevel = gameMode == GameMode.ZHENGDIAN ? GameCore.zhengdiaoCode : level;
        // The map has one character per cell, so 16 characters give a 4x4 board, 36 give 6x6 and
        // 81 give 9x9.
        int size = (int)Math.Sqrt(map.Length);

        // Removing before adding keeps exactly one subscription, however many times a game is
        // started.
        GameController.Instance.onGameComplete -= OnGameComplete;
        GameController.Instance.onGameComplete += OnGameComplete;
        gameWindow.Display();
        ShowKeyBoard();
        foreach (ChessBoard4x4 board in chessBoards)
        {
            board.gameObject.SetActive(board.mode == size);
        }
        chessBoards.Find(v1 => v1.mode == size).InitBoard(map);
        uikeyboard.InitKeyBorad(size);

        gameTime = time;
        // Dropping the leftover fraction makes the new clock start on a whole second.
        timer = 0f;
        gameWindow.text_time.text = GameUtils.IntToTiemrStr(gameTime);
        currentGameStatus = GamingStatus.Gaming;
        gameWindow.RefreshFrontANDNextButtonStatus();
    }

    public string GetCurrentResult(int index)
    {
        return index >= 0 && index < currentAnswer.Length ? currentAnswer[index] + string.Empty : string.Empty;
    }

    /// <summary>
    /// -1: no such level (or not a number), 1: not unlocked yet, 0: playable.
    /// </summary>
    public int HasLevel(string mode, string text)
    {
        List<GameLevel> levels = GetLevels(mode);
        int number;
        if (levels == null || !int.TryParse(text, out number) || number < 1 || number > levels.Count)
        {
            return -1;
        }
        // Levels are numbered from 1, and only one level past the completed count is open: with 3
        // completed, level 4 gives 0 and level 5 gives 1.
        return number > CompletedCount(mode) + 1 ? 1 : 0;
    }

    public void NextLevel()
    {
        // Both neighbours restart the clock at 0 and do nothing past either end of the list.
        if (currentLevel + 1 < currentLevels.Count)
        {
            StartGame(0, false, string.Empty, currentLevel + 1);
        }
    }

    public void FrontLevel()
    {
        if (currentLevel > 0)
        {
            StartGame(0, false, string.Empty, currentLevel - 1);
        }
    }

    public void PauseGame()
    {
        if (currentGameStatus == GamingStatus.Gaming)
        {
            // Prepare stops Update's clock, but SaveLevelProgress still saves the game in this
            // state.
            currentGameStatus = GamingStatus.Prepare;
        }
    }

    public void ShowKeyBoard()
    {
        uikeyboard.Display();
    }

    private void OnGameComplete()
    {
        // Guards against a second completion event for the same board.
        if (currentGameStatus == GamingStatus.GameOver)
        {
            return;
        }
        currentGameStatus = GamingStatus.GameOver;
        if (gameMode == GameMode.TIAOZHAN || gameMode == GameMode.Test)
        {
            // Progress never goes down: with 5 stored, finishing index 2 keeps 5, while finishing
            // index 5 raises it to 6.
            int completed = Math.Max(CompletedCount(currentMode), currentLevel + 1);
            PlayerData.PutUserMate(currentMode, completed + string.Empty);
            levelFinish.Display();
            levelFinish.SetProgress(completed + "/" + currentLevels.Count);
            levelFinish.SetTime(GameUtils.IntToTiemrStr(gameTime));
            ReportResult("passlevel", currentMode, completed);
        }
        else if (gameMode == GameMode.ZHENGDIAN)
        {
            levelFinish.Display();
            levelFinish.SetTime(GameUtils.IntToTiemrStr(gameTime));
            // Reported only when the board played is the one PlayerData.intlevel describes;
            // currentMode holds the board type as a number here.
            if (PlayerData.intlevel != null && PlayerData.intlevel.levelCode == currentLevel)
            {
                ReportResult("wholelevelresult", PlayerData.intlevel.nid, PlayerData.intlevel.levelCode, int.Parse(currentMode), gameTime);
            }
        }
        SaveLevelProgress(true);
    }

    /// <summary>
    /// Tells the server a result: the user's uid, then the values in order. Nothing waits for the
    /// reply.
    /// </summary>
    private void ReportResult(string route, params object[] values)
    {
        // HttpPostBytes calls the builder right away, and because it returns a MessageData it is
        // sent as is; both callbacks ignore what they get.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(route), (b) => { }, (e) => { }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.userinfo.uid);
            foreach (object value in values)
            {
                msg.AddObject(value);
            }
            return msg;
        });
    }

    /// <summary>
    /// Complete: the unfinished entry is dropped. Otherwise (leaving a game being played) the level
    /// is kept as "lastLevel" and as an unfinished game with the steps played.
    /// </summary>
    public void SaveLevelProgress(bool isComplete)
    {
        // Duels are never stored as unfinished games.
        if (gameMode == GameMode.Net)
        {
            return;
        }
        if (isComplete)
        {
            PlayerData.RemoveDontCompleteLevel(currentMode, currentLevel);
            PlayerData.PutUserMate("lastLevel", string.Empty);
            // Continuing stays offered only while other unfinished games remain.
            PlayerData.PutUserMate("isContinue", PlayerData.gameConfig.dontCompletes.Count > 0 ? "true" : "false");
            return;
        }
        // A game that is over or never started is not stored.
        if (currentGameStatus != GamingStatus.Gaming && currentGameStatus != GamingStatus.Prepare)
        {
            return;
        }
        // Stored as mode and level joined by "~", for example "9_2~4".
        PlayerData.PutUserMate("lastLevel", currentMode + "~" + currentLevel);
        PlayerData.PutUserMate("isContinue", "true");
        DontComplete dc = new DontComplete();
        dc.gameMode = currentMode;
        dc.levelInfo.levelNum = currentLevel;
        dc.time = gameTime;
        dc.map = currentMap;
        dc.steps = GameController.Instance.GetCurrentProgress();
        PlayerData.SaveDontCompleteLevel(dc);
    }

    /// <summary>
    /// Starts the unfinished game again and replays its steps.
    /// </summary>
    public void ContinueGame(DontComplete dc)
    {
        // SetGameMode runs first so that currentLevels and gameMode fit the saved game before
        // StartGame reads them.
        SetGameMode(dc.gameMode);
        if (gameMode == GameMode.TIAOZHAN)
        {
            StartGame(dc.time, false, string.Empty, dc.levelInfo.levelNum);
        }
        else
        {
            // Must be set before StartGame, which takes currentLevel from GameCore.zhengdiaoCode
            // in on-the-hour mode.
            GameCore.zhengdiaoCode = dc.levelInfo.levelNum;
            StartGame(dc.time, false, dc.map, dc.levelInfo.levelNum);
        }
        foreach (OperationStep step in dc.steps)
        {
            // Steps of type 3 and steps without a value are handed back to GameController as
            // operations; all others are entered again as values.
            if (step.type == 3 || string.IsNullOrEmpty(step.value))
            {
                GameController.Instance.RegainOperation(step);
            }
            else
            {
                GameController.Instance.ValueInput(step.index, step.value, true);
            }
        }
    }
}
