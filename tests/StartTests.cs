// The start: the splash signs in and the main menu shows the user; without a server, 10140.
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashSignsInAndMainMenuShowsUser()
    {
        var game = new GameHost();
        // The default host signs in and reaches the main menu, so the signed-in user's name, gold
        // and a nonzero id show there.
        Assert.StartsWith("Player", game.TextAt("Panel_Main/textUsername"));
        Assert.Equal(PlayerData.userinfo.glod.ToString(), game.TextAt("Panel_Main/textGoldCount"));
        Assert.NotEqual(0, PlayerData.GetUserInfo().uid);
    }

    [Fact]
    public void WithoutServerSplashShowsNetworkFailureAndOkQuits()
    {
        var game = new GameHost(withServer: false, toMainMenu: false);
        // RunUntil is false if the dialog never appears within the limit, which fails the test
        // early.
        Assert.True(game.RunUntil(() => game.Dialog() != null, 10));
        Assert.Equal(GameHost.T("10140"), game.Dialog());
        game.Do("click UIDialog/dialogRoot/btn_ok");
        Assert.True(Application.QuitRequested);
        // Turns the server back on after this test ran without it.
        GameHost.StartServer();
    }
}
