// Stand-in for WMPLib and AxWMPLib, the COM interop wrappers of Windows Media Player (wmp.dll), which
// exist only on Windows. Only the members the program calls are here. AxWindowsMediaPlayer is a plain
// Control; newMedia(path) gives a media whose duration is read from a RIFF/WAVE file's header (0 for
// anything else); while playing, Ctlcontrols.currentPosition advances with a Stopwatch, and
// PlayStateChange is raised for play, pause, stop and media end, with WMPPlayState's real values.
// No sound is made.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace WMPLib
{
    /// <summary>
    /// Only five of Windows Media Player's play states are declared, with their real values; states
    /// such as buffering, transitioning and ready are absent, so this stub never reports them.
    /// </summary>
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsMediaEnded = 8
    }

    public interface IWMPMedia
    {
        double duration { get; }
    }

    public interface IWMPControls
    {
        double currentPosition { get; set; }
        void play();
        void pause();
        void stop();
    }

    public interface IWMPSettings
    {
        bool autoStart { get; set; }
    }
}

namespace AxWMPLib
{
    using WMPLib;

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class AxWindowsMediaPlayer : Control
    {
        private readonly object sync = new object();
        private readonly Controls controls;
        private readonly Settings playerSettings = new Settings();
        private Media media;
        private WMPPlayState state = WMPPlayState.wmppsUndefined;
        // Seconds played before the stopwatch was last started.
        private double basePosition;
        private readonly Stopwatch clock = new Stopwatch();
        private System.Threading.Timer endTimer;

        public AxWindowsMediaPlayer()
        {
            controls = new Controls(this);
        }

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

        public IWMPControls Ctlcontrols
        {
            get { return controls; }
        }

        public IWMPSettings settings
        {
            get { return playerSettings; }
        }

        public IWMPMedia currentMedia
        {
            set
            {
                lock (sync)
                {
                    StopClock();
                    media = value as Media;
                    basePosition = 0;
                    state = WMPPlayState.wmppsStopped;
                }
                if (playerSettings.autoStart)
                {
                    Play();
                }
            }
        }

        public IWMPMedia newMedia(string path)
        {
            return new Media(ReadWaveDuration(path));
        }

        public void close()
        {
            lock (sync)
            {
                StopClock();
                media = null;
                basePosition = 0;
                state = WMPPlayState.wmppsUndefined;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                close();
            }
            base.Dispose(disposing);
        }

        private void Raise(WMPPlayState newState)
        {
            _WMPOCXEvents_PlayStateChangeEventHandler handler = PlayStateChange;
            if (handler != null)
            {
                handler(this, new _WMPOCXEvents_PlayStateChangeEvent((int)newState));
            }
        }

        private double Position
        {
            get
            {
                lock (sync)
                {
                    double position = basePosition + clock.Elapsed.TotalSeconds;
                    if (media != null && media.duration > 0 && position > media.duration)
                    {
                        position = media.duration;
                    }
                    return position;
                }
            }
            set
            {
                lock (sync)
                {
                    basePosition = Math.Max(0, value);
                    if (clock.IsRunning)
                    {
                        clock.Restart();
                        ScheduleEnd();
                    }
                }
            }
        }

        private void Play()
        {
            lock (sync)
            {
                if (media == null)
                {
                    return;
                }
                if (state == WMPPlayState.wmppsPlaying)
                {
                    return;
                }
                if (media.duration > 0 && basePosition >= media.duration)
                {
                    basePosition = 0;
                }
                clock.Restart();
                ScheduleEnd();
                state = WMPPlayState.wmppsPlaying;
            }
            Raise(WMPPlayState.wmppsPlaying);
        }

        private void Pause()
        {
            lock (sync)
            {
                if (state != WMPPlayState.wmppsPlaying)
                {
                    return;
                }
                StopClock();
                state = WMPPlayState.wmppsPaused;
            }
            Raise(WMPPlayState.wmppsPaused);
        }

        private void Stop()
        {
            lock (sync)
            {
                if (media == null)
                {
                    return;
                }
                StopClock();
                basePosition = 0;
                state = WMPPlayState.wmppsStopped;
            }
            Raise(WMPPlayState.wmppsStopped);
        }

        /// <summary>
        /// Keeps the position reached and stops the clock and the end timer. Called under the lock.
        /// </summary>
        private void StopClock()
        {
            if (clock.IsRunning)
            {
                basePosition += clock.Elapsed.TotalSeconds;
                clock.Reset();
            }
            if (endTimer != null)
            {
                endTimer.Dispose();
                endTimer = null;
            }
        }

        /// <summary>
        /// Media with a known duration ends when the position reaches it. Called under the lock.
        /// </summary>
        private void ScheduleEnd()
        {
            if (endTimer != null)
            {
                endTimer.Dispose();
                endTimer = null;
            }
            if (media == null || media.duration <= 0)
            {
                return;
            }
            double remaining = media.duration - (basePosition + clock.Elapsed.TotalSeconds);
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(delegate { OnMediaEnded(timer); }, null,
                (long)Math.Max(0, Math.Ceiling(remaining * 1000.0)), Timeout.Infinite);
            endTimer = timer;
        }

        private void OnMediaEnded(System.Threading.Timer timer)
        {
            lock (sync)
            {
                // A timer replaced by a seek, pause or stop no longer counts.
                if (endTimer != timer)
                {
                    return;
                }
                endTimer = null;
                timer.Dispose();
                clock.Reset();
                basePosition = 0;
                state = WMPPlayState.wmppsMediaEnded;
            }
            // Media end and the Stopped that follows are raised on the thread-pool thread of the
            // end timer, so handlers here run off the UI thread, unlike the ActiveX control, whose
            // events arrive on the form's own thread.
            Raise(WMPPlayState.wmppsMediaEnded);
            lock (sync)
            {
                if (state != WMPPlayState.wmppsMediaEnded)
                {
                    return;
                }
                state = WMPPlayState.wmppsStopped;
            }
            Raise(WMPPlayState.wmppsStopped);
        }

        /// <summary>
        /// Seconds of audio in a RIFF/WAVE file: the data chunk's size over the fmt chunk's byte rate.
        /// Anything else, or a file that cannot be read, gives 0.
        /// </summary>
        private static double ReadWaveDuration(string path)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                    {
                        return 0;
                    }
                    reader.ReadUInt32();
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                    {
                        return 0;
                    }
                    uint byteRate = 0;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        uint size = reader.ReadUInt32();
                        long next = reader.BaseStream.Position + size + (size & 1);
                        if (id == "fmt " && size >= 16)
                        {
                            reader.ReadUInt16();
                            reader.ReadUInt16();
                            reader.ReadUInt32();
                            byteRate = reader.ReadUInt32();
                        }
                        else if (id == "data")
                        {
                            return byteRate == 0 ? 0 : (double)size / byteRate;
                        }
                        reader.BaseStream.Position = next;
                    }
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        private class Media : IWMPMedia
        {
            private readonly double length;

            public Media(double length)
            {
                this.length = length;
            }

            public double duration
            {
                get { return length; }
            }
        }

        private class Settings : IWMPSettings
        {
            private bool start = true;

            public bool autoStart
            {
                get { return start; }
                set { start = value; }
            }
        }

        private class Controls : IWMPControls
        {
            private readonly AxWindowsMediaPlayer owner;

            public Controls(AxWindowsMediaPlayer owner)
            {
                this.owner = owner;
            }

            public double currentPosition
            {
                get { return owner.Position; }
                set { owner.Position = value; }
            }

            public void play()
            {
                owner.Play();
            }

            public void pause()
            {
                owner.Pause();
            }

            public void stop()
            {
                owner.Stop();
            }
        }
    }
}
