/*
 * Writes small project, show and playlist XML files and a three-frame ILDA animation into temp
 * folders, loads them through SpaghettiFile.Load, and checks what the loaded objects hold and
 * produce. Helpers build an ILDA layer's XML and write and load a project, stopping every
 * element's marker draw before returning it. Another helper compares frames point by point as
 * truncated integer positions and ARGB colours. Later tests check compiled frame files read back
 * by PacketScheduler, equation sources, undo of a moved element, and how a layer orders and
 * refuses elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Spaghetti.Projects;
using Xunit;
using static EditorTestSupport;

/// <summary>
/// Project, show and playlist files opened through SpaghettiFile.Load, and what a loaded project
/// draws and sends at chosen times. All at 30 fps: a frame is 33.3 ms.
/// </summary>
[Collection("Model")]
public class ModelTests
{
    /// <summary>
    /// The xsi prefix declared here is used by the xsi:type attributes that appear throughout the
    /// layer XML.
    /// </summary>
    private const string XsiNamespace = "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";

    /// <summary>
    /// Three frames: a blank start point, then a red point at (1000 (k+1), 0) and a green one at
    /// (0, 1000 (k+1)).
    /// </summary>
    private static string WriteAnimation(string directory)
    {
        // Three frames of three points each, with k running from 0 to 2: frame 0 has its red point
        // at (1000, 0), frame 2 at (3000, 0).
        var frames = new (short, short, Color)[3][];
        for (int k = 0; k < 3; k++)
            frames[k] = new (short, short, Color)[] { (0, 0, Color.Black), ((short)(1000 * (k + 1)), 0, Color.Red), (0, (short)(1000 * (k + 1)), Color.Lime) };
        // The name anim.ild matches the ildaFile attribute in IldaLayer and the cache entry in
        // WriteAndLoadProject.
        string path = Path.Combine(directory, "anim.ild");
        WriteIlda(path, frames);
        return path;
    }

    /// <summary>
    /// Builds one Animation layer whose only element runs from 0 to endTime ms with the given
    /// effects XML, playing ILDA frames 0 to 2 in FrameBased mode.
    /// </summary>
    private static string IldaLayer(string instanceName, int endTime, string effects)
    {
        return "<Layer type=\"Animation\" instanceName=\"" + instanceName + "\"><Elements>"
            + "<TimedElement xsi:type=\"Animation\" startTime=\"0\" endTime=\"" + endTime + "\">"
            + "<Effects>" + effects + "</Effects>"
            + "<FrameSource xsi:type=\"IldaSource\" ildaFile=\"anim.ild\" firstFrame=\"0\" lastFrame=\"2\" repeat=\"0\" mode=\"FrameBased\" />"
            + "</TimedElement></Elements></Layer>";
    }

    private static Project WriteAndLoadProject(string directory, string layers)
    {
        // The file is named show.xml, so the loaded project's name is show, as the first test
        // checks.
        string path = Path.Combine(directory, "show.xml");
        File.WriteAllText(path, "<?xml version=\"1.0\"?><Project " + XsiNamespace + " id=\"p1\" frameRate=\"30\" version=\"20613\">"
            + "<IldaFileCache><string>anim.ild:3</string></IldaFileCache><Layers>" + layers + "</Layers></Project>");
        // Load chooses the type from the root element, so a Project root gives a Project.
        Project project = (Project)SpaghettiFile.Load(path);
        // Each element draws its timeline marker on a thread, a text one through its TextSource.
        // Mono crashes when two threads draw text at once, so the draws are stopped first.
        foreach (Layer layer in project.Layers)
            foreach (TimedElement element in layer.Elements)
                element.DisposeMarker();
        return project;
    }

    /// <summary>
    /// Positions are cast to int, which truncates, and colours are compared as ARGB, so equal
    /// colours made in different ways still match.
    /// </summary>
    private static void AssertPoints(IEnumerable<(int x, int y, Color c)> expected, ColorStrip frame)
    {
        Assert.Equal(expected.Select(p => (p.x, p.y, p.c.ToArgb())),
            frame.Points.Select(p => ((int)p.X, (int)p.Y, p.Tint.ToArgb())));
    }

    /// <summary>
    /// There are five layers. The first three share the name P1, so GetFrame for P1 draws the ILDA
    /// layer, the text layer and the effect layer over it. The TTL and DMX layers are read by their
    /// own names.
    /// </summary>
    [Fact]
    public void ALoadedProjectDrawsItsLayersThroughTheirEffectsAndSendsItsTtlAndDmxValues()
    {
        string dir = NewTempDirectory();
        WriteAnimation(dir);
        // Layer 0: the ILDA element, scaled by 2 about the origin and moved by (100, -50), fading in
        // over its first 10% (3 of 30 frames). Layer 1: a text from 1000 to 2000 ms, drawn only
        // through layer 2, an effect layer that strobes it once from 1500 ms (lit for 3 frames).
        Project project = WriteAndLoadProject(dir,
            IldaLayer("P1", 1000,
                "<Effect xsi:type=\"ScaleTranslate\" x1Scale=\"2\" y1Scale=\"2\" x2Scale=\"2\" y2Scale=\"2\" keepSameSize=\"true\" repeatType=\"None\" repeatValue=\"0\">"
                + "<startCenter><X>100</X><Y>-50</Y></startCenter><endCenter><X>100</X><Y>-50</Y></endCenter></Effect>"
                + "<Effect xsi:type=\"Fade\" fadeInByTime=\"false\" fadeOutByTime=\"false\" fadeIn=\"10\" fadeOut=\"0\" />")
            + "<Layer type=\"Animation\" instanceName=\"P1\"><Elements><TimedElement xsi:type=\"Animation\" startTime=\"1000\" endTime=\"2000\">"
            + "<FrameSource xsi:type=\"TextSource\" fitType=\"BestFit\"><Text>Hi</Text></FrameSource></TimedElement></Elements></Layer>"
            + "<Layer type=\"Effect\" instanceName=\"P1\"><Sources><Source>1</Source></Sources><Elements>"
            + "<TimedElement xsi:type=\"EffectElement\" startTime=\"1500\" endTime=\"2000\"><Effects>"
            + "<Effect xsi:type=\"Strobe\" displayByCount=\"true\" strobeRate=\"60\" onTime=\"0.1\" flashCount=\"1\" /></Effects></TimedElement></Elements></Layer>"
            + "<Layer type=\"Ttl\" instanceName=\"T1\" deviceID=\"OnOff\"><Elements>"
            + "<TimedElement xsi:type=\"TtlElement\" startTime=\"0\" endTime=\"500\" value=\"5\" />"
            + "<TimedElement xsi:type=\"TtlElement\" startTime=\"500\" endTime=\"1000\" value=\"2\" /></Elements></Layer>"
            + "<Layer type=\"Dmx\" instanceName=\"D1\" deviceID=\"dimmer\"><Elements>"
            + "<TimedElement xsi:type=\"DmxElement\" startTime=\"0\" endTime=\"1000\"><ChannelValues>ChQe</ChannelValues></TimedElement></Elements></Layer>");

        // Directory and Name are both derived from the path of show.xml.
        Assert.Equal(dir, project.Directory);
        Assert.Equal("show", project.Name);
        // SpaghettiVersion holds the file's version attribute as a string.
        Assert.Equal("20613", project.SpaghettiVersion);

        // 200 ms is frame 6, so ILDA frame 6 mod 3 = 0, past the fade.
        AssertPoints(new[] { (100, -50, Color.Black), (2100, -50, Color.Red), (100, 1950, Color.Lime) }, project.GetFrame("P1", 200));
        // At 0 ms the fade has everything dark.
        Assert.All(project.GetFrame("P1", 0).Points, p => Assert.Equal(Color.Black.ToArgb(), p.Tint.ToArgb()));

        // The text shows through the effect layer unchanged before the strobe element, only
        // once although two layers draw it.
        ColorStrip text = ((Animation)project.Layers[1].Elements[0]).FrameSource.GetFrame(0, 1000);
        // This is the text source's own frame at animation time 0 over the element's 1000 ms, with
        // no layer effects applied. It must hold points for the comparisons below to mean
        // anything.
        Assert.NotEmpty(text.Points);
        // At 1200 ms the text element is running and the strobe element, which starts at 1500, is
        // not.
        AssertPoints(text.Points.Select(p => ((int)p.X, (int)p.Y, p.Tint)), project.GetFrame("P1", 1200));
        // 20 ms into the strobe it is lit, 300 ms in (frame 9) it is dark.
        AssertPoints(text.Points.Select(p => ((int)p.X, (int)p.Y, p.Tint)), project.GetFrame("P1", 1520));
        // Dark means the positions are unchanged and every tint is black: the strobe blanks the
        // points but does not remove them.
        AssertPoints(text.Points.Select(p => ((int)p.X, (int)p.Y, Color.Black)), project.GetFrame("P1", 1800));

        // TTL values: 5 at 100 ms inside the first element, 2 at 700 ms inside the second, and 0
        // at 1500 ms, after the last one ends at 1000.
        Assert.Equal(new uint[] { 5, 2, 0 }, new[] { 100, 700, 1500 }.Select(t => project.GetTtlValue("T1", t)));
        // Four channels are asked for at 100 ms; the element gives 10, 20 and 30, and the fourth
        // channel reads 0.
        Assert.Equal(new byte[] { 10, 20, 30, 0 }, project.GetDmxValues("D1", 100, 4));
        // No DMX element covers 1500 ms, so all four channels are 0.
        Assert.Equal(new byte[4], project.GetDmxValues("D1", 1500, 4));
    }

    [Fact]
    public void AShowFileLoadsWithItsSettingsAndFolder()
    {
        string dir = NewTempDirectory();
        string path = Path.Combine(dir, "night.xml");
        // A Show file holds only settings and no layers: audio and frame file names, rate,
        // duration, offset and projector names.
        File.WriteAllText(path, "<?xml version=\"1.0\"?><Show " + XsiNamespace + " version=\"20613\" id=\"s1\" audioFile=\"a.wav\" frameFile=\"night.bin\" frameRate=\"30\" duration=\"90500\" offset=\"0\">"
            + "<ProjectorNames><string>P1</string><string>P2</string></ProjectorNames></Show>");

        // IsType both checks the loaded object's type and casts it.
        Show show = Assert.IsType<Show>(SpaghettiFile.Load(path));

        // Name and Directory come from the path again; SpaghettiVersion comes from the version
        // attribute.
        Assert.Equal(("night", dir, "20613"), (show.Name, show.Directory, show.SpaghettiVersion));
        Assert.Equal(("s1", "a.wav", "night.bin", 30, 90500), (show.ID, show.AudioFile, show.FrameFile, show.FrameRate, show.Duration));
        Assert.Equal(new[] { "P1", "P2" }, show.ProjectorNames);
    }

    [Fact]
    public void APlaylistFileLoadsEditsPlaysThroughAndSavesBack()
    {
        string dir = NewTempDirectory();
        string path = Path.Combine(dir, "list.xml");
        File.WriteAllText(path, "<?xml version=\"1.0\"?><PlayList><Shows><Show>a.xml</Show><Show>b.xml</Show><Show>c.xml</Show></Shows></PlayList>");

        PlayList list = Assert.IsType<PlayList>(SpaghettiFile.Load(path));
        // Traced: MoveUp(2) turns a,b,c into a,c,b; MoveDown(2) on the last index leaves a,c,b;
        // Remove(0) leaves c,b; AddShow gives c,b,d.
        list.MoveUp(2);
        list.MoveDown(2);
        list.Remove(0);
        list.AddShow("d.xml");
        Assert.Equal(new[] { "c.xml", "b.xml", "d.xml" }, list.Shows);

        var played = new List<string>();
        // Reset goes to the first show and AdvanceShow to the next; GetCurrentShow returning null
        // past the last show ends the loop.
        for (list.Reset(); list.GetCurrentShow() != null; list.AdvanceShow())
            played.Add(list.GetShowIndex() + list.GetCurrentShow());
        // Each entry is the show's index followed by its name.
        Assert.Equal(new[] { "0c.xml", "1b.xml", "2d.xml" }, played);

        string copy = Path.Combine(dir, "copy.xml");
        // The list is saved under a new path, and the reloaded list takes its name, copy, from
        // that file name.
        list.Save(copy);
        PlayList reloaded = (PlayList)SpaghettiFile.Load(copy);
        Assert.Equal("copy", reloaded.Name);
        Assert.Equal(list.Shows, reloaded.Shows);
    }

    [Fact]
    public void AnUnknownRootElementIsRefused()
    {
        string path = Path.Combine(NewTempDirectory(), "other.xml");
        // Settings is not a root that Load knows, so it throws InvalidDataException.
        File.WriteAllText(path, "<Settings />");
        Assert.Throws<InvalidDataException>(() => SpaghettiFile.Load(path));
    }

    [Fact]
    public void ACompiledFrameFileHoldsTheProjectsFramesAndTtlChanges()
    {
        string dir = NewTempDirectory();
        WriteAnimation(dir);
        // The animation element ends at 100 ms and the TTL element runs from 0 to 67 ms with value
        // 1.
        Project project = WriteAndLoadProject(dir, IldaLayer("P1", 100, "")
            + "<Layer type=\"Ttl\" instanceName=\"T1\" deviceID=\"OnOff\"><Elements><TimedElement xsi:type=\"TtlElement\" startTime=\"0\" endTime=\"67\" value=\"1\" /></Elements></Layer>");

        string frameFile = Path.Combine(dir, "show.bin");
        // Compile writes the project's frames and TTL changes into show.bin.
        project.Compile(frameFile);
        // PacketScheduler reads show.bin back; Stop in the finally block ends it even when an
        // assertion fails.
        PacketScheduler scheduler = new PacketScheduler(frameFile, 30, 1, 1, 0, new int[0]);
        try
        {
            // The TTL value is 1 from 0 ms and 0 from 67 ms (frame 2).
            Assert.Equal(new[] { (0, 1u), (67, 0u) }, scheduler.TtlEvents[0].Select(e => (e.Key, e.Value)));
            // Frames at 0, 33, 67 and 100 ms: ILDA frames 0, 1, 2 and the empty end.
            for (int frame = 0; frame < 3; frame++)
            {
                // Compiled frame k is compared with the project's frame at round(k * 1000 / 30)
                // ms, that is at 0, 33 and 67 ms; Dequeue(0) yields the frames in order.
                ColorStrip expected = project.GetFrame("P1", (int)Math.Round(frame * 1000 / 30.0));
                AssertPoints(expected.Points.Select(p => ((int)p.X, (int)p.Y, p.Tint)), scheduler.Dequeue(0));
            }
        }
        finally
        {
            scheduler.Stop();
        }
    }

    [Fact]
    public void AnEquationSourceIsCompiledAndSampled()
    {
        // Sample 12 is evaluated at t = 12, which gives x 120, y -12, red 255 and green 12.
        EquationSource source = new EquationSource { XEquation = "t * 10", YEquation = "-t", ZEquation = "0", REquation = "255", GEquation = "t", BEquation = "0" };
        // PostLoadProcess is the step that compiles the six equations; here it is called with
        // null.
        source.PostLoadProcess(null);

        // 400 samples across the duration, from the animation time on.
        ColorStrip frame = source.GetFrame(0, 400);
        Assert.Equal(400, frame.Points.Length);
        Assert.Equal((120, -12, 255, 12), (frame.Points[12].X, frame.Points[12].Y, frame.Points[12].Tint.R, frame.Points[12].Tint.G));
        // A copy keeps evaluating.
        Assert.Equal(400, source.Clone().GetFrame(0, 400).Points.Length);
    }

    [Fact]
    public void AnEquationThatDoesNotCompileDrawsNothing()
    {
        // "t +" is incomplete, so compiling fails, and the test expects a null frame rather than
        // an exception.
        EquationSource source = new EquationSource { XEquation = "t +", YEquation = "0", ZEquation = "0", REquation = "0", GEquation = "0", BEquation = "0" };
        source.PostLoadProcess(null);
        Assert.Null(source.GetFrame(0, 400));
    }

    [Fact]
    public void AnElementMovedToAnotherLayerIsPutBackByUndo()
    {
        // Two TTL layers of the same device type, so an element can move between them.
        Project project = new Project(30);
        Layer from = project.AddLayer(LayerTypes.Ttl, "OnOff", "T1");
        Layer to = project.AddLayer(LayerTypes.Ttl, "OnOff", "T2");
        // A TTL element from 0 to 600 ms with value 3.
        TtlElement element = new TtlElement(0, 600, from, 3);
        Assert.True(from.AddElement(element));

        // What a drag does: the target adds a copy, then the source timeline removes the element
        // and records the move.
        Assert.NotNull(to.AddCopy(element, 2000));
        // The original element is found on T1 by its start time and removed.
        from.RemoveElement(element.StartTime, false);
        project.UndoHistory.Push(new MoveElementEdit());
        Assert.Equal((0u, 3u), (project.GetTtlValue("T1", 100), project.GetTtlValue("T2", 2500)));

        // Pop takes the latest edit off the history, and Undo reverses the move.
        project.UndoHistory.Pop().Undo();

        // The very same element object is back on T1, not a copy of it.
        Assert.Same(element, from.GetElement(100));
        Assert.Empty(to.Elements);
    }

    [Fact]
    public void ElementsStayInTimeOrderWithoutOverlap()
    {
        Layer layer = new Project(30).AddLayer(LayerTypes.Dmx, "dimmer", "D1");
        DmxElement first = new DmxElement(1000, 2000, layer);
        DmxElement second = new DmxElement(0, 1000, layer);
        // Added out of order: second (0 to 1000 ms) still goes in before first (1000 to 2000 ms).
        Assert.True(layer.AddElement(first));
        // Touching at 1000 ms is accepted, because an end time is exclusive.
        Assert.True(layer.AddElement(second));
        // 1900 to 2500 overlaps first (1000 to 2000), so it is refused.
        Assert.False(layer.AddElement(new DmxElement(1900, 2500, layer)));
        // An element whose start equals its end has no length and is refused too.
        Assert.False(layer.AddElement(new DmxElement(500, 500, layer)));

        // Elements stays sorted by start time, whatever the order of adding.
        Assert.Equal(new TimedElement[] { second, first }, layer.Elements);
        // GetElementAfter(1000) is null even though first starts at 1000, since nothing follows
        // first.
        Assert.Equal((second, first, null), (layer.GetElementBefore(first), layer.GetElementAfter(0), layer.GetElementAfter(1000)));
        // The end is exclusive.
        Assert.Null(layer.GetElement(2000));
    }
}
