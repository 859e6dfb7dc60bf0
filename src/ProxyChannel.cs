/*
 * Drives a laser output through a shared-memory mapping. ProxyChannel maps the memory on the first
 * Acquire and hands out one reference-counted MonchaChannel. When the count reaches zero, it
 * closes the channel and unmaps the memory. MonchaChannel converts each ColorStrip to unsigned
 * points through FixtureBuffer and writes it with a clamped speed.
 */
using System.Threading;
using HI.Common.Configuration;

class ProxyChannel : DeviceDriver
{
	private MonchaChannel channel;

	protected override void Open()
	{
		if (IsConnected)
			return;

		LumaxSharedMemory.MapResult result = LumaxSharedMemory.Map();
		if (result != LumaxSharedMemory.MapResult.Mapped)
			return;

		// One universe is reported whenever the mapping succeeds.
		universeCount = 1;
		SetConnected(true);
	}

	public override void Close()
	{
		// This is reset before the connection check, so the count is zero even when the driver is
		// already closed.
		universeCount = 0;

		if (IsConnected == false)
			return;

		SetConnected(false);

		if (channel != null)
			channel.Close();

		LumaxSharedMemory.Unmap();
	}

	public override DeviceHandle Acquire(int index)
	{
		Open();

		if (IsConnected == false)
			return null;

		// Every index gets the same channel, and the index argument is not used.
		if (channel == null)
		{
			channel = new MonchaChannel();
		}

		channel.RefCount = channel.RefCount + 1;
		return channel;
	}

	public override void Release(DeviceHandle handle)
	{
		channel.RefCount = handle.RefCount - 1;

		if (channel.RefCount == 0)
			Close();
	}
}

// helper class
class MonchaChannel : DeviceHandle, ProjectorDriver
{
	private FixtureBuffer buffer;

	public MonchaChannel() : base(0)
	{
		buffer = new FixtureBuffer();
	}

	public int SendFrame(ColorStrip strip, int nSpeed, ProjectorConfiguration projConfig)
	{
		if (active)
			return 0;

		return SetData(strip, nSpeed, projConfig);
	}

	public int SetData(ColorStrip strip, int nSpeed, ProjectorConfiguration projConfig)
	{
		buffer.FillPoints(strip);

		// Clamps the speed to 1000..30000, so 500 is sent as 1000 and 40000 as 30000.
		if (nSpeed < 1000)
			nSpeed = 1000;
		if (nSpeed > 30000)
			nSpeed = 30000;

		// A WriteFrame result of 0 counts as success and returns 0; anything else returns -1.
		if (LumaxSharedMemory.WriteFrame(buffer.Points, (uint)nSpeed) == 0)
			return 0;

		return -1;
	}

	public void Blackout()
	{
		if (active)
			return;

		ClearData();
	}

	public int ClearData()
	{
		// to prevent drained
		if (LumaxSharedMemory.WriteFrame(new LumaxColorPoint[0], 1000u) == 0)
			return 0;

		return -1;
	}

	public override string Description
	{
		get
		{
			return DeviceHardware.Moncha.ToString();
		}
	}

	public override void Close()
	{
		ClearData();
		Thread.Sleep(100);
		ClearData();
	}

	public bool RetainsFrame
	{
		get
		{
			return true;
		}
	}

	public class FixtureBuffer
	{
		public LumaxColorPoint[] Points;

		public void FillPoints(ColorStrip strip)
		{
			int count = strip.Points.Length;
			Points = new LumaxColorPoint[count];

			for (int i = 0; i < count; i++)
			{
				ColoredPoint point = strip.Points[i];
				// Shifts signed coordinates into the ushort range, so X of 0 becomes 32768 and X
				// of -32768 becomes 0.
				int x = 32768 + point.X;
				int y = 32768 + point.Y;
				Points[i] = new LumaxColorPoint((ushort)x, (ushort)y, point.Tint);
			}
		}

		public FixtureBuffer()
		{
		}
	}
}
