/*
 * Holds the game's sound clips on one shared instance set in Awake; Play hands a clip to
 * AudioSource.PlayClipAtPoint with a position and volume.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
    public AudioClip indicatorAppear;
    public AudioClip indicatorHide;
    public AudioClip perfect;
    public AudioClip great;
    public AudioClip good;
    public AudioClip eggFlyOut;

    public static Sounds instance;

    private void Awake()
    {
        instance = this;
    }

    public static void Play(AudioClip clip, Vector3 position, float volume)
    {
        AudioSource.PlayClipAtPoint(clip, position, volume);
    }
}
