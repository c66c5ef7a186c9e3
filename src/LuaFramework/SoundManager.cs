/*
 * Plays looping background music on an AudioSource added to Main and one-shot effects on a
 * separate persistent object. Both sources are created lazily by the first public call. Clips are
 * loaded through ResourceManager and cached by name. The two static volume fields are applied to
 * the sources and to later playback.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaInterface;

namespace LuaFramework
{
    public class SoundManager {
        /// <summary>
        /// 背景音乐声量
        /// </summary>
        public static float volume = 1.0f;

        /// <summary>
        /// 音效声量
        /// </summary>
        public static float effectvolume = 1.0f;		
		
        /// <summary>
        /// Null until InitAudioSource runs; it is also the flag that effectAudio has been created.
        /// </summary>
        private static AudioSource audio = null;

        private static AudioSource effectAudio = null;

        /// <summary>
        /// Clip cache keyed by name alone, so the same name under a different bdPath returns the
        /// first clip loaded; failed loads are stored as null and not retried.
        /// </summary>
        private static Dictionary<string, AudioClip> map = new Dictionary<string, AudioClip>();

        private static SoundManager inst = new SoundManager();
        private static void InitAudioSource()
        {
            if (audio == null)
            {
                audio = Main.AddComponent<AudioSource>();
                GameObject go = new GameObject("effectAudio");
                // Kept across scene loads, as the background source on Main is.
                GameObject.DontDestroyOnLoad(go);
                effectAudio = go.AddComponent<AudioSource>();
            }
        }

        private static AudioClip LoadAudioClip(string name, string bdPath) {
            AudioClip clip = null;
            if (!map.ContainsKey(name)) {
                clip = ResourceManager.LoadAsset(bdPath, name) as AudioClip;
                map.Add(name, clip);
            } else {
                map.TryGetValue(name, out clip);
            }
            return clip;
        }

        /// <summary>
        /// 警告 ：name需要精确到子路径需要后缀 根据情况看是否也需要传递bdPath
        /// </summary>
        /// <param name="name"></param>
        public static void PlayBacksound(string name,string bdPath,bool canPlay)
        {
            
            InitAudioSource();
                        
            // A name containing the current clip's name counts as the same track, so
            // "music/hall_bg.mp3" matches clip "hall_bg". That track keeps playing, or is stopped
            // and its memory freed when canPlay is false.
            if (audio.clip != null && name.IndexOf(audio.clip.name) > -1)
            {
                if (!canPlay)
                {
                    audio.Stop();
                    audio.clip = null;
                    Util.ClearMemory();
                }
               return;
            }

            if (canPlay) {
                try
                {

                    audio.loop = true;
                    audio.clip = LoadAudioClip(name, bdPath);
                    audio.volume = volume;
                    audio.Play();
                }
                catch (System.Exception e)
                {
                    Util.LogError(name + "播放音效异常" + e.ToString());
                }
            }
            else 
            {
                if (audio.clip != null) {
                    audio.Stop();
                    audio.clip = null;
                    Util.ClearMemory();
                }
            }
        }

        /// <summary>
        /// Effects overlap because PlayOneShot does not replace the source's clip. The default
        /// bdPath "sound/" becomes res_sound through GetBundName.
        /// </summary>
        public static void PlaySound(string name,string bdPath = "sound/") {
            InitAudioSource();

            //根据名称获取当前bundle的详细信息
            
            AudioClip clip = LoadAudioClip(name, bdPath);

            if (clip!=null)
            {
                 try
                 {
                      // PlayOneShot's scale multiplies the source volume, which SetSoundVolume
                      // also sets, so after SetSoundVolume(0.5) an effect plays at 0.5 × 0.5 =
                      // 0.25.
                      effectAudio.PlayOneShot(clip, effectvolume);
                 }
                 catch (System.Exception e)
                 {
                    Util.Log(name + "加载音频错误 name" + e.ToString());
                 }

            }

        }

        /// <summary>
        /// 设置背景音乐声量
        /// </summary>
        /// <param name="value">Value.</param>
        public static void SetBackMusicVolume(float value)
        {
            InitAudioSource();
            // Stored in the static field as well, so later background tracks and Sound components
            // started afterwards use it.
            volume = value;
            audio.volume = value;
        }

        /// <summary>
        /// 设置音效声量
        /// </summary>
        /// <param name="value">Value.</param>
        public static void SetSoundVolume(float value)
        {
            InitAudioSource();
            effectvolume = value;
            effectAudio.volume = value;
        }
    }
}
