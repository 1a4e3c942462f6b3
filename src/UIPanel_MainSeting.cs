/*
 * Settings panel for language and sound. On display, it applies the saved audio setting; if
 * nothing is saved, it turns sound on and saves "true". On start, it labels the language button
 * and wires the button and the sound toggle to apply and save their settings.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
public class UIPanel_MainSeting : UIPanel
{
    public Button button_lang;
    public HUIToggle toggle_sound;
    string[] langs = new string[] { "zh_CN", "en_US" };
    protected override void OnDisplay()
    {
        base.OnDisplay();
        string audio = PlayerData.GetUserMate("audio");
        // The value is stored as bool text, for example "True" from the toggle handler, which
        // bool.Parse reads regardless of case.
        if (audio != string.Empty)
        {
            AudioManager.Instance.SetAudioStatus(bool.Parse(audio));
            toggle_sound.isOn = bool.Parse(audio);
        }
        else
        {
            AudioManager.Instance.SetAudioStatus(true);
            PlayerData.PutUserMate("audio", "true");
            toggle_sound.isOn = true;
        }
    }
    public override void OnShut()
    {
        base.OnShut();
    }

    public override void Start()
    {
        base.Start();
        string currLang = PlayerData.GetUserMate("lang");
        if (currLang == "zh_CN")
        {
            button_lang.GetComponentInChildren<Text>().text = "中文";
        }
        else if (currLang == "en_US")
        {
            button_lang.GetComponentInChildren<Text>().text = "EN";
        }
        button_lang.onClick.AddListener(delegate ()
        {
            // Flips between the two languages: zh_CN (index 0) becomes 1 and en_US (index 1)
            // becomes 0. An unknown or empty saved value gives IndexOf -1, which becomes 0, so
            // zh_CN.
            int i = (langs.ToList().IndexOf(PlayerData.GetUserMate("lang")) + 1) % 2;
            //更改当前文字为另一种语言
            ChartManager.Instance.SetLangText(langs[i]);
            //遍历所有文本组件，更新他们
            foreach (var item in ChartManager.uITexts)
            {
                // Null entries in the registered text list are skipped while the rest reload their
                // content.
                if (item != null)
                {
                    item.UpdateContent();
                }
            }
            //存储选择语言
            PlayerData.PutUserMate("lang", langs[i]);
            // The button shows the language just chosen, and the main panel's logo is then updated
            // for it.
            if (langs[i] == "zh_CN")
            {
                button_lang.GetComponentInChildren<Text>().text = "中文";
            }
            else if (langs[i] == "en_US")
            {
                button_lang.GetComponentInChildren<Text>().text = "EN";
            }
            (HWindowManager.Instance.GetWindow("Canvas_Main_New").GetChildPanel("Panel_Main") as UIPanelMainUI).UpdateLogo();
        });
        // A sound change takes effect immediately and is saved as text, which OnDisplay reads back
        // later.
        toggle_sound.onValueChanged.AddListener(delegate (bool v)
        {
            AudioManager.Instance.SetAudioStatus(v);
            PlayerData.PutUserMate("audio", "" + v);
        });
    }
}
