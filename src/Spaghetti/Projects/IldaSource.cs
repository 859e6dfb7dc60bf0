using System;
using System.IO;
using System.Xml.Serialization;

namespace Spaghetti.Projects
{
    /// <summary>
    /// Frames taken from an ILDA file of the project, from FirstIldaFrame to LastIldaFrame:
    /// - FrameBased: one frame per Timing.TimeUnit, looping over the range;
    /// - TimeBased: the range played RepeatValue times, stretched over the element;
    /// - Morph: the first frame morphing into Morph's end frame, RepeatValue times;
    /// - MultiMorph: each frame of the range morphing into the next, RepeatValue times.
    /// The file is stored by file name and found in the project on load.
    /// </summary>
    public class IldaSource : FrameSource
    {
        private StripSet _ildaFile;
        private string _ildaFileName;
        private int _firstIldaFrame;
        private int _lastIldaFrame;
        private int _repeatValue;
        private AnimationModes _mode = AnimationModes.FrameBased;
        private Morph _morph;

        public IldaSource()
        {
        }

        public IldaSource(StripSet ildaFile, Project project)
        {
            _project = project;
            IldaFile = ildaFile;
            _lastIldaFrame = ildaFile.StripCount - 1;
        }

        [XmlIgnore]
        public StripSet IldaFile
        {
            get { return _ildaFile; }
            set
            {
                _ildaFile = value;
                _ildaFileName = value == null ? null : Path.GetFileName(value.SourcePath);
            }
        }

        /// <summary>
        /// The bare file name, as the project's ILDA file cache keys it.
        /// </summary>
        [XmlAttribute("ildaFile")]
        public string IldaFileName { get { return _ildaFileName; } set { _ildaFileName = value; } }

        [XmlAttribute("firstFrame")]
        public int FirstIldaFrame { get { return _firstIldaFrame; } set { _firstIldaFrame = value; } }

        [XmlAttribute("lastFrame")]
        public int LastIldaFrame { get { return _lastIldaFrame; } set { _lastIldaFrame = value; } }

        /// <summary>
        /// How often the range plays across the element; 0 in FrameBased mode means it loops for
        /// as long as the element lasts.
        /// </summary>
        [XmlAttribute("repeat")]
        public int RepeatValue { get { return _repeatValue; } set { _repeatValue = value; } }

        [XmlAttribute("mode")]
        public AnimationModes Mode { get { return _mode; } set { _mode = value; } }

        [XmlElement("Morph")]
        public Morph Morph { get { return _morph; } set { _morph = value; } }

        /// <summary>
        /// The frames in the range, first and last included (a range may run backwards).
        /// </summary>
        [XmlIgnore]
        public override int TotalFrames
        {
            get { return Math.Abs(_lastIldaFrame - _firstIldaFrame) + 1; }
        }

        [XmlIgnore]
        public override int ImageIndex
        {
            get { return 8; }
        }

        public override string ToString()
        {
            return _ildaFileName ?? string.Empty;
        }

        public override FrameSource Clone()
        {
            IldaSource copy = new IldaSource();
            copy._project = _project;
            copy._ildaFile = _ildaFile;
            copy._ildaFileName = _ildaFileName;
            copy._firstIldaFrame = _firstIldaFrame;
            copy._lastIldaFrame = _lastIldaFrame;
            copy._repeatValue = _repeatValue;
            copy._mode = _mode;
            copy._morph = _morph == null ? null : _morph.Clone();
            // The copy is one more use of the file.
            if (_project != null && _ildaFileName != null)
                _project.GetIldaFile(_ildaFileName);
            return copy;
        }

        /// <summary>
        /// The ILDA frame at index steps into the range.
        /// </summary>
        private ColorStrip RangeFrame(int step)
        {
            int direction = _lastIldaFrame >= _firstIldaFrame ? 1 : -1;
            int index = _firstIldaFrame + direction * step;
            index = Math.Max(0, Math.Min(index, _ildaFile.StripCount - 1));
            return _ildaFile.Strips[index];
        }

        public override ColorStrip GetFrame(int animationTime, int duration)
        {
            if (_ildaFile == null || _ildaFile.StripCount == 0 || duration <= 0)
                return null;

            int total = TotalFrames;
            int repeats = Math.Max(1, _repeatValue);
            switch (_mode)
            {
                case AnimationModes.FrameBased:
                    {
                        // e.g. at 30 fps, 100 ms in is frame 3 of the range.
                        int step = (int)Math.Floor(animationTime / Timing.TimeUnit);
                        return RangeFrame(step % total);
                    }
                case AnimationModes.TimeBased:
                    {
                        // e.g. 10 frames twice over 2000 ms: 100 ms per frame, 1500 ms is frame 5.
                        long step = (long)animationTime * total * repeats / duration;
                        return RangeFrame((int)(step % total));
                    }
                case AnimationModes.Morph:
                    {
                        double progress = Progress(animationTime, duration, repeats);
                        if (_morph == null)
                            return RangeFrame(0);
                        return _morph.GetFrame(progress);
                    }
                case AnimationModes.MultiMorph:
                    {
                        // The range's total - 1 morphs share each repeat equally.
                        if (total == 1)
                            return RangeFrame(0);
                        double position = Progress(animationTime, duration, repeats) * (total - 1);
                        int segment = Math.Min((int)Math.Floor(position), total - 2);
                        return Morph.Interpolate(RangeFrame(segment), RangeFrame(segment + 1), position - segment);
                    }
            }
            return null;
        }

        /// <summary>
        /// How far into the current repeat time is, from 0 to 1 (reaching 1 on the last frame
        /// time before the end).
        /// </summary>
        private static double Progress(int animationTime, int duration, int repeats)
        {
            double repeatLength = (double)duration / repeats;
            double inRepeat = animationTime - Math.Floor(animationTime / repeatLength) * repeatLength;
            double last = repeatLength - Timing.frameLength;
            if (last <= 0)
                return 0;
            return Math.Min(1, inRepeat / last);
        }

        public override void PostLoadProcess(Project project)
        {
            base.PostLoadProcess(project);
            if (_ildaFileName != null)
            {
                StripSet file = project.GetIldaFile(_ildaFileName);
                if (file != null)
                    _ildaFile = file;
            }
            if (_morph != null && _ildaFile != null && _ildaFile.StripCount > 0)
                _morph.PostLoadProcess(project, RangeFrame(0));
        }
    }
}
