using UnityEngine;

/// <summary>
/// UI界面的观察者，改变UI界面进行注册
/// </summary>
public interface IUIObserver  {
	
	//当进行观察的时候，需要进行的操作
	void Refresh();

   
}
