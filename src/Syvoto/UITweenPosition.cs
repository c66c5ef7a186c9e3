/*
 * Moves a Transform's localPosition from the position it had on first enable towards tagetPosition
 * along an AnimationCurve. Play waits delay seconds, then ResetStart places the object at one end,
 * seeds the clock and sets isplay. After that Update advances the signed clock each frame, reads
 * the curve at timeSpeed times Speed and blends the two positions. In once mode a second leg to
 * BackPosition can follow. pingPangByTime swings back and forth until pingPangTime seconds pass
 * and then snaps back to the start.
 */
using UnityEngine;

namespace Syvoto
{
	/// <summary>
	/// 用于物体位置属性缓动
	/// version 0.3
	/// </summary>
	[UnityEngine.AddComponentMenu("HY/Tween/UITweenPosition")]
	public class UITweenPosition : UnityEngine.MonoBehaviour
	{
		public TweenType playType;
		public UnityEngine.Transform TargetObj;
		public UnityEngine.Vector3 tagetPosition;
		UnityEngine.Vector3 beginposition;
		public UnityEngine.AnimationCurve curve = new UnityEngine.AnimationCurve (new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));
		
		public float delay = 1f;
		[Range(0f,10f)]
		public float Speed = 0.5f;
        /// <summary>
        /// When set, a finished once play starts a second leg from where it ended to BackPosition.
        /// </summary>
        public bool needBack;
        public Vector3 BackPosition;
        public bool isplay = false;
        
        /// <summary>
        /// Length in seconds of a pingPangByTime run; pingPangCurrentTime counts up to it.
        /// </summary>
        public float pingPangTime;
        float pingPangCurrentTime = 0;

        public bool IgnoreTimeScale = true;
		
		float curveSpeed = 0f;
		
		float timeSpeed = 0f;
		
		
		int onceDirection = 1;
		
		float pingpangDirection = 1;
		
		bool hasBegin = false;
		
		void OnEnable()
		{
			if(TargetObj == null) TargetObj = transform;
			// The start point is local position, captured on the first enable only, so a later
			// enable replays from the same start.
			if(!hasBegin) beginposition =TargetObj.localPosition;
			hasBegin = true;
			Play(true); 
		}

		/// <summary>
		/// 播放
		/// </summary>
		/// <param name="T">目标位置在起始位置的后边为true，反之为false</param>
		public void Play(bool T)
		{
			// A running tween ignores further calls, but each call made during the delay schedules
			// another ResetStart.
			if(isplay) return;
			if(T) onceDirection = 1; else onceDirection = -1;
			Invoke("ResetStart",delay);
		}
		void Update ()
		{
            if (!isplay) return;
			
			switch(playType)
			{
			case TweenType.once ://只播放一次
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);

				TargetObj.localPosition = beginposition + (tagetPosition - beginposition) * curveSpeed;

				
				if((onceDirection == 1 && curveSpeed >= curve.keys[curve.length - 1].value) || (onceDirection == -1 && curveSpeed <= curve.keys[0].value)) 
				{
					isplay = false;
				    // The back leg ends the chain, because after it tagetPosition equals
				    // BackPosition and this test fails. Both fields stay changed, so a later Play
				    // runs between these new values.
				    if (needBack && tagetPosition != BackPosition)
					{
						beginposition =TargetObj.localPosition;
                        tagetPosition = BackPosition;
						// ResetStart sets isplay back to true, so the isplay = false above only
						// lasts when needBack is off or the back leg has ended.
						ResetStart();
					
					}
				}
				break;
			case TweenType.loop://循环
				
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				TargetObj.localPosition = beginposition + (tagetPosition - beginposition) * curveSpeed;

				// The restart fires only when the value equals the last key's value exactly, and
				// ResetStart then puts the object back at one end at once, with no delay.
				if(curveSpeed == curve.keys[curve.length-1].value) ResetStart();
				break;
			case TweenType.pingPang ://来回震荡
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + pingpangDirection*UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + pingpangDirection*UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				TargetObj.localPosition = beginposition + (tagetPosition - beginposition) * curveSpeed;

				if(curveSpeed == curve.keys[curve.length-1].value)//遇到最大值后倒回
				{
					pingpangDirection = -1;
				}
				else if(curveSpeed == curve.keys[0].value)
				{
					pingpangDirection = 1;
				}
				break;
                //在一定时间内震荡运动
                case TweenType.pingPangByTime:
                    // This timer uses unscaled time when IgnoreTimeScale is set, as the swing does.
                    pingPangCurrentTime += IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + pingpangDirection*UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + pingpangDirection*UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				 TargetObj.localPosition = beginposition + (tagetPosition - beginposition) * curveSpeed;

				if(curveSpeed == curve.keys[curve.length-1].value)//遇到最大值后倒回
				{
					pingpangDirection = -1;
				}
				else if(curveSpeed == curve.keys[0].value)
				{
					pingpangDirection = 1;
				}

                // For pingPangTime 3, the run stops after 3 seconds of this clock at whatever
                // point of the swing it has reached, and the object snaps to beginposition;
                // timeSpeed and pingpangDirection keep their values.
                if(pingPangCurrentTime >= pingPangTime)
                {
                    isplay = false;
                    pingPangCurrentTime = 0;
				    TargetObj.localPosition = beginposition;
                }
				break;			
			}
			
			
		}
		/// <summary>
		/// 重置到开始
		/// </summary>
		public void ResetStart()
		{
			if(onceDirection == 1)
			{
				TargetObj.localPosition = beginposition;
				curveSpeed = 0;
				timeSpeed = 0;
			}
			else
			{
				TargetObj.localPosition = tagetPosition;
				curveSpeed = 1;
				// Starts the clock at curve time 1, the end of the default curve; for Speed 0.5,
				// timeSpeed is 2.
				timeSpeed = 1f/Speed;
			}
			isplay = true;
			
		}
	}
}
