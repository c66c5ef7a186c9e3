/*
 * Moves a RectTransform's anchoredPosition3D from the position it had on first enable towards
 * targetPosition along an AnimationCurve. Enabling calls Play, which waits delay seconds by Invoke
 * and then runs ResetStart to place the object at one end, seed the clock and set isplay. Update
 * then adds signed frame time to timeSpeed, reads the curve at timeSpeed times Speed and blends
 * the two positions by that value. playType decides whether the motion stops, restarts or reverses
 * at the curve's ends.
 */
using UnityEngine;

namespace Syvoto
{
	/// <summary>
	/// 用于UI组件的位置属性缓动
	/// version 0.3
	/// </summary>
	[UnityEngine.AddComponentMenu("HY/Tween/UITweenAnchoredPosition3D")]
	public class UITweenAnchoredPosition3D : UnityEngine.MonoBehaviour
	{
		public TweenType playType;
		public UnityEngine.RectTransform TargetObj;
		public UnityEngine.Vector3 targetPosition;
		UnityEngine.Vector3 beginPosition;
		public UnityEngine.AnimationCurve curve = new UnityEngine.AnimationCurve (new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));

		public float delay = 1f;
		[Range(0f,10f)]
		public float Speed = 0.5f;
		public bool isplay = false;
		public bool IgnoreTimeScale = true;
		
		float curveSpeed = 0f;
		
		float timeSpeed = 0f;
		
		
		/// <summary>
		/// Sign of the time step in once mode: 1 plays from begin to target, and -1 plays from
		/// target back to begin.
		/// </summary>
		int onceDirection = 1;
		
		/// <summary>
		/// Sign of the time step in pingPang mode; it flips when the curve reaches its first or
		/// last key value.
		/// </summary>
		float pingpangDirection = 1;
		bool hasBegin = false;
		void OnEnable()
		{
			if(TargetObj == null) TargetObj = transform.GetComponent<RectTransform>();
			// The start point is captured on the first enable only, so a later enable replays from
			// the same start.
			if(!hasBegin) beginPosition = TargetObj.anchoredPosition3D;
			hasBegin = true;
			Play(true); 
		}

		/// <summary>
		/// 播放
		/// </summary>
		/// <param name="T">目标位置在起始位置的后边为true，反之为false</param>
		public void Play(bool T)
		{
			// A running tween ignores further calls, while each call made during the delay
			// schedules another ResetStart.
			if(isplay) return;
			if(T) onceDirection = 1; else onceDirection = -1;
			Invoke("ResetStart",delay);
		}
		void Update ()
		{
			if(!isplay) return;
			
			switch(playType)
			{
			case TweenType.once :			//只播放一次
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				
				// With the default curve and Speed 0.5, after 1 second the value is 0.5 and the
				// object sits halfway between begin and target.
				TargetObj.anchoredPosition3D = beginPosition + (targetPosition - beginPosition) * curveSpeed;
				
				if((onceDirection == 1 && curveSpeed >= curve.keys[curve.length - 1].value) || (onceDirection == -1 && curveSpeed <= curve.keys[0].value)) 
				{
					isplay = false;
				}
				break;
			case TweenType.loop ://循环
				
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				TargetObj.anchoredPosition3D = beginPosition + (targetPosition - beginPosition) * curveSpeed;
				
				if(curveSpeed == curve.keys[curve.length-1].value) ResetStart();
				break;
			case TweenType.pingPang://来回震荡
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + pingpangDirection*UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + pingpangDirection*UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				TargetObj.anchoredPosition3D = beginPosition + (targetPosition - beginPosition) * curveSpeed;

				// The direction flips only on frames whose value equals a key value exactly, and
				// between those frames the clock keeps running the same way.
				if(curveSpeed == curve.keys[curve.length-1].value)//遇到最大值后倒回
				{
					pingpangDirection = -1;
				}
				else if(curveSpeed == curve.keys[0].value)
				{
					pingpangDirection = 1;
				}
				break;			
			}	
		}
		public void ResetStart()
		{
			if(onceDirection == 1)
			{
				TargetObj.anchoredPosition3D = beginPosition;
				curveSpeed = 0;
				timeSpeed = 0;
			}
			else
			{
				TargetObj.anchoredPosition3D = targetPosition;
				curveSpeed = 1;
				// Puts the clock where timeSpeed times Speed is 1, the end of the default curve;
				// with Speed 0.5 timeSpeed is 2.
				timeSpeed = 1f/Speed;
			}
			isplay = true;
		}
	}
}
