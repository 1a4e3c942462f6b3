/*
 * Lists the player's saved unfinished games from PlayerData.gameConfig.dontCompletes and rebuilds
 * the list on every display. Selecting an entry closes the panel and resumes that game in the game
 * window. Deleting an entry removes it from stored data and from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelwwcdyx : UIPanel {
    public RectTransform top;
    public RectTransform center;
    public UIListView listView;

    protected override void OnCreate() {
        base.OnCreate();

        if ((float)Screen.height / (float)Screen.width > 2f) {
            top.anchoredPosition = new Vector2(0, -140f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 281f);
            center.sizeDelta = new Vector2(1080, -300);
            center.anchoredPosition = new Vector2(0, -150f);
        }
        // Runs after the tall-screen resize, so it uses the adjusted top height. For example, a
        // 1920-high canvas with a top of 281 gives a content height of 1639.
        listView.contentRect.sizeDelta = new Vector2(1080, GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y - Mathf.Abs(top.sizeDelta.y));
        listView.Init();
    }

    protected override void OnDisplay() {
        base.OnDisplay();

        listView.ClearItems();
        List<DontComplete> dontCompletes = PlayerData.gameConfig.dontCompletes;
        // A null list leaves the view empty.
        if (dontCompletes != null) {
            for (int i = 0; i < dontCompletes.Count; i++) {
                GameObject item = listView.AddItem(-1, false);
                UIDontListItem uidli = item.GetComponent<UIDontListItem>();
                uidli.SetEvent(OnSelect);
                uidli.InitItem(dontCompletes[i]);
                uidli.SetDeleteEvent(OnDelete);
            }
        }
    }

    void OnSelect(DontComplete dc) {
        Shut();
        windowParent.StartUpWindow("Canvas_Main_Game");
        GameMain.Instance.ContinueGame(dc);
    }

    void OnDelete(UIDontListItem udli) {
        // The stored entry is found by its game mode and level number.
        PlayerData.RemoveDontCompleteLevel(udli.dontComplete.gameMode, udli.dontComplete.levelInfo.levelNum);
        listView.RemoveItem(udli.gameObject);
    }
}
