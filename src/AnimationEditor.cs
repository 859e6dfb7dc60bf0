/*
 * Edits how an Animation element plays its ILDA frames. BoundElement loads the element's
 * IldaSource into three spin boxes, four mode radio buttons and two frame previews, and each
 * control's handler then writes the user's change back into the source and redraws the animation's
 * marker bitmap. Spin boxes show frames 1-based, while the source stores 0-based indices. In
 * frame-based mode with a nonzero repeat count, the end time is recomputed from the frame count
 * and the change is rejected if it would run past the next element on the layer or the project's
 * end. Handlers are detached whenever values are set from code, and every handled change ends in
 * OnChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Spaghetti.Effects;
using Spaghetti.Projects;
using Spaghetti.Properties;

/// <summary>
/// The mode, start frame, end frame and repeat count shown here mirror fields of the bound
/// IldaSource, which the handlers update directly.
/// </summary>
internal class AnimationEditor : BaseForm
{
    /// <summary>
    /// The bound element, cast from EffectsElementHost.Element; handlers update its EndTime and
    /// marker bitmap.
    /// </summary>
    private Animation _animation;
    /// <summary>
    /// The animation's frame source: mode, 0-based first and last frame indices, repeat count, and
    /// a Morph object that the mode handlers here create only in Morph mode.
    /// </summary>
    private IldaSource _source;
    /// <summary>
    /// Timeline of the bound host; its owner layer and project give the time limit for frame-based
    /// end times.
    /// </summary>
    private Timeline _timeline;
    private Layer _layer;
    private IContainer components;
    private Label labelMode;
    private RadioButton radioButtonFixedDuration;
    private RadioButton radioButtonFixedSpeed;
    private Label labelStartFrame;
    private NumericUpDown numericUpDownAnimationStart;
    private NumericUpDown numericUpDownAnimationEnd;
    private NumericUpDown numericUpDownRepeat;
    private FileNode panelStartFrame;
    private FileNode panelEndFrame;
    private RadioButton radioButtonCurve;
    private Label labelEndFrame;
    private RadioButton radioButtonMultiMorph;
    private Panel panelStart;
    private Panel panelStartValue;
    private Panel panelMode;
    private Panel panelEnd;
    private Panel panelEndValue;
    private Label labelThumbnail;

    public AnimationEditor()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Hidden from the designer's property grid. It is write-only and loads the editor for one
    /// element.
    /// </summary>
    [Browsable(false)]
    public EffectsElementHost BoundElement
    {
        set
        {
            _animation = value.Element as Animation;
            _source = _animation.FrameSource as IldaSource;

            // Handlers are detached before loading, so setting Maximum, Value and Checked below
            // does not write back into the source. Otherwise the curve handler would replace the
            // stored Morph with a new one, and the fixed-speed handler would reset the repeat
            // count to 0.
            numericUpDownAnimationStart.ValueChanged -= NumericUpDownAnimationStart_ValueChanged;
            numericUpDownAnimationEnd.ValueChanged -= NumericUpDownAnimationEnd_ValueChanged;
            radioButtonFixedSpeed.CheckedChanged -= radioButtonFixedSpeed_CheckedChanged;
            radioButtonFixedDuration.CheckedChanged -= radioButtonFixedDuration_CheckedChanged;
            radioButtonCurve.CheckedChanged -= radioButtonCurve_CheckedChanged;
            radioButtonMultiMorph.CheckedChanged -= radioButtonMultiMorph_CheckedChanged;
            numericUpDownRepeat.ValueChanged -= numericUpDownValueRepeat_ValueChanged;

            _timeline = value.Timeline;
            _layer = _timeline.OwnerLayer;
            // Maximum is set before Value because NumericUpDown rejects a Value outside
            // Minimum..Maximum. The end box uses the morph target file's strip count when a morph
            // with a file exists.
            numericUpDownAnimationStart.Maximum = _source.IldaFile.StripCount;
            numericUpDownAnimationEnd.Maximum = _source.Morph == null || _source.Morph.IldaFile == null
                ? _source.IldaFile.StripCount : _source.Morph.IldaFile.StripCount;

            // Stored index 0 shows as 1.
            numericUpDownAnimationStart.Value = (_source.FirstIldaFrame + 1);

            if (_source.Morph == null)
            {
                numericUpDownAnimationEnd.Value = (_source.LastIldaFrame + 1);
            }
            else
            {
                // With a morph, the end frame is the morph's end frame number within its own file,
                // not LastIldaFrame.
                numericUpDownAnimationEnd.Value = _source.Morph.EndFrameNumber + 1;
            }

            bool isCurve = _source.Mode == AnimationModes.Morph;

            // Dropping a file on either preview is enabled only in Morph mode.
            panelStartFrame.AllowDrop = panelEndFrame.AllowDrop = isCurve;

            // The repeat box is given a neutral value first, then set from the source further down.
            // This comes after the mode switch has set its minimum, so a stored 0 is accepted in
            // fixed-speed mode.
            numericUpDownRepeat.Value = 1;

            // Checks the radio button for the stored mode. It sets the repeat floor to 0 for
            // frame-based mode, where 0 means no fixed end time, and to 1 for time-based mode.
            switch (_source.Mode)
            {
                case AnimationModes.FrameBased:
                    radioButtonFixedSpeed.Checked = true;
                    numericUpDownRepeat.Minimum = 0;
                    break;

                case AnimationModes.TimeBased:
                    radioButtonFixedDuration.Checked = true;
                    numericUpDownRepeat.Minimum = 1;
                    break;

                case AnimationModes.Morph:
                    radioButtonCurve.Checked = true;
                    break;

                case AnimationModes.MultiMorph:
                    radioButtonMultiMorph.Checked = true;
                    break;

                default:
                    break;
            }

            UpdateLabel(_source.Mode);

            panelEndFrame.Visible = true;
            labelEndFrame.Visible = true;
            numericUpDownAnimationEnd.Visible = true;
            numericUpDownRepeat.Visible = true;
            // The stored repeat count is applied only after the mode switch has set the minimum
            // for frame-based and time-based modes.
            numericUpDownRepeat.Value = _source.RepeatValue;

            // Reattached only after every value is in place, so user edits from now on reach the
            // source.
            numericUpDownAnimationStart.ValueChanged += NumericUpDownAnimationStart_ValueChanged;
            numericUpDownAnimationEnd.ValueChanged += NumericUpDownAnimationEnd_ValueChanged;
            numericUpDownRepeat.ValueChanged += numericUpDownValueRepeat_ValueChanged;
            radioButtonFixedSpeed.CheckedChanged += radioButtonFixedSpeed_CheckedChanged;
            radioButtonFixedDuration.CheckedChanged += radioButtonFixedDuration_CheckedChanged;
            radioButtonCurve.CheckedChanged += radioButtonCurve_CheckedChanged;
            radioButtonMultiMorph.CheckedChanged += radioButtonMultiMorph_CheckedChanged;

            // Previews select 0-based indices. The end preview shows the morph's file when a morph
            // exists, and otherwise the same file as the start.
            panelStartFrame.IldaFile = _source.IldaFile;
            panelStartFrame.SelectedIldaFrameIndex = _source.FirstIldaFrame;

            if (_source.Morph != null)
            {
                panelEndFrame.IldaFile = _source.Morph.IldaFile;
                panelEndFrame.SelectedIldaFrameIndex = _source.Morph.EndFrameNumber;
            }
            else
            {
                panelEndFrame.IldaFile = _source.IldaFile;
                panelEndFrame.SelectedIldaFrameIndex = _source.LastIldaFrame;
            }
        }
    }

    /// <summary>
    /// Applies a new start frame according to the current mode and reports the change.
    /// </summary>
    private void NumericUpDownAnimationStart_ValueChanged(object sender, EventArgs e)
    {
        // Keeps the start preview on the chosen frame; for example, box value 5 selects index 4.
        panelStartFrame.SelectedIldaFrameIndex = (int)numericUpDownAnimationStart.Value - 1;

        switch (_source.Mode)
        {
            case AnimationModes.FrameBased:
                // A repeat count of 0 means the end time is not derived from the frame count, so
                // only the index changes.
                if (_source.RepeatValue == 0)
                {
                    _source.FirstIldaFrame = (int)numericUpDownAnimationStart.Value - 1;
                    _animation.CreateMarkerBitmap();
                }
                else
                {
                    // The old index is kept so the change can be undone if the new length no
                    // longer fits.
                    int firstFrame = _source.FirstIldaFrame;
                    _source.FirstIldaFrame = (int)numericUpDownAnimationStart.Value - 1;

                    // The limit is the project's duration. If another element follows the
                    // animation's start on this layer, that element's start time is the limit
                    // instead.
                    int timelimit = _timeline.OwnerLayer.Project.Duration;

                    var element = _timeline.OwnerLayer.GetElementAfter(_animation.StartTime);
                    if (element != null)
                    {
                        timelimit = element.StartTime;
                    }

                    // Length is frames times repeats. For example, RepeatValue 2 with TotalFrames
                    // 30 gives 60, so total is StartTime plus the int-truncated product 60 ×
                    // TimeUnit, passed through Timing.Round.
                    int number = _source.RepeatValue * _source.TotalFrames;

                    int total = Timing.Round(_animation.StartTime + (int)(number * Timing.TimeUnit));

                    // Too long: both the box and the source index are restored, with the handler
                    // detached so this does not re-run. OnChanged is still raised below.
                    if (total > timelimit)
                    {
                        numericUpDownAnimationStart.ValueChanged -= NumericUpDownAnimationStart_ValueChanged;
                        numericUpDownAnimationStart.Value = firstFrame + 1;
                        numericUpDownAnimationStart.ValueChanged += NumericUpDownAnimationStart_ValueChanged;
                        _source.FirstIldaFrame = firstFrame;
                    }
                    else
                    {
                        // It fits, so the element's end time grows or shrinks to the new length.
                        _animation.EndTime = total;
                        _animation.CreateMarkerBitmap();
                    }
                }

                break;

            case AnimationModes.TimeBased:
                _source.FirstIldaFrame = (int)numericUpDownAnimationStart.Value - 1;
                _animation.CreateMarkerBitmap();
                break;

            case AnimationModes.Morph:
                int frameNumber = (int)numericUpDownAnimationStart.Value - 1;
                _source.FirstIldaFrame = frameNumber;
                // The morph keeps the start strip itself rather than its index, so the strip is
                // fetched again from the source file whenever the index changes.
                _source.Morph.StartFrame = _source.IldaFile.Strips[frameNumber];

                _animation.CreateMarkerBitmap();

                break;

            case AnimationModes.MultiMorph:
                _source.FirstIldaFrame = (int)numericUpDownAnimationStart.Value - 1;
                _animation.CreateMarkerBitmap();
                break;

            default:
                break;
        }

        // Raised for every mode, including a rejected frame-based change.
        OnChanged();
    }

    /// <summary>
    /// Counterpart of the start handler for the last frame. Frame-based mode with repeats
    /// recomputes EndTime and reverts the box if it would pass the limit. Morph mode sets the
    /// morph's end frame number instead of LastIldaFrame.
    /// </summary>
    private void NumericUpDownAnimationEnd_ValueChanged(object sender, EventArgs e)
    {
        panelEndFrame.SelectedIldaFrameIndex = (int)numericUpDownAnimationEnd.Value - 1;

        switch (_source.Mode)
        {
            case AnimationModes.FrameBased:
                if (_source.RepeatValue == 0)
                {
                    _source.LastIldaFrame = (int)numericUpDownAnimationEnd.Value - 1;
                    _animation.CreateMarkerBitmap();
                }
                else
                {
                    int lastFrame = _source.LastIldaFrame;
                    _source.LastIldaFrame = (int)numericUpDownAnimationEnd.Value - 1;

                    int timelimit = _timeline.OwnerLayer.Project.Duration;

                    var element = _timeline.OwnerLayer.GetElementAfter(_animation.StartTime);
                    if (element != null)
                    {
                        timelimit = element.StartTime;
                    }

                    // Same limit and length calculation as the start handler, made with the new
                    // LastIldaFrame already stored.
                    int number = _source.RepeatValue * _source.TotalFrames;

                    int total = Timing.Round(_animation.StartTime + (int)(number * Timing.TimeUnit));

                    if (total > timelimit)
                    {
                        numericUpDownAnimationEnd.ValueChanged -= NumericUpDownAnimationEnd_ValueChanged;
                        numericUpDownAnimationEnd.Value = lastFrame + 1;
                        numericUpDownAnimationEnd.ValueChanged += NumericUpDownAnimationEnd_ValueChanged;
                        _source.LastIldaFrame = lastFrame;
                    }
                    else
                    {
                        _animation.EndTime = total;
                        _animation.CreateMarkerBitmap();
                    }
                }

                break;

            case AnimationModes.TimeBased:
                _source.LastIldaFrame = (int)numericUpDownAnimationEnd.Value - 1;
                _animation.CreateMarkerBitmap();
                break;

            case AnimationModes.Morph:
                _source.Morph.EndFrameNumber = (int)numericUpDownAnimationEnd.Value - 1;
                _animation.CreateMarkerBitmap();
                break;

            case AnimationModes.MultiMorph:
                _source.LastIldaFrame = (int)numericUpDownAnimationEnd.Value - 1;
                _animation.CreateMarkerBitmap();
                break;

            default:
                break;
        }

        OnChanged();
    }

    /// <summary>
    /// Frame-based mode checks a positive count against the layer limit before storing it. A count
    /// of 0 is stored without touching EndTime or the bitmap. Other modes store the count directly
    /// and redraw.
    /// </summary>
    private void numericUpDownValueRepeat_ValueChanged(object sender, EventArgs e)
    {
        switch (_source.Mode)
        {
            case AnimationModes.FrameBased:
                if (numericUpDownRepeat.Value > 0)
                {
                    int timelimit = _timeline.OwnerLayer.Project.Duration;

                    var element = _timeline.OwnerLayer.GetElementAfter(_animation.StartTime);
                    if (element != null)
                    {
                        timelimit = element.StartTime;
                    }

                    // For example, 3 repeats over 20 frames give 60 frames from StartTime.
                    int number = (int)numericUpDownRepeat.Value * _source.TotalFrames;
                    int total = Timing.Round(_animation.StartTime + (int)(number * Timing.TimeUnit));

                    if (total > timelimit)
                    {
                        // On overflow, the box reverts to the stored count, which has not been
                        // changed. The handler is detached meanwhile.
                        numericUpDownRepeat.ValueChanged -= numericUpDownValueRepeat_ValueChanged;
                        numericUpDownRepeat.Value = _source.RepeatValue;
                        numericUpDownRepeat.ValueChanged += numericUpDownValueRepeat_ValueChanged;
                    }
                    else
                    {
                        _source.RepeatValue = (int)numericUpDownRepeat.Value;
                        _animation.EndTime = total;
                        _animation.CreateMarkerBitmap();
                    }
                }
                else
                {
                    _source.RepeatValue = 0;
                }
                break;

            default:
                _source.RepeatValue = (int)numericUpDownRepeat.Value;
                _animation.CreateMarkerBitmap();
                break;
        }

        OnChanged();
    }

    /// <summary>
    /// Takes the end preview's current file as the morph's target. It resets the end box to frame 1
    /// of that file and relies on _source.Morph existing, which among these modes only Morph mode
    /// provides.
    /// </summary>
    private void panelEndFrame_IldaFrameChanged(object sender, EventArgs e)
    {
        numericUpDownAnimationEnd.ValueChanged -= NumericUpDownAnimationEnd_ValueChanged;
        // The range is set before Value, so 1 is within range for a file with at least one strip.
        numericUpDownAnimationEnd.Minimum = 1;
        numericUpDownAnimationEnd.Maximum = panelEndFrame.IldaFile.StripCount;
        numericUpDownAnimationEnd.Value = 1;
        numericUpDownAnimationEnd.ValueChanged += NumericUpDownAnimationEnd_ValueChanged;

        _source.Morph.IldaFile = panelEndFrame.IldaFile;

        _animation.CreateMarkerBitmap();

        OnChanged();
    }

    /// <summary>
    /// A radio button's CheckedChanged fires both when it becomes checked and when it becomes
    /// unchecked. So each mode handler changes the source only when checked, yet raises OnChanged
    /// either way.
    /// </summary>
    private void radioButtonFixedSpeed_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonFixedSpeed.Checked)
        {
            panelEndFrame.Visible = true;
            labelEndFrame.Visible = true;
            numericUpDownAnimationEnd.Visible = true;
            numericUpDownRepeat.Visible = true;
            panelStartFrame.AllowDrop = panelEndFrame.AllowDrop = false;
            // Frame-based mode drops any morph and starts with repeat 0, which leaves EndTime
            // unchanged.
            _source.Mode = AnimationModes.FrameBased;
            _source.Morph = null;
            _source.RepeatValue = 0;

            // Minimum is lowered before Value is set to 0, since 0 would be out of range under a
            // minimum of 1.
            numericUpDownRepeat.Minimum = 0;
            numericUpDownRepeat.ValueChanged -= numericUpDownValueRepeat_ValueChanged;
            numericUpDownRepeat.Value = 0;
            numericUpDownRepeat.ValueChanged += numericUpDownValueRepeat_ValueChanged;

            _animation.CreateMarkerBitmap();
            UpdateLabel(AnimationModes.FrameBased);
        }
        OnChanged();
    }

    private void radioButtonFixedDuration_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonFixedDuration.Checked)
        {
            panelEndFrame.Visible = true;
            labelEndFrame.Visible = true;
            numericUpDownAnimationEnd.Visible = true;
            numericUpDownRepeat.Visible = true;

            panelStartFrame.AllowDrop = panelEndFrame.AllowDrop = false;
            _source.Mode = AnimationModes.TimeBased;
            _source.Morph = null;

            // Time-based mode needs at least one repeat. Value is raised to 1 before Minimum
            // becomes 1, so the minimum change does not clamp the value and raise ValueChanged
            // while the handler is attached.
            if (_source.RepeatValue == 0)
            {
                numericUpDownRepeat.ValueChanged -= numericUpDownValueRepeat_ValueChanged;
                numericUpDownRepeat.Value = 1;
                numericUpDownRepeat.ValueChanged += numericUpDownValueRepeat_ValueChanged;
                _source.RepeatValue = 1;
                _animation.CreateMarkerBitmap();
            }
            else
            {
                _animation.CreateMarkerBitmap();
            }

            numericUpDownRepeat.Minimum = 1;
            UpdateLabel(AnimationModes.TimeBased);
        }

        OnChanged();
    }

    private void radioButtonCurve_CheckedChanged(object sender, EventArgs e)
    {
        // Set on both check and uncheck, so leaving curve mode also disables drops.
        panelStartFrame.AllowDrop = panelEndFrame.AllowDrop = radioButtonCurve.Checked;

        if (radioButtonCurve.Checked)
        {
            panelEndFrame.Visible = true;
            labelEndFrame.Visible = true;
            numericUpDownAnimationEnd.Visible = true;

            _source.Mode = AnimationModes.Morph;
            // A fresh Morph starts from the strip at the current first index. It targets whatever
            // file the end preview shows, at the current last index.
            _source.Morph = new Morph();
            _source.Morph.StartFrame = _source.IldaFile.Strips[_source.FirstIldaFrame];
            _source.Morph.IldaFile = panelEndFrame.IldaFile;
            _source.Morph.EndFrameNumber = _source.LastIldaFrame;

            // Morph mode needs at least one repeat, so a stored 0 is raised to 1 before the
            // minimum changes.
            if (_source.RepeatValue == 0)
            {
                numericUpDownRepeat.ValueChanged -= numericUpDownValueRepeat_ValueChanged;
                numericUpDownRepeat.Value = 1;
                numericUpDownRepeat.ValueChanged += numericUpDownValueRepeat_ValueChanged;
                _source.RepeatValue = 1;
            }

            numericUpDownRepeat.Minimum = 1;
            _animation.CreateMarkerBitmap();

            UpdateLabel(AnimationModes.Morph);
        }

        OnChanged();
    }

    private void panelStartFrame_IldaFrameChanged(object sender, EventArgs e)
    {
        // Replacing the start file resets the start to its first strip and points the morph's
        // start strip at it. This needs _source.Morph to be set, as in Morph mode.
        StripSet ildaFile = panelStartFrame.IldaFile;
        _source.IldaFile = ildaFile;

        numericUpDownAnimationStart.ValueChanged -= NumericUpDownAnimationStart_ValueChanged;
        numericUpDownAnimationStart.Minimum = 1;
        numericUpDownAnimationStart.Maximum = ildaFile.StripCount;
        numericUpDownAnimationStart.Value = 1;
        numericUpDownAnimationStart.ValueChanged += NumericUpDownAnimationStart_ValueChanged;

        _source.FirstIldaFrame = 0;
        _source.Morph.StartFrame = _source.IldaFile.Strips[0];

        _animation.CreateMarkerBitmap();

        OnChanged();
    }

    private void radioButtonMultiMorph_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonMultiMorph.Checked)
        {
            panelEndFrame.Visible = true;
            labelEndFrame.Visible = true;
            numericUpDownAnimationEnd.Visible = true;
            numericUpDownRepeat.Visible = true;
            panelStartFrame.AllowDrop = panelEndFrame.AllowDrop = false;

            // Multi-morph mode, like fixed-speed and fixed-duration modes, drops any single Morph
            // and disables drops.
            _source.Mode = AnimationModes.MultiMorph;
            _source.Morph = null;

            if (_source.RepeatValue == 0)
            {
                numericUpDownRepeat.ValueChanged -= numericUpDownValueRepeat_ValueChanged;
                numericUpDownRepeat.Value = 1;
                numericUpDownRepeat.ValueChanged += numericUpDownValueRepeat_ValueChanged;
                _source.RepeatValue = 1;
            }

            numericUpDownRepeat.Minimum = 1;
            _animation.CreateMarkerBitmap();

            UpdateLabel(AnimationModes.MultiMorph);
        }

        OnChanged();
    }

    /// <summary>
    /// Reading Value makes NumericUpDown parse any typed text and raise ValueChanged if the number
    /// differs. Typed numbers therefore take effect on key release rather than only when focus
    /// leaves.
    /// </summary>
    private void numericUpDown_KeyUP(object sender, KeyEventArgs e)
    {
        NumericUpDown numUpDown = sender as NumericUpDown;

        if (numUpDown != null)
        {
            numUpDown.Value = numUpDown.Value;
            OnChanged();
        }
    }

    /// <summary>
    /// Sets each side panel's width to its preview's height, so the width follows the height as the
    /// form resizes.
    /// </summary>
    private void AnimationEditor_Resize(object sender, EventArgs e)
    {
        panelStart.Width = panelStartFrame.Height;
        panelEnd.Width = panelEndFrame.Height;
    }

    /// <summary>
    /// Builds the caption from a per-mode pair of resource strings around one shared StringTable
    /// entry; any other mode leaves the text unchanged.
    /// </summary>
    private void UpdateLabel(AnimationModes mode)
    {
        switch (mode)
        {
            case AnimationModes.FrameBased:
                labelThumbnail.Text = Resources.Text048 + StringTable.Get(18016) + Resources.Text047;
                break;

            case AnimationModes.TimeBased:
                labelThumbnail.Text = Resources.Text106 + StringTable.Get(18016) + Resources.Text105;
                break;

            case AnimationModes.Morph:
                labelThumbnail.Text = Resources.Text090 + StringTable.Get(18016) + Resources.Text089;
                break;

            case AnimationModes.MultiMorph:
                labelThumbnail.Text = Resources.Text062 + StringTable.Get(18016) + Resources.Text061;
                break;
        }
    }

    /// <summary>
    /// Disposes the designer container along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-style setup; control names and resource keys come from StringTable. Here only the
    /// end box, the radio buttons and the previews get change handlers; BoundElement attaches the
    /// start and repeat ValueChanged handlers. The repeat box allows up to 20000.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(AnimationEditor));
        labelMode = new Label();
        radioButtonFixedDuration = new RadioButton();
        radioButtonFixedSpeed = new RadioButton();
        labelStartFrame = new Label();
        numericUpDownAnimationStart = new NumericUpDown();
        numericUpDownAnimationEnd = new NumericUpDown();
        numericUpDownRepeat = new NumericUpDown();
        radioButtonCurve = new RadioButton();
        panelEndFrame = new FileNode();
        panelStartFrame = new FileNode();
        labelEndFrame = new Label();
        radioButtonMultiMorph = new RadioButton();
        panelStart = new Panel();
        panelStartValue = new Panel();
        panelMode = new Panel();
        panelEnd = new Panel();
        panelEndValue = new Panel();
        labelThumbnail = new Label();
        ((ISupportInitialize)numericUpDownAnimationStart).BeginInit();
        ((ISupportInitialize)numericUpDownAnimationEnd).BeginInit();
        ((ISupportInitialize)numericUpDownRepeat).BeginInit();
        panelStart.SuspendLayout();
        panelStartValue.SuspendLayout();
        panelMode.SuspendLayout();
        panelEnd.SuspendLayout();
        panelEndValue.SuspendLayout();
        SuspendLayout();

        resources.ApplyResources(labelMode, StringTable.Get(18027));
        labelMode.Name = StringTable.Get(18027);

        resources.ApplyResources(radioButtonFixedDuration, StringTable.Get(18327));
        radioButtonFixedDuration.Name = StringTable.Get(18327);
        radioButtonFixedDuration.UseVisualStyleBackColor = true;
        radioButtonFixedDuration.CheckedChanged += radioButtonFixedDuration_CheckedChanged;

        resources.ApplyResources(radioButtonFixedSpeed, StringTable.Get(18314));
        radioButtonFixedSpeed.Checked = true;
        radioButtonFixedSpeed.Name = StringTable.Get(18314);
        radioButtonFixedSpeed.TabStop = true;
        radioButtonFixedSpeed.UseVisualStyleBackColor = true;
        radioButtonFixedSpeed.CheckedChanged += radioButtonFixedSpeed_CheckedChanged;

        resources.ApplyResources(labelStartFrame, StringTable.Get(18364));
        labelStartFrame.Name = StringTable.Get(18364);

        resources.ApplyResources(numericUpDownAnimationStart, StringTable.Get(18348));
        numericUpDownAnimationStart.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        numericUpDownAnimationStart.Name = StringTable.Get(18348);
        numericUpDownAnimationStart.Value = new decimal(new int[] { 1, 0, 0, 0 });
        numericUpDownAnimationStart.KeyUp += numericUpDown_KeyUP;

        resources.ApplyResources(numericUpDownAnimationEnd, StringTable.Get(18371));
        numericUpDownAnimationEnd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        numericUpDownAnimationEnd.Name = StringTable.Get(18371);
        numericUpDownAnimationEnd.Value = new decimal(new int[] { 1, 0, 0, 0 });
        numericUpDownAnimationEnd.ValueChanged += NumericUpDownAnimationEnd_ValueChanged;
        numericUpDownAnimationEnd.KeyUp += numericUpDown_KeyUP;

        resources.ApplyResources(numericUpDownRepeat, StringTable.Get(18380));
        numericUpDownRepeat.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
        numericUpDownRepeat.Name = StringTable.Get(18380);
        numericUpDownRepeat.KeyUp += numericUpDown_KeyUP;

        resources.ApplyResources(radioButtonCurve, StringTable.Get(18431));
        radioButtonCurve.Name = StringTable.Get(18431);
        radioButtonCurve.UseVisualStyleBackColor = true;
        radioButtonCurve.CheckedChanged += radioButtonCurve_CheckedChanged;

        resources.ApplyResources(panelEndFrame, StringTable.Get(18414));
        panelEndFrame.AllowEditing = false;
        panelEndFrame.ShowGrid = false;
        panelEndFrame.ShowFrameNumber = false;
        panelEndFrame.ShowPoints = false;
        panelEndFrame.BackColor = System.Drawing.SystemColors.Control;
        panelEndFrame.ShowBlankedLines = false;
        panelEndFrame.ShowAxes = false;
        panelEndFrame.HighlightedPoint = 0;
        panelEndFrame.ShowColorBar = false;
        panelEndFrame.ShowBorder = true;
        panelEndFrame.IldaFile = null;
        panelEndFrame.Name = StringTable.Get(18414);
        panelEndFrame.SelectedIldaFrameIndex = 0;
        panelEndFrame.ScrollOffset = 0;
        panelEndFrame.IldaFrameChanged += panelEndFrame_IldaFrameChanged;

        resources.ApplyResources(panelStartFrame, StringTable.Get(18207));
        panelStartFrame.AllowEditing = false;
        panelStartFrame.ShowGrid = false;
        panelStartFrame.ShowFrameNumber = false;
        panelStartFrame.ShowPoints = false;
        panelStartFrame.BackColor = System.Drawing.SystemColors.Control;
        panelStartFrame.ShowBlankedLines = false;
        panelStartFrame.ShowAxes = false;
        panelStartFrame.HighlightedPoint = 0;
        panelStartFrame.ShowColorBar = false;
        panelStartFrame.ShowBorder = true;
        panelStartFrame.IldaFile = null;
        panelStartFrame.Name = StringTable.Get(18207);
        panelStartFrame.SelectedIldaFrameIndex = 0;
        panelStartFrame.ScrollOffset = 0;
        panelStartFrame.IldaFrameChanged += panelStartFrame_IldaFrameChanged;

        resources.ApplyResources(labelEndFrame, StringTable.Get(18190));
        labelEndFrame.Name = StringTable.Get(18190);

        resources.ApplyResources(radioButtonMultiMorph, StringTable.Get(18232));
        radioButtonMultiMorph.Name = StringTable.Get(18232);
        radioButtonMultiMorph.UseVisualStyleBackColor = true;
        radioButtonMultiMorph.CheckedChanged += radioButtonMultiMorph_CheckedChanged;

        resources.ApplyResources(panelStart, StringTable.Get(26236));
        panelStart.Controls.Add(panelStartFrame);
        panelStart.Controls.Add(panelStartValue);
        panelStart.Name = StringTable.Get(26236);

        resources.ApplyResources(panelStartValue, StringTable.Get(19211));
        panelStartValue.Controls.Add(numericUpDownAnimationStart);
        panelStartValue.Controls.Add(labelStartFrame);
        panelStartValue.Name = StringTable.Get(19211);

        resources.ApplyResources(panelMode, StringTable.Get(19392));
        panelMode.Controls.Add(radioButtonCurve);
        panelMode.Controls.Add(radioButtonFixedSpeed);
        panelMode.Controls.Add(radioButtonMultiMorph);
        panelMode.Controls.Add(radioButtonFixedDuration);
        panelMode.Controls.Add(labelMode);
        panelMode.Controls.Add(numericUpDownRepeat);
        panelMode.Name = StringTable.Get(19392);

        resources.ApplyResources(panelEnd, StringTable.Get(18258));
        panelEnd.Controls.Add(panelEndFrame);
        panelEnd.Controls.Add(panelEndValue);
        panelEnd.Name = StringTable.Get(18258);

        resources.ApplyResources(panelEndValue, StringTable.Get(18267));
        panelEndValue.Controls.Add(numericUpDownAnimationEnd);
        panelEndValue.Controls.Add(labelEndFrame);
        panelEndValue.Name = StringTable.Get(18267);

        resources.ApplyResources(labelThumbnail, StringTable.Get(30963));
        labelThumbnail.AutoEllipsis = true;
        labelThumbnail.Name = StringTable.Get(30963);

        resources.ApplyResources(this, StringTable.Get(26744));
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(labelThumbnail);
        Controls.Add(panelEnd);
        Controls.Add(panelMode);
        Controls.Add(panelStart);
        Name = StringTable.Get(18268);
        Resize += AnimationEditor_Resize;
        ((ISupportInitialize)numericUpDownAnimationStart).EndInit();
        ((ISupportInitialize)numericUpDownAnimationEnd).EndInit();
        ((ISupportInitialize)numericUpDownRepeat).EndInit();
        panelStart.ResumeLayout(false);
        panelStartValue.ResumeLayout(false);
        panelMode.ResumeLayout(false);
        panelMode.PerformLayout();
        panelEnd.ResumeLayout(false);
        panelEndValue.ResumeLayout(false);
        ResumeLayout(false);
    }
}
