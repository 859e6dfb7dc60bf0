/*
 * Reveals or hides a point path frame by frame by keeping a growing or shrinking prefix or suffix
 * of the input points. Apply turns the start and end holds into frame counts and keeps the path
 * empty or whole while a frame lies inside a hold. Between the holds it maps the frame's progress
 * to a point count and copies that slice of vertices and colors into a new buffer. Settings are
 * XML attributes, so they survive serialization.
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
    public class Draw : Effect
    {
        /// <summary>
        /// Parameterless constructor, as XmlSerializer requires; every setting keeps its type
        /// default until deserialization fills it.
        /// </summary>
        public Draw()
        {
        }

        public Draw(DrawModes mode, bool startHoldByTime, float startHold, bool endHoldByTime, float endHold)
        {
            this.mode = mode;
            this.startHoldByTime = startHoldByTime;
            this.startHold = startHold;
            this.endHoldByTime = endHoldByTime;
            this.endHold = endHold;

            backAndForth = false;
            displayByCount = true;
            displayValue = 1;
        }

        public override string Name
        {
            get
            {
                return Properties.Resources.Text038;
            }
        }

        /// <summary>
        /// Copies only the mode and the four hold settings, so the clone gets the constructor's
        /// values for backAndForth, displayByCount and displayValue; effectsElement is not used.
        /// </summary>
        public override Effect Clone(EffectsElementBase effectsElement)
        {
            return new Draw(mode, startHoldByTime, startHold, endHoldByTime, endHold);
        }

        public override System.Type ConfigPanelType
        {
            get { return typeof(DrawEffectPanel); }
        }

        /// <summary>
        /// XmlSerializer writes only public members, so each private setting is exposed through a
        /// property that names its attribute.
        /// </summary>
        [XmlAttribute("drawMode")]
        public DrawModes DrawMode
        {
            set
            {
                mode = value;
            }

            get
            {
                return mode;
            }
        }

        [XmlAttribute("startHoldByTime")]
        public bool StartHoldByTime
        {
            set
            {
                startHoldByTime = value;
            }

            get
            {
                return startHoldByTime;
            }
        }

        [XmlAttribute("endHoldByTime")]
        public bool EndHoldByTime
        {
            set
            {
                endHoldByTime = value;
            }

            get
            {
                return endHoldByTime;
            }
        }

        [XmlAttribute("startHold")]
        public float StartHold
        {
            set
            {
                startHold = value;
            }

            get
            {
                return startHold;
            }
        }

        [XmlAttribute("endHold")]
        public float EndHold
        {
            set
            {
                endHold = value;
            }

            get
            {
                return endHold;
            }
        }

        private DrawModes mode;
        private bool startHoldByTime;
        private bool endHoldByTime;
        private float startHold;
        private float endHold;

        [XmlAttribute]
        public bool backAndForth;
        [XmlAttribute]
        public bool displayByCount;
        [XmlAttribute]
        public float displayValue;

        public enum DrawModes
        {
            DrawFromStart,
            DrawFromEnd,
            EraseFromStart,
            EraseFromEnd
        }

        public override PointColorBuffer Apply(PointColorBuffer inputVectorsAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            int startFrames;
            int endFrames;

            // A hold by time is frameRate times the hold value; otherwise it is a fraction of the
            // clip, e.g. startHold 0.1 with totalFrames 100 gives 10 frames.
            if (startHoldByTime)
            {
                startFrames = (int)Math.Round(frameRate * startHold);
            }
            else
            {
                startFrames = (int)Math.Round(totalFrames * startHold);
            }

            if (endHoldByTime)
            {
                endFrames = (int)Math.Round(frameRate * endHold);
            }
            else
            {
                endFrames = (int)Math.Round(totalFrames * endHold);
            }

            PointColorBuffer imageVectorsAndColors = new PointColorBuffer();

            bool isInStart = frameNumber < startFrames;
            // Frames count from zero: with totalFrames 100, startFrames 10 and endFrames 10,
            // frames 0 to 9 are in the start hold and frames 90 to 99 are in the end hold.
            bool isInEnd = frameNumber > (totalFrames - endFrames) - 1;
            bool isInHold = isInStart || isInEnd;

            //This will return an empty vector until drawing starts or once erasing has finished.
            if (isInStart && ((mode == DrawModes.DrawFromStart) || (mode == DrawModes.DrawFromEnd)) || 
                isInEnd && ((mode == DrawModes.EraseFromStart) || (mode == DrawModes.EraseFromEnd)))
            {
                // Draw modes show nothing before drawing starts and erase modes show nothing after
                // erasing ends, so a fresh empty buffer is returned.
                imageVectorsAndColors.Vertices = new Vector3[0];
                imageVectorsAndColors.Colors = new Color[0];
                return imageVectorsAndColors;
            }
            //This will just return the input vectors unchanged.
            else if (isInHold)
            {
                // In the opposite hold the path is whole, and the input buffer itself is returned
                // rather than a copy.
                return inputVectorsAndColors;
            }

            //Calculate the share of the frames that is already drawn.
            totalFrames = (totalFrames - startFrames) - endFrames;
            // totalFrames now counts the frames between the holds. Any frame reaching here has
            // startFrames <= frameNumber < totalFrames - endFrames, so this count is at least 1
            // and the share is at most 1. Example: 100 frames with holds of 10 and 10 gives 80;
            // frame 10 gives 1/80 and frame 89 gives 80/80.
            float percentDrawn = ((float)((frameNumber - startFrames) + 1) / (float)totalFrames);

            int vectorCount = inputVectorsAndColors.Vertices.Length;
            // Rounded share of the input points, e.g. 200 points at 0.25 gives 50.
            int vectorsUpToFrame = (int)Math.Round(inputVectorsAndColors.Vertices.Length * percentDrawn);
            int pointCount;

            if (mode == DrawModes.DrawFromStart || mode == DrawModes.DrawFromEnd)
            {
                pointCount = vectorsUpToFrame;
            }
            else
            {
                // Erase modes keep the points not yet erased, the remainder after
                // vectorsUpToFrame.
                pointCount = vectorCount - vectorsUpToFrame;
            }

            //The target vectors to return.
            imageVectorsAndColors.Vertices = new Vector3[pointCount];
            // The copies below take as many colors as vertices, so Colors must be at least as long
            // as Vertices.
            imageVectorsAndColors.Colors = new Color[pointCount];

            //Drawing mode.
            if (mode == DrawModes.DrawFromStart)
            {
                Array.Copy(inputVectorsAndColors.Vertices, imageVectorsAndColors.Vertices, pointCount);
                Array.Copy(inputVectorsAndColors.Colors, imageVectorsAndColors.Colors, pointCount);
            }
            else if (mode == DrawModes.DrawFromEnd)
            {
                // Takes the last vectorsUpToFrame points: with 100 points and 25 drawn, indices 75
                // to 99.
                Array.Copy(inputVectorsAndColors.Vertices, vectorCount - vectorsUpToFrame, imageVectorsAndColors.Vertices, 0, pointCount);
                Array.Copy(inputVectorsAndColors.Colors, vectorCount - vectorsUpToFrame, imageVectorsAndColors.Colors, 0, pointCount);
            }
            else if (mode == DrawModes.EraseFromStart)
            {
                // Skips the first vectorsUpToFrame points and keeps the rest, e.g. indices 25 to
                // 99.
                Array.Copy(inputVectorsAndColors.Vertices, vectorsUpToFrame, imageVectorsAndColors.Vertices, 0, pointCount);
                Array.Copy(inputVectorsAndColors.Colors, vectorsUpToFrame, imageVectorsAndColors.Colors, 0, pointCount);
            }
            else if (mode == DrawModes.EraseFromEnd)
            {
                // Same copy as DrawFromStart, but pointCount is the remainder, so points vanish
                // from the end first: indices 0 to 74.
                Array.Copy(inputVectorsAndColors.Vertices, imageVectorsAndColors.Vertices, pointCount);
                Array.Copy(inputVectorsAndColors.Colors, imageVectorsAndColors.Colors, pointCount);
            }

            return imageVectorsAndColors;
        }

        public override int ImageIndex
        {
            get
            {
                return 7;
            }
        }
    }
}
