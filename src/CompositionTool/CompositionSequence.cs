using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    public class CompositionSequence : CompositionElement
    {
        public void CorrectChildPosForHotSpot()
        {
            throw new NotImplementedException("issue 4");
        }

        public static CompositionSequence Create()
        {
            throw new NotImplementedException("issue 4");
        }

        public float currentTime { get; set; }

        public bool cyclic { get; set; }

        public float duration { get; set; }

        public bool m_playingBackwards;

        public Action<CompositionSequence> onFinish { get; set; }

        public bool paused { get; set; }

        public void Play()
        {
            throw new NotImplementedException("issue 4");
        }

        public void PlayAt(float delay)
        {
            throw new NotImplementedException("issue 4");
        }

        public void PlayBackwards()
        {
            throw new NotImplementedException("issue 4");
        }

        public void PlayFrom(float time)
        {
            throw new NotImplementedException("issue 4");
        }

        public void Rewind(bool pingPong = true)
        {
            throw new NotImplementedException("issue 4");
        }

        public void Rewind(float time)
        {
            throw new NotImplementedException("issue 4");
        }

        public void ShowAndPlay()
        {
            throw new NotImplementedException("issue 4");
        }

        public float speed { get; set; }

        public void Stop()
        {
            throw new NotImplementedException("issue 4");
        }

        public void StopAndHide()
        {
            throw new NotImplementedException("issue 4");
        }
    }
}
