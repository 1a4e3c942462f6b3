using BerryServer.Lib.Utils;

public static class HttpUrls
{
    /// <summary>
    /// The game server's URL for a route: http://host:5080/name, host from IPUtils.Host.
    /// </summary>
    public static string GetURL(string name)
    {
        return "http://" + IPUtils.Host + ":5080/" + name;
    }
}
