/*
 * Rotates every vertex about the X, Y and Z axes. Each axis angle grows linearly with the frame
 * number from a fixed offset, so playing successive frames spins the shape. The six integer fields
 * are the only state and are stored as XML attributes. Apply transforms the input buffer's
 * vertices in place and returns that same buffer.
 */
using System;
using SharpDX;
using System.Xml.Serialization;
using Spaghetti.Properties;
using Spaghetti.Projects;

namespace Spaghetti.Effects
{
    [XmlType()]
    public class Rotate : Effect
    {
        /// <summary>
        /// Angle fields are in degrees; the angle for an axis at frame f is offset + perFrame × f.
        /// </summary>
        [XmlAttribute]
        public int xDegreesPerFrame;
        [XmlAttribute]
        public int yDegreesPerFrame;
        [XmlAttribute]
        public int zDegreesPerFrame;
        [XmlAttribute]
        public int xDegreesOffset;
        [XmlAttribute]
        public int yDegreesOffset;
        [XmlAttribute]
        public int zDegreesOffset;

        public Rotate()
        {

        }

        public Rotate(int xDegreesPerFrame, int xDegreesOffset, int yDegreesPerFrame, int yDegreesOffset, int zDegreesPerFrame, int zDegreesOffset)
        {
            this.xDegreesPerFrame = xDegreesPerFrame;
            this.yDegreesPerFrame = yDegreesPerFrame;
            this.zDegreesPerFrame = zDegreesPerFrame;
            this.xDegreesOffset = xDegreesOffset;
            this.yDegreesOffset = yDegreesOffset;
            this.zDegreesOffset = zDegreesOffset;
        }

        public override PointColorBuffer Apply(PointColorBuffer inputVectorAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            // An empty vertex array is returned as is without building a matrix.
            if (inputVectorAndColors.Vertices.Length != 0)
            {
                // With xDegreesOffset 10, xDegreesPerFrame 5 and frame 4, the X angle is 30
                // degrees.
                float xRadians = AngleMath.ConvertToRadians(xDegreesOffset + xDegreesPerFrame * frameNumber);
                float yRadians = AngleMath.ConvertToRadians(yDegreesOffset + yDegreesPerFrame * frameNumber);
                float zRadians = AngleMath.ConvertToRadians(zDegreesOffset + zDegreesPerFrame * frameNumber);

                // Yaw turns about Y, pitch about X and roll about Z. All three angles are negated,
                // so the rotation runs opposite to SharpDX's default direction.
                Matrix rotationMatrix = Matrix.RotationYawPitchRoll(-yRadians, -xRadians, -zRadians);
                Vector3.TransformCoordinate(inputVectorAndColors.Vertices, ref rotationMatrix, inputVectorAndColors.Vertices);
            }
            return inputVectorAndColors;
        }

        public override string Name
        {
            get { return Resources.Text073; }
        }

        public override int ImageIndex
        {
            get { return 1; }
        }

        /// <summary>
        /// Copies all six settings; the element is not used.
        /// </summary>
        public override Effect Clone(EffectsElementBase effectsElement)
        {
            return new Rotate(xDegreesPerFrame, xDegreesOffset, yDegreesPerFrame, yDegreesOffset, zDegreesPerFrame, zDegreesOffset);
        }

        public override Type ConfigPanelType
        {
            get { return typeof(RotateEffectEditor); }
        }
    }
}
