/*
 * Fades every point's color in at the start of a clip and out at its end by scaling red, green and
 * blue with one brightness multiplier per frame. Each fade length is either frameRate times its
 * value or a percentage of totalFrames. A value of zero or less turns that fade off. Apply writes
 * the scaled colors back into the input buffer and returns that same buffer.
 */
using System;
using SharpDX;
using SharpDX.Direct3D9;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;

using Spaghetti.Projects;

using Color = System.Drawing.Color;

namespace Spaghetti.Effects
{
    public class Fade : Effect
    {
        public Fade()
        {
        }

        public Fade(bool fadeInByTime, bool fadeOutByTime, float fadeIn, float fadeOut)
        {
            this.fadeInByTime = fadeInByTime;
            this.fadeIn = fadeIn;
            this.fadeOutByTime = fadeOutByTime;
            this.fadeOut = fadeOut;
        }

        public override string Name
        {
            get
            {
                return Properties.Resources.Text045;
            }
        }

        public override Effect Clone(EffectsElementBase effectsElement)
        {
            return new Fade(fadeInByTime, fadeOutByTime, fadeIn, fadeOut);
        }

        public override System.Type ConfigPanelType
        {
            get { return typeof(FadeEffectPanel); }
        }

        [XmlAttribute]
        public bool fadeInByTime;
        [XmlAttribute]
        public bool fadeOutByTime;
        [XmlAttribute]
        public float fadeIn;
        [XmlAttribute]
        public float fadeOut;

        public override PointColorBuffer Apply(PointColorBuffer inputVectorsAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            // The fade lengths and the multiplier depend only on the frame, so every point gets
            // the same factor.
            for (int z = 0, lenz = inputVectorsAndColors.Colors.Length; z < lenz; z++)
            {
                //Calculate the on magnitude.
                int onAmountFrames = 0;
                float onMagnitude = 0;
                if (fadeIn > 0)
                {
                    if (fadeInByTime)
                    {
                        onAmountFrames = (int)(frameRate * fadeIn);
                    }
                    else
                    {
                        // Percent of the clip, truncated: fadeIn 10 with totalFrames 95 gives 9
                        // frames.
                        onAmountFrames = (int)((float)totalFrames * ((float)fadeIn / 100.0f));
                    }

                    // If truncation gives 0 frames, the float division yields infinity, but
                    // frameNumber < onAmountFrames then never holds for a non-negative frame, so
                    // the value goes unused.
                    onMagnitude = 1.0f / (float)onAmountFrames;
                }

                //Calculate the off magnitude.
                int offAmountFrames = 0;
                float offMagnitude = 0;
                if (fadeOut > 0)
                {
                    if (fadeOutByTime)
                    {
                        offAmountFrames = (int)(frameRate * fadeOut);
                    }
                    else
                    {
                        offAmountFrames = (int)((float)totalFrames * ((float)fadeOut / 100.0f));
                    }

                    offMagnitude = 1.0f / (float)offAmountFrames;
                }

                //Calculate the current brightness.
                Color color = inputVectorsAndColors.Colors[z];
                float multiplier = 1.0f;

                if (frameNumber < onAmountFrames)
                {
                    // Rises linearly: with 10 fade-in frames, frame 0 is black and frame 5 is at
                    // half brightness; from frame 10 on the multiplier stays 1.
                    multiplier = Math.Min(frameNumber * onMagnitude, 1);
                }

                int framesLeft = totalFrames - frameNumber;

                if (framesLeft <= offAmountFrames)
                {
                    // framesLeft - 1 makes the last frame black: with 100 frames and 10 fade-out
                    // frames, frame 90 gives 0.9 and frame 99 gives 0. Min keeps the darker factor
                    // where both fades overlap.
                    multiplier = Math.Min((framesLeft - 1) * offMagnitude, multiplier);
                }

                // The three-argument FromArgb sets alpha to 255, so any input alpha is replaced.
                color = Color.FromArgb((byte)(color.R * multiplier), (byte)(color.G * multiplier), (byte)(color.B * multiplier));
                inputVectorsAndColors.Colors[z] = color;
            }

            return inputVectorsAndColors;
        }

        public override int ImageIndex
        {
            get
            {
                return 5;
            }
        }
    }
}
