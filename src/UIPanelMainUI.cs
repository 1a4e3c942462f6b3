/*
 * Drives the main menu panel. OnCreate wires the rename form and fills name, gold and avatar from
 * cached PlayerData. OnDisplay and OnRefersh both call updateinfo, which re-reads gold, two scores
 * and a mail count from the server and rebuilds the continue button from saved user metadata.
 * Every server call goes through BerryNetObj.HttpPostBytes with three delegates: a success
 * callback, an error callback and one that builds the request body. Replies are read in order with
 * GetInt. The rewarded-ad path asks lookAdNum, plays a video through SDKManager and credits gold
 * through GetAdReward only on a finished view.
 */
using System;

public class UIPanelMainUI : UIPanel
{
    public UnityEngine.RectTransform Top;
    public UnityEngine.RectTransform Center;
    public UnityEngine.UI.Button btnContinue;
    public UnityEngine.UI.Button btnContinue2;
    public UnityEngine.GameObject title;
    public UnityEngine.GameObject changeNamePanel;
    public UnityEngine.UI.Text textUsername;
    public UnityEngine.UI.Text textGoldCount;
    public UnityEngine.UI.Image imgUserAvatar;
    public UnityEngine.UI.InputField inputChangeName;
    public UnityEngine.UI.Button btnChangeNameSubmit;
    public UnityEngine.GameObject mailFlag;
    public UnityEngine.GameObject[] logos;

    /// <summary>
    /// Only the submit listener is added here; gold shown now is the cached value until updateinfo
    /// writes the server value.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        btnChangeNameSubmit.onClick.AddListener(() =>
        {
            // Length counts UTF-16 characters; a 1-character or 13-character name shows the 10131
            // text and no request is sent.
            if (inputChangeName.text.Length < 2 || inputChangeName.text.Length > 12)
            {
                UIDialog.Instance.ShowDialog(GameUtils.TransText("10131"));
                return;
            }

            // StrCheck must return true before the name is sent; false shows a dialog and stops.
            bool strCheck = GameUtils.StrCheck(inputChangeName.text);
            if (!strCheck)
            {
                UIDialog.Instance.ShowDialog(GameUtils.TransText("10127"));
                return;
            }

            // Body is uid then the new name; the single int reply is -1 when the server refuses,
            // which leaves the panel open and the stored name unchanged.
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("sexname"), (b) =>
            {
                Int32 result = MessageData.CreateMessage(b).GetInt();
                if (result == -1)
                {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10079"));
                    return;
                }
                changeNamePanel.SetActive(false);
                // The local name changes only after the server accepts: it is written to userinfo,
                // saved with SetUserInfo, then shown in the header.
                PlayerData.userinfo.nikename = inputChangeName.text;
                PlayerData.SetUserInfo(PlayerData.userinfo);
                textUsername.text = inputChangeName.text;
            }, (msg) =>
            {
                // A failed request leaves the rename panel open, so the player can submit again.
                UIDialog.Instance.TipsWarning();
            }, () =>
            {
                MessageData msgData = new MessageData();
                msgData.AddInt(PlayerData.GetUserInfo().uid);
                msgData.AddString(inputChangeName.text);
                return msgData;
            });
        });

        textUsername.text = PlayerData.userinfo.nikename;
        textGoldCount.text = "" + PlayerData.userinfo.glod;

        imgUserAvatar.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Texture/Avatar/"+ PlayerData.userinfo.avatar);

        InitAD();

    }

    private void InitAD()
    {
    }

    /// <summary>
    /// Shows a loading tip, then asks lookAdNum; the tip is dismissed by UIDialog.Instance.Shut
    /// only inside the video callback.
    /// </summary>
    public void ShowAD()
    {
        UIDialog.Instance.ShowLoadingTips("", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("lookAdNum"), (b) =>
        {
            Int32 adNum = MessageData.CreateMessage(b).GetInt();
            // A -1 reply stops here and no video is played.
            if (adNum == -1)
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15001"));
                return;
            }
            else
            {
                SDKManager.instance.ShowRewardedVideo((UnityEngine.Advertisements.ShowResult result) => {
                    UIDialog.Instance.Shut();
                    // Only Finished credits gold through GetAdReward; Skipped only logs, and
                    // Failed shows a dialog and logs an error.
                    if (result == UnityEngine.Advertisements.ShowResult.Finished)
                    {
                        GetAdReward();
                        UnityEngine.Debug.Log("Video completed - Offer a reward to the player");
                    }
                    else if (result == UnityEngine.Advertisements.ShowResult.Skipped)
                    {
                        // Do not reward the user for skipping the ad.
                        UnityEngine.Debug.LogWarning("Video was skipped - Do NOT reward the player");
                    }
                    else if (result == UnityEngine.Advertisements.ShowResult.Failed)
                    {
                        UIDialog.Instance.ShowDialog("Video failed to show");
                        UnityEngine.Debug.LogError("Video failed to show");
                    }
                });
            }
        }, (e) =>
        {
            UIDialog.Instance.ShowDialog(e);
        }, () =>
        {
            // This body delegate returns the uid itself rather than a MessageData.
            return PlayerData.GetUserInfo().uid;
        });
    }

    /// <summary>
    /// Posts uid and device identifier to adManager; a reply other than -1 is the gold granted,
    /// e.g. label 120 and reply 30 show 150. Only the label changes; userinfo.glod is updated next
    /// time updateinfo runs.
    /// </summary>
    public void GetAdReward()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("adManager"), (b) =>
        {
            Int32 result = MessageData.CreateMessage(b).GetInt();
            if (result != -1)
            {
                string text10075 = ChartManager.Instance.GetTextByID("10075");
                // StrReplace puts the granted amount into the 10075 text before it is shown as a
                // tip.
                GameUtils.StrReplace(ref text10075, result + "");
                UIWindowTips.Instance.ShowTips(text10075);
                textGoldCount.text = (int.Parse(textGoldCount.text) + result) + "";
            }
        }, (e) =>
        {
            UIDialog.Instance.TipsWarning();
        }, () =>
        {
            MessageData msgData = new MessageData();
            msgData.AddInt(PlayerData.userinfo.uid);
            msgData.AddString(UnityEngine.SystemInfo.deviceUniqueIdentifier);
            return msgData;
        });
    }

    public void ShowYOMOB()
    {
    }

    public void ShowYZAD()
    {
    }

    /// <summary>
    /// Same request and crediting as GetAdReward, except a -1 reply shows the 15001 text instead of
    /// being ignored.
    /// </summary>
    public void ADreward()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("adManager"), (b) =>
        {
            Int32 result = MessageData.CreateMessage(b).GetInt();
            if (result != -1)
            {
                string text10075 = ChartManager.Instance.GetTextByID("10075");
                GameUtils.StrReplace(ref text10075, result + "");
                UIWindowTips.Instance.ShowTips(text10075);
                textGoldCount.text = (int.Parse(textGoldCount.text) + result) + "";
            }
            else
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15001"));
            }

        }, (e) =>
        {
            UIDialog.Instance.TipsWarning();
        }, () =>
        {
            MessageData msgData = new MessageData();
            msgData.AddInt(PlayerData.userinfo.uid);
            msgData.AddString(UnityEngine.SystemInfo.deviceUniqueIdentifier);
            return msgData;
        });
    }

    public void ShowChangeNamePanel()
    {
        changeNamePanel.SetActive(true);
    }

    /// <summary>
    /// logos needs at least two entries: index 0 is shown only when lang is en_US, index 1 for any
    /// other value.
    /// </summary>
    public void UpdateLogo()
    {
        if(PlayerData.GetUserMate("lang") == "en_US")
        {
            logos[0].SetActive(true);
            logos[1].SetActive(false); 
        }else
        {
            logos[1].SetActive(true);
            logos[0].SetActive(false);
        }
    }

    /// <summary>
    /// Each display re-picks the logo, shows the banner and re-queries the server, so coming back
    /// to the menu refreshes gold and the mail flag.
    /// </summary>
    protected override void OnDisplay()
    {
        base.OnDisplay();
        UpdateLogo();
        SDKManager.instance.ShowBanner();
        updateinfo();
        
    }

    /// <summary>
    /// Confirming quits the application; the cancel callback is empty.
    /// </summary>
    public override void Escape()
    {
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10128"), () =>
        {
            UnityEngine.Application.Quit();
        }, () =>
        {

        });
    }

    public override void OnRefersh()
    {
        base.OnRefersh();
        UnityEngine.Debug.Log("处理刷新");
        updateinfo();
    }

    /// <summary>
    /// Two parts run here: an asynchronous server query, and a continue-button rebuild that runs at
    /// once without waiting for the reply.
    /// </summary>
    private void updateinfo()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("mailsGlodNotice"), (b) =>
        {
            // Reply fields are read in fixed order: a count, gold, Scoreguoguan, ScoreZhengdian;
            // the server layout must match this order.
            MessageData msgd = MessageData.CreateMessage(b);
            Int32 result = msgd.GetInt();
            Int32 glod = msgd.GetInt();
            Int32 Scoreguoguan = msgd.GetInt();
            Int32 ScoreZhengdian = msgd.GetInt();
            PlayerData.userinfo.glod = glod;
            PlayerData.Scoreguoguan = Scoreguoguan;
            PlayerData.ScoreZhengdian = ScoreZhengdian;
            textGoldCount.text = "" + glod;
            // A positive count shows mailFlag; zero or negative hides it.
            if (result > 0)
            {
                mailFlag.SetActive(true);
            }
            else
            {
                mailFlag.SetActive(false);
            }
        }, (e) =>
        {
            // On failure the flag is hidden and gold keeps its previous value.
            mailFlag.SetActive(false);
        }, () =>
        {
            return PlayerData.GetUserInfo().uid;

        });

        string isC = PlayerData.GetUserMate("isContinue");
        // An empty entry means false; any other value must be true or false (case ignored), or
        // bool.Parse throws.
        bool isContinue = isC == string.Empty ? false : bool.Parse(isC);

        if (isContinue)
        {
            btnContinue.gameObject.SetActive(true);
            string lastLevelStr = PlayerData.GetUserMate("lastLevel");
            if (lastLevelStr != string.Empty) {
                UnityEngine.Debug.LogError(lastLevelStr);
                // lastLevel is stored as mode~levelId; part 0 goes to SetGameMode and part 1 is
                // parsed as the level id.
                string[] lastLevelinfo = lastLevelStr.Split('~');

                // updateinfo runs on every display and refresh, so clearing first keeps one
                // handler instead of adding another each visit.
                btnContinue.onClick.RemoveAllListeners();
                btnContinue.onClick.AddListener(() =>
                {
                    windowParent.StartUpWindow("Canvas_Main_Game");
                    GameMain.Instance.SetGameMode(lastLevelinfo[0]);
                    int levelid = Int32.Parse(lastLevelinfo[1]);
                    // A mode longer than one character starts that level with an empty map string;
                    // a one-character mode is parsed as a number for CreateRandomMap, e.g. 3~12
                    // starts level 12 on the map built from 12 and 3.
                    if(lastLevelinfo[0].Length > 1)
                    GameMain.Instance.StartGame(0,false, string.Empty, levelid);
                    else
                    {
                        string randomMap = GameCore.Instance.CreateRandomMap(levelid, Int32.Parse(lastLevelinfo[0]));
                            GameMain.Instance.StartGame(0, false, randomMap, levelid);
                    }
                }
                );

            }
            else if (PlayerData.gameConfig.dontCompletes.Count > 0)
            {
                // With no lastLevel, the last entry of dontCompletes is resumed; unlike the
                // lastLevel handler, this one also shuts the menu first.
                DontComplete dc = PlayerData.gameConfig.dontCompletes[PlayerData.gameConfig.dontCompletes.Count - 1];
                btnContinue.onClick.RemoveAllListeners();
                btnContinue.onClick.AddListener(()=> {
                    Shut();
                    windowParent.StartUpWindow("Canvas_Main_Game");
                    GameMain.Instance.ContinueGame(dc);
                });
            }

        }
        else
        {
            btnContinue.gameObject.SetActive(false);
        }

    }

}
