using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// What the game keeps between runs: unfinished games, kept as JSON in PlayerPrefs.
/// </summary>
public class GameConfig
{
    public List<DontComplete> dontCompletes = new List<DontComplete>();
}

/// <summary>
/// The player's data: the user, small key/value "user mates" and the unfinished games, all kept in
/// PlayerPrefs.
/// </summary>
public static class PlayerData
{
    private static Bnuser user = GetUserInfo() ?? new Bnuser();
    private static GameConfig config;

    public static Intlevel intlevel;
    public static int Scoreguoguan;
    public static int ScoreZhengdian;

    /// <summary>
    /// The current user, never null; a new one is kept for the next runs.
    /// </summary>
    public static Bnuser userinfo
    {
        get { return user; }
        set
        {
            user = value ?? new Bnuser();
            SetUserInfo(user);
        }
    }

    public static GameConfig gameConfig
    {
        get
        {
            if (config == null)
            {
                string json = PlayerPrefs.GetString("gameConfig", string.Empty);
                config = json == string.Empty ? new GameConfig() : JsonMapper.ToObject<GameConfig>(json);
            }
            return config;
        }
    }

    /// <summary>
    /// The kept user, or null when none was kept.
    /// </summary>
    public static Bnuser GetUserInfo()
    {
        string json = PlayerPrefs.GetString("userinfo", string.Empty);
        return json == string.Empty ? null : JsonMapper.ToObject<Bnuser>(json);
    }

    public static void SetUserInfo(Bnuser info)
    {
        PlayerPrefs.SetString("userinfo", JsonMapper.ToJson(info));
        PlayerPrefs.Save();
    }

    public static string GetUserMate(string key)
    {
        return PlayerPrefs.GetString(key, string.Empty);
    }

    public static void PutUserMate(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps the server's count of completed levels for each challenge mode where it is ahead.
    /// </summary>
    public static void SetLevelInfo(Numlevel numlevel)
    {
        string[] modes = { "4_1", "6_1", "9_1", "9_2", "9_3", "9_4", "9_5", "9_6" };
        int[] counts = { numlevel.sigong, numlevel.liugong, numlevel.putong, numlevel.zhuanjia, numlevel.dashi, numlevel.daoshi, numlevel.yinshi, numlevel.guoshou };
        for (int i = 0; i < modes.Length; i++)
        {
            string kept = GetUserMate(modes[i]);
            if (counts[i] > (kept == string.Empty ? 0 : int.Parse(kept)))
            {
                PutUserMate(modes[i], counts[i] + string.Empty);
            }
        }
    }

    /// <summary>
    /// Keeps an unfinished game last in the list, replacing the one of the same mode and level.
    /// </summary>
    public static void SaveDontCompleteLevel(DontComplete dc)
    {
        gameConfig.dontCompletes.RemoveAll(v1 => v1.gameMode == dc.gameMode && v1.levelInfo.levelNum == dc.levelInfo.levelNum);
        gameConfig.dontCompletes.Add(dc);
        SaveGameConfig();
    }

    public static void RemoveDontCompleteLevel(string gameMode, int levelNum)
    {
        gameConfig.dontCompletes.RemoveAll(v1 => v1.gameMode == gameMode && v1.levelInfo.levelNum == levelNum);
        SaveGameConfig();
    }

    private static void SaveGameConfig()
    {
        PlayerPrefs.SetString("gameConfig", JsonMapper.ToJson(config));
        PlayerPrefs.Save();
    }
}
