using System;
using System.Runtime.InteropServices;
using System.Drawing;
using HI.Common.Configuration;

// EasyLase device
sealed class EasyLaseProjector : DeviceHandle, IChannelOutput, DmxDeviceHandle, ProjectorDriver
{
	/// <summary>
	/// One point as passed to the EasyLase write call: 12-bit X and Y (0 to 4095) plus 8-bit color
	/// channels and an intensity byte.
	/// </summary>
	public struct LaserVertex
	{
		public UInt16 X;
		public UInt16 Y;
		public byte Red;
		public byte Green;
		public byte Blue;
		public byte Intensity;
		public LaserVertex(UInt16 x, UInt16 y, System.Drawing.Color color)
		{
			X = x;
			Y = y;
			Red = color.R;
			Green = color.G;
			Blue = color.B;
			// Intensity is all or nothing: 0 only for exact opaque black, 255 for every other
			// color, including very dark ones.
			Intensity = color.ToArgb() == System.Drawing.Color.Black.ToArgb() ? (byte)0 : (byte)255;
		}
	};

	// EasyLase memory class, buffers laser data for sending to driver in a correct format
	public class FrameBuffer
	{
		public EasyLaseProjector.LaserVertex[] Vertices;
		public int VertexCount;
		public FrameBuffer()
		{
			// A single black point at the center of the 12-bit range (2048 of 0 to 4095) serves as
			// the blanking frame until FillFrame replaces it.
			Vertices = new LaserVertex[1] { new LaserVertex(2048, 2048, System.Drawing.Color.FromArgb(0, 0, 0)) };
		}

		/// <summary>
		/// Reallocates Vertices on every call, so the array length always equals the point count of
		/// the last strip.
		/// </summary>
		public void FillFrame(ColorStrip strip)
		{
			int l = strip.Points.Length;
			Vertices = new LaserVertex[l];
			for (int i = 0; i < l; ++i)
			{
				var item = strip.Points[i];
				// Shifts the signed strip coordinate to unsigned; for example, -32768 becomes 0
				// and 32767 becomes 65535.
				var x = item.X + 32768;
				var y = item.Y + 32768;
				// Keeps the top 12 bits of the 16-bit value; for example, 65535 >> 4 gives 4095
				// and 32768 >> 4 gives 2048.
				Vertices[i] = new LaserVertex((UInt16)(x >> 4), (UInt16)(y >> 4), item.Tint);
			}
		}
	}
	private const string DriverPath = ".\\drivers\\jmlaser.dll";
	private int deviceIndex;
	private FrameBuffer blankBuffer;
	private FrameBuffer frameBuffer;
	private UInt16 outputState;

	[DllImport(DriverPath, CallingConvention = CallingConvention.StdCall, EntryPoint = "EasyLaseWriteFrame")]
	static extern bool WriteFrameNative(ref int cardIndex, LaserVertex[] vertices, int byteCount, UInt16 pointsPerSecond);
	[DllImport(DriverPath, CallingConvention = CallingConvention.StdCall, EntryPoint = "EasyLaseStop")]
	static extern bool StopNative(ref int cardIndex);
	[DllImport(DriverPath, EntryPoint = "EasyLaseGetStatus")]
	static extern int GetStatus(ref int cardIndex);
	[DllImport(DriverPath, CallingConvention = CallingConvention.StdCall, EntryPoint = "EasyLaseWriteTTL")]
	static extern bool WriteTtl(ref int cardIndex, UInt16 ttlBits);
	[DllImport(DriverPath, CallingConvention = CallingConvention.StdCall, EntryPoint = "EasyLaseDMXOut")]
	static extern bool DmxOut(ref int cardIndex, Byte[] values, UInt16 startChannel, UInt16 channelCount);

	public EasyLaseProjector(int index)
		: base(index)
	{
		blankBuffer = new FrameBuffer();
		frameBuffer = new FrameBuffer();
		// The handle id is 1-based and the native index is 0-based, so id 1 is card 0.
		deviceIndex = index - 1;
		// All switchable outputs start off, while outputState is still 0, so the tracked state
		// matches the card.
		WriteTtl(ref deviceIndex, (UInt16)0);
	}

	public override string Description
	{
		get
		{
			return DeviceHardware.EasyLase.ToString();
		}
	}

	public int SendFrame(ColorStrip frame, int pointsPerSecond, ProjectorConfiguration configuration)
	{
		if (active)
		{
			return 0;
		}
		else
		{
			return SetData(frame, pointsPerSecond, configuration);
		}
	}

	/// <summary>
	/// Returns -1 for frames over 16000 points. Otherwise it returns 0, including when the card
	/// status is not 1 and nothing is sent.
	/// </summary>
	public int SetData(ColorStrip frame, int pointsPerSecond, ProjectorConfiguration configuration)
	{
		int l = frame.Points.Length;
		if (l == 0)
		{
			// maybe black out was asked
			return ClearData();
		}

		if (l > 16000)
		{
			// ignore large frame
			return -1;
		}

		// Clamp it between 1,000 pps and 65,535 pps.
		if (pointsPerSecond < 1000)
			pointsPerSecond = 1000;
		else if (pointsPerSecond > 65535)
			pointsPerSecond = 65535;

		lock (syncRoot)
		{
			// The buffer is filled under the lock, so a frame from another thread cannot replace it
			// before it is sent.
			frameBuffer.FillFrame(frame);
			if (GetStatus(ref deviceIndex) == 1)
			{
				// The length argument is in bytes at 8 per vertex (2+2+1+1+1+1), so 100 points
				// give 800.
				WriteFrameNative(ref deviceIndex, frameBuffer.Vertices, frameBuffer.Vertices.Length * 8, (UInt16)pointsPerSecond);
			}
		}

		return 0;
	}

	public void Blackout()
	{
		if (active)
		{
			return;
		}
		else
		{
			ClearData();
		}
	}

	public int ClearData()
	{
		lock (syncRoot)
		{
			if (GetStatus(ref deviceIndex) == 1)
			{
				// Sends the one-point blank frame at a fixed 30000 pps.
				WriteFrameNative(ref deviceIndex, blankBuffer.Vertices, blankBuffer.Vertices.Length * 8, 30000);
			}
		}
		return 0;
	}

	public override void Close()
	{
		// Channels 1 to 16 are switched off before the stop call.
		Write(1, 16, 0);
		lock (syncRoot)
		{
			StopNative(ref deviceIndex);
		}
	}

	/// <summary>
	/// Enables or disables the specified outputs on the device.
	/// </summary>
	/// <param name="first">First (lowest) 1-based channel number to set.</param>
	/// <param name="count">Number of channels to set.</param>
	/// <param name="on">Set nonzero to enable the channel; zero to disable it.</param>
	public void Write(int first, int count, uint on)
	{
		lock (syncRoot)
		{
			// With count 3, 2<<2 gives 8, minus 1 gives 0b111. Count 16 gives 0xFFFF after the
			// cast, and count must be at least 1.
			UInt16 m = (UInt16)((2 << (count - 1)) - 1); // turn "count" bits to 1
			m <<= (first - 1); // shift left "first" bits
			m = (UInt16)(~m); // bitwise NOT
			m &= outputState; // create a mask for the specified output(s) to isolate them
			// "on" is a bit pattern for the whole range, so 1 turns on only channel "first", not
			// all "count" channels.
			UInt16 n = (UInt16)(on << (first - 1)); // create another mask for the "on" state of the output(s)
			n |= m; // combine the the masks to preserve the status of channels that we're not modifying
			if (outputState != n) // if we're actually changing anything
			{ // (don't actually call the write function unless the state is different)
				WriteTtl(ref deviceIndex, n); // turn on or off the desired output(s)
				outputState = n; // track the state so next time we can determine if we need to call the write function
			}
		}
	}

	public void Write(int startChannel, Byte[] values)
	{
		lock (syncRoot)
		{
			// The array length is the channel count. Both are cut to 16 bits.
			DmxOut(ref deviceIndex, values, (UInt16)startChannel, (UInt16)values.Length);
		}
	}

	public bool RetainsFrame
	{
		get
		{
			return true;
		}
	}
}
