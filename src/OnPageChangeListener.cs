/*
 * Callbacks for page movement with its offset, and for the final page index.
 */
using UnityEngine;

/// <summary>
/// 页面放生改变调动，界面元素
/// </summary>
public interface OnPageChangeListener
{
    void OnPageMoveEnd(int position);
    void OnPageMove(int postion, Vector2 value);
}
