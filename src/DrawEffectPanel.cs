/*
 * Edits a Draw effect. Four mode buttons pick its draw mode. Separate start and end hold groups
 * each store a hold either in seconds or as a fraction, which the user enters as a percent. The
 * Effect setter loads the effect into the controls with their handlers detached. Each handler then
 * writes one value back to the effect, rebuilds the marker bitmap of the element given through
 * Host, and calls OnChanged. Both Host and Effect must be set before the user touches a control,
 * since every handler uses both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Spaghetti.Effects;
using Spaghetti.Projects;

class DrawEffectPanel : BaseForm, IEffectEditor
{
    Draw draw;
    /// <summary>
    /// Element whose marker bitmap is rebuilt after every edit; it is set through Host.
    /// </summary>
    TimedElement draw_holder;

    IContainer components;
    GroupBox gb_drawmode;
    RadioButton rb_ldrawfend;
    RadioButton rb_lbypass_e;
    RadioButton rb_lbypass;
    RadioButton rb_ldrawfstart;
    GroupBox gb_starthold;
    NumericUpDown nu_ldrawstart;
    Label lbl_ldrawstart_p;
    NumericUpDown nu_ldrawstart_p;
    Label lbl_ldrawstart;
    RadioButton rb_ldrawstart_p;
    RadioButton cb_ldrawfstart;
    GroupBox gb_endhold;
    NumericUpDown nu_ldrawend;
    Label lbl_ldrawend_p;
    NumericUpDown nu_ldrawend_p;
    Label lbl_ldrawend;
    RadioButton rb_ldrawend_p;
    RadioButton cb_ldrawfend;
    NumericUpDown nu_value;
    Label lbl_value;
    CheckBox cb_option;

    public DrawEffectPanel()
    {
        InitializeComponent();

        // Each mode button's Tag carries its Draw mode, which rb_CheckedChanged casts back. These
        // lines replace the empty-string Tag the designer assigns, so they must stay after
        // InitializeComponent.
        rb_ldrawfstart.Tag = Draw.DrawModes.DrawFromStart;
        rb_ldrawfend.Tag = Draw.DrawModes.DrawFromEnd;
        rb_lbypass.Tag = Draw.DrawModes.EraseFromStart;
        rb_lbypass_e.Tag = Draw.DrawModes.EraseFromEnd;
    }
    [Browsable(false)]
    public EffectsElementHost Host { set { draw_holder = value.Element; } }

    [Browsable(false)]
    public Spaghetti.Effects.Effect Effect //Property for setting the effect object that this panel needs to manipulate
    {
        get { return draw; }
        set
        {
            // Expects a Draw; for any other effect draw is null, and reading DrawMode below
            // throws.
            draw = value as Draw;

            // Detach the mode handlers while the buttons are set from the effect, so loading a
            // panel does not write DrawMode back, rebuild the marker or report a change.
            rb_ldrawfstart.CheckedChanged -= rb_CheckedChanged;
            rb_ldrawfend.CheckedChanged -= rb_CheckedChanged;
            rb_lbypass.CheckedChanged -= rb_CheckedChanged;
            rb_lbypass_e.CheckedChanged -= rb_CheckedChanged;

            // A DrawMode outside these four cases leaves whichever mode button was checked before.
            switch (draw.DrawMode)
            {
                case Draw.DrawModes.DrawFromStart:
                    rb_ldrawfstart.Checked = true;
                    break;
                case Draw.DrawModes.DrawFromEnd:
                    rb_ldrawfend.Checked = true;
                    break;
                case Draw.DrawModes.EraseFromStart:
                    rb_lbypass.Checked = true;
                    break;
                case Draw.DrawModes.EraseFromEnd:
                    rb_lbypass_e.Checked = true;
                    break;
            }

            rb_ldrawfstart.CheckedChanged += rb_CheckedChanged;
            rb_ldrawfend.CheckedChanged += rb_CheckedChanged;
            rb_lbypass.CheckedChanged += rb_CheckedChanged;
            rb_lbypass_e.CheckedChanged += rb_CheckedChanged;


            //Position
            nu_ldrawstart.ValueChanged -= nu_ldrawstart_ValueChanged; nu_ldrawstart_p.ValueChanged -= nu_ldrawstart_p_ValueChanged;
            nu_ldrawend.ValueChanged -= nu_ldrawend_ValueChanged; nu_ldrawend_p.ValueChanged -= nu_ldrawend_p_ValueChanged;

            // A time hold goes into the seconds box unchanged. A fractional hold is shown times
            // 100, so 0.25 appears as 25. The box for the unused unit is zeroed.
            if (draw.StartHoldByTime) { nu_ldrawstart.Value = (decimal)draw.StartHold; nu_ldrawstart_p.Value = 0; }
            else { nu_ldrawstart.Value = 0; nu_ldrawstart_p.Value = (decimal)draw.StartHold * 100; }

            if (draw.EndHoldByTime) { nu_ldrawend.Value = (decimal)draw.EndHold; nu_ldrawend_p.Value = 0; }
            else { nu_ldrawend.Value = 0; nu_ldrawend_p.Value = (decimal)draw.EndHold * 100; }

            nu_ldrawstart.ValueChanged += nu_ldrawstart_ValueChanged; nu_ldrawstart_p.ValueChanged += nu_ldrawstart_p_ValueChanged;
            nu_ldrawend.ValueChanged += nu_ldrawend_ValueChanged; nu_ldrawend_p.ValueChanged += nu_ldrawend_p_ValueChanged;

            // The unit buttons and the enabled box follow the unit the hold is stored in.
            cb_ldrawfstart.CheckedChanged -= cb_ldrawfstart_CheckedChanged; cb_ldrawfend.CheckedChanged -= cb_ldrawfend_CheckedChanged;
            // Each unit pair shares one group box, so checking one button unchecks its partner.
            // Only the seconds buttons carry handlers, and those fire whichever button of the pair
            // the user clicks.
            cb_ldrawfstart.Checked = draw.StartHoldByTime; rb_ldrawstart_p.Checked = !draw.StartHoldByTime;
            cb_ldrawfend.Checked = draw.EndHoldByTime; rb_ldrawend_p.Checked = !draw.EndHoldByTime;
            lbl_ldrawstart.Enabled = nu_ldrawstart.Enabled = draw.StartHoldByTime; lbl_ldrawstart_p.Enabled = nu_ldrawstart_p.Enabled = !draw.StartHoldByTime;
            lbl_ldrawend.Enabled = nu_ldrawend.Enabled = draw.EndHoldByTime; lbl_ldrawend_p.Enabled = nu_ldrawend_p.Enabled = !draw.EndHoldByTime;
            cb_ldrawfstart.CheckedChanged += cb_ldrawfstart_CheckedChanged; cb_ldrawfend.CheckedChanged += cb_ldrawfend_CheckedChanged;
        }
    }

    void rb_CheckedChanged(object sender, EventArgs e)
    {
        // CheckedChanged also fires on the button losing its check; returning there writes the
        // mode once per switch.
        if (!(sender as RadioButton).Checked) return;
        draw.DrawMode = (Draw.DrawModes)(sender as RadioButton).Tag;
        draw_holder.CreateMarkerBitmap();
        OnChanged();
    }

    /// <summary>
    /// Chooses seconds or percent for the start hold, takes the hold from the matching box and
    /// enables only that box and its label.
    /// </summary>
    void cb_ldrawfstart_CheckedChanged(object sender, EventArgs e)
    {
        bool s = cb_ldrawfstart.Checked;
        draw.StartHoldByTime = s;
        // A percent of 50 becomes a hold of 0.5, while a seconds value is stored unchanged.
        draw.StartHold = s ? (float)nu_ldrawstart.Value : (float)nu_ldrawstart_p.Value / 100.0f;
        lbl_ldrawstart.Enabled = nu_ldrawstart.Enabled = s;
        lbl_ldrawstart_p.Enabled = nu_ldrawstart_p.Enabled = !s;
        draw_holder.CreateMarkerBitmap();
        OnChanged();
    }
    void cb_ldrawfend_CheckedChanged(object sender, EventArgs e)
    {
        bool s = cb_ldrawfend.Checked;
        draw.EndHoldByTime = s;
        // Same conversion as for the start hold, applied to the end hold.
        draw.EndHold = s ? (float)nu_ldrawend.Value : (float)nu_ldrawend_p.Value / 100.0f;
        lbl_ldrawend.Enabled = nu_ldrawend.Enabled = s;
        lbl_ldrawend_p.Enabled = nu_ldrawend_p.Enabled = !s;
        draw_holder.CreateMarkerBitmap();
        OnChanged();
    }
    void nu_ldrawstart_ValueChanged(object sender, EventArgs e)
    {
        // Changing a hold moves the timeline marker, so the marker bitmap is rebuilt before the
        // change is reported.
        draw.StartHold = (float)nu_ldrawstart.Value;
        draw_holder.CreateMarkerBitmap();
        OnChanged();
    }
    void nu_ldrawstart_p_ValueChanged(object sender, EventArgs e)
    {
        // Converts percent to a fraction, so 30 stores 0.3.
        draw.StartHold = (float)nu_ldrawstart_p.Value / 100.0f;
        draw_holder.CreateMarkerBitmap();
        OnChanged();
    }
    void nu_ldrawend_ValueChanged(object sender, EventArgs e)
    {
        draw.EndHold = (float)nu_ldrawend.Value;
        draw_holder.CreateMarkerBitmap();
        OnChanged();
    }
    void nu_ldrawend_p_ValueChanged(object sender, EventArgs e)
    {
        draw.EndHold = (float)nu_ldrawend_p.Value / 100.0f;
        draw_holder.CreateMarkerBitmap();
        OnChanged();
    }

    /// <summary>
    /// Runs on key release in each numeric box. Reading Value makes the box parse any typed text,
    /// which raises ValueChanged and its handler when the number differs. nu_value has no such
    /// handler, so for it only OnChanged reports the edit.
    /// </summary>
    void numeric_up_manual(object sender, KeyEventArgs e)
    {
        NumericUpDown ud = sender as NumericUpDown;
        ud.Value = ud.Value;
        OnChanged();
    }

    protected override void Dispose(bool disposing)
    {
        // components is disposed only on an explicit Dispose, not from a finalizer.
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls, takes their text and layout from the form's resources, and wires the
    /// handlers, so those handlers are already live when Effect is first set. The seconds boxes
    /// have one decimal place and stop at 9.9 (99 with a scale of 1 in the flags word). The percent
    /// boxes step by 10.
    /// </summary>
    void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(DrawEffectPanel));
        gb_drawmode = new GroupBox();
        rb_ldrawfend = new RadioButton();
        rb_lbypass_e = new RadioButton();
        rb_lbypass = new RadioButton();
        rb_ldrawfstart = new RadioButton();
        gb_starthold = new GroupBox();
        nu_ldrawstart = new NumericUpDown();
        lbl_ldrawstart_p = new Label();
        nu_ldrawstart_p = new NumericUpDown();
        lbl_ldrawstart = new Label();
        rb_ldrawstart_p = new RadioButton();
        cb_ldrawfstart = new RadioButton();
        gb_endhold = new GroupBox();
        nu_ldrawend = new NumericUpDown();
        lbl_ldrawend_p = new Label();
        nu_ldrawend_p = new NumericUpDown();
        lbl_ldrawend = new Label();
        rb_ldrawend_p = new RadioButton();
        cb_ldrawfend = new RadioButton();
        nu_value = new NumericUpDown();
        lbl_value = new Label();
        cb_option = new CheckBox();
        gb_drawmode.SuspendLayout();
        gb_starthold.SuspendLayout();
        ((ISupportInitialize)nu_ldrawstart).BeginInit();
        ((ISupportInitialize)nu_ldrawstart_p).BeginInit();
        gb_endhold.SuspendLayout();
        ((ISupportInitialize)nu_ldrawend).BeginInit();
        ((ISupportInitialize)nu_ldrawend_p).BeginInit();
        ((ISupportInitialize)nu_value).BeginInit();
        SuspendLayout();
        // 
        // gb_drawmode
        // 
        gb_drawmode.AccessibleDescription = null;
        gb_drawmode.AccessibleName = null;
        resources.ApplyResources(gb_drawmode, "gb_drawmode");
        gb_drawmode.BackgroundImage = null;
        gb_drawmode.Controls.Add(rb_ldrawfend);
        gb_drawmode.Controls.Add(rb_lbypass_e);
        gb_drawmode.Controls.Add(rb_lbypass);
        gb_drawmode.Controls.Add(rb_ldrawfstart);
        gb_drawmode.Font = null;
        gb_drawmode.Name = "gb_drawmode";
        gb_drawmode.TabStop = false;
        // 
        // rb_ldrawfend
        // 
        rb_ldrawfend.AccessibleDescription = null;
        rb_ldrawfend.AccessibleName = null;
        resources.ApplyResources(rb_ldrawfend, "rb_ldrawfend");
        rb_ldrawfend.BackgroundImage = null;
        rb_ldrawfend.Font = null;
        rb_ldrawfend.Name = "rb_ldrawfend";
        rb_ldrawfend.TabStop = true;
        rb_ldrawfend.Tag = "";
        rb_ldrawfend.UseVisualStyleBackColor = true;
        rb_ldrawfend.CheckedChanged += rb_CheckedChanged;
        // 
        // rb_lbypass_e
        // 
        rb_lbypass_e.AccessibleDescription = null;
        rb_lbypass_e.AccessibleName = null;
        resources.ApplyResources(rb_lbypass_e, "rb_lbypass_e");
        rb_lbypass_e.BackgroundImage = null;
        rb_lbypass_e.Font = null;
        rb_lbypass_e.Name = "rb_lbypass_e";
        rb_lbypass_e.TabStop = true;
        rb_lbypass_e.Tag = "";
        rb_lbypass_e.UseVisualStyleBackColor = true;
        rb_lbypass_e.CheckedChanged += rb_CheckedChanged;
        // 
        // rb_lbypass
        // 
        rb_lbypass.AccessibleDescription = null;
        rb_lbypass.AccessibleName = null;
        resources.ApplyResources(rb_lbypass, "rb_lbypass");
        rb_lbypass.BackgroundImage = null;
        rb_lbypass.Font = null;
        rb_lbypass.Name = "rb_lbypass";
        rb_lbypass.TabStop = true;
        rb_lbypass.Tag = "";
        rb_lbypass.UseVisualStyleBackColor = true;
        rb_lbypass.CheckedChanged += rb_CheckedChanged;
        // 
        // rb_ldrawfstart
        // 
        rb_ldrawfstart.AccessibleDescription = null;
        rb_ldrawfstart.AccessibleName = null;
        resources.ApplyResources(rb_ldrawfstart, "rb_ldrawfstart");
        rb_ldrawfstart.BackgroundImage = null;
        rb_ldrawfstart.Font = null;
        rb_ldrawfstart.Name = "rb_ldrawfstart";
        rb_ldrawfstart.TabStop = true;
        rb_ldrawfstart.Tag = "";
        rb_ldrawfstart.UseVisualStyleBackColor = true;
        rb_ldrawfstart.CheckedChanged += rb_CheckedChanged;
        // 
        // gb_starthold
        // 
        gb_starthold.AccessibleDescription = null;
        gb_starthold.AccessibleName = null;
        resources.ApplyResources(gb_starthold, "gb_starthold");
        gb_starthold.BackColor = Color.AliceBlue;
        gb_starthold.BackgroundImage = null;
        gb_starthold.Controls.Add(nu_ldrawstart);
        gb_starthold.Controls.Add(lbl_ldrawstart_p);
        gb_starthold.Controls.Add(nu_ldrawstart_p);
        gb_starthold.Controls.Add(lbl_ldrawstart);
        gb_starthold.Controls.Add(rb_ldrawstart_p);
        gb_starthold.Controls.Add(cb_ldrawfstart);
        gb_starthold.Font = null;
        gb_starthold.ForeColor = SystemColors.ControlText;
        gb_starthold.Name = "gb_starthold";
        gb_starthold.TabStop = false;
        // 
        // nu_ldrawstart
        // 
        nu_ldrawstart.AccessibleDescription = null;
        nu_ldrawstart.AccessibleName = null;
        resources.ApplyResources(nu_ldrawstart, "nu_ldrawstart");
        nu_ldrawstart.DecimalPlaces = 1;
        nu_ldrawstart.Font = null;
        nu_ldrawstart.Maximum = new decimal(new int[] { 99, 0, 0, 65536 });
        nu_ldrawstart.Name = "nu_ldrawstart";
        nu_ldrawstart.ValueChanged += nu_ldrawstart_ValueChanged;
        nu_ldrawstart.KeyUp += numeric_up_manual;
        // 
        // lbl_ldrawstart_p
        // 
        lbl_ldrawstart_p.AccessibleDescription = null;
        lbl_ldrawstart_p.AccessibleName = null;
        resources.ApplyResources(lbl_ldrawstart_p, "lbl_ldrawstart_p");
        lbl_ldrawstart_p.BackColor = Color.AliceBlue;
        lbl_ldrawstart_p.Font = null;
        lbl_ldrawstart_p.ForeColor = SystemColors.ControlText;
        lbl_ldrawstart_p.Name = "lbl_ldrawstart_p";
        // 
        // nu_ldrawstart_p
        // 
        nu_ldrawstart_p.AccessibleDescription = null;
        nu_ldrawstart_p.AccessibleName = null;
        resources.ApplyResources(nu_ldrawstart_p, "nu_ldrawstart_p");
        nu_ldrawstart_p.Font = null;
        nu_ldrawstart_p.Increment = new decimal(new int[] { 10, 0, 0, 0 });
        nu_ldrawstart_p.Name = "nu_ldrawstart_p";
        nu_ldrawstart_p.ValueChanged += nu_ldrawstart_p_ValueChanged;
        nu_ldrawstart_p.KeyUp += numeric_up_manual;
        // 
        // lbl_ldrawstart
        // 
        lbl_ldrawstart.AccessibleDescription = null;
        lbl_ldrawstart.AccessibleName = null;
        resources.ApplyResources(lbl_ldrawstart, "lbl_ldrawstart");
        lbl_ldrawstart.BackColor = Color.AliceBlue;
        lbl_ldrawstart.Font = null;
        lbl_ldrawstart.ForeColor = SystemColors.ControlText;
        lbl_ldrawstart.Name = "lbl_ldrawstart";
        // 
        // rb_ldrawstart_p
        // 
        rb_ldrawstart_p.AccessibleDescription = null;
        rb_ldrawstart_p.AccessibleName = null;
        resources.ApplyResources(rb_ldrawstart_p, "rb_ldrawstart_p");
        rb_ldrawstart_p.BackColor = Color.AliceBlue;
        rb_ldrawstart_p.BackgroundImage = null;
        rb_ldrawstart_p.Font = null;
        rb_ldrawstart_p.ForeColor = SystemColors.ControlText;
        rb_ldrawstart_p.Name = "rb_ldrawstart_p";
        rb_ldrawstart_p.UseVisualStyleBackColor = false;
        // 
        // cb_ldrawfstart
        // 
        cb_ldrawfstart.AccessibleDescription = null;
        cb_ldrawfstart.AccessibleName = null;
        resources.ApplyResources(cb_ldrawfstart, "cb_ldrawfstart");
        cb_ldrawfstart.BackColor = Color.AliceBlue;
        cb_ldrawfstart.BackgroundImage = null;
        cb_ldrawfstart.Checked = true;
        cb_ldrawfstart.Font = null;
        cb_ldrawfstart.ForeColor = SystemColors.ControlText;
        cb_ldrawfstart.Name = "cb_ldrawfstart";
        cb_ldrawfstart.TabStop = true;
        cb_ldrawfstart.UseVisualStyleBackColor = false;
        cb_ldrawfstart.CheckedChanged += cb_ldrawfstart_CheckedChanged;
        // 
        // gb_endhold
        // 
        gb_endhold.AccessibleDescription = null;
        gb_endhold.AccessibleName = null;
        resources.ApplyResources(gb_endhold, "gb_endhold");
        gb_endhold.BackColor = Color.AliceBlue;
        gb_endhold.BackgroundImage = null;
        gb_endhold.Controls.Add(nu_ldrawend);
        gb_endhold.Controls.Add(lbl_ldrawend_p);
        gb_endhold.Controls.Add(nu_ldrawend_p);
        gb_endhold.Controls.Add(lbl_ldrawend);
        gb_endhold.Controls.Add(rb_ldrawend_p);
        gb_endhold.Controls.Add(cb_ldrawfend);
        gb_endhold.Font = null;
        gb_endhold.ForeColor = SystemColors.ControlText;
        gb_endhold.Name = "gb_endhold";
        gb_endhold.TabStop = false;
        // 
        // nu_ldrawend
        // 
        nu_ldrawend.AccessibleDescription = null;
        nu_ldrawend.AccessibleName = null;
        resources.ApplyResources(nu_ldrawend, "nu_ldrawend");
        nu_ldrawend.DecimalPlaces = 1;
        nu_ldrawend.Font = null;
        nu_ldrawend.Maximum = new decimal(new int[] { 99, 0, 0, 65536 });
        nu_ldrawend.Name = "nu_ldrawend";
        nu_ldrawend.ValueChanged += nu_ldrawend_ValueChanged;
        nu_ldrawend.KeyUp += numeric_up_manual;
        // 
        // lbl_ldrawend_p
        // 
        lbl_ldrawend_p.AccessibleDescription = null;
        lbl_ldrawend_p.AccessibleName = null;
        resources.ApplyResources(lbl_ldrawend_p, "lbl_ldrawend_p");
        lbl_ldrawend_p.BackColor = Color.AliceBlue;
        lbl_ldrawend_p.Font = null;
        lbl_ldrawend_p.ForeColor = SystemColors.ControlText;
        lbl_ldrawend_p.Name = "lbl_ldrawend_p";
        // 
        // nu_ldrawend_p
        // 
        nu_ldrawend_p.AccessibleDescription = null;
        nu_ldrawend_p.AccessibleName = null;
        resources.ApplyResources(nu_ldrawend_p, "nu_ldrawend_p");
        nu_ldrawend_p.Font = null;
        nu_ldrawend_p.Increment = new decimal(new int[] { 10, 0, 0, 0 });
        nu_ldrawend_p.Name = "nu_ldrawend_p";
        nu_ldrawend_p.ValueChanged += nu_ldrawend_p_ValueChanged;
        nu_ldrawend_p.KeyUp += numeric_up_manual;
        // 
        // lbl_ldrawend
        // 
        lbl_ldrawend.AccessibleDescription = null;
        lbl_ldrawend.AccessibleName = null;
        resources.ApplyResources(lbl_ldrawend, "lbl_ldrawend");
        lbl_ldrawend.BackColor = Color.AliceBlue;
        lbl_ldrawend.Font = null;
        lbl_ldrawend.ForeColor = SystemColors.ControlText;
        lbl_ldrawend.Name = "lbl_ldrawend";
        // 
        // rb_ldrawend_p
        // 
        rb_ldrawend_p.AccessibleDescription = null;
        rb_ldrawend_p.AccessibleName = null;
        resources.ApplyResources(rb_ldrawend_p, "rb_ldrawend_p");
        rb_ldrawend_p.BackColor = Color.AliceBlue;
        rb_ldrawend_p.BackgroundImage = null;
        rb_ldrawend_p.Font = null;
        rb_ldrawend_p.ForeColor = SystemColors.ControlText;
        rb_ldrawend_p.Name = "rb_ldrawend_p";
        rb_ldrawend_p.UseVisualStyleBackColor = false;
        // 
        // cb_ldrawfend
        // 
        cb_ldrawfend.AccessibleDescription = null;
        cb_ldrawfend.AccessibleName = null;
        resources.ApplyResources(cb_ldrawfend, "cb_ldrawfend");
        cb_ldrawfend.BackColor = Color.AliceBlue;
        cb_ldrawfend.BackgroundImage = null;
        cb_ldrawfend.Checked = true;
        cb_ldrawfend.Font = null;
        cb_ldrawfend.ForeColor = SystemColors.ControlText;
        cb_ldrawfend.Name = "cb_ldrawfend";
        cb_ldrawfend.TabStop = true;
        cb_ldrawfend.UseVisualStyleBackColor = false;
        cb_ldrawfend.CheckedChanged += cb_ldrawfend_CheckedChanged;
        // 
        // nu_value
        // 
        nu_value.AccessibleDescription = null;
        nu_value.AccessibleName = null;
        resources.ApplyResources(nu_value, "nu_value");
        nu_value.Font = null;
        nu_value.Name = "nu_value";
        nu_value.KeyUp += numeric_up_manual;
        // 
        // lbl_value
        // 
        lbl_value.AccessibleDescription = null;
        lbl_value.AccessibleName = null;
        resources.ApplyResources(lbl_value, "lbl_value");
        lbl_value.Font = null;
        lbl_value.Name = "lbl_value";
        // 
        // cb_option
        // 
        cb_option.AccessibleDescription = null;
        cb_option.AccessibleName = null;
        resources.ApplyResources(cb_option, "cb_option");
        cb_option.BackgroundImage = null;
        cb_option.Font = null;
        cb_option.Name = "cb_option";
        cb_option.UseVisualStyleBackColor = true;
        // 
        // DrawEffectPanel
        // 
        AccessibleDescription = null;
        AccessibleName = null;
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        BackgroundImage = null;
        Controls.Add(cb_option);
        Controls.Add(lbl_value);
        Controls.Add(nu_value);
        Controls.Add(gb_endhold);
        Controls.Add(gb_starthold);
        Controls.Add(gb_drawmode);
        Font = null;
        Name = "DrawEffectPanel";
        gb_drawmode.ResumeLayout(false);
        gb_drawmode.PerformLayout();
        gb_starthold.ResumeLayout(false);
        gb_starthold.PerformLayout();
        ((ISupportInitialize)nu_ldrawstart).EndInit();
        ((ISupportInitialize)nu_ldrawstart_p).EndInit();
        gb_endhold.ResumeLayout(false);
        gb_endhold.PerformLayout();
        ((ISupportInitialize)nu_ldrawend).EndInit();
        ((ISupportInitialize)nu_ldrawend_p).EndInit();
        ((ISupportInitialize)nu_value).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
