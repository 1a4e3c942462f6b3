using System.Collections.Generic;

/// <summary>
/// The data the server sends and the game keeps. MessageData reads and writes public fields in
/// declaration order, so the order of the fields below is the wire order.
/// </summary>
public class Bnuser
{
    public int uid;
    public string nikename = string.Empty;
    public string phoneip = string.Empty;
    public int avatar;
    public int glod;
}

/// <summary>
/// Levels completed in each challenge mode, in the order of GameMain.modeInfo.
/// </summary>
public class Numlevel
{
    public int sigong;
    public int liugong;
    public int putong;
    public int zhuanjia;
    public int dashi;
    public int daoshi;
    public int yinshi;
    public int guoshou;
}

public class BnuserAndNumlevel
{
    public Bnuser UserInfo = new Bnuser();
    public Numlevel numlevel = new Numlevel();
}

/// <summary>
/// One on-the-hour board: its id, the hour it was issued, how many played it, the best time and the
/// seed its board is made from.
/// </summary>
public class Intlevel
{
    public int nid;
    public int ttime;
    public int usernum;
    public int ptime;
    public int levelCode;
}

/// <summary>
/// A player's time on an on-the-hour board; index is the place (0 first).
/// </summary>
public class IntlevelUser
{
    public int index;
    public int uid;
    public string nikename = string.Empty;
    public int avatar;
    public int time;
}

/// <summary>
/// An on-the-hour board with the player's own result ("0" not done, else the place) and the best
/// players.
/// </summary>
public class Intlevel2
{
    public Intlevel intlevel = new Intlevel();
    public string state = "0";
    public List<IntlevelUser> list = new List<IntlevelUser>();
}

public class VerRank
{
    public int rank;
    public int num;
}

/// <summary>
/// A player on the pass rank: place, score and the levels completed in each challenge mode.
/// </summary>
public class RankUserLevel
{
    public int index;
    public int uid;
    public string nikename = string.Empty;
    public int avatar;
    public int score;
    public int sigong;
    public int liugong;
    public int putong;
    public int zhuanjia;
    public int dashi;
    public int daoshi;
    public int yinshi;
    public int guoshou;
}

public class Bnuser2Player
{
    public int UID;
    public string name = string.Empty;
    public int score;
}

/// <summary>
/// An online duel: the seed and board type of the shared board and its players.
/// </summary>
public class Bnuser2
{
    public int numid;
    public int level;
    public List<Bnuser2Player> list = new List<Bnuser2Player>();
}

namespace Mod
{
    public class MailMsg
    {
        public string mailHead = string.Empty;
        public int exisTime;
        public int isIncludeGlod;
    }
}

public class DontCompleteLevel
{
    public int levelNum;
}

/// <summary>
/// An unfinished game: the mode key ("9_1" with the level index as levelNum, or a board type
/// "0".."4" with the seed as levelNum), the seconds played, the board (digits, 0 for a blank) and
/// the steps played.
/// </summary>
public class DontComplete
{
    public string gameMode = string.Empty;
    public DontCompleteLevel levelInfo = new DontCompleteLevel();
    public int time;
    public string map = string.Empty;
    public List<OperationStep> steps = new List<OperationStep>();
}
