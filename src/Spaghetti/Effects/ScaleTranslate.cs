using System;
using System.Drawing;
using System.Xml.Serialization;
using SharpDX;
using Spaghetti.Projects;

namespace Spaghetti.Effects
{
    /// <summary>
    /// Scales the shape about the origin and moves it to a center, going from the start scale and
    /// center to the end ones across the element, or across each repeat interval.
    /// </summary>
    [XmlType]
    public class ScaleTranslate : Effect
    {
        /// <summary>
        /// The combo index in ScaleTranslateEditor is this value, so the order is fixed.
        /// </summary>
        public enum ScaleTranslateRepeatType
        {
            None = 0,
            Frames = 1,
            Milliseconds = 2,
        }

        [XmlAttribute]
        public float x1Scale;
        [XmlAttribute]
        public float y1Scale;
        [XmlAttribute]
        public float x2Scale;
        [XmlAttribute]
        public float y2Scale;
        // Centers are in data coordinates, the ones ZoomPad.DataCenter gives.
        public PointF startCenter;
        public PointF endCenter;
        [XmlAttribute]
        public bool keepSameSize;
        [XmlAttribute]
        public ScaleTranslateRepeatType repeatType;
        [XmlAttribute]
        public int repeatValue;

        public ScaleTranslate()
        {
        }

        public ScaleTranslate(float x1Scale, float y1Scale, System.Drawing.Point startCenter, float x2Scale, float y2Scale, System.Drawing.Point endCenter, bool keepSameSize, ScaleTranslateRepeatType repeatType, int repeatValue)
        {
            this.x1Scale = x1Scale;
            this.y1Scale = y1Scale;
            this.startCenter = startCenter;
            this.x2Scale = x2Scale;
            this.y2Scale = y2Scale;
            this.endCenter = endCenter;
            this.keepSameSize = keepSameSize;
            this.repeatType = repeatType;
            this.repeatValue = repeatValue;
        }

        public override string Name
        {
            get { return "Scale Translate"; }
        }

        public override int ImageIndex
        {
            get { return 2; }
        }

        public override Type ConfigPanelType
        {
            get { return typeof(ScaleTranslateEditor); }
        }

        public override Effect Clone(EffectsElementBase effectsElement)
        {
            ScaleTranslate copy = new ScaleTranslate(x1Scale, y1Scale, System.Drawing.Point.Empty, x2Scale, y2Scale, System.Drawing.Point.Empty, keepSameSize, repeatType, repeatValue);
            copy.startCenter = startCenter;
            copy.endCenter = endCenter;
            return copy;
        }

        public override PointColorBuffer Apply(PointColorBuffer inputVectorsAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            // The progress runs from 0 on the first frame to 1 on the last frame of the element,
            // or of each repeat interval. A repeat interval in ms is turned into frames at the
            // frame rate, e.g. 500 ms at 30 fps is 15 frames.
            int span = totalFrames;
            int position = frameNumber;
            if (repeatType != ScaleTranslateRepeatType.None && repeatValue > 0)
            {
                span = repeatType == ScaleTranslateRepeatType.Frames ? repeatValue : (int)Math.Round(repeatValue * frameRate / 1000.0);
                if (span < 1)
                    span = 1;
                position = frameNumber % span;
            }
            float progress = span > 1 ? Math.Min(1f, Math.Max(0f, (float)position / (span - 1))) : 0f;

            // With keepSameSize both ends are the same, so the start values hold throughout.
            if (keepSameSize)
                progress = 0f;

            float xScale = x1Scale + (x2Scale - x1Scale) * progress;
            float yScale = y1Scale + (y2Scale - y1Scale) * progress;
            float xCenter = startCenter.X + (endCenter.X - startCenter.X) * progress;
            float yCenter = startCenter.Y + (endCenter.Y - startCenter.Y) * progress;

            Vector3[] vertices = inputVectorsAndColors.Vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = new Vector3(vertices[i].X * xScale + xCenter, vertices[i].Y * yScale + yCenter, vertices[i].Z);
            }

            return inputVectorsAndColors;
        }
    }
}
