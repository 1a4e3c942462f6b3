/*
 * Singleton tip banner: Awake publishes the instance, Start moves and resizes the image on tall
 * screens, and ShowTips shows a message for five seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWindowTips : MonoBehaviour {
    public GameObject Image;
    public static UIWindowTips Instance;
	// Use this for initialization
	void Awake () {
        Instance = this;
	}
    void Start()
    {
        // For a 1080×2340 screen the ratio is about 2.17, so the image moves to y = −260 with
        // height 531.5.
        if (Screen.height / ((float)Screen.width) > 2f)
        {
            Debug.Log("height:" + Screen.height + "-- width:" + Screen.width);
            Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -260);
            Image.GetComponent<RectTransform>().sizeDelta = new Vector2(Image.GetComponent<RectTransform>().sizeDelta.x, 531.5f);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShowTips(string msg)
    {
        Image.SetActive(true);
        Image.GetComponentInChildren<Text>().text = msg;
        // Stopping older timers lets a new tip restart the five-second countdown instead of being
        // hidden early.
        StopAllCoroutines();
        StartCoroutine(HTimer.Timing(5, delegate
        {
            Image.SetActive(false);
        }));
    }
}
