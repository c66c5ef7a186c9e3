/*
 * Adds an AudioSource in Awake, fills it with the named clip from the sound bundle and applies the
 * inspector loop and visibility settings; in Start its volume is set from SoundManager.volume.
 */
using UnityEngine;


namespace LuaFramework
{
    //挂载小游戏的音效处理
    public class Sound : MonoBehaviour
    {

        AudioSource sound;
        public string audioName;
        public bool loop;
        public bool show;
        void Awake()
        {
            sound = gameObject.AddComponent<AudioSource>();
            sound.clip = ResourceManager.LoadAsset<AudioClip>("sound", audioName);
            sound.loop = loop;
            gameObject.SetActive(show);
        }

        void Start()
        {
            sound.volume = SoundManager.volume;
        }

    }

}
