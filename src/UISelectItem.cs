/*
 * A clickable cell that holds a number, a group and a grid position, plus a set of small flag
 * texts that can replace the main number. A click goes to the single handler set by SetClickEvent
 * unless selectType is Disable. The flag methods write, clear and read the flag texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISelectItem : MonoBehaviour , IPointerClickHandler {
    public int value;
    public Text text_value;
    public int group;
    [SerializeField]
    public Position2 index;
    public SelectType selectType;
    public bool isError;
    public bool isFlag;

	public System.Action<UISelectItem> onSelect;

	public Text[] flag_texts;
	public GameObject flagRoot;


    public void OnPointerClick(PointerEventData eventData) {
		if (onSelect != null && selectType != SelectType.Disable) {
			onSelect (this);
		}
    }

	/// <summary>
	/// Assigns rather than adds, so a later call replaces the earlier handler.
	/// </summary>
	public void SetClickEvent(System.Action<UISelectItem>  onSelect) {
		this.onSelect = onSelect;
    }

	public void SetStaticColor () {
		SetColor (GameController.Instance.defaultColor);
	}

    public void SetTextValue(string value) {
        text_value.text = value;
		// "*" changes only the shown text and keeps the old value. An empty string stores 0.
		if (value != "*") {
			this.value = int.Parse(value == string.Empty ? "0" : value);
		}
    }

	public void SetColor(Color color) {
		GetComponent<Image> ().color = color;
	}

	public void SetTextColor(Color color) {
		text_value.color = color;
	}

	public void SetFlagColors(Color color) {
		for (int i = 0; i < flag_texts.Length; i++) {
			flag_texts[i].color = color;
		}
	}

	/// <summary>
	/// index is 1-based, so index 1 writes flag_texts[0].
	/// </summary>
	public void SetFlagValue(int index, string value) {
		isFlag = true;
		text_value.text = string.Empty;
		flag_texts [index - 1].text = value;
	}

    public bool CheckFlagHasValue() {
        bool hasValue=false;
        for (int i = 0; i < flag_texts.Length; i++) {
            if (flag_texts[i].text != string.Empty) {
                hasValue = true;
            }
        }
        return hasValue;
    }

	public void CancleFlag() {
		text_value.text = string.Empty;
		isFlag = false;
		foreach (var item in flag_texts) {
			item.text=string.Empty;
		}
	}

	/// <summary>
	/// Returns a new array, so changing it leaves the cell's flag texts untouched.
	/// </summary>
	public string[] GetFlagValue() {
		string[] returnstrs = new string[flag_texts.Length];
		for (int i = 0; i < flag_texts.Length; i++) {
			returnstrs [i] = flag_texts [i].text;
		}
		return returnstrs;
	}

	// Use this for initialization
	void Start () {
		// Replaces any inspector-assigned flag_texts with the Text components found under
		// flagRoot.
		if (flagRoot != null) {
			flag_texts = flagRoot.GetComponentsInChildren<Text> ();
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
