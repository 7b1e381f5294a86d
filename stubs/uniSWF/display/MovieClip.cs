// Stand-in for the uniSWF renderer, written for this project: MovieClip, a container with a
// timeline. new MovieClip("file.swf:Symbol") is a blank placeholder of that symbol, named after
// the symbol (nothing is read from the swf): 100 x 100, one frame, its children made when first
// asked for (see DisplayObjectContainer). Its timeline is real state: a frame number or a label
// beyond its frames lengthens it (a label asked for the first time is given the next frame, or
// frame 1 on a clip that has neither labels nor more than one frame), a playing clip moves on at
// FrameRate frames a second with the engine's frames, loops if looping, else stops on its last
// frame.
using System;
using System.Collections.Generic;
using pumpkin.swf;

namespace pumpkin.display
{
    public class MovieClip : DisplayObjectContainer
    {
        /// <summary>Frames a second of a playing clip.</summary>
        public const float FrameRate = 30f;

        private readonly Dictionary<string, int> m_labels = new Dictionary<string, int>();
        private int m_totalFrames = 1;
        private int m_currentFrame = 1;
        private float m_frameTime;

        public MovieClip()
        {
        }

        /// <summary>A blank placeholder of the symbol "file.swf:Symbol", named after the symbol.</summary>
        public MovieClip(string symbol)
        {
            int colon = symbol != null ? symbol.LastIndexOf(':') : -1;
            swfUri = new SwfUri(colon >= 0 ? symbol.Substring(0, colon) : symbol, colon >= 0 ? symbol.Substring(colon + 1) : string.Empty);
            name = swfUri.symbol;
            MakePlaceholder();
        }

        /// <summary>The swf and the symbol the clip was made from (empty for a clip made by code).</summary>
        public SwfUri swfUri { get; private set; } = new SwfUri(string.Empty, string.Empty);

        /// <summary>Whether a playing clip starts again from frame 1 after its last frame.</summary>
        public bool looping { get; set; } = true;

        public bool isPlaying { get; private set; }

        /// <summary>Whether text fields take the text of each keyframe as the clip plays (kept as state).</summary>
        public bool enableTextfieldKeyframes { get; set; } = true;

        public int currentFrame { get { return m_currentFrame; } }

        public int totalFrames { get { return m_totalFrames; } }

        public int getCurrentFrame()
        {
            return m_currentFrame;
        }

        public int getTotalFrames()
        {
            return m_totalFrames;
        }

        /// <summary>The label of the current frame or of the nearest labelled frame before it, or null.</summary>
        public string currentLabel
        {
            get
            {
                string label = null;
                int at = 0;
                foreach (KeyValuePair<string, int> l in m_labels)
                    if (l.Value <= m_currentFrame && l.Value >= at)
                    {
                        label = l.Key;
                        at = l.Value;
                    }
                return label;
            }
        }

        internal void MakePlaceholder()
        {
            IsPlaceholder = true;
            srcWidth = 100f;
            srcHeight = 100f;
        }

        /// <summary>The frame of the label: on a placeholder, a label not known yet is given a frame.</summary>
        public int getFrameLabel(string label)
        {
            if (label == null) return 0;
            if (m_labels.TryGetValue(label, out int frame)) return frame;
            if (!IsPlaceholder) return 0;
            frame = m_labels.Count == 0 && m_totalFrames == 1 ? 1 : m_totalFrames + 1;
            m_labels[label] = frame;
            m_totalFrames = Math.Max(m_totalFrames, frame);
            return frame;
        }

        /// <summary>Goes to the frame of the label and stops there.</summary>
        public void setFrameLabel(string label)
        {
            gotoAndStop(label);
        }

        public void gotoAndStop(int frame)
        {
            GoTo(frame);
            stop();
        }

        public void gotoAndStop(string label)
        {
            gotoAndStop(getFrameLabel(label));
        }

        public void gotoAndPlay(int frame)
        {
            GoTo(frame);
            play();
        }

        public void gotoAndPlay(string label)
        {
            gotoAndPlay(getFrameLabel(label));
        }

        public void play()
        {
            if (isPlaying) return;
            isPlaying = true;
            m_frameTime = 0f;
            SwfClock.Add(this);
        }

        public void stop()
        {
            isPlaying = false;
        }

        private void GoTo(int frame)
        {
            if (frame < 1) frame = 1;
            if (frame > m_totalFrames)
            {
                if (IsPlaceholder) m_totalFrames = frame;
                else frame = m_totalFrames;
            }
            m_currentFrame = frame;
        }

        /// <summary>Moves a playing clip on by the time passed; false once it has stopped.</summary>
        internal bool Advance(float deltaTime)
        {
            if (!isPlaying) return false;
            m_frameTime += deltaTime * FrameRate;
            while (m_frameTime >= 1f && isPlaying)
            {
                m_frameTime -= 1f;
                if (m_currentFrame < m_totalFrames) m_currentFrame++;
                else if (looping) m_currentFrame = 1;
                else isPlaying = false;
            }
            return isPlaying;
        }
    }
}
