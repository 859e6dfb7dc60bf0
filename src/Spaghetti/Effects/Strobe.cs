using System;
using System.Xml.Serialization;
using Spaghetti.Projects;

using Color = System.Drawing.Color;

namespace Spaghetti.Effects
{
    /// <summary>
    /// Flashes the shape: it is shown for OnTime seconds at the start of each flash period and
    /// blanked for the rest. The period comes either from FlashCount flashes spread over the
    /// element, or from StrobeRate flashes per minute.
    /// </summary>
    [XmlType]
    public class Strobe : Effect
    {
        private bool displayByCount;
        private int strobeRate;
        private double onTime;
        private int flashCount;

        public Strobe()
        {
        }

        public Strobe(bool displayByCount, int strobeRate, double onTime, int flashCount)
        {
            this.displayByCount = displayByCount;
            this.strobeRate = strobeRate;
            this.onTime = onTime;
            this.flashCount = flashCount;
        }

        [XmlAttribute("displayByCount")]
        public bool DisplayByCount { get { return displayByCount; } set { displayByCount = value; } }

        /// <summary>
        /// Flashes per minute, used when DisplayByCount is false.
        /// </summary>
        [XmlAttribute("strobeRate")]
        public int StrobeRate { get { return strobeRate; } set { strobeRate = value; } }

        /// <summary>
        /// How long each flash is lit, in seconds.
        /// </summary>
        [XmlAttribute("onTime")]
        public double OnTime { get { return onTime; } set { onTime = value; } }

        /// <summary>
        /// Flashes across the element, used when DisplayByCount is true.
        /// </summary>
        [XmlAttribute("flashCount")]
        public int FlashCount { get { return flashCount; } set { flashCount = value; } }

        public override string Name
        {
            get { return "Strobe"; }
        }

        public override int ImageIndex
        {
            get { return 6; }
        }

        public override Type ConfigPanelType
        {
            get { return typeof(StrobeEditor); }
        }

        public override Effect Clone(EffectsElementBase effectsElement)
        {
            return new Strobe(displayByCount, strobeRate, onTime, flashCount);
        }

        public override PointColorBuffer Apply(PointColorBuffer inputVectorsAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            // Period in frames: e.g. 4 flashes over 120 frames gives 30, and 60 flashes per
            // minute at 30 fps gives 30. The lit part is OnTime at the frame rate, at least one
            // frame.
            double period;
            if (displayByCount)
                period = flashCount > 0 ? (double)totalFrames / flashCount : totalFrames;
            else
                period = strobeRate > 0 ? frameRate * 60.0 / strobeRate : totalFrames;
            if (period < 1)
                period = 1;
            double onFrames = Math.Max(1, onTime * frameRate);

            double positionInPeriod = frameNumber - Math.Floor(frameNumber / period) * period;
            if (positionInPeriod < onFrames)
                return inputVectorsAndColors;

            Color[] colors = inputVectorsAndColors.Colors;
            for (int i = 0; i < colors.Length; i++)
                colors[i] = Color.Black;

            return inputVectorsAndColors;
        }
    }
}
