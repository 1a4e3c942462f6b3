/*
 * Collects every HWindowBase below this object, inactive ones included, and keeps a stack of open
 * windows that HWindowBase updates through PushWindow and RemoveWindow. On Start it displays the
 * DefaultDisplay windows and deactivates the others that are still closed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows every window below it (inactive ones included) and the stack of open windows.
/// </summary>
public class HWindowManager : MonoBehaviour
{
    public static HWindowManager Instance;
    private List<HWindowBase> windows = new List<HWindowBase>();
    private List<HWindowBase> windowStack = new List<HWindowBase>();

    void Awake()
    {
        Instance = this;
        // Windows whose own Awake ran before Instance was set could not register themselves;
        // collecting the children here catches them.
        RegisterChildren();
    }

    void Start()
    {
        // Collecting again finds windows added since Awake; Register ignores duplicates.
        RegisterChildren();
        // Iterates a copy, so the window list can change during the loop.
        foreach (HWindowBase window in windows.ToArray())
        {
            if (window.displayType == PanelDisplayType.DefaultDisplay)
            {
                window.Display();
            }
            else if (window.status == WindowStatus.Close)
            {
                window.gameObject.SetActive(false);
            }
        }
    }

    public void Register(HWindowBase window)
    {
        if (!windows.Contains(window))
        {
            windows.Add(window);
        }
    }

    public HWindowBase GetWindow(string name)
    {
        return windows.Find(window => window.name == name);
    }

    /// <summary>
    /// The most recently displayed window that is still open, or null.
    /// </summary>
    public HWindowBase PeekWindow()
    {
        return windowStack.Count > 0 ? windowStack[windowStack.Count - 1] : null;
    }

    public int GetActiveWindowCount()
    {
        return windowStack.Count;
    }

    internal void PushWindow(HWindowBase window)
    {
        // Removing first keeps each window on the stack at most once and moves a window shown
        // again to the top.
        windowStack.Remove(window);
        windowStack.Add(window);
    }

    internal void RemoveWindow(HWindowBase window)
    {
        windowStack.Remove(window);
    }

    private void RegisterChildren()
    {
        foreach (HWindowBase window in GetComponentsInChildren<HWindowBase>(true))
        {
            Register(window);
        }
    }
}
