using Timers;
using UnityEngine;

/// <summary>
/// 碰撞表面的水渍效果
/// </summary>
public class StackBall_ParticlesCtrl : MonoBehaviour {

    #region 私有变量

    /// <summary>
    /// 隐藏时间
    /// </summary>
    public float hideTime;
    public Timer timer;
    /// <summary>
    /// 物体颜色
    /// </summary>
    Color color;
    /// <summary>
    /// 初始颜色
    /// </summary>
    Color startColor;

    #endregion

    void Awake() {
        startColor = GetComponent<MeshRenderer>().material.color;
    }
    /// <summary>
    /// The fade always starts from the colour the material had when the stain was made, so a reused
    /// stain is not fainter.
    /// </summary>
    void OnEnable() {
        color = startColor;
        // The timer is kept so StackBall_FloorCol can cancel it when it returns the stain early.
        timer = TimersManager.Instance.SetTimer(this, hideTime, () => {
            InitialParticles();
        });
    }
    void Update() {
        // Alpha drops 0.2 per second, so only about 0.3 of it is gone by the time hideTime reaches
        // 1.5 s.
        color.a -= 0.2f * Time.deltaTime;
        GetComponent<MeshRenderer>().material.color = color;
    }
    #region 回收物体

    /// <summary>
    /// 回收物体方法
    /// </summary>
    public void InitialParticles() {
        // Reparents first, so a floor that is still looping over its children sees this stain
        // leave.
        transform.SetParent(GameObject.Find("ParticlesPool").transform);
        PathologicalGames.SpawnPool particlesPool = PathologicalGames.PoolManager.Pools["Particles"];
        if (particlesPool.IsSpawned(transform)) {
            particlesPool.Despawn(transform);
        }
    }
    #endregion
}
