/*
 * Edits a RotateToAngle effect through a form with three controls per axis for the offset and for
 * the final angle. The Effect setter copies the effect's values into the controls, and each
 * control handler writes one field back to the same effect object, rebuilds the host element's
 * marker bitmap and calls OnChanged. A final angle is split across a 0–359 slider, a whole-turn
 * count and a positive/negative radio pair, and the handlers rebuild the signed angle from all
 * three.
 */
using System;
using System.Windows.Forms;

using Spaghetti.Effects;

internal partial class RotateToAngleEditor : BaseForm, IEffectEditor
{
	/// <summary>
	/// The effect being edited. Handlers change it in place, so the object returned by Effect
	/// reflects every edit.
	/// </summary>
	private RotateToAngle rotateToAngleEffect;
	private Spaghetti.Projects.EffectsElementBase effectsElementBase;

	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Label ZOffsetLabel;
	public System.Windows.Forms.TrackBar ZOffsetSlider;
	private System.Windows.Forms.Label YOffsetLabel;
	public System.Windows.Forms.TrackBar YOffsetSlider;
	private System.Windows.Forms.Label XDegreesLabel;
	private System.Windows.Forms.Label XOffsetLabel;
	public System.Windows.Forms.TrackBar XOffsetSlider;
	private System.Windows.Forms.Label label5;
	private System.Windows.Forms.Label label12;
	private System.Windows.Forms.Label label13;
	private System.Windows.Forms.Label label18;
	private System.Windows.Forms.Label YFinalDegreesLabel;
	private System.Windows.Forms.Label ZFinalDegreesLabel;
	public System.Windows.Forms.TrackBar YFinalDegreesSlider;
	public System.Windows.Forms.TrackBar XFinalDegreesSlider;
	private System.Windows.Forms.Label label21;
	public System.Windows.Forms.TrackBar ZFinalDegreesSlider;
	private System.Windows.Forms.Label XFinalDegreesLabel;
	private System.Windows.Forms.NumericUpDown XEvolutionsNumericUpDown;
	private System.Windows.Forms.NumericUpDown YEvolutionsNumericUpDown;
	private System.Windows.Forms.NumericUpDown ZEvolutionsNumericUpDown;
	private SeparatorBar separatorBar;
	private System.Windows.Forms.Panel ZNegPosPanel;
	private System.Windows.Forms.RadioButton ZNeg;
	private System.Windows.Forms.RadioButton ZPos;
	private System.Windows.Forms.Panel YNegPosPanel;
	private System.Windows.Forms.RadioButton YNeg;
	private System.Windows.Forms.RadioButton YPos;
	private System.Windows.Forms.Panel XNegPosPanel;
	private System.Windows.Forms.RadioButton XNeg;
	private System.Windows.Forms.RadioButton XPos;

	public RotateToAngleEditor()
	{
		InitializeComponent();

		// The editor starts with an all-zero effect until Effect is assigned.
		rotateToAngleEffect = new RotateToAngle(0, 0, 0, 0, 0, 0);
	}

	[System.ComponentModel.Browsable(false)]
	public Spaghetti.Effects.Effect Effect
	{
		get
		{
			return rotateToAngleEffect;
		}

		set
		{
			if (value == null)
				return;

			RotateToAngle rotateToAngleEffectTmp = value as RotateToAngle;

			rotateToAngleEffect = rotateToAngleEffectTmp;

			// Setting TrackBar.Value does not raise Scroll, so this does not call the handler. The
			// offset must lie in -180..180, the slider range set in InitializeComponent, or the
			// assignment throws.
			this.XOffsetSlider.Value = rotateToAngleEffect.xDegreesOffset;
			this.XOffsetLabel.Text = rotateToAngleEffect.xDegreesOffset.ToString();

			this.YOffsetSlider.Value = rotateToAngleEffect.yDegreesOffset;
			this.YOffsetLabel.Text = rotateToAngleEffect.yDegreesOffset.ToString();

			this.ZOffsetSlider.Value = rotateToAngleEffect.zDegreesOffset;
			this.ZOffsetLabel.Text = rotateToAngleEffect.zDegreesOffset.ToString();

			int xDegreesFinal = rotateToAngleEffect.xDegreesFinal;
			// C# keeps the dividend's sign in % and truncates /, so the magnitude splits cleanly.
			// For example, -725 gives tick |-5| = 5 and turns |-2| = 2, with the sign shown by
			// XNeg.
			int tick = System.Math.Abs(xDegreesFinal % 360);

			this.XFinalDegreesSlider.Value       = tick;
			this.XFinalDegreesLabel.Text         = tick.ToString();
			// Setting the turn count can raise ValueChanged, which runs XFinalDegreesSlider_Scroll
			// and rewrites xDegreesFinal from the controls. The slider is set first so that the
			// rewrite reads the new tick. The radio step below then fixes the sign.
			this.XEvolutionsNumericUpDown.Value  = System.Math.Abs(xDegreesFinal / 360);

			// Checking XNeg unchecks XPos, which raises XPos.CheckedChanged and reruns the handler
			// with the new sign. This makes the value rewritten during loading end at the loaded
			// angle.
			if (xDegreesFinal >= 0)
				this.XPos.Checked = true;
			else
				this.XNeg.Checked = true;

			int yDegreesFinal = rotateToAngleEffect.yDegreesFinal;
			tick = System.Math.Abs(yDegreesFinal % 360);

			this.YFinalDegreesSlider.Value       = tick;
			this.YFinalDegreesLabel.Text         = tick.ToString();
			this.YEvolutionsNumericUpDown.Value  = System.Math.Abs(yDegreesFinal / 360);

			if (yDegreesFinal >= 0)
				this.YPos.Checked = true;
			else
				this.YNeg.Checked = true;

			int zDegreesFinal = rotateToAngleEffect.zDegreesFinal;
			tick = System.Math.Abs(zDegreesFinal % 360);

			this.ZFinalDegreesSlider.Value       = tick;
			this.ZFinalDegreesLabel.Text         = tick.ToString();
			this.ZEvolutionsNumericUpDown.Value  = System.Math.Abs(zDegreesFinal / 360);

			if (zDegreesFinal >= 0)
				this.ZPos.Checked = true;
			else
				this.ZNeg.Checked = true;
		}
	}

	/// <summary>
	/// Stores the effect element that contains the class
	/// instance of this user control, so that its markers
	/// can be redrawn when a value changes.
	/// </summary>
	[System.ComponentModel.Browsable(false)]
	public EffectsElementHost Host
	{
		set
		{
			// The value is cast with as, so an Element of another type leaves
			// effectsElementBase null.
			this.effectsElementBase = value.Element as Spaghetti.Projects.EffectsElementBase;
		}
	}

	/// <summary>
	/// Every handler redraws markers through effectsElementBase. Host must therefore be set
	/// before any control event fires, including events raised while Effect loads a new
	/// effect.
	/// </summary>
	private void XOffsetSlider_Scroll(object sender, EventArgs e)
	{
		this.XOffsetLabel.Text = this.XOffsetSlider.Value.ToString();
		
		this.rotateToAngleEffect.xDegreesOffset = this.XOffsetSlider.Value;

		effectsElementBase.CreateMarkerBitmap();

		OnChanged();
	}

	private void YOffsetSlider_Scroll(object sender, EventArgs e)
	{
		this.YOffsetLabel.Text = this.YOffsetSlider.Value.ToString();

		this.rotateToAngleEffect.yDegreesOffset = this.YOffsetSlider.Value;

		effectsElementBase.CreateMarkerBitmap();

		OnChanged();
	}

	private void ZOffsetSlider_Scroll(object sender, EventArgs e)
	{
		this.ZOffsetLabel.Text = this.ZOffsetSlider.Value.ToString();

		this.rotateToAngleEffect.zDegreesOffset = this.ZOffsetSlider.Value;

		effectsElementBase.CreateMarkerBitmap();

		OnChanged();
	}

	private void XFinalDegreesSlider_Scroll(object sender, EventArgs e)
	{
		XFinalDegreesLabel.Text = XFinalDegreesSlider.Value.ToString();

		int sign = 0;

		if (XPos.Checked) sign = 1; else sign = -1;

		// The angle is rebuilt as sign × (tick + turns × 360). For example, slider 90, one turn
		// and XPos checked give 450, and the same controls with XPos unchecked give -450. Any
		// state other than XPos checked counts as negative.
		this.rotateToAngleEffect.xDegreesFinal = sign * (this.XFinalDegreesSlider.Value + (int)this.XEvolutionsNumericUpDown.Value * 360);

		// The markers are rebuilt after the field is written, so the bitmap shows the new angle.
		effectsElementBase.CreateMarkerBitmap();

		OnChanged();
	}

	private void YFinalDegreesSlider_Scroll(object sender, EventArgs e)
	{
		YFinalDegreesLabel.Text = YFinalDegreesSlider.Value.ToString();

		int sign = 0;

		if (YPos.Checked) sign = 1; else sign = -1;

		// The same recombination as for X, driven by YPos and the Y turn count.
		this.rotateToAngleEffect.yDegreesFinal = sign * (this.YFinalDegreesSlider.Value + (int)this.YEvolutionsNumericUpDown.Value * 360);

		effectsElementBase.CreateMarkerBitmap();

		OnChanged();
	}

	private void ZFinalDegreesSlider_Scroll(object sender, EventArgs e)
	{
		ZFinalDegreesLabel.Text = ZFinalDegreesSlider.Value.ToString();

		int sign = 0;
		
		if (ZPos.Checked) sign = 1; else sign = -1;

		// The same recombination as for X, driven by ZPos and the Z turn count.
		this.rotateToAngleEffect.zDegreesFinal = sign * (this.ZFinalDegreesSlider.Value + (int)this.ZEvolutionsNumericUpDown.Value * 360);

		effectsElementBase.CreateMarkerBitmap();

		OnChanged();
	}
}
