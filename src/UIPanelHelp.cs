using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The help page: a title and a column of texts and images, each a copy of textTemplate or
/// imageTemplate put under contentRoot.
/// </summary>
public class UIPanelHelp : UIPanel
{
    public Text text_title;
    public Transform contentRoot;
    public Text textTemplate;
    public Image imageTemplate;
    private List<GameObject> contents = new List<GameObject>();

    public void ClearContent()
    {
        foreach (GameObject content in contents)
        {
            Destroy(content);
        }
        contents.Clear();
    }

    public void SetTitle(int textId)
    {
        SetTitle(GameUtils.TransText(textId + ""));
    }

    public void SetTitle(string title)
    {
        text_title.text = title;
    }

    /// <summary>
    /// Adds the text table entry textId; fontSize 0 keeps the template's size.
    /// </summary>
    public void AddText(int textId, int fontSize = 0)
    {
        AddText(GameUtils.TransText(textId + ""), fontSize);
    }

    /// <summary>
    /// Adds a text; fontSize 0 keeps the template's size.
    /// </summary>
    public void AddText(string content, int fontSize = 0)
    {
        Text text = AddContent(textTemplate.gameObject).GetComponent<Text>();
        text.text = content;
        if (fontSize > 0)
        {
            text.fontSize = fontSize;
        }
    }

    /// <summary>
    /// Adds an image at scale times the sprite's own size.
    /// </summary>
    public void AddImage(Sprite sprite, int scale)
    {
        Image image = AddContent(imageTemplate.gameObject).GetComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();
        RectTransform rect = image.GetComponent<RectTransform>();
        rect.sizeDelta = rect.sizeDelta * scale;
    }

    private GameObject AddContent(GameObject template)
    {
        GameObject content = Instantiate(template);
        content.transform.SetParent(contentRoot);
        content.transform.localScale = Vector3.one;
        content.SetActive(true);
        contents.Add(content);
        return content;
    }
}
