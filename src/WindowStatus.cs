using UnityEngine;
/// <summary>
/// 界面的状态
/// </summary>
public enum WindowStatus
{
    Display,//显示

    Close//关闭
}
