/// <summary>
/// The state of a compiled show's playback: the show and its media player, the devices mapped to
/// its projectors, TTL and DMX devices, and the threads that feed them from the frame file.
/// </summary>
internal partial class PlaybackController {
	Spaghetti.Projects.Show show;
	AxWMPLib.AxWindowsMediaPlayer player;
	WMPLib.IWMPControls controls;
	// Null when the show has no audio; the stopwatch then gives the show time.
	string audioPath;
	int projectorCount, ttlCount, dmxCount, frameRate;
	// Show time in milliseconds at which the stopwatch was last restarted by a seek.
	int clockOffset;
	// Per show projector, the local projector it is mapped to, or null.
	string[] mappedProjectorNames;
	HI.Common.Configuration.ProjectorConfiguration[] projectorConfigs;
	HI.Common.Configuration.TtlDeviceConfiguration[] ttlConfigs;
	HI.Common.Configuration.DmxDeviceConfiguration[] dmxConfigs;
	DeviceHandle[] projectorHandles, ttlHandles, dmxHandles;
	System.Threading.AutoResetEvent[] projectorReady, ttlReady, dmxReady;
	System.Threading.Thread[] projectorThreads, ttlThreads, dmxThreads;
	System.Threading.Thread playbackThread;
	// Set once the show time runs; the workers wait on it before sending anything.
	System.Threading.ManualResetEvent playbackStarted;
	System.Threading.ManualResetEvent stopRequested;
	PacketScheduler scheduler;
	System.Diagnostics.Stopwatch clock;
	object clockLock;
	bool useClock;

	/// <summary>
	/// What StopWorker is asked to do: stop the media player as well, or keep the devices for a
	/// restart after a seek.
	/// </summary>
	private partial class PlaybackRequest {
		public bool StopMedia;
		public bool KeepDevices;
	}
}
