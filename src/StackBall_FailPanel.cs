/*
 * Fail screen. Each time it is shown, it fills both current-level labels and the next-level label,
 * and copies the game panel's progress fill. The back and again buttons both play sound 21,
 * restart through OnReStartGame(EndGameType.Fail) and hide the panel; help only plays the sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 失败面板UI
/// </summary>
public class StackBall_FailPanel : MonoBehaviour {
    /// <summary>
    /// 当前关卡
    /// </summary>
    public Text txtCurrentLv1;
    /// <summary>
    /// 当前关卡
    /// </summary>
    public Text txtCurrentLv2;
    /// <summary>
    /// 下一关
    /// </summary>
    public Text txtNextLv;
    /// <summary>
    /// 进度条
    /// </summary>
    public Image imgLvSld;
    /// <summary>
    /// 返回
    /// </summary>
    public Button backBtn;
    /// <summary>
    /// 再来一次
    /// </summary>
    public Button againBtn;
    /// <summary>
    /// 帮助
    /// </summary>
    public Button helpBtn;

    private StackBall_GameData data;
    #region 基础回调方法

    private void OnEnable() {
        // Reads the manager's in-memory data instead of reloading JSON, so the labels show the
        // level as it currently stands.
        data = Singleton<StackBall_DataManager>.Instance.data;
        txtCurrentLv1.text = data.currentLv + "";
        txtCurrentLv2.text = data.currentLv + "";
        txtNextLv.text = (data.currentLv + 1) + "";
        imgLvSld.fillAmount = StackBall_GamePanel.Instance.imgLvSld.fillAmount;
    }
    void Start() {
        // Listeners are added in Start, which runs once per object, so re-enabling the panel does
        // not stack handlers.
        backBtn.onClick.AddListener(BackBtnClick);
        againBtn.onClick.AddListener(AgainBtnClick);
        helpBtn.onClick.AddListener(HelpBtnClick);
    }

    void Update() {
    }

    #endregion

    #region ui方法
    private void BackBtnClick() {
        AudioManager.Instance.PlaySound(21, 1);
        StackBall_GameManager.Instance.OnReStartGame(EndGameType.Fail);
        gameObject.SetActive(false);
    }
    private void AgainBtnClick() {
        AudioManager.Instance.PlaySound(21, 1);
        StackBall_GameManager.Instance.OnReStartGame(EndGameType.Fail);
        gameObject.SetActive(false);
    }
    private void HelpBtnClick() {
        AudioManager.Instance.PlaySound(21, 1);
    }

    #endregion
}
