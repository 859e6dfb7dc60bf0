/*
 * Displaces each vertex of a point buffer by three sine waves, one per axis, built from integer
 * amplitude, frequency and phase-speed settings saved as XML attributes. Apply runs once per
 * frame, and because the phase grows with the frame number, the waves travel over time.
 */
using System;
using SharpDX;
using System.Xml.Serialization;
using Spaghetti.Projects;

namespace Spaghetti.Effects
{
	/// <summary>
	/// <see cref="Effect"/> that adds periodic waves of a specified amplitude, frequency, and phase.
	/// </summary>
	public class Waves : Effect
	{
		[XmlAttribute]
		public int xAmplitude;
		[XmlAttribute]
		public int yAmplitude;
		[XmlAttribute]
        public int zAmplitude;
		[XmlAttribute]
		public int xFrequency;
		[XmlAttribute]
		public int yFrequency;
		[XmlAttribute]
		public int zFrequency;
		[XmlAttribute]
		public int xPhaseSpeed;
		[XmlAttribute]
		public int yPhaseSpeed;
		[XmlAttribute]
        public int zPhaseSpeed;

		public Waves()
		{
		}

		/// <summary>
		/// Arguments alternate amplitude and frequency for each axis, unlike the field order, and
		/// Clone passes its values in this same order.
		/// </summary>
		public Waves(int XAmplitude, int XFrequency, int YAmplitude, int YFrequency, int ZAmplitude, int ZFrequency, int XPhaseSpeed, int YPhaseSpeed,
			int ZPhaseSpeed)
		{
			xAmplitude = XAmplitude;
			yAmplitude = YAmplitude;
			zAmplitude = ZAmplitude;

			xFrequency = XFrequency;
			yFrequency = YFrequency;
			zFrequency = ZFrequency;

			xPhaseSpeed = XPhaseSpeed;
			yPhaseSpeed = YPhaseSpeed;
			zPhaseSpeed = ZPhaseSpeed;
		}

		/// <summary>
		/// Display name of the effect in the effects window
		/// </summary>
		public override string Name
		{
			get
			{
				return Spaghetti.Properties.Resources.Text117;
			}
		}

		public override PointColorBuffer Apply(PointColorBuffer inputVectorsAndColors, int totalFrames, int frameNumber, int frameRate)
		{
            Vector3[] vertices = inputVectorsAndColors.Vertices;
			float position = 0f;
			float phase = 0f;
			int dx, dy, dz;
            
			for (int index = 0; index < vertices.Length; index++)
			{
				var point = vertices[index];

				// Maps the coordinate from the range -32768..32768 onto 0..1, so Y = 0 gives 0.5;
				// the x offset depends on Y, while the y and z offsets below depend on X.
				position = (point.Y + 32768f) / 65536f;
                // The phase grows linearly with the frame number: with xPhaseSpeed 9 it advances
                // 0.01 radians per frame.
                phase = this.xPhaseSpeed * frameNumber / 900f;
				// For example, amplitude 1, frequency 4, Y = 0 and frame 0 give 200 * sin(1) ≈
				// 168.3, which the cast truncates to 168.
				dx = (int)(this.xAmplitude * 200 * Math.Sin(this.xFrequency * position / 2 + phase));

				position = (point.X + 32768f) / 65536f;
                phase = this.yPhaseSpeed * frameNumber / 900f;
				dy = (int)(this.yAmplitude * 200 * Math.Sin(this.yFrequency * position / 2 + phase));

				position = (point.X + 32768f) / 65536f;
				phase = this.zPhaseSpeed * frameNumber / 900f;
				dz = (int)(this.zAmplitude * 200 * Math.Sin(this.zFrequency * position / 2 + phase));

				// The loop writes into the vertex array taken from the input buffer, so the buffer
				// returned is the same one passed in.
				vertices[index] = new Vector3((point.X + dx), (point.Y + dy), (point.Z + dz));
			}
			return inputVectorsAndColors;
		}

		/// <summary>
		/// The index of the displayed image in the Effects window
		/// </summary>
		public override int ImageIndex
		{
			get { return 4; }
		}
		/// <summary>
		/// Returns a copy of the <see cref="Waves"/> effect
		/// </summary>
		public override Effect Clone(EffectsElementBase effectsElement)
		{
			return new Waves(xAmplitude, xFrequency, yAmplitude, yFrequency, zAmplitude, zFrequency, xPhaseSpeed,
				yPhaseSpeed, zPhaseSpeed);
		}

		public override Type ConfigPanelType
		{
			get
			{
				return typeof(WavesEditorForm);
			} 
		}
	}
}
