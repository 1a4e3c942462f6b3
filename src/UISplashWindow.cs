/*
 * Splash-screen behaviour that makes sure a user is logged in, then loads the "main" scene
 * asynchronously after a 3-second delay. A stored user with a non-zero uid skips the network.
 * Otherwise the device id is posted to the login endpoint, and the reply is unpacked into
 * PlayerData.userinfo and passed to SetUserInfo. A failure shows a dialog whose OK quits the app.
 * Chart tables are initialized as soon as Login returns, without waiting for it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class UISplashWindow : MonoBehaviour
{

    public HWindowBase splashWindow;
    public Image imgSplash;

    AsyncOperation asy;
    public Color color2, color;

    public GameObject center;
    void Start()
    {

        Login();
      ChartManager.Instance.InitTables();

    }

    IEnumerator AsyncLoad()
    {

        asy = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("main");
        // Yielding the AsyncOperation resumes the coroutine only when the scene has finished
        // loading.
        yield return asy;
    }

    void Update()
    {

    }

    void Login()
    {


        if (PlayerData.GetUserInfo()!=null && PlayerData.GetUserInfo().uid != 0)
        {
            StartCoroutine(HTimer.Timing(3, delegate ()
            {
                StartCoroutine(AsyncLoad());
            }));
        }
        else
        {
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"), delegate (byte[] b)
            {

                // A reply of four bytes or fewer counts as a failed login, and dismissing the
                // dialog quits.
                if (b.Length <= 4)
                {
                    UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10139"), OnDialogOK: delegate ()
                    {
                        Application.Quit();
                    });
                }
                else
                {
                    MessageData m = MessageData.CreateMessage(b);

                    // The packet is unpacked into the existing userinfo object, which is then
                    // handed to SetUserInfo.
                    m.Pakcet2Object(PlayerData.userinfo);
                    PlayerData.SetUserInfo(PlayerData.userinfo);
                    Debug.Log(PlayerData.userinfo.nikename + " " + PlayerData.userinfo.phoneip + " " + PlayerData.userinfo.uid + " " + PlayerData.userinfo.avatar);
                    StartCoroutine(HTimer.Timing(3, delegate ()
                    {
                        StartCoroutine(AsyncLoad());
                    }));
                }




            }, delegate (string e)
            {
                UIDialog.Instance.ShowDialog(GameUtils.TransText("10094"), GameUtils.TransText("10140"), OnDialogOK: delegate ()
                {
                    Application.Quit();
                });
            },
                delegate ()
                {
                    Debug.Log("发送数据");
                    return SystemInfo.deviceUniqueIdentifier;

                });
        }
    }
}  
