/*
 * Fades a CanvasGroup's alpha between beginAlpha and targetAlpha along an AnimationCurve. Enabling
 * calls Play, which schedules ResetStart after delay seconds. ResetStart puts the alpha at one
 * end, seeds the clock and sets isplay, and only after that does Update advance anything. Each
 * frame Update adds signed frame time to timeSpeed, reads the curve at timeSpeed times speed, and
 * blends the alpha by that value. playType decides whether the tween stops, restarts or reverses
 * at the ends, and the direction fields are shared by Play, Update and ResetStart.
 */
using UnityEngine;

namespace Syvoto
{
	/// <summary>
	/// 用于UI组件透明属性缓动
	/// version 0.3
	/// </summary>
	[UnityEngine.RequireComponent(typeof(CanvasGroup))]
	[UnityEngine.AddComponentMenu("HY/Tween/UITweenAlpha")]
	public class UITweenAlpha : UnityEngine.MonoBehaviour
	{
		public TweenType playType;
		public UnityEngine.CanvasGroup CGroup;
		[Range(0f,1f)]
		public float beginAlpha;
		[Range(0f,1f)]
		public float targetAlpha;
		
		public UnityEngine.AnimationCurve curve = new UnityEngine.AnimationCurve (new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));
		
		public float delay = 1f;
		[Range(0f,10f)]
		public float speed = 0.5f;
		public bool isplay = false;
		public bool IgnoreTimeScale = true;

		/// <summary>
		/// Last value read from the curve, used as the blend factor; with the default curve it runs
		/// from 0 to 1.
		/// </summary>
		float curveSpeed = 0f;
		
		/// <summary>
		/// Signed seconds played so far; multiplied by speed it gives the curve time, so with speed
		/// 0.5 the curve reaches time 1 after 2 seconds.
		/// </summary>
		float timeSpeed = 0f;
		
		float pingpangDirection = 1;
		
		int onceDirection = 1;
		
		void OnEnable()
		{
			if(CGroup == null) CGroup = transform.GetComponent<CanvasGroup>();
			Play(true);
		}

		/// <summary>
		/// 播放
		/// </summary>
		/// <param name="T">目标透明度大于起始透明度为true，反之为false</param>
		public void Play(bool T)
		{
			// A running tween ignores further calls, but isplay stays false during the delay, so
			// each call made then schedules another ResetStart.
			if(isplay) return;
			if(T) onceDirection = 1; else onceDirection = -1;
			Invoke("ResetStart",delay);
		}
		void Update ()
		{
			if(!isplay) return;
			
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
				curveSpeed = curve.Evaluate(timeSpeed * speed);
				
				if(CGroup != null)
				{
					// Both branches give the same value; for begin 1, target 0.2 and curve value
					// 0.5 the alpha is 1 - 0.8 * 0.5 = 0.6.
					if(targetAlpha >= beginAlpha) CGroup.alpha = beginAlpha + (targetAlpha - beginAlpha) * curveSpeed; else CGroup.alpha = beginAlpha - (beginAlpha - targetAlpha) * curveSpeed;
				}
				
				// Forward play stops once the value reaches the last key's value, and reverse play
				// stops once it falls to the first key's value.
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
				curveSpeed = curve.Evaluate(timeSpeed * speed);
				
				if(CGroup != null)
				{
					if(targetAlpha >= beginAlpha) CGroup.alpha = beginAlpha + (targetAlpha - beginAlpha) * curveSpeed; else CGroup.alpha = beginAlpha - (beginAlpha - targetAlpha) * curveSpeed;
				}
				
				// The loop restarts only on a frame whose value equals the last key's value
				// exactly.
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

				curveSpeed = curve.Evaluate(timeSpeed * speed);

				if(CGroup != null)
				{
					if(targetAlpha >= beginAlpha) CGroup.alpha = beginAlpha + (targetAlpha - beginAlpha) * curveSpeed; else CGroup.alpha = beginAlpha - (beginAlpha - targetAlpha) * curveSpeed;
				}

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
				CGroup.alpha = beginAlpha;
				curveSpeed = 0;
				timeSpeed = 0;
			}
			else
			{
				CGroup.alpha = targetAlpha;
				curveSpeed = 1;
				// Seeds the clock at the curve's end, since 1 / speed times speed is time 1; this
				// is the last key only when that key sits at time 1, as in the default curve.
				timeSpeed = 1f/speed;
			}
			isplay = true;
		}
	}
}
