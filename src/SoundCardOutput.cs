/*
 * Plays laser frames as six-channel 48 kHz audio on a DirectSound card, carrying X, Y and the
 * colour values as sample streams. SetData renders a frame into a spare SoundSampleBuffer under
 * mutex and flags it. A background thread refills each half of a looping 0.1-second secondary
 * buffer as DirectSound signals that half has played. The thread loops over the current frame's
 * samples and swaps in the spare buffer only after playing the current one to its end, so each
 * frame repeats until a newer one is ready. The constructor needs the configured card and an open
 * form, or it disposes what it created and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SharpDX.DirectSound;
using SharpDX.Multimedia;
using HI.Common.Configuration;
using System.Windows.Forms;

internal class SoundCardOutput : DeviceHandle, ProjectorDriver
{
    /// <summary>
    /// Holds one frame rendered as interleaved groups of six shorts, one group per output sample
    /// period.
    /// </summary>
    internal class SoundSampleBuffer
    {
        internal short[] samples;
        internal int sampleRate;
        private int[] chMap;
        internal int sampleCount;
        private int rInvert;
        private int bInvert;
        private int gInvert;
        private int iInvert;

        public SoundSampleBuffer(int[] chMap, int rInvert, int bInvert, int gInvert, int iInvert)
        {
            // 48000 × 6 × 3 = 864000 shorts, enough for three seconds of six-channel audio.
            samples = new short[48000 * 6 * 3];
            this.chMap = chMap;
            sampleCount = 0;
            sampleRate = 48000;
            this.rInvert = rInvert;
            this.bInvert = bInvert;
            this.gInvert = gInvert;
            this.iInvert = iInvert;
        }

        public void Render(ColorStrip frame, int pps)
        {
            sampleRate = pps;
            // step is the number of output groups per point. For example, pps 12000 gives step 4,
            // so 1000 points fill 4000 groups, or 24000 shorts.
            double step = 48000.0f / pps;
            double multiplier = frame.Points.Length * step * 6.0;

            // When the frame would not fit, step shrinks by integer division: 5000 points at pps
            // 1000 need 1440000 shorts, so step becomes 864000 / 5000 / 6 = 28.
            if (multiplier > samples.Length)
            {
                step = samples.Length / frame.Points.Length / 6;
            }

            ColoredPoint dot;
            ColoredPoint lastDot = new ColoredPoint();

            int i = 0;
            int lastIndex = 0;
            double xStep = 0;
            double yStep = 0;
            double xSteps = 0;
            int length = 0;
            for (int index = 0; index < frame.Points.Length; index++)
            {
                dot = frame.Points[index];

                // i is the output group where this point lands; the first point always lands at
                // group 0.
                i = (int)Math.Round(index * step);

                // When points land more than one group apart, the groups between are filled by
                // straight-line interpolation of X and Y from the previous point, using the new
                // point's colour. With step 4, point 1 lands at group 4 and groups 1 to 3 are
                // interpolated. With step 1 or less, no gap is filled and each point gets one
                // group.
                if (i > lastIndex + 1)
                {
                    xSteps = i - lastIndex;
                    xStep = (dot.X - lastDot.X) / xSteps;
                    yStep = (dot.Y - lastDot.Y) / xSteps;

                    for (int halfStep = lastIndex + 1; halfStep < i; halfStep++)
                    {
                        // chMap gives each value's position inside the group: slot 0 takes X, 1
                        // takes Y, 2 red, 3 green, 4 blue, and 5 is always zero.
                        samples[length + chMap[0]] = (short)Math.Round(lastDot.X + xStep * (halfStep - lastIndex));
                        samples[length + chMap[1]] = (short)Math.Round(lastDot.Y + yStep * (halfStep - lastIndex));
                        // Shifting a 0–255 colour left by 7 gives 0 to 32640, and the invert
                        // factor of 1 or -1 sets its sign.
                        samples[length + chMap[2]] = (short)(rInvert * (dot.Tint.R << 7));
                        samples[length + chMap[3]] = (short)(gInvert * (dot.Tint.G << 7));
                        samples[length + chMap[4]] = (short)(bInvert * (dot.Tint.B << 7));
                        samples[length + chMap[5]] = 0;
                        length += 6;
                    }
                }

                samples[length + chMap[0]] = dot.X;
                samples[length + chMap[1]] = dot.Y;
                samples[length + chMap[2]] = (short)(rInvert * (dot.Tint.R << 7));
                samples[length + chMap[3]] = (short)(gInvert * (dot.Tint.G << 7));
                samples[length + chMap[4]] = (short)(bInvert * (dot.Tint.B << 7));
                samples[length + chMap[5]] = 0;
                length += 6;
                lastIndex = i;
                lastDot = dot;
            }

            // sampleCount counts shorts, not groups, and is always a multiple of 6.
            sampleCount = length;
        }
    }

    PrimarySoundBuffer primaryBuffer;
    SecondarySoundBuffer secondaryBuffer;
    DirectSound soundCard;

    AutoResetEvent firstHalfEvent = new AutoResetEvent(false);
    AutoResetEvent secondHalfEvent = new AutoResetEvent(false);
    AutoResetEvent startedEvent = new AutoResetEvent(false);
    object mutex = new object();
    object mutex2 = new object();
    /// <summary>
    /// Six channel positions read from configuration in the constructor and shared by both sample
    /// buffers.
    /// </summary>
    int[] chMap = new int[6];
    /// <summary>
    /// Read position in shorts within sndbuffer. It carries over between FillHalf calls, so a long
    /// frame spans several halves.
    /// </summary>
    int bufferPos;
    /// <summary>
    /// Set by SetData and ClearData under mutex, and cleared by FillHalf when it swaps sndbuffer
    /// and sndtempbuffer.
    /// </summary>
    bool tempbufferchanged;
    SoundSampleBuffer tempbuffer;
    SoundSampleBuffer buffer;
    /// <summary>
    /// sndbuffer is the buffer being played and sndtempbuffer the one being rendered; only the swap
    /// in FillHalf exchanges them.
    /// </summary>
    SoundSampleBuffer sndbuffer;
    SoundSampleBuffer sndtempbuffer;
    /// <summary>
    /// 14400 shorts are 28800 bytes, exactly one half of the 57600-byte secondary buffer.
    /// </summary>
    short[] audioData = new short[14400];
    int redInverted;
    int greenInverted;
    int blueInverted;
    int intInverted;

    Thread playThread;

    bool stopRequested;

    /// <summary>
    /// Signals startedEvent first so the constructor only starts playback once this thread is
    /// waiting. The loop ends when stopRequested is set, or when no half-buffer notification arrives
    /// within one second.
    /// </summary>
    private void PlayLoop()
    {
        startedEvent.Set();
        while (!stopRequested)
        {
            if (!firstHalfEvent.WaitOne(1000, false)) return;
            FillHalf(true);
            if (!secondHalfEvent.WaitOne(1000, false)) return;
            FillHalf(false);
        }
    }

    public SoundCardOutput(int devID)
        : base(devID)
    {
        SpaghettiConfiguration instance = SpaghettiConfiguration.Instance;

        string cardName = instance.SoundCardConfig.CardName;
        chMap[0] = instance.SoundCardConfig.deviceChannel;
        chMap[1] = instance.SoundCardConfig.masterChannel;
        chMap[2] = instance.SoundCardConfig.redChannel;
        chMap[3] = instance.SoundCardConfig.greenChannel;
        chMap[4] = instance.SoundCardConfig.blueChannel;
        chMap[5] = instance.SoundCardConfig.intensityChannel;

        redInverted = instance.SoundCardConfig.invertedRed ? -1 : 1;
        greenInverted = instance.SoundCardConfig.invertedGreen ? -1 : 1;
        blueInverted = instance.SoundCardConfig.invertedBlue ? -1 : 1;
        intInverted = instance.SoundCardConfig.invertedIntensity ? -1 : 1;

        tempbuffer = new SoundSampleBuffer(chMap, redInverted, blueInverted, greenInverted, intInverted);
        buffer = new SoundSampleBuffer(chMap, redInverted, blueInverted, greenInverted, intInverted);
        sndbuffer = buffer;
        sndtempbuffer = tempbuffer;
        tempbufferchanged = false;
        bufferPos = 0;

        try
        {
            List<DeviceInformation> devices = SharpDX.DirectSound.DirectSound.GetDevices();
            foreach (DeviceInformation device in devices)
            {
                // If several devices share the configured name, the last one that opens is kept.
                if (device.Description == cardName)
                {
                    try
                    {
                        soundCard = new SharpDX.DirectSound.DirectSound(device.DriverGuid);
                    }
                    catch { }
                }
            }

            if (soundCard == null)
            {
                throw new Exception("Not found required sound card!");
            }

            SharpDX.DirectSound.SpeakerConfiguration c;
            SharpDX.DirectSound.SpeakerGeometry g;
            soundCard.GetSpeakerConfiguration(out c, out g);

            // Application.OpenForms[0] must exist. DirectSound requires the Priority level before
            // the primary buffer format can be set.
            soundCard.SetCooperativeLevel(Application.OpenForms[0].Handle, SharpDX.DirectSound.CooperativeLevel.Priority);

            WaveFormatExtensible format = new WaveFormatExtensible(48000, 16, 6);
            format.ChannelMask = Speakers.FrontLeft | Speakers.FrontRight | Speakers.FrontCenter | Speakers.LowFrequency
                | Speakers.BackLeft | Speakers.BackRight;

            SoundBufferDescription primaryDescription = new SoundBufferDescription();
            primaryDescription.AlgorithmFor3D = Guid.Empty;
            primaryDescription.Flags = BufferFlags.PrimaryBuffer;
            SoundBufferDescription secondaryDescription = new SoundBufferDescription();
            secondaryDescription.AlgorithmFor3D = Guid.Empty;
            secondaryDescription.Flags = BufferFlags.GetCurrentPosition2 | BufferFlags.GlobalFocus | BufferFlags.ControlPositionNotify | BufferFlags.Software;
            // At 48000 samples per second, six channels and two bytes per sample, 57600 bytes hold
            // 0.1 s of audio, or 50 ms per half.
            secondaryDescription.BufferBytes = 57600;
            secondaryDescription.Format = format;
            primaryBuffer = new PrimarySoundBuffer(soundCard, primaryDescription);
            primaryBuffer.Format = format;
            secondaryBuffer = new SecondarySoundBuffer(soundCard, secondaryDescription);
            NotificationPosition[] localPositions = new NotificationPosition[2];
            NotificationPosition firstPosition = new NotificationPosition();
            // firstHalfEvent fires as the play cursor passes 28801, after the first half has
            // played, and secondHalfEvent fires at 57599, near the end of the second half. Each
            // event therefore marks a half that can be refilled.
            firstPosition.Offset = 28801;
            firstPosition.WaitHandle = firstHalfEvent;
            localPositions[0] = firstPosition;
            NotificationPosition secondPosition = new NotificationPosition();
            secondPosition.Offset = 57599;
            secondPosition.WaitHandle = secondHalfEvent;
            localPositions[1] = secondPosition;
            secondaryBuffer.SetNotificationPositions(localPositions);
            this.playThread = new Thread(new ThreadStart(PlayLoop));
            this.playThread.IsBackground = true;
            playThread.Start();
            startedEvent.WaitOne();
            secondaryBuffer.Play(0, PlayFlags.Looping);
        }
        catch (Exception _exception)
        {
            // Objects already built are disposed in reverse order of creation before the exception
            // is passed on.
            if (secondaryBuffer != null)
            {
                secondaryBuffer.Dispose();
                secondaryBuffer = null;
            }
            if (primaryBuffer != null)
            {
                primaryBuffer.Dispose();
                primaryBuffer = null;
            }
            if (soundCard != null)
            {
                soundCard.Dispose();
            }

            throw _exception;
        }
    }

    /// <summary>
    /// Fills one half-buffer. firstHalf true writes the first half at byte offset 0, false writes
    /// the second half at 28800.
    /// </summary>
    private void FillHalf(bool firstHalf)
    {
        int count = audioData.Length;
        int i = 0;

        while (i < count)
        {
            // At the end of the current frame, the read position wraps to its start. A pending
            // frame replaces the current one only at this point, so a frame is always played
            // whole.
            if (bufferPos >= sndbuffer.sampleCount)
            {
                bufferPos = 0;
                lock (mutex)
                {
                    if (tempbufferchanged)
                    {
                        tempbufferchanged = false;
                        SoundSampleBuffer temp = sndbuffer;
                        sndbuffer = sndtempbuffer;
                        sndtempbuffer = temp;
                    }
                }
            }

            // Copies as much as fits in the half or remains in the frame. i and bufferPos stay
            // multiples of 6, so the six-short silent group below never runs past audioData.
            if (sndbuffer.sampleCount > 0)
            {
                int chunk = Math.Min(count - i, sndbuffer.sampleCount - bufferPos);

                Array.Copy(sndbuffer.samples, bufferPos, audioData, i, chunk);

                i += chunk;
                bufferPos += chunk;
                continue;
            }

            // With an empty frame, as after ClearData, each pass writes one silent group and
            // checks again for a pending frame.
            audioData[i++] = 0;
            audioData[i++] = 0;
            audioData[i++] = 0;
            audioData[i++] = 0;
            audioData[i++] = 0;
            audioData[i++] = 0;
            bufferPos++;
        }

        secondaryBuffer.Write<short>(audioData, firstHalf ? 0 : 28800, LockFlags.None);
    }

    public int SendFrame(ColorStrip frame, int speed, ProjectorConfiguration conf)
    {
        if (active) return 0;
        return SetData(frame, speed, conf);
    }

    public int SetData(ColorStrip frame, int speed, ProjectorConfiguration conf)
    {
        lock (mutex)
        {
            // Rendering under mutex keeps FillHalf from swapping in a half-written buffer. A
            // second call before the swap overwrites the frame that is still pending.
            sndtempbuffer.Render(frame, speed);
            if (speed < 1000) speed = 1000;
            if (speed > 48000) speed = 48000;
            tempbufferchanged = true;
        }
        return 0;
    }

    public void Blackout()
    {
        if (active)
            return;
        ClearData();
    }

    public int ClearData()
    {
        lock (mutex)
        {
            // An empty strip leaves sampleCount at 0, which FillHalf plays as silence.
            sndtempbuffer.Render(new ColorStrip(new ColoredPoint[0]), 1000);
            tempbufferchanged = true;
        }
        return 0;
    }

    public override void Close()
    {
        // The blank frame is queued twice around a 100 ms pause, the playing time of the whole
        // secondary buffer, before the thread is stopped.
        ClearData();

        Thread.Sleep(100);

        ClearData();

        // Join returns only once PlayLoop has ended, so the buffers are not disposed while
        // FillHalf may still write to them.
        stopRequested = true;
        if (playThread != null)
        {
            playThread.Join();
        }

        // A failing Stop is ignored so that disposal still runs.
        if (secondaryBuffer != null)
        {
            try
            {
                secondaryBuffer.Stop();
            }
            catch
            {
            }

            secondaryBuffer.Dispose();
        }

        if (primaryBuffer != null)
        {
            try
            {
                primaryBuffer.Stop();
            }
            catch
            {
            }
            primaryBuffer.Dispose();
        }

        if (soundCard != null)
        {
            soundCard.Dispose();
        }
    }

    public bool RetainsFrame
    {
        get { return true; }
    }

    public override string Description
    {
        get { return DeviceHardware.SoundCard.ToString(); }
    }
}
