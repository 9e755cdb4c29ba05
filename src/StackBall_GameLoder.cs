/*
 * Boot object that forces portrait, persists across scenes and initializes the SDK. It turns off
 * vsync with a 120 fps target, registers a default guest rank profile, and loads the game scene
 * 0.3 seconds later.
 */
using lygame;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StackBall_GameLoder : MonoBehaviour
{
    float delay = .3f;
    void Awake()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        //初始化
        DontDestroyOnLoad(this);
        // Init runs whether or not the signature check passes; the result only decides between a
        // log line and a toast.
        if (GaltaBex.checkSignature())
        {
            Init();
            print("SDK 初始化");
        }
        else
        {
            Init();
            //初始化失败
            GaltaBex.showToast("签名无效");
        }
        Invoke("LoadNextScence", delay);

    }
    private void Start()
    {

    }

    private void Init()
    {
        SdkLoader.init();
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 120;
        InitRank();
    }

    void LoadNextScence()
    {

        SceneManager.LoadScene("StackBall_GameScence");
    }


    void InitRank()
    {

        var myInfo = new UserInfo();
        // Random.Range excludes the upper bound for ints, giving suffixes 1000 to 9998.
        myInfo.userName = "游客" + UnityEngine.Random.Range(1000, 9999);
        myInfo.sex = 1;
        myInfo.headImgUrl = "" + 1;
        myInfo.score_all = "" + 0;
        myInfo.score_week = "" + 0;

        GameRank.setDefaultUserInfo("ytdd2", myInfo);
    }

    IEnumerator UpdateRankInfoDelay()
    {
        yield return new WaitForSeconds(60);
        InitRank();
    }


    void Update()
      {

      }
  
}
