/// <summary>
/// Byte-valued operation codes, numbered 0 through 11, for client and server events such as login,
/// player search, game start, progress sync, win, surrender and machine mode.
/// </summary>
public class OperationCode
{
    public const byte None = 0;
    public const byte LoginServer = 1;
    public const byte SearchPalyer = 2;
    public const byte StartGame = 3;
    public const byte StartTime = 4;
    public const byte aysnProgress = 5;
    public const byte OutherOffLine = 6;
    public const byte PlayerWin = 7;
    public const byte PlayerSurrender = 8;
    public const byte PrepareGame = 9;
    public const byte CLOCKOVER = 10;
    public const byte MachineMode = 11;
}
