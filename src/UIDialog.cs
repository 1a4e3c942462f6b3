using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's message box and loading tips.
/// </summary>
public class UIDialog : MonoBehaviour
{
    public static UIDialog Instance;
    public GameObject dialogRoot;
    public Text text_title;
    public Text text_msg;
    public Button btn_ok;
    public Button btn_cancel;
    public GameObject loadingRoot;
    public Text text_loading;
    private Action onOK;
    private Action onCancel;

    void Awake()
    {
        Instance = this;
        btn_ok.onClick.AddListener(OnOKClick);
        btn_cancel.onClick.AddListener(OnCancelClick);
    }

    public void ShowDialog(string msg)
    {
        ShowDialog(GameUtils.TransText("10094"), msg);
    }

    /// <summary>
    /// Shows the message box; OK runs OnDialogOK and closes it. The cancel button shows only
    /// when OnDialogCancel is given. Hides the loading tips.
    /// </summary>
    public void ShowDialog(string title, string msg, Action OnDialogOK = null, Action OnDialogCancel = null)
    {
        onOK = OnDialogOK;
        onCancel = OnDialogCancel;
        text_title.text = title;
        text_msg.text = msg;
        btn_cancel.gameObject.SetActive(OnDialogCancel != null);
        loadingRoot.SetActive(false);
        dialogRoot.SetActive(true);
    }

    public void ShowLoadingTips(string msg, bool show)
    {
        text_loading.text = msg;
        loadingRoot.SetActive(show);
    }

    /// <summary>
    /// Closes the message box and the loading tips.
    /// </summary>
    public void Shut()
    {
        dialogRoot.SetActive(false);
        loadingRoot.SetActive(false);
    }

    /// <summary>
    /// The network error message.
    /// </summary>
    public void TipsWarning()
    {
        ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10093"));
    }

    private void OnOKClick()
    {
        Action action = onOK;
        Shut();
        if (action != null)
        {
            action();
        }
    }

    private void OnCancelClick()
    {
        Action action = onCancel;
        Shut();
        if (action != null)
        {
            action();
        }
    }
}
