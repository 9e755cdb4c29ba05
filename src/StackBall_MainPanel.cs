/*
 * Main menu. It shows the current level as "第N关" on each enable and starts music 1 in Start. The
 * set button opens the settings panel and play loads the game scene, each first playing sound 21.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 主界面UI
/// </summary>
public class StackBall_MainPanel : MonoBehaviour {
    /// <summary>
    /// 开始按钮
    /// </summary>
    public Button playBtn;
    /// <summary>
    /// 设置按钮
    /// </summary>
    public Button setBtn;
    /// <summary>
    /// 当前关卡
    /// </summary>
    public Text currentLvTxt;
    public Text coinsCount;
    public Text diamondCount;
    public GameObject SetPanel;
    /// <summary>
    /// 玩家记录文件
    /// </summary>
    private StackBall_GameData data;
    #region 基础回调方法

    private void OnEnable() {
        data = Singleton<StackBall_DataManager>.Instance.data;
        currentLvTxt.text = "第" + data.currentLv + "关";
    }
    /// <summary>
    /// Listeners are registered in Start, which runs once, so re-enabling the menu does not
    /// duplicate them.
    /// </summary>
    private void Start() {
        playBtn.onClick.AddListener(PlayBtnClick);
        setBtn.onClick.AddListener(SetBtnClick);
        AudioManager.Instance.PlayMusic(1, true);
    }
    private void Update() {
    }
    #endregion

    #region ui方法
    /// <summary>
    /// 设置按钮
    /// </summary>
    private void SetBtnClick() {
        AudioManager.Instance.PlaySound(21, 1);
        SetPanel.SetActive(true);
    }
    /// <summary>
    /// 开始游戏按钮
    /// </summary>
    private void PlayBtnClick() {
        AudioManager.Instance.PlaySound(21, 1);
        SceneManager.LoadScene("StackBall_GameScence");
    }

    #endregion
}
