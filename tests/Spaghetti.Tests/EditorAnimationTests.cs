/*
 * Drives the animation and text editors through their private designer controls and checks what
 * each edit writes into the bound element's frame source. Field and Call from EditorTestSupport
 * reach those controls and protected handlers by reflection. Each test follows the same steps. It
 * builds a project, a layer and elements in memory; the ILDA tests read frame files written to a
 * new temp folder. It binds the element to an editor through an EffectsElementHost, sets control
 * values, and asserts on the source, the element's times and the number of Changed events.
 * LayerStrip only carries the owning layer into the host.
 */
using System;
using System.Windows.Forms;
using Spaghetti.Projects;
using Xunit;
using static EditorTestSupport;

/// <summary>
/// The frame-source editors: AnimationEditor over an IldaSource and TextStyleForm over a TextSource.
/// </summary>
[Collection("Editors")]
public class EditorAnimationTests
{
    /// <summary>
    /// A bare timeline strip showing one layer.
    /// </summary>
    private class LayerStrip : Timeline
    {
    }

    /// <summary>
    /// The element runs from 1000 to 2000 ms and the next one starts at 3000 ms, so the editor can
    /// lengthen the first element only into that gap.
    /// </summary>
    [Fact]
    public void AnimationEditorSetsRangeRepeatsAndModeAndKeepsTheElementBeforeTheNext()
    {
        StripSet file = StripSet.LoadFile(WriteFrames(NewTempDirectory(), "anim.ild", 5));
        Project project = new Project(30) { Duration = 10000 };
        Layer layer = new Layer(project, LayerTypes.Animation, "projector", "layer");
        Animation animation = new Animation(1000, layer) { EndTime = 2000, FrameSource = new IldaSource(file, project) };
        Animation next = new Animation(3000, layer) { EndTime = 4000, FrameSource = new IldaSource(file, project) };
        // AddElement returns false when an element cannot be placed, so both elements must be
        // accepted for the later length checks to mean anything.
        Assert.True(layer.AddElement(animation) && layer.AddElement(next));
        // The assertions read this same source object, so every editor change has to reach it
        // directly.
        IldaSource source = (IldaSource)animation.FrameSource;

        using (AnimationEditor editor = new AnimationEditor())
        using (LayerStrip strip = new LayerStrip { OwnerLayer = layer })
        {
            // Changed is subscribed only after binding, so the count below covers just the edits
            // and not the loading of the controls.
            editor.BoundElement = new EffectsElementHost(animation, strip);
            int changes = 0;
            editor.Changed += (s, e) => changes++;

            // The boxes show frames from 1; the source keeps indexes from 0.
            Field<NumericUpDown>(editor, "numericUpDownAnimationStart").Value = 2;
            // Each edit raises Changed once; the start box alone brings the count to 1.
            Assert.Equal(1, changes);
            Field<NumericUpDown>(editor, "numericUpDownAnimationEnd").Value = 4;
            // Boxes 2 and 4 became indexes 1 and 3, a range of three frames.
            Assert.Equal(1, source.FirstIldaFrame);
            Assert.Equal(3, source.LastIldaFrame);

            // Two repeats of three frames make the element six frames long.
            NumericUpDown repeat = Field<NumericUpDown>(editor, "numericUpDownRepeat");
            repeat.Value = 2;
            Assert.Equal(2, source.RepeatValue);
            // The expected end is the start, 1000, plus six frame lengths of Timing.TimeUnit,
            // truncated to int and passed through Timing.Round.
            Assert.Equal(Timing.Round(1000 + (int)(6 * Timing.TimeUnit)), animation.EndTime);

            // Sixty repeats would run into the next element: the box goes back, nothing changes.
            int endTime = animation.EndTime;
            // Sixty repeats of three frames is 180 frames, which the test expects to reach past
            // the next element's start at 3000 ms.
            repeat.Value = 60;
            // The box goes back to the last accepted value, 2, and is not set to some smaller
            // count that would still fit.
            Assert.Equal(2m, repeat.Value);
            Assert.Equal(2, source.RepeatValue);
            Assert.Equal(endTime, animation.EndTime);

            Field<RadioButton>(editor, "radioButtonFixedDuration").Checked = true;
            Assert.Equal(AnimationModes.TimeBased, source.Mode);
        }
    }

    /// <summary>
    /// The source file has five frames and the morph target has three, so the drop has to change
    /// the end box's range.
    /// </summary>
    [Fact]
    public void InMorphModeAThumbnailDroppedOnTheEndPreviewBecomesTheMorphTarget()
    {
        string directory = NewTempDirectory();
        StripSet file = StripSet.LoadFile(WriteFrames(directory, "from.ild", 5));
        StripSet target = StripSet.LoadFile(WriteFrames(directory, "to.ild", 3));
        Project project = new Project(30) { Duration = 10000 };
        Layer layer = new Layer(project, LayerTypes.Animation, "projector", "layer");
        // A single element from 0 to 1000 ms has no neighbour that could limit the edits.
        Animation animation = new Animation(0, layer) { EndTime = 1000, FrameSource = new IldaSource(file, project) };
        Assert.True(layer.AddElement(animation));
        IldaSource source = (IldaSource)animation.FrameSource;

        using (AnimationEditor editor = new AnimationEditor())
        using (LayerStrip strip = new LayerStrip { OwnerLayer = layer })
        using (FileNode thumbnail = new FileNode { IldaFile = target })
        {
            editor.BoundElement = new EffectsElementHost(animation, strip);
            // The drop is tested in Morph mode, which radioButtonCurve selects.
            Field<RadioButton>(editor, "radioButtonCurve").Checked = true;
            Assert.Equal(AnimationModes.Morph, source.Mode);

            FileNode endFrame = Field<FileNode>(editor, "panelEndFrame");
            Assert.True(endFrame.AllowDrop);
            // OnDragDrop is protected, so Call invokes it by reflection, with the thumbnail
            // control itself as the dragged data and Link as both the allowed and the current
            // effect.
            Call(endFrame, "OnDragDrop", new DragEventArgs(new DataObject(thumbnail), 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));

            // The source's morph and the preview both hold the very same StripSet object as the
            // thumbnail.
            Assert.Same(target, source.Morph.IldaFile);
            Assert.Same(target, endFrame.IldaFile);
            NumericUpDown end = Field<NumericUpDown>(editor, "numericUpDownAnimationEnd");
            // The end box's maximum now comes from the target's three frames, not the source's
            // five.
            Assert.Equal(3m, end.Maximum);
            Assert.Equal(1m, end.Value);

            // A target longer than the source keeps its end frame when the element is bound again.
            using (FileNode longer = new FileNode { IldaFile = StripSet.LoadFile(WriteFrames(directory, "long.ild", 7)) })
                Call(endFrame, "OnDragDrop", new DragEventArgs(new DataObject(longer), 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
            // Seven is more than the source's five frames, so the value can stay only if the limit
            // is taken from the seven-frame target.
            end.Value = 7;
            // Binding again reloads the controls from the element.
            editor.BoundElement = new EffectsElementHost(animation, strip);
            Assert.Equal(7m, end.Value);
        }
    }

    /// <summary>
    /// This text element has no layer, so the host receives null for both the layer and the strip.
    /// </summary>
    [Fact]
    public void TextStyleFormChangesTheTextAndTheFit()
    {
        TextSource source = new TextSource();
        Animation animation = new Animation(0, null) { EndTime = 2000, FrameSource = source };

        using (TextStyleForm form = new TextStyleForm())
        {
            // Document plays the part on this form that BoundElement plays on AnimationEditor.
            form.Document = new EffectsElementHost(animation, null);
            int changes = 0;
            form.Changed += (s, e) => changes++;

            Field<TextBox>(form, "m_textTextBox").Text = "Hi";
            ToolStripButton bestFit = Field<ToolStripButton>(form, "m_bestFitButton");
            // PerformClick runs the button's click handler the way a user's click does.
            bestFit.PerformClick();

            Assert.Equal("Hi", source.Text);
            Assert.Equal(FitType.BestFit, source.FitType);
            Assert.True(bestFit.Checked);
            // Two Changed events: one from the text edit and one from the fit button.
            Assert.Equal(2, changes);
            // The marker draw that the change started renders text; it stops before the next test.
            animation.DisposeMarker();
        }
    }
}
