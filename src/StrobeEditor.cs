/*
 * Form that edits a Strobe effect: two radio buttons choose between a flash count and a strobe
 * rate, and a numeric box sets the on time. The Host setter bounds the on time by the timeline
 * element's length. The Effect setter loads the effect's values into the controls with their
 * handlers detached. Each handler writes one value back to the effect, redraws the element's
 * marker bitmap and calls OnChanged. Host must be set before any handler runs, since every handler
 * uses the timeline element.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Spaghetti.Effects;
using Spaghetti.Projects;

/// <summary>
/// Editor for a Strobe effect.
/// </summary>
internal class StrobeEditor : BaseForm, IEffectEditor
{
	#region Private Fields

	/// <summary>
	/// The StrobeEffect handled by this control
	/// </summary>
	private Strobe _SourceEffect;

	/// <summary>
	/// The EffectElement that places this effect on the EffectsTimeline
	/// </summary>
	private EffectsElementBase _TimelineElement;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	private GroupBox groupBox1;
	private RadioButton radioButtonRateBased;
	private RadioButton radioButtonCountBased;
	private NumericUpDown numericUpDownFlashCount;
	private NumericUpDown numericUpDownFrequency;
	private Label label5;
	private NumericUpDown numericUpDownDuration;
	private Label label2;

	#endregion

	#region Constructors

	/// <summary>
	/// Creates a new instance of StrobeEditor
	/// </summary>
	public StrobeEditor()
	{
		// Required for Windows Form Designer support
		InitializeComponent();
	}

	#endregion

	#region Properties

	/// <summary>
	/// The element host for this Effect's position on the Timeline
	/// </summary>
	public EffectsElementHost Host
	{
		set
		{
			_TimelineElement = value.Element as EffectsElementBase;
			// Detaching the handler matters because changing Maximum or Minimum can move the
			// current value, and that move must not write to the effect or mark the document
			// changed.
			numericUpDownDuration.ValueChanged -= numericUpDownDuration_ValueChanged;
			// Bounds are shown in seconds while element durations are in milliseconds. An element
			// of 2500 ms allows at most 2.5, and the minimum converts
			// Timing.MinimumElementDuration the same way.
			numericUpDownDuration.Maximum = (decimal)(_TimelineElement.Duration / 1000.0);
			numericUpDownDuration.Minimum = (decimal)(Timing.MinimumElementDuration / 1000.0);
			numericUpDownDuration.ValueChanged += numericUpDownDuration_ValueChanged;
		}
	}

	/// <summary>
	/// Retrieves the Strobe effect this control presents and allows editing for
	/// </summary>
	[Browsable(false)]
	public Effect Effect
	{
		get { return _SourceEffect; }
		set
		{
			if (value == null)
				return;	// value could be null when design-time control is added

			Strobe se = value as Strobe;
			_SourceEffect = se;

			// Remove any event handlers
			radioButtonCountBased.CheckedChanged -= radioButtonFlashMethod_CheckedChanged;
			// With the handlers detached, setting Checked below does not write back to the effect
			// or mark the document changed.
			radioButtonRateBased.CheckedChanged -= radioButtonFlashMethod_CheckedChanged;

			radioButtonCountBased.Checked = _SourceEffect.DisplayByCount;
			radioButtonRateBased.Checked = !_SourceEffect.DisplayByCount;

			// Add event handlers back
			radioButtonRateBased.CheckedChanged += radioButtonFlashMethod_CheckedChanged;
			radioButtonCountBased.CheckedChanged += radioButtonFlashMethod_CheckedChanged;

			numericUpDownFlashCount.ValueChanged -= numericUpDownFlashCount_ValueChanged;
			numericUpDownFrequency.ValueChanged -= numericUpDownFrequency_ValueChanged;
			numericUpDownDuration.ValueChanged -= numericUpDownDuration_ValueChanged;

			// Only the active mode's box shows the stored value; the inactive one is reset to 1,
			// its minimum.
			if (_SourceEffect.DisplayByCount)
			{
				numericUpDownFlashCount.Value = _SourceEffect.FlashCount;
				numericUpDownFrequency.Value = 1;
			}
			else
			{
				numericUpDownFlashCount.Value = 1;
				numericUpDownFrequency.Value = _SourceEffect.StrobeRate;
			}
			
			// Assure we don't go over the maximum
			numericUpDownDuration.Value = Math.Min(
				(decimal)_SourceEffect.OnTime,
				numericUpDownDuration.Maximum);

			numericUpDownFlashCount.ValueChanged += numericUpDownFlashCount_ValueChanged;
			numericUpDownFrequency.ValueChanged += numericUpDownFrequency_ValueChanged;
			numericUpDownDuration.ValueChanged += numericUpDownDuration_ValueChanged;

			// Only the box for the checked mode is editable.
			numericUpDownFlashCount.Enabled = radioButtonCountBased.Checked;
			numericUpDownFrequency.Enabled = radioButtonRateBased.Checked;
		}
	}

	#endregion

	#region Eventhandlers

	/// <summary>
	/// The box is bounded to 1 through 1200 by the designer settings, so the int cast keeps a whole
	/// rate in that range.
	/// </summary>
	private void numericUpDownFrequency_ValueChanged(object sender, EventArgs e)
	{
		_SourceEffect.StrobeRate = (int)numericUpDownFrequency.Value;
		// Re-Create the EffectBitmap
		_TimelineElement.CreateMarkerBitmap();
		// Indicate that Document has been changed
		OnChanged();
	}

	/// <summary>
	/// OnTime takes the box's value directly, in the same units as the bounds set by Host, to two
	/// decimal places.
	/// </summary>
	private void numericUpDownDuration_ValueChanged(object sender, EventArgs e)
	{
		_SourceEffect.OnTime = (double)numericUpDownDuration.Value;
		// Re-Create the EffectBitmap
		_TimelineElement.CreateMarkerBitmap();
		// Indicate that Document has been changed
		OnChanged();
	}

	private void numericUpDownFlashCount_ValueChanged(object sender, EventArgs e)
	{
		_SourceEffect.FlashCount = (int)numericUpDownFlashCount.Value;
		// Re-Create the EffectBitmap
		_TimelineElement.CreateMarkerBitmap();
		// Indicate that Document has been changed
		OnChanged();
	}

	private void radioButtonFlashMethod_CheckedChanged(object sender, EventArgs e)
	{
		// A switch raises CheckedChanged on both buttons, one unchecking and one checking.
		// Returning for the unchecked one makes the update run only once.
		if (!((RadioButton)sender).Checked)
			return;

		bool isCount = radioButtonCountBased.Checked;

		_SourceEffect.DisplayByCount = isCount;
		numericUpDownFrequency.Enabled = !isCount;
		numericUpDownFlashCount.Enabled = isCount;

		// Switching mode writes the newly active box's current value to the effect, so the effect
		// matches what the enabled box shows.
		if (isCount)
			_SourceEffect.FlashCount = (int)numericUpDownFlashCount.Value;
		else
			_SourceEffect.StrobeRate = (int)numericUpDownFrequency.Value;

		// Re-Create the EffectBitmap
		_TimelineElement.CreateMarkerBitmap();
		// Indicate that Document has been changed
		OnChanged();
	}
	#endregion
	
	#region IDisposable methods
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if ( components != null )
				components.Dispose();
		}

		base.Dispose( disposing );
	}
	#endregion
	
	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StrobeEditor));
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.label2 = new System.Windows.Forms.Label();
        this.radioButtonRateBased = new System.Windows.Forms.RadioButton();
        this.radioButtonCountBased = new System.Windows.Forms.RadioButton();
        this.numericUpDownFlashCount = new System.Windows.Forms.NumericUpDown();
        this.numericUpDownFrequency = new System.Windows.Forms.NumericUpDown();
        this.label5 = new System.Windows.Forms.Label();
        this.numericUpDownDuration = new System.Windows.Forms.NumericUpDown();
        this.groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFlashCount)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFrequency)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDuration)).BeginInit();
        this.SuspendLayout();
        // 
        // groupBox1
        // 
        this.groupBox1.AccessibleDescription = null;
        this.groupBox1.AccessibleName = null;
        resources.ApplyResources(this.groupBox1, "groupBox1");
        this.groupBox1.BackgroundImage = null;
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.radioButtonRateBased);
        this.groupBox1.Controls.Add(this.radioButtonCountBased);
        this.groupBox1.Controls.Add(this.numericUpDownFlashCount);
        this.groupBox1.Controls.Add(this.numericUpDownFrequency);
        this.groupBox1.Font = null;
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.TabStop = false;
        // 
        // label2
        // 
        this.label2.AccessibleDescription = null;
        this.label2.AccessibleName = null;
        resources.ApplyResources(this.label2, "label2");
        this.label2.Font = null;
        this.label2.Name = "label2";
        // 
        // radioButtonRateBased
        // 
        this.radioButtonRateBased.AccessibleDescription = null;
        this.radioButtonRateBased.AccessibleName = null;
        resources.ApplyResources(this.radioButtonRateBased, "radioButtonRateBased");
        this.radioButtonRateBased.BackgroundImage = null;
        this.radioButtonRateBased.Font = null;
        this.radioButtonRateBased.Name = "radioButtonRateBased";
        this.radioButtonRateBased.TabStop = true;
        this.radioButtonRateBased.UseVisualStyleBackColor = true;
        this.radioButtonRateBased.CheckedChanged += new System.EventHandler(this.radioButtonFlashMethod_CheckedChanged);
        // 
        // radioButtonCountBased
        // 
        this.radioButtonCountBased.AccessibleDescription = null;
        this.radioButtonCountBased.AccessibleName = null;
        resources.ApplyResources(this.radioButtonCountBased, "radioButtonCountBased");
        this.radioButtonCountBased.BackgroundImage = null;
        this.radioButtonCountBased.Font = null;
        this.radioButtonCountBased.Name = "radioButtonCountBased";
        this.radioButtonCountBased.TabStop = true;
        this.radioButtonCountBased.UseVisualStyleBackColor = true;
        this.radioButtonCountBased.CheckedChanged += new System.EventHandler(this.radioButtonFlashMethod_CheckedChanged);
        // 
        // numericUpDownFlashCount
        // 
        this.numericUpDownFlashCount.AccessibleDescription = null;
        this.numericUpDownFlashCount.AccessibleName = null;
        resources.ApplyResources(this.numericUpDownFlashCount, "numericUpDownFlashCount");
        this.numericUpDownFlashCount.Font = null;
        this.numericUpDownFlashCount.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.numericUpDownFlashCount.Name = "numericUpDownFlashCount";
        this.numericUpDownFlashCount.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        // 
        // numericUpDownFrequency
        // 
        this.numericUpDownFrequency.AccessibleDescription = null;
        this.numericUpDownFrequency.AccessibleName = null;
        resources.ApplyResources(this.numericUpDownFrequency, "numericUpDownFrequency");
        this.numericUpDownFrequency.Font = null;
        this.numericUpDownFrequency.Maximum = new decimal(new int[] {
        1200,
        0,
        0,
        0});
        this.numericUpDownFrequency.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.numericUpDownFrequency.Name = "numericUpDownFrequency";
        this.numericUpDownFrequency.Value = new decimal(new int[] {
        60,
        0,
        0,
        0});
        // 
        // label5
        // 
        this.label5.AccessibleDescription = null;
        this.label5.AccessibleName = null;
        resources.ApplyResources(this.label5, "label5");
        this.label5.Font = null;
        this.label5.Name = "label5";
        // 
        // numericUpDownDuration
        // 
        this.numericUpDownDuration.AccessibleDescription = null;
        this.numericUpDownDuration.AccessibleName = null;
        resources.ApplyResources(this.numericUpDownDuration, "numericUpDownDuration");
        this.numericUpDownDuration.DecimalPlaces = 2;
        this.numericUpDownDuration.Font = null;
        this.numericUpDownDuration.Name = "numericUpDownDuration";
        // 
        // StrobeEditor
        // 
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.BackgroundImage = null;
        this.Controls.Add(this.numericUpDownDuration);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.groupBox1);
        this.Font = null;
        this.Name = "StrobeSourceControl";
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFlashCount)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFrequency)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDuration)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

	}
	#endregion
}
