/*
 * Shows frames per second measured over real time in steps of updateInterval; the text is
 * rewritten every frame, but the value only changes when a step completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
	/// <summary>
	/// 显示帧率control
	/// </summary>
	public Text text;
	/// <summary>
	/// 刷新时间间隔
	/// </summary>
	public float updateInterval=0.5f;

	/// <summary>
	/// 最后一次刷新时间
	/// </summary>
	double lastInterval;
	/// <summary>
	/// 一段时间刷新的帧数
	/// </summary>
	int frames;
	/// <summary>
	/// 当前帧率
	/// </summary>
	float currFPS;


	void Start()
	{
		//初始化变量
		lastInterval=Time.realtimeSinceStartup;//获取从游戏开始到当前刷新的时间
		frames=0;
	}


	void Update()
	{
		++frames;//统计当前间隔刷新的帧率

		float timeNow = Time.realtimeSinceStartup;//获取当前时间

		if(timeNow>lastInterval+updateInterval)//如果超过间隔时间
		{   //刷新计算帧率
			// For example, 31 frames counted over 0.52 s gives 59.62.
			currFPS=(float)(frames/(timeNow-lastInterval));
			//重置变量
			frames=0;
			lastInterval=timeNow;
		}
		//帧率的text显示内容
		text.text = "FPS:"+currFPS.ToString ("f2");

	}
}
