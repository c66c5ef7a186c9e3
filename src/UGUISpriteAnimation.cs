/*
 * Each Update while playing, sets the Image to the frame picked from the elapsed time and fps,
 * then either wraps or stops after the last frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a frame animation on the Image of its object.
/// </summary>
public class UGUISpriteAnimation : MonoBehaviour
{
    public Sprite[] frames = new Sprite[0];
    public float fps = 10f;
    public bool loop = true;

    bool _playing;
    float _time;

    public void Play()
    {
        _playing = true;
        _time = 0f;
    }

    public void Stop()
    {
        _playing = false;
    }

    void Update()
    {
        if (!_playing || frames.Length == 0)
            return;
        _time += Time.deltaTime;
        // For example, fps 10 at 0.45 s gives frame 4; with 4 frames and loop on, 4 % 4 shows
        // frame 0.
        int frame = (int)(_time * fps);
        if (frame >= frames.Length && !loop)
        {
            _playing = false;
            return;
        }
        GetComponent<Image>().sprite = frames[frame % frames.Length];
    }
}
