/*
 * Main window that holds a reference to the challenge panel. Enabling it runs only the base
 * behavior.
 */
using DG.Tweening;
using UnityEngine;
public class UIMainWindow : HWindowBase
{
    public UIPanelChallange upc;
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
    }
}
