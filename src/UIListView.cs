using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A vertical list in a ScrollRect (put it on the ScrollRect's object): items are copies of
/// itemPrefab under contentRect, stacked from the top. Drags and scrolling go to the
/// OnScrollChangeListener with the scrollRect's normalized position.
/// </summary>
public class UIListView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject itemPrefab;
    public RectTransform contentRect;
    public ScrollRect scrollRect;
    private List<GameObject> items = new List<GameObject>();
    private OnScrollChangeListener scrollListener;
    private bool autoAlign = true;

    public void Init()
    {
        scrollRect.onValueChanged.AddListener(delegate (Vector2 position)
        {
            if (scrollListener != null)
            {
                scrollListener.OnScrollChange(position.x, position.y);
            }
        });
    }

    /// <summary>
    /// Adds a copy of itemPrefab at index (-1: at the end). It is laid out at once when align is
    /// true or auto align is on; otherwise AlignVertical lays the list out.
    /// </summary>
    public GameObject AddItem(int index = -1, bool align = false)
    {
        GameObject item = Instantiate(itemPrefab);
        item.transform.SetParent(contentRect);
        item.transform.localScale = Vector3.one;
        item.SetActive(true);
        if (index < 0)
        {
            items.Add(item);
        }
        else
        {
            items.Insert(index, item);
            item.transform.SetSiblingIndex(index);
        }
        if (align || autoAlign)
        {
            AlignVertical(-1);
        }
        return item;
    }

    public void ClearItems()
    {
        foreach (GameObject item in items)
        {
            Destroy(item);
        }
        items.Clear();
        AlignVertical(-1);
    }

    public void RemoveItem(GameObject item)
    {
        items.Remove(item);
        Destroy(item);
        if (autoAlign)
        {
            AlignVertical(-1);
        }
    }

    public void SetOnScrollChangeListener(OnScrollChangeListener listener)
    {
        scrollListener = listener;
    }

    public void SetAutoAlign(bool autoAlign)
    {
        this.autoAlign = autoAlign;
    }

    /// <summary>
    /// Stacks the items from index on (-1: all of them) below each other and makes the content
    /// as tall as the items.
    /// </summary>
    public void AlignVertical(int index)
    {
        AlignVertical(0, index);
    }

    /// <summary>
    /// As AlignVertical(index), with extraHeight more room below the items.
    /// </summary>
    public void AlignVertical(float extraHeight, int index)
    {
        float y = 0;
        for (int i = 0; i < items.Count; i++)
        {
            RectTransform rect = items[i].GetComponent<RectTransform>();
            if (i >= index)
            {
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y);
            }
            y += rect.sizeDelta.y;
        }
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, y + extraHeight);
    }

    public void MoveEnd()
    {
        scrollRect.verticalNormalizedPosition = 0;
    }

    public void MoveTop()
    {
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (scrollListener != null)
        {
            scrollListener.OnScrollDragBegin(scrollRect.normalizedPosition.x, scrollRect.normalizedPosition.y);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (scrollListener != null)
        {
            scrollListener.OnScrollDrag(scrollRect.normalizedPosition.x, scrollRect.normalizedPosition.y);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (scrollListener != null)
        {
            scrollListener.OnScrollDragEnd(scrollRect.normalizedPosition.x, scrollRect.normalizedPosition.y);
        }
    }
}
