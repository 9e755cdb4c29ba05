/*
 * Level-complete screen. On each enable it shows the level, the best score and this run's smashed
 * count from the data manager. The next button plays sound 21, restarts through
 * OnReStartGame(EndGameType.Win) and hides the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 完成面板UI方法
/// </summary>
public class StackBall_PassPanel : MonoBehaviour {
    /// <summary>
    /// 当前关卡UIText
    /// </summary>
    public Text currentLvTxt;
    /// <summary>
    /// 当前成绩
    /// </summary>
    public Text countTxt;
    /// <summary>
    /// 最高成绩
    /// </summary>
    public Text maxScoreTxt;
    /// <summary>
    /// 下一关按钮
    /// </summary>
    public Button nextBtn;
    /// <summary>
    /// 视频下一关按钮
    /// </summary>
    public Button videoNextBtn;
    /// <summary>
    /// 分享按钮
    /// </summary>
    public Button shareBtn;
    private StackBall_GameData data;
    #region 基础回调方法

    private void Awake() {
        // Registered in Awake, so once per panel; the video and share buttons get no listener
        // here.
        nextBtn.onClick.AddListener(StartNextGame);
    }
    private void OnEnable() {
        data = Singleton<StackBall_DataManager>.Instance.data;
        currentLvTxt.text = data.currentLv + "";
        maxScoreTxt.text = "最佳分数:" + data.maxScore;
        countTxt.text = Singleton<StackBall_DataManager>.Instance.currentCount + "";
    }
    #endregion

    #region ui方法

    private void StartNextGame() {
        AudioManager.Instance.PlaySound(21, 1);
        StackBall_GameManager.Instance.OnReStartGame(EndGameType.Win);
        gameObject.SetActive(false);
    }
    #endregion
}
