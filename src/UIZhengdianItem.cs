/*
 * One challenge-level row in the list. SetInfo fills its texts and up to four rank rows from an
 * Intlevel2 entry. The start button builds the level's map from the stored level code, starts the
 * game and swaps the list panel for the game window. The listener is added in Start, which runs
 * once, so the button gets a single handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class UIZhengdianItem : MonoBehaviour {
    public Text txt_levelID;
    public Text txt_challangeNums;
    public Text txt_isComplete;
    public Text txt_FinishNums;
    public List<GameObject> ranks;
    public Button btn_start;
    Intlevel2 il2;
    public int type;
    // Use this for initialization
    void Start() {
        btn_start.onClick.AddListener(OnClickButton);
        

    }

    // Update is called once per frame
    void Update() {

    }

    public void SetInfo(Intlevel2 il2,int leveltype) {
        this.il2 = il2;
        type = leveltype;
        txt_levelID.text ="#"+il2.intlevel.nid + "   "+il2.intlevel.ttime+ GameUtils.TransText("10051");
        txt_challangeNums.text = il2.intlevel.usernum + " "+GameUtils.TransText("10111");
        txt_FinishNums.text =GameUtils.TransText("10049") + il2.intlevel.ptime;
        // A state of "0" shows one fixed text. Any other state is appended to a different prefix.
        if (il2.state == "0") {
            txt_isComplete.text = GameUtils.TransText("10011");
        } else {
            txt_isComplete.text = GameUtils.TransText("10034") + il2.state;
        }

        // Clear resets every row first, so rows not filled below keep the placeholder text and
        // avatar.
        Clear();
        for (int i = 0; i < il2.list.Count; i++) {
            ranks[i].SetActive(true);
            if (i > 3) {
                break;
            }
            // Rows 0-2 show a name (or a fixed text for the current user) and an avatar, and hide
            // row 3. A fourth entry instead fills row 3 with its index plus one. For example, with
            // two entries rows 0 and 1 are filled and row 3 stays hidden.
            if(i == 3) {
                ranks[3].SetActive(true);
                ranks[3].transform.Find("Text_Name").GetComponent<Text>().text =(il2.list[i].index+1) +".               "+GameUtils.TransText("10112");
            }
            else {
           
                ranks[3].SetActive(false);
                if (il2.list[i].uid == PlayerData.userinfo.uid) {
                    ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = GameUtils.TransText("10112");
                } else {
                    ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = "" + il2.list[i].nikename;
                }
                ranks[i].transform.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + il2.list[i].avatar);
            }
            ranks[i].transform.Find("Text_Time").GetComponent<Text>().text = "" + il2.list[i].time;
        }


    }

    public void OnClickButton() {
        string reg = string.Empty;
        Debug.Log(type);
        // Uses the same split as the search panel. Types 0 and 1 build the map through GameCore,
        // and higher types use CreateRandomSudu with type minus one, so type 2 passes 1.
        if (type <= 1) {
            reg =GameCore.Instance.CreateRandomMap(il2.intlevel.levelCode,type);
        }
        else
        {
            reg = GameUtils.CreateRandomSudu(il2.intlevel.levelCode, type - 1);
        }

		Debug.Log (reg);
        GameMain.Instance.SetGameMode(type + "");
        GameMain.Instance.StartGame(0, false, reg, il2.intlevel.levelCode);
        PlayerData.intlevel = il2.intlevel;
        HWindowManager.Instance.GetWindow("Canvas_Main").GetChildPanel("Panel_zhngdianlist").Shut();
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
    }

    public void Clear()
    {
        for (int i = 0; i < ranks.Count; i++)
        {
            ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = GameUtils.TransText("10050");
            ranks[i].transform.Find("Text_Time").GetComponent<Text>().text = GameUtils.TransText("10050");
            if (ranks[i].transform.Find("Image_Avatar") != null)
            {
                // Rows with an Image_Avatar child also get their avatar reset to the
                // "Texture/Avatar/19" sprite. Rows without one get only their texts reset.
                ranks[i].transform.Find("Image_Avatar").GetComponent<Image>().sprite=Resources.Load<Sprite>("Texture/Avatar/19");
            }
        }

    }
}
