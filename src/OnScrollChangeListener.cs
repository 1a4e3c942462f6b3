/*
 * Callbacks that receive the scroll position as x and y on change and in each drag phase.
 */
using UnityEngine;

/// <summary>
/// 滚动条监听
/// </summary>
public interface OnScrollChangeListener
{
    void OnScrollChange(float x,float y);
    void OnScrollDragBegin(float x,float y);
    void OnScrollDrag(float x,float y);
    void OnScrollDragEnd(float x,float y);
}
