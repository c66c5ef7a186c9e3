/*
 * Plays one looping music track and a set of sound effects on a single AudioManager object that is
 * created on first use. Each effect path gets its own AudioSource, which is reused on later calls,
 * so playing a path again restarts it and StopSoundEffect can find it. The volume setter does not
 * scale levels: it mutes the music and every effect source when the value is 0 or below.
 * PlayEffect gives new sources the same mute.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the cooking game's background music and sound effects, loaded by resource path.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            // The first access builds the object and marks it DontDestroyOnLoad, so every scene
            // shares the same sources.
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    AudioSource _bgSource;
    readonly Dictionary<string, AudioSource> _effects = new Dictionary<string, AudioSource>();
    float _volume = 1f;

    /// <summary>
    /// Volume of the effects and the music together; 0 mutes the game (while an ad runs).
    /// </summary>
    public float volume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            BgSource.mute = value <= 0f;
            foreach (AudioSource s in _effects.Values)
                s.mute = value <= 0f;
        }
    }

    public float bgMusicVolume
    {
        // This sets the music level directly; the volume setter only mutes and leaves this level
        // as it is.
        set { BgSource.volume = value; }
    }

    AudioSource BgSource
    {
        get
        {
            if (_bgSource == null)
                _bgSource = gameObject.AddComponent<AudioSource>();
            return _bgSource;
        }
    }

    public void PlayBgMusic(string path)
    {
        BgSource.Stop();
        BgSource.clip = Resources.Load<AudioClip>(path);
        BgSource.loop = true;
        BgSource.Play();
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        if (delay > 0f)
            StartCoroutine(PlayLater(path, volume, delay));
        else
            PlayEffect(path, volume);
    }

    IEnumerator PlayLater(string path, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect(path, volume);
    }

    void PlayEffect(string path, float volume)
    {
        AudioSource source;
        // The key is the resource path, so two effects on one path share a source and cut each
        // other off.
        if (!_effects.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            _effects[path] = source;
        }
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = volume;
        // Without this, a source created after muting (volume 0) would still be heard.
        source.mute = _volume <= 0f;
        source.Play();
    }

    /// <summary>
    /// Stops what PlaySoundEffect started for that path.
    /// </summary>
    public void StopSoundEffect(string path)
    {
        AudioSource source;
        if (_effects.TryGetValue(path, out source))
            source.Stop();
    }
}
