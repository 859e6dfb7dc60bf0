/*
 * Runs a show by driving projector, TTL and DMX outputs from one playback position. That position
 * comes from a Windows Media Player control when there is a media path, or from a stopwatch when
 * there is none. Start resolves each project device through the show map and configuration into a
 * device handle, starts a background thread per device and waits for each one's ready signal. It
 * then starts the playback thread. Every loop waits on a shared start signal, then polls
 * CurrentPosition until a shared stop signal is set. Reaching the end offset, the media ending, or
 * a Stop call runs StopWorker on its own thread, which joins the workers, blacks out and releases
 * devices, closes the player and raises Finished.
 */
using System;
using System.Diagnostics;
using System.Threading;
using AxWMPLib;

internal class ShowPlayer : ControllerBase
{
    private readonly string mediaPath;
    private readonly ShowOptions showOptions;
    /// <summary>
    /// Show window bounds in milliseconds: the media is seeked to startOffsetMs, clock positions
    /// add it, and PlaybackLoop stops once the position passes endOffsetMs.
    /// </summary>
    private readonly int startOffsetMs;
    private readonly int endOffsetMs;
    private readonly AxWindowsMediaPlayer player;
    private readonly Spaghetti.Projects.Project project;
    /// <summary>
    /// Guards playbackClock so that Pause and Resume never stop or start it while CurrentPosition
    /// is reading it.
    /// </summary>
    private readonly object positionLock;

    private Thread[] projectorThreads;
    private Thread[] ttlThreads;
    private Thread[] dmxThreads;
    private Thread mainThread;
    /// <summary>
    /// Manual-reset, so one Set releases the playback thread and every worker waiting on it at
    /// once, and it stays set afterwards.
    /// </summary>
    private ManualResetEvent startSignal;
    /// <summary>
    /// Set by StopWorker; each loop polls it with a timeout, so that timeout is also the loop's
    /// tick (10 ms, or 1 ms for projectors).
    /// </summary>
    private ManualResetEvent stopSignal;
    private WMPLib.IWMPControls controls;
    /// <summary>
    /// One per device thread: the thread sets its event after reading its setup, and Start waits on
    /// it before creating the next thread, so devices come up one at a time.
    /// </summary>
    private AutoResetEvent[] projectorReady;
    private AutoResetEvent[] ttlReady;
    private AutoResetEvent[] dmxReady;
    /// <summary>
    /// True only when there is no media path; set by PlaybackLoop and read by CurrentPosition,
    /// Pause and Resume.
    /// </summary>
    private bool useClock;
    private Stopwatch playbackClock;
    private EventHandler finished;

    /// <summary>
    /// Entries stay null for devices with no mapping, configuration or controller; StopWorker skips
    /// null entries.
    /// </summary>
    private DeviceHandle[] projectorHandles;
    private DeviceHandle[] ttlHandles;
    private DeviceHandle[] dmxHandles;
    private string[] mappedProjectorNames;
    private HI.Common.Configuration.ProjectorConfiguration[] projectorConfigs;
    private HI.Common.Configuration.TtlDeviceConfiguration[] ttlConfigs;
    private HI.Common.Configuration.DmxDeviceConfiguration[] dmxConfigs;
    /// <summary>
    /// Taken from the project at construction and used to size every per-device array in Start.
    /// </summary>
    private int projectorCount;
    private int ttlDeviceCount;
    private int dmxDeviceCount;

    public ShowPlayer(string mediaPath, int startOffsetMs, int endOffsetMs, Spaghetti.Projects.Project project, ShowOptions showOptions, AxWindowsMediaPlayer player)
    {
        this.positionLock = new object();
        this.mediaPath = mediaPath;
        this.showOptions = showOptions;
        this.startOffsetMs = startOffsetMs;
        this.endOffsetMs = endOffsetMs;
        this.player = player;
        this.project = project;
        this.projectorCount = project.ProjectorNames.Length;
        this.ttlDeviceCount = project.TtlDeviceConfigurations.Length;
        this.dmxDeviceCount = project.DmxDeviceConfigurations.Length;
    }

    public override event EventHandler Finished
    {
        // Adds the handler without a lock: it combines with the last-seen delegate and publishes
        // only if the field still holds that delegate, retrying when another thread changed it in
        // between.
        add
        {
            EventHandler current = this.finished;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange<EventHandler>(ref this.finished, combined, previous);
            }
            while (current != previous);
        }
        remove
        {
            // Same compare-and-retry loop, removing instead of combining.
            EventHandler current = this.finished;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange<EventHandler>(ref this.finished, reduced, previous);
            }
            while (current != previous);
        }
    }

    public override void Start()
    {
        this.startSignal = new ManualResetEvent(false);
        this.stopSignal = new ManualResetEvent(false);
        // The show map translates the project's device names and configurations into the devices
        // configured on this machine.
        Spaghetti.ShowMap showMap = Spaghetti.ShowMap.Load(
            this.project.ID,
            this.project.ProjectorNames,
            this.project.TtlDeviceConfigurations,
            this.project.DmxDeviceConfigurations);
        this.mappedProjectorNames = new string[this.projectorCount];
        this.projectorHandles = new DeviceHandle[this.projectorCount];
        this.projectorReady = new AutoResetEvent[this.projectorCount];
        this.projectorThreads = new Thread[this.projectorCount];
        this.projectorConfigs = new HI.Common.Configuration.ProjectorConfiguration[this.projectorCount];
        // Every projector gets a thread even without a handle, because the loop then falls back to
        // DisplayFrame; the WaitOne makes sure the thread has read its config before the next one
        // starts.
        for (int i = 0; i < this.projectorCount; i++)
        {
            this.projectorReady[i] = new AutoResetEvent(false);
            this.mappedProjectorNames[i] = showMap.GetMappedProjectorName(this.project.ProjectorNames[i]);
            if (this.mappedProjectorNames[i] != null)
            {
                this.projectorConfigs[i] = HI.Common.Configuration.SpaghettiConfiguration.Instance.GetProjectorConfig(this.mappedProjectorNames[i]);
                if (this.projectorConfigs[i] != null)
                {
                    HI.Common.Configuration.ProjectorController projectorController = this.projectorConfigs[i].ProjectorController;
                    if (projectorController != null)
                    {
                        this.projectorHandles[i] = DeviceFactory.Create(projectorController.Name, projectorController.InstanceNumber);
                    }
                }
            }
            this.projectorThreads[i] = new Thread(new ParameterizedThreadStart(this.ProjectorLoop));
            this.projectorThreads[i].Priority = ThreadPriority.AboveNormal;
            this.projectorThreads[i].IsBackground = true;
            this.projectorThreads[i].Start(i);
            this.projectorReady[i].WaitOne();
        }
        this.ttlConfigs = new HI.Common.Configuration.TtlDeviceConfiguration[this.ttlDeviceCount];
        this.ttlHandles = new DeviceHandle[this.ttlDeviceCount];
        this.ttlReady = new AutoResetEvent[this.ttlDeviceCount];
        this.ttlThreads = new Thread[this.ttlDeviceCount];
        // Unlike projectors, a TTL thread is started and waited for only when both the mapping and
        // its controller exist; otherwise ttlThreads[j] stays null, which StopWorker checks before
        // Join.
        for (int j = 0; j < this.ttlDeviceCount; j++)
        {
            this.ttlReady[j] = new AutoResetEvent(false);
            this.ttlConfigs[j] = showMap.GetTtlMapping(this.project.TtlDeviceConfigurations[j]);
            if (this.ttlConfigs[j] != null)
            {
                HI.Common.Configuration.TtlDeviceController ttlDeviceController = this.ttlConfigs[j].TtlDeviceController;
                if (ttlDeviceController != null)
                {
                    this.ttlHandles[j] = DeviceFactory.Create(ttlDeviceController.Name, ttlDeviceController.InstanceNumber);
                    this.ttlThreads[j] = new System.Threading.Thread(new ParameterizedThreadStart(this.TtlLoop));
                    this.ttlThreads[j].IsBackground = true;
                    this.ttlThreads[j].Start(j);
                    this.ttlReady[j].WaitOne();
                }
            }
        }
        this.dmxConfigs = new HI.Common.Configuration.DmxDeviceConfiguration[this.dmxDeviceCount];
        this.dmxHandles = new DeviceHandle[this.dmxDeviceCount];
        this.dmxReady = new AutoResetEvent[this.dmxDeviceCount];
        this.dmxThreads = new Thread[this.dmxDeviceCount];
        // DMX devices follow the same rule as TTL: no mapping or controller means no thread and no
        // handle.
        for (int k = 0; k < this.dmxDeviceCount; k++)
        {
            this.dmxReady[k] = new AutoResetEvent(false);
            this.dmxConfigs[k] = showMap.GetDmxMapping(this.project.DmxDeviceConfigurations[k]);
            if (this.dmxConfigs[k] != null)
            {
                HI.Common.Configuration.DmxDeviceController dmxDeviceController = this.dmxConfigs[k].DmxDeviceController;
                if (dmxDeviceController != null)
                {
                    this.dmxHandles[k] = DeviceFactory.Create(dmxDeviceController.Name, dmxDeviceController.InstanceNumber);
                    this.dmxThreads[k] = new System.Threading.Thread(new ParameterizedThreadStart(this.DmxLoop));
                    this.dmxThreads[k].IsBackground = true;
                    this.dmxThreads[k].Start(k);
                    this.dmxReady[k].WaitOne();
                }
            }
        }
        // With autoStart off, assigning currentMedia in PlaybackLoop does not begin playback
        // before the start offset is applied; the handler then sees the Playing state that
        // releases startSignal.
        this.player.settings.autoStart = false;
        this.player.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(this.OnPlayStateChange);
        this.controls = this.player.Ctlcontrols;
        // The playback thread is started last, so every device thread is already waiting on
        // startSignal.
        this.mainThread = new Thread(new ThreadStart(this.PlaybackLoop));
        this.mainThread.IsBackground = true;
        this.mainThread.Start();
    }

    // Gets the current show position (in milliseconds), taken from the internal
    // clock when there is no media, otherwise from the media player.
    private int CurrentPosition
    {
        get
        {
            // useClock is true when there is no media. The position then comes from the stopwatch
            // plus the start offset, read under the same lock that Pause and Resume use. For
            // example, 1200 ms elapsed with a start offset of 5000 gives 6000.
            if (this.useClock)
            {
                lock (this.positionLock)
                {
                    return Convert.ToInt32(this.playbackClock.ElapsedMilliseconds) + this.startOffsetMs;
                }
            }
            // With media, the player's position in seconds already includes the start offset,
            // because PlaybackLoop seeks there; 6.25 s gives 6250.
            return (int)(this.controls.currentPosition * 1000d);
        }
    }

    // Background thread: starts the playback and loops until the end position
    // has been reached or the show is stopped, periodically updating cues.
    private void PlaybackLoop()
    {
        // Without media, the stopwatch starts from zero and startSignal is set here. With media,
        // only OnPlayStateChange sets it, once the player reports Playing.
        if (this.mediaPath == null)
        {
            this.useClock = true;
            if (this.playbackClock == null)
            {
                this.playbackClock = new Stopwatch();
            }
            this.playbackClock.Start();
            this.startSignal.Set();
        }
        else
        {
            WMPLib.IWMPMedia media = this.player.newMedia(this.mediaPath);
            this.player.currentMedia = media;
            this.controls.currentPosition = this.startOffsetMs / 1000d;
            this.controls.play();
        }

        // Both branches meet here; in clock mode this returns at once because the signal was just
        // set.
        this.startSignal.WaitOne();
        int nextCue = 0;
        while (!this.stopSignal.WaitOne(10, false))
        {
            int position = this.CurrentPosition;
            // Past the end offset, this requests a stop that also stops the player; Stop does not
            // block, so this thread returns right away.
            if (position > this.endOffsetMs)
            {
                if (this.playbackClock != null)
                {
                    this.playbackClock.Stop();
                }
                this.Stop(true);
                return;
            }
            // nextCue rises by a fixed 100 per call, so after position 250 with nextCue 200 the
            // next call waits for 300; at most one call is made per 10 ms poll.
            if (position >= nextCue)
            {
                nextCue += 100;
                this.OnPositionChanged(position);
            }
        }

        if (this.playbackClock != null)
        {
            this.playbackClock.Stop();
        }
    }

    // Background thread: sends the frames of one projector.
    private void ProjectorLoop(object state)
    {
        // One strip is reused for every send; only its Points are replaced.
        ColorStrip output = new ColorStrip(new ColoredPoint[0]);
        int index = (int)state;
        string projectorName = this.project.ProjectorNames[index];
        HI.Common.Configuration.ProjectorConfiguration config = this.projectorConfigs[index];
        // Signals readiness only after index and config are read, which is what Start's WaitOne
        // relies on.
        this.projectorReady[index].Set();
        this.startSignal.WaitOne();
        while (!this.stopSignal.WaitOne(1, false))
        {
            ColorStrip frame = this.project.GetFrame(projectorName, this.CurrentPosition);
            if (this.outputEnabled && this.projectorHandles[index] != null)
            {
                output.Points = config.AdjustCoordinates(frame.Points);
                // Sends on a handle are serialized by locking the handle object itself.
                lock (this.projectorHandles[index])
                {
                    // The rate is sized to draw the whole frame 30 times a second, then clamped.
                    // For example, 400 points gives 12000; 10 points gives 300, raised to MinPPS
                    // if that is higher. MaxPPS is applied last, so it wins if the limits cross.
                    int pointsPerSecond = output.Points.Length * 30;
                    pointsPerSecond = Math.Max(pointsPerSecond, config.MinPPS);
                    pointsPerSecond = Math.Min(pointsPerSecond, config.MaxPPS);
                    (this.projectorHandles[index] as ProjectorDriver).SendFrame(output, pointsPerSecond, config);
                }
            }
            else
            {
                // With output disabled or no device, the frame is only displayed, about 30 times a
                // second.
                this.DisplayFrame(index, frame);
                Thread.Sleep(30);
            }
        }
    }

    // Background thread: writes the values of one TTL device.
    private void TtlLoop(object state)
    {
        int index = (int)state;
        IChannelOutput output = (IChannelOutput)this.ttlHandles[index];
        string instanceName = this.project.TtlDeviceConfigurations[index].InstanceName;
        HI.Common.Configuration.TtlDeviceDefinition definition = HI.Common.Configuration.Devices.DeviceDefinitions.Instance.GetTtlDefinition(this.ttlConfigs[index].ID);
        // An early return must still set the ready event; otherwise Start's WaitOne would block
        // forever.
        if (definition == null)
        {
            this.ttlReady[index].Set();
            return;
        }
        HI.Common.Configuration.TtlDeviceController controller = this.ttlConfigs[index].TtlDeviceController;
        int startBit = controller.StartBit;
        int bitLength = definition.BitLength;
        this.ttlReady[index].Set();
        this.startSignal.WaitOne();
        while (!this.stopSignal.WaitOne(10, false))
        {
            uint value = this.project.GetTtlValue(instanceName, this.CurrentPosition);
            if (this.outputEnabled && output != null)
            {
                // The project's value for the current position is written to the range that starts
                // at the controller's StartBit and spans the definition's BitLength.
                output.Write(startBit, bitLength, value);
            }
        }
    }

    // Background thread: writes the channel values of one DMX device.
    private void DmxLoop(object state)
    {
        int index = (int)state;
        DmxDeviceHandle output = (DmxDeviceHandle)this.dmxHandles[index];
        string instanceName = this.project.DmxDeviceConfigurations[index].InstanceName;
        HI.Common.Configuration.DmxDeviceDef definition = HI.Common.Configuration.Devices.DeviceDefinitions.Instance.GetDmxDefinition(this.dmxConfigs[index].ID);
        // Same early-exit rule as TtlLoop: always set the ready event before returning.
        if (definition == null)
        {
            this.dmxReady[index].Set();
            return;
        }
        // The channel count from the definition tells GetDmxValues how many bytes to produce for
        // this device.
        int channelCount = definition.Channels.Count;
        HI.Common.Configuration.DmxDeviceController controller = this.dmxConfigs[index].DmxDeviceController;
        int startChannel = controller.StartChannel;
        this.dmxReady[index].Set();
        this.startSignal.WaitOne();
        while (!this.stopSignal.WaitOne(10, false))
        {
            byte[] values = this.project.GetDmxValues(instanceName, this.CurrentPosition, channelCount);
            if (this.outputEnabled)
            {
                // A failed write does not end the thread; the next 10 ms tick writes again.
                try
                {
                    output.Write(startChannel, values);
                }
                catch
                {
                    // Device write errors are ignored.
                }
            }
        }
    }

    private void OnPlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
    {
        // Playing releases all waiting loops; a later Playing after Resume sets the already-set
        // event again, with no effect.
        if (e.newState == (int)WMPLib.WMPPlayState.wmppsPlaying)
        {
            this.startSignal.Set();
            return;
        }
        // The media has ended by itself, so the player itself is not stopped, only closed.
        if (e.newState == (int)WMPLib.WMPPlayState.wmppsMediaEnded)
        {
            this.Stop(false);
        }
    }

    public override void Stop(bool stopPlayer)
    {
        // StopWorker blocks on Join; running it on its own thread keeps callers such as
        // PlaybackLoop and the player's event handler from waiting. It does not join the playback
        // thread.
        Thread thread = new Thread(new ParameterizedThreadStart(this.StopWorker));
        thread.IsBackground = true;
        thread.Start(stopPlayer);
    }

    private void StopWorker(object state)
    {
        try
        {
            // The stop signal must be set before any Join. Every worker loop exits only when its
            // WaitOne on stopSignal returns true; the start signal releases workers still waiting
            // for the player to start.
            this.stopSignal.Set();
            this.startSignal.Set();
            // Each projector thread is joined before its blackout, so no frame can follow it; the
            // blackout is sent twice, 250 ms apart, before the handle is released and cleared.
            for (int i = 0; i < this.projectorCount; i++)
            {
                if (this.projectorThreads[i] != null)
                {
                    this.projectorThreads[i].Join();
                }
                if (this.projectorHandles != null && this.projectorHandles[i] != null)
                {
                    (this.projectorHandles[i] as ProjectorDriver).Blackout();
                    Thread.Sleep(250);
                    (this.projectorHandles[i] as ProjectorDriver).Blackout();
                    DeviceFactory.Release(this.projectorHandles[i]);
                    this.projectorHandles[i] = null;
                }
            }
            // TTL and DMX threads are joined the same way and their handles released, without a
            // blackout.
            for (int j = 0; j < this.ttlDeviceCount; j++)
            {
                if (this.ttlThreads[j] != null)
                {
                    this.ttlThreads[j].Join();
                }
                if (this.ttlHandles != null && this.ttlHandles[j] != null)
                {
                    DeviceFactory.Release(this.ttlHandles[j]);
                    this.ttlHandles[j] = null;
                }
            }
            for (int k = 0; k < this.dmxDeviceCount; k++)
            {
                if (this.dmxThreads[k] != null)
                {
                    this.dmxThreads[k].Join();
                }
                if (this.dmxHandles != null && this.dmxHandles[k] != null)
                {
                    DeviceFactory.Release(this.dmxHandles[k]);
                    this.dmxHandles[k] = null;
                }
            }
        }
        catch
        {
        }

        // Detaching first means state changes caused by the stop and close below no longer reach
        // OnPlayStateChange. An exception in the try block above skips the remaining joins and
        // releases, but these lines still run.
        this.player.PlayStateChange -= new _WMPOCXEvents_PlayStateChangeEventHandler(this.OnPlayStateChange);
        // True when the end offset was passed; false when the media ended by itself.
        if ((bool)state)
        {
            this.controls.stop();
        }
        this.player.close();
        // Finished handlers run on this stop thread, not on the thread that called Stop.
        if (this.finished != null)
        {
            this.finished(this, EventArgs.Empty);
        }
    }

    public override void Pause()
    {
        // A stopped Stopwatch keeps its elapsed time, so paused time is not counted; the lock
        // matches the one in CurrentPosition.
        if (this.useClock)
        {
            lock (this.positionLock)
            {
                this.playbackClock.Stop();
            }
        }
        else
        {
            this.player.Ctlcontrols.pause();
        }
    }

    public override void Resume()
    {
        if (this.useClock)
        {
            lock (this.positionLock)
            {
                // Counting continues from the kept value: paused at 1200 ms with offset 5000, then
                // 1000 ms after resuming, the position is 7200.
                this.playbackClock.Start();
            }
        }
        else
        {
            this.player.Ctlcontrols.play();
        }
    }

    // Seeking is not supported while a show is running.
    public override void Seek(int position)
    {
    }
}
