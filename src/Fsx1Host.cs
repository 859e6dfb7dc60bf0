/*
 * Drives scan-mirror hardware through a native driver. The host starts the driver once and hands
 * out one reference-counted Fsx1Projector for each 1-based id, then shuts the driver down when the
 * last handle is released. Each projector converts a ColorStrip into packed 16-bit vertices in a
 * reusable buffer. It then passes that buffer, with a clamped point rate, to the native write call
 * under syncRoot. Empty frames and blackouts send a single black vertex instead, and while the
 * base class's active flag is set, SendFrame and Blackout do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using HI.Common.Configuration;

// FSx1 Scan Mirror device
sealed class Fsx1Host : DeviceDriver
{
	/// <summary>
	/// Open handles keyed by their 1-based id; entries are added in Acquire and removed in Release
	/// when a handle's count reaches zero.
	/// </summary>
	private Dictionary<int, DeviceHandle> devices = new Dictionary<int, DeviceHandle>();

	[DllImport(".\\drivers\\fsx1.dll", EntryPoint = "OLSC_Initialize")]
	static extern int Initialize();
	[DllImport(".\\drivers\\fsx1.dll", EntryPoint = "OLSC_Shutdown")]
	static extern bool Shutdown();


	protected override void Open()
	{
		if (IsConnected)
			return;
		try
		{
			// The driver's return value is taken as the number of attached devices; zero or less
			// means none, so the driver is shut down again and the host stays disconnected.
			universeCount = Initialize();
			if (universeCount > 0)
				SetConnected(true);
			else
				Shutdown();
		}
		catch (Exception)
		{
			// Device not installed or DLL not present
		}
	}

	public override DeviceHandle Acquire(int id)
	{
		Open();
		if (IsConnected)
		{
			// Valid ids run from 1 to universeCount; any other id, or a failed connection, yields
			// null.
			if (id > 0 && id <= universeCount)
			{
				DeviceHandle handle;
				if (!devices.TryGetValue(id, out handle))
				{
					handle = new Fsx1Projector(id);
					devices.Add(id, handle);
				}
				// Each Acquire of the same id returns the same handle and raises its count, so
				// each call must be matched by one Release.
				++handle.RefCount;
				return handle;
			}
		}
		return null;
	}

	public override void Release(DeviceHandle handle)
	{
		--handle.RefCount;
		// Only the last release closes the handle, and when no handles remain the driver itself is
		// shut down.
		if (handle.RefCount == 0)
		{
			handle.Close();
			devices.Remove(handle.Id);
			if (devices.Count == 0)
			{
				Close();
			}
		}
	}

	public override void Close()
	{
		if (!IsConnected)
			return;
		universeCount = 0;
		foreach (var dev in devices.Values)
		{
			dev.Close();
		}
		Shutdown();
		SetConnected(false);
	}
}

// FSx1 Scan Mirror instance
sealed class Fsx1Projector : DeviceHandle, ProjectorDriver
{
	// Scan Mirror data point struct
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Fsx1Vertex
	{
		/// <summary>
		/// Pack = 1 keeps the six 16-bit fields back to back, so the array is marshalled as
		/// contiguous 12-byte records with no padding.
		/// </summary>
		public ushort X;
		public ushort Y;
		public ushort Red;
		public ushort Green;
		public ushort Blue;
		public ushort Intensity;
		public Fsx1Vertex(ushort x, ushort y, System.Drawing.Color color)
		{
			X = x;
			Y = y;
			// Colour channels keep their 0 to 255 range inside 16-bit fields; intensity is 0 only
			// when the colour equals opaque black and 255 otherwise.
			Red = color.R;
			Green = color.G;
			Blue = color.B;
			Intensity = color.ToArgb() == System.Drawing.Color.Black.ToArgb() ? (byte)0 : (byte)255;
		}
	};

	// Scan Mirror frame helper class
	public class Fsx1Buffer
	{
		public Fsx1Vertex[] Vertices;
		public Fsx1Buffer()
		{
			Vertices = new Fsx1Vertex[1] { new Fsx1Vertex(32767, 32767, System.Drawing.Color.FromArgb(0, 0, 0)) };
		}
		public void FillFrame(ColorStrip strip)
		{
			int l = strip.Points.Length;
			Vertices = new Fsx1Vertex[l];
			for (int i = 0; i < l; ++i)
			{
				var item = strip.Points[i];
				// Adding 32768 moves signed coordinates into the unsigned range: -32768 becomes 0,
				// 0 becomes 32768 and 32767 becomes 65535.
				var x = item.X + 32768;
				var y = item.Y + 32768;
				Vertices[i] = new Fsx1Vertex((ushort)x, (ushort)y, item.Tint);
			}
		}
	}
	private const string DriverPath = ".\\drivers\\fsx1.dll";
	private int deviceIndex;
	private Fsx1Buffer blankBuffer;
	private Fsx1Buffer frameBuffer;

	[DllImport(DriverPath, EntryPoint = "OLSC_WriteFrame")]
	static extern int WriteFrameNative(int deviceIndex, int pointsPerSecond, int count, Fsx1Vertex[] vertices);

	public Fsx1Projector(int index)
		: base(index)
	{
		blankBuffer = new Fsx1Buffer();
		frameBuffer = new Fsx1Buffer();
		// Ids are 1-based while the driver index is 0-based, so id 1 addresses device 0.
		deviceIndex = index - 1;
	}

	public override string Description
	{
		get
		{
			return DeviceHardware.FSX1.ToString();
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

	public int SetData(ColorStrip frame, int pointsPerSecond, ProjectorConfiguration configuration)
	{
		int l = frame.Points.Length;
		if (l == 0)
		{
			// maybe black out was asked
			return ClearData();
		}

		// Frames over 8192 points are rejected with -1 and nothing is sent.
		if (l > 8192)
		{
			// ignore large frame
			return -1;
		}

		// Clamp it between 1,000 pps and 30,000 pps.
		if (pointsPerSecond < 1000)
			pointsPerSecond = 1000;
		else if (pointsPerSecond > 30000)
			pointsPerSecond = 30000;

		lock (syncRoot)
		{
			// The buffer is filled under the lock, so a frame from another thread cannot replace it
			// before it is sent.
			frameBuffer.FillFrame(frame);
			// The write result is not checked; every frame that reaches this point reports 0.
			WriteFrameNative(deviceIndex, pointsPerSecond, frameBuffer.Vertices.Length, frameBuffer.Vertices);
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
		// The pause comes before the lock is taken, so other threads can still send frames while
		// it runs.
		System.Threading.Thread.Sleep(100); // quiet the device to protect mirrors
		lock (syncRoot)
		{
			// The blank frame is one black vertex played at the lowest allowed rate of 1000 points
			// per second.
			WriteFrameNative(deviceIndex, 1000, blankBuffer.Vertices.Length, blankBuffer.Vertices);
		}
		return 0;
	}

	public override void Close()
	{
	}

	public bool RetainsFrame
	{
		get
		{
			return true;
		}
	}
}
