/*
 * Challenge panel that shows, for each of eight level sets, how many levels are unlocked out of
 * the total. It reads the saved progress keys 4_1, 6_1 and 9_1 through 9_6. It refreshes whenever
 * it is displayed or OnRefersh is called, and displaying it also shows the banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChallange : UIPanel
{
    public RectTransform top;
    public RectTransform center;
    public Text[] texts;
    public Image imgAvatar;
    public Text textName;
    public Text textGlod;
    public Text textScore;
    protected override void OnCreate()
    {
        base.OnCreate();
        // On screens taller than twice their width, the top block moves down and grows, and the
        // center block is resized and shifted.
        if ((float)Screen.height / (float)Screen.width > 2)
        {
            top.anchoredPosition = new Vector2(0, -260f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 531.5f);
            center.sizeDelta = new Vector2(1080, -616f);
            center.anchoredPosition = new Vector2(0, -182f);
        }
    }
    protected override void OnDisplay()
    {
        base.OnDisplay();
        UpDateProgress();
        SDKManager.instance.ShowBanner();
    }
    public override void OnRefersh()
    {
        base.OnRefersh();
        Debug.Log("执行刷新");
        UpDateProgress();
    }
    public void UpDateProgress()
    {
        // A saved number gets 1 added, so a saved 4 shows as 5, and a missing entry shows 0. A
        // saved value that is not a number makes int.Parse throw.
        string level4Str = PlayerData.GetUserMate("4_1") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("4_1")) + 1);
        string level6Str = PlayerData.GetUserMate("6_1") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("6_1")) + 1);
        string level91Str = PlayerData.GetUserMate("9_1") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("9_1")) + 1);
        string level92Str = PlayerData.GetUserMate("9_2") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("9_2")) + 1);
        string level93Str = PlayerData.GetUserMate("9_3") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("9_3")) + 1);
        string level94Str = PlayerData.GetUserMate("9_4") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("9_4")) + 1);
        string level95Str = PlayerData.GetUserMate("9_5") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("9_5")) + 1);
        string level96Str = PlayerData.GetUserMate("9_6") == string.Empty ? "0" : "" + (int.Parse(PlayerData.GetUserMate("9_6")) + 1);
        // Each count is clamped to 0 through the set's size, so a 19 against 15 levels shows
        // "15/15". texts must hold eight entries in the order 4, 6, then 9_1 through 9_6.
        texts[0].text = Mathf.Clamp(int.Parse(level4Str), 0, GameMain.Instance.level4.Count) + "/" + GameMain.Instance.level4.Count;
        texts[1].text = Mathf.Clamp(int.Parse(level6Str), 0, GameMain.Instance.level6.Count) + "/" + GameMain.Instance.level6.Count;
        texts[2].text = Mathf.Clamp(int.Parse(level91Str), 0, GameMain.Instance.level9_1.Count) + "/" + GameMain.Instance.level9_1.Count;
        texts[3].text = Mathf.Clamp(int.Parse(level92Str), 0, GameMain.Instance.level9_2.Count) + "/" + GameMain.Instance.level9_2.Count;
        texts[4].text = Mathf.Clamp(int.Parse(level93Str), 0, GameMain.Instance.level9_3.Count) + "/" + GameMain.Instance.level9_3.Count;
        texts[5].text = Mathf.Clamp(int.Parse(level94Str), 0, GameMain.Instance.level9_4.Count) + "/" + GameMain.Instance.level9_4.Count;
        texts[6].text = Mathf.Clamp(int.Parse(level95Str), 0, GameMain.Instance.level9_5.Count) + "/" + GameMain.Instance.level9_5.Count;
        texts[7].text = Mathf.Clamp(int.Parse(level96Str), 0, GameMain.Instance.level9_6.Count) + "/" + GameMain.Instance.level9_6.Count;
    }
}
