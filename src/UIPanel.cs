using UnityEngine;

/// <summary>
/// A panel inside a window (the nearest HWindowBase above it). Display and Shut open and close
/// it; subclasses hook OnCreate (once, before the first display), OnDisplay, OnShut, OnRefersh.
/// </summary>
public class UIPanel : MonoBehaviour
{
    /// <summary>
    /// DefaultDisplay: shown whenever its window is displayed; DefaultShut: hidden until opened.
    /// </summary>
    public PanelDisplayType displayType = PanelDisplayType.DefaultShut;
    /// <summary>
    /// Base: part of its window's base layer (the keyboard under a board); it opens and closes
    /// like any panel but never stands on the window's panel stack, so Escape passes it by.
    /// </summary>
    public DisplayMode displayMode = DisplayMode.Default;
    public PanelStatus status { get; private set; }
    private bool created;
    private IUIPanelListener panelListener;

    public HWindowBase windowParent
    {
        get
        {
            Transform parent = transform.parent;
            while (parent.GetComponent<HWindowBase>() == null)
            {
                parent = parent.parent;
            }
            return parent.GetComponent<HWindowBase>();
        }
    }

    protected virtual void OnCreate()
    {
    }

    protected virtual void OnDisplay()
    {
    }

    public virtual void OnShut()
    {
    }

    public virtual void OnRefersh()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Escape()
    {
        Shut();
    }

    public void Display()
    {
        if (status == PanelStatus.Show)
        {
            return;
        }
        status = PanelStatus.Show;
        gameObject.SetActive(true);
        if (displayMode != DisplayMode.Base)
        {
            windowParent.AddOpenPanel(this);
        }
        if (!created)
        {
            created = true;
            OnCreate();
        }
        OnDisplay();
        if (panelListener != null)
        {
            panelListener.OnPanelDisplay();
        }
    }

    public void Shut()
    {
        if (status == PanelStatus.Close)
        {
            return;
        }
        status = PanelStatus.Close;
        windowParent.RemoveOpenPanel(this);
        gameObject.SetActive(false);
        OnShut();
        if (panelListener != null)
        {
            panelListener.OnPanelShut();
        }
    }

    public void Refresh()
    {
        OnRefersh();
        if (panelListener != null)
        {
            panelListener.OnPanelRefersh();
        }
    }

    public void SetPanelListener(IUIPanelListener listener)
    {
        panelListener = listener;
    }
}
