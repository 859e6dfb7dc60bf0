/*
 * Edits a ScaleTranslate effect through two ZoomPad controls, one for the start center and x/y
 * scale and one for the end, plus a same-size checkbox and repeat type and interval settings.
 * During a drag the Moved handlers only mirror one pad onto the other when same-size is checked,
 * then raise OnChanged. The Released handlers write the pad's center and zoom into the effect and
 * rebuild the parent element's marker bitmap. Host must be set before the user interacts, since
 * those handlers call parentElement.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Spaghetti.Effects;
using Spaghetti.Projects;

internal class ScaleTranslateEditor : BaseForm, IEffectEditor
{
    private ScaleTranslate currentEffect;
    private EffectsElementBase parentElement;
    private System.ComponentModel.IContainer components = null;
    private Panel panelSettings;
    private CheckBox checkBoxSameSize;
    private ComboBox comboBoxRepeats;
    private Label labelRepeatValue;
    private NumericUpDown numericUpDownRepeatValue;
    private ZoomPad mainCenterControl;
    private ZoomPad endCenterControl;
    private Panel panelMain;
    private Label labelMain;
    private Panel panelEnd;
    private Label labelEnd;

    public ScaleTranslateEditor()
    {
        InitializeComponent();
        // Unit scales, centers at the origin, same-size on and no repeat. This matches the
        // checkbox's designer default of checked, and gives handlers an object to write into
        // before Effect is assigned.
        this.currentEffect = new Spaghetti.Effects.ScaleTranslate(1f, 1f, new Point(0, 0), 1f, 1f, new Point(0, 0), true, ScaleTranslate.ScaleTranslateRepeatType.None, 0);
    }

    [System.ComponentModel.Browsable(false)]
    public Effect Effect
    {
        get
        {
            return this.currentEffect;
        }
        set
        {
            if (value != null)
            {
                this.currentEffect = value as ScaleTranslate;
                this.mainCenterControl.SetView(this.currentEffect.startCenter, this.currentEffect.x1Scale, this.currentEffect.y1Scale);
                this.endCenterControl.SetView(this.currentEffect.endCenter, this.currentEffect.x2Scale, this.currentEffect.y2Scale);
                this.checkBoxSameSize.Checked = this.currentEffect.keepSameSize;
                // The enum's integer value doubles as the combo index, so the enum members and the
                // three resource items must stay in the same order. Because currentEffect is
                // already replaced, any SelectedIndexChanged this raises finds repeatType
                // unchanged and raises no OnChanged.
                this.comboBoxRepeats.SelectedIndex = (int)this.currentEffect.repeatType;
                if (this.currentEffect.repeatType == ScaleTranslate.ScaleTranslateRepeatType.None)
                {
                    this.numericUpDownRepeatValue.Visible = false;
                    this.labelRepeatValue.Visible = false;
                    return;
                }
                else
                {
                    this.numericUpDownRepeatValue.Visible = true;
                    this.labelRepeatValue.Visible = true;
                    if (this.currentEffect.repeatType == ScaleTranslate.ScaleTranslateRepeatType.Frames)
                    {
                        this.labelRepeatValue.Text = "IntervalInFrames";
                    }
                    else
                    {
                        this.labelRepeatValue.Text = "IntervalInMsec";
                    }
                    // Must lie within the number box's Minimum..Maximum or NumericUpDown throws.
                    // Any ValueChanged it raises matches repeatValue and does nothing.
                    this.numericUpDownRepeatValue.Value = this.currentEffect.repeatValue;
                }
            }
        }
    }

    [System.ComponentModel.Browsable(false)]
    public EffectsElementHost Host
    {
        set
        {
            this.parentElement = value.Element as EffectsElementBase;
        }
    }

    private void endCenterControl_Released(object sender, EventArgs e)
    {
        // Commits the end pad. With same-size checked, the start fields are overwritten from it,
        // so both ends of the effect stay equal.
        this.currentEffect.endCenter = this.endCenterControl.DataCenter;
        this.currentEffect.x2Scale = this.endCenterControl.ZoomX;
        this.currentEffect.y2Scale = this.endCenterControl.ZoomY;
        if (this.checkBoxSameSize.Checked)
        {
            this.currentEffect.startCenter = this.currentEffect.endCenter;
            this.currentEffect.x1Scale = this.currentEffect.x2Scale;
            this.currentEffect.y1Scale = this.currentEffect.y2Scale;
        }
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    private void mainCenterControl_Moved(object sender, EventArgs e)
    {
        // Only the other pad's view follows during a drag; the effect itself is written on
        // Released.
        if (this.checkBoxSameSize.Checked)
        {
            this.endCenterControl.SetView(this.mainCenterControl.DataCenter, this.mainCenterControl.ZoomX, this.mainCenterControl.ZoomY);
        }
        this.OnChanged();
    }

    private void endCenterControl_Moved(object sender, EventArgs e)
    {
        if (this.checkBoxSameSize.Checked)
        {
            this.mainCenterControl.SetView(this.endCenterControl.DataCenter, this.endCenterControl.ZoomX, this.endCenterControl.ZoomY);
        }
        this.OnChanged();
    }

    private void checkBoxSameSize_Click(object sender, EventArgs e)
    {
        this.currentEffect.keepSameSize = this.checkBoxSameSize.Checked;
        // Click fires after the box toggles, so Checked already holds the new state. Checking
        // copies start onto end, so start wins. Unchecking only records the flag, leaving both
        // ends equal until a pad is released.
        if (this.checkBoxSameSize.Checked)
        {
            this.endCenterControl.SetView(this.mainCenterControl.DataCenter, this.mainCenterControl.ZoomX, this.mainCenterControl.ZoomY);
            this.currentEffect.endCenter = this.currentEffect.startCenter;
            this.currentEffect.x2Scale = this.currentEffect.x1Scale;
            this.currentEffect.y2Scale = this.currentEffect.y1Scale;
            this.parentElement.CreateMarkerBitmap();
        }
        this.OnChanged();
    }

    private void mainCenterControl_Released(object sender, EventArgs e)
    {
        this.currentEffect.startCenter = this.mainCenterControl.DataCenter;
        this.currentEffect.x1Scale = this.mainCenterControl.ZoomX;
        this.currentEffect.y1Scale = this.mainCenterControl.ZoomY;
        if (this.checkBoxSameSize.Checked)
        {
            this.currentEffect.endCenter = this.currentEffect.startCenter;
            this.currentEffect.x2Scale = this.currentEffect.x1Scale;
            this.currentEffect.y2Scale = this.currentEffect.y1Scale;
        }
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    private void comboBoxRepeats_SelectedIndexChanged(object sender, EventArgs e)
    {
        // SelectedIndex is -1 when nothing is selected, which has no enum value to map to.
        if (this.comboBoxRepeats.SelectedIndex < 0)
        {
            return;
        }
        ScaleTranslate.ScaleTranslateRepeatType type = (ScaleTranslate.ScaleTranslateRepeatType)this.comboBoxRepeats.SelectedIndex;
        bool repeats = type != ScaleTranslate.ScaleTranslateRepeatType.None;
        this.numericUpDownRepeatValue.Visible = repeats;
        this.labelRepeatValue.Visible = repeats;
        this.labelRepeatValue.Text = type == ScaleTranslate.ScaleTranslateRepeatType.Frames ? "IntervalInFrames" : "IntervalInMsec";
        if (this.currentEffect.repeatType != type)
        {
            this.currentEffect.repeatType = type;
            // Switching from None to a repeat type picks up the number box's current value, since
            // ValueChanged does not fire if that value is unchanged. For example, None to Frames
            // with the box at 5 stores repeatValue 5.
            if (repeats)
            {
                this.currentEffect.repeatValue = (int)this.numericUpDownRepeatValue.Value;
            }
            this.parentElement.CreateMarkerBitmap();
            this.OnChanged();
        }
    }

    private void numericUpDownRepeatValue_ValueChanged(object sender, EventArgs e)
    {
        // The guard keeps reloads from the Effect setter from rebuilding the marker. The decimal
        // is truncated to int, so 2.9 would compare as 2.
        if (this.currentEffect.repeatValue != (int)this.numericUpDownRepeatValue.Value)
        {
            this.currentEffect.repeatValue = (int)this.numericUpDownRepeatValue.Value;
            this.parentElement.CreateMarkerBitmap();
            this.OnChanged();
        }
    }

    private void ScaleTranslateEditor_Resize(object sender, EventArgs e)
    {
        // Runs on every form Resize, sizing each panel's width from the current height of the pad
        // inside it.
        this.panelMain.Width = this.mainCenterControl.Height;
        this.panelEnd.Width = this.endCenterControl.Height;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The checkbox starts checked to match the constructor's keepSameSize. Each pad wires Moved
    /// for live mirroring and Released for committing, and the three repeat choices come from
    /// resources.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScaleTranslateEditor));
        this.panelSettings = new Panel();
        this.labelRepeatValue = new Label();
        this.numericUpDownRepeatValue = new NumericUpDown();
        this.comboBoxRepeats = new ComboBox();
        this.checkBoxSameSize = new CheckBox();
        this.mainCenterControl = new ZoomPad();
        this.endCenterControl = new ZoomPad();
        this.panelMain = new Panel();
        this.labelMain = new Label();
        this.panelEnd = new Panel();
        this.labelEnd = new Label();
        this.panelSettings.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownRepeatValue).BeginInit();
        this.panelMain.SuspendLayout();
        this.panelEnd.SuspendLayout();
        this.SuspendLayout();
        // panelSettings
        this.panelSettings.BackColor = Color.AliceBlue;
        this.panelSettings.Controls.Add(this.labelRepeatValue);
        this.panelSettings.Controls.Add(this.numericUpDownRepeatValue);
        this.panelSettings.Controls.Add(this.comboBoxRepeats);
        this.panelSettings.Controls.Add(this.checkBoxSameSize);
        resources.ApplyResources(this.panelSettings, "panelSettings");
        this.panelSettings.Name = "panelSettings";
        // labelRepeatValue
        resources.ApplyResources(this.labelRepeatValue, "labelRepeatValue");
        this.labelRepeatValue.Name = "labelRepeatValue";
        // numericUpDownRepeatValue
        resources.ApplyResources(this.numericUpDownRepeatValue, "numericUpDownRepeatValue");
        this.numericUpDownRepeatValue.Name = "numericUpDownRepeatValue";
        this.numericUpDownRepeatValue.ValueChanged += new EventHandler(this.numericUpDownRepeatValue_ValueChanged);
        // comboBoxRepeats
        this.comboBoxRepeats.FormattingEnabled = true;
        this.comboBoxRepeats.Items.AddRange(new object[] {
            resources.GetString("comboBoxRepeats.Items"),
            resources.GetString("comboBoxRepeats.Items1"),
            resources.GetString("comboBoxRepeats.Items2")});
        resources.ApplyResources(this.comboBoxRepeats, "comboBoxRepeats");
        this.comboBoxRepeats.Name = "comboBoxRepeats";
        this.comboBoxRepeats.SelectedIndexChanged += new EventHandler(this.comboBoxRepeats_SelectedIndexChanged);
        // checkBoxSameSize
        this.checkBoxSameSize.Checked = true;
        this.checkBoxSameSize.CheckState = CheckState.Checked;
        resources.ApplyResources(this.checkBoxSameSize, "checkBoxSameSize");
        this.checkBoxSameSize.Name = "checkBoxSameSize";
        this.checkBoxSameSize.UseVisualStyleBackColor = true;
        this.checkBoxSameSize.Click += new EventHandler(this.checkBoxSameSize_Click);
        // mainCenterControl
        this.mainCenterControl.BackColor = Color.Black;
        resources.ApplyResources(this.mainCenterControl, "mainCenterControl");
        this.mainCenterControl.Name = "mainCenterControl";
        this.mainCenterControl.Moved += new EventHandler(this.mainCenterControl_Moved);
        this.mainCenterControl.Released += new EventHandler(this.mainCenterControl_Released);
        // endCenterControl
        this.endCenterControl.BackColor = Color.Black;
        resources.ApplyResources(this.endCenterControl, "endCenterControl");
        this.endCenterControl.Name = "endCenterControl";
        this.endCenterControl.Moved += new EventHandler(this.endCenterControl_Moved);
        this.endCenterControl.Released += new EventHandler(this.endCenterControl_Released);
        // panelMain
        this.panelMain.Controls.Add(this.mainCenterControl);
        this.panelMain.Controls.Add(this.labelMain);
        resources.ApplyResources(this.panelMain, "panelMain");
        this.panelMain.Name = "panelMain";
        // labelMain
        this.labelMain.BackColor = Color.White;
        this.labelMain.BorderStyle = BorderStyle.FixedSingle;
        resources.ApplyResources(this.labelMain, "labelMain");
        this.labelMain.ForeColor = Color.Black;
        this.labelMain.Name = "labelMain";
        // panelEnd
        this.panelEnd.Controls.Add(this.endCenterControl);
        this.panelEnd.Controls.Add(this.labelEnd);
        resources.ApplyResources(this.panelEnd, "panelEnd");
        this.panelEnd.Name = "panelEnd";
        // labelEnd
        this.labelEnd.BackColor = Color.White;
        this.labelEnd.BorderStyle = BorderStyle.FixedSingle;
        resources.ApplyResources(this.labelEnd, "labelEnd");
        this.labelEnd.ForeColor = Color.Black;
        this.labelEnd.Name = "labelEnd";
        // ScaleTranslateEditor
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.panelEnd);
        this.Controls.Add(this.panelSettings);
        this.Controls.Add(this.panelMain);
        this.Name = "ScaleTranslateEditor";
        this.Resize += new EventHandler(this.ScaleTranslateEditor_Resize);
        this.panelSettings.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)this.numericUpDownRepeatValue).EndInit();
        this.panelMain.ResumeLayout(false);
        this.panelEnd.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
