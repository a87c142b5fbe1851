using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's named sounds and its music. It keeps which sounds are playing and until when
/// (a sound's length comes from the Sounds table, else DefaultDuration; a looping sound plays until
/// it is stopped), so that Stop and PlayIfDone act on what is really playing.
/// </summary>
public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    [Serializable]
    public class Sound
    {
        public string Name;
        public float Duration = 1f;
        public bool Loop;
    }

    public List<Sound> Sounds = new List<Sound> { new Sound { Name = "Theme", Loop = true } };
    public float DefaultDuration = 1f;
    public string GameMusic = "GameMusic";

    private readonly Dictionary<string, float> playingUntil = new Dictionary<string, float>();

    public void Play(string sound)
    {
        var entry = Sounds.Find(s => s.Name == sound);
        float length = entry == null ? DefaultDuration : entry.Loop ? float.PositiveInfinity : entry.Duration;
        playingUntil[sound] = Time.time + length;
    }

    /// <summary>
    /// Starts the sound only when it is not still playing.
    /// </summary>
    public void PlayIfDone(string sound)
    {
        float until;
        if (playingUntil.TryGetValue(sound, out until) && until > Time.time)
        {
            return;
        }
        Play(sound);
    }

    public void Stop(string sound)
    {
        playingUntil.Remove(sound);
    }

    public void StartPlayingGameMusic()
    {
        playingUntil[GameMusic] = float.PositiveInfinity;
    }

    public void StopPlayingGameMusic()
    {
        Stop(GameMusic);
    }
}
