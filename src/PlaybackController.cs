internal partial class PlaybackController : ControllerBase {
	/// <summary>
	/// Builds the per-device state for a show. Each projector, TTL and DMX device in the show is
	/// mapped through ShowMap to local configuration, and a driver handle is created only when both
	/// a mapping and a controller exist; otherwise the handle stays null and later code treats the
	/// device as absent. The arrays are sized here, and the worker threads and StopWorker index
	/// them by the same device index.
	/// </summary>
	public PlaybackController (Spaghetti.Projects.Show show, AxWMPLib.AxWindowsMediaPlayer player)  {
		clockLock = new object ();
		this.show = show;
		projectorCount = show.ProjectorNames.Length;
		ttlCount = 0;
		if (show.TtlDeviceConfigurations != null)
			ttlCount = show.TtlDeviceConfigurations.Length;
		if (show.DmxDeviceConfigurations != null)
			dmxCount = show.DmxDeviceConfigurations.Length;
		if (show.AudioFile != null)
			audioPath = System.IO.Path.Combine (show.Directory, show.AudioFile);
		else audioPath = null;
		frameRate = show.FrameRate;
		this.player = player;
		Spaghetti.ShowMap map = Spaghetti.ShowMap.Load (show.ID, show.ProjectorNames, show.TtlDeviceConfigurations, show.DmxDeviceConfigurations);
		mappedProjectorNames = new string [projectorCount];
		projectorConfigs = new HI.Common.Configuration.ProjectorConfiguration [projectorCount];
		projectorHandles = new DeviceHandle [projectorCount];
		projectorReady = new System.Threading.AutoResetEvent [projectorCount];
		// A ready event is created for every projector, mapped or not, because StartPlayback
		// starts a worker for every index and each worker signals its event.
		for (int index = 0;index < projectorCount;index++) {
			projectorReady [index] = new System.Threading.AutoResetEvent (false);
			mappedProjectorNames [index] = map.GetMappedProjectorName (show.ProjectorNames [index]);
			// An unmapped projector keeps a null config and handle, so its worker sends frames to
			// DisplayFrame instead of hardware.
			if (mappedProjectorNames [index] == null)
				continue;
			projectorConfigs [index] = HI.Common.Configuration.SpaghettiConfiguration.Instance.GetProjectorConfig (mappedProjectorNames [index]);
			if (projectorConfigs [index] != null && projectorConfigs [index].ProjectorController != null) {
				HI.Common.Configuration.ProjectorController controller = projectorConfigs [index].ProjectorController;
				projectorHandles [index] = DeviceFactory.Create (controller.Name, controller.InstanceNumber);
			}
		}
		ttlConfigs = new HI.Common.Configuration.TtlDeviceConfiguration [ttlCount];
		ttlHandles = new DeviceHandle [ttlCount];
		ttlReady = new System.Threading.AutoResetEvent [ttlCount];
		for (int index = 0;index < ttlCount;index++) {
			ttlReady [index] = new System.Threading.AutoResetEvent (false);
			ttlConfigs [index] = map.GetTtlMapping (show.TtlDeviceConfigurations [index]);
			if (ttlConfigs [index] != null && ttlConfigs [index].TtlDeviceController != null) {
				HI.Common.Configuration.TtlDeviceController controller = ttlConfigs [index].TtlDeviceController;
				ttlHandles [index] = DeviceFactory.Create (controller.Name, controller.InstanceNumber);
			}
		}
		dmxConfigs = new HI.Common.Configuration.DmxDeviceConfiguration [dmxCount];
		dmxHandles = new DeviceHandle [dmxCount];
		int[] channelCounts = new int [dmxCount];
		dmxReady = new System.Threading.AutoResetEvent [dmxCount];
		for (int index = 0;index < dmxCount;index++) {
			dmxReady [index] = new System.Threading.AutoResetEvent (false);
			dmxConfigs [index] = map.GetDmxMapping (show.DmxDeviceConfigurations [index]);
			// The channel count comes from the show's own device ID, so it is read even when the
			// device has no mapping. The scheduler receives it with the other counts.
			channelCounts [index] = HI.Common.Configuration.Devices.DeviceDefinitions.Instance.GetDmxDefinition (show.DmxDeviceConfigurations [index].ID).Channels.Count;
			if (dmxConfigs [index] != null && dmxConfigs [index].DmxDeviceController != null) {
				HI.Common.Configuration.DmxDeviceController controller = dmxConfigs [index].DmxDeviceController;
				dmxHandles [index] = DeviceFactory.Create (controller.Name, controller.InstanceNumber);
			}
		}
		scheduler = new PacketScheduler (System.IO.Path.Combine (show.Directory, show.FrameFile), show.FrameRate, projectorCount, ttlCount, dmxCount, channelCounts);
		playbackStarted = new System.Threading.ManualResetEvent (false);
	}
	public override void  Start ()  {
		StartPlayback (false);
	}
	/// <summary>
	/// With resume false (first start), the media event is hooked, the controls are captured and a
	/// fresh stop event is made. After a seek these are kept, because StopWorker with KeepDevices
	/// leaves them in place. Each worker is started and awaited in turn, so every thread has loaded
	/// its first data before the playback thread starts the show time.
	/// </summary>
	public void StartPlayback (bool resume)  {
		if (!resume) {
			player.settings.autoStart = false;
			player.PlayStateChange += new  AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler (OnPlayStateChange);
			controls = player.Ctlcontrols;
			stopRequested = new System.Threading.ManualResetEvent (false);
		}
		projectorThreads = new  System.Threading.Thread [projectorCount];
		for (int index = 0;index < projectorCount;index++) {
			projectorThreads [index] = new  System.Threading.Thread (new  System.Threading.ParameterizedThreadStart (RunProjector));
			projectorThreads [index].Priority = System.Threading.ThreadPriority.AboveNormal;
			projectorThreads [index].Name = StringTable.Get (24050);
			projectorThreads [index].IsBackground = true;
			projectorThreads [index].Start (index);
			if (mappedProjectorNames [index] != null)
				projectorReady [index].WaitOne ();
		}
		ttlThreads = new  System.Threading.Thread [ttlCount];
		// TTL and DMX workers are started only for devices that have a handle. The other thread
		// slots stay null, which StopWorker checks before joining.
		for (int index = 0;index < ttlCount;index++)if (ttlHandles [index] != null) {
			ttlThreads [index] = new  System.Threading.Thread (new  System.Threading.ParameterizedThreadStart (RunTtlDevice));
			ttlThreads [index].IsBackground = true;
			ttlThreads [index].Name = StringTable.Get (24036);
			ttlThreads [index].Start (index);
			ttlReady [index].WaitOne ();
		}
		dmxThreads = new  System.Threading.Thread [dmxCount];
		for (int index = 0;index < dmxCount;index++)if (dmxHandles [index] != null) {
			dmxThreads [index] = new  System.Threading.Thread (new  System.Threading.ParameterizedThreadStart (RunDmxDevice));
			dmxThreads [index].IsBackground = true;
			dmxThreads [index].Name = StringTable.Get (23839);
			dmxThreads [index].Start (index);
			dmxReady [index].WaitOne ();
		}
		playbackThread = new  System.Threading.Thread (new  System.Threading.ParameterizedThreadStart (RunPlayback));
		playbackThread.IsBackground = true;
		playbackThread.Start (resume);
		if (resume)
			OnPlaybackStarted ();
	}
	public override void  Stop (bool stopMedia)  {
		// The stop work runs on its own thread because StopWorker joins playbackThread, and Stop
		// is called from that thread itself when a clock-driven show runs past its duration.
		System.Threading.Thread stopper = new  System.Threading.Thread ( new  System.Threading.ParameterizedThreadStart (StopWorker));
		stopper.IsBackground = true;
		stopper.Name = StringTable.Get (23858);
		stopper.Start (new PlaybackRequest (stopMedia,false));
	}
	void StopWorker (object state) {
		PlaybackRequest request = (PlaybackRequest)state;
		// Every worker polls stopRequested, so setting it first lets the Joins below complete;
		// playbackStarted is set too, for workers still waiting for the show time to start. The
		// playback thread is joined so that it cannot outlive a seek. stopRequested is reset at
		// the end so that a later StartPlayback can reuse it.
		stopRequested.Set ();
		playbackStarted.Set ();
		if (playbackThread != null)
			playbackThread.Join ();
		for (int index = 0;index < projectorCount;index++) {
			if (projectorThreads [index] != null)
				projectorThreads [index].Join ();
			// With KeepDevices set (a seek), handles stay open so the restarted workers reuse
			// them.
			if (!request.KeepDevices && projectorHandles != null && projectorHandles [index] != null) {
				((ProjectorDriver)projectorHandles [index]).Blackout ();
				System.Threading.Thread.Sleep (250);
				((ProjectorDriver)projectorHandles [index]).Blackout ();
				DeviceFactory.Release (projectorHandles [index]);
				projectorHandles [index] = null;
			}
		}
		for (int index = 0;index < ttlCount;index++) {
			if (ttlThreads [index] != null)
				ttlThreads [index].Join ();
			if (!request.KeepDevices && ttlHandles != null && ttlHandles [index] != null) {
				DeviceFactory.Release (ttlHandles [index]);
				ttlHandles [index] = null;
			}
		}
		for (int index = 0;index < dmxCount;index++) {
			if (dmxThreads [index] != null)
				dmxThreads [index].Join ();
			if (!request.KeepDevices && dmxHandles != null && dmxHandles [index] != null) {
				DeviceFactory.Release (dmxHandles [index]);
				dmxHandles [index] = null;
			}
		}
		// Only a full stop unhooks the media event, closes the player, stops the scheduler and
		// raises Finished.
		if (!request.KeepDevices) {
			player.PlayStateChange -= new  AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler (OnPlayStateChange);
			if (request.StopMedia)
				controls.stop ();
			player.close ();
			scheduler.Stop ();
			if (Finished != null)
				Finished (this,System.EventArgs.Empty);
		}
		stopRequested.Reset ();
	}
	public override event System.EventHandler Finished;
	void OnPlayStateChange (object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e) {
		switch (e.newState) {
		case (int)WMPLib.WMPPlayState.wmppsPlaying:
			// Reaching the playing state releases every worker waiting on playbackStarted. Media
			// end calls Stop with stopMedia false, as the media has already ended.
			playbackStarted.Set ();
			OnPlaybackStarted ();
			break;
		case (int)WMPLib.WMPPlayState.wmppsMediaEnded:
			Stop (false);
			break;
		}
	}
	/// <summary>
	/// Show time in milliseconds. In clock mode it is stopwatch time plus the seek offset: after a
	/// seek to 30 s and 2.5 s of play, it is 32500. In audio mode it is the player position less
	/// show.Offset, so 12.345 s with an Offset of 500 gives 11845. It can be negative, and the
	/// workers wait that out.
	/// </summary>
	int Position { get { if (useClock)
			return System.Convert.ToInt32 (clock.ElapsedMilliseconds) + clockOffset;
		else return (int)(controls.currentPosition * 1000d)-show.Offset; } }
	void RunPlayback (object state) {
		bool resume = (bool)state;
		// Without an audio file, a stopwatch is the time source and playback counts as started at
		// once. On a resume a new stopwatch starts from zero, and clockOffset supplies the seek
		// position.
		if (audioPath == null) {
			useClock = true;
			clock = new  System.Diagnostics.Stopwatch ();
			clock.Start ();
			playbackStarted.Set ();
		}
		else {
			// On a resume the media is already loaded and positioned by Seek, so only play is
			// called.
			if (!resume) {
				WMPLib.IWMPMedia media = player.newMedia (audioPath);
				player.currentMedia = media;
				controls.currentPosition = 0;
			}
			controls.play ();
		}
		playbackStarted.WaitOne ();
		// Position is reported about once a second. A clock-driven show has no media-end event, so
		// it is stopped here once Position passes show.Duration.
		while (!stopRequested.WaitOne (1000,false)) {
			OnPositionChanged (Position);
			if (useClock && Position > show.Duration)
				Stop (false);
		}
		// The clock is stopped, not dropped, as the workers may still read Position.
		if (clock != null)
			clock.Stop ();
	}
	public override void  Seek (int seconds)  {
		if (useClock) {
			// The time source is halted before the workers are stopped. StopWorker runs
			// synchronously here, keeping the devices open.
			clock.Stop ();
		}
		else {
			controls.pause ();
			controls.currentPosition = seconds;
		}
		StopWorker (new PlaybackRequest (false,true));
		// Frames are refilled from 3 s before the target, so Seek(30) refills from 27000 ms. The
		// projector worker drops any of them that are already late.
		scheduler.Refill (seconds * 1000-3000);
		// Reset after StopWorker has set it, so the restarted workers block until time resumes.
		playbackStarted.Reset ();
		clockOffset = seconds * 1000;
		StartPlayback (true);
		if (!useClock)
			Resume ();
	}
	void RunProjector (object state) {
		int index = (int)state;
		// The first frame is dequeued before signalling ready, which is what StartPlayback waits
		// for.
		ColorStrip next = scheduler.Dequeue (index), previous = next, current;
		ColorStrip output = new ColorStrip (new ColoredPoint [0]);
		// Half a frame period in whole milliseconds: at 25 fps, 500 / 25 = 20.
		int tolerance = 500 / show.FrameRate;
		projectorReady [index].Set ();
		playbackStarted.WaitOne ();
		while (!stopRequested.WaitOne (0,false)) {
			if (Position < 0)
				continue;
			// A null frame marks the end of the projector's data. The device is blacked out and
			// the worker ends.
			if (next == null) {
				if (outputEnabled && projectorHandles [index] != null)
					lock (projectorHandles [index])
						((ProjectorDriver)projectorHandles [index]).Blackout ();
				return;
			}
			bool due = true;
			int ahead = next.Rank - Position;
			// A frame more than the tolerance ahead is not yet due, so the previous frame is
			// redrawn. One more than the tolerance behind is dropped unsent, and the loop retries
			// with the next frame.
			if (ahead > tolerance) {
				due = false;
				current = previous;
			}
			else {
				if (ahead < -tolerance) {
					try {
						next = scheduler.Dequeue (index);
						previous = next;
					}
					catch {
						return;
					}
					continue;
				}
				current = next;
			}
			if (outputEnabled && projectorHandles [index] != null) {
				output.Points = projectorConfigs [index].AdjustCoordinates (current.Points);
				// The point rate is points times frame rate, clamped to the projector's range: 600
				// points at 30 fps gives 18000, then MinPPS/MaxPPS apply. The send holds the
				// handle's lock, as the end-of-show blackout does.
				int pointsPerSecond = output.Points.Length * frameRate;
				pointsPerSecond = System.Math.Max (pointsPerSecond,projectorConfigs [index].MinPPS);
				pointsPerSecond = System.Math.Min (pointsPerSecond,projectorConfigs [index].MaxPPS);
				lock (projectorHandles [index]) {
					((ProjectorDriver)projectorHandles [index]).SendFrame (output,pointsPerSecond,projectorConfigs [index]);
					System.Threading.Thread.Sleep (1);
				}
			}
			else {
				// Without an enabled device the frame goes to DisplayFrame, paced by a 23 ms
				// sleep.
				DisplayFrame (index,current);
				System.Threading.Thread.Sleep (23);
			}
			// The worker advances only after showing a due frame. An exception from Dequeue ends
			// the worker.
			if (due) {
				try{
					previous = next;
					next = scheduler.Dequeue (index);
				}catch{return;}
			}
		}
	}
	void RunTtlDevice (object state) {
		// Ready is signalled before anything else. Entries are then walked in list order, and each
		// Key is compared with Position in milliseconds.
		int index = (int)state; ttlReady [index].Set (); playbackStarted.WaitOne (); IChannelOutput output = (IChannelOutput)ttlHandles [index];
		if (output == null)
			return;
		System.Collections.Generic.List<HeaderEntry> entries = scheduler.TtlEvents [index];
		int next = 0;
		// next starts at 0 on every start, so every entry whose Key is already at or before
		// Position is written immediately, one after another, until an entry is still ahead.
		while (!stopRequested.WaitOne (0,false) && next < entries.Count) {
			if (Position < 0)
				continue;
			HeaderEntry entry = entries [next];
			int remaining = entry.Key - Position;
			if (remaining > 0) {
				System.Threading.Thread.Sleep (1);
				continue;
			}
			// A single bit is written at the controller's StartBit with the entry's Value.
			output.Write (ttlConfigs [index].TtlDeviceController.StartBit, 1, entry.Value);
			next++;
		}
	}
	void RunDmxDevice (object state) {
		// Works like the TTL worker. Each block's Id is its time in milliseconds, and its Payload
		// is written from the controller's StartChannel.
		int index = (int)state; dmxReady [index].Set (); playbackStarted.WaitOne (); DmxDeviceHandle output = (DmxDeviceHandle)dmxHandles [index];
		if (output == null)
			return;
		int startChannel = dmxConfigs [index].DmxDeviceController.StartChannel;
		System.Collections.Generic.List<DataBlock> blocks = scheduler.DmxEvents [index];
		int next = 0;
		while (!stopRequested.WaitOne (0,false) && next < blocks.Count) {
			if (Position < 0)
				continue;
			DataBlock block = blocks [next];
			int remaining = block.Id - Position;
			if (remaining > 0) {
				System.Threading.Thread.Sleep (1);
				continue;
			}
			output.Write (startChannel,block.Payload);
			next++;
		}
	}
	public override void  Pause ()  {
		if (useClock) {
			// The stopwatch is started and stopped under clockLock. Resuming the clock raises
			// OnPlaybackStarted directly, while in audio mode play leads to the playing state
			// event.
			lock (clockLock)
				clock.Stop ();
		}
		else player.Ctlcontrols.pause ();
	}
	public override void  Resume ()  {
		if (useClock) {
			lock (clockLock) {
				clock.Start ();
				OnPlaybackStarted ();
			}
		}
		else player.Ctlcontrols.play ();
	}
	private partial class PlaybackRequest {
		/// <summary>
		/// Stop passes (stopMedia, false) for a full teardown. Seek passes (false, true) to keep
		/// devices, media and scheduler open.
		/// </summary>
		public PlaybackRequest (bool stopMedia,bool keepDevices) {
			StopMedia = stopMedia;
			KeepDevices = keepDevices;
		}
	}
}
