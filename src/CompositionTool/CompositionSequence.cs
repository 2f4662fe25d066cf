using System;
using System.Collections.Generic;
using UnityEngine;

namespace CompositionTool
{
    /// <summary>
    /// A timeline of duration seconds. While playing, currentTime advances by speed each frame and
    /// each child element is shown only inside the lifetime its Animator gives it; children that
    /// wait for their owner (manualUpdate) are updated along while shown. At the end onFinish is
    /// called: a cyclic sequence starts over, any other one stops at its end.
    /// Playing backwards runs the same clock over the timeline mirrored.
    /// </summary>
    public class CompositionSequence : CompositionElement
    {
        private float m_delay;

        /// <summary>
        /// Called after the hotSpot of a sequence is set: children placed in the canvas of the
        /// sequence (origin at its bottom-left corner) are moved so the canvas point hotSpot falls on
        /// the sequence's own origin; nested sequences do the same for their children.
        /// </summary>
        public void CorrectChildPosForHotSpot()
        {
            foreach (Transform child in transform)
            {
                CompositionElement element = child.GetComponent<CompositionElement>();
                if (element != null)
                {
                    child.localPosition -= new Vector3(hotSpot.x, hotSpot.y, 0);
                    CompositionSequence sequence = element as CompositionSequence;
                    if (sequence != null)
                    {
                        sequence.CorrectChildPosForHotSpot();
                    }
                }
            }
        }

        /// <summary>
        /// A stopped, empty sequence with its Animator, updated by its owner (manualUpdate).
        /// </summary>
        public static CompositionSequence Create()
        {
            GameObject gameObject = new GameObject("composition");
            gameObject.AddComponent<Animator>();
            CompositionSequence sequence = gameObject.AddComponent<CompositionSequence>();
            sequence.manualUpdate = true;
            return sequence;
        }

        public float currentTime { get; set; }

        public bool cyclic { get; set; }

        public float duration { get; set; }

        public bool m_playingBackwards;

        public Action<CompositionSequence> onFinish;

        /// <summary>
        /// True while not playing: before the first Play, after Stop and after a non-cyclic end.
        /// </summary>
        public bool paused { get; set; } = true;

        /// <summary>
        /// Plays on from currentTime.
        /// </summary>
        public void Play()
        {
            m_delay = 0;
            paused = false;
        }

        /// <summary>
        /// Plays from the beginning after delay seconds.
        /// </summary>
        public void PlayAt(float delay)
        {
            PlayFrom(0);
            m_delay = delay;
        }

        /// <summary>
        /// Plays from the current pose back to the beginning of the timeline.
        /// </summary>
        public void PlayBackwards()
        {
            if (!m_playingBackwards)
            {
                m_playingBackwards = true;
                currentTime = duration - currentTime;
            }
            Play();
        }

        public void PlayFrom(float time)
        {
            currentTime = time;
            Play();
            Sample(0);
        }

        /// <summary>
        /// Stops at the end (pingPong) or at the beginning of the play.
        /// </summary>
        public void Rewind(bool pingPong = true)
        {
            Rewind(pingPong ? duration : 0);
        }

        /// <summary>
        /// Stops at the given time.
        /// </summary>
        public void Rewind(float time)
        {
            currentTime = time;
            Stop();
        }

        public void ShowAndPlay()
        {
            Show();
            PlayFrom(0);
        }

        public float speed { get; set; } = 1;

        public void Stop()
        {
            paused = true;
            Sample(0);
        }

        public void StopAndHide()
        {
            Stop();
            Hide();
        }

        public override void DoUpdate(float timeDelta)
        {
            if (paused)
            {
                return;
            }

            if (m_delay > 0)
            {
                m_delay -= timeDelta;
                if (m_delay > 0)
                {
                    return;
                }
                timeDelta = -m_delay;
                m_delay = 0;
            }

            float step = timeDelta * speed;
            currentTime += step;
            bool finished = currentTime >= duration;
            if (finished)
            {
                if (cyclic && duration > 0)
                {
                    currentTime %= duration;
                }
                else
                {
                    currentTime = duration;
                    paused = true;
                }
            }

            Sample(step);

            if (finished && onFinish != null)
            {
                onFinish(this);
            }
        }

        /// <summary>
        /// Shows the children alive at the current time, hides the others, and updates the shown
        /// ones that wait for their owner.
        /// </summary>
        private void Sample(float timeDelta)
        {
            float time = m_playingBackwards ? duration - currentTime : currentTime;
            foreach (Transform child in transform)
            {
                CompositionElement element = child.GetComponent<CompositionElement>();
                Animator animator = child.GetComponent<Animator>();
                if (element == null || animator == null)
                {
                    continue;
                }

                bool alive = animator.IsAlive(time);
                if (alive != element.visible)
                {
                    if (alive)
                    {
                        element.Show();
                    }
                    else
                    {
                        element.Hide();
                    }
                }

                if (alive && element.manualUpdate)
                {
                    element.DoUpdate(timeDelta);
                }
            }
        }
    }
}
