/*
 * Main-menu MonoBehaviour whose public methods start normal, test and generated-map games, fill
 * the help panel, toggle a night mask, quit, and sign in through Google Play Games. Games are
 * launched by setting a mode on GameMain, starting it, and displaying the game canvas through
 * HWindowManager. Update handles the back key by closing the top panel of the top window first,
 * and the window itself only when it has no active panels. Google sign-in posts the device id, the
 * Play Games user id and an ID token, then stores the returned user and level data in PlayerData.
 */
using UnityEngine;
using System;
using LitJson;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{

    /// <summary>
    /// Object shown while night mode is on; NightMode keeps it in step with isNight.
    /// </summary>
    public GameObject nightMask;
    /// <summary>
    /// Cached Java helper, created on first access through Helper.
    /// </summary>
    AndroidJavaClass helper;
    /// <summary>
    /// On first access this creates the Java helper class and calls its static init with the
    /// current Unity activity; later calls return the cached instance. It relies on the Android
    /// Java bridge.
    /// </summary>
    public AndroidJavaClass Helper
    {
        get
        {

            if (helper != null) { return helper; }
            helper = new AndroidJavaClass("com.berry.helper.UnityHelper");

            // The UnityPlayer class handle is disposed once the activity is fetched; the activity
            // is only passed on to init.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject ac = jc.GetStatic<AndroidJavaObject>("currentActivity");
                helper.CallStatic("init", ac);
            }

            return helper; }
    }
    /// <summary>
    /// Night-mode state; false at start and flipped by NightMode.
    /// </summary>
    bool isNight;
    void Start()
    {
        
        // Turns off the screen sleep timeout for the whole app.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    void Update()
    {

        // Escape also corresponds to the Android back button; the B key triggers the same
        // handling.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.B))
        {
            // top is null when no window is open, so the log uses null-conditional access.
            HWindowBase top = HWindowManager.Instance.PeekWindow();
            UnityEngine.Debug.Log(">>>>>>>>>>>>>" + top?.name + "  " + top?.GetExistChildCount());
            // The innermost level closes first: when the top window has at least one active child
            // panel, only its top panel gets Escape and the frame ends here.
            if (top != null && top.GetActiveChildCount() >= 1)
            {
                UIPanel tp = top.PeekPanel();

                UnityEngine.Debug.Log(tp.name);
                tp.Escape();
                return;
            }

            // Otherwise, when at least one window is active, the top window handles Escape itself;
            // if no window is active, nothing happens.
            if (HWindowManager.Instance.GetActiveWindowCount() >= 1)
            {
                top.Escape();
                return;
            }
        }
    }

    /// <summary>
    /// The online window's status is reset to Default before it is displayed, which clears any
    /// status left from an earlier visit.
    /// </summary>
    public void JoinDunzhan()
    {

        UIOnlineServiceWindow window = HWindowManager.Instance.GetWindow("Canvas_Online") as UIOnlineServiceWindow;
        window.onlineStatus = OnlineStatus.Default;
        window.Display();

    }

    public void WeixinLogin()
    {

        // An empty user-meta entry under "weixin" sends the user to Google sign-in; any stored
        // value only shows a dialog whose OK does nothing.
        if (string.IsNullOrEmpty(PlayerData.GetUserMate("weixin")))
        {

            GoogleLogin();

        }
        else
        {
            UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10142"), OnDialogOK: delegate ()
            {
                return;
            });
        }
    }

    /// <summary>
    /// change backgroud
    /// </summary>
    public void NightMode()
    {
        // Flipping the flag and copying it onto the mask makes repeated calls alternate between on
        // and off.
        isNight = !isNight;
        nightMask.SetActive(isNight);
    }

    public void CommentApp()
    {

    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// The game canvas is displayed first; the game then starts with an empty map string, unlike
    /// ZhengDian, which passes a generated map.
    /// </summary>
    public void StartGame(string mode)
    {

        
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        GameMain.Instance.SetGameMode(mode);
        GameMain.Instance.StartGame(0, false, string.Empty);
    }


    /// <summary>
    /// mode must look like "&lt;mode&gt;.&lt;number&gt;": for "2.15" the mode is set from "2" and
    /// 15 is passed as the extra StartGame argument. A missing dot throws IndexOutOfRangeException,
    /// and a non-numeric second part throws FormatException.
    /// </summary>
    public void StartTestGame(string mode)
    {
        string[] strs = mode.Split('.');
        GameMain.Instance.SetGameMode(strs[0]);
        // This assignment comes after SetGameMode, so Test replaces whatever mode the string
        // chose.
        GameMain.Instance.gameMode = GameMode.Test;
        GameMain.Instance.StartGame(0, false, string.Empty, int.Parse(strs[1]));
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        // Holds the negation of the last ValueInput result and starts as true.
        bool iserror = true;
        // Every 0.001 s the first delegate takes an empty cell, asks GameController for its result
        // value and inputs it. The second delegate is the condition HTimer checks: the last
        // negated input result combined with whether an empty cell remains.
        StartCoroutine(HTimer.IntervalTiming(0.001f, delegate ()
        {
            UISelectItem item = GameController.Instance.GetEmptySelectItem();
            string resultValue = GameController.Instance.GetResultValue(item.index);
            iserror = !GameController.Instance.ValueInput(item, resultValue);
        }, delegate ()
        {
            
            return iserror && GameController.Instance.GetEmptySelectItem() != null;
        }));
        


    }

    /// <summary>
    /// Each help method looks up the window's Panel_Help child, displays it, clears earlier
    /// content, then adds a title and paragraphs. Numbers are passed as ids rather than literal
    /// text, and some lines pass 60 as a second argument.
    /// </summary>
    public void ShuDuAbout(string window)
    {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle(10065);
        panel.AddText(20016);
        panel.AddText(20017, 60);
        panel.AddText(20018);
        panel.AddText(20019, 60);
        panel.AddText(20020);
        panel.AddText(20021, 60);
        panel.AddText(20022);
        panel.AddText(20023, 60);
        panel.AddText(20024);

        // Like every help method here, it ends with three blank lines.
        panel.AddText("\n\n\n");
    }

    /// <summary>
    /// Same sequence as ShuDuAbout, with ids 20063–20074 under title 20075.
    /// </summary>
    public void ShuduDUIZHAN(string window)
    {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle(20075);
        panel.AddText(20063, 60);
        panel.AddText(20064);
        panel.AddText(20065, 60);
        panel.AddText(20066);
        panel.AddText(20067);
        panel.AddText(20068, 60);
        panel.AddText(20069);
        panel.AddText(20070, 60);
        panel.AddText(20071);
        panel.AddText(20072);
        panel.AddText(20073, 60);
        panel.AddText(20074);

        panel.AddText("\n\n\n");
        
    }

        /// <summary>
        /// Sudoku rules written as literal Chinese text, with sprites sdgz1 and sdgz2 loaded
        /// through AssetManager and added as images with argument 2.
        /// </summary>
        public void ShuduGZ(string window)
    {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle("数独规则");
        panel.AddText("数独的规则", 60);
        panel.AddText("在空格内填入数字1-9，使得每行、每列和每个宫内数字都不重复。");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz1"), 2);
        panel.AddText("注意：数独题目满足条件的答案是唯一的。");
        panel.AddText("数独的元素", 60);
        panel.AddText("数独的元素主要包括行、列和宫。这三者划分出数独有三种不同形态的区域，而数独规则就是要求在这些区域内出现的数字都为1~9。");
        panel.AddText("元素坐标图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz2"), 2);
        panel.AddText("行：数独盘面内横向一组九格的区域，用字母表示其位置；");
        panel.AddText("列：数独盘面内纵向一组九格的区域，用数字表示其位置；");
        panel.AddText("宫：数独盘面内3×3格被粗线划分的区域，用中文数字表示其位置。");
        panel.AddText("格的坐标：利用表示行位置的字母和表示列位置的数字定位数独盘面内每个格子的具体位置，如A3格，F8格等。");
        panel.AddText("\n\n\n");
    }

    /// <summary>
    /// Ten numbered technique sections, each built from a heading passed with 60, explanatory text,
    /// one sprite from sdgz3 to sdgz12, and a worked-example paragraph.
    /// </summary>
    public void ShuduJQ(string window)
    {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle("数独技巧");
        panel.AddText("1. 宫内排除法", 60);
        panel.AddText("排除法就是利用数独中行、列和宫内不能填入相同数字的规则，利用已出现的数字对同行、同列和同宫内其他格进行排斥相同数字的方法。");
        panel.AddText("宫内排除法就是将一个宫作为目标，用某个数字对它进行排除，最终得到这个宫内只有一格出现该数字的方法。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz3"), 2);
        panel.AddText("如上图所示，A2、B4和F7三格内的1都对三宫进行排除，这时三宫内只有C9格可以填入1，本图例就是对三宫运用的排除法。");
        panel.AddText("2. 行列排除法", 60);
        panel.AddText("行列排除法就是将一行或一列作为目标，用某个数字对它进行排除，最终得到这个行列内只有一格出现该数字的方法。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz4"), 2);
        panel.AddText("如上图所示，D2和B8两格内的6都对F行进行排除，这时F行内只有F5格可以填入6，本图例就是对F行运用的排除法。");
        panel.AddText("3. 区块排除法", 60);
        panel.AddText("区块排除法就是先利用宫内排除法在某个宫内形成一个区块，利用该区块的排除再结合其他已知数共同确定某宫内只有一格出现该数字的方法。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz5"), 2);
        panel.AddText("如上图所示，B4格的7对五宫进行排除，在五宫内形成了一个含数字7的区块。无论该区块中F5格是7还是F6格是7，都可以对F行其他格的7进行排除。再结合H7格的7同时对六宫进行排除，得到六宫内只有D8格可以填7。");
        panel.AddText("4. 宫内数对占位法", 60);
        panel.AddText("数对占位法指的是在某个区域中使得某两数只能出现在某两格内，这时虽然无法判断这两个数字的位置，但可以利用两数的占位排斥掉其他数字出现在这两格，再结合排除法就可以间接填出下个数字。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz6"), 2);
        panel.AddText("如图所示，利用D行和7列中的已知数3、5对六宫排除，得到在E8和F8两格形成了一个数对，该数对排斥其他数字填入这两格。这时再利用D4和F1两格中的7对六宫进行排除，得到六宫中只有E7格可以填入7。");
        panel.AddText("5. 唯余解法", 60);
        panel.AddText("唯余法就是利用数独中每格内都只有9种数字的可能性，如果某格中有8种数字都不能填，只能填入唯一未出现数字的方法。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz7"), 2);
        panel.AddText("如上图所示，C行有已知数1、2；三宫有已知数3、4、5；9列有已知数5、6、7、8，上述8种不同的数字，同时对C9格产生影响，使得C9格不能填入这8种数字，得到C9格内只能填入数字9，否则就出现同行、同列或同宫中数字相同的情况。");
        panel.AddText("6. 行列区块法", 60);
        panel.AddText("行列区块法指的是利用行列排除，在某行或列内制造出一个区块，利用该区块对该区块所在宫的其他格进行删除的方法。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz8"), 2);
        panel.AddText("如上图所示，A9和I2两格的1对5列进行排除，使得5列的1只能在D5、E5和F5三格之中，这时在5列内制造了一个含5的区块，该区块同时也存在于五宫中，所以可以排除掉五宫其它格中的1。这时再结合D行和6列的已知数字，可以唯余得到D6格内只能填入9。");
        panel.AddText("7. 行列内数对占位法", 60);
        panel.AddText("数对占位法，在上面的宫内数对占位法中，我们已经学过数对占位法，这里讲的是数对出现行列里的情况，这时的观察难度会大大增加，本技巧也属于难度较大的技巧之一。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz9"), 2);
        panel.AddText("如图所示，利用四宫和8列的已知数2、7，同时对F行进行排除，在F行得到数字2、7只能填在F6和F9两格内，这时在F行的这两格内形成2、7数对。再观察A7和H8两格的8对六宫的排除，六宫内只有E9格内可以填入8。");
        panel.AddText("8. 数组占位法", 60);
        panel.AddText("数组占位法是在数对占位法基础上，由两数占两格变为三数占三格的方法。技巧使用理论与数对占位法是相同的，但观察难度提升了很多。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz10"), 2);
        panel.AddText("如图所示，利用E行和5列内的已知数2、4、6同时对五宫进行排除，得到在五宫内数字2、4、6只能填在D4、F4和F6三格内。由于五宫内数组2、4、6的占位，再观察B6和I5两格内的7对五宫进行排除，得到五宫内只有E4格可以填入7。上例是在宫内形成的数组占位，同理数组也可以在行列中出现。");
        panel.AddText("9．显性数对", 60);
        panel.AddText("显性数对是指利用对格内数字的唯余，使某两格内都只剩余相同的两个候选数，恰好这两格又在同行、同列或同宫的情况。这种情况形成的数对称为显性数对，或唯余数对。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz11"), 2);
        panel.AddText("如图所示，B6和F6两格由于被周围数字的影响，这两格内都只剩余候选数5、6，恰好这两格又都处于6列内。这时，6列的5和6只能在这两格内并结合G1格的5对八宫进行排除，得到八宫的5只能填在I4格内。");
        panel.AddText("10. 显性数组", 60);
        panel.AddText("显性数组是在显性数对基础上进行提高的技巧。指利用对格内数字的唯余，使某三格内都只剩余相同的三个候选数，恰好这三格又在同行、同列或同宫的情况。技巧示意图：");
        panel.AddImage(AssetManager.Instance.LoadSprite("sdgz12"), 2);
        panel.AddText("如图所示，E3、E7和E9三格由于被周围数字的影响，这三格内都只剩余候选数4、5、9，恰好这三格又都处于E行内。并结合B4和H6格的4对五宫进行排除，得到五宫的4只能填在F5格内。");
        panel.AddText("\n\n\n");
        
    }

    /// <summary>
    /// Same pattern, with ids 20001–20015 under title 20000.
    /// </summary>
    public void ShuduZhengdian(string window)
    {
        UIPanelHelp panel = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panel.Display();
        panel.ClearContent();
        panel.SetTitle(20000);
        panel.AddText(20001, 60);
        panel.AddText(20002);
        panel.AddText(20003);
        panel.AddText(20004);
        panel.AddText(20005, 60);
        panel.AddText(20006);
        panel.AddText(20007);
        panel.AddText(20008, 60);
        panel.AddText(20009);
        panel.AddText(20010);
        panel.AddText(20011);
        panel.AddText(20012);
        panel.AddText(20013);
        panel.AddText(20014, 60);
        panel.AddText(20015);
       

        panel.AddText("\n\n\n");
    }

    /// <summary>
    /// Progress is saved before the status is reset and the board is cleared; the game canvas is
    /// then shut and the main canvas refreshed.
    /// </summary>
    public void BackMainUI()
    {

        GameMain.Instance.SaveLevelProgress(false);
        GameMain.Instance.currentGameStatus = GamingStatus.Default;
        GameController.Instance.Clear();
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
        HWindowManager.Instance.GetWindow("Canvas_Main_New").DoRefresh();

        
    }

    /// <summary>
    /// Generates a map from a fresh random seed and type, uses the type as the mode string (3
    /// becomes "3"), and starts with that map; the canvas is displayed after the start.
    /// </summary>
    public void ZhengDian(int type)
    {
        string value = GameCore.Instance.CreateRandomMap(GameUtils.CreateRandomSeed(), type);
        Debug.Log(value);
        GameMain.Instance.SetGameMode(type + "");
        GameMain.Instance.StartGame(0, false, value);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
    }

    public void Vibrate()
    {
        
    }




    /// <summary>
    /// A single static Play Games configuration that requests a server auth code without forcing a
    /// refresh.
    /// </summary>
    static GooglePlayGames.BasicApi.PlayGamesClientConfiguration config =
        new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
        .RequestServerAuthCode(false /* Don't force refresh */)
        .Build();
    /// <summary>
    /// Server auth code fetched after a successful sign-in.
    /// </summary>
    string authCode;
    public void GoogleLogin()
    {
        // The platform is initialized with config and activated on every call before
        // authenticating, which makes Social.Active refer to Play Games.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();

        // Authentication is asynchronous, so everything below runs inside this callback.
        UnityEngine.Social.Active.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("userName:" + ((GooglePlayGames.PlayGamesLocalUser)UnityEngine.Social.localUser).userName);
                Debug.Log("userName:" + ((GooglePlayGames.PlayGamesLocalUser)UnityEngine.Social.localUser).Email);
                Debug.Log("userName:" + UnityEngine.Social.localUser.id);

                authCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
                Debug.Log("登录成功");
                // The ID token is captured here and read later by the request-body delegate.
                string token = ((GooglePlayGames.PlayGamesLocalUser)UnityEngine.Social.localUser).GetIdToken();
                // Arguments are a success handler, an error handler and a body builder; the body
                // is a MessageData holding the device id, the Play Games user id and the ID token,
                // in that order.
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("wxlogin"), delegate (byte[] b)
                {

                    

                    // A reply of four bytes or fewer only shows a notice, but the weixin flag is
                    // still stored; longer replies are parsed into BnuserAndNumlevel.
                    if (b.Length <= 4)
                    {
                        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10143"), OnDialogOK: delegate ()
                        {
                            return;
                        });


                        PlayerData.PutUserMate("weixin", "true");
                        

                    }
                    else
                    {
                        PlayerData.PutUserMate("weixin", "true");
                        // The parsed user info and level data overwrite what PlayerData held.
                        BnuserAndNumlevel data = new BnuserAndNumlevel();
                        MessageData.CreateMessage(b).Pakcet2Object(data);
                        PlayerData.userinfo = data.UserInfo;
                        PlayerData.SetLevelInfo(data.numlevel);
                        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10144"), OnDialogOK: delegate ()
                        {
                            return;
                        });
                    }
                    return;

                }, delegate (string e)
                {
                    // Error text from the request is shown as-is in a dialog.
                    UIDialog.Instance.ShowDialog("code info", e, delegate ()
                    {
                        return;
                    });
                }, delegate ()
                {
                    MessageData m = new MessageData();
                    m.AddString(SystemInfo.deviceUniqueIdentifier);
                    m.AddString( UnityEngine.Social.localUser.id);
                    m.AddString(token);
                    return m;
                });
                

            }
            else
            {
                // A failed sign-in only shows a dialog; no request is sent.
                UIDialog.Instance.ShowDialog("google login fail");
            }

        });
    }


}
