using System;
using System.Threading;
using HI.Common.Configuration;

/// <summary>
/// Sends the preview's current frame to one configured projector until stopped. The device is the
/// one the projector's controller names, opened through DeviceFactory; a projector without a
/// controller gets no device and the pump sends nothing.
/// </summary>
internal class ProjectorPump
{
    // A driver that does not keep its last frame gets the frame again at this interval, as the
    // projector settings' test pattern does, so the image stays visible.
    private const int RefreshInterval = 50;

    private ProjectorConfiguration config;
    private DeviceHandle device;
    private ColorStrip frame;
    private object frameLock = new object();
    private AutoResetEvent frameChanged = new AutoResetEvent(false);
    private ManualResetEvent stopRequested = new ManualResetEvent(false);
    private Thread thread;

    public ProjectorPump(string projectorName)
        : this(SpaghettiConfiguration.Instance.GetProjectorConfig(projectorName))
    {
    }

    private ProjectorPump(ProjectorConfiguration config)
        : this(config, config == null || config.ProjectorController == null ? null
            : DeviceFactory.Create(config.ProjectorController.Name, config.ProjectorController.InstanceNumber))
    {
    }

    /// <summary>
    /// Sends to the device opened for the projector configuration; a null device sends nothing.
    /// </summary>
    internal ProjectorPump(ProjectorConfiguration config, DeviceHandle device)
    {
        this.config = config;
        this.device = device;
        if (this.device == null)
        {
            return;
        }
        this.thread = new Thread(new ThreadStart(this.Run));
        this.thread.IsBackground = true;
        this.thread.Start();
    }

    /// <summary>
    /// The frame to send from now on; null blanks the projector.
    /// </summary>
    public void SetFrame(ColorStrip frame)
    {
        lock (this.frameLock)
        {
            this.frame = frame;
        }
        this.frameChanged.Set();
    }

    /// <summary>
    /// Stops sending, blanks the projector and releases its device.
    /// </summary>
    public void Stop()
    {
        this.stopRequested.Set();
        if (this.thread != null)
        {
            this.thread.Join();
            this.thread = null;
        }
        if (this.device != null)
        {
            (this.device as ProjectorDriver).Blackout();
            DeviceFactory.Release(this.device);
            this.device = null;
        }
    }

    private void Run()
    {
        ProjectorDriver driver = this.device as ProjectorDriver;
        WaitHandle[] wakeUp = new WaitHandle[] { this.stopRequested, this.frameChanged };
        while (!this.stopRequested.WaitOne(0, false))
        {
            ColorStrip current;
            lock (this.frameLock)
            {
                current = this.frame;
            }
            int wait = Timeout.Infinite;
            if (current == null)
            {
                driver.Blackout();
            }
            else
            {
                ColorStrip output = new ColorStrip(this.config.AdjustCoordinates(current.Points));
                // The point rate the project player uses: 30 frames per second, kept within the
                // projector's range.
                int pointsPerSecond = output.Points.Length * 30;
                pointsPerSecond = Math.Max(pointsPerSecond, this.config.MinPPS);
                pointsPerSecond = Math.Min(pointsPerSecond, this.config.MaxPPS);
                driver.SendFrame(output, pointsPerSecond, this.config);
                if (!driver.RetainsFrame)
                {
                    wait = RefreshInterval;
                }
            }
            // Wakes for a new frame, for the stop, or to send the same frame again.
            WaitHandle.WaitAny(wakeUp, wait, false);
        }
    }
}
