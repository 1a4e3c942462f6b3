using UnityEngine;

/// <summary>
/// 针对UI主题功能的抽象接口
/// </summary>
public interface IUISubject  {

	//注册观察者
	void RegisterUIObserver(string name,IUIObserver uiobserver);

	//移除观察者
	void RemoveUIObserver(string name);

	//通知观察者
	void NotifayUIObserver();
}
