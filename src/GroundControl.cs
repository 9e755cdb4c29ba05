/*
 * Builds and spins the level's tower of stacked floors. InitFloors spawns stackNum copies of a
 * per-level stack prefab from the "Floors" pool as children, each 0.5 lower and turned 3° further,
 * paints them and recolours a random subset. Update turns the whole tower, and RecyclingFloors
 * sends the floors back to be reset. Floors start at child index 1, so both the recolouring and
 * the recycling skip child 0.
 */
using DG.Tweening;
using welvabex;
using PathologicalGames;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地面控制类
/// </summary>
public class GroundControl : MonoSingleton<GroundControl> {
    /// <summary>
    /// 地面结束特效
    /// </summary>
    public ParticleSystem caidai;
    public string currentFloorID;

    /// <summary>
    /// 地面物体
    /// </summary>
    public Transform ground;

    #region 私有变量

    /// <summary>
    /// 地面移动速度
    /// </summary>
    public float speed = 55;

    /// <summary>
    /// 地面层数
    /// </summary>
    public int stackNum = 150;

    /// <summary>
    /// 改变颜色层数
    /// </summary>
    public int changeStackNum = 10;
    private float height;
    private float angle;

    private Transform poolManager;
    private string stackName;
    private int index;
    private List<GameObject> floors = new List<GameObject>();
    public Material[] materials;
    public Image imgBg;
    #endregion;

    private StackBall_GameData data;
    #region 基础回调方法

    protected override void Init() {
        InitFloors();
        // With 150 floors stepping down 0.5 each, height ends at -75, one step below the lowest
        // floor at -74.5.
        ground.position = new Vector3(0, height, 0);
        AudioManager.Instance.PlayMusic(2, true);
    }
    void Update() {
        transform.Rotate(Vector3.up * speed * Time.deltaTime);
    }

    #endregion
    #region 生成地面

    /// <summary>
    /// 生成地面方法
    /// </summary>
    public void InitFloors() {
        data = Singleton<StackBall_DataManager>.Instance.ReadJsonData();
        // The stack prefab name is saved per level in PlayerPrefs, so replaying a level rebuilds
        // the same shape while the background and colour index are re-rolled on every call.
        if (PlayerPrefs.HasKey("currentLvStack" + data.currentLv)) {
            stackName = PlayerPrefs.GetString("currentLvStack" + data.currentLv);
        }
        else {
            // Integer Random.Range excludes its upper bound, so the name is Stack_1 to Stack_9.
            stackName = "Stack_" + Random.Range(1, 10);
            PlayerPrefs.SetString("currentLvStack" + data.currentLv, stackName);
        }
        // Index 1 to 5 picks both the background sprite and the floor colour, so materials needs
        // at least six entries, with slot 0 being the black material.
        index = Random.Range(1, 6);
        imgBg.sprite = Resources.Load<Sprite>("Prefabs/BJ/bg" + index);
        caidai.Stop();
        height = 0;
        angle = 0;
        for (int i = 0; i < stackNum; i++) {
            Transform floor = PoolManager.Pools["Floors"].Spawn(stackName);
            floor.name = "Floor" + i;
            floor.parent = transform;
            floor.position = new Vector3(0, height, 0);
            floor.rotation = Quaternion.Euler(0, angle, 0);
            height -= 0.5f;
            angle -= 3f;
            foreach (Transform tran in floor.transform) {
                if (tran.tag == "black") {
                    tran.GetComponent<MeshRenderer>().material = materials[0];
                }
                else {
                    tran.GetComponent<MeshRenderer>().material = materials[index];
                }
            }
        }
        // The returned values are used as floor numbers and read as child i + 1, because child 0
        // is not a floor.
        List<int> floorNum = TitleData.RandomNum(changeStackNum, stackNum);
        foreach (int i in floorNum) {
            // The first argument is how many pieces to blacken, e.g. 0 to 6 for a floor of 8
            // pieces; every piece is painted and tagged "color" before the chosen ones are set
            // back to black.
            List<int> num = TitleData.RandomNum(Random.Range(0, transform.GetChild(i + 1).childCount - 1), transform.GetChild(i + 1).childCount);
            for (int j = 0; j < transform.GetChild(i + 1).childCount; j++) {
                transform.GetChild(i + 1).GetChild(j).GetComponent<MeshRenderer>().material = materials[index];
                transform.GetChild(i + 1).GetChild(j).tag = "color";
            }
            foreach (int j in num) {
                transform.GetChild(i + 1).GetChild(j).GetComponent<MeshRenderer>().material = materials[0];
                transform.GetChild(i + 1).GetChild(j).tag = "black";
            }
        }
    }
    #endregion
    #region 回收地面

    /// <summary>
    /// 回收地面方法
    /// </summary>
    public void RecyclingFloors() {
        // Each pass resets GetChild(1) at once with Initial(false) and moves it under PoolManager,
        // which shifts the next floor into index 1; the loop stops when only child 0 remains.
        while (transform.childCount > 1) {
            transform.GetChild(1).GetComponent<StackBall_FloorCol>().Initial(false);
            transform.GetChild(1).gameObject.name = "Floor";
            transform.GetChild(1).SetParent(GameObject.Find("PoolManager").transform);
        }
    }
    #endregion

    /// <summary>
    /// Expects at least eight hex digits in RRGGBBAA order, since Substring throws on shorter
    /// strings. For "FF800040": r = 1, g = 128/255 ≈ 0.502, b = 0, a = 64/255 ≈ 0.251.
    /// </summary>
    public Color HexToColor(string hex) {
        //十六进制转换成Color  
        byte br = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte ba = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);

        float r = br / 255f;
        float g = bg / 255f;
        float b = bb / 255f;
        float alpha = ba / 255f;

        return new Color(r, g, b, alpha);
    }
    protected override void UnInit() {
    }
}
