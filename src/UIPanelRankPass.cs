/*
 * Shows a paged leaderboard of level progress in a UIListView. The class implements the list's
 * scroll callbacks to give pull-down refresh and pull-up load-more. OnDisplay resets to page 1 and
 * calls RefreshList, which replaces the rows with the first page from rankpass and fills the
 * bottom bar with the player's own entry from usermessage. NextList appends the following page,
 * and MineRank replaces the rows with the page around the player. The page and isMine fields link
 * these paths: page tracks the last loaded page, and isMine picks whether a pull refresh reloads
 * the player's page or the first page.
 */
using System.Collections.Generic;

public class UIPanelRankPass : UIPanel, OnScrollChangeListener
{
    public UIListView listview;
    public UnityEngine.GameObject uiLevelDetail;
    public UnityEngine.RectTransform top;
    public UnityEngine.RectTransform bottom;
    public UnityEngine.UI.Text text_refreshTips;
    public UnityEngine.UI.Text text_lastUpdateTime;
    public UnityEngine.UI.Button btn_bottom_mineRank;
    public UnityEngine.UI.Button btn_bottom_setNickName;
    public UnityEngine.UI.Text text_bottom_rank;
    public UnityEngine.UI.Text text_bottom_name;
    public UnityEngine.UI.Text text_bottom_totalScore;
    public UnityEngine.UI.Text text_bottom_progress;
    public UnityEngine.UI.Image imgAvatar;
    public UnityEngine.GameObject panel_ChangeName;
    public UnityEngine.UI.Button btn_changeName_cancle;
    public UnityEngine.UI.Button btn_changeName_submit;
    public UnityEngine.UI.InputField input_changeName_name;

    /// <summary>
    /// Resting y of the top header, read in OnCreate; OnScrollChange offsets the header from it by
    /// the pull distance.
    /// </summary>
    private float topDefault;
    /// <summary>
    /// Content y captured at drag start; pull distance is this minus the current y, so a positive
    /// value means the content was pulled down.
    /// </summary>
    private float defaultContentY;
    /// <summary>
    /// Set by MineRank so a pull refresh reloads the player's page; reset to false on every
    /// display.
    /// </summary>
    private bool isMine = false;
    /// <summary>
    /// Last page loaded; NextList requests page + 1 and advances it only when rows come back.
    /// </summary>
    private int page = 1;

    protected override void OnCreate()
    {
        base.OnCreate();

        listview.Init();
        listview.SetOnScrollChangeListener(this);

        topDefault = top.anchoredPosition.y;

        // The mine-rank button switches the list to the player's neighbourhood through MineRank.
        btn_bottom_mineRank.onClick.AddListener(() =>
        {
            MineRank();
        });

        // This rename only updates the bottom-bar label; it does not write PlayerData as the main
        // menu's rename does.
        btn_changeName_submit.onClick.AddListener(() =>
        {
            // Names outside 2 to 12 characters are rejected before any request; a -1 reply means
            // the server refused the change.
            if (input_changeName_name.text.Length < 2 || input_changeName_name.text.Length > 12)
            {
                UIDialog.Instance.ShowDialog("昵称长度必须在2~12个字符内");
                return;
            }

            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("sexname"), (b) =>
            {
                int result = MessageData.CreateMessage(b).GetInt();
                if (result == -1)
                {
                    UIDialog.Instance.ShowDialog("修改失败！5分钟内只能修改一次。");
                    return;
                }
                panel_ChangeName.SetActive(false);
                text_bottom_name.text = input_changeName_name.text;
            }, (e) =>
            {
                UIDialog.Instance.TipsWarning();
            }, () =>
            {
                MessageData msgData = new MessageData();
                msgData.AddInt(PlayerData.GetUserInfo().uid);
                msgData.AddString(input_changeName_name.text);
                return msgData;
            });
        });
    }


    protected override void OnDisplay()
    {
        base.OnDisplay();
        // Each opening starts from the global list at page 1, whatever view was shown last time.
        isMine = false;
        page = 1;
        RefreshList();
    }

    public override void OnShut()
    {
        base.OnShut();
        page = 1;
    }

    private void MineRank()
    {
        // Set before the request, so a pull refresh during loading already targets the player's
        // page.
        isMine = true;
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("userpassrank"), (b)=>
        {
            // Rows are cleared only when the reply arrives, so the old list stays visible while
            // loading.
            listview.ClearItems();
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            // An empty reply leaves the list cleared and stops; the loading tip is already hidden.
            if (b.Length <= 0) return;
            List<RankUserLevel> rankList = new List<RankUserLevel>();
            MessageData msgData = MessageData.CreateMessage(b);
            msgData.Pakcet2Object(rankList);
            // page follows from the first row's rank, e.g. index 37 gives 37 / 10 + 1 = 4, so the
            // next load-more asks for page 5.
            page = (int)(rankList[0].index / 10) + 1;
            for (int i = 0; i < rankList.Count; i++)
            {
                UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rankList[i].nikename;
                // Ranks 1 to 3 get their own labels; any other rank is written as 第N名.
                item.txt_rank.text = rankList[i].index == 1 ? "冠军"
                    : rankList[i].index == 2 ? "亚军"
                    : rankList[i].index == 3 ? "季军"
                    : "第" + rankList[i].index + "名";
                item.txt_totalScore.text = string.Empty + rankList[i].score;
                // SetIndex is told whether this row belongs to the current player.
                item.SetIndex(rankList[i].index, rankList[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Texture/Avatar/" + rankList[i].avatar);

                // The highest tier with a positive level wins, checked from guoshou down to
                // liugong, with sigong as the fallback; e.g. guoshou, yinshi, daoshi 0 and dashi 5
                // shows 高级 第5关.
                item.txt_passinfo.text = rankList[i].guoshou > 0 ? "宗师 第" + rankList[i].guoshou + "关"
                    : rankList[i].yinshi > 0 ? "高手 第" + rankList[i].yinshi + "关"
                    : rankList[i].daoshi > 0 ? "大师 第" + rankList[i].daoshi + "关"
                    : rankList[i].dashi > 0 ? "高级 第" + rankList[i].dashi + "关"
                    : rankList[i].zhuanjia > 0 ? "中级 第" + rankList[i].zhuanjia + "关"
                    : rankList[i].putong > 0 ? "初级 第" + rankList[i].putong + "关"
                    : rankList[i].liugong > 0 ? "六宫 第" + rankList[i].liugong + "关"
                    : "四宫 第" + rankList[i].sigong;

                OnClick(item.GetComponent<UnityEngine.UI.Button>(), rankList[i],i+1);
                // The player's own row gets the select colour and every other row the default, so
                // reused rows are reset explicitly.
                if (rankList[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }

            }
            // Unity clamps the index, so bottom becomes the last child among its siblings, below
            // rows just added to the same parent.
            bottom.SetSiblingIndex(10000);
        }, (e) =>
        {
            UIDialog.Instance.ShowDialog(e);
        }, () =>
        {
            MessageData msgData = new MessageData();
            msgData.AddInt(PlayerData.GetUserInfo().uid);
            return msgData;

        });
    }

    /// <summary>
    /// 加载列表
    /// </summary>
    private void RefreshList()
    {
        // Rows are cleared and page reset before the request, so a refresh always restarts from
        // the first page and the list stays empty until the reply.
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        page = 1;
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("rankpass"), (b) =>
        {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            List<RankUserLevel> rankList = new List<RankUserLevel>();
            if (b.Length <= 0) return;
            MessageData msgData = MessageData.CreateMessage(b);
            msgData.Pakcet2Object(rankList);
            for (int i = 0; i < rankList.Count; i++)
            {
                UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rankList[i].nikename;
                item.txt_rank.text = rankList[i].index == 1 ? "冠军"
                    : rankList[i].index == 2 ? "亚军"
                    : rankList[i].index == 3 ? "季军"
                    : "第" + rankList[i].index + "名";
                item.txt_totalScore.text = string.Empty + rankList[i].score;
                item.SetIndex(rankList[i].index, rankList[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Texture/Avatar/" + rankList[i].avatar);

                item.txt_passinfo.text = rankList[i].guoshou > 0 ? "宗师 第" + rankList[i].guoshou + "关"
                    : rankList[i].yinshi > 0 ? "高手 第" + rankList[i].yinshi + "关"
                    : rankList[i].daoshi > 0 ? "大师 第" + rankList[i].daoshi + "关"
                    : rankList[i].dashi > 0 ? "高级 第" + rankList[i].dashi + "关"
                    : rankList[i].zhuanjia > 0 ? "中级 第" + rankList[i].zhuanjia + "关"
                    : rankList[i].putong > 0 ? "初级 第" + rankList[i].putong + "关"
                    : rankList[i].liugong > 0 ? "六宫 第" + rankList[i].liugong + "关"
                    : "四宫 第" + rankList[i].sigong;

                OnClick(item.GetComponent<UnityEngine.UI.Button>(), rankList[i], i);
                if (rankList[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
            }
            bottom.SetSiblingIndex(10000);
        }, (e) =>
        {
            UIDialog.Instance.ShowDialog(e);
        }, () =>
        {
            MessageData msgData = new MessageData();
            // The body carries the page number, which this method has set to 1.
            msgData.AddInt(page);
            return msgData;
        });
        // A separate request fills the bottom bar with the player's own rank, score and progress,
        // and pre-fills the rename input with the current name.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("usermessage"), (b) =>
        {
            RankUserLevel rankUserLevel = new RankUserLevel();
            MessageData msgData = MessageData.CreateMessage(b);
            msgData.Pakcet2Object(rankUserLevel);
            imgAvatar.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Texture/Avatar/" + rankUserLevel.avatar);
            text_bottom_name.text = rankUserLevel.nikename;
            text_bottom_rank.text = "第" + rankUserLevel.index + "名";
            text_bottom_totalScore.text = "总积分：" + rankUserLevel.score;
            text_bottom_progress.text = "xx";
            // Same tier rule as the rows: highest positive tier first, falling back to sigong.
            text_bottom_progress.text = rankUserLevel.guoshou > 0 ? "宗师 第" + rankUserLevel.guoshou + "关"
                : rankUserLevel.yinshi > 0 ? "高手 第" + rankUserLevel.yinshi + "关"
                : rankUserLevel.daoshi > 0 ? "大师 第" + rankUserLevel.daoshi + "关"
                : rankUserLevel.dashi > 0 ? "高级 第" + rankUserLevel.dashi + "关"
                : rankUserLevel.zhuanjia > 0 ? "中级 第" + rankUserLevel.zhuanjia + "关"
                : rankUserLevel.putong > 0 ? "初级 第" + rankUserLevel.putong + "关"
                : rankUserLevel.liugong > 0 ? "六宫 第" + rankUserLevel.liugong + "关"
                : "四宫 第" + rankUserLevel.sigong;
            input_changeName_name.text = rankUserLevel.nikename;
        }, (e) =>
        {
            UIDialog.Instance.ShowDialog(e);
        }, () =>
        {
            MessageData msgData = new MessageData();
            msgData.AddInt(PlayerData.GetUserInfo().uid);
            return msgData;
        });
    }

    /// <summary>
    /// 下一页
    /// </summary>
    private void NextList()
    {
        // Appends without clearing; page advances only when the reply has rows, so a pull on an
        // empty page asks for the same page again.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("rankpass"), (b) =>
        {
            List<RankUserLevel> rankList = new List<RankUserLevel>();
            if (b.Length <= 0) return;
            MessageData msgData = MessageData.CreateMessage(b);
            msgData.Pakcet2Object(rankList);
            if (rankList.Count > 0) page++;
            for (int i = 0; i < rankList.Count; i++)
            {
                UIRankPassItem item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rankList[i].nikename;
                item.txt_rank.text = rankList[i].index == 1 ? "冠军"
                    : rankList[i].index == 2 ? "亚军"
                    : rankList[i].index == 3 ? "季军"
                    : "第" + rankList[i].index + "名";
                item.txt_totalScore.text = string.Empty + rankList[i].score;
                item.SetIndex(rankList[i].index, rankList[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Texture/Avatar/" + rankList[i].avatar);

                item.txt_passinfo.text = rankList[i].guoshou > 0 ? "宗师 第" + rankList[i].guoshou + "关"
                    : rankList[i].yinshi > 0 ? "高手 第" + rankList[i].yinshi + "关"
                    : rankList[i].daoshi > 0 ? "大师 第" + rankList[i].daoshi + "关"
                    : rankList[i].dashi > 0 ? "高级 第" + rankList[i].dashi + "关"
                    : rankList[i].zhuanjia > 0 ? "中级 第" + rankList[i].zhuanjia + "关"
                    : rankList[i].putong > 0 ? "初级 第" + rankList[i].putong + "关"
                    : rankList[i].liugong > 0 ? "六宫 第" + rankList[i].liugong + "关"
                    : "四宫 第" + rankList[i].sigong;

                OnClick(item.GetComponent<UnityEngine.UI.Button>(), rankList[i], i);
                if (rankList[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
            }

            // Inertia is stopped, then MoveTop runs one frame later through HTimer.FrameNext.
            listview.scrollRect.velocity = UnityEngine.Vector2.zero;
            bottom.SetSiblingIndex(10000);

            StartCoroutine(HTimer.FrameNext(()=> {
                listview.MoveTop(); 
            }));

        }, (e) =>
        {
            UIDialog.Instance.ShowDialog(e);
        }, () =>
        {
            MessageData msgData = new MessageData();
            msgData.AddInt(page + 1);
            return msgData;
        });
    }

    /// <summary>
    /// Clears the row button's listeners before binding, so each tap opens the detail popup only
    /// for this row's data.
    /// </summary>
    public void OnClick(UnityEngine.UI.Button btn, RankUserLevel rul,int i)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(()=> {
            // The row position is converted to screen pixels through the main camera; x is divided
            // by 3.5 for the popup's anchored x, and y is used unchanged.
            UnityEngine.Vector3 vec = UnityEngine.Camera.main.WorldToScreenPoint(btn.GetComponent<UnityEngine.RectTransform>().position);
            UnityEngine.Debug.Log(vec);
            uiLevelDetail.transform.Find("Child").GetComponent<UnityEngine.RectTransform>().anchoredPosition =
                new UnityEngine.Vector2(vec.x / 3.5f, vec.y);
            // Above 460 the background keeps its normal rotation and the content sits at y 3; at
            // 460 or below the background flips 180 degrees about x and the content moves to y
            // 205.5. For example, a row at y 500 gets the unflipped layout.
            if (vec.y > 460f)
            {
                uiLevelDetail.transform.Find("Child").transform.Find("Image_back").rotation = UnityEngine.Quaternion.Euler(0f, 0f, 0f);
                uiLevelDetail.transform.Find("Child").transform.Find("content").GetComponent<UnityEngine.RectTransform>().anchoredPosition =
                    new UnityEngine.Vector2(47f, 3f);
            }
            else
            {
                uiLevelDetail.transform.Find("Child").transform.Find("Image_back").rotation = UnityEngine.Quaternion.Euler(180f, 0f, 0f);
                uiLevelDetail.transform.Find("Child").transform.Find("content").GetComponent<UnityEngine.RectTransform>().anchoredPosition =
                    new UnityEngine.Vector2(47f, 205.5f);
            }
            uiLevelDetail.SetActive(true);

            // The popup lists every tier value, zeros included, unlike the row label, which shows
            // only the highest tier.
            UnityEngine.Transform rank = uiLevelDetail.transform.Find("Child").transform.Find("content");
            rank.Find("Text_rank").GetComponent<UnityEngine.UI.Text>().text = "第" + rul.index + "名";
            rank.Find("Text_4").GetComponent<UnityEngine.UI.Text>().text = "四宫 " + rul.sigong;
            rank.Find("Text_6").GetComponent<UnityEngine.UI.Text>().text = "六宫 " + rul.liugong;
            rank.Find("Text_9_1").GetComponent<UnityEngine.UI.Text>().text = "普通 " + rul.putong;
            rank.Find("Text_9_2").GetComponent<UnityEngine.UI.Text>().text = "专家 " + rul.zhuanjia;
            rank.Find("Text_9_3").GetComponent<UnityEngine.UI.Text>().text = "大师 " + rul.dashi;
            rank.Find("Text_9_4").GetComponent<UnityEngine.UI.Text>().text = "导师 " + rul.daoshi;
            rank.Find("Text_9_5").GetComponent<UnityEngine.UI.Text>().text = "隐士 " + rul.yinshi;
            rank.Find("Text_9_6").GetComponent<UnityEngine.UI.Text>().text = "国手 " + rul.guoshou;
            rank.Find("Text_name").GetComponent<UnityEngine.UI.Text>().text = rul.nikename;
        });

    }
    /// <summary>
    /// 处理列表监听
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void OnScrollChange(float x, float y)
    {
        // Beyond 300 either way the header or footer hint switches to its release text; the header
        // moves with the pull, e.g. a 120 pull sets top y to topDefault - 120.
        float pullValue = defaultContentY - listview.contentRect.anchoredPosition.y;

        if (pullValue > 300f)
        {
            text_refreshTips.text = "松开刷新";
        }
        else
        {
            text_refreshTips.text = "下拉刷新";
        }

        if (pullValue < -300f)
        {
            bottom.GetComponentInChildren<UnityEngine.UI.Text>().text = "松开载入更多";
        }
        else
        {
            bottom.GetComponentInChildren<UnityEngine.UI.Text>().text = "查看更多";
        }
        top.anchoredPosition = new UnityEngine.Vector2(top.anchoredPosition.x, topDefault - pullValue);
    }

    // 开始
    public void OnScrollDragBegin(float x, float y)
    {
        // Capturing the baseline here makes pull distance relative to where this drag began.
        defaultContentY = listview.contentRect.anchoredPosition.y;
    }

    // 拖拽
    public void OnScrollDrag(float x, float y)
    {
    }

    // 结束
    public void OnScrollDragEnd(float x, float y)
    {
        // Refresh needs a pull above 300 with y above 1, and load-more needs a pull below -300
        // with y below 0. For example, releasing at 350 with y 2 calls MineRank if isMine is set,
        // otherwise RefreshList.
        float pullValue = defaultContentY - listview.contentRect.anchoredPosition.y;
        UnityEngine.Debug.Log(pullValue + "==" + y);
        //下拉检测
        if (pullValue > 300f && y > 1f)
        {
            UnityEngine.Debug.LogError("上拉刷新");
            if (isMine)
            {
                MineRank();
            }
            else
            {
                RefreshList();
            }
        }

        //上拉检测
        if (pullValue < -300f && y < 0f)
        {
            UnityEngine.Debug.LogError("下拉加载");
            NextList();
        }
    }

}
