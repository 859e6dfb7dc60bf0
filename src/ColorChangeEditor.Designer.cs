partial class ColorChangeEditor
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorChangeEditor));
        this.BtnStartColor = new System.Windows.Forms.Button();
        this.BtnEndColor = new System.Windows.Forms.Button();
        this.NumDisplayTime = new System.Windows.Forms.NumericUpDown();
        this.GroupStartColor = new System.Windows.Forms.GroupBox();
        this.NumStartSpectrum = new System.Windows.Forms.NumericUpDown();
        this.RadioStartCustom = new System.Windows.Forms.RadioButton();
        this.RadioStartSpectrum = new System.Windows.Forms.RadioButton();
        this.RadioStartSource = new System.Windows.Forms.RadioButton();
        this.GroupEndColor = new System.Windows.Forms.GroupBox();
        this.NumEndSpectrum = new System.Windows.Forms.NumericUpDown();
        this.RadioEndCustom = new System.Windows.Forms.RadioButton();
        this.RadioEndSpectrum = new System.Windows.Forms.RadioButton();
        this.RadioEndSource = new System.Windows.Forms.RadioButton();
        this.PercentDurationRadio = new System.Windows.Forms.RadioButton();
        this.NumPercent = new System.Windows.Forms.NumericUpDown();
        this.GroupDisplayTime = new System.Windows.Forms.GroupBox();
        this.ManualRadio = new System.Windows.Forms.RadioButton();
        this.SameAsStartCheckBox = new System.Windows.Forms.CheckBox();
        ((System.ComponentModel.ISupportInitialize)(this.NumDisplayTime)).BeginInit();
        this.GroupStartColor.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.NumStartSpectrum)).BeginInit();
        this.GroupEndColor.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.NumEndSpectrum)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.NumPercent)).BeginInit();
        this.GroupDisplayTime.SuspendLayout();
        this.SuspendLayout();
        // 
        // BtnStartColor
        // 
        this.BtnStartColor.AccessibleDescription = null;
        this.BtnStartColor.AccessibleName = null;
        resources.ApplyResources(this.BtnStartColor, "BtnStartColor");
        this.BtnStartColor.BackColor = System.Drawing.Color.LightSteelBlue;
        this.BtnStartColor.BackgroundImage = null;
        this.BtnStartColor.Font = null;
        this.BtnStartColor.Name = "BtnStartColor";
        this.BtnStartColor.UseVisualStyleBackColor = false;
        this.BtnStartColor.Click += new System.EventHandler(this.SelectStartColorHandler);
        // 
        // BtnEndColor
        // 
        this.BtnEndColor.AccessibleDescription = null;
        this.BtnEndColor.AccessibleName = null;
        resources.ApplyResources(this.BtnEndColor, "BtnEndColor");
        this.BtnEndColor.BackColor = System.Drawing.Color.LightSteelBlue;
        this.BtnEndColor.BackgroundImage = null;
        this.BtnEndColor.Font = null;
        this.BtnEndColor.Name = "BtnEndColor";
        this.BtnEndColor.UseVisualStyleBackColor = false;
        this.BtnEndColor.Click += new System.EventHandler(this.SelectEndColorHandler);
        // 
        // NumDisplayTime
        // 
        this.NumDisplayTime.AccessibleDescription = null;
        this.NumDisplayTime.AccessibleName = null;
        resources.ApplyResources(this.NumDisplayTime, "NumDisplayTime");
        this.NumDisplayTime.DecimalPlaces = 2;
        this.NumDisplayTime.Font = null;
        this.NumDisplayTime.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        131072});
        this.NumDisplayTime.Name = "NumDisplayTime";
        this.NumDisplayTime.Value = new decimal(new int[] {
        1,
        0,
        0,
        131072});
        this.NumDisplayTime.ValueChanged += new System.EventHandler(this.NumDisplayTime_ValueChanged);
        this.NumDisplayTime.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Pass_KeyUp);
        // 
        // GroupStartColor
        // 
        this.GroupStartColor.AccessibleDescription = null;
        this.GroupStartColor.AccessibleName = null;
        resources.ApplyResources(this.GroupStartColor, "GroupStartColor");
        this.GroupStartColor.BackgroundImage = null;
        this.GroupStartColor.Controls.Add(this.NumStartSpectrum);
        this.GroupStartColor.Controls.Add(this.RadioStartCustom);
        this.GroupStartColor.Controls.Add(this.RadioStartSpectrum);
        this.GroupStartColor.Controls.Add(this.RadioStartSource);
        this.GroupStartColor.Controls.Add(this.BtnStartColor);
        this.GroupStartColor.Font = null;
        this.GroupStartColor.Name = "GroupStartColor";
        this.GroupStartColor.TabStop = false;
        // 
        // NumStartSpectrum
        // 
        this.NumStartSpectrum.AccessibleDescription = null;
        this.NumStartSpectrum.AccessibleName = null;
        resources.ApplyResources(this.NumStartSpectrum, "NumStartSpectrum");
        this.NumStartSpectrum.Font = null;
        this.NumStartSpectrum.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.NumStartSpectrum.Name = "NumStartSpectrum";
        this.NumStartSpectrum.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.NumStartSpectrum.ValueChanged += new System.EventHandler(this.NumStartSpectrum_ValueChanged);
        this.NumStartSpectrum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Pass_KeyUp);
        // 
        // RadioStartCustom
        // 
        this.RadioStartCustom.AccessibleDescription = null;
        this.RadioStartCustom.AccessibleName = null;
        resources.ApplyResources(this.RadioStartCustom, "RadioStartCustom");
        this.RadioStartCustom.BackgroundImage = null;
        this.RadioStartCustom.Font = null;
        this.RadioStartCustom.Name = "RadioStartCustom";
        this.RadioStartCustom.TabStop = true;
        this.RadioStartCustom.UseVisualStyleBackColor = true;
        this.RadioStartCustom.CheckedChanged += new System.EventHandler(this.RadioStartColor_CheckedChanged);
        // 
        // RadioStartSpectrum
        // 
        this.RadioStartSpectrum.AccessibleDescription = null;
        this.RadioStartSpectrum.AccessibleName = null;
        resources.ApplyResources(this.RadioStartSpectrum, "RadioStartSpectrum");
        this.RadioStartSpectrum.BackgroundImage = null;
        this.RadioStartSpectrum.Font = null;
        this.RadioStartSpectrum.Name = "RadioStartSpectrum";
        this.RadioStartSpectrum.TabStop = true;
        this.RadioStartSpectrum.UseVisualStyleBackColor = true;
        this.RadioStartSpectrum.CheckedChanged += new System.EventHandler(this.RadioStartColor_CheckedChanged);
        // 
        // RadioStartSource
        // 
        this.RadioStartSource.AccessibleDescription = null;
        this.RadioStartSource.AccessibleName = null;
        resources.ApplyResources(this.RadioStartSource, "RadioStartSource");
        this.RadioStartSource.BackgroundImage = null;
        this.RadioStartSource.Font = null;
        this.RadioStartSource.Name = "RadioStartSource";
        this.RadioStartSource.TabStop = true;
        this.RadioStartSource.UseVisualStyleBackColor = true;
        this.RadioStartSource.CheckedChanged += new System.EventHandler(this.RadioStartColor_CheckedChanged);
        // 
        // GroupEndColor
        // 
        this.GroupEndColor.AccessibleDescription = null;
        this.GroupEndColor.AccessibleName = null;
        resources.ApplyResources(this.GroupEndColor, "GroupEndColor");
        this.GroupEndColor.BackgroundImage = null;
        this.GroupEndColor.Controls.Add(this.NumEndSpectrum);
        this.GroupEndColor.Controls.Add(this.RadioEndCustom);
        this.GroupEndColor.Controls.Add(this.RadioEndSpectrum);
        this.GroupEndColor.Controls.Add(this.RadioEndSource);
        this.GroupEndColor.Controls.Add(this.BtnEndColor);
        this.GroupEndColor.Font = null;
        this.GroupEndColor.Name = "GroupEndColor";
        this.GroupEndColor.TabStop = false;
        // 
        // NumEndSpectrum
        // 
        this.NumEndSpectrum.AccessibleDescription = null;
        this.NumEndSpectrum.AccessibleName = null;
        resources.ApplyResources(this.NumEndSpectrum, "NumEndSpectrum");
        this.NumEndSpectrum.Font = null;
        this.NumEndSpectrum.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.NumEndSpectrum.Name = "NumEndSpectrum";
        this.NumEndSpectrum.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.NumEndSpectrum.ValueChanged += new System.EventHandler(this.NumEndSpectrum_ValueChanged);
        this.NumEndSpectrum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Pass_KeyUp);
        // 
        // RadioEndCustom
        // 
        this.RadioEndCustom.AccessibleDescription = null;
        this.RadioEndCustom.AccessibleName = null;
        resources.ApplyResources(this.RadioEndCustom, "RadioEndCustom");
        this.RadioEndCustom.BackgroundImage = null;
        this.RadioEndCustom.Font = null;
        this.RadioEndCustom.Name = "RadioEndCustom";
        this.RadioEndCustom.TabStop = true;
        this.RadioEndCustom.UseVisualStyleBackColor = true;
        this.RadioEndCustom.CheckedChanged += new System.EventHandler(this.RadioEndColor_CheckedChanged);
        // 
        // RadioEndSpectrum
        // 
        this.RadioEndSpectrum.AccessibleDescription = null;
        this.RadioEndSpectrum.AccessibleName = null;
        resources.ApplyResources(this.RadioEndSpectrum, "RadioEndSpectrum");
        this.RadioEndSpectrum.BackgroundImage = null;
        this.RadioEndSpectrum.Font = null;
        this.RadioEndSpectrum.Name = "RadioEndSpectrum";
        this.RadioEndSpectrum.TabStop = true;
        this.RadioEndSpectrum.UseVisualStyleBackColor = true;
        this.RadioEndSpectrum.CheckedChanged += new System.EventHandler(this.RadioEndColor_CheckedChanged);
        // 
        // RadioEndSource
        // 
        this.RadioEndSource.AccessibleDescription = null;
        this.RadioEndSource.AccessibleName = null;
        resources.ApplyResources(this.RadioEndSource, "RadioEndSource");
        this.RadioEndSource.BackgroundImage = null;
        this.RadioEndSource.Font = null;
        this.RadioEndSource.Name = "RadioEndSource";
        this.RadioEndSource.TabStop = true;
        this.RadioEndSource.UseVisualStyleBackColor = true;
        this.RadioEndSource.CheckedChanged += new System.EventHandler(this.RadioEndColor_CheckedChanged);
        // 
        // PercentDurationRadio
        // 
        this.PercentDurationRadio.AccessibleDescription = null;
        this.PercentDurationRadio.AccessibleName = null;
        resources.ApplyResources(this.PercentDurationRadio, "PercentDurationRadio");
        this.PercentDurationRadio.BackgroundImage = null;
        this.PercentDurationRadio.Font = null;
        this.PercentDurationRadio.Name = "PercentDurationRadio";
        this.PercentDurationRadio.TabStop = true;
        this.PercentDurationRadio.UseVisualStyleBackColor = true;
        this.PercentDurationRadio.CheckedChanged += new System.EventHandler(this.DisplayByRadio_CheckedChanged);
        // 
        // NumPercent
        // 
        this.NumPercent.AccessibleDescription = null;
        this.NumPercent.AccessibleName = null;
        resources.ApplyResources(this.NumPercent, "NumPercent");
        this.NumPercent.Font = null;
        this.NumPercent.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.NumPercent.Name = "NumPercent";
        this.NumPercent.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.NumPercent.ValueChanged += new System.EventHandler(this.NumPercent_ValueChanged);
        this.NumPercent.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Pass_KeyUp);
        // 
        // GroupDisplayTime
        // 
        this.GroupDisplayTime.AccessibleDescription = null;
        this.GroupDisplayTime.AccessibleName = null;
        resources.ApplyResources(this.GroupDisplayTime, "GroupDisplayTime");
        this.GroupDisplayTime.BackgroundImage = null;
        this.GroupDisplayTime.Controls.Add(this.ManualRadio);
        this.GroupDisplayTime.Controls.Add(this.PercentDurationRadio);
        this.GroupDisplayTime.Controls.Add(this.NumPercent);
        this.GroupDisplayTime.Controls.Add(this.NumDisplayTime);
        this.GroupDisplayTime.Font = null;
        this.GroupDisplayTime.Name = "GroupDisplayTime";
        this.GroupDisplayTime.TabStop = false;
        // 
        // ManualRadio
        // 
        this.ManualRadio.AccessibleDescription = null;
        this.ManualRadio.AccessibleName = null;
        resources.ApplyResources(this.ManualRadio, "ManualRadio");
        this.ManualRadio.BackgroundImage = null;
        this.ManualRadio.Font = null;
        this.ManualRadio.Name = "ManualRadio";
        this.ManualRadio.TabStop = true;
        this.ManualRadio.UseVisualStyleBackColor = true;
        this.ManualRadio.CheckedChanged += new System.EventHandler(this.DisplayByRadio_CheckedChanged);
        // 
        // SameAsStartCheckBox
        // 
        this.SameAsStartCheckBox.AccessibleDescription = null;
        this.SameAsStartCheckBox.AccessibleName = null;
        resources.ApplyResources(this.SameAsStartCheckBox, "SameAsStartCheckBox");
        this.SameAsStartCheckBox.BackgroundImage = null;
        this.SameAsStartCheckBox.Font = null;
        this.SameAsStartCheckBox.Name = "SameAsStartCheckBox";
        this.SameAsStartCheckBox.UseVisualStyleBackColor = true;
        this.SameAsStartCheckBox.CheckedChanged += new System.EventHandler(this.SameAsStartHandler);
        // 
        // ColorChangeEditor
        // 
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.BackgroundImage = null;
        this.Controls.Add(this.SameAsStartCheckBox);
        this.Controls.Add(this.GroupDisplayTime);
        this.Controls.Add(this.GroupEndColor);
        this.Controls.Add(this.GroupStartColor);
        this.Font = null;
        this.Name = "ColorChange";
        ((System.ComponentModel.ISupportInitialize)(this.NumDisplayTime)).EndInit();
        this.GroupStartColor.ResumeLayout(false);
        this.GroupStartColor.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.NumStartSpectrum)).EndInit();
        this.GroupEndColor.ResumeLayout(false);
        this.GroupEndColor.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.NumEndSpectrum)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.NumPercent)).EndInit();
        this.GroupDisplayTime.ResumeLayout(false);
        this.GroupDisplayTime.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private System.Windows.Forms.Button BtnStartColor;
    private System.Windows.Forms.Button BtnEndColor;
    private System.Windows.Forms.NumericUpDown NumDisplayTime;
    private System.Windows.Forms.GroupBox GroupStartColor;
    private System.Windows.Forms.GroupBox GroupEndColor;
    private System.Windows.Forms.RadioButton PercentDurationRadio;
    private System.Windows.Forms.NumericUpDown NumPercent;
    private System.Windows.Forms.GroupBox GroupDisplayTime;
    private System.Windows.Forms.RadioButton ManualRadio;
    private System.Windows.Forms.RadioButton RadioStartCustom;
    private System.Windows.Forms.RadioButton RadioStartSpectrum;
    private System.Windows.Forms.RadioButton RadioStartSource;
    private System.Windows.Forms.RadioButton RadioEndCustom;
    private System.Windows.Forms.RadioButton RadioEndSource;
    private System.Windows.Forms.RadioButton RadioEndSpectrum;
    private System.Windows.Forms.NumericUpDown NumStartSpectrum;
    private System.Windows.Forms.NumericUpDown NumEndSpectrum;
    private System.Windows.Forms.CheckBox SameAsStartCheckBox;
}
