/*
 * Handles the player ball's collisions. Trigger contacts decide the outcome: coloured pieces of an
 * unused floor are smashed, and black pieces are smashed only while invincible, otherwise ending
 * the run. Touching the ground wins the level. Solid contacts bounce the ball at most once every
 * 0.2 s and leave a pooled water stain. A smash pulls the floor out of the tower, flings its
 * pieces and has StackBall_FloorCol reset it.
 */
using DG.Tweening;
using Timers;
using UnityEngine;

/// <summary>
/// 木球碰撞类
/// </summary>
public class StackBall_PlayerBall : MonoBehaviour {

    #region 私有变量

    /// <summary>
    /// 碰撞器
    /// </summary>
    public Rigidbody playerRigibody;
    /// <summary>
    /// 物理碰撞
    /// </summary>
    public Collider playerCollider;
    /// <summary>
    /// 限制相机移动的
    /// </summary>
    public bool isCamFollow = false;
    /// <summary>
    /// 无敌状态
    /// </summary>
    public bool isInvincible = false;
    /// <summary>
    /// 球移动速度
    /// </summary>
    public float playerVelocityY;
    /// <summary>
    /// 球离地面的高度
    /// </summary>
    public float playerHight = 0;
    /// <summary>
    /// 游戏是否结束
    /// </summary>
    public bool isGameOver = false;
    /// <summary>
    /// 结束特效
    /// </summary>
    public ParticleSystem caidai;
    /// <summary>
    /// 长按时间
    /// </summary>
    public float pressTime;
    /// <summary>
    /// 玩家是否移动
    /// </summary>
    public bool isMove;
    /// <summary>
    /// 击碎数量
    /// </summary>
    public int killCount;
    /// <summary>
    /// 移动击碎方块个数
    /// </summary>
    public int moveKillCount = 0;

    /// <summary>
    /// 水渍预设体
    /// </summary>
    Transform waterStain;
    /// <summary>
    /// 粒子预设体
    /// </summary>
    Transform particleParent;
    /// <summary>
    /// 底部粒子预设体
    /// </summary>
    ParticleSystem dibeiji;

    /// <summary>
    /// 死亡判断时间
    /// </summary>
    private float DeathJudgmentTime = 0.12f;

    /// <summary>
    /// Static, so the rising smash pitch is shared by every ball; each smashed floor adds 0.06,
    /// e.g. ten smashes starting from 1 give 1.6.
    /// </summary>
    public static float pitch = 1;
    #endregion
    private StackBall_GameData data;
    private float lastBounceTime;
    #region 基础回调方法

    void Awake() {
        playerRigibody = GetComponent<Rigidbody>();
        playerCollider = GetComponent<Collider>();
        dibeiji = transform.parent.Find("dibeiji").GetComponent<ParticleSystem>();
        data = Singleton<StackBall_DataManager>.Instance.ReadJsonData();
    }
    #region 玩家碰撞方法

    void OnTriggerEnter(Collider other) {
        if (other.tag == "color" && !other.transform.parent.GetComponent<StackBall_FloorCol>().isUsed) {
            DestroyFloors(other);
            killCount++;
            // killCount counts every smash, while moveKillCount counts only those made without
            // invincibility.
            if (!isInvincible) {
                moveKillCount++;
            }
        }
        else if (other.tag == "black" && !other.transform.parent.GetComponent<StackBall_FloorCol>().isUsed) {
            // Either the ball's own invincibility or BallControl's start invincibility lets the
            // ball smash black pieces.
            if (isInvincible || transform.parent.GetComponent<BallControl>().isStartInvincible) {
                DestroyFloors(other);
                killCount++;
            }
            else {
                // After at least one smash, a black piece does not end the run at once. The ball
                // is lifted 0.2, made solid and the floor pulses. After 0.12 s the run fails only
                // if BallControl still reports isPlaying; otherwise the ball falls with velocity
                // playerVelocityY − 2.
                if (killCount > 0) {
                    transform.position = new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z);
                    playerCollider.isTrigger = false;
                    PlayTweenToBig(other.transform.parent);
                    // More than 10 smashes, e.g. 11, shows the fly image's second child.
                    if (killCount > 10) {
                        StackBall_GamePanel.Instance.flyImg.SetActive(true);
                        StackBall_GamePanel.Instance.flyImg.transform.GetChild(1).gameObject.SetActive(true);
                    }
                    TimersManager.Instance.SetTimer(this, DeathJudgmentTime, () => {
                        if (transform.parent.GetComponent<BallControl>().isPlaying) {
                            _TriggerEvent(other);
                        }else {
                            playerRigibody.useGravity = true;
                            playerRigibody.velocity = new Vector3(0, playerVelocityY - 2, 0);
                        }
                    });
                }
                else {
                    _TriggerEvent(other);
                }
            }
        }
        else if (other.tag == "Ground" && !isGameOver) {
            transform.position = new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z);
            playerCollider.isTrigger = false;
            playerRigibody.useGravity = true;
            isGameOver = true;
            AudioManager.Instance.PlaySound(15, 1);
            ///播放彩带动画
            caidai.Play();
            StackBall_GameManager.Instance.GameOver(EndGameType.Win);
        }

    }
    #endregion
    #region 玩家碰撞方法

    /// <summary>
    /// Every solid contact turns on camera following and records the height; touching the ground
    /// here also wins, unless the trigger path has already set isGameOver.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        isCamFollow = true;
        playerHight = transform.position.y;
        if (collision.gameObject.tag == "Ground") {
            if (!isGameOver) {
                caidai.Play();
                StackBall_GameManager.Instance.GameOver(EndGameType.Win);
                isGameOver = true;
            }
            playerCollider.isTrigger = false;
            playerRigibody.useGravity = true;
        }
        // Bounces are throttled to one per 0.2 s. The ball is placed 0.45 above the contact and
        // the stain 0.048 above it, e.g. a contact at y = −3 gives −2.55 and −2.952.
        if (Time.time - lastBounceTime > 0.2f) {
            ContactPoint contact = collision.contacts[0];  //取得碰撞点的数据
            Vector3 pos = new Vector3(contact.point.x, contact.point.y + 0.048f, contact.point.z);
            transform.position = new Vector3(transform.position.x, contact.point.y + 0.45f, transform.position.z);
            playerRigibody.velocity = new Vector3(0, playerVelocityY, 0);
            waterStain = PathologicalGames.PoolManager.Pools["Particles"].Spawn("waterStain");
            waterStain.localScale = new Vector3(0.8f, 0.8f, 0.3f);
            waterStain.rotation = Quaternion.Euler(new Vector3(90, 0, Random.Range(0, 360)));
            // The stain is parented to the hit piece so it moves with the tower, and
            // StackBall_FloorCol strips it off when the floor resets.
            waterStain.parent = collision.transform;
            waterStain.position = pos;
            // Switching the stain off and on forces OnEnable, which restarts the fade from full
            // colour and the hide timer even if the pooled stain was still active.
            waterStain.gameObject.SetActive(false);
            waterStain.gameObject.SetActive(true);
            dibeiji.transform.position = pos;
            dibeiji.Play();
            AudioManager.Instance.PlaySound(12, 1);
            if (data.isShake) {
                welvabex.LyGames.vibrate(10);
            }
            lastBounceTime = Time.time;
        }
    }
    #endregion

    #endregion
    #region 销毁表面地块

    /// <summary>
    /// 销毁表面地块
    /// </summary>
    /// <param name="other"></param>
    private void DestroyFloors(Collider other) {
        Singleton<StackBall_DataManager>.Instance.currentCount++;
        pitch += 0.06f;
        if (data.isShake) {
            welvabex.LyGames.vibrate(10);
        }
        other.transform.parent.name = "Floor";
        // Reparenting takes the floor out of the rotating tower, so it stops turning and is no
        // longer one of GroundControl's children.
        other.transform.parent.SetParent(GameObject.Find("PoolManager").transform);
        AudioManager.Instance.PlaySound(12, pitch);
        foreach (Transform item in other.transform.parent) {
            Vector3 dir = item.transform.position.x < 0 ? Vector3.left : Vector3.right;
            var _rigidbody = item.GetComponent<Rigidbody>();
            _rigidbody.isKinematic = false;
            item.GetComponent<MeshCollider>().isTrigger = true;
            _rigidbody.constraints = RigidbodyConstraints.None;
            // A piece at x < 0 gets velocity (−9, 9, 9) and any other piece (9, 9, 9), plus a
            // random integer spin of about ±600 per axis.
            _rigidbody.velocity = (Vector3.up + dir + Vector3.forward) * 9;
            _rigidbody.angularVelocity = new Vector3(Random.Range(-600, 600), Random.Range(-600, 600), Random.Range(-600, 600));
        }
        // The player is alive here, so the floor resets after the 0.3 s delay while its pieces are
        // still flying.
        other.transform.parent.GetComponent<StackBall_FloorCol>().Initial(true);
    }
    #endregion
    #region 触发回收事件

    /// <summary>
    /// 触发回收事件
    /// </summary>
    /// <param name="other"></param>
    public void _TriggerEvent(Collider other) {
        // Resets the combo and invincibility, and plays the break effect from the parent's second
        // child at the ball's position. It then reports a failed game and hides the ball.
        killCount = 0;
        transform.GetChild(2).GetChild(1).gameObject.SetActive(false);
        transform.parent.GetChild(1).position = transform.position;/// 碎片
        transform.parent.GetChild(1).GetChild(0).GetComponent<ParticleSystem>().Play(); /// 粒子碎片
        AudioManager.Instance.PlaySound(14, 1);
        isInvincible = false;
        StackBall_GameManager.Instance.GameOver(EndGameType.Fail);
        playerCollider.isTrigger = false;
        playerRigibody.useGravity = true;
        gameObject.SetActive(false);
    }
    #endregion
    #region 动画

    /// <summary>
    /// 方块震动效果
    /// </summary>
    /// <param name="floor"></param>
    public void PlayTweenToBig(Transform floor) {
        // Pulses the floor to 1.25 on x and z over 0.1 s, after which PlayTweenToSmall returns it
        // to 1 over 0.05 s.
        floor.DOScale(new Vector3(1.25f, 1, 1.25f), 0.1f).OnComplete(() => {
            PlayTweenToSmall(floor);
        });
    }
    /// <summary>
    /// 方块震动效果
    /// </summary>
    /// <param name="floor"></param>
    public void PlayTweenToSmall(Transform floor) {
        floor.DOScale(new Vector3(1f, 1, 1f), 0.05f);
    }

    #endregion
}
