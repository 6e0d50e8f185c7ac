using UnityEngine;

/// <summary>
/// The car's sounds, one AudioSource per CarSoundType; they play only while sound is on.
/// </summary>
public class Car_Sound : MonoBehaviour
{
    public enum CarSoundType { _Engine, _Boost, _Jump, _TouchInBot, _Touch, _Crash }

    public AudioSource[] Sources;

    bool EngineOn;

    /// <summary>
    /// A one-shot sound starts again on every call; a looping one is not restarted while it plays.
    /// </summary>
    public void Play(CarSoundType type, bool oneShot)
    {
        AudioSource source = Sources[(int)type];
        source.loop = !oneShot;
        if (type == CarSoundType._Engine)
            EngineOn = true;
        if (SoundSettings.Sound && (oneShot || !source.isPlaying))
            source.Play();
    }

    void Update()
    {
        // The running engine follows the sound setting changed in the pause window.
        AudioSource engine = Sources[(int)CarSoundType._Engine];
        if (EngineOn && engine.isPlaying != SoundSettings.Sound)
        {
            if (SoundSettings.Sound) engine.Play();
            else engine.Stop();
        }
    }
}
