// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): MovieTexture keeps its play state; nothing is decoded or shown.
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }
}
