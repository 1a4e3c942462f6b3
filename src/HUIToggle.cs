using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// An on/off toggle: a click flips isOn; graphic shows isOn, and a change is reported
/// through onValueChanged.
/// </summary>
public class HUIToggle : MonoBehaviour, IPointerClickHandler
{
    public class ToggleEvent : UnityEvent<bool>
    {
    }

    public GameObject graphic;
    public ToggleEvent onValueChanged = new ToggleEvent();
    private bool on;

    public bool isOn
    {
        get
        {
            return on;
        }
        set
        {
            graphic.SetActive(value);
            if (on == value)
            {
                return;
            }
            on = value;
            onValueChanged.Invoke(on);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        isOn = !isOn;
    }
}
