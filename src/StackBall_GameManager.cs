/*
 * Routes end-of-level flow between the panels, the save data and the ball. GameOver records the
 * best score, shows the pass, revive or fail panel, saves, and stops the held fall. OnReStartGame
 * rebuilds floors and ball for the next or repeated level. OnRiviveGame continues in place, and
 * OnEndGame saves before leaving.
 */
using UnityEngine;

public class StackBall_GameManager : MonoSingleton<StackBall_GameManager>
{
    private StackBall_GameData data;
    public GameObject GamePanel;
    public GameObject RivivePanel;
    public GameObject FailPanel;
    public GameObject PassPanel;
    public GameObject player_ball;
    public bool isAds = false;

    protected override void Init()
    {
        // A separate object read from disk; it becomes the manager's data only when GameOver or
        // OnEndGame assigns it.
        data = Singleton<StackBall_DataManager>.Instance.ReadJsonData();
    }

    /// <summary>
    ///  游戏结束
    /// </summary>
    /// <param name="type"></param>
    public void GameOver(EndGameType type)
    {
        GamePanel.SetActive(false);
        data.maxScore = Mathf.Max(data.maxScore, Singleton<StackBall_DataManager>.Instance.currentCount);
        // Assign first, because SaveByJson serializes the manager's data, not this copy, and the
        // panels shown below read the manager's data.
        Singleton<StackBall_DataManager>.Instance.data = data;

        switch (type)
        {
            case EndGameType.Win:
                PassPanel.SetActive(true);
                // The assignment above makes this the same object as the manager's data, so the
                // saved level is already the next one.
                data.currentLv += 1;
                break;
            case EndGameType.Fail:
                // isAds decides whether a failed level offers a revive or goes straight to the
                // fail panel.
                if (isAds)
                {
                    RivivePanel.SetActive(true);
                }
                else
                {
                    FailPanel.SetActive(true);
                }
                break;
            default:
                break;
        }
        Singleton<StackBall_DataManager>.Instance.SaveByJson();
        // Sets isPlaying directly rather than through OnButtonUp, which only stops FixedUpdate
        // from pushing the ball.
        player_ball.GetComponent<BallControl>().isPlaying = false;
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void OnReStartGame(EndGameType type)
    {
        MonoSingleton<GroundControl>.Instance.RecyclingFloors();
        // Only a Fail clears the score; after a Win it carries over into the next level.
        if (type != EndGameType.Win)
        {
            if (type == EndGameType.Fail)
            {
                Singleton<StackBall_DataManager>.Instance.currentCount = 0;
            }
        }
       // Floors are rebuilt after recycling, then InitData resets the ball, camera and charge
       // state.
       MonoSingleton<GroundControl>.Instance.InitFloors();
        player_ball.GetComponent<BallControl>().InitData();
        GamePanel.SetActive(true);

    }
    public void OnRiviveGame()
    {
        RivivePanel.SetActive(false);
        GamePanel.SetActive(true);
        player_ball.GetComponent<BallControl>().ResetData();
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void OnEndGame()
    {
        data.maxScore = Mathf.Max(data.maxScore, Singleton<StackBall_DataManager>.Instance.currentCount);
        Singleton<StackBall_DataManager>.Instance.currentCount = 0;
        Singleton<StackBall_DataManager>.Instance.data = data;
        Singleton<StackBall_DataManager>.Instance.SaveByJson();


    }



    protected override void UnInit()
    {

    }
}
