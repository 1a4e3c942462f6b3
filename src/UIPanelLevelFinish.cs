/// <summary>
/// Fills a level-end panel: SetProgress and SetTime copy caller-supplied strings into two labels.
/// OnDisplay shows GlodParent and btn_next in TIAOZHAN mode and hides both in ZHENGDIAN mode. It
/// also loads the avatar sprite from Resources at Texture/Avatar/ plus the avatar value, and asks
/// SDKManager for a banner, which OnShut removes. Start clears btn_next's listeners before binding
/// NextLevel, so only that handler remains. NextLevel in TIAOZHAN shuts this panel and asks
/// GameMain for the next level; in ZHENGDIAN it shuts the parent window instead, as Escape does.
/// </summary>
public class UIPanelLevelFinish : UIPanel
{
    public UnityEngine.UI.Text text_progerss;
    public UnityEngine.UI.Text text_time;
    public UnityEngine.UI.Button btn_next;
    public UnityEngine.UI.Button btn_share;
    public UnityEngine.UI.Image backImage;
    public UnityEngine.UI.Image headImage;
    public UnityEngine.GameObject GlodParent;

    public override void Start()
    {
        base.Start();
        btn_next.onClick.RemoveAllListeners();
        btn_next.onClick.AddListener(NextLevel);
    }

    /// <summary>
    /// 打开界面时会执行
    /// </summary>
    protected override void OnDisplay()
    {
        base.OnDisplay();
        if(GameMain.Instance.gameMode == GameMode.TIAOZHAN) {
            GlodParent.SetActive(true);
            btn_next.gameObject.SetActive(true);
        }
        if(GameMain.Instance.gameMode == GameMode.ZHENGDIAN) {
            GlodParent.SetActive(false);
            btn_next.gameObject.SetActive(false);
        }
        headImage.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Texture/Avatar/"+ PlayerData.userinfo.avatar);
        SDKManager.instance.ShowBanner();
    }

    public override void OnShut()
    {
        base.OnShut();
        SDKManager.instance.RemoveBanner();
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public override void Escape()
    {
        windowParent.Shut();
    }

    /// <summary>
    /// 设置本关的进度
    /// </summary>
    /// <param name="progress"></param>
    public void SetProgress(string progress)
    {
        text_progerss.text = progress;
    }

    /// <summary>
    /// 设置本关时间
    /// </summary>
    /// <param name="time"></param>
    public void SetTime(string time)
    {
        text_time.text = time;
    }

    /// <summary>
    /// 进入下一关
    /// </summary>
    public void NextLevel()
    {
        if (GameMain.Instance.gameMode == GameMode.TIAOZHAN)
        {
            Shut();
            GameMain.Instance.NextLevel();
        }
        if (GameMain.Instance.gameMode == GameMode.ZHENGDIAN)
        {
            windowParent.Shut();
        }
    }
}
