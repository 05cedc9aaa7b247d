// Stand-in for Unity's sound and video: there is no device, so an AudioSource keeps what it
// was told to play, a mixer keeps its values, and a video clip is a blank with a length.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public float pitch = 1f;
        /// <summary>The one-shots since the host last asked, and whether Stop silenced them.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public bool stopped;

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        public void Stop() => stopped = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public event Action<VideoPlayer> loopPointReached;

        public void Play() => PlayerLoop.Run(this, Playing());

        IEnumerator Playing()
        {
            yield return new WaitForSeconds((float)clip.length);
            loopPointReached?.Invoke(this);
        }
    }
}
