using UnityEngine;


public enum PanelStatus
{
    /// <summary>
    /// 关闭对象
    /// </summary>
    Close,
    
    /// <summary>
    /// 显示对象
    /// </summary>
    Show
}
