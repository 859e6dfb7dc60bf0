/*
 * Drives a second scan-mirror model through its own native driver, with the same lifecycle as the
 * first. The host queries how many devices are attached, creates one Fsx2Projector for each valid
 * 1-based id on first Acquire, and counts references so the driver is shut down only after the
 * last Release. Each projector rebuilds its vertex array from a ColorStrip and sends it under
 * syncRoot at a rate clamped to 1000 to 40000 points per second. Empty frames and blackouts send
 * one black vertex after a short pause.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using HI.Common.Configuration;

// FSx2 Scan Mirror device
sealed class Fsx2Host : DeviceDriver
{
	/// <summary>
	/// Handles by 1-based id; Release removes an entry once its reference count drops to zero.
	/// </summary>
	private Dictionary<int, DeviceHandle> devices = new Dictionary<int, DeviceHandle>();

	[DllImport(".\\drivers\\fsx2.dll", EntryPoint = "OLSC_Initialize")]
	static extern int Initialize();
	[DllImport(".\\drivers\\fsx2.dll", EntryPoint = "OLSC_Shutdown")]
	static extern bool Shutdown();


	protected override void Open()
	{
		if (IsConnected)
			return;
		try
		{
			// A positive count marks the host connected; zero or a negative value makes it shut
			// the driver down again and stay disconnected.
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
			// Ids outside 1 to universeCount, or a driver that failed to connect, give null rather
			// than a handle.
			if (id > 0 && id <= universeCount)
			{
				DeviceHandle handle;
				if (!devices.TryGetValue(id, out handle))
				{
					handle = new Fsx2Projector(id);
					devices.Add(id, handle);
				}
				// Repeat requests for one id share a handle, so every Acquire needs a matching
				// Release.
				++handle.RefCount;
				return handle;
			}
		}
		return null;
	}

	public override void Release(DeviceHandle handle)
	{
		--handle.RefCount;
		if (handle.RefCount == 0)
		{
			// The handle is closed and dropped only at count zero, and the last one removed also
			// shuts the driver down.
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
		// The loop casts each stored handle to Fsx2Projector, which holds because Acquire only
		// stores that type.
		foreach (Fsx2Projector dev in devices.Values)
		{
			dev.Close();
		}
		Shutdown();
		SetConnected(false);
	}
}

// FSx2 Scan Mirror instance
sealed class Fsx2Projector : DeviceHandle, ProjectorDriver
{
	// Scan Mirror data point struct
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct Fsx2Vertex
	{
		public ushort X;
		public ushort Y;
		public ushort Red;
		public ushort Green;
		/// <summary>
		/// With Pack = 1 each vertex is six consecutive 16-bit fields, 12 bytes in all.
		/// </summary>
		public ushort Blue;
		public ushort Intensity;
		public Fsx2Vertex(ushort x, ushort y, System.Drawing.Color color)
		{
			X = x;
			Y = y;
			Red = color.R;
			Green = color.G;
			Blue = color.B;
			// Intensity is 0 only for opaque black and 255 for any other colour; the colour
			// channels stay in 0 to 255.
			Intensity = color.ToArgb() == System.Drawing.Color.Black.ToArgb() ? (byte)0 : (byte)255;
		}
	};

	// Scan Mirror frame helper class
	public class Fsx2Buffer
	{
		public Fsx2Vertex[] Vertices;
		public Fsx2Buffer()
		{
			Vertices = new Fsx2Vertex[1] { new Fsx2Vertex(32767, 32767, System.Drawing.Color.FromArgb(0, 0, 0)) };
		}
		public void FillFrame(ColorStrip strip)
		{
			int l = strip.Points.Length;
			Vertices = new Fsx2Vertex[l];
			for (int i = 0; i < l; ++i)
			{
				var item = strip.Points[i];
				// The 32768 offset maps signed input to 0 to 65535: -32768 becomes 0 and 0 becomes
				// 32768.
				var x = item.X + 32768;
				var y = item.Y + 32768;
				Vertices[i] = new Fsx2Vertex((ushort)x, (ushort)y, item.Tint);
			}
		}
	}
	private const string DriverPath = ".\\drivers\\fsx2.dll";
	private int deviceIndex;
	private Fsx2Buffer blankBuffer;
	private Fsx2Buffer frameBuffer;

	[DllImport(DriverPath, EntryPoint = "OLSC_WriteFrame")]
	static extern int WriteFrameNative(int deviceIndex, int pointsPerSecond, int count, Fsx2Vertex[] vertices);

	public Fsx2Projector(int index)
		: base(index)
	{
		blankBuffer = new Fsx2Buffer();
		frameBuffer = new Fsx2Buffer();
		// The driver index is the 1-based id minus one.
		deviceIndex = index - 1;
	}

	public override string Description
	{
		get
		{
			return DeviceHardware.FSX2.ToString();
		}
	}

	public int SendFrame(ColorStrip frame, int pointsPerSecond, ProjectorConfiguration configuration)
	{
		// While active is set, the frame is discarded and 0 is reported.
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

		// More than 8192 points returns -1 without sending anything.
		if (l > 8192)
		{
			// ignore large frame
			return -1;
		}

		// Clamp it between 1,000 pps and 40,000 pps.
		if (pointsPerSecond < 1000)
			pointsPerSecond = 1000;
		else if (pointsPerSecond > 40000)
			pointsPerSecond = 40000;
		
		lock (syncRoot)
		{
			// The buffer is filled under the lock, so a frame from another thread cannot replace it
			// before it is sent.
			frameBuffer.FillFrame(frame);
			// The native result is ignored, so a sent frame always reports 0.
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
		// This pause runs outside the lock, so other threads are not blocked by it.
		System.Threading.Thread.Sleep(100); // quiet the device to protect mirrors
		lock (syncRoot)
		{
			// A single black vertex at 1000 points per second serves as the blank frame.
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
