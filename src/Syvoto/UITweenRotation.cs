using UnityEngine;

namespace Syvoto
{
	/// <summary>
	/// 用于物体旋转属性缓动
	/// version 0.3
	/// </summary>
	[UnityEngine.AddComponentMenu("HY/Tween/UITweenRotation")]
	public class UITweenRotation : UnityEngine.MonoBehaviour
	{
		public TweenType playType;
		public UnityEngine.Transform TargetObj;
		public UnityEngine.Vector3 tagetRotation;
		UnityEngine.Vector3 beginrotation;
		
		public UnityEngine.AnimationCurve curve = new UnityEngine.AnimationCurve (new UnityEngine.Keyframe(0, 0), new UnityEngine.Keyframe(1, 1));
		
		public float delay = 1f;
		[Range(0f,10f)]
		public float Speed = 0.5f;
		public bool isplay = false;
		public bool IgnoreTimeScale = true;
		
		float curveSpeed = 0f;
		
		float timeSpeed = 0f;
		
		
		int onceDirection = 1;
		
		float pingpangDirection = 1;
		bool hasBegin = false;
		void OnEnable()
		{
			if(TargetObj == null) TargetObj = transform;
			// The start is read as world-space Euler angles, on the first enable only, so a later
			// enable replays from the same start.
			if(!hasBegin) beginrotation = TargetObj.eulerAngles;
			hasBegin = true;
			// The angles read back in 0..360, so a start of -10 comes back as 350; such a start is
			// taken back below 0 when that is nearer the target, so the blend turns the short way.
			if(beginrotation.x - tagetRotation.x > 180f) beginrotation.x -= 360f;
			if(beginrotation.y - tagetRotation.y > 180f) beginrotation.y -= 360f;
			if(beginrotation.z - tagetRotation.z > 180f) beginrotation.z -= 360f;
			Play(true);
		}

		/// <summary>
		/// 播放
		/// </summary>
		/// <param name="T">目标旋转角度在起始旋转角度的后边为true，反之为false</param>
		public void Play(bool T)
		{
			if(isplay) return;
			if(T) onceDirection = 1; else onceDirection = -1;
			// ResetStart is called by name after delay seconds. Play is ignored while a tween is
			// running.
			Invoke("ResetStart",delay);
		}
		void Update ()
		{
			if(!isplay) return;
			
			switch(playType)
			{
			case TweenType.once :		//只播放一次
				if(IgnoreTimeScale)
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.unscaledDeltaTime ;
				}
				else
				{
					timeSpeed = timeSpeed + onceDirection*UnityEngine.Time.deltaTime;
				}
				curveSpeed = curve.Evaluate(timeSpeed*Speed);
				// Euler angles are blended component by component. Setting and reading back
				// eulerAngles may normalise the values, so a target such as 360 does not wrap to 0
				// here.
				TargetObj.eulerAngles = beginrotation + (tagetRotation - beginrotation) * curveSpeed;

				// Forward play ends at the last key's value and backward play at the first key's
				// value.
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
				TargetObj.eulerAngles = beginrotation + (tagetRotation - beginrotation) * curveSpeed;

				// Restarts only when the value exactly equals the last key's value.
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
				TargetObj.eulerAngles = beginrotation + (tagetRotation - beginrotation) * curveSpeed;

				// Turns back on an exact hit of the last key's value. Between hits the time keeps
				// moving in the current direction.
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
			if(onceDirection == 1)   //播放方向判断
			{
				TargetObj.eulerAngles = beginrotation;
				curveSpeed = 0;
				timeSpeed = 0;
			}
			else
			{
				TargetObj.eulerAngles = tagetRotation;
				curveSpeed = 1;
				// Backward play starts at the curve end: (1/Speed) * Speed = 1. A Speed of 0 makes
				// this infinite.
				timeSpeed = 1f/Speed;
			}
			isplay = true;
		}
	}
}
