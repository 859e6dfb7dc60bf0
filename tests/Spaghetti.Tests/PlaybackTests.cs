using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AxWMPLib;
using HI.Common.Configuration;
using Spaghetti;
using Spaghetti.Projects;
using Xunit;
using static EditorTestSupport;

/// <summary>
/// The players as MainForm drives them, on the media player stand-in. The shows map no device, so
/// frames go to FrameReady; device output is tested behind the licence check by handing a player
/// or the preview pump a sound-card handle opened directly. All at 30 fps.
/// </summary>
[Collection("Playback")]
public class PlaybackTests
{
    /// <summary>
    /// A project in a new folder with one projector "P1" playing a three-frame ILDA file from 0 to
    /// endTime; frame k is a blank start point and a red point at (1000 + k * 3000 + offset, 500).
    /// </summary>
    private static Project NewProject(int endTime, int offset = 0)
    {
        string dir = NewTempDirectory();
        var frames = new (short, short, Color)[3][];
        for (int k = 0; k < 3; k++)
            frames[k] = new (short, short, Color)[] { (0, 0, Color.Black), ((short)(1000 + k * 3000 + offset), 500, Color.Red) };
        WriteIlda(Path.Combine(dir, "anim.ild"), frames);
        string path = Path.Combine(dir, "project.xml");
        File.WriteAllText(path, "<?xml version=\"1.0\"?><Project xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" id=\"" + Guid.NewGuid().ToString("N")
            + "\" frameRate=\"30\"><IldaFileCache><string>anim.ild:3</string></IldaFileCache><Layers>"
            + "<Layer type=\"Animation\" instanceName=\"P1\"><Elements><TimedElement xsi:type=\"Animation\" startTime=\"0\" endTime=\"" + endTime + "\">"
            + "<FrameSource xsi:type=\"IldaSource\" ildaFile=\"anim.ild\" firstFrame=\"0\" lastFrame=\"2\" repeat=\"0\" mode=\"FrameBased\" />"
            + "</TimedElement></Elements></Layer></Layers></Project>");
        return (Project)SpaghettiFile.Load(path);
    }

    /// <summary>
    /// Compiles the project into a show saved beside it, as the show file MainForm opens.
    /// </summary>
    private static Show CompileShow(Project project, int duration, string audioFile = null)
    {
        project.Compile(Path.Combine(project.Directory, "show.bin"));
        Show show = new Show
        {
            ID = project.ID, FrameFile = "show.bin", FrameRate = 30, Duration = duration, AudioFile = audioFile,
            ProjectorNames = project.ProjectorNames,
            TtlDeviceConfigurations = new TtlDeviceConfiguration[0], DmxDeviceConfigurations = new DmxDeviceConfiguration[0],
        };
        show.Save(Path.Combine(project.Directory, "show.xml"));
        return show;
    }

    /// <summary>
    /// The project's frame at time as the frame file holds it: an empty frame is one blank point.
    /// </summary>
    private static string FileFrame(Project project, int time)
    {
        ColorStrip frame = project.GetFrame("P1", time);
        return frame.Points.Length == 0 ? "0,0:" + Color.Black.ToArgb() : Describe(frame);
    }

    private static string Describe(ColorStrip frame)
    {
        return string.Join(" ", frame.Points.Select(p => p.X + "," + p.Y + ":" + p.Tint.ToArgb()));
    }

    private static void WaitUntil(Func<bool> condition, string what)
    {
        for (int tries = 0; tries < 250 && !condition(); tries++)
            Thread.Sleep(20);
        Assert.True(condition(), what);
    }

    /// <summary>
    /// Collects what a player reports.
    /// </summary>
    private class Recorder
    {
        public readonly ConcurrentQueue<ColorStrip> Frames = new ConcurrentQueue<ColorStrip>();
        public readonly ConcurrentQueue<int> Times = new ConcurrentQueue<int>();
        public readonly ManualResetEvent Finished = new ManualResetEvent(false);
        public int SeeksCompleted;

        public Recorder(ControllerBase player)
        {
            player.FrameReady += (s, e) => Frames.Enqueue(e.Strip);
            player.TimeChanged += (s, e) => Times.Enqueue(e.Time);
            player.SeekCompleted += (s, e) => Interlocked.Increment(ref SeeksCompleted);
            player.Finished += (s, e) => Finished.Set();
        }

        public int LastTime { get { return Times.LastOrDefault(); } }
    }

    [Fact]
    public void AProjectPlaysItsFramesAndTimeToTheEnd()
    {
        Project project = NewProject(2000);
        ShowPlayer player = new ShowPlayer(null, 0, 600, project, null, new AxWindowsMediaPlayer());
        Recorder recorder = new Recorder(player);

        player.Start();

        Assert.True(recorder.Finished.WaitOne(5000), "no Finished");
        // About every 100 ms of show time, up to the end offset.
        int[] times = recorder.Times.ToArray();
        Assert.InRange(times.Length, 4, 8);
        Assert.Equal(times.OrderBy(t => t).Distinct(), times);
        Assert.InRange(times.Last(), 400, 600);
        // Every frame is the project's frame at a time played, and the three ILDA frames all came.
        var expected = Enumerable.Range(0, 601).Select(t => Describe(project.GetFrame("P1", t))).Distinct().ToList();
        Assert.Equal(3, expected.Count);
        Assert.True(recorder.Frames.Count > 5);
        Assert.All(recorder.Frames, f => Assert.Contains(Describe(f), expected));
        Assert.Equal(3, recorder.Frames.Select(Describe).Distinct().Count());
    }

    [Fact]
    public void APausedProjectHoldsItsTimeAndFrameUntilResumed()
    {
        Project project = NewProject(10000);
        ShowPlayer player = new ShowPlayer(null, 0, 10000, project, null, new AxWindowsMediaPlayer());
        Recorder recorder = new Recorder(player);
        player.Start();
        WaitUntil(() => recorder.LastTime >= 200, "time not advancing");

        player.Pause();
        Thread.Sleep(100);
        int pausedAt = recorder.LastTime;
        int timesBefore = recorder.Times.Count;
        while (recorder.Frames.TryDequeue(out _)) { }
        Thread.Sleep(400);
        Assert.Equal(timesBefore, recorder.Times.Count);
        Assert.Single(recorder.Frames.Select(Describe).Distinct());

        player.Resume();
        WaitUntil(() => recorder.LastTime > pausedAt, "time not resumed");
        player.Stop(true);
        Assert.True(recorder.Finished.WaitOne(5000), "no Finished");
    }

    [Fact]
    public void ACompiledShowPlaysTheFrameFileAndSeeks()
    {
        Project project = NewProject(3000);
        Show show = CompileShow(project, 3000);
        PlaybackController player = new PlaybackController(show, new AxWindowsMediaPlayer());
        Recorder recorder = new Recorder(player);

        player.Start();
        WaitUntil(() => recorder.Frames.Any(f => f.Rank >= 300), "no frames");
        player.Seek(2);
        Assert.Equal(1, recorder.SeeksCompleted);
        ColorStrip[] beforeSeek = recorder.Frames.ToArray();
        Assert.True(recorder.Finished.WaitOne(5000), "no Finished");

        // Each frame is the project's frame at the time the frame file gives it.
        Assert.All(recorder.Frames, f => Assert.Equal(FileFrame(project, f.Rank), Describe(f)));
        // After the seek, frames and time go on from 2 s.
        ColorStrip[] afterSeek = recorder.Frames.Skip(beforeSeek.Length).ToArray();
        Assert.NotEmpty(afterSeek);
        Assert.All(afterSeek, f => Assert.True(f.Rank >= 2000 - 500 / 30, "frame at " + f.Rank));
        Assert.True(recorder.LastTime >= 2000);
    }

    [Fact]
    public void APlaylistPlaysItsShowsInTurn()
    {
        // MainForm plays a playlist in its private PlaybackFinished, one PlaybackController per
        // show on its one media player; this loop does the same. The first show has audio (half a
        // second of silence) and ends with its media, the second runs on the clock.
        Project first = NewProject(300);
        Project second = NewProject(300, 100);
        WriteSilence(Path.Combine(first.Directory, "a.wav"), 0.5);
        Show[] shows = { CompileShow(first, 300, "a.wav"), CompileShow(second, 300) };
        PlayList list = new PlayList();
        list.AddShow(shows[0].FileName);
        list.AddShow(shows[1].FileName);
        AxWindowsMediaPlayer mediaPlayer = new AxWindowsMediaPlayer();
        var played = new List<(int, ColorStrip[])>();

        list.Reset();
        for (string file = list.GetCurrentShow(); file != null; list.AdvanceShow(), file = list.GetCurrentShow())
        {
            PlaybackController player = new PlaybackController((Show)SpaghettiFile.Load(file), mediaPlayer);
            Recorder recorder = new Recorder(player);
            player.Start();
            Assert.True(recorder.Finished.WaitOne(5000), "no Finished for " + file);
            played.Add((list.GetShowIndex(), recorder.Frames.ToArray()));
        }

        Assert.Equal(new[] { 0, 1 }, played.Select(p => p.Item1));
        Project[] projects = { first, second };
        foreach (var (index, frames) in played)
        {
            Assert.NotEmpty(frames);
            Assert.All(frames, f => Assert.Equal(FileFrame(projects[index], f.Rank), Describe(f)));
        }
    }

    [Fact]
    public void APlaylistRowIsRemovedWithItsOwnShowWhenAnEarlierOneFailsToLoad()
    {
        string missing = Path.Combine(NewTempDirectory(), "missing.xml");
        PlayList list = new PlayList();
        list.AddShow(missing);
        list.AddShow(CompileShow(NewProject(300), 300).FileName);
        using (PlaylistEditor editor = new PlaylistEditor())
        {
            editor.CreateControl();
            editor.CurrentPlayList = list;
            editor.SelectItem(1);
            Call(editor, "OnRemoveClick", null, EventArgs.Empty);
        }
        Assert.Equal(new[] { missing }, list.Shows);
    }

    [Fact]
    public void AShowsFramesReachTheSoundCardThroughThePlaybackLoop()
    {
        Project project = NewProject(10000);
        Show show = CompileShow(project, 10000);
        ProjectorConfiguration config = new ProjectorConfiguration { Name = "Left" };
        RunSoundCard(output =>
        {
            PlaybackController player = new PlaybackController(show, new AxWindowsMediaPlayer());
            // The show maps no device; the player is handed the projector's device and settings.
            SetSlot(player, "projectorHandles", output);
            SetSlot(player, "projectorConfigs", config);
            player.OutputEnabled = true;
            Recorder recorder = new Recorder(player);
            player.Start();

            // The red point of one of the show's frames, as the projector settings place it, comes
            // through. (Which frames land in the buffer depends on its refill phase.)
            short[][] points = Enumerable.Range(0, 3).Select(k => RedPoint(config, project.GetFrame("P1", (int)(k * 1000 / 30.0) + 1))).ToArray();
            Assert.True(WaitForSamples(output, samples => points.Any(p => IndexOf(samples, p) >= 0)), "no frame in the sound buffer");
            Assert.Empty(recorder.Frames);

            // The device is taken back before the stop, as the factory that would release it
            // refuses without a licence.
            player.OutputEnabled = false;
            Thread.Sleep(100);
            SetSlot(player, "projectorHandles", null);
            player.Stop(true);
            Assert.True(recorder.Finished.WaitOne(5000), "no Finished");
        });
    }

    [Fact]
    public void AShowWithoutFrameRateSendsToItsDeviceWhenOutputIsOn()
    {
        // MainForm plays such a show through WmpProjectorPlayer, whose output flag was never set.
        Project project = NewProject(10000);
        Show show = CompileShow(project, 10000);
        show.FrameRate = 0;
        ProjectorConfiguration config = new ProjectorConfiguration { Name = "Left" };
        RunSoundCard(output =>
        {
            WmpProjectorPlayer player = new WmpProjectorPlayer(show, new AxWindowsMediaPlayer());
            SetSlot(player, "deviceHandles", output);
            SetSlot(player, "projectorConfigurations", config);
            player.OutputEnabled = true;
            Recorder recorder = new Recorder(player);
            player.Start();

            short[][] points = Enumerable.Range(0, 3).Select(k => RedPoint(config, project.GetFrame("P1", (int)(k * 1000 / 30.0) + 1))).ToArray();
            Assert.True(WaitForSamples(output, samples => points.Any(p => IndexOf(samples, p) >= 0)), "no frame in the sound buffer");
            Assert.Empty(recorder.Frames);
            // Its seek keeps the time running, and hands the time bar back at once.
            player.Seek(1);
            Assert.Equal(1, recorder.SeeksCompleted);

            player.OutputEnabled = false;
            Thread.Sleep(100);
            SetSlot(player, "deviceHandles", null);
            player.Stop(true);
            Assert.True(recorder.Finished.WaitOne(5000), "no Finished");
        });
    }

    [Fact]
    public void ThePreviewPumpSendsTheFrameUntilBlankedAndStopped()
    {
        Project project = NewProject(1000);
        ProjectorConfiguration config = new ProjectorConfiguration { Name = "Left" };
        RunSoundCard(output =>
        {
            ProjectorPump pump = new ProjectorPump(config, output);
            ColorStrip frame = project.GetFrame("P1", 40);
            pump.SetFrame(frame);
            Assert.True(WaitForSamples(output, samples => IndexOf(samples, RedPoint(config, frame)) >= 0), "frame not in the sound buffer");

            pump.SetFrame(null);
            Assert.True(WaitForSamples(output, samples => samples.All(s => s == 0)), "not blanked");

            // The pump blanks and hands its device back to the factory, which never opened this
            // one.
            Assert.Throws<KeyNotFoundException>(() => pump.Stop());
        });
    }

    [Fact]
    public void AMappedDeviceIsRefusedWithoutLicence()
    {
        Project project = NewProject(300);
        Show show = CompileShow(project, 300);
        SpaghettiConfiguration config = new SpaghettiConfiguration();
        config.ProjectorConfigs = new[] { new ProjectorConfiguration { Name = "Left", ProjectorController = new ProjectorController(DeviceHardware.SoundCard.ToString(), 1) } };
        SpaghettiConfiguration.Instance = config;
        ShowMap map = new ShowMap();
        map.ProjectorMappings = new[] { new ProjectorMapping("P1", "Left") };
        map.Save(project.ID);
        try
        {
            Assert.Throws<Exception>(() => new PlaybackController(show, new AxWindowsMediaPlayer()));
            Assert.Throws<Exception>(() => new ShowPlayer(null, 0, 300, project, null, new AxWindowsMediaPlayer()).Start());
            Assert.Throws<Exception>(() => new ProjectorPump("Left"));
        }
        finally
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppDataPaths.DataFolder, StringTable.dlf(30169)), project.ID + "*"))
                File.Delete(file);
        }
    }

    [Fact]
    public void TheVideoWindowShowsOnTheConfiguredDisplayOnlyAndOverlaysCoverTheirScreen()
    {
        SpaghettiConfiguration config = new SpaghettiConfiguration();
        SpaghettiConfiguration.Instance = config;
        Screen screen = Screen.PrimaryScreen;
        using (VideoWindow window = new VideoWindow())
        {
            window.ShowOnScreen();
            Assert.False(window.Visible);

            config.VideoDisplay = screen.DeviceName.Substring(screen.DeviceName.LastIndexOf('\\') + 1).Split('\0')[0];
            window.ShowOnScreen();
            Assert.True(window.Visible);
            Assert.Equal(screen.Bounds, window.Bounds);
        }
        using (ScreenOverlayForm overlay = new ScreenOverlayForm(screen))
        {
            bool closed = false;
            overlay.FormClosed += (s, e) => closed = true;
            overlay.Show();
            Assert.Equal((screen.Bounds, Color.Black.ToArgb()), (overlay.Bounds, overlay.BackColor.ToArgb()));
            // Escape closes it, and MainForm then takes the other overlays down.
            Call(overlay, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            Assert.True(closed);
        }
    }

    private static void SetSlot(object player, string field, object value)
    {
        Array slots = (Array)player.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        slots.SetValue(value, 0);
    }

    /// <summary>
    /// The sound-card samples of a frame's lit point after the projector settings: x, y, then the
    /// colours, inverted and scaled by 128 as the default sound-card settings have them.
    /// </summary>
    private static short[] RedPoint(ProjectorConfiguration config, ColorStrip frame)
    {
        ColoredPoint p = config.AdjustCoordinates(frame.Points).First(q => q.Tint.R != 0);
        return new short[] { p.X, p.Y, (short)-(p.Tint.R << 7), (short)-(p.Tint.G << 7), (short)-(p.Tint.B << 7), 0 };
    }

    /// <summary>
    /// Opens the sound card as DeviceFactory would (new SoundCardManager, Acquire 1), with the
    /// default channel settings, and releases it afterwards.
    /// </summary>
    private static void RunSoundCard(Action<DeviceHandle> body)
    {
        using (Form window = new Form())
        {
            // SoundCardOutput takes its window handle from the first open form.
            window.Show();
            SoundCardManager manager = new SoundCardManager();
            SpaghettiConfiguration configuration = new SpaghettiConfiguration();
            configuration.SoundCardConfig.CardName = manager.GetDeviceNames()[0];
            SpaghettiConfiguration.Instance = configuration;
            DeviceHandle output = manager.Acquire(1);
            try
            {
                body(output);
            }
            finally
            {
                manager.Release(output);
            }
        }
    }

    /// <summary>
    /// A RIFF/WAVE file of 16-bit mono silence at 8 kHz.
    /// </summary>
    private static void WriteSilence(string path, double seconds)
    {
        int dataBytes = (int)(8000 * 2 * seconds);
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF".ToCharArray());
            w.Write(36 + dataBytes);
            w.Write("WAVEfmt ".ToCharArray());
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(8000);
            w.Write(16000);
            w.Write((short)2);
            w.Write((short)16);
            w.Write("data".ToCharArray());
            w.Write(dataBytes);
            w.Write(new byte[dataBytes]);
        }
    }
}
