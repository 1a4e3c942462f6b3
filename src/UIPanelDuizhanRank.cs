using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The duel lobby panel (Panel_RankPass of Canvas_Online): its Button_Match starts a search,
/// during which effect shows and text_tips counts.
/// </summary>
public class UIPanelDuizhanRank : UIPanel
{
    public Text text_tips;
    public GameObject effect;
    private string matchLabel;

    protected override void OnDisplay()
    {
        base.OnDisplay();
        effect.SetActive(false);
        text_tips.text = string.Empty;
        Button match = transform.Find("Button_Match").GetComponent<Button>();
        match.interactable = true;
        if (matchLabel != null)
        {
            match.GetComponentInChildren<Text>().text = matchLabel;
        }
    }

    /// <summary>
    /// Shows the searching effect.
    /// </summary>
    public void RunEffect()
    {
        matchLabel = transform.Find("Button_Match").GetComponentInChildren<Text>().text;
        effect.SetActive(true);
    }
}
