/*
 * Shows a paged list of challenge levels of one type, fetched from the server, with
 * pull-to-refresh and pull-to-load-more. RefreshList resets to page 1 and rebuilds the list, and
 * NextList appends the following page. The list view reports scrolling through the
 * OnScrollChangeListener methods. These compare the content position with where the drag began,
 * update the hint texts, and on release decide which of the two requests to send. Call
 * SetLevelCode before display, because leveltype goes into every request and every item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPanelZhengDian : UIPanel , OnScrollChangeListener{
    public RectTransform top;
    public RectTransform center;

    public UIListView listview;

    public RectTransform topimg;
    public RectTransform bottom;

    public int leveltype;

    /// <summary>
    /// The last page loaded. It starts at 1 and advances only after a successful NextList reply.
    /// </summary>
    private int page=1;
    public Text text_refreshTips;
    public Text text_lastUpdateTime;
    public Text text_title;
    private float topDefault;
    /// <summary>
    /// Content y captured at drag start. Before any drag it is 0, so changeY is just the negated
    /// content position.
    /// </summary>
    private float defaultContentY;
    protected override void OnCreate() {
        base.OnCreate();
        
        if ((float)Screen.height / (float)Screen.width > 2f) {
            top.anchoredPosition = new Vector2(0, -237f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 475f);
            center.sizeDelta = new Vector2(1920, -476);
            center.anchoredPosition = new Vector2(0, -238f);
        }
        // Baseline for topimg, which OnScrollChange offsets by the pull distance.
        topDefault = topimg.anchoredPosition.y;
        listview.Init();
        listview.SetOnScrollChangeListener(this);
        listview.SetAutoAlign(false);
    }

    public void SetLevelCode(int type) {
        leveltype = type;
        // Values outside 0-4 keep the old title but still change leveltype.
        switch (type)
        {
            case 0:
                text_title.text = GameUtils.TransText("10035");
                break;
            case 1:
                text_title.text = GameUtils.TransText("10036");
                break;
            case 2:
                text_title.text = GameUtils.TransText("10037");
                break;
            case 3:
                text_title.text = GameUtils.TransText("10038");
                break;
            case 4:
                text_title.text = GameUtils.TransText("10039");
                break;
        }
    }
    protected override void OnDisplay() {
        base.OnDisplay();
        // The parent window opens and shuts together with this panel (see OnShut).
        windowParent.Display();
        RefreshList();
        SDKManager.instance.ShowBanner();
        
    }


    public override void OnShut() {
        base.OnShut();
        listview.ClearItems();
        windowParent.Shut();
    }

    //刷新
    public void RefreshList() {
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        page = 1;
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(@"Wholechallengelevel"),
        (data) => {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            List<Intlevel2> il2 = new List<Intlevel2>();
            MessageData msg = MessageData.CreateMessage(data);
            msg.Pakcet2Object(il2);
            for (int i = 0; i < il2.Count; i++) {
                GameObject item = listview.AddItem(-1, false);
                UIZhengdianItem zhengdianItem = item.GetComponent<UIZhengdianItem>();
                zhengdianItem.SetInfo(il2[i], leveltype);
                listview.AlignVertical(-1);
            }
            // After all items are added, the list is aligned once more using the bottom element's
            // height. The next frame moves bottom to the end of its siblings, and 0.05 s later the
            // view scrolls to the end.
            listview.AlignVertical(bottom.sizeDelta.y, -1);
            StartCoroutine(HTimer.FrameNext(() =>
            {
                bottom.SetSiblingIndex(10000);
                   StartCoroutine(HTimer.Timing(0.05f, () =>
                    {
                        listview.MoveEnd();
                    }));
            }));
        },
        (error) => {
            TipsWarning();
        },
        () => {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddInt(leveltype);
            msg.AddInt(page);
            return msg;
        });
    }

    //加载更多
    public void NextList() {
        UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(@"Wholechallengelevel"),
        (data) => {
            UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
            // page goes up only on success, so a failed load asks for the same page again next
            // time.
            page++;
            List<Intlevel2> il2 = new List<Intlevel2>();
            MessageData msg = MessageData.CreateMessage(data);
            msg.Pakcet2Object(il2);
            for (int i = 0; i < il2.Count; i++) {
                GameObject item = listview.AddItem(-1, true);
                AlignHeight(item.GetComponent<RectTransform>());
                UIZhengdianItem zhengdianItem = item.GetComponent<UIZhengdianItem>();
                zhengdianItem.SetInfo(il2[i], leveltype);
            }
            listview.scrollRect.velocity = Vector2.zero;
            bottom.SetSiblingIndex(10000);
        },
        (error) => {
            UIDialog.Instance.ShowDialog(error);
        },
        () => {
            MessageData msg = new MessageData();
            msg.AddInt(PlayerData.GetUserInfo().uid);
            msg.AddInt(leveltype);
            // Asks for the page after the current one, which matches the increment made on
            // success.
            msg.AddInt(page + 1);
            return msg;
        });
    }

    /// <summary>
    /// Reads the new item's height one frame after it was added, then stops any scroll motion and
    /// aligns by that height.
    /// </summary>
    void AlignHeight(RectTransform rect) {
      
        StartCoroutine(HTimer.FrameNext(() => {
            Debug.Log(rect.sizeDelta);
            listview.scrollRect.velocity = Vector2.zero;
            listview.AlignVertical(rect.sizeDelta.y, -1);
        }));
    }


    public void OnScrollDragBegin(float x, float y) {

        defaultContentY = listview.contentRect.anchoredPosition.y;
    }

    /// <summary>
    /// changeY is how far the content moved down since the drag began. For example, a move from 500
    /// to 150 gives 350, which triggers a refresh when y is above 1. A move the other way past 300,
    /// with y below 0, loads the next page.
    /// </summary>
    public void OnScrollDragEnd(float x, float y) {
        float changeY = defaultContentY - listview.contentRect.anchoredPosition.y;
        if (changeY > 300f && y>1f) {
            Debug.LogError("上拉刷新");
            RefreshList();
        }
        if (changeY < -300f && y < 0f) {
            Debug.LogError("下拉加载");
            NextList();
        }
    }

    public void OnScrollChange(float x, float y) {
        // Uses the same 300 threshold as OnScrollDragEnd, so the hint texts match the action the
        // release will take.
        float changeY = defaultContentY - listview.contentRect.anchoredPosition.y;
        if(changeY > 300f){
            text_refreshTips.text = GameUtils.TransText("10089");
        }
        else{
            text_refreshTips.text = GameUtils.TransText("10090");
        }
        if (changeY < -300f) {
            bottom.GetComponentInChildren<Text>().text = GameUtils.TransText("10091");
        }
        else {
            bottom.GetComponentInChildren<Text>().text = GameUtils.TransText("10087");
        }

        // topimg is hidden while y lies strictly between 0 and 1 and shown otherwise. It also
        // follows the pull: its y becomes topDefault minus changeY.
        if (y > 0 && y<1) {
            topimg.gameObject.SetActive(false);
        } else {
            topimg.gameObject.SetActive(true);
        }

        topimg.anchoredPosition = new Vector2(topimg.anchoredPosition.x, topDefault - changeY);
    }

    public void OnScrollDrag(float x, float y) {

    }

    /// <summary>
    /// Confirming the dialog shuts this panel. RefreshList failures use this dialog, while NextList
    /// failures show the raw error instead.
    /// </summary>
    private void TipsWarning() {
        UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10093"), () =>
        {
            Shut();
        }, null);
    }

}
