/*
 * Static helpers that build resource paths under one sound folder and hand them to AudioManager
 * for one-shot effects and background music. Most helpers add their own subfolder, so callers pass
 * only a clip name such as "Click button". BtnOnclickAudio instead takes a full path.
 * PlayOnceMProtect uses the static _isPlayOnceM flag so that a second call does not start a clip
 * while a protected one is playing.
 */
using UnityEngine;
using System.Collections;

public class MusicMgr : MonoBehaviour
{
	public static void BtnOnclickAudio (string audioPath = "LANVORO1081/Sound/OnceM/Click button", float volume = 1, bool play = true)
	{
		if (play)
			AudioManager.Instance.PlaySoundEffect (audioPath, volume, 0);
	}

	public static void PlayBGM (string audioPath = "", float volume = 1)
	{
		// The name is appended to the BGM subfolder, and the volume is set after the track starts.
		AudioManager.Instance.PlayBgMusic ("LANVORO1081/Sound/BGM/" + audioPath);
		AudioManager.Instance.bgMusicVolume = volume;
	}

	public static void PlayOnceM (string audioPath = "", float delay = 0, float volume = 1)
	{
		AudioManager.Instance.PlaySoundEffect ("LANVORO1081/Sound/OnceM/" + audioPath, volume, delay);
	}

	/// <summary>
	/// Clip names under the one-shot subfolder, in the form PlayRandM expects.
	/// </summary>
	public static string[] randAudio = {
		"Great",
		"Nice",
		"Yummy",
		"Delicilous",
		"Beautiful",
		"Fabulous",
		"Good",
		"Good job",
		"Oh yeah",
		"Emmmmm~~~ I know what I want",
		"Ah ha",
		"Uh-huh",
		"Yo Ho",
		"Wow you are very talented",
		"Sweet"
	};

	public static bool _isPlayOnceM = false;

	public static IEnumerator PlayOnceMProtect (string audioPath, float duration)
	{
		// Starts the clip only when no protected clip is playing. Either way, after duration
		// seconds it stops this path and clears the flag.
		if (!_isPlayOnceM) {
			GameMgr.Log ("正在播放");
			_isPlayOnceM = true;
			AudioManager.Instance.PlaySoundEffect ("LANVORO1081/Sound/OnceM/" + audioPath);
		}
		yield return new WaitForSeconds (duration);
		StopOnceM (audioPath);
		_isPlayOnceM = false;
		GameMgr.Log ("播放结束");
	}

	public static void StopOnceM (string audioPath)
	{
		AudioManager.Instance.StopSoundEffect ("LANVORO1081/Sound/OnceM/" + audioPath);
	}

	/// <summary>
	/// 音乐播放完毕后做某事
	/// </summary>
	/// <param name="clip">音频片段</param>
	/// <returns>The play over.</returns>
	public static IEnumerator OneMPlayOver (AudioClip clip)
	{
		// Only waits for the clip's length, so a caller can yield on it and act once the clip is
		// over.
		yield return new WaitForSeconds (clip.length);
	}

	/// <summary>
	/// 随机播放
	/// </summary>
	/// <returns>The randomly play audio.</returns>
	/// <param name="audioList">Audio list.</param>
	public static void PlayRandM (string[] audioList, float delay = 0, float volume = 1)
	{
		// The integer Random.Range excludes its maximum, so for the 15 names in randAudio the
		// index runs from 0 to 14. An empty array gives index 0, which is out of range.
		int index = Random.Range (0, audioList.Length);
		GameMgr.Log ("=====" + index);
		string str = "LANVORO1081/Sound/OnceM/" + audioList [index];
		AudioManager.Instance.PlaySoundEffect (str, volume, delay);
	}
}
