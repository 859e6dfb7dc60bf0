/*
 * Projects each vertex through a fixed SharpDX look-at view matrix and a perspective projection,
 * writing the results into a new vertex array. The input vertices are left untouched, the input's
 * Colors array is passed into the returned buffer, and frame parameters are ignored, so every
 * frame gets the same transform.
 */
using System;
using SharpDX;
using Spaghetti.Projects;
using System.Windows.Forms;

namespace Spaghetti.Effects
{
    public class Perspective: Effect
    {
        public Perspective()
        {
        }

        public override PointColorBuffer Apply(PointColorBuffer inputVectorAndColors, int totalFrames, int frameNumber, int frameRate)
        {
            // The camera sits at z = -33000, looks toward z = 32767, and has +Y as up.
            SharpDX.Matrix viewMatrix = SharpDX.Matrix.LookAtLH(new SharpDX.Vector3(0, 0, -33000),  new SharpDX.Vector3(0, 0, 32767), new SharpDX.Vector3(0, 32767, 0));

            // The field of view is 0.00008 radians with a square aspect ratio.
            SharpDX.Matrix projectionMatrix = SharpDX.Matrix.PerspectiveFovLH(0.00008f, 1, 0, 0);

            PointColorBuffer rtnFrame = new PointColorBuffer(new Vector3[inputVectorAndColors.Vertices.Length], inputVectorAndColors.Colors);
            SharpDX.Matrix viewProjectionTransformation = SharpDX.Matrix.Multiply(viewMatrix, projectionMatrix);

            // TransformCoordinate divides by w, giving projected coordinates for each vertex.
            SharpDX.Vector3.TransformCoordinate(inputVectorAndColors.Vertices, ref viewProjectionTransformation, rtnFrame.Vertices);

            return rtnFrame;
        }

        public override string Name
        {
            get { return "Perspective"; }
        }

        public override int ImageIndex
        {
            get { return 4; }
        }

        /// <summary>
        /// The effect holds no settings, so a new instance is enough and the element is not needed.
        /// </summary>
        public override Effect Clone(EffectsElementBase effectsElement)
        {
            Perspective returnValue = new Perspective();

            return returnValue;
        }

        public override Type ConfigPanelType
        {
            get { return typeof(PlaceholderControl); }
        }
    }
}
