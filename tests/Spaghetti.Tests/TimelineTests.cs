/*
 * Each test builds a Project in memory or from a saved file and hangs a ShowOptions timeline over
 * it, then finds the track controls in the timeline's control tree and drives them the way Windows
 * Forms would. Protected Control handlers such as OnDragDrop and OnMouseDown, and Timeline's
 * private menu handlers, are called through reflection. Times become pixels through
 * ShowOptions.Zoom. After each action, the tests check the project's layers, elements, reference
 * counts and undo history directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Spaghetti.Projects;
using Xunit;
using static EditorTestSupport;

/// <summary>
/// The show timeline: its tracks, drops on them, resizes through Timeline's mouse handling and
/// the layers its tracks ask for.
/// </summary>
[Collection("Timeline")]
public class TimelineTests
{
    /// <summary>
    /// Callers own the returned control and dispose it through a using block, which also disposes
    /// the track controls it built for the project.
    /// </summary>
    private static ShowOptions NewTimeline(Project project)
    {
        ShowOptions timeline = new ShowOptions();
        timeline.Size = new Size(800, 300);
        timeline.Project = project;
        return timeline;
    }

    /// <summary>
    /// The tracks as they are stacked on screen, top first.
    /// </summary>
    private static TrackControl[] Tracks(Control control)
    {
        // Recurses through every nested container and stops at each TrackControl it finds. Sorting
        // by Top makes index 0 the topmost track, and the tests address tracks by that index.
        return control.Controls.Cast<Control>().SelectMany(c => c is TrackControl ? new[] { (TrackControl)c } : Tracks(c))
            .OrderBy(t => t.Top).ToArray();
    }

    private static void Raise(Control control, string handler, EventArgs e)
    {
        // GetMethod finds the protected declaration on Control, and Invoke dispatches virtually,
        // so a track's override of the handler is the code that runs.
        typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
    }

    private static void Mouse(Control control, string handler, int x)
    {
        // Only x varies: it is a left single click with y fixed at 10 and no wheel delta, so
        // callers choose only a time position along the track.
        Raise(control, handler, new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
    }

    /// <summary>
    /// Drops data on track at time, as the drag-and-drop loop delivers it (screen coordinates).
    /// </summary>
    private static DragEventArgs Drop(Control track, object data, int time, DragDropEffects effect)
    {
        // The time is scaled to track pixels, rounded up, then turned into screen coordinates,
        // because DragEventArgs carries its position in screen coordinates.
        Point screen = track.PointToScreen(new Point((int)Math.Ceiling(time * ShowOptions.Zoom), 5));
        // The source allows every effect and the requested effect is passed in. The args are
        // returned so the caller can read the effect the track set.
        DragEventArgs e = new DragEventArgs(new DataObject(data), 0, screen.X, screen.Y, DragDropEffects.All, effect);
        Raise(track, "OnDragDrop", e);
        return e;
    }

    private static void UndoLast(Project project)
    {
        // Takes the most recent edit off the history and reverses it, so one call undoes exactly
        // one recorded action.
        project.UndoHistory.Pop().Undo();
    }

    [Fact]
    public void ProjectTracksAreBuiltFromItsLayersTopDown()
    {
        Project project = new Project(30);
        Layer animation = project.AddLayer(LayerTypes.Animation, null, "P1");
        Layer effect = project.AddLayer(LayerTypes.Effect, null, "P1");
        Layer ttl = project.AddLayer(LayerTypes.Ttl, "ttl", "T1");
        Layer dmx = project.AddLayer(LayerTypes.Dmx, "dmx", "D1");

        using (ShowOptions timeline = NewTimeline(project))
        {
            TrackControl[] tracks = Tracks(timeline);
            // Tracks sorted by screen position match the order in which the layers were added, and
            // four distinct tops mean no two tracks share a row.
            Assert.Equal(new[] { animation, effect, ttl, dmx }, tracks.Select(t => t.OwnerLayer));
            Assert.Equal(4, tracks.Select(t => t.Top).Distinct().Count());
            Assert.IsType<ProjectorTrackControl>(tracks[0]);
            Assert.IsType<SourceTrackControl>(tracks[1]);
            // IsType requires the exact type, so TTL and DMX layers get the plain base track
            // rather than either subclass.
            Assert.IsType<TrackControl>(tracks[2]);
            Assert.IsType<TrackControl>(tracks[3]);
            Assert.Equal("P1", timeline.SelectedProjector);
        }
    }

    [Fact]
    public void IldaThumbnailDroppedOnAnimationTrackPlaysTheFileFromTheDropTime()
    {
        string directory = NewTempDirectory();
        string path = WriteFrames(directory, "show.ild", 3);
        // A saved project holding the file and one empty animation layer.
        string projectPath = Path.Combine(directory, "show.xml");
        // The file cache entry and the empty animation layer let Load register show.ild with the
        // project before anything is dropped.
        File.WriteAllText(projectPath, "<?xml version=\"1.0\"?><Project id=\"p1\" frameRate=\"30\" version=\"20613\">"
            + "<IldaFileCache><string>show.ild:3</string></IldaFileCache>"
            + "<Layers><Layer type=\"Animation\" instanceName=\"P1\" /></Layers></Project>");
        Project project = (Project)SpaghettiFile.Load(projectPath);
        Layer layer = project.Layers[0];
        // The thumbnail of the project's file list that the user drags.
        FileNode thumbnail = new FileNode { IldaFile = StripSet.LoadFile(path) };

        using (ShowOptions timeline = NewTimeline(project))
        {
            Drop(Tracks(timeline)[0], thumbnail, 1000, DragDropEffects.Link);

            Animation animation = Assert.IsType<Animation>(Assert.Single(layer.Elements));
            // The element starts at the drop time and covers the three frames of the file, 100 ms
            // in all.
            Assert.Equal(new[] { 1000, 1100 }, new[] { animation.StartTime, animation.EndTime });
            IldaSource source = Assert.IsType<IldaSource>(animation.FrameSource);
            // The count stays at 1 and the source holds the project's own cached instance, not the
            // copy loaded for the thumbnail.
            Assert.Equal(1, project.GetRefCount("show.ild"));
            Assert.Same(project.GetIldaFile("show.ild"), source.IldaFile);
            for (int i = 0; i < 3; i++)
                Assert.Same(source.IldaFile.Strips[i], animation.GetFrame(1000 + (int)Math.Ceiling(i * Timing.frameStep), 0));
        }
    }

    [Fact]
    public void ElementMovedToAnotherTrackIsUndone()
    {
        Project project = new Project(30);
        Layer from = project.AddLayer(LayerTypes.Ttl, "ttl", "T1");
        Layer to = project.AddLayer(LayerTypes.Ttl, "ttl", "T2");
        TtlElement element = new TtlElement(1000, 2000, from, 5);
        from.AddElement(element);

        using (ShowOptions timeline = NewTimeline(project))
        {
            DragEventArgs e = Drop(Tracks(timeline)[1], element, 3000, DragDropEffects.Move);
            // A drop on another track reports Move, which tells the dragging track to remove its
            // original; the next two lines do that part by hand.
            Assert.Equal(DragDropEffects.Move, e.Effect);
            // What the dragging track does with a Move result (Timeline.OnMouseMove).
            from.RemoveElement(element.StartTime, false);
            project.UndoHistory.Push(new MoveElementEdit());

            TtlElement moved = Assert.IsType<TtlElement>(Assert.Single(to.Elements));
            // The copy keeps the 1000 ms length and the TTL value 5, shifted so that it starts at
            // the drop time.
            Assert.Equal(new[] { 3000, 4000 }, new[] { moved.StartTime, moved.EndTime });
            Assert.Equal(5u, moved.GetTtlValue(0));
            Assert.Empty(from.Elements);

            UndoLast(project);
            // One undo empties the target track and puts the original instance back on the source
            // track.
            Assert.Empty(to.Elements);
            Assert.Same(element, Assert.Single(from.Elements));
        }
    }

    [Fact]
    public void MoveWithinTrackOntoItsOwnSpanIsDoneAndUndoneByTheTrack()
    {
        Project project = new Project(30);
        Layer layer = project.AddLayer(LayerTypes.Ttl, "ttl", "T1");
        TtlElement element = new TtlElement(1000, 2000, layer, 5);
        layer.AddElement(element);

        using (ShowOptions timeline = NewTimeline(project))
        {
            // The copy covers the original's start, so the track reports Copy: the dragging
            // track must not remove what now starts there.
            DragEventArgs e = Drop(Tracks(timeline)[0], element, 500, DragDropEffects.Move);
            Assert.Equal(DragDropEffects.Copy, e.Effect);
            TimedElement moved = Assert.Single(layer.Elements);
            // The shifted copy replaces the original, so the track still holds exactly one
            // element.
            Assert.Equal(new[] { 500, 1500 }, new[] { moved.StartTime, moved.EndTime });

            UndoLast(project);
            // A single undo restores the original object, so the track recorded the whole in-track
            // move as one edit.
            Assert.Same(element, Assert.Single(layer.Elements));
        }
    }

    [Fact]
    public void ElementPressedOnAProjectorTrackIsSelectedAndRoutesItsFrameUnderTheCursor()
    {
        Project project = new Project(30);
        Layer layer = project.AddLayer(LayerTypes.Animation, null, "P1");
        // Each strip's point has a different x, so each frame can be told apart by identity and
        // content.
        ColorStrip[] strips = Enumerable.Range(0, 3).Select(i => new ColorStrip(new[] { new ColoredPoint((short)i, 0, 0, Color.Red) })).ToArray();
        Animation animation = new Animation(1000, layer) { EndTime = 2000, FrameSource = new IldaSource(new StripSet(strips, "a.ild"), project) };
        layer.AddElement(animation);

        using (ShowOptions timeline = NewTimeline(project))
        {
            EffectsElementHost selected = null;
            DeviceEventArgs route = null;
            timeline.ElementSelected += (s, e) => selected = e;
            timeline.RouteSelected += (s, e) => route = e;
            timeline.CurrentTime = 1050;
            // The press falls inside the element's 1000–2000 ms span and selects it. The routed
            // frame follows CurrentTime, 1050, not the press position.
            Mouse(Tracks(timeline)[0], "OnMouseDown", (int)(1500 * ShowOptions.Zoom));

            Assert.Same(animation, selected.Element);
            Assert.Same(animation, timeline.SelectedElement);
            Assert.Equal("P1", route.Name);
            // 50 ms into the element is its second frame.
            Assert.Same(strips[1], route.Device);
        }
    }

    [Fact]
    public void ResizeByMouseStopsAtTheNeighbours()
    {
        Project project = new Project(30);
        Layer layer = project.AddLayer(LayerTypes.Ttl, "ttl", "T1");
        layer.AddElement(new TtlElement(0, 500, layer, 1));
        TtlElement middle = new TtlElement(1000, 2000, layer, 2);
        layer.AddElement(middle);
        layer.AddElement(new TtlElement(3000, 4000, layer, 3));

        using (ShowOptions timeline = NewTimeline(project))
        {
            TrackControl track = Tracks(timeline)[0];
            int startX = (int)(1000 * ShowOptions.Zoom);
            int endX = (int)(2000 * ShowOptions.Zoom);

            // The end edge is pulled far past the next element.
            Mouse(track, "OnMouseDown", endX - 1);
            Mouse(track, "OnMouseMove", endX * 3);
            Mouse(track, "OnMouseUp", endX * 3);
            // The end is clamped to 3000, the start of the next element, however far the cursor
            // goes.
            Assert.Equal(3000, middle.EndTime);

            // The start edge is pulled to 0, past the previous element.
            Mouse(track, "OnMouseDown", startX + 1);
            Mouse(track, "OnMouseMove", 0);
            Mouse(track, "OnMouseUp", 0);
            // The start stops at 500, the end of the previous element. The end keeps the value
            // from the first resize.
            Assert.Equal(500, middle.StartTime);
            Assert.Equal(3000, middle.EndTime);
        }
    }

    [Fact]
    public void LayerRequestedFromATrackIsAddedWithItsTrack()
    {
        Project project = new Project(30);
        project.AddLayer(LayerTypes.Animation, null, "P1");

        using (ShowOptions timeline = NewTimeline(project))
        {
            int mappingsChanged = 0;
            // The counter shows that adding a projector layer from a track raises MappingsChanged
            // exactly once.
            timeline.MappingsChanged += (s, e) => mappingsChanged++;
            // The track menu's "add animation layer" entry.
            typeof(Timeline).GetMethod("AddAnimationLayerMenuClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Tracks(timeline)[0], new object[] { null, EventArgs.Empty });

            // The new layer goes in right after the layer whose track menu was used, and takes
            // that layer's instance name.
            Layer added = project.Layers[1];
            Assert.Equal(LayerTypes.Animation, added.LayerType);
            Assert.Equal("P1", added.InstanceName);
            // The new layer's track is built at once, as a projector track second from the top.
            Assert.Same(added, Assert.IsType<ProjectorTrackControl>(Tracks(timeline)[1]).OwnerLayer);
            Assert.Equal(1, mappingsChanged);
        }
    }

    [Fact]
    public void SourceLayerRequestedFromATrackDrawsThatTrackLayer()
    {
        Project project = new Project(30);
        Layer source = project.AddLayer(LayerTypes.Animation, null, "P1");

        using (ShowOptions timeline = NewTimeline(project))
        {
            typeof(Timeline).GetMethod("AddSourceLayerMenuClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Tracks(timeline)[0], new object[] { null, EventArgs.Empty });

            Layer added = project.Layers[1];
            // The requested layer is an Effect layer that reads from the clicked track's layer,
            // and that layer is marked as a source.
            Assert.Equal(LayerTypes.Effect, added.LayerType);
            Assert.Equal(new[] { source }, added.SourceLayers);
            Assert.True(source.IsSource);
            // The new Effect layer gets a SourceTrackControl, the same track type as an Effect
            // layer in the first test.
            Assert.IsType<SourceTrackControl>(Tracks(timeline)[1]);
        }
    }
}
