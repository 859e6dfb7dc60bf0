/*
 * Exposes laser interfaces from a native driver as reference-counted projector handles. The host
 * asks the driver how many devices exist, creates one IShowProjector for each 1-based id on first
 * Acquire, and closes them all when the last one is released. Each projector opens its device when
 * it is constructed. It then scales every ColorStrip down to 8-bit-per-axis coordinates and sends
 * it at the rate from the configuration. Blackout and ClearData send nothing, so an empty frame
 * only returns 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using HI.Common.Configuration;

// IShow
sealed class IShowHost : DeviceDriver
{
	private Dictionary<int, DeviceHandle> devices = new Dictionary<int, DeviceHandle>();

	[DllImport(@".\Drivers\ishow.dll", EntryPoint = "GetDeviceCount")]
	static extern int GetDeviceCount();

	protected override void Open()
	{
		if (IsConnected)
			return;
		try
		{
			// Only the device count is queried; a positive count marks the host connected, and
			// anything else leaves it disconnected.
			universeCount = GetDeviceCount();
			if (universeCount > 0)
				SetConnected(true);
		}
		catch
		{
			// Device not installed or DLL not present
		}
	}

	public override void Close()
	{
		if (!IsConnected)
			return;

		// The cast requires every stored handle to be an IShowProjector.
		foreach (IShowProjector item in devices.Values)
		{
			item.Close();
		}
		// Clearing the map after closing every handle means a later Acquire builds fresh
		// projectors, and those reopen their devices.
		devices.Clear();

		SetConnected(false);
	}

	public override DeviceHandle Acquire(int id)
	{
		Open();
		if (IsConnected)
		{
			if (id > 0 && id <= universeCount)
			{
				DeviceHandle handle;
				if (!devices.TryGetValue(id, out handle))
				{
					handle = new IShowProjector(id);
					devices.Add(id, handle);
				}
				// Repeated Acquire calls for one id share a handle, whose count must fall back to
				// zero through Release before the device is closed.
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
			handle.Close();
			devices.Remove(handle.Id);
			if (devices.Count == 0)
			{
				Close();
			}
		}
	}
}

// IShow_Instance
sealed class IShowProjector : DeviceHandle, ProjectorDriver
{
	public struct IShowVertex
	{
		public UInt16 X;
		public UInt16 Y;
		public byte Red;
		public byte Green;
		public byte Blue;
		public byte Intensity;
		public IShowVertex(UInt16 x, UInt16 y, System.Drawing.Color color)
		{
			X = x;
			Y = y;
			Red = color.R;
			Green = color.G;
			Blue = color.B;
			// Intensity is the constant 2 for every vertex, black or not.
			Intensity = 2;
		}
	}

	public class IShowBuffer
	{
		public IShowProjector.IShowVertex[] Vertices;
		public IShowBuffer()
		{
			// 0x80 on both axes is where an input point at 0,0 lands after FillFrame's shift.
			Vertices = new IShowProjector.IShowVertex[1] { new IShowProjector.IShowVertex(0x80, 0x80, System.Drawing.Color.FromArgb(0, 0, 0)) };
		}

		public void FillFrame(ColorStrip strip)
		{
			int l = strip.Points.Length;
			Vertices = new IShowProjector.IShowVertex[l];
			for (int i = 0; i < l; ++i)
			{
				var item = strip.Points[i];
				var x = item.X + 32768;
				var y = item.Y + 32768;
				// Shifting right by 8 keeps the top 8 bits of the offset value: an input of 0
				// becomes 32768 and then 128, and -32768 becomes 0.
				Vertices[i] = new IShowProjector.IShowVertex((UInt16)(x >> 8), (UInt16)(y >> 8), item.Tint);
			}
		}
	}

	// 0-base device instance index
	private byte deviceIndex;
	/// <summary>
	/// Replaced with a new array on every non-empty frame.
	/// </summary>
	private IShowProjector.IShowBuffer frameBuffer;

	[DllImport(@".\Drivers\ishow.dll", EntryPoint = "SendIShowFrame")]
	static extern int SendIShowFrame(int deviceIndex, IShowProjector.IShowVertex[] vertices, int count, int pointsPerSecond);
	[DllImport(@".\Drivers\ishow.dll", EntryPoint = "OpenDevice")]
	static extern int OpenDevice(int deviceIndex, int maxPointsPerSecond);
	[DllImport(@".\Drivers\ishow.dll", EntryPoint = "CloseDevice")]
	static extern void CloseDevice(int deviceIndex);

	public IShowProjector(int index)
		: base(index)
	{
		// 0-base device instance index
		deviceIndex = (byte)(index - 1);
		frameBuffer = new IShowBuffer();
		// set 45 kpps
		OpenDevice(deviceIndex, 45000);
	}

	public override string Description
	{
		get
		{
			return DeviceHardware.iShow.ToString();
		}
	}

	public override void Close()
	{
		Blackout();
		// Blackout sends nothing here, so the device is closed without a blank frame.
		CloseDevice(deviceIndex);
	}

	public int SendFrame(ColorStrip frame, int pointsPerSecond, ProjectorConfiguration configuration)
	{
		if (active)
		{
			return 0;
		}
		return SetData(frame, pointsPerSecond, configuration);
	}

	public int SetData(ColorStrip frame, int pointsPerSecond, ProjectorConfiguration configuration)
	{
		int l = frame.Points.Length;
		if (l == 0)
		{
			// maybe black out was asked
			return ClearData();
		}
		// No point limit applies here; a frame of any non-empty length is converted and sent.
		frameBuffer.FillFrame(frame);
		// use this client's set PPS
		SendIShowFrame(deviceIndex, frameBuffer.Vertices, frameBuffer.Vertices.Length, configuration.MaxPPS);
		return 0;
	}

	public void Blackout()
	{
	}

	public int ClearData()
	{
		return 0;
	}

	public bool RetainsFrame
	{
		get
		{
			// False here, unlike the scan-mirror projectors, which return true.
			return false;
		}
	}
}
