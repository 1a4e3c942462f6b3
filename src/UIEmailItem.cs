/*
 * Shows one mail entry in a list. It fills the title, a remaining-time label and an icon from a
 * MailMsg, and passes pointer clicks to the callback set by SetAction.
 */
using Mod;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
public class UIEmailItem : MonoBehaviour, IPointerClickHandler
{
    public Text textEmailTitle;
    public Text textEmailTime;
    public Image iamgeEmailIcon;
    public Sprite[] sprites;
    public MailMsg mailInfo;
    private Action<UIEmailItem> onItemClick;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (onItemClick != null)
        {
            onItemClick.Invoke(this);
        }
    }
    public void SetMailInfo(MailMsg mailInfo)
    {
        this.mailInfo = mailInfo;
        textEmailTitle.text = mailInfo.mailHead;
        string timeStr = ChartManager.Instance.GetTextByID("10032");
        // If exisTime is 1 or less, the text with ID 10032 is kept. Above 1, text 10031 is used,
        // with exisTime substituted in through StrReplace.
        if (mailInfo.exisTime > 1)
        {
            timeStr = ChartManager.Instance.GetTextByID("10031");
            GameUtils.StrReplace(ref timeStr, "" + mailInfo.exisTime);
        }
        textEmailTime.text = timeStr;
        // If isIncludeGlod is above zero, sprites[0] is used; otherwise sprites[1] is used, so the
        // array needs at least two entries.
        if (mailInfo.isIncludeGlod > 0)
        {
            iamgeEmailIcon.sprite = sprites[0];
        }
        else
        {
            iamgeEmailIcon.sprite = sprites[1];
        }
    }
    public void SetAction(Action<UIEmailItem> action)
    {
        onItemClick = action;
    }
}
