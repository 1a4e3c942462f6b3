/*
 * Runs online head-to-head play over two connections: a match service for queueing for an opponent
 * and a room service that hosts the game. Match replies carry a room ID and a comma-separated
 * server list, and the room service connects to the first server in that list. When the room
 * connects, the window sends a rejoin, a machine-mode request or a prepare request, depending on
 * the isRejoin and isMachine flags. Room messages then show the players panel, start a seeded game
 * behind a three-second countdown, and update the timer and the opponent's progress. Local input
 * updates the player's own bar and sends progress as a 0–1 fraction while onlineStatus is not
 * Lobby.
 */
using BerryServer;
using BerryServer.Lib;
using BerryServer.Lib.Utils;
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOnlineServiceWindow : HWindowBase
{
    public RectTransform top;
    public OnLineGameService matchService;
    public OnLineRoomService roomService;
    public Button btnSearchPlayer;
    /// <summary>
    /// Lobby means no game is running. It becomes Gaming when the room connects or prepare begins,
    /// and returns to Lobby on win, surrender confirmation or completion.
    /// </summary>
    public OnlineStatus onlineStatus = OnlineStatus.Lobby;
    public UIPanelDuizhanFinish panel_finish;
    BerryServer.BerryPeer berryRoomPeer;
    /// <summary>
    /// Reused buffer, filled from the start-game packet with the map seed values and both players'
    /// entries.
    /// </summary>
    Bnuser2 duel = new Bnuser2();
    /// <summary>
    /// Room ID from the latest match reply. It is sent with the prepare, machine-mode and rejoin
    /// messages.
    /// </summary>
    string roomID;
    /// <summary>
    /// True after a match against a machine. It makes the room-connect handler send machine mode
    /// instead of prepare, and SearchPlayer resets it.
    /// </summary>
    bool isMachine;
    /// <summary>
    /// Set by ReJoinRoom so that the next room connect sends a rejoin. It is cleared only by a
    /// match connect reply that carries no parameters.
    /// </summary>
    bool isRejoin;
    UIMainGameWindow gameWindow;
    /// <summary>
    /// Counts of filled cells, compared against GameController's blank count.
    /// </summary>
    int selfCount;
    int outherCount;
    int time;
    /// <summary>
    /// Handle for the search counter started by SearchPlayer. StopAllCoroutines is what ends it.
    /// </summary>
    Coroutine matchCoroutine;
    protected override void OnCreate()
    {
        base.OnCreate();
        // On screens more than twice as tall as they are wide, the top bar moves down.
        if ((float)Screen.height / (float)Screen.width > 2)
        {
            top.anchoredPosition = new Vector2(96.85645f, -190);
        }
        btnSearchPlayer.onClick.AddListener(delegate ()
        {
            SearchPlayer();
        });
    }
    /// <summary>
    /// Room-service handler that deals only with the connect event. OnReceiveHandler is subscribed
    /// next to it and receives the same messages.
    /// </summary>
    public void HandleRoomOperationResponse(BerryServer.MessageData operationResponse)
    {
        Debug.Log("收到消息：" + operationResponse.GetOperationCode());
        switch ((LobbyOperationCode)operationResponse.GetOperationCode())
        {
            case LobbyOperationCode.Server_OnConnected:
                {
                    // A pending rejoin sends the room ID and uid back to the room, and leaves the
                    // status and the dialog unchanged.
                    if (isRejoin)
                    {
                        Debug.Log("正在重新加入房间" + roomID);
                        BerryServer.MessageData rejoin = new BerryServer.MessageData();
                        rejoin.SetOperationCode((byte)LobbyOperationCode.Client_ReJoinRoom);
                        rejoin.AddString(roomID);
                        rejoin.AddInt(PlayerData.userinfo.uid);
                        roomService.SendMessageData(rejoin);
                    }
                    else
                    {
                        Debug.Log("连接房间服务器成功" + roomID);
                        // On a fresh join, the window marks the game as running, closes the
                        // waiting dialog and asks the room to begin, using machine mode if the
                        // match was against a machine.
                        onlineStatus = OnlineStatus.Gaming;
                        UIDialog.Instance.Shut();
                        //终于连接上了下面就给自己赋初始值
                        if (isMachine)
                        {
                            BerryServer.MessageData mmessage = new BerryServer.MessageData();
                            mmessage.SetOperationCode((byte)LobbyOperationCode.Client_MachineMode);
                            mmessage.AddString(roomID);
                            mmessage.AddInt(PlayerData.userinfo.uid);
                            roomService.SendMessageData(mmessage);
                        }
                        else
                        {
                            BerryServer.MessageData prepare = new BerryServer.MessageData();
                            prepare.SetOperationCode((byte)LobbyOperationCode.Client_Prepare);
                            prepare.AddString(roomID);
                            prepare.AddInt(PlayerData.userinfo.uid);
                            roomService.SendMessageData(prepare);
                        }
                    }

                    break;
                }
        }
    }
    public void HandleMatchDebug(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        StopAllCoroutines();
        Shut();
        // After stopping coroutines and closing this window, shows a dialog with texts 10094 and
        // 10113. Its callback does nothing.
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10113"), delegate ()
        {
        });
    }
    public void HandleOperationResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        Debug.Log("收到消息：" + operationResponse.OperationCode);
        switch (operationResponse.OperationCode)
        {
            case (byte)ConnectReturn.Success:
                Debug.Log("连接匹配服务器成功");
                // A connect reply with parameters means an unfinished game. Parameter 1 is the
                // room ID and parameter 2 is the server list, so the client rejoins. A reply
                // without parameters clears isRejoin.
                if (operationResponse.Parameters.Count > 0)
                {
                    roomID = (string)operationResponse.Parameters[(byte)1];
                    ReJoinRoom((string)operationResponse.Parameters[(byte)1], (string)operationResponse.Parameters[(byte)2]);
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10114"), delegate ()
                    {
                    });
                }
                else
                {
                    isRejoin = false;
                }
                break;
            case (byte)MatchOperationCode.Match_JOIN:
                {
                    Debug.Log("匹配成功->房间号：" + operationResponse.Parameters[(byte)1] + " 服务器地址：" + operationResponse[(byte)2]);
                    roomID = (string)operationResponse.Parameters[(byte)1];
                    // Parameter 2 may list several servers separated by commas. Only the first one
                    // is used (for example "a,b" gives "a"), after passing through
                    // IPUtils.FinalAddr.
                    string[] servers = ((string)operationResponse[(byte)2]).Split(',');
                    // Drops any earlier room connection before connecting to the matched server.
                    roomService.Disconnect();
                    roomService.Connect(IPUtils.FinalAddr(servers[0]));
                    // Stopping coroutines ends the per-tick search counter that SearchPlayer
                    // started.
                    StopAllCoroutines();
                }
                break;
            case (byte)MatchOperationCode.Match_JOIN_Machine:
                //跟机器人产生匹配信息
                {
                    StopAllCoroutines();
                    Debug.Log("匹配到机器人->房间号：" + operationResponse.Parameters[(byte)1] + " 服务器地址：" + operationResponse[(byte)2]);
                    roomID = (string)operationResponse.Parameters[(byte)1];
                    string[] servers = ((string)operationResponse[(byte)2]).Split(',');
                    roomService.Disconnect();
                    roomService.Connect(IPUtils.FinalAddr(servers[0]));
                    // This flag makes the room-connect handler send machine mode instead of
                    // prepare.
                    isMachine = true;
                }
                break;
        }
    }
    public void ReJoinRoom(string roomID, string server)
    {
        // Marks the next room connect as a rejoin, then connects the room service to the first
        // server in the comma-separated list.
        isRejoin = true;
        string[] servers = server.Split(',');
        roomService.Disconnect();
        roomService.Connect(IPUtils.FinalAddr(servers[0]));
    }
    public void SearchPlayer()
    {
        Debug.Log("匹配中");
        // Starting a search clears the machine flag, plays the rank panel effect, disables and
        // relabels the search button, and queues the uid with the match service.
        isMachine = false;
        (GetChildPanel("Panel_RankPass") as UIPanelDuizhanRank).RunEffect();
        btnSearchPlayer.interactable = false;
        GetChildPanel("Panel_RankPass").transform.Find("Button_Match").GetComponentInChildren<Text>().text = GameUtils.TransText("15012");
        var text = (GetChildPanel("Panel_RankPass") as UIPanelDuizhanRank).text_tips;

        //加入队列
        BerryServer.MessageData joinQueue = new BerryServer.MessageData();
        joinQueue.AddInt(PlayerData.userinfo.uid);
        matchService.SendMessageData(MatchOperationCode.Match_TRYJOIN, joinQueue);
        int i = 0;
        // Each tick increments i and writes it into text 15011, so the tip shows 1, 2, 3 and so on
        // until a match reply stops all coroutines.
        matchCoroutine = StartCoroutine(HTimer.IntervalTiming(1, delegate ()
        {
            string originString = ChartManager.Instance.GetTextByID("15011");
            i++;
            text.text = GameUtils.StrReplace(originString, "" + i);
        }));
    }
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        // Every enable reconnects the match service and rebinds its handlers. The room handler is
        // assigned with = before OnReceiveHandler is added with +=, so repeated enables do not
        // stack duplicate room handlers.
        StopAllCoroutines();
        SDKManager.instance.ShowBanner();
        matchService.Connect("203.0.113.10:5015", "SDMatchServer");
        matchService.HandleOperationResponseEvent = HandleOperationResponse;
        matchService.HandleDebugEvent = HandleMatchDebug;
        roomService.HandleOperationResponseEvent = HandleRoomOperationResponse;
        roomService.HandleOperationResponseEvent += OnReceiveHandler;
        gameWindow = HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow;
        // The start-game case adds OnGamefinish again, so removing it here, and clearing the input
        // hooks, keeps a previous game's callbacks from firing. The counters are reset as well.
        GameController.Instance.onGameComplete -= OnGamefinish;
        GameController.Instance.OnValueInput = null;
        GameController.Instance.OnOperateion = null;
        selfCount = 0;
        outherCount = 0;
        time = 0;
        OpenPanel("Panel_RankPass");
    }
    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        // Only the match service is disconnected here, and the room connection is left untouched.
        matchService.Disconnect();
        StopAllCoroutines();
    }

    void Update()
    {

    }
    public void OnReceiveHandler(BerryServer.MessageData messageData)
    {
        // Room game events. Because of the subscription order, this runs after
        // HandleRoomOperationResponse for each message.
        switch ((LobbyOperationCode)messageData.GetOperationCode())
        {
            //服务器向你要数据
            case LobbyOperationCode.Server_Server_ReqestEvent:
                // Closes the dialog and builds a Client_ReqestEvent message carrying the device
                // identifier.
                UIDialog.Instance.Shut();
                BerryServer.MessageData md = new BerryServer.MessageData();
                md.SetOperationCode((byte)LobbyOperationCode.Client_ReqestEvent);
                md.AddString(UnityEngine.SystemInfo.deviceUniqueIdentifier);
                break;
            //服务器说你可以开始了
            case LobbyOperationCode.Server_StratGame:
                Debug.Log("开始游戏");
                GetChildPanel("Players").Shut();

                //拿到bnuser用来初始化两边的SLider
                messageData.Pakcet2Object(duel);
                // The packet fills duel, and its numid and level are passed to CreateRandomMap to
                // generate the map this game is played on.
                GameMain.Instance.SetGameMode("net");
                //根据种子生成关卡然后开始游戏
                string map = GameCore.Instance.CreateRandomMap(duel.numid, duel.level);
                GameMain.Instance.StartGame(0, false, map);
                // From here on, input goes through OnValueInput and completion calls OnGamefinish.
                GameController.Instance.OnValueInput = OnValueInput;
                GameController.Instance.onGameComplete += OnGamefinish;
                HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
                // An entry matching the local uid fills the player's own name, score and bar, and
                // any other entry fills the opponent side.
                for (int i = 0; i < duel.list.Count; i++)
                {
                    if (duel.list[i].UID == PlayerData.userinfo.uid)
                    {
                        Debug.Log(duel.list[i].name + "自己 " + duel.list[i].UID);
                        gameWindow.slider_net.text_selfName.text = duel.list[i].name;
                        gameWindow.slider_net.text_selfScore.text = "" + duel.list[i].score;
                        gameWindow.slider_self.value = 0;
                    }
                    else
                    {
                        Debug.Log(duel.list[i].name + "别人 " + duel.list[i].UID);
                        gameWindow.slider_net.text_outherName.text = duel.list[i].name;
                        gameWindow.slider_net.text_outherScore.text = "" + duel.list[i].score;
                        gameWindow.slider_ouhter.value = 0;
                    }
                }
                // Both progress labels start at zero over the blank count, for example "0/40".
                gameWindow.slider_net.text_selfprogress.text = "0" + "/" + GameController.Instance.GetBlankCount();
                gameWindow.slider_net.text_outherProgress.text = "0" + "/" + GameController.Instance.GetBlankCount();
                //播放倒计时
                GameController.Instance.isLockInput = true;
                gameWindow.slider_net.InitStatus();
                gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = "3";
                StartCoroutine(HTimer.IntervalTiming(3, 1, delegate (float t)
                {
                    gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = (int)t + "";
                }, delegate ()
                {
                    GameController.Instance.isLockInput = false;
                    gameWindow.slider_net.PlayStatus();
                }));
                break;
            case LobbyOperationCode.Server_TimeCount:
                // The server sends the timer value, which is shown after formatting with
                // IntToTiemrStr.
                time = messageData.GetInt();
                gameWindow.slider_net.text_time.text = GameUtils.IntToTiemrStr(time);
                break;
            case LobbyOperationCode.Server_Sync:
                // Opponent progress arrives as a fraction of the blanks. For example, 0.6 with 40
                // blanks rounds to 24 and the label shows "24/40".
                float progress = messageData.GetFloat();
                outherCount = Mathf.RoundToInt(progress * GameController.Instance.GetBlankCount());
                gameWindow.slider_net.text_outherProgress.text = outherCount + "/" + GameController.Instance.GetBlankCount();
                gameWindow.slider_ouhter.value = progress;
                Debug.Log("收到同步操作");
                break;
            case LobbyOperationCode.Server_Win:
                //游戏已经结束了
                {
                    // Win and surrender completion only return the status to Lobby, which stops
                    // further syncs from input.
                    onlineStatus = OnlineStatus.Lobby;
                }
                break;
            case LobbyOperationCode.Server_SurrenderComplete:
                //结束处理
                {
                    onlineStatus = OnlineStatus.Lobby;
                }
                break;
            case LobbyOperationCode.Server_BeginPrepare:
                {
                    UIDialog.Instance.Shut();
                    // Before the start, the players panel shows the local player on the left and
                    // the opponent on the right.
                    onlineStatus = OnlineStatus.Gaming;
                    Bnuser2 prepareInfo = new Bnuser2();
                    messageData.Pakcet2Object(prepareInfo);
                    UIPanel panel = GetChildPanel("Players");
                    panel.Display();
                    Transform child_left = panel.transform.Find("Image_left");
                    Transform child_right = panel.transform.Find("Image_right");
                    for (int i = 0; i < prepareInfo.list.Count; i++)
                    {
                        if (prepareInfo.list[i].UID == PlayerData.userinfo.uid)
                        {
                            child_left.Find("Text_name").GetComponent<Text>().text = prepareInfo.list[i].name;
                            child_left.Find("Text_score").GetComponent<Text>().text = "" + prepareInfo.list[i].score;
                        }
                        else
                        {
                            child_right.Find("Text_name").GetComponent<Text>().text = prepareInfo.list[i].name;
                            child_right.Find("Text_score").GetComponent<Text>().text = "" + prepareInfo.list[i].score;
                        }
                    }
                }
                break;
            case LobbyOperationCode.Server_TimeOut:
                break;
            case LobbyOperationCode.Server_Sync_RandomMode:
                float p = messageData.GetFloat();
                // Machine progress is truncated, not rounded. For example, 0.58 with 40 blanks
                // gives (int)23.2 = 23, so the bar is set to 23/40 = 0.575 and the label shows
                // "23/40".
                float progress2 = 1.0f * (int)(p * GameController.Instance.GetBlankCount()) / GameController.Instance.GetBlankCount();
                gameWindow.slider_net.text_outherProgress.text = (int)(p * GameController.Instance.GetBlankCount()) + "/" + GameController.Instance.GetBlankCount();
                Debug.Log("机器人的进度：" + progress2+"--"+ p + "---" + p * GameController.Instance.GetBlankCount()+"--"+ GameController.Instance.GetBlankCount());
                gameWindow.slider_ouhter.value = progress2;
                outherCount = (int)(p * GameController.Instance.GetBlankCount());
                break;
        }
    }
    /// <summary>
    /// 玩家认输
    /// </summary>
    public void Surrender()
    {
        // Asks for confirmation first. On confirm, it sends Client_Surrender to the room and
        // returns to Lobby. The cancel callback does nothing.
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10108"), delegate ()
        {
            roomService.SendMessageData((MatchOperationCode)LobbyOperationCode.Client_Surrender);
            onlineStatus = OnlineStatus.Lobby;
        }, delegate ()
        {
        });
    }
    public void OnGamefinish()
    {
        // The final progress is sent before the completion event, and only then does the status
        // return to Lobby.
        SyncProgress();
        BerryServer.MessageData completeData = new BerryServer.MessageData();
        completeData.SetOperationCode((byte)LobbyOperationCode.Client_CompleteEvent);
        roomService.SendMessageData(completeData);
        onlineStatus = OnlineStatus.Lobby;
    }
    /// <summary>
    /// 联网模式下输入数字：填入格子，更新自己的进度并同步给对手（完成的那一步已在OnGamefinish里同步）
    /// </summary>
    public void OnValueInput(int index, string value)
    {
        GameController.Instance.ValueInput(value);
        // Checked after ValueInput, so no sync is sent once the status is Lobby, for example after
        // completion or surrender.
        if (onlineStatus != OnlineStatus.Lobby)
            SyncProgress();
    }
    void SyncProgress()
    {
        // Own progress is filled cells over blanks, for example 12 of 40 gives 0.3. The slider
        // value itself is what gets sent, so the opponent receives that same 0.3.
        selfCount = GameController.Instance.GetInputCount();
        gameWindow.slider_self.value = 1.0f * selfCount / GameController.Instance.GetBlankCount();
        gameWindow.slider_net.text_selfprogress.text = selfCount + "/" + GameController.Instance.GetBlankCount();
        BerryServer.MessageData syncData = new BerryServer.MessageData();
        syncData.SetOperationCode((byte)LobbyOperationCode.Client_Sync);
        syncData.AddFloat(gameWindow.slider_self.value);
        roomService.SendMessageData(syncData);
    }
    public void OnSyncResponse(BerryClient client)
    {

    }
    public void ShareWithNative()
    {
        UIDialog.Instance.ShowDialog("10181");
    }
    /// <summary>
    /// Captures the screen into a new texture, writes the qrcode into its top-right corner and
    /// destroys the result.
    /// </summary>
    private IEnumerator CaptureCoroutine()
    {
        yield return new WaitForEndOfFrame();
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D texture = null;
        if (texture == null)
        {
            texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        }
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        Texture2D textureQrCode = Resources.Load<Texture2D>("Texture/qrcode");
        for (int i = 0; i < textureQrCode.width; i++)
        {
            for (int j = 0; j < textureQrCode.height; j++)
            {
                texture.SetPixel(texture.width - textureQrCode.width + i, texture.height - textureQrCode.height + j, textureQrCode.GetPixel(i, j));
            }
        }
        texture.Apply();
        Destroy(texture);
    }
}
