/*
 * Fills a puzzle board of selectable cells, either from a character string or from a grid of
 * per-group value lists. Each cell is marked disabled, fixed or player-editable, and the usable
 * cells are registered with the shared GameController. The string path also resets the controller,
 * copies the mode into it, and moves the board, background and on-screen keyboard by game mode and
 * screen ratio. It then shows or removes the banner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameController;

public class ChessBoard4x4 : MonoBehaviour
{
    public int mode;
    public GameObject mask;
    public GameObject back;
    /// <summary>
    /// InitBoard(string) indexes these by character position, so there must be at least as many
    /// entries as the string has characters.
    /// </summary>
    public List<UISelectItem> selectitems = new List<UISelectItem>();

    void Awake()
    {
        
    }
    private void Update()
    {
    }
    public void InitBoard(string info)
    {
        if (mask != null)
        {
            mask.SetActive(false);
        }
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 155.5f, 0);
        back.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 155.5f, 0);
        // Clearing before the loop leaves only this call's cells registered.
        GameController.Instance.Clear();
        GameController.Instance.mode = mode;
        var items = info.ToCharArray();
        for (int i = 0; i < items.Length; i++)
        {
            string cell = items[i] + string.Empty;
            // A "*" cell is greyed out and never parsed or registered.
            if (cell == "*")
            {
                selectitems[i].selectType = SelectType.Disable;
                selectitems[i].SetColor(GameController.Instance.disableColor);
                selectitems[i].SetTextValue(cell);
            }
            else
            {
                // "0" marks an empty cell the player fills; any other character is shown as a
                // fixed given value.
                if (cell != "0")
                {
                    selectitems[i].SetTextValue(cell);
                    selectitems[i].selectType = SelectType.Static;
                }
                else
                {
                    selectitems[i].SetTextValue(string.Empty);
                    selectitems[i].selectType = SelectType.Dynamic;
                }
                // int.Parse throws on any non-digit character here, so only digits and "*" can
                // appear in the string.
                selectitems[i].value = int.Parse(cell);
                GameController.Instance.RegistItem(selectitems[i]);
            }
        }
        if (GameMain.Instance.gameMode == GameMode.Net)
        {
            GameMain.Instance.uikeyboard.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 234, 0);
            transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 50, 0);
            back.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 50, 0);
            Debug.LogError(back.transform.localPosition);
        }
        else
        {
            // For example, 2340/1080 ≈ 2.17 takes the taller offsets 600/300, while 1920/1080 ≈
            // 1.78 takes 400/250.
            if ((float)Screen.height / Screen.width >= 1.8)
            {
                GameMain.Instance.uikeyboard.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 600, 0);
                transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 300, 0);
            }
            else
            {
                GameMain.Instance.uikeyboard.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 400, 0);
                transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 250, 0);
            }
        }

        if (GameMain.Instance.gameMode == GameMode.Net)
        {
            SDKManager.instance.RemoveBanner();
        }
        else
        {
            SDKManager.instance.ShowBanner();
        }
    }
    /// <summary>
    /// Groups are numbered row by row over the array: for a 2x2 array, [0,0] is 0, [0,1] is 1,
    /// [1,0] is 2 and [1,1] is 3. Unlike the string overload, this one does not clear the
    /// controller first.
    /// </summary>
    public void InitBoard(List<int>[,] info)
    {
        int group = 0;
        for (int i = 0; i < info.GetLength(0); i++)
        {
            for (int j = 0; j < info.GetLength(1); j++)
            {
                var values = selectitems.FindAll(item => item.group == group);
                for (int k = 0; k < values.Count; k++)
                {
                    // The k-th item found in the group takes the k-th list value, so each list
                    // needs at least as many entries as its group has items.
                    if (info[i, j][k] == 0)
                    {
                        values[k].SetTextValue(string.Empty);
                        values[k].selectType = SelectType.Dynamic;
                    }
                    else
                    {
                        values[k].SetTextValue(string.Empty + info[i, j][k]);
                        values[k].selectType = SelectType.Static;
                    }
                    GameController.Instance.RegistItem(values[k]);
                }
                group++;
            }
        }
    }
}
