/// <summary>
/// Shared enumerations for buttons, asset sources, selector states, game modes, network operation
/// codes, room operations, online and gaming status, display modes and HTTP request types.
/// </summary>
public enum ButtonType
{
    NetItem1,
    NetItem2
}



public enum AssetType
{
    Loacl,//一般资源
    
}

/// <summary>
/// 选择器的类型，动态，静态...等
/// </summary>
public enum SelectType
{
    Dynamic,//动态的，事件，呼吸灯
    Static,//静态的默认模式
    Disable,//禁用
    Mask, //幕后模式
};

public enum GameMode
{
    ZHENGDIAN,
    TIAOZHAN,
    Net,
    Test,
    Classical
}

/// <summary>
/// Both operation enums are byte-backed, so each value must lie within 0–255; Join already uses
/// 255, the largest.
/// </summary>
public enum MatchOperationCode:byte
{
    Ping=101,
    Match=102,
    Timeout=104,
    Join=255 ,
    Asny=200,
    PlayerSurrender = 202,
    RoomItem=203,
    RebotMatch=204,
    Item1=205,
    Item2=206,
    ReJoin=217,
    SnyTime=218,
    Match_JOIN=105,
    Match_JOIN_Machine=106,
    Match_TRYJOIN=107

}

public enum RoomOperation:byte
{
    Remove=250,
    Revocation=251,
    Regain=252
}

public enum OnlineStatus
{
    Default,
    Gaming,
    Lobby
}

public enum DisplayMode
{

    Default,
    SingleTop,
    Single,
    SingleBack,
    DefaultTop,
    Base

}

public enum RequestType
{
    GET,
    POST
}

public enum GamingStatus
{
    Default,//默认模式
    Prepare,//就绪模式
    Gaming,//游戏状态
    GameOver//游戏结束
}
