/*
 * Handles a player's request for a level hint. A confirm dialog leads to a coin-spending post to
 * the game server. If that post returns -1, the player may watch a rewarded video instead. The
 * video path first asks the server for permission, then plays the video. Only a finished view
 * reveals the hint and reports it back through ADFinish. Both video requests send the user id and
 * a key built from the current mode name and level number. Other callbacks log push-notification
 * payloads, keep the latest one in str_unity, and show message text as an on-screen tip.
 */
using UnityEngine;
using UnityEngine.UI;
using BerryServer;
using System.Collections.Generic;
using System;
using UnityEngine.Advertisements;


public class NetController : MonoBehaviour, IBerryPeerListener
{

    /// <summary>
    /// Holds the latest raw string from the notification callbacks; it starts empty.
    /// </summary>
    string     str_unity = "";

    public NetController()
    {
     

    }

 
    private void Awake()
    {
      
    }



    void Start()
    {
        Application.targetFrameRate = 60;



        // Each hint key press opens a confirm dialog, and the server is contacted only from that
        // dialog's confirm callback.
        GameMain.Instance.uikeyboard.onTipKeyEvent = (UIKey key) => 
        {
            UIDialog.Instance.ShowDialog("", ChartManager.Instance.GetTextByID("15003"), () =>
            {
                UIDialog.Instance.ShowLoadingTips("", true);

                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("tipGlod"), (byte[] b) =>
                 {
                     // The reply is one int: 1 closes the dialog and shows the hint, -1 offers a
                     // video instead, and any other value is ignored here.
                     int res = MessageData.CreateMessage(b).GetInt();

                     if (res == 1)
                     {
                         UIDialog.Instance.Shut();

                         GameMain.Instance.uikeyboard.TipResult("");
                     }
                     else if (res == -1)
                     {
                         UIDialog.Instance.ShowDialog("", GameUtils.TransText("10138") + ChartManager.Instance.GetTextByID("15002"), () => {

                             ViewAD();
                         }, () =>
                         {
                         });

                     }

                 }, (string e) =>
                 {
                     UIDialog.Instance.TipsWarning();
                 }, () => { return PlayerData.GetUserInfo().uid; });

            }, () =>
            {
            });
        };
    }

    void ViewAD()
    {
        UIDialog.Instance.ShowLoadingTips("", true);

        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("lookLevelAdvenceGet"), (byte[] b) =>
        {
            int res = MessageData.CreateMessage(b).GetInt();

            // On -1 the player sees a message and no video plays; any other reply goes on to the
            // video.
            if (res == -1)
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15006"));

                return;
            }

            SDKManager.instance.ShowRewardedVideo((ShowResult result) =>
            {
                UIDialog.Instance.Shut();
                // Only a finished view grants the hint; a skipped view just logs, and a failed one
                // also tells the player.
                if (result == ShowResult.Finished)
                {
                    GameMain.Instance.uikeyboard.TipResult("");

                    // Reports the completed view so the server can record the hint for this level.
                    ADFinish();

                    Debug.Log("Video completed - Offer a reward to the player");

                }
                else if (result == ShowResult.Skipped)
                {
                    Debug.LogWarning("Video was skipped - Do NOT reward the player");

                }
                else if (result == ShowResult.Failed)
                {
                    UIDialog.Instance.ShowDialog("Video failed to show");
                    Debug.LogError("Video failed to show");
                }
            });


       }, (string e) => {
           UIDialog.Instance.ShowDialog(e);
       },()=> {
           MessageData msg = new MessageData();
           msg.AddInt(PlayerData.GetUserInfo().uid);
           // The key is the mode name joined to the level number, so a mode entry "A" with level 7
           // gives "A7"; ADFinish builds the same key.
           msg.AddString(GameMain.Instance.modeInfo[GameMain.Instance.curretModeInt]+GameMain.Instance.currentLevel+""); 



           return msg;
       });
    }

    /// <summary>
    /// Has the same outcome as a finished rewarded video: it shows the hint and reports the view.
    /// </summary>
    void YOMODFinish(string msg)
    {
        GameMain.Instance.uikeyboard.TipResult("");

        ADFinish();
    }

    void YOMODLoadFinish(string msg)
    {
        UIDialog.Instance.Shut();
    }

    void YOMOBLoadFaid(string msg)
    {
        UIDialog.Instance.ShowDialog(msg);
    }

    void ADFinish()
    {
        // The reply is not read, so only a failure message reaches the player.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("getAdLevel"), (byte[] b) =>
        {
          
        }, (string e) => {
            UIDialog.Instance.ShowDialog(e);
        }, () => {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddString(GameMain.Instance.modeInfo[GameMain.Instance.curretModeInt] + GameMain.Instance.currentLevel+""); ;

     

            return msg;
        });
    }


    public void GetRegistID()
    {
      
    }

        // Update is called once per frame
        void Update()
    {



    }

    void OnReceiveMessage(string jsonStr)
    {

        Debug.Log("recv----message-----" + jsonStr);

        // Drops the first 12 characters and keeps the text up to the next double quote, which is
        // shown as a tip; the payload must be that long and contain such a quote.
        string value = jsonStr.Remove(0, 12);

        int separatorPos = value.IndexOf('\"');
        value = value.Substring(0, separatorPos);
 
        UIWindowTips.Instance.ShowTips(value);
    }


    void OnReceiveNotification(string jsonStr)
    {
        Debug.Log("recv---notification---" + jsonStr);
    }

    void OnOpenNotification(string jsonStr)
    {
        Debug.Log("recv---openNotification---" + jsonStr);
        str_unity = jsonStr;
    }

    void OnJPushTagOperateResult(string result)
    {
        Debug.Log("JPush tag operate result: " + result);
        str_unity = result;
    }

    void OnJPushAliasOperateResult(string result)
    {
        Debug.Log("JPush alias operate result: " + result);
        str_unity = result;
    }

    void OnGetRegistrationId(string result)
    {
        Debug.Log("JPush on get registration Id: " + result);
        str_unity = "JPush on get registration Id: " + result;
    }
 
    public void OnFristConnect(BerryClient client)
    {
    }

    public void OnReceiveHandler(MessageData messageData)
    {
      
    }

    public void OnSyncResponse(BerryClient client)
    {
     
    }

    public void OnConnectStatusChange(ConnectStatus connectStatus)
    {

    }
}
