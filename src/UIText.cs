using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the text table entry textId on the Text of its object, in the current language; kept
/// in ChartManager.uITexts so a language change can update it.
/// </summary>
public class UIText : MonoBehaviour
{
    public string textId;

    void Awake()
    {
        ChartManager.uITexts.Add(this);
    }

    void Start()
    {
        UpdateContent();
    }

    void OnDestroy()
    {
        ChartManager.uITexts.Remove(this);
    }

    public void UpdateContent()
    {
        GetComponent<Text>().text = ChartManager.Instance.GetTextByID(textId);
    }
}
