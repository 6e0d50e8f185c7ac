using UnityEngine;

/// <summary>
/// The race scene's interface sounds, one AudioSource per SoundClipType; they play only while
/// sound is on.
/// </summary>
public class Race_Sound : MonoBehaviour
{
    public enum SoundClipType { _NearMiss, _NewRecord, _Click, _FinalWindow }

    public static Race_Sound Inst;
    public AudioSource[] Sources;

    void Awake()
    {
        Inst = this;
    }

    public void PlaySound(SoundClipType type)
    {
        if (SoundSettings.Sound)
            Sources[(int)type].Play();
    }
}
