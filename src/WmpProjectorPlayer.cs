using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using AxWMPLib;
using HI.Common.Configuration;
using Spaghetti;
using Spaghetti.Projects;
using WMPLib;

/// <summary>
/// Plays one show: the audio drives the clock through the media player, or a stopwatch does when
/// the show has no audio, and one thread per projector sends the frames due at that time.
/// </summary>
internal class WmpProjectorPlayer : ControllerBase
{
    private Show show;
    private AxWindowsMediaPlayer player;
    private IWMPControls playerControl;
    private string[] mappedProjectorNames;
    private ProjectorConfiguration[] projectorConfigurations;
    private DeviceHandle[] deviceHandles;
    private string audioPath;
    private int projectorCount;

    // Start position of the playback in milliseconds.
    //
    private int startOffset;

    // The scheduler that provides the frames.
    //
    private PacketScheduler scheduler;

    // Threads to run the stream frame display.
    //
    private Thread[] streamThreads;

    // The reset event used to signal that 
    // all the streams should be started.
    //
    private ManualResetEvent streamsStartReset;

    // The reset event used to signal that
    // all the streams should be stopped.
    //
    private ManualResetEvent stopReset;

    // Signals from the individual streams that
    // they are configured.
    //
    private AutoResetEvent[] streamConfiguredReset;

    // Event handler raised when the show
    // is completed.
    //
    private event EventHandler showCompletedEvent;

    // Sync lock.
    // 
    private object syncLock;

    // Value indicating whether we are using the
    // stopwatch for timestamping.
    //
    private bool usingStopwatch = false;

    // Stopwatch for timestamping.
    //
    private Stopwatch stopWatch;

    // The thread that does the starting of the media.
    //
    private Thread configThread;

    public WmpProjectorPlayer(Show _show, AxWindowsMediaPlayer _player)
    {
        // Set fields.
        //
        this.syncLock = new object();
        this.show = _show;
        // Every per-projector array below is sized from the show's projector names.
        this.projectorCount = _show.ProjectorNames.Length;

        // A null audio path makes OnPlayerStart time the show with the stopwatch instead of the
        // player.
        if (_show.AudioFile != null)
        {
            this.audioPath = Path.Combine(_show.Directory, _show.AudioFile);
        }
        else
        {
            this.audioPath = null;
        }

        this.player = _player;

        // Connect to the devices.
        //
        ShowMap showMap = ShowMap.Load(
            _show.ID,
            _show.ProjectorNames,
            _show.TtlDeviceConfigurations,
            _show.DmxDeviceConfigurations);

        this.mappedProjectorNames = new string[this.projectorCount];
        this.projectorConfigurations = new ProjectorConfiguration[this.projectorCount];
        this.deviceHandles = new DeviceHandle[this.projectorCount];

        // Any null here (name, configuration or controller) leaves the device handle null, and
        // that stream then hands its frames to DisplayFrame.
        for (int i = 0; i < this.projectorCount; i++)
        {
            this.mappedProjectorNames[i] = showMap.GetMappedProjectorName(_show.ProjectorNames[i]);
            if (this.mappedProjectorNames[i] != null)
            {
                this.projectorConfigurations[i] = SpaghettiConfiguration.Instance.GetProjectorConfig(this.mappedProjectorNames[i]);
                if (this.projectorConfigurations[i] != null)
                {
                    ProjectorController controller = this.projectorConfigurations[i].ProjectorController;
                    if (controller != null)
                    {
                        this.deviceHandles[i] = DeviceFactory.Create(controller.Name, controller.InstanceNumber);
                    }
                }
            }
        }

        // Build the frame scheduler, with one queue per projector.
        //
        this.scheduler = new PacketScheduler(
            Path.Combine(_show.Directory, _show.FrameFile),
            _show.FrameRate,
            this.projectorCount,
            0,
            0,
            new int[] { });

        // Manual reset, so a single Set releases every stream thread and the position loop
        // together.
        this.streamsStartReset = new ManualResetEvent(false);

        // One auto reset per projector; each stream sets its own after reading its first frame.
        this.streamConfiguredReset = new AutoResetEvent[this.projectorCount];
        for (int i = 0; i < this.projectorCount; i++)
        {
            this.streamConfiguredReset[i] = new AutoResetEvent(false);
        }
    }

    public override void Start()
    {
        // Set up the media player.
        //
        this.player.settings.autoStart = false;

        // Subscribed before playback starts so the first wmppsPlaying state opens the stream gate.
        this.player.PlayStateChange += this.OnPlayerPlayStateChange;
        this.playerControl = this.player.Ctlcontrols;

        // Set up the stream file threads.
        //
        this.stopReset = new ManualResetEvent(false);
        this.streamThreads = new Thread[this.projectorCount];
        for (int i = 0; i < this.projectorCount; i++)
        {
            // Each thread receives its projector index as the start parameter.
            this.streamThreads[i] = new Thread(new ParameterizedThreadStart(this.OnStreamRun));
            this.streamThreads[i].Priority = ThreadPriority.AboveNormal;
            this.streamThreads[i].IsBackground = true;
            this.streamThreads[i].Start(i);
        }

        // Blocks the caller until every mapped stream has its first frame ready; unmapped streams
        // are not waited on.
        for (int i = 0; i < this.projectorCount; i++)
        {
            if (this.mappedProjectorNames[i] != null)
            {
                // Wait for it to configure.
                //
                this.streamConfiguredReset[i].WaitOne();
            }
        }

        this.configThread = new Thread(this.OnPlayerStart);
        this.configThread.IsBackground = true;
        this.configThread.Start();
    }

    public override void Stop(bool _forceMediaClose)
    {
        // Teardown joins the stream threads, so it runs on its own thread and Stop, including the
        // call from the play-state handler, returns at once.
        Thread thread = new Thread(this.OnDispose);
        thread.IsBackground = true;
        thread.Start(_forceMediaClose);
    }

    private void OnDispose(object _object)
    {
        // Stays set, so the stream loops and the position loop all exit and stay stopped.
        this.stopReset.Set();
        this.streamsStartReset.Set();

        // Wait for the stream threads to clean up.
        // Close any projectors.
        //
        for (int j = 0; j < this.projectorCount; j++)
        {
            Thread thread = this.streamThreads[j];
            if (thread != null)
            {
                // Joined before the projector is closed so no SendFrame can overlap the close.
                thread.Join();
            }

            if (this.deviceHandles != null && this.deviceHandles[j] != null)
            {
                ProjectorDriver projector = this.deviceHandles[j] as ProjectorDriver;
                projector.Blackout();
                Thread.Sleep(250);
                projector.Blackout();
                DeviceFactory.Release(this.deviceHandles[j]);
                this.deviceHandles[j] = null;
            }
        }

        this.player.PlayStateChange -= this.OnPlayerPlayStateChange;
        // The argument is the flag given to Stop; the media-ended path passes false because
        // playback has already stopped.
        bool forceMediaClose = (bool)_object;
        if (forceMediaClose)
        {
            this.playerControl.stop();
        }

        this.player.close();

        // Raised on the teardown thread, only after all devices are released and the player is
        // closed.
        if (this.showCompletedEvent != null)
        {
            this.showCompletedEvent(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The compare-exchange loop retries whenever another thread changed the handler between the
    /// read and the swap, so concurrent subscribes and unsubscribes never drop a handler.
    /// </summary>
    public override event EventHandler Finished
    {
        add 
        { 
            EventHandler current = this.showCompletedEvent;
            EventHandler expected;
            do
            {
                expected = current;
                EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
                current = Interlocked.CompareExchange(ref this.showCompletedEvent, updated, expected);
            }
            while (current != expected);
        }
        
        remove 
        { 
            EventHandler current = this.showCompletedEvent;
            EventHandler expected;
            do
            {
                expected = current;
                EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
                current = Interlocked.CompareExchange(ref this.showCompletedEvent, updated, expected);
            }
            while (current != expected);
        }
    }

    private void OnPlayerPlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
    {
        // The media is playing, so the streams can start.
        //
        if (e.newState == (int)WMPPlayState.wmppsPlaying)
        {
            // This also fires on resume after a pause; setting an already set event has no effect.
            this.streamsStartReset.Set();
            return;
        }

        if (e.newState == (int)WMPPlayState.wmppsMediaEnded)
        {
            // stop the show
            this.Stop(false);
        }
    }

    /// <summary>
    /// Show time in milliseconds. With the player, 12.345 s and a show offset of 500 give 11845.
    /// This can be negative early on.
    /// </summary>
    private int TimeStamp
    {
        get
        {
            if (this.usingStopwatch)
            {
                // Convert.ToInt32 throws once elapsed time passes int.MaxValue milliseconds.
                return Convert.ToInt32(this.stopWatch.ElapsedMilliseconds) + this.startOffset;
            }

            return (int)(this.playerControl.currentPosition * 1000d) - this.show.Offset;
        }
    }

    private void OnPlayerStart()
    {
        string audio = this.audioPath;
        if (audio != null)
        {
            IWMPMedia newMedia = this.player.newMedia(this.audioPath);
            this.player.currentMedia = newMedia;
            // The player seeks in seconds, so a start offset of 2500 ms becomes 2.5.
            this.playerControl.currentPosition = this.startOffset / 1000d;
            this.playerControl.play();
        }
        else
        {
            this.usingStopwatch = true;
            this.stopWatch = new Stopwatch();
            this.stopWatch.Start();
            // With no media there is no play-state event, so the gate is opened here.
            this.streamsStartReset.Set();
        }

        this.streamsStartReset.WaitOne();

        // Reports the position once a second until the stop event is set.
        while (!this.stopReset.WaitOne(1000, false))
        {
            this.OnPositionChanged(this.TimeStamp);
        }

        foreach (Thread thread in this.streamThreads)
        {
            if (thread != null)
            {
                thread.Join();
            }
        }

        if (this.stopWatch != null)
        {
            this.stopWatch.Stop();
            this.stopWatch = null;
        }
    }

    private void OnStreamRun(object _object)
    {
        const int MINIMUM_DELTA_TICK = 10;
        const int MAXIMUM_AHEAD_TICK = 5;
        int index = (int)_object;
        // The first frame is read before signalling, so Start returns only once frames are
        // available.
        ColorStrip toSend = this.scheduler.Dequeue(index);
        ColorStrip previous = toSend;

        // Let the main thread know that the frame file was
        // configured and ready to go.
        //
        this.streamConfiguredReset[index].Set();
        this.streamsStartReset.WaitOne();

        // A zero timeout polls the stop event without blocking the frame loop.
        while (!this.stopReset.WaitOne(0, false))
        {
            // Ugly hack. We don't know why the time elapsed is negative
            // sometimes when we start.
            //
            if (this.TimeStamp < 0)
            {
                continue;
            }

            // A null frame marks the end of the stream. The projector is closed under the same
            // device lock used for sending, and the thread ends.
            if (toSend == null)
            {
                // The end of the stream was reached.
                //
                if (this.outputEnabled && this.deviceHandles[index] != null)
                {
                    DeviceHandle device = this.deviceHandles[index];
                    lock (device)
                    {
                        (this.deviceHandles[index] as ProjectorDriver).Blackout();
                    }
                }

                return;
            }

            bool readNext = true;
            ColorStrip current;

            // Readjust if we are ahead or behind schedule.
            //
            int deltaTick = toSend.Rank - this.TimeStamp;

            if (deltaTick > MAXIMUM_AHEAD_TICK)
            {
                // the next frame is not ready yet
                // continue to display the previous frame until the next frame is ready
                readNext = false;
                current = previous;
            }
            else if (deltaTick < -MINIMUM_DELTA_TICK)
            {
                // if the next frame has been skipped due to lag
                // get the latest frame
                // and continue
                //
                try
                {
                    // Drops one frame and loops to test the next one against the clock; an
                    // exception is treated as the end of the file.
                    lock (this.scheduler)
                        toSend = this.scheduler.Dequeue(index);
                    previous = toSend;
                }
                catch
                {
                    // Tried to catch up but we went past the end of the file.
                    return;
                }

                continue;
            }
            else
            {
                current = toSend;
            }

            if (this.outputEnabled && this.deviceHandles[index] != null)
            {
                // Copy the frame and adjust its coordinates based on the
                // device configuration.
                //
                ColorStrip adjustedFrame = new ColorStrip(
                    this.projectorConfigurations[index].AdjustCoordinates(
                    current.Points));

                // Adjust the rate of the points.
                //
                int pps = adjustedFrame.Points.Length * 50;
                pps = Math.Max(pps, this.projectorConfigurations[index].MinPPS);
                pps = Math.Min(pps, this.projectorConfigurations[index].MaxPPS);

                DeviceHandle device = this.deviceHandles[index];
                lock (device)
                {
                    // Make the call out to the projector.
                    //
                    (device as ProjectorDriver).SendFrame(
                        adjustedFrame,
                        pps,
                        this.projectorConfigurations[index]);
                    // This sleep holds the device lock for an extra millisecond.
                    Thread.Sleep(1);
                }
            }
            else
            {
                this.DisplayFrame(index, current);

                // Sleep
                //
                Thread.Sleep(23);
            }

            // False while the previous frame is held, so the pending frame is kept rather than
            // read past.
            if (readNext)
            {
                try
                {
                    // Read the next frame.
                    //
                    previous = toSend;
                    lock (this.scheduler)
                        toSend = this.scheduler.Dequeue(index);
                }
                catch
                {
                    // Tried to catch up but we went past the end of the file.
                    return;
                }
            }
        }
    }

    public override void Pause()
    {
        if (this.usingStopwatch)
        {
            lock (this.syncLock)
            {
                this.stopWatch.Stop();
            }
        }
        else
        {
            this.player.Ctlcontrols.pause();
        }
    }

    public override void Resume()
    {
        if (this.usingStopwatch)
        {
            lock (this.syncLock)
            {
                this.stopWatch.Start();
            }
        }
        else
        {
            this.player.Ctlcontrols.play();
        }
    }

    /// <summary>
    /// Only the scheduler is refilled. The player and stopwatch keep their time, and the streams
    /// then catch up or hold according to deltaTick.
    /// </summary>
    public override void Seek(int _position)
    {
        // The streams keep dequeuing, so the refill waits for the scheduler's lock.
        lock (this.scheduler)
            this.scheduler.Refill(_position);
        // The streams never stopped, so the seek is complete.
        this.OnPlaybackStarted();
    }
}
