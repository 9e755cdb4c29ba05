/*
 * Drives the player ball's fall and the camera. While the button is held, the ball becomes a
 * gravity-free trigger pushed down at a clamped speed and the ground turns slowly; on release,
 * normal physics return. Blocks smashed during a hold (moveKillCount on StackBall_PlayerBall) fill
 * a bar, and once the count passes startInvincibleCount the ball becomes invincible for a set
 * time. FixedUpdate also refreshes the level progress bar and the score text. LateUpdate lowers
 * the camera toward the ball, and InitData or ResetData restore state for a new level or a revive.
 */
using DG.Tweening;
using UnityEngine;

/**
 * 球移动，加速
 */
public class BallControl : MonoBehaviour
{
    public Transform mainCam;                                   //摄像机
    public float camMoveSpeed;                                  //相机跟随球的速度
    /// <summary>
    /// Height kept between the camera and the ball height it tracks in LateUpdate.
    /// </summary>
    public float camPosOffset = 55f;                            //摄像机偏移量，决定相机与ground高度，默认为55;

    /// <summary>
    /// FixedUpdate clamps the vertical velocity of a held fall between MinVelocityY and this value,
    /// so with the defaults the ball falls at 5 to 8 units per second; this bound is the slower
    /// one.
    /// </summary>
    public float MaxVelocityY = -5;                             //球最大移动速度
    public float MinVelocityY = -8;                             //球最小移动速度

    public float Acceleration;                                  //加速度
    public float MinRotatingSpeed = 0.6f;                       //圆盘最小旋转速度
    private float invincibleTime = 0;                           //无敌时间
    /// <summary>
    /// The bar fill is moveKillCount divided by this, and invincibility starts once moveKillCount
    /// exceeds it, which is 21 kills with the default.
    /// </summary>
    public float startInvincibleCount = 20;                     //无敌触发杀球数
    public bool isPlaying = false;                              //是否直接落下的判断
   
    /// <summary>
    /// Copied from GroundControl's speed in Start and written back whenever the button is released
    /// or the level is reset.
    /// </summary>
    private float MaxRotatingSpeed = 0;                         //圆盘旋转速度==Ground Speed
    public bool isStartInvincible = false;                      //是否开启无敌
    private Vector3 mainCamStartPos = Vector3.zero;
   
    private Vector3 camPos; 
    private float sliderPercentage = 0;                         //滑动条百利比
    private float startPosY;
    private GameObject invincibleParticle;                      //无敌状态下的粒子特效
    private StackBall_PlayerBall playerBall;

    private void Start()
    {
        // Child 0 is the player ball; its starting height is the zero point of the level progress
        // bar.
        startPosY = transform.GetChild(0).position.y;
        playerBall = transform.GetChild(0).GetComponent<StackBall_PlayerBall>();
        invincibleParticle = transform.GetChild(0).GetChild(2).GetChild(1).gameObject;
        mainCamStartPos = mainCam.position;
        MaxRotatingSpeed = MonoSingleton<GroundControl>.Instance.speed;
        // InitData uses every reference cached above, so it has to run last.
        InitData();
    }
    public void OnButtonDown()
    {     
        //如果不是无敌状态下，且松开摁钮的时候的进度条不为0
        if (playerBall.moveKillCount != 0 && playerBall.isInvincible==false)
        {
            // Rebuilds the kill count from the bar, which decays while the button is up. For
            // example, a fill of 0.5 with the default of 20 resumes the charge at 10.
            sliderPercentage = MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount;
            //moveKillCount=已经杀死方块个数
            playerBall.moveKillCount = (int)(sliderPercentage * startInvincibleCount);
        }

        OnButtonDownLong(true);
        MonoSingleton<StackBall_GamePanel>.Instance.imgStartTip.SetActive(false);
        // While held, the ball ignores gravity and passes through blocks as a trigger; FixedUpdate
        // supplies its motion instead.
        playerBall.playerRigibody.drag = 0;
        playerBall.playerCollider.isTrigger = true;
        playerBall.playerRigibody.useGravity = false;
        // Switches LateUpdate to track the live ball position instead of playerHight.
        playerBall.isCamFollow = false;

    }

    public void OnButtonUp()
    {
        OnButtonDownLong(false);
        playerBall.killCount = 0;
        // Undoes each physics change made by OnButtonDown and restores the ground's full rotation
        // speed.
        playerBall.playerRigibody.drag = 1;
        playerBall.playerCollider.isTrigger = false;
        playerBall.playerRigibody.useGravity = true;
        playerBall.isCamFollow = true;
        MonoSingleton<GroundControl>.Instance.speed = MaxRotatingSpeed;
        StackBall_PlayerBall.pitch = 1;
    }

    void OnButtonDownLong(bool _isdown)
    {
        isPlaying = _isdown;
    }
    private void FixedUpdate()
    {
        if (isPlaying)
        {//按紐被按下
            // Set on every physics step while held; OnButtonUp puts the full speed back.
            MonoSingleton<GroundControl>.Instance.speed = MinRotatingSpeed;
            playerBall.playerRigibody.AddForce(Vector3.down * Acceleration, ForceMode.Acceleration);
            // Horizontal velocity is zeroed and vertical velocity kept in range. With the
            // defaults, -10 becomes -8 and -3 becomes -5.
            playerBall.playerRigibody.velocity = new Vector3(0, Mathf.Clamp(playerBall.playerRigibody.velocity.y, MinVelocityY, MaxVelocityY), 0);
            
            if (!playerBall.isInvincible)
            {//不是无敌
                // The bar appears only after more than three kills in a hold. startInvincibleCount
                // is a float, so 10 / 20 gives a fill of 0.5. invincibleTime grows here so the bar
                // has time left to drain after release.
                if (playerBall.moveKillCount > 3)
                {
                    MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(true);
                    MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = playerBall.moveKillCount / startInvincibleCount;
                    invincibleTime += Time.deltaTime;
                }
                //当砸下了20个方块进入无敌时间
                if (playerBall.moveKillCount > startInvincibleCount)
                {
                    // Starts invincibility at 2.5 seconds; the invincible block below drains
                    // invincibleTime from this value.
                    AudioManager.Instance.PlaySound(13);
                    MonoSingleton<StackBall_GamePanel>.Instance.flyImg.SetActive(true);
                    MonoSingleton<StackBall_GamePanel>.Instance.flyImg.transform.GetChild(2).gameObject.SetActive(true);
                    invincibleTime = 2.5f;
                    MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 1;
                    playerBall.isInvincible = true;
                }
            }

        }
        else if (!isPlaying)
        {
            //按紐已松开
            if (invincibleTime > 0.01f)
            {
                // Released with charge left: the timer drains and the bar shows it over 1.5
                // seconds, so the bar reads full only while at least 1.5 seconds remain.
                if (!playerBall.isInvincible)
                {
                    invincibleTime -= Time.deltaTime;
                    MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = invincibleTime / 1.5f;
                }
            }
            else
            {
                // Charge fully drained, so the next hold starts from zero kills.
                playerBall.moveKillCount = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(false);
            }
        }
        // Progress is the share of the drop from the start height to the ground covered so far.
        // For example, start 50, ground 0 and ball at 20 gives 30 / 50 = 0.6.
        MonoSingleton<StackBall_GamePanel>.Instance.imgLvSld.fillAmount = (startPosY - transform.GetChild(0).position.y) / (startPosY - MonoSingleton<GroundControl>.Instance.ground.position.y);
        MonoSingleton<StackBall_GamePanel>.Instance.txtCurrentScore.text = "" + Singleton<StackBall_DataManager>.Instance.currentCount;

        // Runs whether or not the button is held. Kills are cleared every step, so no new charge
        // builds while invincible. The bar shows time × 0.4, so 2.5 seconds is a full bar and 1.25
        // is half.
        if (playerBall.isInvincible)
        {
            playerBall.moveKillCount = 0;
            invincibleParticle.SetActive(true);
            invincibleTime -= Time.deltaTime;
            MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = invincibleTime * 0.4f;
            // During the last 0.6 seconds, child 1 of the slider is shown.
            if (invincibleTime <= 0.6f)
            {
                if (!MonoSingleton<StackBall_GamePanel>.Instance.imgSld.transform.GetChild(1).gameObject.active)
                {
                    MonoSingleton<StackBall_GamePanel>.Instance.imgSld.transform.GetChild(1).gameObject.SetActive(true);
                }
            }
            // Time is up: the timer is clamped to zero, the bar, its child and the particles are
            // hidden, and invincibility ends.
            if (invincibleTime <= 0)
            {
                invincibleTime = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 0;
                MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(false);
                MonoSingleton<StackBall_GamePanel>.Instance.imgSld.transform.GetChild(1).gameObject.SetActive(false);
                invincibleParticle.SetActive(false);
                playerBall.isInvincible = false;

            }
        }


    }

    private void LateUpdate()
    {
        // More than 59 units above the ground, the camera follows the ball; otherwise it is pinned
        // exactly 59 units above the ground.
        if (mainCam.position.y - MonoSingleton<GroundControl>.Instance.ground.position.y > 59)
        {
            if (playerBall.isCamFollow)
            {
                // The target never rises above the current camera height, so the camera only moves
                // down. For example, camera 100, offset 55 and ball 40 gives min(40, 45) + 55 =
                // 95.
                camPos = new Vector3(mainCam.position.x, Mathf.Min(playerBall.playerHight, mainCam.position.y - camPosOffset) + camPosOffset, mainCam.position.z);
            }
            else
            {
                camPos = new Vector3(mainCam.position.x, Mathf.Min(playerBall.transform.position.y, mainCam.position.y - camPosOffset) + camPosOffset, mainCam.position.z);
            }
            
            // camMoveSpeed is the fraction of the remaining distance covered each frame.
            mainCam.position = Vector3.Lerp(mainCam.position, camPos, camMoveSpeed);
        }
        else {
            mainCam.position = new Vector3(mainCam.position.x,
            MonoSingleton<GroundControl>.Instance.ground.position.y + 59, mainCam.position.z);
        }
            
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void InitData()
    {
        playerBall.isCamFollow = true;
        playerBall.playerRigibody.drag = 1;
        MonoSingleton<GroundControl>.Instance.speed = MaxRotatingSpeed;
        invincibleParticle.SetActive(false);
        // Centres the ball on this object; the camera returns to its recorded start position
        // below.
        playerBall.transform.localPosition = Vector3.zero;
        playerBall.isGameOver = false;

        playerBall.playerHight = 0;
        playerBall.killCount = 0;
        playerBall.moveKillCount = 0;
        StackBall_PlayerBall.pitch = 1;

        mainCam.position = mainCamStartPos;

        invincibleTime = 0;
        MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(false);
        MonoSingleton<StackBall_GamePanel>.Instance.imgStartTip.SetActive(true);
        // Reactivates the ball object in case it was deactivated.
        transform.GetChild(0).gameObject.SetActive(true);

    }
    /// <summary>
    /// 复活数据
    /// </summary>
    public void ResetData()
    {
        // Revives in place without moving the ball or camera. It starts a 2.5-second invincibility
        // that FixedUpdate counts down like an earned one.
        playerBall.playerRigibody.drag = 1;
        MonoSingleton<GroundControl>.Instance.speed = MaxRotatingSpeed;
        playerBall.gameObject.SetActive(true);
        playerBall.isInvincible = true;
        playerBall.killCount = 0;
        playerBall.moveKillCount = 0;
        StackBall_PlayerBall.pitch = 1;

        invincibleTime = 2.5f;
        MonoSingleton<StackBall_GamePanel>.Instance.invincibleImg.fillAmount = 1;
        MonoSingleton<StackBall_GamePanel>.Instance.imgSld.SetActive(true);

    }
}
