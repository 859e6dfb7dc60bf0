using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace HI.Common.Configuration
{
	/// <summary>
	/// Describes a single projector configuration.
	/// </summary>
	public class ProjectorConfiguration
	{
		/// <summary>
		/// Red color mapping slope.
		/// </summary>
		private double RedColorMapSlope = 0;

		/// <summary>
		/// Green color mapping slope.
		/// </summary>
		private double GreenColorMapSlope = 0;

		/// <summary>
		/// Blue color mapping slope.
		/// </summary>
		private double BlueColorMapSlope = 0;

		/// <summary>
		/// Rotation index.
		/// </summary>
		/// <value>
		/// This is an integer representation of the number of degrees to rotate the image.
		/// The angle should be divided by 10 to get the actual number of degrees, as only
		/// tenth place increments are allowed to be specified by the user.
		/// </value>
		private int RotationIndex = 0;

		/// <summary>
		/// Scaling applied to rotated coordinates.
		/// </summary>
		private double RotationScale = 0;

		/// <summary>
		/// Cosine.
		/// </summary>
		private double Cos = 0;

		/// <summary>
		/// Sine.
		/// </summary>
		private double Sin = 0;

		/// <summary>
		/// Reference to the projector to which this configuration belongs.
		/// </summary>
		public ProjectorController ProjectorController;

		/// <summary>
		/// Red mapping color.
		/// </summary>
		public MapColor RedMapColor;

		/// <summary>
		/// Blue mapping color.
		/// </summary>
		public MapColor BlueMapColor;

		/// <summary>
		/// Green mapping color.
		/// </summary>
		public MapColor GreenMapColor;

		/// <summary>
		/// X inversion.
		/// </summary>
		public bool InvertX;

		/// <summary>
		/// Y inversion.
		/// </summary>
		public bool InvertY;

		/// <summary>
		/// Invert red blanking.
		/// </summary>
		public bool InvertRedBlanking;

		/// <summary>
		/// Invert green blanking.
		/// </summary>
		public bool InvertGreenBlanking;

		/// <summary>
		/// Invert blue blanking.
		/// </summary>
		public bool InvertBlueBlanking;

		/// <summary>
		/// Red minimum.
		/// </summary>
		private byte RedMin = 0;

		/// <summary>
		/// Green minimum.
		/// </summary>
		private byte GreenMin = 0;

		/// <summary>
		/// Blue minimum.
		/// </summary>
		private byte BlueMin = 0;

		/// <summary>
		/// Red maximum.
		/// </summary>
		private byte RedMax = 255;

		/// <summary>
		/// Green maximum.
		/// </summary>
		private byte GreenMax = 255;

		/// <summary>
		/// Blue maximum.
		/// </summary>
		private byte BlueMax = 255;

		/// <summary>
		/// Center of the image.
		/// </summary>
		public PointF Center;

		/// <summary>
		/// Number of points to add before blanking occurs.
		/// </summary>
		public int LightBeforeBlank;

		/// <summary>
		/// NumberOfPoints to add after blanking occurs.
		/// </summary>
		public int BlankAfterBlank;

		/// <summary>
		/// Size of the blanking steps.
		/// </summary>
		public int BlankedPointSpacing;

		/// <summary>
		/// Flag indicating whether blanking optimization is enabled or not.
		/// </summary>
		public bool BlankingOptimizationEnabled;

		/// <summary>
		/// Flag indicating whether blind spots are enabled or not.
		/// </summary>
		public bool BlindSpotsEnabled;

		/// <summary>
		/// X Scaling.
		/// </summary>
		public double XScale;

		/// <summary>
		/// Y Scaling.
		/// </summary>
		public double YScale;

		/// <summary>
		/// Maximum PPS.
		/// </summary>
		public int MaxPPS;

		/// <summary>
		/// Minimum PPS.
		/// </summary>
		public int MinPPS;

		/// <summary>
		/// Horizontal skew.
		/// </summary>
		public double HSkew;

		/// <summary>
		/// Vertical skew.
		/// </summary>
		public double VSkew;

		/// <summary>
		/// Pitch.
		/// </summary>
		public double Pitch;

		/// <summary>
		/// Yaw.
		/// </summary>
		public double Yaw;

		/// <summary>
		/// Red modulation.
		/// </summary>
		public Modulation RedModulation;

		/// <summary>
		/// Green modulation.
		/// </summary>
		public Modulation GreenModulation;

		/// <summary>
		/// Blue modulation.
		/// </summary>
		public Modulation BlueModulation;

		/// <summary>
		/// Swap X and Y.
		/// </summary>
		public bool SwapXY;

		/// <summary>
		/// Name of the configuration.
		/// </summary>
		public string Name;

		/// <summary>
		/// Blind spots.
		/// </summary>
		public BlindSpot[] BlindSpots;

		/// <summary>
		/// Flag indicating whether blind spot borders are visible or not.
		/// </summary>
		[XmlIgnore]
		public bool ShowBlindSpotBorders;

		/// <summary>
		/// Initializes a new instance of the ProjectorConfiguration class.
		/// </summary>
		public ProjectorConfiguration()
		{
			RedMapColor = MapColor.Red;
			BlueMapColor = MapColor.Blue;
			GreenMapColor = MapColor.Green;
			InvertX = false;
			InvertY = false;
			InvertRedBlanking = false;
			InvertGreenBlanking = false;
			InvertBlueBlanking = false;
			RedMinimum = 0;
			GreenMinimum = 0;
			BlueMinimum = 0;
			RedMaximum = 255;
			GreenMaximum = 255;
			BlueMaximum = 255;
			LightBeforeBlank = 10;
			BlankAfterBlank = 10;
			BlankedPointSpacing = 1000;
			BlankingOptimizationEnabled = true;
			BlindSpotsEnabled = false;
			XScale = 0.25;
			YScale = 0.25;
			MaxPPS = 15000;
			MinPPS = 10000;
			HSkew = 0.0;
			VSkew = 0.0;
			Pitch = 0.0;
			Yaw = 0.0;
			RedModulation = Modulation.Analog;
			GreenModulation = Modulation.Analog;
			BlueModulation = Modulation.Analog;
			SwapXY = false;
			Name = "New Configuration";
			BlindSpots = new BlindSpot[0];
			RotationIndex = 0;
		}

		/// <summary>
		/// Clones the current projector configuration.
		/// </summary>
		/// <returns>Cloned projector configuration.</returns>
		public ProjectorConfiguration Clone()
		{
			ProjectorConfiguration Clone = new ProjectorConfiguration();
			Clone.BlueMapColor = BlueMapColor;
			Clone.BlueMaximum = BlueMaximum;
			Clone.BlueMinimum = BlueMinimum;

			Clone.Center = Center;
			Clone.GreenMapColor = GreenMapColor;
			Clone.GreenMaximum = GreenMaximum;
			Clone.GreenMinimum = GreenMinimum;
			Clone.InvertX = InvertX;
			Clone.InvertY = InvertY;
			Clone.InvertRedBlanking = InvertRedBlanking;
			Clone.InvertGreenBlanking = InvertGreenBlanking;
			Clone.InvertBlueBlanking = InvertBlueBlanking;
			Clone.SwapXY = SwapXY;
			Clone.RedMapColor = RedMapColor;
			Clone.RedMaximum = RedMaximum;
			Clone.RedMinimum = RedMinimum;
			Clone.XScale = XScale;
			Clone.YScale = YScale;
			Clone.MinPPS = MinPPS;
			Clone.MaxPPS = MaxPPS;
			Clone.Pitch = Pitch;
			Clone.Yaw = Yaw;
			Clone.HSkew = HSkew;
			Clone.VSkew = VSkew;
			Clone.RedModulation = RedModulation;
			Clone.GreenModulation = GreenModulation;
			Clone.BlueModulation = BlueModulation;
			Clone.BlankingOptimizationEnabled = BlankingOptimizationEnabled;
			Clone.BlindSpotsEnabled = BlindSpotsEnabled;
			Clone.BlankAfterBlank = BlankAfterBlank;
			Clone.BlankedPointSpacing = BlankedPointSpacing;
			Clone.LightBeforeBlank = LightBeforeBlank;
			Clone.Name = Name;
			Clone.RotationAngle = RotationAngle;
			Clone.BlindSpots = (BlindSpot[])BlindSpots.Clone();
			if (ProjectorController != null)
			{
				Clone.ProjectorController = ProjectorController.Clone();
			}
			else
			{
				Clone.ProjectorController = null;
			}
			return Clone;
		}

		/// <summary>
		/// Scales and translates the specified X value.
		/// </summary>
		/// <param name="x">X value to translate.</param>
		/// <param name="y">Y value to translate.</param>
		/// <returns>Translated X value.</returns>
		private short ScalePitch(short x, short y)
		{
			// Shifts into 0..65535 so the pitch and skew weights run from 0 at one edge to 1 at
			// the other.
			int newX = (x + 32768);
			int newY = (y + 32768);
			double P;
			if (Pitch == 0.0)
			{
				P = 0;
			}
			else if (Pitch > 0.0)
			{
				P = ((double)newY / 65535.0) * Pitch;
			}
			else
			{
				// For negative pitch the weight grows toward the bottom edge; negating keeps P
				// positive so both halves pull X toward the centre 32767.5.
				P = ((65535 - (double)newY) / 65535.0 * Pitch) * -1;
			}
			// Blends X toward the centre by P. With P 0.5, a raw X of 0 becomes 16384, so the row
			// is narrowed by half.
			newX = Convert.ToInt32(P * 32767.5 + (double)newX * (1.0 - P));
			if (HSkew == 0.0)
			{
				P = 0;
			}
			else if (HSkew > 0.0)
			{
				P = ((double)newY / 65535.0) * HSkew;
			}
			else
			{
				P = ((65535 - (double)newY) / 65535.0 * HSkew) * -1;
			}
			// Skew shifts X by a fraction of the full range. HSkew 0.1 at the top row moves X by
			// about 6554 units.
			newX = Convert.ToInt32(P * 65535.0) + newX;
			newX -= 32768;
			// Scale and centre offset are applied after pitch and skew, so Center is in output
			// units and is not scaled.
			newX = Convert.ToInt32((newX * XScale + Center.X));
			// Clamping happens in int before the cast; without it an overflowing value would wrap
			// to the opposite edge.
			newX = Math.Max(newX, -32768);
			return (short)Math.Min(newX, 32767);
		}

		/// <summary>
		/// Translates the specified coordinates by using the local attributes (scaling, offset, etc.).
		/// </summary>
		/// <param name="coordinates">Coordinates to translate.</param>
		/// <returns>Translated coordinates.</returns>
		public ColoredPoint[] AdjustCoordinates(ColoredPoint[] coordinates)
		{
			short lastX = 0;
			short lastY = 0;
			ColoredPoint[] Result = new ColoredPoint[coordinates.Length];
			ColoredPoint point;
			var blindSpotColor = Color.FromArgb(0, 0, 0);
			for (var i = 0; i < coordinates.Length; i++)
			{

				point = coordinates[i];
				// The colour is mapped before the masked-zone test, so the black comparison below
				// uses the already mapped value.
				Color blindSpotColorTemp = ConvertColorToMappingColor(point.Tint);
				short scalePitchX = ScalePitch(point.X, point.Y);
				short scalePitchY = ScalePitchY(point.X, point.Y);
				if (InvertY)
					scalePitchY = (short)(-scalePitchY - 1);
				if (InvertX)
					scalePitchX = (short)(-scalePitchX - 1);
				if (SwapXY)
				{
					var Swap = scalePitchX;
					scalePitchX = scalePitchY;
					scalePitchY = Swap;
				}
				// A zone test needs the previous output point, so the first point is never
				// darkened. Each segment is tested in output coordinates before rotation.
				if (i != 0 && BlindSpotsEnabled)
				{
					foreach (BlindSpot spot in BlindSpots)
					{
						// Once one zone has darkened the point, the remaining zones are not
						// tested.
						if (blindSpotColorTemp != blindSpotColor)
							if (spot.Intersects(lastX, lastY, scalePitchX, scalePitchY))
							{
								blindSpotColorTemp = blindSpotColor;
							}
					}
				}
				lastX = scalePitchX;
				lastY = scalePitchY;
				// Z is dropped to 0 for every output point.
				Result[i] = new ColoredPoint(scalePitchX, scalePitchY, 0, blindSpotColorTemp);
			}
			// Outlines are added before rotation and blanking, so they are rotated and get
			// blanking paths like the drawn points.
			if (ShowBlindSpotBorders && BlindSpotsEnabled)
			{
				Result = InsertBlindSpotPoints(Result);
			}
			if (RotationIndex != 0)
			{
				Result = TranslateCoordinates(Result);
			}
			if (BlankingOptimizationEnabled)
			{
				Result = OptimizeBlanking(Result);
			}
			return Result;
		}

		/// <summary>
		/// Rotates the coordinates by the current rotation angle.
		/// </summary>
		/// <param name="coordinates">Coordinates to rotate.</param>
		/// <returns>Rotated coordinates.</returns>
		private ColoredPoint[] TranslateCoordinates(ColoredPoint[] coordinates)
		{
			ColoredPoint[] SendCoordinates = new ColoredPoint[coordinates.Length];
			ColoredPoint SendCoord;
			short xVal, yVal;
			for (var i = 0; i < coordinates.Length; i++)
			{
				SendCoord = coordinates[i];
				// RotationScale shrinks the result so that rotated corners stay inside the short
				// range. The cast truncates and does not clamp.
				xVal = (short)((SendCoord.X * Cos - SendCoord.Y * Sin) * RotationScale);
				yVal = (short)((SendCoord.X * Sin + SendCoord.Y * Cos) * RotationScale);
				SendCoordinates[i] = new ColoredPoint(xVal, yVal, 0, SendCoord.Tint);
			}
			return SendCoordinates;
		}

		/// <summary>
		/// Scales and translates the specified Y value.
		/// </summary>
		/// <param name="x">X value to translate.</param>
		/// <param name="y">Y value to translate.</param>
		/// <returns>Translated Y value.</returns>
		private short ScalePitchY(short x, short y)
		{
			int newX = (x + 32768);
			int newY = (y + 32768);
			double P;
			if (Yaw == 0.0)
			{
				P = 0;
			}
			else if (Yaw > 0.0)
			{
				P = ((double)newX / 65535.0) * Yaw;
			}
			else
			{
				P = ((65535 - (double)newX) / 65535.0 * Yaw) * -1;
			}
			// Yaw blends Y toward the centre, weighted by X. It mirrors the pitch handling for the
			// other axis.
			newY = Convert.ToInt32(P * 32767.5 + (double)newY * (1.0 - P));
			if (VSkew == 0.0)
			{
				P = 0;
			}
			else if (VSkew > 0.0)
			{
				P = ((double)newX / 65535.0) * VSkew;
			}
			else
			{
				P = ((65535 - (double)newX) / 65535.0 * VSkew) * -1;
			}
			newY = Convert.ToInt32(P * 65535.0) + newY;
			newY -= 32768;
			newY = Convert.ToInt32((newY * YScale + Center.Y));
			newY = Math.Max(newY, -32768);
			return (short)Math.Min(newY, 32767);
		}

		/// <summary>
		/// Converts color to the respective mapping color by using the local color mapping attributes.
		/// </summary>
		/// <param name="color">Color to convert.</param>
		/// <returns>Converted color.</returns>
		private Color ConvertColorToMappingColor(Color color)
		{
			// Maps 0..255 onto Min..Max. With Min 20 and Max 200 the slope is about 0.706, so an
			// input of 255 gives 200.
			byte R = (byte)((RedColorMapSlope * color.R) + RedMin);
			byte G = (byte)((GreenColorMapSlope * color.G) + GreenMin);
			byte B = (byte)((BlueColorMapSlope * color.B) + BlueMin);

			byte r = 0x00, g = 0x00, b = 0x00;
			// Source channels routed to the same output are OR-ed bitwise. They are not added.
			if (RedMapColor == MapColor.Red) r = R;
			if (GreenMapColor == MapColor.Red) r |= G;
			if (BlueMapColor == MapColor.Red) r |= B;
			// In TTL mode any non-zero level becomes fully on.
			if (RedModulation == Modulation.TTL && r > 0)
				r = 255;

			if (GreenMapColor == MapColor.Green) g = G;
			if (RedMapColor == MapColor.Green) g |= R;
			if (BlueMapColor == MapColor.Green) g |= B;
			if (GreenModulation == Modulation.TTL && g > 0)
				g = 255;

			if (BlueMapColor == MapColor.Blue) b = B;
			if (RedMapColor == MapColor.Blue) b |= R;
			if (GreenMapColor == MapColor.Blue) b |= G;
			if (BlueModulation == Modulation.TTL && b > 0)
				b = 255;

			// Inversion runs last, so black becomes 255 on an inverted channel. The later blanking
			// passes compare against the final value.
			if (InvertRedBlanking)
				r = (byte)(255 - r);
			if (InvertGreenBlanking)
				g = (byte)(255 - g);
			if (InvertBlueBlanking)
				b = (byte)(255 - b);

			return Color.FromArgb(r, g, b);
		}

		/// <summary>
		/// Gets the maximum red color value.
		/// </summary>
		public byte RedMaximum
		{
			get { return RedMax; }
			set
			{
				RedMax = value;
				// Each setter recomputes the slope from both bounds, so Min and Max may be set in
				// either order.
				RedColorMapSlope = (RedMax - RedMin) / 255f;
			}
		}

		/// <summary>
		/// Gets the minimum red color value.
		/// </summary>
		public byte RedMinimum
		{
			get { return RedMin; }
			set
			{
				RedMin = value;
				RedColorMapSlope = (RedMax - RedMin) / 255f;
			}
		}

		/// <summary>
		/// Gets the maximum green color value.
		/// </summary>
		public byte GreenMaximum
		{
			get { return GreenMax; }
			set
			{
				GreenMax = value;
				GreenColorMapSlope = (GreenMax - GreenMin) / 255f;
			}
		}

		/// <summary>
		/// Gets the minimum green color value.
		/// </summary>
		public byte GreenMinimum
		{
			get { return GreenMin; }
			set
			{
				GreenMin = value;
				GreenColorMapSlope = (GreenMax - GreenMin) / 255f;
			}
		}

		/// <summary>
		/// Gets the maximum blue color value.
		/// </summary>
		public byte BlueMaximum
		{
			get { return BlueMax; }
			set
			{
				BlueMax = value;
				BlueColorMapSlope = (BlueMax - BlueMin) / 255f;
			}
		}

		/// <summary>
		/// Gets the minimum blue color value.
		/// </summary>
		public byte BlueMinimum
		{
			get { return BlueMin; }
			set
			{
				BlueMin = value;
				BlueColorMapSlope = (BlueMax - BlueMin) / 255f;
			}
		}

		/// <summary>
		/// Gets and sets the current rotation index.
		/// </summary>
		/// <value>
		/// This is an integer representation of the number of degrees to rotate the image.
		/// The angle should be divided by 10 to get the actual number of degrees, as only
		/// tenth place increments are allowed to be specified by the user.
		/// </value>
		public int RotationAngle
		{
			get { return RotationIndex; }
			set
			{
				RotationIndex = value;
				// The index is in tenths of a degree. A value of 450 gives 45°.
				double angle = ((double)RotationIndex) / 10.0 * Math.PI / 180.0;
				Sin = Math.Sin(angle);
				Cos = Math.Cos(angle);
				// The scale is cos45°/cos(45°-(|θ| mod 90°)). It is 1 at 0°, about 0.707 at 45° and 1 again
				// at 90°.
				angle = Math.PI * 1 / 4 - (Math.Abs(angle) % (Math.PI / 2));
				RotationScale = Math.Cos(Math.PI * 1 / 4) / Math.Cos(angle);
			}
		}

		/// <summary>
		/// Inserts the speicified sequence value for the specified number of sequences without color.
		/// </summary>
		/// <param name="value">Number of sequences to insert.</param>
		/// <param name="coordinates">Reference for where to insert the sequences.</param>
		/// <param name="point">Sequence to be inserted.</param>
		private void InsertBlackRampPoint(int value, ref List<ColoredPoint> coordinates, ColoredPoint point)
		{
			for (var insert = 0; insert < value; insert++)
			{
				coordinates.Add(new ColoredPoint(point.X, point.Y, point.Z, Color.FromArgb(0, 0, 0)));
			}
		}

		/// <summary>
		/// Inserts the speicified sequence value for the specified number of sequences.
		/// </summary>
		/// <param name="value">Number of sequences to insert.</param>
		/// <param name="coordinates">Reference for where to insert the sequences.</param>
		/// <param name="point">Sequence to be inserted.</param>
		private void InsertRampPoint(int value, ref List<ColoredPoint> coordinates, ColoredPoint point)
		{
			for (var insert = 0; insert < value; insert++)
			{
				coordinates.Add(new ColoredPoint(point.X, point.Y, point.Z, point.Tint));
			}
		}

		/// <summary>
		/// Inserts blanked paths and dwell points where the beam switches between lit and blanked.
		/// </summary>
		/// <param name="coordinates">Coordinates to optimize and adjust.</param>
		/// <returns>Optimized and adjusted coordinates.</returns>
		private ColoredPoint[] OptimizeBlanking(ColoredPoint[] coordinates)
		{
			// An empty frame is returned unchanged, which also protects the last-element read
			// below.
			if (coordinates.Length == 0 || !BlankingOptimizationEnabled)
				return coordinates;

			List<ColoredPoint> TempList = new List<ColoredPoint>(coordinates);
			//start point
			ColoredPoint StartPoint = coordinates[coordinates.Length - 1];
			if (StartPoint.Tint.ToArgb() != Color.FromArgb(0, 0, 0, 0).ToArgb())
			{
				// A dark copy of the last point is appended so that the frame ends blanked before
				// the return path.
				TempList.Add(new ColoredPoint(StartPoint.X, StartPoint.Y, StartPoint.Z, Color.FromArgb(0, 0, 0)));
			}
			List<ColoredPoint> TempList2 = new List<ColoredPoint>();
			// The frame starts and ends at the origin. This point is the anchor for the opening
			// and closing dark paths.
			ColoredPoint TempHolderPoint = new ColoredPoint(0, 0, 0, Color.FromArgb(0, 0, 0));
			ColoredPoint y;
			int find = 0;
			// Finds the first lit point and builds a dark path from the origin to the point before
			// it, followed by BlankAfterBlank+1 dwell points there.
			for (; find < TempList.Count; find++)
			{
				if (TempList[find].Tint != Color.FromArgb(0, 0, 0))
				{
					TempList2.Add(TempHolderPoint);
					if (find == 0)
					{
						y = new ColoredPoint(TempList[0].X, TempList[0].Y, 0, Color.Black);
					}
					else
					{
						y = TempList[find - 1];
					}
					TempList2.AddRange(ColorStrip.InterpolateSegment(TempHolderPoint, y, BlankedPointSpacing));
					// This is the only place the dwell point keeps its own tint. Here that tint is
					// the one of the point before the first lit point.
					InsertRampPoint(BlankAfterBlank + 1, ref TempList2, y);
					break;
				}
			}

			ColoredPoint sequenceToSaveWithNoColor = StartPoint;
			bool lit = true;
			while (find < TempList.Count)
			{
				if (lit)
				{
					// On a lit-to-dark change the last lit point is repeated LightBeforeBlank
					// times. find does not move, so the next pass goes to the dark branch at the
					// same index.
					if (TempList[find].Tint == Color.FromArgb(0, 0, 0))
					{
						sequenceToSaveWithNoColor = TempList[find];
						sequenceToSaveWithNoColor.Tint = Color.FromArgb(0, 0, 0);
						if (find > 0)
						{
							InsertRampPoint(LightBeforeBlank, ref TempList2, TempList[find - 1]);
						}
						else
						{
							InsertRampPoint(LightBeforeBlank, ref TempList2, TempList[find]);
						}
						lit = false;
					}
					else
					{
						TempList2.Add(TempList[find]);
						find++;
					}
				}
				else
				{
					if (TempList[find].Tint != Color.FromArgb(0, 0, 0))
					{
						// On a dark-to-lit change a dark path is drawn from where blanking began.
						// Then BlankAfterBlank+1 dark dwell points follow, and the lit branch
						// re-reads the same index.
						y = TempList[find];
						y.Tint = Color.FromArgb(0, 0, 0);
						TempList2.AddRange(ColorStrip.InterpolateSegment(sequenceToSaveWithNoColor, y, BlankedPointSpacing));
						if (find > 0)
						{
							InsertBlackRampPoint(BlankAfterBlank + 1, ref TempList2, TempList[find - 1]);
						}
						else
						{
							InsertBlackRampPoint(BlankAfterBlank + 1, ref TempList2, TempList[find]);
						}
						lit = true;
					}
					else
					{
						find++;
					}
				}
			}//iterates through sequences to insert path between nonblack and black and iterates through sequences to save them

			find = TempList2.Count - 1;
			if (find >= 0)
			{
				// Closes the frame with a dark path back to the origin at a fixed spacing of 400.
				TempList2.AddRange(ColorStrip.InterpolateSegment(new ColoredPoint(TempList2[find].X, TempList2[find].Y, TempList2[find].Z, Color.FromArgb(0, 0, 0)), TempHolderPoint, 400));
			}//inserts path between last sequence and start
			return TempList2.ToArray();
		}

		/// <summary>
		/// Adds sequences for drawing border around blind spots.
		/// </summary>
		/// <param name="coordinates">Coordinates to insert border points into.</param>
		/// <returns>Coordinates insert border points into.</returns>
		private ColoredPoint[] InsertBlindSpotPoints(ColoredPoint[] coordinates)
		{
			List<ColoredPoint> TempList = new List<ColoredPoint>(coordinates);
			Color B = Color.FromArgb(0, 0, 0);
			Color C;
			// Each outline begins with a dark path from the frame's last point, or from the
			// origin when the frame is empty.
			ColoredPoint Init = coordinates.Length > 0 ? coordinates[coordinates.Length - 1] : new ColoredPoint(0, 0, 0, B);
			Init.Tint = B;
			foreach (BlindSpot spot in BlindSpots)
			{
				C = B;
				ColoredPoint
				E = new ColoredPoint(spot.Left, spot.Top, 0, C),
				end1 = new ColoredPoint(spot.Left, spot.Top, 0, Color.White),
				end2 = new ColoredPoint(spot.Right, spot.Top, 0, Color.White),
				end3 = new ColoredPoint(spot.Right, spot.Bottom, 0, Color.White),
				end4 = new ColoredPoint(spot.Left, spot.Bottom, 0, Color.White);
				TempList.AddRange(ColorStrip.InterpolateSegment(Init, E, BlankedPointSpacing));
				TempList.Add(E);
				// The repeated corner points make the beam dwell, which keeps the corners sharp.
				// The edges in between are filled every 500 units.
				TempList.Add(end1);
				TempList.Add(end1);
				TempList.Add(end1);
				TempList.AddRange(ColorStrip.InterpolateSegment(end1, end2, 500));
				TempList.Add(end2);
				TempList.Add(end2);
				TempList.Add(end2);
				TempList.AddRange(ColorStrip.InterpolateSegment(end2, end3, 500));
				TempList.Add(end3);
				TempList.Add(end3);
				TempList.Add(end3);
				TempList.AddRange(ColorStrip.InterpolateSegment(end3, end4, 500));
				TempList.Add(end4);
				TempList.Add(end4);
				TempList.Add(end4);
				TempList.AddRange(ColorStrip.InterpolateSegment(end4, end1, 500));
				TempList.Add(end1);
			}
			return TempList.ToArray();
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Describes a blind spot.
	/// </summary>
	public class BlindSpot
	{
		/// <summary>
		/// Center of the blind spot.
		/// </summary>
		private PointF Position;

		/// <summary>
		/// X size.
		/// </summary>
		private double XMod;

		/// <summary>
		/// Y size.
		/// </summary>
		private double YMod;

		/// <summary>
		/// Initializes a new instance of the BlindSpot class.
		/// </summary>
		public BlindSpot()
		{

		}

		/// <summary>
		/// Initializes a new instance of the BlindSpot class with the specified center, x size and y size.
		/// </summary>
		/// <param name="center">Center of the blind spot.</param>
		/// <param name="xScale">X size.</param>
		/// <param name="yScale">Y size.</param>
		public BlindSpot(Point center, double xScale, double yScale)
		{
			Position = center;
			XMod = xScale;
			YMod = yScale;
		}

		/// <summary>
		/// Gets and sets center of the blind spot.
		/// </summary>
		public PointF Center
		{
			get { return Position; }
			set { Position = value; }
		}

		/// <summary>
		/// Gets and sets the X size.
		/// </summary>
		[XmlAttribute("xScale")]
		public double XScale
		{
			get { return XMod; }
			set { XMod = value; }
		}

		/// <summary>
		/// Gets and sets the Y size.
		/// </summary>
		[XmlAttribute("yScale")]
		public double YScale
		{
			get { return YMod; }
			set { YMod = value; }
		}

		/// <summary>
		/// Gets the left bound.
		/// </summary>
		[XmlIgnore]
		public short Left
		{
			get
			{
				// A size of 1 spans the full 65535-unit range, so 0.5 around centre 0 gives about
				// -16384..16384.
				int result = (int)Math.Round(Position.X - (XMod * 0xffff / 2.0));
				return (short)Math.Max(result, -32768);
			}
		}

		/// <summary>
		/// Gets the right bound.
		/// </summary>
		[XmlIgnore]
		public short Right
		{
			get
			{
				int result = (int)Math.Round(Position.X + (XMod * 0xffff / 2.0));
				return (short)Math.Min(result, 32767);
			}
		}

		/// <summary>
		/// Gets the top bound.
		/// </summary>
		[XmlIgnore]
		public short Top
		{
			get
			{
				int result = (int)Math.Round(Position.Y + (YMod * 0xffff / 2.0));
				return (short)Math.Min(result, 32767);
			}
		}

		/// <summary>
		/// Gets the bottom bound.
		/// </summary>
		[XmlIgnore]
		public short Bottom
		{
			get
			{
				int result = (int)Math.Round(Position.Y - (YMod * 0xffff / 2.0));
				return (short)Math.Max(result, -32768);
			}
		}

		/// <summary>
		/// Determines whether this instance of the blind spot intersects with the coordinates.
		/// </summary>
		/// <param name="c1X">X coordinate of the start point.</param>
		/// <param name="c1Y">Y coordinate of the start point.</param>
		/// <param name="c2X">X coordinate of the end point.</param>
		/// <param name="c2Y">Y coordinate of the end point.</param>
		/// <returns>
		/// True - If the blind spot intersects the line drawn by the specified sequences.
		/// False - If the blind spot does not intersect the line drawn by the specified sequences.
		/// </returns>
		public bool Intersects(short c1X, short c1Y, short c2X, short c2Y)
		{
			int LeftI = (int)Math.Round(Position.X - (XMod * 0xffff / 2.0));
			if (LeftI < -32768)
			{
				LeftI = -32768;
			}
			// Here the top is the smaller Y. This is the reverse of the Top and Bottom properties,
			// but the box covers the same area.
			int TopI = (int)Math.Round(Position.Y - (YMod * 0xffff / 2.0));
			if (TopI < -32768)
			{
				TopI = -32768;
			}
			int RightI = (int)Math.Round(Position.X + (XMod * 0xffff / 2.0));
			if (RightI > 32767)
			{
				RightI = 32767;
			}
			int BottomI = (int)Math.Round(Position.Y + (YMod * 0xffff / 2.0));
			if (BottomI > 32767)
			{
				BottomI = 32767;
			}
			// The segment is first clipped to the box's X range. If nothing is left, it misses.
			short cX1 = c1X, cX2 = c2X;
			if (c1X > c2X)
			{
				cX1 = c2X;
				cX2 = c1X;
			}
			if (cX2 > RightI)
			{
				cX2 = (short)RightI;
			}
			if (cX1 < LeftI)
			{
				cX1 = (short)LeftI;
			}
			if (cX1 > cX2)
				return false;
			short cY1 = c1Y, cY2 = c2Y;
			double Distance = (c2X - c1X);
			// For a vertical segment the original Y ends are kept. Otherwise the Y values at the
			// clipped X ends are computed from the line.
			if (Distance != 0)
			{
				double Slope = (c2Y - c1Y) / Distance;
				double YIntercept = c1Y - Slope * c1X;
				cY1 = (short)(Slope * cX1 + YIntercept);
				cY2 = (short)(Slope * cX2 + YIntercept);
			}
			if (cY1 > cY2)
			{
				var TEMP = cY2;
				cY2 = cY1;
				cY1 = TEMP;
			}
			if (cY2 > BottomI)
			{
				cY2 = (short)BottomI;
			}
			if (cY1 < TopI)
			{
				cY1 = (short)TopI;
			}
			// The segment hits the box only if the clipped Y range still overlaps it.
			if (cY1 > cY2)
				return false;
			return true;
		}
	}
}
