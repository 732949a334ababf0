// Stand-in for the audio toolkit (outside code, not rebuilt): no sound is made. AudioController records what
// was asked and treats each sound as playing for its clip length.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioObject
{
    public readonly string audioID;
    public readonly float startedAt;
    public float clipLength { get; internal set; }
    internal AudioObject(string id, float length) { audioID = id; clipLength = length; startedAt = Time.time; }
    public bool IsPlaying() { return Time.time < startedAt + clipLength && !AudioController.paused; }
}

public class AudioController : MonoBehaviour
{
    /// <summary>Seconds every sound lasts.</summary>
    public const float ClipLength = 0.5f;
    /// <summary>Every audio ID asked for, in order.</summary>
    public static readonly List<string> played = new List<string>();
    private static readonly List<AudioObject> playing = new List<AudioObject>();
    internal static bool paused;

    public static AudioController Instance { get { return FindObjectOfType<AudioController>(); } }

    public static AudioObject Play(string audioID) { return Play(audioID, 1f, 0f, 0f); }
    public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
    {
        played.Add(audioID);
        var sound = new AudioObject(audioID, ClipLength);
        playing.Add(sound);
        return sound;
    }
    public static bool IsPlaying(string audioID) { return playing.Any(s => s.audioID == audioID && s.IsPlaying()); }
    public static void PauseAll() { paused = true; }
    public static void UnpauseAll() { paused = false; }
}
