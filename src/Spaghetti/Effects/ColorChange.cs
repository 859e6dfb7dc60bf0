/*
 * Recolors the lit points of an effect element by fading back and forth between a start color
 * strip and an end color strip over the element's duration. PostLoadProcess stores the element and
 * calls SetFrameCache, which builds frameCache: 1500-point strips where even entries come from the
 * start settings and odd entries from the end settings. Apply then takes the two cache entries
 * around the current frame and blends each non-black point between them, sampling each strip at
 * the point's relative position. PostLoadProcess must run before Apply, and the cache only changes
 * when SetFrameCache runs again.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Spaghetti.Projects;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;

namespace Spaghetti.Effects
{
    [XmlType()]
    public class ColorChange : Effect
    {
        private ColorTypes startType;
        private ColorTypes endType;
        private Color startColor;
        private Color endColor;
        /// <summary>
        /// When true, displayValue is the number of transitions across the element's duration;
        /// otherwise it is the length of one transition in seconds.
        /// </summary>
        private bool displayByCount;
        private float displayValue;
        private bool endIsSameAsStart;
        private EffectsElementBase effectsElement;
        /// <summary>
        /// Holds the alternating start/end strips; Apply reads entries n and n+1 for transition n.
        /// </summary>
        private ColorStrip[] frameCache;

        /// <summary>
        /// Number of rainbow cycles GetSpectrumFrame spreads over the 1500-point strip when a side
        /// uses ColorTypes.Spectrum.
        /// </summary>
        private int startSpectrumCount;
        private int endSpectrumCount;

        [XmlAttribute]
        public bool backAndForth;

        public ColorChange()
        {
        }

        /// <summary>
        /// Only this constructor sets backAndForth; the parameterless one used by XML
        /// deserialization leaves it to the stored attribute.
        /// </summary>
        public ColorChange(ColorTypes StartType, Color StartColor, ColorTypes EndType, Color EndColor, bool DisplayByCount, float DisplayValue, bool EndIsSameAsStart, int StartSpectrumCount, int EndSpectrumCount)
        {
            this.startType = StartType;
            this.endType = EndType;
            this.startColor = StartColor;
            this.endColor = EndColor;
            this.displayByCount = DisplayByCount;
            this.displayValue = DisplayValue;
            this.endIsSameAsStart = EndIsSameAsStart;
            this.startSpectrumCount = StartSpectrumCount;
            this.endSpectrumCount = EndSpectrumCount;
            backAndForth = true;
        }

        /// <summary>
        /// The element must be stored before SetFrameCache, which reads its duration, times and
        /// frames.
        /// </summary>
        public override void PostLoadProcess(EffectsElementBase effectsElement)
        {
            this.effectsElement = effectsElement;

            SetFrameCache();
        }

        public void SetFrameCache()
        {
            // Position of this effect in the element's list, passed to GetFrame for Source strips.
            int index = this.effectsElement.GetEffectIndex(this);

            bool useStartSettings = true;

            int msPerIdle;
            int numberOfCacheItems;

            if (displayByCount)
            {
                // N transitions need N + 1 strips. With duration 5000 ms and displayValue 4, there
                // are 5 strips 1250 ms apart, snapped to a frame by Timing.SnapToFrame.
                numberOfCacheItems = (int)displayValue + 1;
                msPerIdle = Timing.SnapToFrame((int)Math.Round(this.effectsElement.Duration / displayValue));
            }
            else
            {
                int remainder;
                // With duration 5000 ms and displayValue 2 s, DivRem gives 2 remainder 1000, so 3
                // + 1 = 4 strips, covering the partial last transition.
                numberOfCacheItems = Math.DivRem(this.effectsElement.Duration, (int)(displayValue * 1000), out remainder) + 1;
                if (remainder > 0)
                    numberOfCacheItems++;
                msPerIdle = (int)(displayValue * 1000);
            }

            frameCache = new ColorStrip[numberOfCacheItems];

            for (int i = 0; i < numberOfCacheItems; i++)
            {
                // Later sample times can pass the element's end, so they are clamped to one frame
                // before EndTime.
                int timeToUse = Math.Min(effectsElement.StartTime + (i * msPerIdle), effectsElement.EndTime - (int)Timing.frameLength);

                // Entries alternate: index 0, 2, 4… use the start settings, and 1, 3, 5… use the
                // end settings.
                if (useStartSettings)
                {
                    if (startType == ColorTypes.Spectrum)
                        frameCache[i] = this.GetSpectrumFrame(startSpectrumCount);
                    else if (startType == ColorTypes.Custom)
                        frameCache[i] = this.GetCustomFrame(startColor);
                    else
                        frameCache[i] = effectsElement.GetFrame(timeToUse, index);
                }
                else
                {
                    if (endType == ColorTypes.Spectrum)
                        frameCache[i] = GetSpectrumFrame(endSpectrumCount);
                    else if (endType == ColorTypes.Custom)
                        frameCache[i] = GetCustomFrame(endColor);
                    else
                        frameCache[i] = effectsElement.GetFrame(timeToUse, index);
                }

                //flip it for next round
                useStartSettings = !useStartSettings;
            }
        }

        /// <summary>
        /// Copies the settings, then builds a fresh cache against the new element, because the
        /// cache depends on that element's timing and frames.
        /// </summary>
        public override Effect Clone(EffectsElementBase effectsElement)
        {
            ColorChange c = new ColorChange(this.startType, this.startColor, this.endType, this.endColor, this.displayByCount, this.displayValue, this.endIsSameAsStart, startSpectrumCount, endSpectrumCount);
            c.PostLoadProcess(effectsElement);
            return c;
        }

        [XmlIgnore]
        public override string Name
        {
            get { return Properties.Resources.Text022; }
        }

        [XmlIgnore]
        public Color StartColor
        {
            get
            {
                return startColor;
            }
            set
            {
                startColor = value;
            }
        }

        [XmlIgnore]
        public Color EndColor
        {
            get
            {
                return endColor;
            }
            set
            {
                endColor = value;
            }
        }

        /// <summary>
        /// Color is written to XML as its 32-bit ARGB integer, and the setter rebuilds it with
        /// Color.FromArgb.
        /// </summary>
        [XmlAttribute("startColor")]
        public int StartColorXML
        {
            get
            {
                return this.startColor.ToArgb();
            }
            set
            {
                this.startColor = Color.FromArgb(value);
            }
        }

        [XmlAttribute("endColor")]
        public int EndColorXML
        {
            get
            {
                return this.endColor.ToArgb();
            }
            set
            {
                this.endColor = Color.FromArgb(value);
            }
        }

        [XmlAttribute("startType")]
        public ColorTypes StartType
        {
            get
            {
                return startType;
            }
            set
            {
                startType = value;
            }
        }

        [XmlAttribute("endType")]
        public ColorTypes EndType
        {
            get
            {
                return endType;
            }
            set
            {
                endType = value;
            }
        }

        [XmlAttribute("endIsSameAsStart")]
        public bool EndIsSameAsStart
        {
            get
            {
                return endIsSameAsStart;
            }
            set
            {
                endIsSameAsStart = value;
            }
        }

        [XmlAttribute("displayByCount")]
        public bool DisplayByCount
        {
            get
            {
                return displayByCount;
            }
            set
            {
                displayByCount = value;
            }
        }

        [XmlAttribute("displayValue")]
        public float DisplayValue
        {
            get
            {
                return displayValue;
            }
            set
            {
                displayValue = value;
            }
        }

        [XmlAttribute("startSpectrumCount")]
        public int StartSpectrumCount
        {
            get
            {
                return startSpectrumCount;
            }
            set
            {
                startSpectrumCount = value;
            }
        }

        [XmlAttribute("endSpectrumCount")]
        public int EndSpectrumCount
        {
            get
            {
                return endSpectrumCount;
            }
            set
            {
                endSpectrumCount = value;
            }
        }

        [XmlIgnore]
        public override int ImageIndex
        {
            get { return 3; }
        }

        /// <summary>
        /// Source samples the element's own frame, Spectrum builds a rainbow strip, and Custom
        /// fills the strip with a single color.
        /// </summary>
        public enum ColorTypes
        {
            Source,
            Spectrum,
            Custom
        }

        /// <summary>
        /// Blends the two cached strips around frameNumber in place on the input buffer and returns
        /// that same buffer.
        /// </summary>
        public override PointColorBuffer Apply(PointColorBuffer inputVectorAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            // Frames per transition. In count mode it is a fraction of totalFrames; in seconds
            // mode it is displayValue seconds times frameRate, rounded.
            float idleTotalFrames;
            if (displayByCount)
                idleTotalFrames = totalFrames / displayValue;
            else
                idleTotalFrames = (int)Math.Round(displayValue * frameRate);

            // With 100 total frames and displayValue 4, idleTotalFrames is 25. Frame 60 then gives
            // transition 2, 10 frames in, so the blend uses strips 2 and 3.
            int idleFrameNumber = (int)(frameNumber / idleTotalFrames);
            int framesIntoIdle = frameNumber - (int)(idleFrameNumber * idleTotalFrames);
            ColorStrip lowFrame = this.frameCache[idleFrameNumber];
            ColorStrip highFrame = this.frameCache[idleFrameNumber + 1];

            for (int i = 0; i < inputVectorAndColors.Colors.Length; i++)
            {
                // Black points are left unchanged, so unlit points stay dark.
                if (inputVectorAndColors.Colors[i].ToArgb() != Color.Black.ToArgb())
                {
                    Color colorLow = this.GetCustomColor(lowFrame, i, inputVectorAndColors.Colors.Length);
                    Color colorHigh = this.GetCustomColor(highFrame, i, inputVectorAndColors.Colors.Length);
                    int deltaR = colorHigh.R - colorLow.R;
                    int deltaG = colorHigh.G - colorLow.G;
                    int deltaB = colorHigh.B - colorLow.B;

                    // Fraction of the way through the current transition: 10 / 25 = 0.4 in the
                    // example above.
                    float multiplier = framesIntoIdle / (float)idleTotalFrames;

                    int deltaRMultiplied = (int)Math.Round(deltaR * multiplier);
                    int deltaGMultiplied = (int)Math.Round(deltaG * multiplier);
                    int deltaBMultiplied = (int)Math.Round(deltaB * multiplier);

                    int newR = colorLow.R;
                    // The zero check avoids DivRem by zero. With low R 100, high R 200 and
                    // multiplier 0.4, the delta is 100, the scaled value is 40, the remainder is
                    // 40, and newR is 140.
                    if (deltaR != 0)
                    {
                        int remainder;
                        Math.DivRem(deltaRMultiplied, deltaR, out remainder);
                        newR = colorLow.R + remainder;
                    }

                    int newG = colorLow.G;
                    if (deltaG != 0)
                    {
                        int remainder;
                        Math.DivRem(deltaGMultiplied, deltaG, out remainder);
                        newG = colorLow.G + remainder;
                    }

                    int newB = colorLow.B;
                    if (deltaB != 0)
                    {
                        int remainder;
                        Math.DivRem(deltaBMultiplied, deltaB, out remainder);
                        newB = colorLow.B + remainder;
                    }

                    Color newColor = Color.FromArgb(newR, newG, newB);
                    inputVectorAndColors.Colors[i] = newColor;
                }
            }

            return inputVectorAndColors;
        }

        /// <summary>
        /// Builds a 1500-point strip that cycles red→yellow→green→cyan→blue→magenta→red
        /// rainbowCount times, with one channel ramping in each of six segments.
        /// </summary>
        public ColorStrip GetSpectrumFrame(int rainbowCount)
        {
            ColoredPoint[] temp = new ColoredPoint[1500];

            // Points per cycle. With rainbowCount 1, distance is 1500, toCalc is 256 / 250 =
            // 1.024, and each ramp yields 250 points, so six ramps fill 1500.
            float distance = 1500f / rainbowCount;

            int index = 0;
            for (int i = 0; i < rainbowCount && index < 1500; i++)
            {
                float toCalc = 256 / (distance / 6f);
                for (float r = 0; (r <= 255) && (index < 1500); r += toCalc)
                {
                    temp[index] = new ColoredPoint(0, 0, 0, Color.FromArgb(255, ((byte)r), 0));
                    index++;
                }

                for (float r = 255; (r >= 0) && (index < 1500); r -= toCalc)
                {
                    temp[index] = new ColoredPoint(0, 0, 0, Color.FromArgb((byte)r, 255, 0));
                    index++;
                }

                for (float r = 0; (r <= 255) && (index < 1500); r += toCalc)
                {
                    temp[index] = new ColoredPoint(0, 0, 0, Color.FromArgb(0, 255, (byte)r));
                    index++;
                }

                for (float r = 255; (r >= 0) && (index < 1500); r -= toCalc)
                {
                    temp[index] = new ColoredPoint(0, 0, 0, Color.FromArgb(0, (byte)r, 255));
                    index++;
                }

                for (float r = 0; (r <= 255) && (index < 1500); r += toCalc)
                {
                    temp[index] = new ColoredPoint(0, 0, 0, Color.FromArgb((byte)r, 0, 255));
                    index++;
                }

                // On the last cycle this ramp fills all remaining points.
                // Math.Max holds blue at 0 once r goes negative.
                for (float r = 255; (r >= 0 || i == rainbowCount - 1) && (index < 1500); r -= toCalc)
                {
                    temp[index] = new ColoredPoint(0, 0, 0, Color.FromArgb(255, 0, (byte)Math.Max(0f, r)));
                    index++;
                }
            }

            return new ColorStrip(temp);
        }

        /// <summary>
        /// Uses the same 1500-point length as spectrum strips, so sampling in GetCustomColorInt
        /// works the same way for both.
        /// </summary>
        private ColorStrip GetCustomFrame(Color color)
        {
            ColoredPoint[] temp = new ColoredPoint[1500];

            int index = 0;
            while (index < 1500)
            {
                temp[index] = new ColoredPoint(0, 0, 0, color);
                index++;
            }

            return new ColorStrip(temp);
        }

        /// <summary>
        /// An empty strip yields black instead of indexing into an empty array.
        /// </summary>
        private Color GetCustomColor(ColorStrip fc, int i, int max)
        {
            int total = fc.Points.Length;
            if (total != 0)
            {
                return GetCustomColorInt(fc, i, max);
            }
            return Color.Black;
        }

        /// <summary>
        /// Maps light i of numOfLights to the same fraction along the strip. A longer strip is
        /// averaged over a window around that position; otherwise one point is read directly.
        /// </summary>
        private Color GetCustomColorInt(ColorStrip frameCache, int i, int numOfLights)
        {
            float percentageOfTotal = (float)i / (float)numOfLights;

            float numOfPoints = frameCache.Points.Length * percentageOfTotal;

            if (frameCache.Points.Length > numOfLights)
            {
                // With 1500 points, 100 lights and i = 10, the position is 150 and the window is
                // 15 wide, so points 142 through 157 (16 points) are averaged.
                float subset = (float)frameCache.Points.Length / (float)numOfLights;
                int start = Math.Max(0, (int)(numOfPoints - (subset / 2)));
                int end = Math.Min((int)(numOfPoints + (subset / 2)), frameCache.Points.Length - 1);

                int avgRed = 0;
                int avgGreen = 0;
                int avgBlue = 0;

                int index;

                for (index = start; index <= end; index++)
                {
                    avgRed += frameCache.Points[index].Tint.R;
                    avgGreen += frameCache.Points[index].Tint.G;
                    avgBlue += frameCache.Points[index].Tint.B;
                }

                int dividend = (end - start) + 1;
                avgRed /= dividend;
                avgGreen /= dividend;
                avgBlue /= dividend;

                return Color.FromArgb((byte)avgRed, (byte)avgGreen, (byte)avgBlue);
            }
            else
                return frameCache.Points[(int)numOfPoints].Tint;
        }

        /// <summary>
        /// Resets to a single transition across the whole duration: two strips, start then end.
        /// </summary>
        public override void Refactor()
        {
            this.displayByCount = true;
            this.displayValue = 1;
        }

        public override Type ConfigPanelType
        {
            get { return typeof(ColorChangeEditor); }
        }
    }
}
