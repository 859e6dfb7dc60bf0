/*
 * Edits a Rotate effect with six track bars: a per-frame increment and a starting offset for each
 * of the x, y and z axes, each paired with a label showing its number. Setting Effect copies the
 * effect's six values into the bars and labels. Each Scroll handler writes one bar back into that
 * same effect object, refreshes its label, has the parent element rebuild its marker bitmap and
 * then raises OnChanged. Host has to be set before the user scrolls, because every handler calls
 * into parentElement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Spaghetti.Effects;
using Spaghetti.Projects;

internal class RotateEffectEditor : BaseForm, IEffectEditor
{
    /// <summary>
    /// The effect under edit. The handlers change its fields in place, so the object handed to the
    /// Effect setter is the one that changes.
    /// </summary>
    private Rotate currentEffect;
    /// <summary>
    /// Set only by Host; each Scroll handler calls CreateMarkerBitmap on it.
    /// </summary>
    private EffectsElementBase parentElement;
    private System.ComponentModel.IContainer components = null;
    private Label zOffsetLabel;
    public TrackBar zOffsetTrackBar;
    private Label yOffsetLabel;
    public TrackBar yOffsetTrackBar;
    private Label label1;
    public TrackBar yPerFrameTrackBar;
    private Label label2;
    public TrackBar xPerFrameTrackBar;
    private Label label3;
    public TrackBar zPerFrameTrackBar;
    private Label xOffsetLabel;
    private Label xDegreesPerFrameLabel;
    public TrackBar xOffsetTrackBar;
    private Label label4;
    private Label label5;
    private Label label6;
    private Label yIncLabel;
    private Label zIncLabel;

    public RotateEffectEditor()
    {
        InitializeComponent();
        // A zero effect lets the scroll handlers run before Effect is assigned;
        // parentElement still has to be set through Host first.
        this.currentEffect = new Spaghetti.Effects.Rotate(0,0,0,0,0,0);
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
            // A null value is ignored, which keeps the previous effect and control positions.
            // Offsets must lie in -180..180 and increments in -30..30, since TrackBar.Value throws
            // for values outside Minimum..Maximum.
            if (value != null)
            {
                this.currentEffect = value as Rotate;
                this.xDegreesPerFrameLabel.Text = this.currentEffect.xDegreesPerFrame.ToString();
                this.xOffsetTrackBar.Value = this.currentEffect.xDegreesOffset;
                this.xOffsetLabel.Text = this.currentEffect.xDegreesOffset.ToString();
                this.xPerFrameTrackBar.Value = this.currentEffect.xDegreesPerFrame;
                this.yOffsetLabel.Text = this.currentEffect.yDegreesOffset.ToString();
                // Assigning Value from code does not raise Scroll, so loading an effect neither
                // rebuilds the marker nor raises Changed.
                this.yPerFrameTrackBar.Value = this.currentEffect.yDegreesPerFrame;
                this.yIncLabel.Text = this.currentEffect.yDegreesPerFrame.ToString();
                this.yOffsetTrackBar.Value = this.currentEffect.yDegreesOffset;
                this.zPerFrameTrackBar.Value = this.currentEffect.zDegreesPerFrame;
                this.zIncLabel.Text = this.currentEffect.zDegreesPerFrame.ToString();
                this.zOffsetTrackBar.Value = this.currentEffect.zDegreesOffset;
                this.zOffsetLabel.Text = this.currentEffect.zDegreesOffset.ToString();
            }
        }
    }

    [System.ComponentModel.Browsable(false)]
    public EffectsElementHost Host
    {
        set
        {
            // The as-cast yields null when the host's Element is not an EffectsElementBase.
            this.parentElement = value.Element as EffectsElementBase;
        }
    }

    /// <summary>
    /// Wired to xPerFrameTrackBar. Like the other five handlers, it updates the label, the effect
    /// field and the marker before raising OnChanged, so listeners see the new value.
    /// </summary>
    private void xIncTrackBar_Scroll(object sender, EventArgs e)
    {
        this.xDegreesPerFrameLabel.Text = this.xPerFrameTrackBar.Value.ToString();
        this.currentEffect.xDegreesPerFrame = this.xPerFrameTrackBar.Value;
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    private void xOffsetTrackBar_Scroll(object sender, EventArgs e)
    {
        this.xOffsetLabel.Text = this.xOffsetTrackBar.Value.ToString();
        this.currentEffect.xDegreesOffset = this.xOffsetTrackBar.Value;
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    private void yIncTrackBar_Scroll(object sender, EventArgs e)
    {
        this.yIncLabel.Text = this.yPerFrameTrackBar.Value.ToString();
        this.currentEffect.yDegreesPerFrame = this.yPerFrameTrackBar.Value;
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    private void yOffsetTrackBar_Scroll(object sender, EventArgs e)
    {
        this.yOffsetLabel.Text = this.yOffsetTrackBar.Value.ToString();
        this.currentEffect.yDegreesOffset = this.yOffsetTrackBar.Value;
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    private void zIncTrackBar_Scroll(object sender, EventArgs e)
    {
        this.zIncLabel.Text = this.zPerFrameTrackBar.Value.ToString();
        this.currentEffect.zDegreesPerFrame = this.zPerFrameTrackBar.Value;
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    private void zOffsetTrackBar_Scroll(object sender, EventArgs e)
    {
        this.zOffsetLabel.Text = this.zOffsetTrackBar.Value.ToString();
        this.currentEffect.zDegreesOffset = this.zOffsetTrackBar.Value;
        this.parentElement.CreateMarkerBitmap();
        this.OnChanged();
    }

    /// <summary>
    /// Disposes the component container only on an explicit Dispose, then hands off to the base
    /// form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls and applies layout and text from resources keyed by control name. Offset
    /// bars span -180..180 with a tick every 10, and increment bars span -30..30 with a tick every
    /// 2. The y and z per-frame bars are wired to the yInc and zInc handlers.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RotateEffectEditor));
        this.zOffsetLabel = new Label();
        this.zOffsetTrackBar = new TrackBar();
        this.yOffsetLabel = new Label();
        this.yOffsetTrackBar = new TrackBar();
        this.label1 = new Label();
        this.yPerFrameTrackBar = new TrackBar();
        this.label2 = new Label();
        this.xPerFrameTrackBar = new TrackBar();
        this.label3 = new Label();
        this.zPerFrameTrackBar = new TrackBar();
        this.xOffsetLabel = new Label();
        this.xDegreesPerFrameLabel = new Label();
        this.xOffsetTrackBar = new TrackBar();
        this.label4 = new Label();
        this.label5 = new Label();
        this.label6 = new Label();
        this.yIncLabel = new Label();
        this.zIncLabel = new Label();
        ((System.ComponentModel.ISupportInitialize)this.zOffsetTrackBar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.yOffsetTrackBar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.yPerFrameTrackBar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.xPerFrameTrackBar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.zPerFrameTrackBar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.xOffsetTrackBar).BeginInit();
        this.SuspendLayout();
        // zOffsetLabel
        this.zOffsetLabel.AccessibleDescription = null;
        this.zOffsetLabel.AccessibleName = null;
        resources.ApplyResources(this.zOffsetLabel, "zOffsetLabel");
        this.zOffsetLabel.BackColor = Color.AliceBlue;
        this.zOffsetLabel.BorderStyle = BorderStyle.FixedSingle;
        this.zOffsetLabel.Font = null;
        this.zOffsetLabel.ForeColor = Color.Black;
        this.zOffsetLabel.Name = "zOffsetLabel";
        // zOffsetTrackBar
        this.zOffsetTrackBar.AccessibleDescription = null;
        this.zOffsetTrackBar.AccessibleName = null;
        resources.ApplyResources(this.zOffsetTrackBar, "zOffsetTrackBar");
        this.zOffsetTrackBar.BackColor = Color.AliceBlue;
        this.zOffsetTrackBar.BackgroundImage = null;
        this.zOffsetTrackBar.Font = null;
        this.zOffsetTrackBar.Maximum = 180;
        this.zOffsetTrackBar.Minimum = -180;
        this.zOffsetTrackBar.Name = "zOffsetTrackBar";
        this.zOffsetTrackBar.TickFrequency = 10;
        this.zOffsetTrackBar.Scroll += new EventHandler(this.zOffsetTrackBar_Scroll);
        // yOffsetLabel
        this.yOffsetLabel.AccessibleDescription = null;
        this.yOffsetLabel.AccessibleName = null;
        resources.ApplyResources(this.yOffsetLabel, "yOffsetLabel");
        this.yOffsetLabel.BackColor = Color.AliceBlue;
        this.yOffsetLabel.BorderStyle = BorderStyle.FixedSingle;
        this.yOffsetLabel.Font = null;
        this.yOffsetLabel.ForeColor = Color.Black;
        this.yOffsetLabel.Name = "yOffsetLabel";
        // yOffsetTrackBar
        this.yOffsetTrackBar.AccessibleDescription = null;
        this.yOffsetTrackBar.AccessibleName = null;
        resources.ApplyResources(this.yOffsetTrackBar, "yOffsetTrackBar");
        this.yOffsetTrackBar.BackColor = Color.AliceBlue;
        this.yOffsetTrackBar.BackgroundImage = null;
        this.yOffsetTrackBar.Font = null;
        this.yOffsetTrackBar.Maximum = 180;
        this.yOffsetTrackBar.Minimum = -180;
        this.yOffsetTrackBar.Name = "yOffsetTrackBar";
        this.yOffsetTrackBar.TickFrequency = 10;
        this.yOffsetTrackBar.Scroll += new EventHandler(this.yOffsetTrackBar_Scroll);
        // label1
        this.label1.AccessibleDescription = null;
        this.label1.AccessibleName = null;
        resources.ApplyResources(this.label1, "label1");
        this.label1.BackColor = Color.AliceBlue;
        this.label1.Font = null;
        this.label1.Name = "label1";
        // yPerFrameTrackBar
        this.yPerFrameTrackBar.AccessibleDescription = null;
        this.yPerFrameTrackBar.AccessibleName = null;
        resources.ApplyResources(this.yPerFrameTrackBar, "yPerFrameTrackBar");
        this.yPerFrameTrackBar.BackColor = Color.AliceBlue;
        this.yPerFrameTrackBar.BackgroundImage = null;
        this.yPerFrameTrackBar.Font = null;
        this.yPerFrameTrackBar.Maximum = 30;
        this.yPerFrameTrackBar.Minimum = -30;
        this.yPerFrameTrackBar.Name = "yPerFrameTrackBar";
        this.yPerFrameTrackBar.TickFrequency = 2;
        this.yPerFrameTrackBar.Scroll += new EventHandler(this.yIncTrackBar_Scroll);
        // label2
        this.label2.AccessibleDescription = null;
        this.label2.AccessibleName = null;
        resources.ApplyResources(this.label2, "label2");
        this.label2.BackColor = Color.AliceBlue;
        this.label2.Font = null;
        this.label2.Name = "label2";
        // xPerFrameTrackBar
        this.xPerFrameTrackBar.AccessibleDescription = null;
        this.xPerFrameTrackBar.AccessibleName = null;
        resources.ApplyResources(this.xPerFrameTrackBar, "xPerFrameTrackBar");
        this.xPerFrameTrackBar.BackColor = Color.AliceBlue;
        this.xPerFrameTrackBar.BackgroundImage = null;
        this.xPerFrameTrackBar.Font = null;
        this.xPerFrameTrackBar.Maximum = 30;
        this.xPerFrameTrackBar.Minimum = -30;
        this.xPerFrameTrackBar.Name = "xPerFrameTrackBar";
        this.xPerFrameTrackBar.TickFrequency = 2;
        this.xPerFrameTrackBar.Scroll += new EventHandler(this.xIncTrackBar_Scroll);
        // label3
        this.label3.AccessibleDescription = null;
        this.label3.AccessibleName = null;
        resources.ApplyResources(this.label3, "label3");
        this.label3.BackColor = Color.AliceBlue;
        this.label3.Font = null;
        this.label3.Name = "label3";
        // zPerFrameTrackBar
        this.zPerFrameTrackBar.AccessibleDescription = null;
        this.zPerFrameTrackBar.AccessibleName = null;
        resources.ApplyResources(this.zPerFrameTrackBar, "zPerFrameTrackBar");
        this.zPerFrameTrackBar.BackColor = Color.AliceBlue;
        this.zPerFrameTrackBar.BackgroundImage = null;
        this.zPerFrameTrackBar.Font = null;
        this.zPerFrameTrackBar.Maximum = 30;
        this.zPerFrameTrackBar.Minimum = -30;
        this.zPerFrameTrackBar.Name = "zPerFrameTrackBar";
        this.zPerFrameTrackBar.TickFrequency = 2;
        this.zPerFrameTrackBar.Scroll += new EventHandler(this.zIncTrackBar_Scroll);
        // xOffsetLabel
        this.xOffsetLabel.AccessibleDescription = null;
        this.xOffsetLabel.AccessibleName = null;
        resources.ApplyResources(this.xOffsetLabel, "xOffsetLabel");
        this.xOffsetLabel.BackColor = Color.AliceBlue;
        this.xOffsetLabel.BorderStyle = BorderStyle.FixedSingle;
        this.xOffsetLabel.Font = null;
        this.xOffsetLabel.ForeColor = Color.Black;
        this.xOffsetLabel.Name = "xOffsetLabel";
        // xDegreesPerFrameLabel
        this.xDegreesPerFrameLabel.AccessibleDescription = null;
        this.xDegreesPerFrameLabel.AccessibleName = null;
        resources.ApplyResources(this.xDegreesPerFrameLabel, "xDegreesPerFrameLabel");
        this.xDegreesPerFrameLabel.BackColor = Color.AliceBlue;
        this.xDegreesPerFrameLabel.BorderStyle = BorderStyle.FixedSingle;
        this.xDegreesPerFrameLabel.Font = null;
        this.xDegreesPerFrameLabel.Name = "xDegreesPerFrameLabel";
        // xOffsetTrackBar
        this.xOffsetTrackBar.AccessibleDescription = null;
        this.xOffsetTrackBar.AccessibleName = null;
        resources.ApplyResources(this.xOffsetTrackBar, "xOffsetTrackBar");
        this.xOffsetTrackBar.BackColor = Color.AliceBlue;
        this.xOffsetTrackBar.BackgroundImage = null;
        this.xOffsetTrackBar.Font = null;
        this.xOffsetTrackBar.Maximum = 180;
        this.xOffsetTrackBar.Minimum = -180;
        this.xOffsetTrackBar.Name = "xOffsetTrackBar";
        this.xOffsetTrackBar.TickFrequency = 10;
        this.xOffsetTrackBar.Scroll += new EventHandler(this.xOffsetTrackBar_Scroll);
        // label4
        this.label4.AccessibleDescription = null;
        this.label4.AccessibleName = null;
        resources.ApplyResources(this.label4, "label4");
        this.label4.BackColor = Color.AliceBlue;
        this.label4.Font = null;
        this.label4.Name = "label4";
        // label5
        this.label5.AccessibleDescription = null;
        this.label5.AccessibleName = null;
        resources.ApplyResources(this.label5, "label5");
        this.label5.BackColor = Color.AliceBlue;
        this.label5.Font = null;
        this.label5.Name = "label5";
        // label6
        this.label6.AccessibleDescription = null;
        this.label6.AccessibleName = null;
        resources.ApplyResources(this.label6, "label6");
        this.label6.BackColor = Color.AliceBlue;
        this.label6.Font = null;
        this.label6.Name = "label6";
        // yIncLabel
        this.yIncLabel.AccessibleDescription = null;
        this.yIncLabel.AccessibleName = null;
        resources.ApplyResources(this.yIncLabel, "yIncLabel");
        this.yIncLabel.BackColor = Color.AliceBlue;
        this.yIncLabel.BorderStyle = BorderStyle.FixedSingle;
        this.yIncLabel.Font = null;
        this.yIncLabel.Name = "yIncLabel";
        // zIncLabel
        this.zIncLabel.AccessibleDescription = null;
        this.zIncLabel.AccessibleName = null;
        resources.ApplyResources(this.zIncLabel, "zIncLabel");
        this.zIncLabel.BackColor = Color.AliceBlue;
        this.zIncLabel.BorderStyle = BorderStyle.FixedSingle;
        this.zIncLabel.Font = null;
        this.zIncLabel.Name = "zIncLabel";
        // RotateEffectEditor
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.AliceBlue;
        this.BackgroundImage = null;
        this.Controls.Add(this.yIncLabel);
        this.Controls.Add(this.zIncLabel);
        this.Controls.Add(this.zOffsetLabel);
        this.Controls.Add(this.zOffsetTrackBar);
        this.Controls.Add(this.yOffsetLabel);
        this.Controls.Add(this.yOffsetTrackBar);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.yPerFrameTrackBar);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.xPerFrameTrackBar);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.zPerFrameTrackBar);
        this.Controls.Add(this.xOffsetLabel);
        this.Controls.Add(this.xDegreesPerFrameLabel);
        this.Controls.Add(this.xOffsetTrackBar);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.label6);
        this.Font = null;
        this.Name = "RotateEffectEditor";
        ((System.ComponentModel.ISupportInitialize)this.zOffsetTrackBar).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.yOffsetTrackBar).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.yPerFrameTrackBar).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.xPerFrameTrackBar).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.zPerFrameTrackBar).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.xOffsetTrackBar).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
