/*
 * Rank-reward panel that registers itself as the listener of its UIPanel. On every display it
 * posts the user's uid to the verRank endpoint and fills the item rows from the reply. Entry i
 * writes into items[i]: its rank and number when the rank is non-zero, otherwise two texts from
 * the chart table.
 */
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelRankReward : MonoBehaviour, IUIPanelListener
{

    public GameObject[] items;
    public void OnPanelDisplay()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("verRank"), delegate (byte[] b)
            {
                List<VerRank> vercs = new List<VerRank>();
                MessageData m = MessageData.CreateMessage(b);
                m.Pakcet2Object(vercs);
                // Rows are matched by position in the reply, so the reply may not hold more
                // entries than items; unused rows keep their earlier text.
                for (int i = 0; i < vercs.Count; i++)
                {

                    if (vercs[i].rank != 0)
                    {
                        items[i].transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = "" + vercs[i].rank;
                        items[i].transform.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().text =  "" + vercs[i].num;
                    }
                    else
                    {
                        items[i].transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text = ChartManager.Instance.GetTextByID("10073");
                        items[i].transform.Find("Text (1)").GetComponent<UnityEngine.UI.Text>().text =  ChartManager.Instance.GetTextByID("10074");
                    }
                    
                }

            }, delegate(string e)
            {
                // A failure only shows a generic warning, and the rows keep their old values.
                UIDialog.Instance.TipsWarning();
            }, delegate ()
            {
                // The request body is just the stored user's uid.
                return PlayerData.GetUserInfo().uid;
            });
        
    }

    public void OnPanelDisplay(object data)
    {
    }

    public void OnPanelRefersh()
    {
    }

    public void OnPanelShut()
    {
    }

    // Use this for initialization
    void Awake()
    {
        // Needs a UIPanel on the same GameObject.
        this.GetComponent<UIPanel>().SetPanelListener(this);
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
