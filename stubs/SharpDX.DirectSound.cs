// Stand-in for SharpDX.DirectSound 4.0.1 (the sound-card output used by SoundCardManager,
// SoundCardOutput and SoundCardSettingsForm), which the package registry does not serve. Only the
// members those files call are here, with DirectSound's own numeric values. GetDevices lists one
// stand-in device with 7.1 speakers; buffers keep what is written to them; a playing buffer moves its
// play position with the clock and signals its notification positions as it passes them, so
// SoundCardOutput's refill loop runs. No sound is made.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using SharpDX.Multimedia;

namespace SharpDX.DirectSound
{
    public enum SpeakerConfiguration
    {
        DirectOut = 0,
        Headphone = 1,
        Mono = 2,
        Quadrature = 3,
        Stereo = 4,
        Surround = 5,
        FivePointOne = 6,
        SevenPointOne = 7,
        FivePointOneSurround = 9
    }

    public enum SpeakerGeometry
    {
        None = 0,
        Minimum = 5,
        Narrow = 10,
        Wide = 20,
        Maximum = 180
    }

    public enum CooperativeLevel
    {
        Normal = 1,
        Priority = 2
    }

    [Flags]
    public enum BufferFlags
    {
        None = 0,
        PrimaryBuffer = 0x1,
        Software = 0x8,
        ControlPositionNotify = 0x100,
        GlobalFocus = 0x8000,
        GetCurrentPosition2 = 0x10000
    }

    [Flags]
    public enum PlayFlags
    {
        None = 0,
        Looping = 1
    }

    [Flags]
    public enum LockFlags
    {
        None = 0
    }

    public class DeviceInformation
    {
        public Guid DriverGuid;
        public string Description;
    }

    public class SoundBufferDescription
    {
        public BufferFlags Flags;
        public int BufferBytes;
        public WaveFormat Format;
        public Guid AlgorithmFor3D;
    }

    public struct NotificationPosition
    {
        public int Offset;
        public WaitHandle WaitHandle;
    }

    public class DirectSound : DisposeBase
    {
        private static readonly Guid StandInGuid = new Guid("6c1f3a52-2f4e-4b7a-9d3e-5a8b0c7d1e01");

        /// <summary>
        /// Only the one driver guid that GetDevices lists opens here; any other throws, including
        /// guids of devices that DirectSound would open.
        /// </summary>
        public DirectSound(Guid driverGuid)
        {
            if (driverGuid != StandInGuid)
            {
                throw new SharpDXException(unchecked((int)0x88780078), "No such sound device.");
            }
        }

        /// <summary>
        /// Lists one fixed device, whatever sound hardware is installed; DirectSound enumerates the
        /// installed output devices.
        /// </summary>
        public static List<DeviceInformation> GetDevices()
        {
            List<DeviceInformation> devices = new List<DeviceInformation>();
            DeviceInformation device = new DeviceInformation();
            device.DriverGuid = StandInGuid;
            device.Description = "Stand-in 7.1 sound card";
            devices.Add(device);
            return devices;
        }

        /// <summary>
        /// Always answers 7.1 speakers with wide geometry, where DirectSound reports the speaker
        /// set configured on the system.
        /// </summary>
        public void GetSpeakerConfiguration(out SpeakerConfiguration speakerSet, out SpeakerGeometry geometry)
        {
            speakerSet = SpeakerConfiguration.SevenPointOne;
            geometry = SpeakerGeometry.Wide;
        }

        public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }
    }

    public abstract class SoundBuffer : DisposeBase
    {
        private readonly object sync = new object();
        private byte[] data;
        private int bytesPerSecond;
        private NotificationPosition[] notifications = new NotificationPosition[0];
        private Timer timer;
        private Stopwatch clock;
        private long playedBytes;
        private bool looping;

        protected SoundBuffer(DirectSound device, SoundBufferDescription description)
        {
            if (device == null || description == null)
            {
                throw new ArgumentNullException(device == null ? "device" : "description");
            }
            data = new byte[Math.Max(description.BufferBytes, 0)];
            Format = description.Format;
        }

        public WaveFormat Format
        {
            get { return format; }
            set
            {
                format = value;
                bytesPerSecond = value != null && value.AverageBytesPerSecond > 0 ? value.AverageBytesPerSecond : 176400;
            }
        }
        private WaveFormat format;

        /// <summary>
        /// Accepts positions at any time and without the ControlPositionNotify flag, where
        /// DirectSound refuses them while the buffer plays or when that flag was not set.
        /// </summary>
        public void SetNotificationPositions(NotificationPosition[] positions)
        {
            lock (sync)
            {
                notifications = (NotificationPosition[])positions.Clone();
            }
        }

        /// <summary>
        /// Copies the array into the buffer at bufferOffset, wrapping round its end as a circular
        /// DirectSound buffer does.
        /// </summary>
        public void Write<T>(T[] source, int bufferOffset, LockFlags flags) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T)) * source.Length;
            byte[] bytes = new byte[size];
            GCHandle handle = GCHandle.Alloc(source, GCHandleType.Pinned);
            try
            {
                Marshal.Copy(handle.AddrOfPinnedObject(), bytes, 0, size);
            }
            finally
            {
                handle.Free();
            }
            lock (sync)
            {
                if (data.Length == 0)
                {
                    return;
                }
                for (int i = 0; i < size && i < data.Length; i++)
                {
                    data[(bufferOffset + i) % data.Length] = bytes[i];
                }
            }
        }

        /// <summary>
        /// Priority is ignored and nothing is heard: the play position is only reckoned from a
        /// Stopwatch at the format's average bytes per second, or 176400 when the format gives
        /// none.
        /// </summary>
        public void Play(int priority, PlayFlags flags)
        {
            lock (sync)
            {
                looping = (flags & PlayFlags.Looping) == PlayFlags.Looping;
                if (timer != null || data.Length == 0)
                {
                    return;
                }
                clock = Stopwatch.StartNew();
                timer = new Timer(OnTick, null, 5, 5);
            }
        }

        public void Stop()
        {
            Timer stopped;
            lock (sync)
            {
                stopped = timer;
                timer = null;
                if (clock != null)
                {
                    playedBytes += clock.ElapsedTicks * bytesPerSecond / Stopwatch.Frequency;
                    clock = null;
                }
            }
            if (stopped != null)
            {
                stopped.Dispose();
            }
        }

        /// <summary>
        /// Moves the play position by the time passed and sets the wait handle of every
        /// notification position it went past.
        /// </summary>
        private void OnTick(object state)
        {
            List<WaitHandle> due = new List<WaitHandle>();
            bool ended = false;
            lock (sync)
            {
                if (timer == null)
                {
                    return;
                }
                long from = playedBytes;
                long to = playedBytes + clock.ElapsedTicks * bytesPerSecond / Stopwatch.Frequency;
                playedBytes = to;
                clock.Restart();
                if (!looping && to >= data.Length)
                {
                    to = data.Length;
                    ended = true;
                }
                // At most one lap is reported per tick.
                if (to - from > data.Length)
                {
                    from = to - data.Length;
                }
                foreach (NotificationPosition position in notifications)
                {
                    long lap = from / data.Length * data.Length;
                    long mark = lap + position.Offset;
                    if (mark < from)
                    {
                        mark += data.Length;
                    }
                    if (mark >= from && mark < to && position.WaitHandle != null)
                    {
                        due.Add(position.WaitHandle);
                    }
                }
            }
            foreach (WaitHandle handle in due)
            {
                // Only EventWaitHandle positions are signalled and other WaitHandle kinds are
                // skipped, where DirectSound sets any event handle it is given.
                EventWaitHandle signal = handle as EventWaitHandle;
                if (signal != null)
                {
                    signal.Set();
                }
            }
            if (ended)
            {
                Stop();
            }
        }

        protected override void Dispose(bool disposing)
        {
            Stop();
        }
    }

    public class PrimarySoundBuffer : SoundBuffer
    {
        public PrimarySoundBuffer(DirectSound device, SoundBufferDescription description)
            : base(device, description)
        {
        }
    }

    public class SecondarySoundBuffer : SoundBuffer
    {
        public SecondarySoundBuffer(DirectSound device, SoundBufferDescription description)
            : base(device, description)
        {
        }
    }
}
