/*
 * In-game HUD singleton. OnEnable resets the score, level labels, progress bar and energy bar from
 * the saved JSON data and hides the fly image. Update then shows the fly image's first child once,
 * when progress reaches 0.7. The back button clears the run count and loads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
/// <summary>
/// 游戏面板控制
/// </summary>
public class StackBall_GamePanel : MonoSingleton<StackBall_GamePanel> {
    /// <summary>
    /// 当前分数
    /// </summary>
    public Text txtCurrentScore;
    /// <summary>
    /// 当前关卡
    /// </summary>
    public Text txtCurrentLv;
    /// <summary>
    /// 到达小鸡时的关卡
    /// </summary>
    public Text txtNextLv;
    /// <summary>
    /// 上一个关卡最高记录
    /// </summary>
    public Text txtMaxScore;
    /// <summary>
    /// 进度条条
    /// </summary>
    public GameObject imgSld;
    /// <summary>
    /// 范围子弹
    /// </summary>
    public GameObject imgStartTip;
    /// <summary>
    /// 水晶能量条
    /// </summary>
    public Image invincibleImg;
    /// <summary>
    /// 返回首页
    /// </summary>
    public Button backBtn;
    /// <summary>
    /// 记录进度条的时间
    /// </summary>
    public Image imgLvSld;
    public GameObject flyImg;

    bool isShowFlyImg = true;
    private StackBall_GameData data;
    bool isShow = true;
    #region 基础回调方法

    protected override void Init() {
        // Init runs from the singleton's Awake, so the back listener is added once per panel
        // object.
        backBtn.onClick.AddListener(BackMainScence);
    }
    private void OnEnable() {
        // Resetting the flag on each enable lets the 0.7 prompt appear once per run.
        isShowFlyImg = true;
        isShow = true;
        data = Singleton<StackBall_DataManager>.Instance.ReadJsonData();
        txtCurrentScore.text = 0 + "";
        txtCurrentLv.text = data.currentLv + "";
        txtNextLv.text = (data.currentLv + 1) + "";
        imgLvSld.fillAmount = 0;
        invincibleImg.fillAmount = 0;
        txtMaxScore.text = "最佳成绩:" + data.maxScore;
        flyImg.SetActive(false);
        flyImg.transform.GetChild(0).gameObject.SetActive(false);
        flyImg.transform.GetChild(1).gameObject.SetActive(false);
        flyImg.transform.GetChild(2).gameObject.SetActive(false);
    }

    void Update() {
        // The prompt is also skipped while flyImg is already active, e.g. after the ball has shown
        // child 1 for more than 10 smashes.
        if (imgLvSld.fillAmount >= 0.7 && flyImg.active == false && isShowFlyImg) {
            flyImg.SetActive(true);
            flyImg.transform.GetChild(0).gameObject.SetActive(true);
            isShowFlyImg = false;
        }
    }
    #endregion
    #region ui方法

    /// <summary>
    /// 返回主场景
    /// </summary>
    private void BackMainScence() {
        AudioManager.Instance.PlaySound(21, 1);
        // The count is cleared before loading so that the next game starts at 0.
        Singleton<StackBall_DataManager>.Instance.currentCount = 0;
        SceneManager.LoadScene("StackBall_MainScence");
    }
    #endregion

    protected override void UnInit() {
    }
}
