/*
 * Callbacks for panel display, optionally with data, and for shut and refresh.
 */
using UnityEngine;


public interface IUIPanelListener  {

    void OnPanelDisplay();

    void OnPanelDisplay(object data);

    void OnPanelShut();

    void OnPanelRefersh();


}
