/*
 * Returns a smashed or recycled floor to its prefab state. Awake records each piece's tag,
 * material colour, world position and rotation. Initial marks the floor used, then runs InitFloor
 * after 0.3 s when the player is alive, or at once otherwise. InitFloor moves the floor to the
 * origin, restores every piece, clears stains and despawns the floor to the "Floors" pool.
 */
using Timers;
using UnityEngine;

/// <summary>
/// 完成后的地面碰撞方法
/// </summary>
public class StackBall_FloorCol : MonoBehaviour {

    #region 私有变量

    /// <summary>
    /// 地面池
    /// </summary>
    private PathologicalGames.SpawnPool FloorPool;
    /// <summary>
    /// 初始化坐标
    /// </summary>
    public Vector3[] pos;
    /// <summary>
    /// 初始化颜色
    /// </summary>
    public Color[] colors;
    /// <summary>
    /// 初始化Tag
    /// </summary>
    public string[] tags;
    /// <summary>
    /// 初始化旋转
    /// </summary>
    public Quaternion[] quaternion;
    /// <summary>
    /// 初始化状态
    /// </summary>
    public bool isUsed;
    #endregion

    void Awake() {
        // The snapshot is taken when the object is created, so repainting and retagging done later
        // by the ground builder are undone on reset.
        pos = new Vector3[transform.childCount];
        quaternion = new Quaternion[transform.childCount];
        colors = new Color[transform.childCount];
        tags = new string[transform.childCount];
        for (int i = 0; i < transform.childCount; i++) {
            tags[i] = transform.GetChild(i).tag;
            colors[i] = transform.GetChild(i).GetComponent<MeshRenderer>().material.color;
            pos[i] = transform.GetChild(i).transform.position;
            quaternion[i] = transform.GetChild(i).transform.rotation;
        }
    }

    void Start() {
    }

    void Update() {
    }
    #region 初始化地面

    /// <summary>
    /// 初始化地面方法
    /// </summary>
    public void Initial(bool isPlayerAlive) {
        FloorPool = PathologicalGames.PoolManager.Pools["Floors"];
        // Used until InitFloor puts it back, so a smashed floor cannot score twice.
        isUsed = true;
        if (isPlayerAlive) {
            TimersManager.Instance.SetTimer(this, 0.3f, () => {
                InitFloor();
            });
        }
        else {
            InitFloor();
        }
    }
    /// <summary>
    /// 生成地面方法
    /// </summary>
    private void InitFloor() {
        // The floor goes back to the origin first, because the stored piece positions are world
        // coordinates.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.localScale = Vector3.one;
        isUsed = false;
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).tag = tags[i];
            transform.GetChild(i).GetComponent<MeshRenderer>().material.color = colors[i];
            transform.GetChild(i).transform.position = pos[i];
            transform.GetChild(i).transform.rotation = quaternion[i];
            // Pieces become kinematic, gravity-free solid colliders again, undoing what the smash
            // switched on.
            transform.GetChild(i).GetComponent<Rigidbody>().isKinematic = true;
            transform.GetChild(i).GetComponent<Rigidbody>().useGravity = false;
            transform.GetChild(i).GetComponent<MeshCollider>().isTrigger = false;
            // Each InitialParticles call moves the stain out of the piece, so childCount drops and
            // the loop ends; the stain's pending hide timer is cleared first so it does not fire
            // later.
            while (transform.GetChild(i).childCount > 0) {
                TimersManager.Instance.ClearTimer(transform.GetChild(i).GetChild(0).GetComponent<StackBall_ParticlesCtrl>().timer.Delegate());
                transform.GetChild(i).GetChild(0).GetComponent<StackBall_ParticlesCtrl>().InitialParticles();
            }
        } 
        if (FloorPool.IsSpawned(transform)) {
            FloorPool.Despawn(transform);
        }
    }
    #endregion
}
