// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): audio clips and sources keep play state and time; nothing is heard.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int m_samples;
        private int m_frequency;
        private int m_channels;

        private AudioClip()
        {
        }

        public float length
        {
            get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; }
        }

        public int samples { get { return m_samples; } }
        public int frequency { get { return m_frequency; } }
        public int channels { get { return m_channels; } }
        public bool isReadyToPlay { get { return true; } }

        /// <summary>
        /// The _3D and stream arguments are ignored, and no sample data is kept. Unity uses these
        /// arguments to make the clip 3D or streamed.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_samples = lengthSamples;
            clip.m_channels = channels;
            clip.m_frequency = frequency;
            return clip;
        }

        // Reads channels, sample rate and data size from the RIFF header; null when it is no WAVE file.
        internal static AudioClip FromWav(byte[] data)
        {
            if (data.Length < 12 || data[0] != 'R' || data[1] != 'I' || data[2] != 'F' || data[3] != 'F'
                || data[8] != 'W' || data[9] != 'A' || data[10] != 'V' || data[11] != 'E')
            {
                return null;
            }
            AudioClip clip = new AudioClip();
            int bitsPerSample = 16;
            int dataSize = -1;
            int offset = 12;
            while (offset + 8 <= data.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(data, offset, 4);
                int size = BitConverter.ToInt32(data, offset + 4);
                int body = offset + 8;
                if (id == "fmt " && body + 16 <= data.Length)
                {
                    clip.m_channels = BitConverter.ToInt16(data, body + 2);
                    clip.m_frequency = BitConverter.ToInt32(data, body + 4);
                    bitsPerSample = BitConverter.ToInt16(data, body + 14);
                }
                else if (id == "data")
                {
                    dataSize = Math.Min(size, data.Length - body);
                    break;
                }
                offset = body + size + (size & 1);
            }
            int frameBytes = Math.Max(1, clip.m_channels * Math.Max(1, bitsPerSample / 8));
            clip.m_samples = dataSize > 0 ? dataSize / frameBytes : 0;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_paused;
        [NonSerialized] private float m_time;
        [NonSerialized] private bool m_awoken;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }

        public bool isPlaying
        {
            get { return m_playing; }
        }

        public float time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(m_time * clip.frequency); }
            set { m_time = clip == null || clip.frequency == 0 ? 0f : (float)value / clip.frequency; }
        }

        internal override void OnAwake()
        {
            if (m_awoken)
            {
                return;
            }
            m_awoken = true;
            if (playOnAwake && clip != null && enabled)
            {
                Play();
            }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (!m_paused)
            {
                m_time = 0f;
            }
            m_paused = false;
            m_playing = true;
        }

        /// <summary>
        /// The delay is ignored and playback starts at once. Unity starts it after that many
        /// samples.
        /// </summary>
        public void Play(ulong delay)
        {
            Play();
        }

        /// <summary>
        /// Does nothing in this stub, so isPlaying and time stay as they were. Unity plays the clip
        /// once on top of whatever the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
        }

        public void Pause()
        {
            if (m_playing)
            {
                m_playing = false;
                m_paused = true;
            }
        }

        internal void Advance(float deltaTime)
        {
            if (!m_playing || clip == null || AudioListener.pause || !gameObject.activeInHierarchy)
            {
                return;
            }
            m_time += deltaTime * Mathf.Abs(pitch);
            float length = clip.length;
            if (m_time >= length)
            {
                if (loop && length > 0f)
                {
                    m_time %= length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public sealed class AudioSettings
    {
        // The stand-in's output always runs at this rate.
        public static int outputSampleRate
        {
            get { return 44100; }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
