/*
 * Drives the loading screen. Start picks a random tip and registers two message handlers:
 * RunProgress replaces the status text, and StopProgress cancels the fill timer and any running
 * circle animation, hides the circles and empties the bar. Start also starts a repeating timer
 * that fills the bar one percent per tick. OnDestroy ends the load timing that Start began through
 * GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using MiniJSON;
using LuaFramework;

/// <summary>
/// 欢迎界面
/// </summary>
public class RunProgress : MonoBehaviour
{
    /// <summary>
    /// 进度条及滑块
    /// </summary>
    public Slider slider;

    /// <summary>
    /// 文本信息
    /// </summary>
    public Text msgText;

    /// <summary>
    /// 游戏贴士
    /// </summary>
    public Text tipText;

    /// <summary>
    /// 百分比
    /// </summary>
    public Text percentage;

    /// <summary>
    /// 进度
    /// </summary>
    private int percent;
    public static RunProgress inst;

    // 游戏贴士数组
    private string[] WARM_TIP = new string[3] { "温馨提示：上听后按听牌标示，可查看所胡牌及张数。" , "温馨提示：点击任务图标，显示/隐藏任务文字。" , "温馨提示：点击左上角功能按钮，有设置、分享、退出游戏功能。" };

    // 动画导圈
    public Transform circles;
    private Coroutine coroutine;

    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        inst = this;
        tipText.text = WARM_TIP[UnityEngine.Random.Range(0, WARM_TIP.Length)];
        slider.value = 0f;

        MessageCenter.Register("RunProgress", new MessageFunc(new CSFunction(args => OnRunProgressMessage(args[0] as string))));
        MessageCenter.Register("StopProgress", new MessageFunc(new CSFunction(args => {
            CancelInvoke("UpdateProgress");
            if (coroutine != null)
                StopCoroutine(coroutine);
            circles.gameObject.SetActive(false);
            slider.value = 0f;
        })));
        // The interval is BeginLoadTime()/120000 seconds, so 100 ticks take BeginLoadTime()/1200
        // seconds; for example, 60000 gives 0.5 s per tick and a full bar after 50 s.
        InvokeRepeating("UpdateProgress", 0f, GameManager.BeginLoadTime() / 120000f);
    }

    private void OnRunProgressMessage(string state)
    {
        msgText.text = state;
    }

    /// <summary>
    /// 更新进度
    /// </summary>
    private void UpdateProgress()
    {
        // Stopping at 100 keeps the label from passing 100%; the bar grows by 0.01 per tick, so it
        // reaches 1 together with the label.
        if (percent < 100)
        {
            percent++;
            slider.value += 0.01f;
            percentage.text = percent.ToString() + "%";
        }
    }

    void OnDestroy()
    {
        Util.isPlayClickEffect = true;
        GameManager.EndLoadTime();
    }

    // 导圈动画
    private IEnumerator CircleProgress(float interval,float angle)
    {
        // Hides every child, then loops until stopped: each child appears after interval seconds
        // while the parent turns by angle degrees, and after a pause of two intervals all of them
        // are hidden again.
        foreach (Transform t in circles)
            t.gameObject.SetActive(false);
        while (true) {
            foreach (Transform t in circles) {
                yield return new WaitForSeconds(interval);
                t.gameObject.SetActive(true);
                circles.Rotate(Vector3.forward,angle);
            }
            yield return new WaitForSeconds(2f * interval);
            foreach (Transform t in circles)
                t.gameObject.SetActive(false);
        }
    }
}
