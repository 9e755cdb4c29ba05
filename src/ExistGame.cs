/*
 * On Android, the back key (read as Escape) opens the GaltaBex exit dialog, whose callback quits
 * the application only when the player confirms.
 */
using UnityEngine;
using lygame;

public class ExistGame : MonoBehaviour
{
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            OnGameExit();
        }
    }

    public void OnGameExit()
        {
            //此接口是实现智能SDK内置的退出框，
            //此操作回调之后游戏开发者需要关闭游戏，SDK不会执行关闭操作
            GaltaBex.openExitGame(delegate (bool isConfirmExit)
            {

                if (isConfirmExit)//点击确认退出游戏
                {
                    Application.Quit();
                }
            });
        }
}
