/*
 * One row of a ranking list. It sets the shown index, chooses header sprites by rank, and switches
 * its own background sprite between a default one and a selected one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRankPassItem : MonoBehaviour {
    public Image img_HeadBG;
    public Image img_HeadBG2;
    public Text text_upleft;
    public Image img_userHead;
    public Text txt_rank;
    public Text txt_nickName;
    public Text txt_totalScore;
    public Text txt_passinfo;
	public Color defaultColor;
	public Color selectColor;
	public Sprite spriteDefault;
	public Sprite spriteSelect;
	public Sprite[] spriteHeadBG;
	// Use this for initialization
	void Start () {
	}

    public void SetDefaultColor() {
        GetComponent<Image>().sprite = spriteDefault;
    }
    public void SetSelectColor() {
        GetComponent<Image>().sprite = spriteSelect;
    }

	// Update is called once per frame
	void Update () {

	}

    public void SetIndex(int i,bool isMine) {
        text_upleft.text = i+string.Empty;
		txt_rank.color = Color.white;
        // Rank 1 uses spriteHeadBG[0] and [1], and every other rank uses [2] and [3]. The array
        // therefore needs at least four sprites.
        if(i==1)
        {
			img_HeadBG.sprite = spriteHeadBG[0];
			img_HeadBG2.sprite = spriteHeadBG[1];
        }
        else{
			img_HeadBG.sprite = spriteHeadBG[2];
			img_HeadBG2.sprite = spriteHeadBG[3];
        }
    }
}
