/*
 * Backs a clickable key that carries a string value, a label, a background Image on the same
 * GameObject and an optional flag marker. A click reaches OnPointerClick, which runs every handler
 * added through SetOnClickEvent. Each handler checks isLock at click time, so locking a key mutes
 * its clicks without removing the handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIKey : MonoBehaviour, IPointerClickHandler {
    public string key;
    public Text text;
    public Image img_flag;
    public Image img_point;
    public bool isFlag;

    public Color lockColor;
    public Color normalColor;

    private bool isLock;

    private OnKeyClick onKeyClick;

    /// <summary>
    /// Setting true gives the label lockColor and the background normalColor, and false reverses
    /// them. TipsColor and InitColor produce these same two looks without changing isLock.
    /// </summary>
    public bool IsLock
    {
        get { return isLock; }
        set
        {
            isLock = value;
            if (value)
            {
                text.color = lockColor;
                 GetComponent<Image>().color = normalColor;
            }
            else
            {
                GetComponent<Image>().color = lockColor;
                text.color = normalColor;
            }
        }
    }

    /// <summary>
    /// 查看已经完成按钮颜色
    /// </summary>
    public void TipsColor()
    {
        text.color = lockColor;
        GetComponent<Image>().color = normalColor;
    }

    public void InitColor()
    {
        GetComponent<Image>().color = lockColor;
        text.color = normalColor;  
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (onKeyClick != null) {
            onKeyClick(this);
        }
    }

    public void SetOnClickEvent(System.Action<UIKey> onclick) {
        // Uses +=, so each call adds another wrapped handler, and one click runs all of them.
        onKeyClick += (UIKey uikey) => { if (!isLock) onclick(uikey); };
    }

    /// <summary>
    /// Unlike SetText and SetValue, this updates the shown label and key together.
    /// </summary>
    public void SetTextValue(string value) {
        text.text = value;
        key = value;
    }

    public void SetText(string value) {
        text.text = value;
    }

    public void SetTextColor(Color color) {
        text.color = color;
    }

    public void SetValue(string value) {
        key = value;
    }

    public void SetColor(Color _color) {
        GetComponent<Image>().color = _color;
    }

    public void SetSprite(Sprite sprite)
    {
        GetComponent<Image>().sprite = sprite;
    }

    /// <summary>
    /// Both overloads show the flag but restyle img_point, not img_flag. SetFlagColor is the method
    /// that tints img_flag itself.
    /// </summary>
    public void SetFlag(Color _color) {
        img_flag.gameObject.SetActive(true) ;
        img_point.color = _color;
    }

    public void SetFlag(Sprite sprite)
    {
        img_flag.gameObject.SetActive(true);
        img_point.sprite = sprite;
    }

    public void SetFlagColor(Color _color)
    {
        img_flag.color = _color;
    }

    public void HideFlag() {
        img_flag.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    private delegate void OnKeyClick(UIKey key);
}
