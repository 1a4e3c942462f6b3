using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the HUIToggles below it radio buttons: one is on at a time, and the index of the one
/// selected goes to the action given to SetToggleSelect.
/// </summary>
public class UIToggleRoot : MonoBehaviour
{
    private List<HUIToggle> toggles;
    private int current = -1;
    private Action<int> onSelect;

    public void SetToggleSelect(Action<int> onSelect)
    {
        this.onSelect = onSelect;
        CollectToggles();
    }

    public void SelectToggle(int index)
    {
        CollectToggles();
        current = index;
        for (int i = 0; i < toggles.Count; i++)
        {
            toggles[i].isOn = i == index;
        }
        if (onSelect != null)
        {
            onSelect(index);
        }
    }

    private void CollectToggles()
    {
        if (toggles != null)
        {
            return;
        }
        toggles = new List<HUIToggle>(GetComponentsInChildren<HUIToggle>(true));
        for (int i = 0; i < toggles.Count; i++)
        {
            int index = i;
            toggles[i].onValueChanged.AddListener(delegate (bool isOn)
            {
                OnToggleChanged(index, isOn);
            });
        }
    }

    private void OnToggleChanged(int index, bool isOn)
    {
        if (isOn && index != current)
        {
            SelectToggle(index);
        }
        else if (!isOn && index == current)
        {
            // The selected radio button stays on when clicked again.
            toggles[index].isOn = true;
        }
    }
}
