using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window: one per Canvas object, registered with HWindowManager. Display and Shut open and
/// close it (kept on the manager's window stack); its panels are the UIPanels below it.
/// </summary>
public class HWindowBase : MonoBehaviour
{
    /// <summary>
    /// DefaultDisplay: HWindowManager displays it at start; DefaultShut: hidden until displayed.
    /// </summary>
    public PanelDisplayType displayType = PanelDisplayType.DefaultShut;
    public WindowStatus status { get; private set; } = WindowStatus.Close;
    private bool created;
    private List<UIPanel> openPanels = new List<UIPanel>();

    protected virtual void Awake()
    {
        if (HWindowManager.Instance != null)
        {
            HWindowManager.Instance.Register(this);
        }
    }

    protected virtual void OnCreate()
    {
    }

    protected virtual void OnWindowEnable()
    {
    }

    protected virtual void OnWindowDisable()
    {
    }

    public virtual void Escape()
    {
        Shut();
    }

    public void Display()
    {
        if (status == WindowStatus.Display)
        {
            return;
        }
        status = WindowStatus.Display;
        gameObject.SetActive(true);
        HWindowManager.Instance.PushWindow(this);
        if (!created)
        {
            created = true;
            OnCreate();
        }
        foreach (UIPanel panel in GetPanels())
        {
            if (panel.displayType == PanelDisplayType.DefaultDisplay)
            {
                panel.Display();
            }
            else if (panel.status == PanelStatus.Close)
            {
                panel.gameObject.SetActive(false);
            }
        }
        OnWindowEnable();
    }

    public void Shut()
    {
        if (status == WindowStatus.Close)
        {
            return;
        }
        status = WindowStatus.Close;
        HWindowManager.Instance.RemoveWindow(this);
        foreach (UIPanel panel in openPanels.ToArray())
        {
            panel.Shut();
        }
        OnWindowDisable();
        gameObject.SetActive(false);
    }

    public void OpenPanel(string name)
    {
        GetChildPanel(name).Display();
    }

    /// <summary>
    /// The panel below this window whose object has the given name, open or not.
    /// </summary>
    public UIPanel GetChildPanel(string name)
    {
        foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
        {
            if (panel.name == name)
            {
                return panel;
            }
        }
        return null;
    }

    /// <summary>
    /// The most recently opened panel that is still open, or null.
    /// </summary>
    public UIPanel PeekPanel()
    {
        return openPanels.Count > 0 ? openPanels[openPanels.Count - 1] : null;
    }

    public int GetActiveChildCount()
    {
        return openPanels.Count;
    }

    public int GetExistChildCount()
    {
        return GetPanels().Count;
    }

    /// <summary>
    /// Refreshes every open panel.
    /// </summary>
    public void DoRefresh()
    {
        foreach (UIPanel panel in openPanels.ToArray())
        {
            panel.Refresh();
        }
    }

    /// <summary>
    /// Displays the named window over this one; this one stays open below it.
    /// </summary>
    public void StartUpWindow(string name)
    {
        HWindowManager.Instance.GetWindow(name).Display();
    }

    internal void AddOpenPanel(UIPanel panel)
    {
        openPanels.Remove(panel);
        openPanels.Add(panel);
    }

    internal void RemoveOpenPanel(UIPanel panel)
    {
        openPanels.Remove(panel);
    }

    private List<UIPanel> GetPanels()
    {
        List<UIPanel> panels = new List<UIPanel>();
        foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
        {
            if (panel.windowParent == this)
            {
                panels.Add(panel);
            }
        }
        return panels;
    }
}
