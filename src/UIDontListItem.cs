using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An entry of the unfinished games list: shows its mode and level; a click on it continues
/// the game, the delete button removes it.
/// </summary>
public class UIDontListItem : MonoBehaviour, IPointerClickHandler
{
    public Text text_mode;
    public Text text_level;
    public Button btn_delete;
    public DontComplete dontComplete;
    private Action<DontComplete> onItemClick;

    public void SetEvent(Action<DontComplete> onItemClick)
    {
        this.onItemClick = onItemClick;
    }

    public void SetDeleteEvent(Action<UIDontListItem> onDelete)
    {
        btn_delete.onClick.RemoveAllListeners();
        btn_delete.onClick.AddListener(delegate ()
        {
            onDelete(this);
        });
    }

    /// <summary>
    /// A challenge mode key ("9_1") shows the key and the level number; a random board type
    /// ("0".."4") shows the board's name and its seed.
    /// </summary>
    public void InitItem(DontComplete dontComplete)
    {
        this.dontComplete = dontComplete;
        if (dontComplete.gameMode.Length > 1)
        {
            text_mode.text = dontComplete.gameMode;
            text_level.text = "#" + (dontComplete.levelInfo.levelNum + 1);
        }
        else
        {
            text_mode.text = GameUtils.TransText((10035 + int.Parse(dontComplete.gameMode)) + "");
            text_level.text = "#" + dontComplete.levelInfo.levelNum;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onItemClick != null)
        {
            onItemClick(dontComplete);
        }
    }
}
