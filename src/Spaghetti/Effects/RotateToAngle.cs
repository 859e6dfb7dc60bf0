/*
 * Rotates all points about the X, Y and Z axes by angles that move linearly from the offset values
 * toward the final values across the clip. Apply works out each axis's degrees per frame and
 * converts the current angle through AngleMath. It then builds one rotation matrix and transforms
 * the vertices in place, leaving colors untouched. The public fields are serialized as XML
 * attributes.
 */
using System;
using SharpDX;
using SharpDX.Direct3D9;
using System.Xml.Serialization;
using System.Windows.Forms;

using Spaghetti.Projects;

namespace Spaghetti.Effects
{
    [XmlType]
    public class RotateToAngle : Effect
    {
        [XmlAttribute]
        public int xDegreesFinal;
        [XmlAttribute]
        public int yDegreesFinal;
        [XmlAttribute]
        public int zDegreesFinal;

        [XmlAttribute]
        public int xDegreesOffset;
        [XmlAttribute]
        public int yDegreesOffset;
        [XmlAttribute]
        public int zDegreesOffset;

        [XmlAttribute]
        public bool backAndForth;
        [XmlAttribute]
        public bool displayByCount;
        [XmlAttribute]
        public float displayValue;

        public RotateToAngle()
        {
        }

        /// <summary>
        /// Arguments alternate final and offset for each axis, and Clone passes them in the same
        /// order.
        /// </summary>
        public RotateToAngle(int xDegreesFinal, int xDegreesOffset, int yDegreesFinal, int yDegreesOffset, int zDegreesFinal, int zDegreesOffset)
        {
            this.xDegreesFinal = xDegreesFinal;
            this.yDegreesFinal = yDegreesFinal;
            this.zDegreesFinal = zDegreesFinal;

            this.xDegreesOffset = xDegreesOffset;
            this.yDegreesOffset = yDegreesOffset;
            this.zDegreesOffset = zDegreesOffset;

            displayByCount = true;
            displayValue = 1;
            backAndForth = false;
        }

        public override PointColorBuffer Apply(PointColorBuffer inputVectorAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            int pointCount = inputVectorAndColors.Vertices.Length;

            // An empty path needs no matrix and is returned unchanged.
            if (pointCount == 0)
            {
                return inputVectorAndColors;
            }

            // Linear step: offset 0, final 90 and totalFrames 30 give 3 degrees per frame, so
            // frame 10 is at 30 degrees, and the final angle is reached when frameNumber equals
            // totalFrames.
            float xDegreesPerFrame = (float)(xDegreesFinal - xDegreesOffset) / (float)totalFrames;
            float yDegreesPerFrame = (float)(yDegreesFinal - yDegreesOffset) / (float)totalFrames;
            float zDegreesPerFrame = (float)(zDegreesFinal - zDegreesOffset) / (float)totalFrames;
            
            float xRotation = AngleMath.ConvertToRadiansWrapped(xDegreesOffset + (xDegreesPerFrame * frameNumber));
            float yRotation = AngleMath.ConvertToRadiansWrapped(yDegreesOffset + (yDegreesPerFrame * frameNumber));
            float zRotation = AngleMath.ConvertToRadiansWrapped(zDegreesOffset + (zDegreesPerFrame * frameNumber));

            // SharpDX takes yaw about Y, pitch about X and roll about Z, so the Y, X and Z angles
            // map there, each negated.
            Matrix rotationMatrix = Matrix.RotationYawPitchRoll(-yRotation, -xRotation, -zRotation);
            // Source and destination are the same array, so the input vertices are overwritten.
            Vector3.TransformCoordinate(inputVectorAndColors.Vertices, ref rotationMatrix, inputVectorAndColors.Vertices);

            return inputVectorAndColors;
        }

        public override string Name
        {
            get
            {
                return Properties.Resources.Text074;
            }
        }

        public override int ImageIndex
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// backAndForth, displayByCount and displayValue are not copied; the clone gets the
        /// constructor's values.
        /// </summary>
        public override Effect Clone(EffectsElementBase effectsElement)
        {
            return new RotateToAngle(xDegreesFinal, xDegreesOffset, yDegreesFinal, yDegreesOffset, zDegreesFinal, zDegreesOffset);
        }

        public override System.Type ConfigPanelType
        {
            get { return typeof(RotateToAngleEditor); }
        }
    }
}
