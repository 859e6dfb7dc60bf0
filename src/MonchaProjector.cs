/*
 * Sends laser frames for the Moncha hardware type. Each point is converted to a LumaxColorPoint,
 * and the frame goes to LumaxSharedMemory.WriteFrame with a point rate. SendFrame and Blackout do
 * nothing while the inherited active flag is set, while SetData and ClearData always write. Close
 * writes an empty frame twice with a 100 ms pause between.
 */
using HI.Common.Configuration;

internal class MonchaProjector : DeviceHandle, ProjectorDriver
{
    private PointBuffer _buffer;

    public MonchaProjector()
        : base(0)
    {
        this._buffer = new PointBuffer();
    }

    public int SendFrame(ColorStrip frame, int pps, ProjectorConfiguration configuration)
    {
        // While active is set, the frame is dropped and 0 is returned as if it had been sent.
        if (active)
        {
            return 0;
        }

        else
        {
            return this.SetData(frame, pps, configuration);
        }
    }

    public int SetData(ColorStrip frame, int pps, ProjectorConfiguration configuration)
    {
        this._buffer.Fill(frame);
        // The rate is clamped to 1000–30000 points per second: 500 becomes 1000, and 45000 becomes
        // 30000.
        if (pps < 1000)
        {
            pps = 1000;
        }

        if (pps > 30000)
        {
            pps = 30000;
        }

        // A WriteFrame result of 0 counts as success; any other result is reported as -1.
        if (LumaxSharedMemory.WriteFrame(this._buffer.points, (uint)pps) == 0)
        {
            return 0;
        }

        else
        {
            return -1;
        }
    }

    public void Blackout()
    {
        if (active)
        {
            return;
        }

        else
        {
            this.ClearData();
        }
    }

    public int ClearData()
    {
        // An empty point array at 1000 points per second serves as the blank frame.
        if (LumaxSharedMemory.WriteFrame(new LumaxColorPoint[0], 1000u) == 0)
        {
            return 0;
        }

        else
        {
            return -1;
        }
    }

    /// <summary>
    /// DeviceFactory.Release looks up the driver under this name.
    /// </summary>
    public override string Description
    {
        get { return DeviceHardware.Moncha.ToString(); }
    }

    public override void Close()
    {
        ClearData();
        System.Threading.Thread.Sleep(100);
        ClearData();
    }

    public bool RetainsFrame
    {
        get { return true; }
    }

    public class PointBuffer
    {
        public LumaxColorPoint[] points;

        public void Fill(ColorStrip frame)
        {
            int length = frame.Points.Length;
            // A new array is allocated for every frame, so points always matches the last frame
            // filled.
            this.points = new LumaxColorPoint[length];
            int index = 0;
            while (index < length)
            {
                ColoredPoint dot = frame.Points[index];
                // Adding 0x8000 shifts signed coordinates into the unsigned range: -32768 becomes
                // 0, 0 becomes 32768, and 32767 becomes 65535.
                int x = 0x8000 + dot.X;
                int y = 0x8000 + dot.Y;
                this.points[index] = new LumaxColorPoint((ushort)x, (ushort)y, dot.Tint);
                index++;
            }
        }
    }
}
