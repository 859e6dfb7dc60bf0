/*
 * Drives a multi-port laser board through the RiyaNetServer native library. RiyaServerDevice opens
 * the board on the first Acquire and treats the returned device count as the number of 1-based
 * channels. It keeps one reference-counted RiyaChannel per index in dictHandles and closes the
 * board when the last channel is released. Each RiyaChannel owns port index-1, where it sends
 * frames scaled to 12-bit coordinates, tracks a 16-bit TTL word and mirrors a 512-byte DMX buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using HI.Common.Configuration;

class RiyaServerDevice : DeviceDriver
{
	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "RiOpenDevices", CallingConvention = CallingConvention.Cdecl)]
	private static extern byte RiOpenDevices();

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "RiCloseDevices", CallingConvention = CallingConvention.Cdecl)]
	private static extern void RiCloseDevices();

	protected override void Open()
	{
		if (IsConnected)
			return;

		// Any exception, including a missing native library, is swallowed and leaves the driver
		// disconnected.
		try
		{
			byte deviceCount = RiOpenDevices();
			universeCount = deviceCount;

			// A count of 0 or 255 leaves the driver disconnected.
			if (universeCount > 0 && universeCount < 255)
				SetConnected(true);
		}
		catch
		{
		}
	}

	public override void Close()
	{
		if (IsConnected == false)
			return;

		// Each open channel is closed, which blanks its output, before the board itself is closed.
		foreach (RiyaChannel channel in dictHandles.Values)
		{
			channel.Close();
		}
		dictHandles.Clear();

		RiCloseDevices();
		SetConnected(false);
	}

	public override DeviceHandle Acquire(int index)
	{
		Open();

		if (IsConnected == false)
			return null;

		// Indices are 1-based, so with 4 devices the valid indices are 1 to 4.
		if (index < 1 || index > universeCount)
			return null;

		DeviceHandle dev;
		if (dictHandles.TryGetValue(index, out dev) == false)
		{
			dev = new RiyaChannel(index);
			dictHandles.Add(index, dev);
		}

		// Repeated acquires of one index share a handle and only raise its count.
		dev.RefCount = dev.RefCount + 1;
		return dev;
	}

	// if multiple instances are using the channel, don't close it
	public override void Release(DeviceHandle handle)
	{
		handle.RefCount = handle.RefCount - 1;

		if (handle.RefCount != 0)
			return;

		// At count zero the channel is blanked and dropped, and the last release also closes the
		// board.
		handle.Close();
		dictHandles.Remove(handle.Id);

		if (dictHandles.Count == 0)
			Close();
	}

	private Dictionary<int, DeviceHandle> dictHandles = new Dictionary<int, DeviceHandle>();
}

// helper class
// actual interface for controlling one channel of the laser board
class RiyaChannel : DeviceHandle, IChannelOutput, DmxDeviceHandle, ProjectorDriver
{
	private byte riyaPort;
	private PixelBuffer blankBuffer;
	private PixelBuffer frameBuffer;
	private ushort ttlState;

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "GetVersionID", CallingConvention = CallingConvention.Cdecl)]
	private static extern ushort GetVersionId(byte port);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "Ri_InitChanal", CallingConvention = CallingConvention.Cdecl)]
	private static extern void InitChannel(byte port, uint mode);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "Ri_SetShuter", CallingConvention = CallingConvention.Cdecl)]
	private static extern void SetShutter(byte port, uint state);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "Ri_SetIntCh", CallingConvention = CallingConvention.Cdecl)]
	private static extern byte SetIntChannel(byte port);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "RiSetShowCadr", CallingConvention = CallingConvention.Cdecl)]
	private static extern byte SetShowFrame(byte port, ChannelPixel[] pixels, uint count, uint speed, byte mode);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "RiStopShow", CallingConvention = CallingConvention.Cdecl)]
	private static extern byte StopShow(byte port);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "RiSetTTL", CallingConvention = CallingConvention.Cdecl)]
	private static extern void SetTtl(byte port, ushort state);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "Ri_EnableDMX", CallingConvention = CallingConvention.Cdecl)]
	private static extern void EnableDmx(byte port, bool enable, bool input, bool output);

	[DllImport(".\\drivers\\RiyaNetServer.dll", EntryPoint = "Ri_SetDMXBuf", CallingConvention = CallingConvention.Cdecl)]
	private static extern uint SetDmxBuffer(byte port, byte[] buffer, uint size);

	private byte[] dmxBuffer = new byte[512];

	public RiyaChannel(int channel) : base(channel)
	{
		// Channel 1 maps to port 0.
		riyaPort = (byte)(channel - 1);
		frameBuffer = new PixelBuffer();
		blankBuffer = new PixelBuffer();
		Array.Clear(dmxBuffer, 0, 512);

		// Resets the port: stops any show, clears all TTL bits, enables DMX output without input,
		// then sends a blank frame.
		InitChannel(riyaPort, 16u);
		StopShow(riyaPort);
		SetTtl(riyaPort, 0);
		EnableDmx(riyaPort, true, false, false);

		Blackout();
	}

	public override string Description
	{
		get
		{
			return DeviceHardware.RIYA.ToString();
		}
	}

	public int SendFrame(ColorStrip strip, int nSpeed, ProjectorConfiguration projConfig)
	{
		if (active)
			return 0;

		return SetData(strip, nSpeed, projConfig);
	}

	public int SetData(ColorStrip strip, int nSpeed, ProjectorConfiguration projConfig)
	{
		byte intChannel = SetIntChannel(riyaPort);

		// A zero result from SetIntChannel returns -1 before anything is sent.
		if (intChannel == 0)
			return -1;

		// An empty strip is replaced by ClearData's single blank pixel.
		if (strip.Points.Length == 0)
			return ClearData();

		frameBuffer.FillPixels(strip, projConfig);

		// Converts nSpeed to the board's rate value, so nSpeed 1000 gives 1/(1000*30e-9) ≈ 33333.
		uint speed = (uint)Math.Round(1.0 / (nSpeed * 30 * 1e-9));

		int returnCode = SetShowFrame(riyaPort, frameBuffer.Pixels, (uint)frameBuffer.Pixels.Length, speed, 30);

		return returnCode == 0 ? 0 : -1;
	}

	public override void Close()
	{
		// Clears all 16 TTL bits before blanking.
		Write(1, 16, 0);

		// send black to blank the laser because the board keeps drawing the last frame
		Blackout();
		Thread.Sleep(100);
		Blackout();

		StopShow(riyaPort);
	}

	public void Blackout()
	{
		if (active)
			return;

		ClearData();
	}

	public int ClearData()
	{
		// Send black to board to keep synchronisity - empty array won't work
		uint nSpeed = (uint)Math.Round(1000 / 0.9);

		// Sends only blankBuffer's single pixel, black at 2048,2048 with the shutter value 0, at
		// speed 1000/0.9, which rounds to 1111.
		if (SetShowFrame(riyaPort, blankBuffer.Pixels, 1u, nSpeed, 28) == 0)
			return 0;

		return -1;
	}

	public void Write(int firstBit, int bitCount, uint value)
	{
		// Builds a mask of the bits outside the field and keeps those bits of ttlState. Example:
		// Write(1, 16, 0) gives field mask 0xFFFF, inverted to 0, so the state becomes 0.
		ushort mask = (ushort)(Math.Pow(2, bitCount) - 1);
		mask = (ushort)(mask << (firstBit - 1));
		mask = (ushort)~mask;
		mask &= ttlState;

		ushort state = (ushort)(value << (firstBit - 1));
		state |= mask;

		// The board is called only when the word changes.
		if (ttlState != state)
		{
			SetTtl(riyaPort, state);
			ttlState = state;
		}
	}

	public void Write(int offset, byte[] data)
	{
		// The whole 512-byte buffer is resent each time, and an offset plus length past 512 makes
		// BlockCopy throw.
		Buffer.BlockCopy(data, 0, dmxBuffer, offset, data.Length);
		SetDmxBuffer(riyaPort, dmxBuffer, 512u);
	}

	public bool RetainsFrame
	{
		get
		{
			return true;
		}
	}

	public struct ChannelPixel
	{
		public ushort X;
		public ushort Y;
		public byte Red;
		public byte Green;
		public byte Blue;
		public byte Shutter;

		public ChannelPixel(ushort x, ushort y, Color color)
		{
			X = x;
			Y = y;
			Red = color.R;
			Green = color.G;
			Blue = color.B;

			// The shutter is 0 only for exact opaque black, because the ARGB compare includes
			// alpha; any other color sets it to 255.
			if (color.ToArgb() == Color.Black.ToArgb())
				Shutter = 0;
			else
				Shutter = 255;
		}
	}

	public class PixelBuffer
	{
		public ChannelPixel[] Pixels;

		public PixelBuffer()
		{
			Pixels = new ChannelPixel[1];
			// This black pixel at 2048 is the same value that point 0 maps to in FillPixels.
			Pixels[0] = new ChannelPixel(2048, 2048, Color.FromArgb(0, 0, 0));
		}

		public void FillPixels(ColorStrip strip, ProjectorConfiguration projConfig)
		{
			int count = strip.Points.Length;
			Pixels = new ChannelPixel[count];

			for (int i = 0; i < count; i++)
			{
				ColoredPoint point = strip.Points[i];
				int x = 32768 + point.X;
				int y = 32768 + point.Y;
				// Shifting by 4 reduces 0..65535 to 0..4095, so point 0 becomes 32768>>4 = 2048.
				Pixels[i] = new ChannelPixel((ushort)(x >> 4), (ushort)(y >> 4), point.Tint);
			}
		}
	}
}
