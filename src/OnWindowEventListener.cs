/*
 * Callbacks for window creation, enabling, disabling and refresh.
 */
using UnityEngine;

public interface OnWindowEventListener{
  
    void OnCreateEvent();
    void OnWindowEanbleEvent();
    void OnWindowDisableEvent();
    void OnRefershEvent();
    
}
