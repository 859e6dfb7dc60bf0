partial class RotateToAngleEditor {
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RotateToAngleEditor));
        this.ZOffsetLabel = new System.Windows.Forms.Label();
        this.ZOffsetSlider = new System.Windows.Forms.TrackBar();
        this.YOffsetLabel = new System.Windows.Forms.Label();
        this.YOffsetSlider = new System.Windows.Forms.TrackBar();
        this.XDegreesLabel = new System.Windows.Forms.Label();
        this.XOffsetLabel = new System.Windows.Forms.Label();
        this.XOffsetSlider = new System.Windows.Forms.TrackBar();
        this.label5 = new System.Windows.Forms.Label();
        this.label12 = new System.Windows.Forms.Label();
        this.label13 = new System.Windows.Forms.Label();
        this.label18 = new System.Windows.Forms.Label();
        this.YFinalDegreesLabel = new System.Windows.Forms.Label();
        this.ZFinalDegreesLabel = new System.Windows.Forms.Label();
        this.YFinalDegreesSlider = new System.Windows.Forms.TrackBar();
        this.XFinalDegreesSlider = new System.Windows.Forms.TrackBar();
        this.label21 = new System.Windows.Forms.Label();
        this.ZFinalDegreesSlider = new System.Windows.Forms.TrackBar();
        this.XFinalDegreesLabel = new System.Windows.Forms.Label();
        this.XEvolutionsNumericUpDown = new System.Windows.Forms.NumericUpDown();
        this.YEvolutionsNumericUpDown = new System.Windows.Forms.NumericUpDown();
        this.ZEvolutionsNumericUpDown = new System.Windows.Forms.NumericUpDown();
        this.ZNegPosPanel = new System.Windows.Forms.Panel();
        this.ZNeg = new System.Windows.Forms.RadioButton();
        this.ZPos = new System.Windows.Forms.RadioButton();
        this.YNegPosPanel = new System.Windows.Forms.Panel();
        this.YNeg = new System.Windows.Forms.RadioButton();
        this.YPos = new System.Windows.Forms.RadioButton();
        this.XNegPosPanel = new System.Windows.Forms.Panel();
        this.XNeg = new System.Windows.Forms.RadioButton();
        this.XPos = new System.Windows.Forms.RadioButton();
        this.separatorBar = new SeparatorBar();
        ((System.ComponentModel.ISupportInitialize)(this.ZOffsetSlider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.YOffsetSlider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.XOffsetSlider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.YFinalDegreesSlider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.XFinalDegreesSlider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.ZFinalDegreesSlider)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.XEvolutionsNumericUpDown)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.YEvolutionsNumericUpDown)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.ZEvolutionsNumericUpDown)).BeginInit();
        this.ZNegPosPanel.SuspendLayout();
        this.YNegPosPanel.SuspendLayout();
        this.XNegPosPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // ZOffsetLabel
        // 
        this.ZOffsetLabel.AccessibleDescription = null;
        this.ZOffsetLabel.AccessibleName = null;
        resources.ApplyResources(this.ZOffsetLabel, "XDegreesLabel");
        this.ZOffsetLabel.BackColor = System.Drawing.Color.AliceBlue;
        this.ZOffsetLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.ZOffsetLabel.Font = null;
        this.ZOffsetLabel.ForeColor = System.Drawing.Color.Black;
        this.ZOffsetLabel.Name = "XDegreesLabel";
        // 
        // ZOffsetSlider
        // 
        this.ZOffsetSlider.AccessibleDescription = null;
        this.ZOffsetSlider.AccessibleName = null;
        resources.ApplyResources(this.ZOffsetSlider, "XDegreesTrackBar");
        this.ZOffsetSlider.BackColor = System.Drawing.Color.AliceBlue;
        this.ZOffsetSlider.BackgroundImage = null;
        this.ZOffsetSlider.Font = null;
        this.ZOffsetSlider.Maximum = 180;
        this.ZOffsetSlider.Minimum = -180;
        this.ZOffsetSlider.Name = "XDegreesTrackBar";
        this.ZOffsetSlider.TickFrequency = 10;
        this.ZOffsetSlider.Scroll += new System.EventHandler(this.ZOffsetSlider_Scroll);
        // 
        // YOffsetLabel
        // 
        this.YOffsetLabel.AccessibleDescription = null;
        this.YOffsetLabel.AccessibleName = null;
        resources.ApplyResources(this.YOffsetLabel, "YDegreesLabel");
        this.YOffsetLabel.BackColor = System.Drawing.Color.AliceBlue;
        this.YOffsetLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.YOffsetLabel.Font = null;
        this.YOffsetLabel.ForeColor = System.Drawing.Color.Black;
        this.YOffsetLabel.Name = "YDegreesLabel";
        // 
        // YOffsetSlider
        // 
        this.YOffsetSlider.AccessibleDescription = null;
        this.YOffsetSlider.AccessibleName = null;
        resources.ApplyResources(this.YOffsetSlider, "YTrackBar");
        this.YOffsetSlider.BackColor = System.Drawing.Color.AliceBlue;
        this.YOffsetSlider.BackgroundImage = null;
        this.YOffsetSlider.Font = null;
        this.YOffsetSlider.Maximum = 180;
        this.YOffsetSlider.Minimum = -180;
        this.YOffsetSlider.Name = "YTrackBar";
        this.YOffsetSlider.TickFrequency = 10;
        this.YOffsetSlider.Scroll += new System.EventHandler(this.YOffsetSlider_Scroll);
        // 
        // XDegreesLabel
        // 
        this.XDegreesLabel.AccessibleDescription = null;
        this.XDegreesLabel.AccessibleName = null;
        resources.ApplyResources(this.XDegreesLabel, "XDegreesLabel1");
        this.XDegreesLabel.Font = null;
        this.XDegreesLabel.Name = "XDegreesLabel1";
        // 
        // XOffsetLabel
        // 
        this.XOffsetLabel.AccessibleDescription = null;
        this.XOffsetLabel.AccessibleName = null;
        resources.ApplyResources(this.XOffsetLabel, "YDegreesOffsetLabel");
        this.XOffsetLabel.BackColor = System.Drawing.Color.AliceBlue;
        this.XOffsetLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.XOffsetLabel.Font = null;
        this.XOffsetLabel.ForeColor = System.Drawing.Color.Black;
        this.XOffsetLabel.Name = "YDegreesOffsetLabel";
        // 
        // XOffsetSlider
        // 
        this.XOffsetSlider.AccessibleDescription = null;
        this.XOffsetSlider.AccessibleName = null;
        resources.ApplyResources(this.XOffsetSlider, "XDegreesOffsetTrackBar");
        this.XOffsetSlider.BackColor = System.Drawing.Color.AliceBlue;
        this.XOffsetSlider.BackgroundImage = null;
        this.XOffsetSlider.Font = null;
        this.XOffsetSlider.Maximum = 180;
        this.XOffsetSlider.Minimum = -180;
        this.XOffsetSlider.Name = "XDegreesOffsetTrackBar";
        this.XOffsetSlider.TickFrequency = 10;
        this.XOffsetSlider.Scroll += new System.EventHandler(this.XOffsetSlider_Scroll);
        // 
        // label5
        // 
        this.label5.AccessibleDescription = null;
        this.label5.AccessibleName = null;
        resources.ApplyResources(this.label5, "label5");
        this.label5.Font = null;
        this.label5.Name = "label5";
        // 
        // label12
        // 
        this.label12.AccessibleDescription = null;
        this.label12.AccessibleName = null;
        resources.ApplyResources(this.label12, "label12");
        this.label12.Font = null;
        this.label12.Name = "label12";
        // 
        // label13
        // 
        this.label13.AccessibleDescription = null;
        this.label13.AccessibleName = null;
        resources.ApplyResources(this.label13, "label13");
        this.label13.Font = null;
        this.label13.Name = "label13";
        // 
        // label18
        // 
        this.label18.AccessibleDescription = null;
        this.label18.AccessibleName = null;
        resources.ApplyResources(this.label18, "label18");
        this.label18.Font = null;
        this.label18.Name = "label18";
        // 
        // YFinalDegreesLabel
        // 
        this.YFinalDegreesLabel.AccessibleDescription = null;
        this.YFinalDegreesLabel.AccessibleName = null;
        resources.ApplyResources(this.YFinalDegreesLabel, "label15");
        this.YFinalDegreesLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.YFinalDegreesLabel.Font = null;
        this.YFinalDegreesLabel.Name = "label15";
        // 
        // ZFinalDegreesLabel
        // 
        this.ZFinalDegreesLabel.AccessibleDescription = null;
        this.ZFinalDegreesLabel.AccessibleName = null;
        resources.ApplyResources(this.ZFinalDegreesLabel, "label16");
        this.ZFinalDegreesLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.ZFinalDegreesLabel.Font = null;
        this.ZFinalDegreesLabel.Name = "label16";
        // 
        // YFinalDegreesSlider
        // 
        this.YFinalDegreesSlider.AccessibleDescription = null;
        this.YFinalDegreesSlider.AccessibleName = null;
        resources.ApplyResources(this.YFinalDegreesSlider, "tickRateTrackBar");
        this.YFinalDegreesSlider.BackColor = System.Drawing.Color.AliceBlue;
        this.YFinalDegreesSlider.BackgroundImage = null;
        this.YFinalDegreesSlider.Font = null;
        this.YFinalDegreesSlider.Maximum = 359;
        this.YFinalDegreesSlider.Name = "tickRateTrackBar";
        this.YFinalDegreesSlider.TickFrequency = 10;
        this.YFinalDegreesSlider.Scroll += new System.EventHandler(this.YFinalDegreesSlider_Scroll);
        // 
        // XFinalDegreesSlider
        // 
        this.XFinalDegreesSlider.AccessibleDescription = null;
        this.XFinalDegreesSlider.AccessibleName = null;
        resources.ApplyResources(this.XFinalDegreesSlider, "angleOffsetTrackBar");
        this.XFinalDegreesSlider.BackColor = System.Drawing.Color.AliceBlue;
        this.XFinalDegreesSlider.BackgroundImage = null;
        this.XFinalDegreesSlider.Font = null;
        this.XFinalDegreesSlider.LargeChange = 10;
        this.XFinalDegreesSlider.Maximum = 359;
        this.XFinalDegreesSlider.Name = "angleOffsetTrackBar";
        this.XFinalDegreesSlider.SmallChange = 5;
        this.XFinalDegreesSlider.TickFrequency = 10;
        this.XFinalDegreesSlider.Scroll += new System.EventHandler(this.XFinalDegreesSlider_Scroll);
        // 
        // label21
        // 
        this.label21.AccessibleDescription = null;
        this.label21.AccessibleName = null;
        resources.ApplyResources(this.label21, "label21");
        this.label21.Font = null;
        this.label21.Name = "label21";
        // 
        // ZFinalDegreesSlider
        // 
        this.ZFinalDegreesSlider.AccessibleDescription = null;
        this.ZFinalDegreesSlider.AccessibleName = null;
        resources.ApplyResources(this.ZFinalDegreesSlider, "angleTrackBar");
        this.ZFinalDegreesSlider.BackColor = System.Drawing.Color.AliceBlue;
        this.ZFinalDegreesSlider.BackgroundImage = null;
        this.ZFinalDegreesSlider.Font = null;
        this.ZFinalDegreesSlider.Maximum = 359;
        this.ZFinalDegreesSlider.Name = "angleTrackBar";
        this.ZFinalDegreesSlider.TickFrequency = 10;
        this.ZFinalDegreesSlider.Scroll += new System.EventHandler(this.ZFinalDegreesSlider_Scroll);
        // 
        // XFinalDegreesLabel
        // 
        this.XFinalDegreesLabel.AccessibleDescription = null;
        this.XFinalDegreesLabel.AccessibleName = null;
        resources.ApplyResources(this.XFinalDegreesLabel, "angleLabel");
        this.XFinalDegreesLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.XFinalDegreesLabel.Font = null;
        this.XFinalDegreesLabel.Name = "angleLabel";
        // 
        // XEvolutionsNumericUpDown
        // 
        this.XEvolutionsNumericUpDown.AccessibleDescription = null;
        this.XEvolutionsNumericUpDown.AccessibleName = null;
        resources.ApplyResources(this.XEvolutionsNumericUpDown, "angleEvolutionsNumericUpDown");
        this.XEvolutionsNumericUpDown.Font = null;
        this.XEvolutionsNumericUpDown.Name = "angleEvolutionsNumericUpDown";
        this.XEvolutionsNumericUpDown.ValueChanged += new System.EventHandler(this.XFinalDegreesSlider_Scroll);
        // 
        // YEvolutionsNumericUpDown
        // 
        this.YEvolutionsNumericUpDown.AccessibleDescription = null;
        this.YEvolutionsNumericUpDown.AccessibleName = null;
        resources.ApplyResources(this.YEvolutionsNumericUpDown, "offsetEvolutionsNumericUpDown");
        this.YEvolutionsNumericUpDown.Font = null;
        this.YEvolutionsNumericUpDown.Name = "offsetEvolutionsNumericUpDown";
        this.YEvolutionsNumericUpDown.ValueChanged += new System.EventHandler(this.YFinalDegreesSlider_Scroll);
        // 
        // ZEvolutionsNumericUpDown
        // 
        this.ZEvolutionsNumericUpDown.AccessibleDescription = null;
        this.ZEvolutionsNumericUpDown.AccessibleName = null;
        resources.ApplyResources(this.ZEvolutionsNumericUpDown, "tickEvolutionsNumericUpDown");
        this.ZEvolutionsNumericUpDown.Font = null;
        this.ZEvolutionsNumericUpDown.Name = "tickEvolutionsNumericUpDown";
        this.ZEvolutionsNumericUpDown.ValueChanged += new System.EventHandler(this.ZFinalDegreesSlider_Scroll);
        // 
        // ZNegPosPanel
        // 
        this.ZNegPosPanel.AccessibleDescription = null;
        this.ZNegPosPanel.AccessibleName = null;
        resources.ApplyResources(this.ZNegPosPanel, "tickNegPosPanel");
        this.ZNegPosPanel.BackgroundImage = null;
        this.ZNegPosPanel.Controls.Add(this.ZNeg);
        this.ZNegPosPanel.Controls.Add(this.ZPos);
        this.ZNegPosPanel.Font = null;
        this.ZNegPosPanel.Name = "tickNegPosPanel";
        // 
        // ZNeg
        // 
        this.ZNeg.AccessibleDescription = null;
        this.ZNeg.AccessibleName = null;
        resources.ApplyResources(this.ZNeg, "xPos");
        this.ZNeg.BackgroundImage = null;
        this.ZNeg.Font = null;
        this.ZNeg.Name = "xPos";
        this.ZNeg.TabStop = true;
        this.ZNeg.UseVisualStyleBackColor = true;
        // 
        // ZPos
        // 
        this.ZPos.AccessibleDescription = null;
        this.ZPos.AccessibleName = null;
        resources.ApplyResources(this.ZPos, "XNeg");
        this.ZPos.BackgroundImage = null;
        this.ZPos.Font = null;
        this.ZPos.Name = "XNeg";
        this.ZPos.TabStop = true;
        this.ZPos.UseVisualStyleBackColor = true;
        this.ZPos.CheckedChanged += new System.EventHandler(this.ZFinalDegreesSlider_Scroll);
        // 
        // YNegPosPanel
        // 
        this.YNegPosPanel.AccessibleDescription = null;
        this.YNegPosPanel.AccessibleName = null;
        resources.ApplyResources(this.YNegPosPanel, "offsetNegPosPanel");
        this.YNegPosPanel.BackgroundImage = null;
        this.YNegPosPanel.Controls.Add(this.YNeg);
        this.YNegPosPanel.Controls.Add(this.YPos);
        this.YNegPosPanel.Font = null;
        this.YNegPosPanel.Name = "offsetNegPosPanel";
        // 
        // YNeg
        // 
        this.YNeg.AccessibleDescription = null;
        this.YNeg.AccessibleName = null;
        resources.ApplyResources(this.YNeg, "YNeg");
        this.YNeg.BackgroundImage = null;
        this.YNeg.Font = null;
        this.YNeg.Name = "YNeg";
        this.YNeg.TabStop = true;
        this.YNeg.UseVisualStyleBackColor = true;
        // 
        // YPos
        // 
        this.YPos.AccessibleDescription = null;
        this.YPos.AccessibleName = null;
        resources.ApplyResources(this.YPos, "YPos");
        this.YPos.BackgroundImage = null;
        this.YPos.Font = null;
        this.YPos.Name = "YPos";
        this.YPos.TabStop = true;
        this.YPos.UseVisualStyleBackColor = true;
        this.YPos.CheckedChanged += new System.EventHandler(this.YFinalDegreesSlider_Scroll);
        // 
        // XNegPosPanel
        // 
        this.XNegPosPanel.AccessibleDescription = null;
        this.XNegPosPanel.AccessibleName = null;
        resources.ApplyResources(this.XNegPosPanel, "angleNegPosPanel");
        this.XNegPosPanel.BackgroundImage = null;
        this.XNegPosPanel.Controls.Add(this.XNeg);
        this.XNegPosPanel.Controls.Add(this.XPos);
        this.XNegPosPanel.Font = null;
        this.XNegPosPanel.Name = "angleNegPosPanel";
        // 
        // XNeg
        // 
        this.XNeg.AccessibleDescription = null;
        this.XNeg.AccessibleName = null;
        resources.ApplyResources(this.XNeg, "ZNeg");
        this.XNeg.BackgroundImage = null;
        this.XNeg.Font = null;
        this.XNeg.Name = "ZNeg";
        this.XNeg.TabStop = true;
        this.XNeg.UseVisualStyleBackColor = true;
        // 
        // XPos
        // 
        this.XPos.AccessibleDescription = null;
        this.XPos.AccessibleName = null;
        resources.ApplyResources(this.XPos, "ZPos");
        this.XPos.BackgroundImage = null;
        this.XPos.Font = null;
        this.XPos.Name = "ZPos";
        this.XPos.TabStop = true;
        this.XPos.UseVisualStyleBackColor = true;
        this.XPos.CheckedChanged += new System.EventHandler(this.XFinalDegreesSlider_Scroll);
        // 
        // separatorBar
        // 
        this.separatorBar.AccessibleDescription = null;
        this.separatorBar.AccessibleName = null;
        resources.ApplyResources(this.separatorBar, "methodResultValuesHistogramForm");
        this.separatorBar.BackgroundImage = null;
        this.separatorBar.Font = null;
        this.separatorBar.Name = "methodResultValuesHistogramForm";
        // 
        // RotateToAngleEditor
        // 
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.BackgroundImage = null;
        this.Controls.Add(this.XNegPosPanel);
        this.Controls.Add(this.YNegPosPanel);
        this.Controls.Add(this.ZNegPosPanel);
        this.Controls.Add(this.separatorBar);
        this.Controls.Add(this.ZEvolutionsNumericUpDown);
        this.Controls.Add(this.YEvolutionsNumericUpDown);
        this.Controls.Add(this.XEvolutionsNumericUpDown);
        this.Controls.Add(this.YFinalDegreesLabel);
        this.Controls.Add(this.ZFinalDegreesLabel);
        this.Controls.Add(this.YFinalDegreesSlider);
        this.Controls.Add(this.XFinalDegreesSlider);
        this.Controls.Add(this.label21);
        this.Controls.Add(this.ZFinalDegreesSlider);
        this.Controls.Add(this.XFinalDegreesLabel);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.label12);
        this.Controls.Add(this.label13);
        this.Controls.Add(this.label18);
        this.Controls.Add(this.ZOffsetLabel);
        this.Controls.Add(this.ZOffsetSlider);
        this.Controls.Add(this.YOffsetLabel);
        this.Controls.Add(this.YOffsetSlider);
        this.Controls.Add(this.XDegreesLabel);
        this.Controls.Add(this.XOffsetLabel);
        this.Controls.Add(this.XOffsetSlider);
        this.Font = null;
        this.Name = "AngleHeadingSinusoidal";
        ((System.ComponentModel.ISupportInitialize)(this.ZOffsetSlider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.YOffsetSlider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.XOffsetSlider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.YFinalDegreesSlider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.XFinalDegreesSlider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ZFinalDegreesSlider)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.XEvolutionsNumericUpDown)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.YEvolutionsNumericUpDown)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.ZEvolutionsNumericUpDown)).EndInit();
        this.ZNegPosPanel.ResumeLayout(false);
        this.ZNegPosPanel.PerformLayout();
        this.YNegPosPanel.ResumeLayout(false);
        this.YNegPosPanel.PerformLayout();
        this.XNegPosPanel.ResumeLayout(false);
        this.XNegPosPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
