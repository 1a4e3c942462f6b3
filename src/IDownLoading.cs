/*
 * Callbacks for download progress (current against total), completion, and errors.
 */
using UnityEngine;

/// <summary>
/// 下载进度监听
/// </summary>
public interface IDownLoading
{
    void OnProgressChange(float current, float gross);
    void OnDownLoadComplete();
    void OnError(string error);
}
