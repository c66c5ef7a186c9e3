namespace Syvoto
{
	/// <summary>
	/// 缓动播放方式 (the tweens' playType; a scene stores it by value)
	/// </summary>
	public enum TweenType
	{
		once,
		loop,
		pingPang,
		onceForList,
		pingPangByTime
	}
}
