/*
 * Shows and edits a fade effect whose fade-in and fade-out are each measured either by time or by
 * distance. The Effect setter loads a fade object into the radio buttons and numeric boxes while
 * their handlers are detached. After that, each control event writes into that same shared fade
 * object, rebuilds the host element's marker bitmap and calls OnChanged. Both Effect and Host must
 * be assigned before the user edits, because the value handlers use both.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

using FadeOptions = Spaghetti.Effects.Fade;
using Spaghetti.Effects;
using Spaghetti.Projects;

internal class FadeEffectPanel : BaseForm, IEffectEditor
{
	/// <summary>
	/// The fade being edited. The Effect getter returns this same instance, so every edit lands in
	/// it directly.
	/// </summary>
	private FadeOptions fade;
    private EffectsElementBase element;
	private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.GroupBox gbarFadeIn;
    private System.Windows.Forms.RadioButton rbarFadeInByTime;
    private System.Windows.Forms.RadioButton rbarFadeInByDistance;
    private System.Windows.Forms.Label lblarFadeInDistance;
    private System.Windows.Forms.NumericUpDown nudarFadeInDistance;
    private System.Windows.Forms.Label lblarFadeInTime;
    private System.Windows.Forms.GroupBox gbarFadeOut;
    private System.Windows.Forms.Label lblarFadeOutDistance;
    private System.Windows.Forms.NumericUpDown nudarFadeOutDistance;
    private System.Windows.Forms.Label lblarFadeOutTime;
    private System.Windows.Forms.RadioButton rbarFadeOutByDistance;
    private System.Windows.Forms.RadioButton rbarFadeOutByTime;
    private System.Windows.Forms.NumericUpDown nudarFadeInTime;
    private System.Windows.Forms.NumericUpDown nudarFadeOutTime;



    public FadeEffectPanel()
	{
		InitializeComponent();
		// Gives the panel a fade object before any Effect is assigned, so the getter and handlers
		// have one to read.
		fade = new FadeOptions(true, true, 0, 0);
	}
	
	[Browsable(false)]
	public Spaghetti.Effects.Effect Effect
	{
		get
		{
			return fade;
		}
		set
		{
			// Handlers are detached while the controls are loaded. Setting Checked and Value here
			// then writes nothing back into fade, rebuilds no marker and raises no OnChanged for
			// values that came from fade itself.
			rbarFadeInByTime.CheckedChanged -= rbarFadeInByTime_CheckedChanged;
			rbarFadeOutByTime.CheckedChanged -= rbarFadeOutByTime_CheckedChanged;
			nudarFadeInTime.ValueChanged -= nudarFadeInTime_ValueChanged;
			nudarFadeOutTime.ValueChanged -= nudarFadeOutTime_ValueChanged;
			nudarFadeInDistance.ValueChanged -= nudarFadeInDistance_ValueChanged;
			nudarFadeOutDistance.ValueChanged -= nudarFadeOutDistance_ValueChanged;

			if(value == null)
                return;

            fade = (value as FadeOptions);
            // Each chained assignment gives one flag to the radio, label and box together. With
            // fadeInByTime true, the time radio is checked and the time box is enabled. The
            // distance radio, label and box take the inverse.
            rbarFadeInByTime.Checked = lblarFadeInTime.Enabled = nudarFadeInTime.Enabled = fade.fadeInByTime;
            lblarFadeInDistance.Enabled = nudarFadeInDistance.Enabled = rbarFadeInByDistance.Checked = !fade.fadeInByTime;
            rbarFadeOutByTime.Checked = lblarFadeOutTime.Enabled = nudarFadeOutTime.Enabled = fade.fadeOutByTime;
            lblarFadeOutDistance.Enabled = nudarFadeOutDistance.Enabled = rbarFadeOutByDistance.Checked = !fade.fadeOutByTime;

			// Only the active mode's box gets the stored amount, and the other is reset to 0.
			// Setting Value outside a box's Minimum..Maximum throws. The time boxes allow at most
			// 9.9, with one decimal place.
			if(fade.fadeInByTime)  { nudarFadeInTime.   Value = (decimal)fade.fadeIn;  nudarFadeInDistance.  Value = 0; }
			else                   { nudarFadeInDistance.    Value = (decimal)fade.fadeIn;  nudarFadeInTime.    Value = 0; }
			if(fade.fadeOutByTime) { nudarFadeOutTime.  Value = (decimal)fade.fadeOut; nudarFadeOutDistance.Value = 0; }
			else                   { nudarFadeOutDistance.   Value = (decimal)fade.fadeOut; nudarFadeOutTime.   Value = 0; }

			// Reattached only after all values are in place, so later user edits flow back into
			// fade.
			rbarFadeInByTime.CheckedChanged += rbarFadeInByTime_CheckedChanged;
			rbarFadeOutByTime.CheckedChanged += rbarFadeOutByTime_CheckedChanged;
			nudarFadeInTime.ValueChanged += nudarFadeInTime_ValueChanged;
			nudarFadeOutTime.ValueChanged += nudarFadeOutTime_ValueChanged;
			nudarFadeInDistance.ValueChanged += nudarFadeInDistance_ValueChanged;
			nudarFadeOutDistance.ValueChanged += nudarFadeOutDistance_ValueChanged;
		}
	}

	[Browsable(false)]
	public EffectsElementHost Host
	{
		// Value changes call CreateMarkerBitmap on element, so this must be set to a host
		// whose Element is an EffectsElementBase before the user edits.
		set{element = value.Element as EffectsElementBase;}
	}

	private void nudarFadeInTime_ValueChanged(object sender, EventArgs e)
	{
		// The time and distance boxes both write fadeIn, so whichever box changed last sets the
		// stored amount.
		fade.fadeIn = (float)nudarFadeInTime.Value;
        element.CreateMarkerBitmap();
		OnChanged();
	}

	private void nudarFadeOutTime_ValueChanged(object sender, EventArgs e)
	{            
        fade.fadeOut = (float)nudarFadeOutTime.Value;
        element.CreateMarkerBitmap();
		OnChanged();
	}

	private void rbarFadeInByTime_CheckedChanged(object sender, EventArgs e)
	{
		// The two radios share a group box, so choosing distance unchecks this one and fires the
		// handler too. It then replays the active box's value into fadeIn. For example, with
		// distance 3 and time 1.5, choosing distance sets fadeIn to 3.
		bool byTimeChecked = rbarFadeInByTime.Checked;
		fade.fadeInByTime = byTimeChecked;
		lblarFadeInTime.Enabled = nudarFadeInTime.Enabled = byTimeChecked;
		lblarFadeInDistance.Enabled = nudarFadeInDistance.Enabled = !byTimeChecked;
		if(fade.fadeInByTime) nudarFadeInTime_ValueChanged(nudarFadeInTime, EventArgs.Empty);
		else                   nudarFadeInDistance_ValueChanged(nudarFadeInDistance, EventArgs.Empty);
	}

	private void nudarFadeInDistance_ValueChanged(object sender, EventArgs e)
	{
		fade.fadeIn = (float)nudarFadeInDistance.Value;
		element.CreateMarkerBitmap();
		OnChanged();
	}

	private void nudarFadeOutDistance_ValueChanged(object sender, EventArgs e)
	{
        fade.fadeOut = (float)nudarFadeOutDistance.Value;
        element.CreateMarkerBitmap();
		OnChanged();
	}

	private void rbarFadeOutByTime_CheckedChanged(object sender, EventArgs e)
	{
		// Same switch as the fade-in handler, for fadeOut. The active box's value is replayed so
		// that fadeOut matches the chosen mode.
		bool byTimeChecked = rbarFadeOutByTime.Checked;
		fade.fadeOutByTime = byTimeChecked;
		lblarFadeOutTime.Enabled = nudarFadeOutTime.Enabled = byTimeChecked;
		lblarFadeOutDistance.Enabled = nudarFadeOutDistance.Enabled = !byTimeChecked;
		if(fade.fadeOutByTime) nudarFadeOutTime_ValueChanged(nudarFadeOutTime, EventArgs.Empty);
		else                   nudarFadeOutDistance_ValueChanged(nudarFadeOutDistance, EventArgs.Empty);
	}

	private void nudarFadeInOutCaller_KeyUp(object sender, KeyEventArgs e)
	{
		// Only the four numeric boxes are wired to this handler.
		NumericUpDown nud = sender as NumericUpDown;
		
		// Reading Value makes the control parse any text typed so far. The typed number reaches
		// the ValueChanged handlers without the box losing focus, and OnChanged then fires even if
		// nothing changed.
		nud.Value = nud.Value;
		OnChanged();
	}

	#region[Windows: Component Designer generated code]
	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		// Components are disposed only when called from Dispose, not from a finalizer.
		if(disposing && (components != null)) components.Dispose();
		base.Dispose(disposing);
	}

	#region Component Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FadeEffectPanel));
        this.gbarFadeIn = new System.Windows.Forms.GroupBox();
        this.nudarFadeInTime = new System.Windows.Forms.NumericUpDown();
        this.lblarFadeInDistance = new System.Windows.Forms.Label();
        this.nudarFadeInDistance = new System.Windows.Forms.NumericUpDown();
        this.lblarFadeInTime = new System.Windows.Forms.Label();
        this.rbarFadeInByDistance = new System.Windows.Forms.RadioButton();
        this.rbarFadeInByTime = new System.Windows.Forms.RadioButton();
        this.gbarFadeOut = new System.Windows.Forms.GroupBox();
        this.nudarFadeOutTime = new System.Windows.Forms.NumericUpDown();
        this.lblarFadeOutDistance = new System.Windows.Forms.Label();
        this.nudarFadeOutDistance = new System.Windows.Forms.NumericUpDown();
        this.lblarFadeOutTime = new System.Windows.Forms.Label();
        this.rbarFadeOutByDistance = new System.Windows.Forms.RadioButton();
        this.rbarFadeOutByTime = new System.Windows.Forms.RadioButton();
        this.gbarFadeIn.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeInTime)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeInDistance)).BeginInit();
        this.gbarFadeOut.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeOutTime)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeOutDistance)).BeginInit();
        this.SuspendLayout();
        // 
        // gbarFadeIn
        // 
        this.gbarFadeIn.AccessibleDescription = null;
        this.gbarFadeIn.AccessibleName = null;
        resources.ApplyResources(this.gbarFadeIn, "gbarFadeIn");
        this.gbarFadeIn.BackColor = System.Drawing.Color.AliceBlue;
        this.gbarFadeIn.BackgroundImage = null;
        this.gbarFadeIn.Controls.Add(this.nudarFadeInTime);
        this.gbarFadeIn.Controls.Add(this.lblarFadeInDistance);
        this.gbarFadeIn.Controls.Add(this.nudarFadeInDistance);
        this.gbarFadeIn.Controls.Add(this.lblarFadeInTime);
        this.gbarFadeIn.Controls.Add(this.rbarFadeInByDistance);
        this.gbarFadeIn.Controls.Add(this.rbarFadeInByTime);
        this.gbarFadeIn.Font = null;
        this.gbarFadeIn.ForeColor = System.Drawing.SystemColors.ControlText;
        this.gbarFadeIn.Name = "gbarFadeIn";
        this.gbarFadeIn.TabStop = false;
        // 
        // nudarFadeInTime
        // 
        this.nudarFadeInTime.AccessibleDescription = null;
        this.nudarFadeInTime.AccessibleName = null;
        resources.ApplyResources(this.nudarFadeInTime, "nudarFadeInTime");
        this.nudarFadeInTime.DecimalPlaces = 1;
        this.nudarFadeInTime.Font = null;
        this.nudarFadeInTime.Maximum = new decimal(new int[] {
        99,
        0,
        0,
        65536});
        this.nudarFadeInTime.Name = "nudarFadeInTime";
        this.nudarFadeInTime.ValueChanged += new System.EventHandler(this.nudarFadeInTime_ValueChanged);
        this.nudarFadeInTime.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nudarFadeInOutCaller_KeyUp);
        // 
        // lblarFadeInDistance
        // 
        this.lblarFadeInDistance.AccessibleDescription = null;
        this.lblarFadeInDistance.AccessibleName = null;
        resources.ApplyResources(this.lblarFadeInDistance, "lblarFadeInDistance");
        this.lblarFadeInDistance.BackColor = System.Drawing.Color.Transparent;
        this.lblarFadeInDistance.Font = null;
        this.lblarFadeInDistance.ForeColor = System.Drawing.SystemColors.ControlText;
        this.lblarFadeInDistance.Name = "lblarFadeInDistance";
        // 
        // nudarFadeInDistance
        // 
        this.nudarFadeInDistance.AccessibleDescription = null;
        this.nudarFadeInDistance.AccessibleName = null;
        resources.ApplyResources(this.nudarFadeInDistance, "nudarFadeInDistance");
        this.nudarFadeInDistance.Font = null;
        this.nudarFadeInDistance.Name = "nudarFadeInDistance";
        this.nudarFadeInDistance.ValueChanged += new System.EventHandler(this.nudarFadeInDistance_ValueChanged);
        this.nudarFadeInDistance.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nudarFadeInOutCaller_KeyUp);
        // 
        // lblarFadeInTime
        // 
        this.lblarFadeInTime.AccessibleDescription = null;
        this.lblarFadeInTime.AccessibleName = null;
        resources.ApplyResources(this.lblarFadeInTime, "lblarFadeInTime");
        this.lblarFadeInTime.BackColor = System.Drawing.Color.Transparent;
        this.lblarFadeInTime.Font = null;
        this.lblarFadeInTime.ForeColor = System.Drawing.SystemColors.ControlText;
        this.lblarFadeInTime.Name = "lblarFadeInTime";
        // 
        // rbarFadeInByDistance
        // 
        this.rbarFadeInByDistance.AccessibleDescription = null;
        this.rbarFadeInByDistance.AccessibleName = null;
        resources.ApplyResources(this.rbarFadeInByDistance, "rbarFadeInByDistance");
        this.rbarFadeInByDistance.BackColor = System.Drawing.Color.Transparent;
        this.rbarFadeInByDistance.BackgroundImage = null;
        this.rbarFadeInByDistance.Font = null;
        this.rbarFadeInByDistance.ForeColor = System.Drawing.SystemColors.ControlText;
        this.rbarFadeInByDistance.Name = "rbarFadeInByDistance";
        this.rbarFadeInByDistance.UseVisualStyleBackColor = false;
        // 
        // rbarFadeInByTime
        // 
        this.rbarFadeInByTime.AccessibleDescription = null;
        this.rbarFadeInByTime.AccessibleName = null;
        resources.ApplyResources(this.rbarFadeInByTime, "rbarFadeInByTime");
        this.rbarFadeInByTime.BackColor = System.Drawing.Color.Transparent;
        this.rbarFadeInByTime.BackgroundImage = null;
        this.rbarFadeInByTime.Checked = true;
        this.rbarFadeInByTime.Font = null;
        this.rbarFadeInByTime.ForeColor = System.Drawing.SystemColors.ControlText;
        this.rbarFadeInByTime.Name = "rbarFadeInByTime";
        this.rbarFadeInByTime.TabStop = true;
        this.rbarFadeInByTime.UseVisualStyleBackColor = false;
        this.rbarFadeInByTime.CheckedChanged += new System.EventHandler(this.rbarFadeInByTime_CheckedChanged);
        // 
        // gbarFadeOut
        // 
        this.gbarFadeOut.AccessibleDescription = null;
        this.gbarFadeOut.AccessibleName = null;
        resources.ApplyResources(this.gbarFadeOut, "gbarFadeOut");
        this.gbarFadeOut.BackColor = System.Drawing.Color.Transparent;
        this.gbarFadeOut.BackgroundImage = null;
        this.gbarFadeOut.Controls.Add(this.nudarFadeOutTime);
        this.gbarFadeOut.Controls.Add(this.lblarFadeOutDistance);
        this.gbarFadeOut.Controls.Add(this.nudarFadeOutDistance);
        this.gbarFadeOut.Controls.Add(this.lblarFadeOutTime);
        this.gbarFadeOut.Controls.Add(this.rbarFadeOutByDistance);
        this.gbarFadeOut.Controls.Add(this.rbarFadeOutByTime);
        this.gbarFadeOut.Font = null;
        this.gbarFadeOut.Name = "gbarFadeOut";
        this.gbarFadeOut.TabStop = false;
        // 
        // nudarFadeOutTime
        // 
        this.nudarFadeOutTime.AccessibleDescription = null;
        this.nudarFadeOutTime.AccessibleName = null;
        resources.ApplyResources(this.nudarFadeOutTime, "nudarFadeOutTime");
        this.nudarFadeOutTime.DecimalPlaces = 1;
        this.nudarFadeOutTime.Font = null;
        this.nudarFadeOutTime.Maximum = new decimal(new int[] {
        99,
        0,
        0,
        65536});
        this.nudarFadeOutTime.Name = "nudarFadeOutTime";
        this.nudarFadeOutTime.ValueChanged += new System.EventHandler(this.nudarFadeOutTime_ValueChanged);
        this.nudarFadeOutTime.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nudarFadeInOutCaller_KeyUp);
        // 
        // lblarFadeOutDistance
        // 
        this.lblarFadeOutDistance.AccessibleDescription = null;
        this.lblarFadeOutDistance.AccessibleName = null;
        resources.ApplyResources(this.lblarFadeOutDistance, "lblarFadeOutDistance");
        this.lblarFadeOutDistance.Font = null;
        this.lblarFadeOutDistance.Name = "lblarFadeOutDistance";
        // 
        // nudarFadeOutDistance
        // 
        this.nudarFadeOutDistance.AccessibleDescription = null;
        this.nudarFadeOutDistance.AccessibleName = null;
        resources.ApplyResources(this.nudarFadeOutDistance, "nudarFadeOutDistance");
        this.nudarFadeOutDistance.Font = null;
        this.nudarFadeOutDistance.Name = "nudarFadeOutDistance";
        this.nudarFadeOutDistance.ValueChanged += new System.EventHandler(this.nudarFadeOutDistance_ValueChanged);
        this.nudarFadeOutDistance.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nudarFadeInOutCaller_KeyUp);
        // 
        // lblarFadeOutTime
        // 
        this.lblarFadeOutTime.AccessibleDescription = null;
        this.lblarFadeOutTime.AccessibleName = null;
        resources.ApplyResources(this.lblarFadeOutTime, "lblarFadeOutTime");
        this.lblarFadeOutTime.Font = null;
        this.lblarFadeOutTime.Name = "lblarFadeOutTime";
        // 
        // rbarFadeOutByDistance
        // 
        this.rbarFadeOutByDistance.AccessibleDescription = null;
        this.rbarFadeOutByDistance.AccessibleName = null;
        resources.ApplyResources(this.rbarFadeOutByDistance, "rbarFadeOutByDistance");
        this.rbarFadeOutByDistance.BackgroundImage = null;
        this.rbarFadeOutByDistance.Font = null;
        this.rbarFadeOutByDistance.Name = "rbarFadeOutByDistance";
        this.rbarFadeOutByDistance.UseVisualStyleBackColor = true;
        // 
        // rbarFadeOutByTime
        // 
        this.rbarFadeOutByTime.AccessibleDescription = null;
        this.rbarFadeOutByTime.AccessibleName = null;
        resources.ApplyResources(this.rbarFadeOutByTime, "rbarFadeOutByTime");
        this.rbarFadeOutByTime.BackgroundImage = null;
        this.rbarFadeOutByTime.Checked = true;
        this.rbarFadeOutByTime.Font = null;
        this.rbarFadeOutByTime.Name = "rbarFadeOutByTime";
        this.rbarFadeOutByTime.TabStop = true;
        this.rbarFadeOutByTime.UseVisualStyleBackColor = true;
        this.rbarFadeOutByTime.CheckedChanged += new System.EventHandler(this.rbarFadeOutByTime_CheckedChanged);
        // 
        // FadeEffectPanel
        // 
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.BackgroundImage = null;
        this.Controls.Add(this.gbarFadeOut);
        this.Controls.Add(this.gbarFadeIn);
        this.Font = null;
        this.Name = "UIEffectsEditor";
        this.gbarFadeIn.ResumeLayout(false);
        this.gbarFadeIn.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeInTime)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeInDistance)).EndInit();
        this.gbarFadeOut.ResumeLayout(false);
        this.gbarFadeOut.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeOutTime)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudarFadeOutDistance)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion
	#endregion
}
