using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameController;

public class ChessBoard4x4 : MonoBehaviour
{
    public int mode;
    public GameObject mask;
    public GameObject back;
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
        GameController.Instance.Clear();
        GameController.Instance.mode = mode;
        var items = info.ToCharArray();
        for (int i = 0; i < items.Length; i++)
        {
            string info2 = items[i] + string.Empty;
            if (info2 == "*")
            {
                selectitems[i].selectType = SelectType.Disable;
                selectitems[i].SetColor(GameController.Instance.disableColor);
                selectitems[i].SetTextValue(info2);
            }
            else
            {
                if (info2 != "0")
                {
                    selectitems[i].SetTextValue(info2);
                    selectitems[i].selectType = SelectType.Static;
                }
                else
                {
                    selectitems[i].SetTextValue(string.Empty);
                    selectitems[i].selectType = SelectType.Dynamic;
                }
                selectitems[i].value = int.Parse(info2);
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
    public void InitBoard(List<int>[,] info)
    {
        int group = 0;
        for (int i = 0; i < info.GetLength(0); i++)
        {
            for (int j = 0; j < info.GetLength(1); j++)
            {
                var values = selectitems.FindAll(v1 => v1.group == group);
                for (int i2 = 0; i2 < values.Count; i2++)
                {
                    if (info[i, j][i2] == 0)
                    {
                        values[i2].SetTextValue(string.Empty);
                        values[i2].selectType = SelectType.Dynamic;
                    }
                    else
                    {
                        values[i2].SetTextValue(string.Empty + info[i, j][i2]);
                        values[i2].selectType = SelectType.Static;
                    }
                    GameController.Instance.RegistItem(values[i2]);
                }
                group++;
            }
        }
    }
}
