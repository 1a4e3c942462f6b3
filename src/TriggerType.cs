/*
 * Tells triggers fired by entering apart from those fired by clicking.
 */
using UnityEngine;

public enum TriggerType  {

    EnterTrigger, ClickTrigger
}
