/*
 * Runs the in-game window. It adjusts the layout for tall screens, hides or shows the ad banner by
 * game mode, and shows the previous and next level buttons only in TIAOZHAN mode. The next button
 * is also limited by the saved best level for the current mode. The level buttons call GameMain to
 * change level and then recompute visibility. Two screenshot coroutines read the screen after the
 * frame ends and paste the qrcode texture into its top-right corner, since texture coordinates
 * start at the bottom left.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
public class UIMainGameWindow : HWindowBase
{
    public RectTransform rectTop;
    public RectTransform rectCenter;
    public Button btn_menu;
    public Button btn_pause;
    public Button btn_front;
    public Button btn_next;
    public Slider slider_self;
    public Slider slider_ouhter;
    public Text text_progress;
    public Text text_time;
    public GameObject top;
    public UIPanelDuiZhanTop slider_net;
    public GameObject nightMask;
    private int btn_pauseCount;
    protected override void OnCreate()
    {
        base.OnCreate();
        // When height is more than twice the width (for example 2340/1080 ≈ 2.17), the top bar
        // moves down and grows to 266, and the center section moves down to match.
        if ((float)Screen.height / (float)Screen.width > 2)
        {
            rectTop.anchoredPosition = new Vector2(0, -133f);
            rectTop.sizeDelta = new Vector2(rectTop.sizeDelta.x, 266f);
            rectCenter.anchoredPosition = new Vector2(0, -379f);
        }
        btn_menu.onClick.AddListener(delegate ()
        {
        });
        btn_pause.onClick.AddListener(delegate ()
        {
        });
        btn_front.onClick.AddListener(delegate ()
        {
            GameMain.Instance.FrontLevel();
            RefreshFrontANDNextButtonStatus();
        });
        btn_next.onClick.AddListener(delegate ()
        {
            GameMain.Instance.NextLevel();
            RefreshFrontANDNextButtonStatus();
        });

    }
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        if (GameMain.Instance.gameMode == GameMode.Net)
        {
            SDKManager.instance.RemoveBanner();
        }
        else
        {
            SDKManager.instance.ShowBanner();
        }
        // Visibility is recomputed one frame later. This runs after the lines below have set both
        // buttons active, so in TIAOZHAN mode the refresh narrows that state.
        StartCoroutine(HTimer.FrameNext(delegate ()
        {
            RefreshFrontANDNextButtonStatus();
        }));
        btn_front.gameObject.SetActive(true);
        btn_next.gameObject.SetActive(true);
        // Outside TIAOZHAN, both buttons end up hidden. In TIAOZHAN they start visible until the
        // deferred refresh runs.
        if (GameMain.Instance.gameMode != GameMode.TIAOZHAN)
        {
            btn_front.gameObject.SetActive(false);
            btn_next.gameObject.SetActive(false);
            return;
        }
    }
    public override void Escape()
    {
        OpenPanel("Panel_Pause");
        GameMain.Instance.PauseGame();
    }
    /// <summary>
    /// 更新上下关按钮显示状态
    /// </summary>
    public void RefreshFrontANDNextButtonStatus()
    {
        // Only TIAOZHAN uses level stepping, so other modes leave the buttons as they are.
        if (GameMain.Instance.gameMode != GameMode.TIAOZHAN)
        {
            return;
        }

        //上一关
        btn_front.gameObject.SetActive(!(GameMain.Instance.currentLevel <= 0));

        // The saved value for the current mode is read as a level number. An empty string or "0"
        // counts as a limit of -1.
        string maxLevelStr = PlayerData.GetUserMate(GameMain.Instance.currentMode);

        // On the last entry of currentLevels (for example level 9 of 10), the next button is
        // always hidden.
        if (GameMain.Instance.currentLevel + 1 >= GameMain.Instance.currentLevels.Count)
        {
            btn_next.gameObject.SetActive(false);
        }
        else
        {
            // Otherwise, next shows only while currentLevel is at most the saved value minus 1.
            // With 5 saved, levels 0 to 4 can move forward and level 5 cannot. With a limit of -1,
            // the button stays hidden on every level.
            btn_next.gameObject.SetActive(GameMain.Instance.currentLevel <= (maxLevelStr == string.Empty || maxLevelStr == "0" ? -1 : int.Parse(maxLevelStr) - 1));
        }

    }
    public void ShareWithNative()
    {
        UIDialog.Instance.ShowDialog("10181");
    }
    /// <summary>
    /// After rendering, copies the whole screen into a new RGB24 texture and writes the qrcode
    /// image over its top-right corner pixel by pixel. The qrcode texture must be readable and no
    /// larger than the screen. The composed texture is then destroyed.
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
    /// <summary>
    /// Builds the same composition as CaptureCoroutine, then passes it with a caption to
    /// NativeShare before destroying the texture.
    /// </summary>
    private IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        Texture2D textureQrCode = Resources.Load<Texture2D>("Texture/qrcode");
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        for (int i = 0; i < textureQrCode.width; i++)
        {
            for (int j = 0; j < textureQrCode.height; j++)
            {
                tex.SetPixel(width - textureQrCode.width + i, height - textureQrCode.height + j, textureQrCode.GetPixel(i, j));
            }
        }
        tex.Apply();
        PELDEFENNativeShare.Instance.NativeShare("快来玩吧", tex);

        Destroy(tex);
    }
}
