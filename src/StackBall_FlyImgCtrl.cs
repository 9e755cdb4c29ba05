/*
 * Every enable starts a 1.5 s timer that hides the three child images and then this object, so the
 * next SetActive(true) starts the cycle again.
 */
using Timers;
using UnityEngine;

/// <summary>
/// 飞入槽触发飞动画的飞字会多次飞到所以飞字动画生成后过一段时间就会回收绑在物体上
/// </summary>
public class StackBall_FlyImgCtrl : MonoBehaviour {
    private void OnEnable() {
        TimersManager.Instance.SetTimer(this, 1.5f, ()=> {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }
}
