using UnityEngine;
/// <summary>
/// 存储UI面板的类型
/// </summary>
public enum PanelType
{
    /// <summary>
    /// 默认类型
    /// </summary>
    Default,
    /// <summary>
    /// 显示这个面板，把其他面板设置非激活状态
    /// </summary>
    SingleTop,
    /// <summary>
    /// 在弹出这个面板是把此面板下面所有界面设置为非激活状态
    /// </summary>
    SingleBack,
    /// <summary>
    /// 把父窗体设置为非激活状态
    /// </summary>
    Base
}
