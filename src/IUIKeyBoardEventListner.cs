using UnityEngine;

/// <summary>
/// the event should to be realized of the  interface    
/// </summary>
public  interface IUIKeyBoardEventListner {

    /// <summary>
    /// the parent object is the key clicked the event for
    /// </summary>
    /// <param name="key"></param>
    void OnItemParentClick(UIKey key);

}
