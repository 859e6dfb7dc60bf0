/*
 * Each test binds one effect editor to an effect built with known values, changes one control, and
 * checks both the number of Changed events and the effect field that control writes. Edit does the
 * shared work: it puts the effect on an element spanning 0 to 4000, assigns Host and then Effect,
 * subscribes to Changed only after binding, runs the edit and disposes the editor. Private
 * controls and handlers are reached by name through Field and Call from EditorTestSupport, so
 * renaming a control in an editor breaks the matching test.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Spaghetti.Effects;
using Spaghetti.Projects;
using Xunit;
using static EditorTestSupport;

/// <summary>
/// Each effect editor, bound to an element and its effect the way the main form binds it, writes
/// one changed control into the effect and raises Changed once.
/// </summary>
[Collection("Editors")]
public class EditorEffectTests
{
    /// <summary>
    /// Binds the editor, then counts the Changed events the edit raises.
    /// </summary>
    private static int Edit(BaseForm editor, Effect effect, Action edit)
    {
        // The effect is added to the element before binding, so the host and the editor refer to
        // the same element and effect.
        EffectElement element = new EffectElement(0, 4000, null);
        element.AddEffect(effect);
        IEffectEditor effectEditor = (IEffectEditor)editor;
        effectEditor.Host = new EffectsElementHost(element, null);
        effectEditor.Effect = effect;

        // The counter is attached only after Host and Effect are set, so any Changed raised while
        // the editor loads the effect into its controls is not counted; only the edit's own events
        // are.
        int changes = 0;
        editor.Changed += (s, e) => changes++;
        edit();
        // The editor is disposed before the count is returned, so callers may read the effect
        // afterwards but must not touch the editor's controls.
        editor.Dispose();
        return changes;
    }

    [Fact]
    public void ColorChangeEditorSetsTheEndSpectrumCount()
    {
        ColorChangeEditor editor = new ColorChangeEditor();
        ColorChange effect = new ColorChange(ColorChange.ColorTypes.Source, Color.Red, ColorChange.ColorTypes.Spectrum, Color.Red, true, 1f, false, 1, 1);
        // Setting Value from code raises the NumericUpDown's ValueChanged, which is the path the
        // editor must turn into exactly one Changed and an EndSpectrumCount of 3.
        Assert.Equal(1, Edit(editor, effect, () => Field<NumericUpDown>(editor, "NumEndSpectrum").Value = 3));
        Assert.Equal(3, effect.EndSpectrumCount);
    }

    [Fact]
    public void FadeEffectPanelSetsTheFadeInTime()
    {
        FadeEffectPanel editor = new FadeEffectPanel();
        Fade effect = new Fade(true, true, 0f, 0f);
        // The decimal 1.5m is exactly representable as a float, so comparing against 1.5f needs no
        // tolerance.
        Assert.Equal(1, Edit(editor, effect, () => Field<NumericUpDown>(editor, "nudarFadeInTime").Value = 1.5m));
        Assert.Equal(1.5f, effect.fadeIn);
    }

    [Fact]
    public void RotateEffectEditorSetsTheXSpeed()
    {
        RotateEffectEditor editor = new RotateEffectEditor();
        Rotate effect = new Rotate(0, 0, 0, 0, 0, 0);
        Assert.Equal(1, Edit(editor, effect, () =>
        {
            editor.xPerFrameTrackBar.Value = 5;
            // Setting a TrackBar's Value from code raises ValueChanged but not Scroll, so the
            // Scroll handler is invoked by hand to reach the code that writes xDegreesPerFrame.
            Call(editor, "xIncTrackBar_Scroll", editor.xPerFrameTrackBar, EventArgs.Empty);
        }));
        Assert.Equal(5, effect.xDegreesPerFrame);
    }

    [Fact]
    public void RotateToAngleEditorAddsWholeTurnsToTheFinalAngle()
    {
        RotateToAngleEditor editor = new RotateToAngleEditor();
        RotateToAngle effect = new RotateToAngle(0, 0, 0, 0, 0, 0);
        // Two whole turns on a final angle of 0 give 2 × 360 = 720 degrees.
        Assert.Equal(1, Edit(editor, effect, () => Field<NumericUpDown>(editor, "XEvolutionsNumericUpDown").Value = 2));
        Assert.Equal(720, effect.xDegreesFinal);
    }

    [Fact]
    public void ScaleTranslateEditorUnlocksTheSameSize()
    {
        ScaleTranslateEditor editor = new ScaleTranslateEditor();
        ScaleTranslate effect = new ScaleTranslate(1f, 1f, new Point(0, 0), 1f, 1f, new Point(0, 0), true, ScaleTranslate.ScaleTranslateRepeatType.None, 0);
        Assert.Equal(1, Edit(editor, effect, () =>
        {
            Field<CheckBox>(editor, "checkBoxSameSize").Checked = false;
            // Changing Checked from code raises no Click, so the Click handler is called directly.
            Call(editor, "checkBoxSameSize_Click", editor, EventArgs.Empty);
        }));
        Assert.False(effect.keepSameSize);
    }

    [Fact]
    public void ScaleTranslateEditorSetsTheRepeatTypeAndInterval()
    {
        ScaleTranslateEditor editor = new ScaleTranslateEditor();
        ScaleTranslate effect = new ScaleTranslate(1f, 1f, new Point(0, 0), 1f, 1f, new Point(0, 0), true, ScaleTranslate.ScaleTranslateRepeatType.None, 0);
        // Two controls are changed and each raises its own Changed, hence 2.
        Assert.Equal(2, Edit(editor, effect, () =>
        {
            // The index is the enum's numeric value, so this relies on the combo box listing its
            // items in the enum's order.
            Field<ComboBox>(editor, "comboBoxRepeats").SelectedIndex = (int)ScaleTranslate.ScaleTranslateRepeatType.Frames;
            Field<NumericUpDown>(editor, "numericUpDownRepeatValue").Value = 5;
        }));
        Assert.Equal(ScaleTranslate.ScaleTranslateRepeatType.Frames, effect.repeatType);
        Assert.Equal(5, effect.repeatValue);
    }

    [Fact]
    public void DrawEffectPanelSetsTheStartHold()
    {
        DrawEffectPanel editor = new DrawEffectPanel();
        Draw effect = new Draw(Draw.DrawModes.DrawFromStart, true, 0f, true, 0f);
        Assert.Equal(1, Edit(editor, effect, () => Field<NumericUpDown>(editor, "nu_ldrawstart").Value = 2.5m));
        Assert.Equal(2.5f, effect.StartHold);
    }

    [Fact]
    public void DrawEffectPanelShowsAFractionHoldInPercentAndTakesTheHoldOfTheChosenUnit()
    {
        DrawEffectPanel editor = new DrawEffectPanel();
        // StartHoldByTime is false with a hold of 0.25, so the hold loads as a fraction and should
        // show as 25 percent.
        Draw effect = new Draw(Draw.DrawModes.DrawFromStart, false, 0.25f, true, 0f);
        Assert.Equal(1, Edit(editor, effect, () =>
        {
            // A fraction loads into the percent box, which alone is enabled.
            Assert.True(Field<RadioButton>(editor, "rb_ldrawstart_p").Checked);
            Assert.False(Field<NumericUpDown>(editor, "nu_ldrawstart").Enabled);
            Assert.Equal(25m, Field<NumericUpDown>(editor, "nu_ldrawstart_p").Value);
            // Seconds take the hold from the seconds box, not the fraction read as seconds.
            Field<RadioButton>(editor, "cb_ldrawfstart").Checked = true;
        }));
        Assert.True(effect.StartHoldByTime);
        // The seconds box was never set, so the hold is 0; a value of 0.25 here would mean the
        // fraction was carried over as seconds.
        Assert.Equal(0f, effect.StartHold);
    }

    [Fact]
    public void StrobeEditorSetsTheFlashCount()
    {
        StrobeEditor editor = new StrobeEditor();
        Strobe effect = new Strobe(true, 60, 0.1, 1);
        Assert.Equal(1, Edit(editor, effect, () => Field<NumericUpDown>(editor, "numericUpDownFlashCount").Value = 4));
        Assert.Equal(4, effect.FlashCount);
    }

    [Fact]
    public void WavesEditorSetsTheXAmplitudeAndShowsTheStoredValues()
    {
        WavesEditorForm editor = new WavesEditorForm();
        // All nine arguments differ, so each stored value can be told apart on the controls and in
        // the effect.
        Waves effect = new Waves(1, 2, 3, 4, 5, 6, 7, 8, 9);
        Assert.Equal(1, Edit(editor, effect, () =>
        {
            // Binding loaded the stored values without writing them back.
            Assert.Equal(8m, Field<NumericUpDown>(editor, "yPhaseSpeed").Value);
            Field<NumericUpDown>(editor, "xAmplitude").Value = 7;
        }));
        Assert.Equal(7, effect.xAmplitude);
        // yFrequency still holds its constructed 4, which shows the edit wrote xAmplitude alone.
        Assert.Equal(4, effect.yFrequency);
    }
}
