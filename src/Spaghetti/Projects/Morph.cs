using System;
using System.IO;
using System.Xml.Serialization;

using Color = System.Drawing.Color;

namespace Spaghetti.Projects
{
    /// <summary>
    /// A morph from a start frame to frame EndFrameNumber of another ILDA file (or the same one).
    /// The start frame is the animation's first frame; the end file is stored by file name and
    /// found in the project on load.
    /// </summary>
    public class Morph
    {
        private StripSet _ildaFile;
        private string _ildaFileName;
        private ColorStrip _startFrame;
        private int _endFrameNumber;

        public Morph()
        {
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

        [XmlAttribute("ildaFile")]
        public string IldaFileName { get { return _ildaFileName; } set { _ildaFileName = value; } }

        [XmlIgnore]
        public ColorStrip StartFrame { set { _startFrame = value; } }

        [XmlAttribute("endFrame")]
        public int EndFrameNumber { get { return _endFrameNumber; } set { _endFrameNumber = value; } }

        /// <summary>
        /// The end frame, or the start frame when the end file is missing.
        /// </summary>
        private ColorStrip EndFrame
        {
            get
            {
                if (_ildaFile == null || _ildaFile.StripCount == 0)
                    return _startFrame;
                int index = Math.Max(0, Math.Min(_endFrameNumber, _ildaFile.StripCount - 1));
                return _ildaFile.Strips[index];
            }
        }

        /// <summary>
        /// The frame at progress 0 (start) to 1 (end).
        /// </summary>
        internal ColorStrip GetFrame(double progress)
        {
            return Interpolate(_startFrame, EndFrame, progress);
        }

        internal Morph Clone()
        {
            Morph copy = new Morph();
            copy._ildaFile = _ildaFile;
            copy._ildaFileName = _ildaFileName;
            copy._startFrame = _startFrame;
            copy._endFrameNumber = _endFrameNumber;
            return copy;
        }

        internal void PostLoadProcess(Project project, ColorStrip startFrame)
        {
            _startFrame = startFrame;
            if (_ildaFileName != null)
            {
                StripSet file = project.GetIldaFile(_ildaFileName);
                if (file != null)
                    _ildaFile = file;
            }
        }

        /// <summary>
        /// Blends two frames point by point. The frame with fewer points is stretched over the
        /// other's count by index (point i of n maps to point i * count / n), and position and
        /// colour go linearly from one to the other.
        /// </summary>
        internal static ColorStrip Interpolate(ColorStrip from, ColorStrip to, double progress)
        {
            if (from == null)
                return to;
            if (to == null)
                return from;

            ColoredPoint[] a = from.Points;
            ColoredPoint[] b = to.Points;
            if (a.Length == 0)
                a = b;
            if (b.Length == 0)
                b = a;
            int count = Math.Max(a.Length, b.Length);
            double t = Math.Max(0, Math.Min(1, progress));

            ColoredPoint[] points = new ColoredPoint[count];
            for (int i = 0; i < count; i++)
            {
                ColoredPoint p = a[(int)((long)i * a.Length / count)];
                ColoredPoint q = b[(int)((long)i * b.Length / count)];
                points[i] = new ColoredPoint(
                    (short)Math.Round(p.X + (q.X - p.X) * t),
                    (short)Math.Round(p.Y + (q.Y - p.Y) * t),
                    (short)Math.Round(p.Z + (q.Z - p.Z) * t),
                    Color.FromArgb(
                        (int)Math.Round(p.Tint.R + (q.Tint.R - p.Tint.R) * t),
                        (int)Math.Round(p.Tint.G + (q.Tint.G - p.Tint.G) * t),
                        (int)Math.Round(p.Tint.B + (q.Tint.B - p.Tint.B) * t)));
            }
            return new ColorStrip(points);
        }
    }
}
