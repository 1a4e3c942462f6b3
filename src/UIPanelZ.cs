/*
 * On tall screens (height over twice the width), moves and resizes the top and center areas once
 * at creation. Shows the SDK banner each time the panel is displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelZ : UIPanel {
    public RectTransform top;
    public RectTransform center;

    public Image imgAvatar;

    public Text textName, textGlod, textScore;

    protected override void OnCreate() {
        base.OnCreate();

        if ((float)Screen.height / (float)Screen.width > 2f) {
            top.anchoredPosition = new Vector2(0, -260f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 531.5f);
            center.sizeDelta = new Vector2(1080, -616);
            center.anchoredPosition = new Vector2(0, -195f);
        }
    }

    protected override void OnDisplay() {
        base.OnDisplay();
        SDKManager.instance.ShowBanner();
    }
}
