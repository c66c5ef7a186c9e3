/*
 * Tweens a RectTransform's sizeDelta from the value it had on first enable towards targetSize
 * along an AnimationCurve. Play waits delay seconds, then ResetStart sets the size to one end,
 * seeds the clock and sets isplay. Update then advances the signed clock each frame, reads the
 * curve at timeSpeed times Speed and blends the two sizes. playType chooses whether the tween
 * stops at the end, restarts, or reverses at each end.
 */
using UnityEngine;

namespace Syvoto
{
	/// <summary>
	/// 用于UI组件的宽高属性缓动
	/// version 0.3
	/// </summary>
    [UnityEngine.AddComponentMenu("HY/Tween/UITweenSize")]
	public class UITweenSize : UnityEngine.MonoBehaviour
	{
		public TweenType playType;
		public UnityEngine.RectTransform TargetObj;
		public UnityEngine.Vector2 targetSize;
		UnityEngine.Vector2 beginSize;
		public UnityEngine.AnimationCurve curve = new UnityEngine.AnimationCurve (new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));
		
		public float delay = 1f;
		[Range(0f,10f)]
		public float Speed = 0.5f;
		public bool isplay = false;
		public bool IgnoreTimeScale = true;
		
		float curveSpeed = 0f;
		
		float timeSpeed = 0f;
		
		
		int onceDirection = 1;
		
		/// <summary>
		/// Sign of the time step in pingPang mode; it is not reset by ResetStart, so it keeps its
		/// value between runs.
		/// </summary>
		float pingpangDirection = 1;
		bool hasBegin = false;
		void OnEnable()
		{
			if(TargetObj == null) TargetObj = transform.GetComponent<RectTransform>();
			// sizeDelta is the size relative to the anchors. It equals width and height only when
			// the anchors coincide. It is captured on the first enable only.
			if(!hasBegin) beginSize = TargetObj.sizeDelta;
			hasBegin = true;
			Play(true);
		}

		/// <summary>
		/// 播放
		/// </summary>
		/// <param name="T">目标宽高比大于起始时为true，反之为false</param>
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
			if(!isplay) return;
			
			switch(playType)
			{
			case TweenType.once : //只播放一次
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				
				// With beginSize (100,50), targetSize (200,50) and curve value 0.5, the size
				// becomes (150,50).
				TargetObj.sizeDelta = beginSize + (targetSize - beginSize) * curveSpeed;
				
				// Reverse play relies on ResetStart having placed the clock at the curve's end
				// first, so the value falls towards the first key.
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
				TargetObj.sizeDelta = beginSize + (targetSize - beginSize) * curveSpeed;
				
				// The loop restarts only when the value equals the last key's value exactly.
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
				TargetObj.sizeDelta = beginSize + (targetSize - beginSize) * curveSpeed;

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
		/// <summary>
		/// 重置到开始
		/// </summary>
		public void ResetStart()
		{
			if(onceDirection == 1)
			{
				TargetObj.sizeDelta = beginSize;
				curveSpeed = 0;
				timeSpeed = 0;
			}
			else
			{
				TargetObj.sizeDelta = targetSize;
				curveSpeed = 1;
				// With Speed 0.5 this is 2, so the curve is read at time 1, which is its end in
				// the default curve.
				timeSpeed = 1f/Speed;
			}
			isplay = true;
		}
	}
}
