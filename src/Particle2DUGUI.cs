using UnityEngine;

/// <summary>
/// A UI particle effect; Play shows it and starts it.
/// </summary>
public class Particle2DUGUI : MonoBehaviour
{
    public bool isPlaying;

    public void Play()
    {
        gameObject.SetActive(true);
        isPlaying = true;
    }
}
