/*
 * Drives a search panel with a mode toggle and a level toggle. The search button either checks the
 * typed number locally or asks the server for a level code, then closes the panel and starts a
 * game. The toggle callbacks store the selected indexes that the button listener reads at click
 * time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPanelSearch : UIPanel {

    public RectTransform top;
    public RectTransform center;

    public Button btn_mode;
    public Button btn_level;
    public UIToggleRoot tr_mode;
    public UIToggleRoot tr_level;
    public Button btn_search;
    public Button btn_back;
    public InputField input_sort;
    public List<Text> toggleTexts;
    public GameObject tipsText;

    int currentModeSelect;
    public int currentLevelSelect;

    protected override void OnCreate() {
        base.OnCreate();

        tr_mode.SetToggleSelect(OnToggleModeSelect);
        tr_level.SetToggleSelect(OnToggleLevelSelect);

        // Applies only to screens taller than twice their width. For example, 2340/1080 ≈ 2.17, so
        // the top bar is moved down and made taller.
        if ((float)Screen.height / (float)Screen.width > 2f) {
            top.anchoredPosition = new Vector2(0, -140f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 281f);
        }

        btn_search.onClick.AddListener(() => {
            if (currentModeSelect == 0) {
                // HasLevel runs before the empty-input check. A result of -1 or empty input ends
                // with one dialog, 1 ends with another, and any other code starts the game.
                int code = GameMain.Instance.HasLevel(GameMain.Instance.modeInfo[currentLevelSelect], input_sort.text);
                if (input_sort.text == string.Empty || code == -1) {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10132"));
                    return;
                }
                if (code == 1) {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10133"));
                    return;
                }
                Shut();
                HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
                GameMain.Instance.SetGameMode(GameMain.Instance.modeInfo[currentLevelSelect]);
                // The typed number is treated as 1-based, so input 5 starts the game with index 4.
                GameMain.Instance.StartGame(0, false, string.Empty, int.Parse(input_sort.text) - 1);
            }
            else {
                UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10134"), true);
                // The last lambda builds the request body: the level index, then the typed text.
                // The first lambda handles the reply, whose first int is the level code or -1.
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(@"searchwholelevel"),
                (data) => {
                    UIDialog.Instance.ShowLoadingTips(GameUtils.TransText("10088"), false);
                    MessageData msg = MessageData.CreateMessage(data);
                    int levelCode = msg.GetInt();
                    Debug.Log("-------------" + levelCode);
                    if (levelCode == -1) {
                        UIDialog.Instance.ShowDialog(GameUtils.TransText("10132"));
                    }
                    else {
                        Shut();
                        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
                        GameMain.Instance.SetGameMode(currentLevelSelect + string.Empty);
                        // Levels 0 and 1 build their map through GameCore. Higher levels go
                        // through CreateRandomSudu with the index lowered by one, so level 3
                        // passes 2.
                        string mapReg = currentLevelSelect <= 1 ? GameCore.Instance.CreateRandomMap(levelCode, currentLevelSelect) : GameUtils.CreateRandomSudu(levelCode, currentLevelSelect - 1);
                        GameMain.Instance.StartGame(0, false, mapReg, levelCode);
                    }
                },
                (error) => {
                    UIDialog.Instance.TipsWarning();
                },
                () => {
                    MessageData msg = new MessageData();
                    msg.AddInt(currentLevelSelect);
                    msg.AddString(input_sort.text);
                    return msg;
                });
                Debug.Log("mode:" + currentModeSelect + " level:" + currentLevelSelect + " sort:" + input_sort.text);
            }

        });
    }

    /// <summary>
    /// Indexes other than 0 and 1 still become the current mode but leave tipsText as it was.
    /// </summary>
    void OnToggleModeSelect(int index) {
        switch (index) {
            case 0:
                tipsText.SetActive(false);
                break;
            case 1:
                tipsText.SetActive(true);
                break;
        }
        currentModeSelect = index;
    }

    void OnToggleLevelSelect(int index) {
        currentLevelSelect = index;
    }

    protected override void OnDisplay() {
        base.OnDisplay();

        tr_mode.SelectToggle(0);

        tr_level.SelectToggle(0);

        // Called directly, so this panel resets tipsText and currentModeSelect itself each time it
        // opens.
        OnToggleModeSelect(0);

        input_sort.text = string.Empty;

        SDKManager.instance.RemoveBanner();
    }
}
