/*
 * Subscribes OnShareSuccess and OnShareCancel to GJCNativeShare.Instance when the component
 * starts, so the native share window reports back through them, passing the platform name as a
 * string.
 */
using UnityEngine;

public class IosTest : MonoBehaviour {
	public Texture2D textureQrCode;
	/// <summary>
	/// Assigning with = replaces any handler already set on the shared instance rather than adding
	/// to it.
	/// </summary>
	void Start () 
	{
		//Calls when we successfully share in mobile native
		GJCNativeShare.Instance.onShareSuccess = OnShareSuccess;

		//Calls when we cancels the sharing window in mobile native
		GJCNativeShare.Instance.onShareCancel = OnShareCancel;
	}

	/// <summary>
	/// When open native share window for mobile platform
	/// </summary>
	/// <param name="platform">String that represents the name of the platform</param>
	void OnShareSuccess(string platform)
	{
	}

	/// <summary>
	/// When share window is cancels for mobile platform
	/// </summary>
	/// <param name="platform">String that represents the name of the platform</param>
	void OnShareCancel(string platform)
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void InitCocoSdk()
	{
	}
	
	public void ShowYomobAD()
	{
	}
	
	public void XiaomiLogin()
	{
	}
	
	public void ShowVideoAD()
	{
	}
	public void ShowBannerAD()
	{
	}
	
	public void CloseBannerAD()
	{
	}
	
	public void CocoOneEvent()
	{
	}
	
	public void CocoOnEventBegin()
	{
	}
	
	public void CocoOnEventEnd()
	{
	}
	
	public void CocoOnEventDuration()
    {
    }
}
