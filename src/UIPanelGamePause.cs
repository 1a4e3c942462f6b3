/*
 * Pause panel that shows the default content, or the network content instead in Net mode; Escape
 * is overridden to do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGamePause : UIPanel
{
    public GameObject defaultContent;
    public GameObject netContent;


    protected override void OnDisplay()
    {
        base.OnDisplay();

        defaultContent.SetActive(true);
        netContent.SetActive(false);

        if (GameMain.Instance.gameMode == GameMode.Net)
        {
            defaultContent.SetActive(false);
            netContent.SetActive(true);
        }

    }

    public override void Escape()
    {

    }
}
