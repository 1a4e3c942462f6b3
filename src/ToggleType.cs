/*
 * Selection kinds for toggles: checkbox, radio, or multiple items.
 */
using UnityEngine;

public enum ToggleType
{
    CheckBox,
    Radio,
    Multiterm
}
