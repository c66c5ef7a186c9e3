/*
 * Scales a Transform's localScale, or every Transform in a list, along an AnimationCurve. Start
 * records the starting scale, and enabling calls Play, which after delay seconds runs ResetStart
 * to place the scale at one end, seed the clock and set isplay. Update then adds signed frame time
 * to timeSpeed, reads the curve at timeSpeed times Speed, and writes a scale blended by that
 * value. playType picks one of five modes: a single run, a single run over TargetList, a
 * restarting loop, an endless back-and-forth, or a back-and-forth that stops after pingPangTime
 * seconds and can deactivate the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Syvoto
{
    /// <summary>
    /// 用于物体放缩缓动
    /// </summary>
    [UnityEngine.AddComponentMenu("HY/Tween/UITweenScale")]
    public class UITweenScale : UnityEngine.MonoBehaviour
    {
        public TweenType playType;
        public UnityEngine.Transform TargetObj;
        /// <summary>
        /// Transforms scaled only by onceForList; TargetObj is not blended in that mode.
        /// </summary>
        public List<UnityEngine.Transform> TargetList;
        /// <summary>
        /// Start and end-of-run scale for pingPangByTime; ResetStart also uses it as TargetObj's
        /// start for onceForList.
        /// </summary>
        public Vector3 pingPangTimeStartScale;
        public UnityEngine.Vector3 tagetScale;
        
        
        public float pingPangTime;

        /// <summary>
        /// When set, a finished pingPangByTime run deactivates this GameObject, and enabling it
        /// again calls Play afresh.
        /// </summary>
        public bool pingPangAutoDisable;

        /// <summary>
        /// Seconds elapsed in the current pingPangByTime run; it goes back to 0 when the run ends.
        /// </summary>
        float pingPangCurrentTime = 0;
        public bool isplay = false;

        Vector3 beginscale;

        public UnityEngine.AnimationCurve curve = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));

        public float delay = 1f;
        [Range(0f, 20f)]
        public float Speed = 0.5f;

        public bool IgnoreTimeScale = true;

        float curveSpeed = 0f;

        float timeSpeed = 0f;


        /// <summary>
        /// Sign of the time step for the once modes: 1 plays from start to tagetScale, and -1 plays
        /// back.
        /// </summary>
        int onceDirection = 1;

        /// <summary>
        /// Sign of the time step for both pingPang modes; it flips only on frames whose curve value
        /// equals a key value exactly.
        /// </summary>
        float pingpangDirection = 1;

        /// <summary>
        /// The start scale is captured once in Start; the other tweens capture theirs once, on
        /// their first enable.
        /// </summary>
        void Start()
        {
            if (TargetObj == null) TargetObj = transform;
            beginscale = TargetObj.localScale;
        }
        void OnEnable()
        {
            // This runs on every enable, so each activation replays the tween unless a run is
            // still going.
            Play(true); 
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="T">目标放缩比例较大时为true，反之为false</param>
        public void Play(bool T)
        {
            if (isplay) return;
            if (T) onceDirection = 1; else onceDirection = -1;
            Invoke("ResetStart", delay);
        }
        void Update()
        {
            if (!isplay) return;

            switch (playType)
            {
                case TweenType.once: //只播放一次
                    if (IgnoreTimeScale)
                    {
                        timeSpeed = timeSpeed + onceDirection * UnityEngine.Time.unscaledDeltaTime;
                    }
                    else
                    {
                        timeSpeed = timeSpeed + onceDirection * UnityEngine.Time.deltaTime;
                    }
                    curveSpeed = curve.Evaluate(timeSpeed * Speed);
                    TargetObj.localScale = beginscale + (tagetScale - beginscale) * curveSpeed;


                    // Forward play stops once the value reaches the last key's value, and reverse
                    // play stops once it falls to the first key's value.
                    if ((onceDirection == 1 && curveSpeed >= curve.keys[curve.length - 1].value) || (onceDirection == -1 && curveSpeed <= curve.keys[0].value))
                    {
                        isplay = false;
                    }
                    break;
                case TweenType.onceForList:     //列表只播放一次
                    if (IgnoreTimeScale)
                    {
                        timeSpeed = timeSpeed + onceDirection * UnityEngine.Time.unscaledDeltaTime;
                    }
                    else
                    {
                        timeSpeed = timeSpeed + onceDirection * UnityEngine.Time.deltaTime;
                    }
                    curveSpeed = curve.Evaluate(timeSpeed * Speed);
                    for (int i = 0; i < TargetList.Count; i++)
                    {
                        // Each scale is tagetScale times the curve value, with no start scale: for
                        // tagetScale (2,2,2) and value 0.25, every item becomes (0.5,0.5,0.5). An
                        // empty list scales nothing, but the run still ends as in once mode.
                        TargetList[i].localScale = tagetScale * curveSpeed;
                    }

                    if ((onceDirection == 1 && curveSpeed >= curve.keys[curve.length - 1].value) || (onceDirection == -1 && curveSpeed <= curve.keys[0].value))
                    {
                        isplay = false;
                    }
                    break;
           case TweenType.loop://循环

                    if (IgnoreTimeScale)
                    {
                        timeSpeed = timeSpeed + UnityEngine.Time.unscaledDeltaTime;
                    }
                    else
                    {
                        timeSpeed = timeSpeed + UnityEngine.Time.deltaTime;
                    }
                    curveSpeed = curve.Evaluate(timeSpeed * Speed);
                    TargetObj.localScale = beginscale + (tagetScale - beginscale) * curveSpeed;

                    // The loop restarts only when the value equals the last key's value exactly,
                    // and ResetStart then snaps back with no delay.
                    if (curveSpeed == curve.keys[curve.length - 1].value) ResetStart();
                    break;
                case TweenType.pingPang://来回震荡
                    if (IgnoreTimeScale)
                    {
                        timeSpeed = timeSpeed + pingpangDirection * UnityEngine.Time.unscaledDeltaTime;
                    }
                    else
                    {
                        timeSpeed = timeSpeed + pingpangDirection * UnityEngine.Time.deltaTime;
                    }
                    curveSpeed = curve.Evaluate(timeSpeed * Speed);
                    TargetObj.localScale = beginscale + (tagetScale - beginscale) * curveSpeed;

                    if (curveSpeed == curve.keys[curve.length - 1].value)//遇到最大值后倒回
                    {
                        pingpangDirection = -1;
                    }
                    else if (curveSpeed == curve.keys[0].value)
                    {
                        pingpangDirection = 1;
                    }
                    break;
                //在一定时间内震荡运动
                case TweenType.pingPangByTime:
                    TargetObj.localScale = pingPangTimeStartScale;
                    // The duration always counts scaled time, even when IgnoreTimeScale is set:
                    // with pingPangTime 3 and Time.timeScale 0.5 the run lasts about 6 real
                    // seconds.
                    pingPangCurrentTime += Time.deltaTime;
                    if (IgnoreTimeScale)
                    {
                        timeSpeed = timeSpeed + pingpangDirection * UnityEngine.Time.unscaledDeltaTime;
                    }
                    else
                    {
                        timeSpeed = timeSpeed + pingpangDirection * UnityEngine.Time.deltaTime;  
                    }
                    curveSpeed = curve.Evaluate(timeSpeed * Speed);
                    // Blends from pingPangTimeStartScale rather than beginscale, so the scale
                    // recorded in Start plays no part in this mode.
                    TargetObj.localScale = pingPangTimeStartScale + (tagetScale - pingPangTimeStartScale) * curveSpeed;

                    if (curveSpeed == curve.keys[curve.length - 1].value)//遇到最大值后倒回
                    {
                        pingpangDirection = -1;
                    }
                    else if (curveSpeed == curve.keys[0].value)
                    {
                        pingpangDirection = 1;
                    }

                    // When the run finishes, the scale snaps back and the clock is zeroed, so a
                    // replay begins from the start of the curve.
                    if (pingPangCurrentTime >= pingPangTime)
                    {
                        isplay = false;
                        pingPangCurrentTime = 0;
                        TargetObj.localScale = pingPangTimeStartScale;
                        timeSpeed = 0;
                        if (pingPangAutoDisable )
                        {
                            // Deactivation stops Update, and since isplay is already false, the
                            // next enable's Play is not ignored.
                            gameObject.SetActive(false);
                        }
                    }
                    break;
            }
        }
        
        /// <summary>
        /// 重置到开始
        /// </summary>
        public void ResetStart()
        {
            if (onceDirection == 1)        //确定播放方向
            {
                TargetObj.localScale = beginscale;
                curveSpeed = 0;
                timeSpeed = 0;
                // These modes start TargetObj from pingPangTimeStartScale, which overrides the
                // beginscale written just above.
                if (playType == TweenType.pingPangByTime ||playType == TweenType.onceForList)
                {
                    TargetObj.localScale = pingPangTimeStartScale;
                }
            }
            else
            {
                TargetObj.localScale = tagetScale;
                curveSpeed = 1;
                // 1 / Speed makes timeSpeed times Speed equal 1, the end of the default curve; for
                // Speed 0.5 that is 2 seconds of clock.
                timeSpeed = 1f / Speed;
            }
            isplay = true;
        }
    }
}
