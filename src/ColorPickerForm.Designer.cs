partial class ColorPickerForm {
    public event System.EventHandler Started;
    public event System.EventHandler Stopped;
    public event System.EventHandler<ColorChangedEventArgs> ColorChanged;
    public ColorPickerForm() {
        selectedColor = System.Drawing.Color.Red;
        InitializeComponent();

        redLabel.Tag = System.Drawing.Color.Red;
        limeLabel.Tag = System.Drawing.Color.Lime;
        blueLabel.Tag = System.Drawing.Color.Blue;
        yellowLabel.Tag = System.Drawing.Color.Yellow;
        cyanLabel.Tag = System.Drawing.Color.Cyan;
        fuchsiaLabel.Tag = System.Drawing.Color.Fuchsia;
        colorLabel.Text = string.Format(StringTable.dlf(26403), Spaghetti.Properties.Resources.Text017, Spaghetti.Properties.Resources.Text015, Spaghetti.Properties.Resources.Text019);
    }
    static ColorPickerForm() {
        Bootstrapper.dlm();
    }
    private void OnStartStopClick(object sender, System.EventArgs e) {
        if (!running) {
            startStopButton.Text = StringTable.dlf(26449);
            colorLabel.Enabled = true;
            colorLabel.BackColor = System.Drawing.Color.PaleGreen;
            colorLabel.Text = string.Format(StringTable.dlf(26452), Spaghetti.Properties.Resources.Text018, Spaghetti.Properties.Resources.Text020);
            if (Started != null) Started(this, System.EventArgs.Empty);
            colorLabel.Focus();
        } else {
            startStopButton.Text = Spaghetti.Properties.Resources.Text098;
            colorLabel.Enabled = false;
            colorLabel.BackColor = System.Drawing.Color.Brown;
            colorLabel.Text = string.Format(StringTable.dlf(26403), Spaghetti.Properties.Resources.Text017, Spaghetti.Properties.Resources.Text015, Spaghetti.Properties.Resources.Text019);
            if (Stopped != null) {
                try {
                    Stopped(this, System.EventArgs.Empty);
                } catch {}
            }
            OnChanged();
        }
        running = !running;
    }
    private void OnColorLabelClick(object sender, System.EventArgs e) {
        if (ColorChanged != null) {
            try {
                ColorChanged(this, new ColorChangedEventArgs(selectedColor));
            } catch {}
        }
    }
    public void StopIfRunning() {
        if (running) OnStartStopClick(null, System.EventArgs.Empty);
    }
    private void OnColorClick(object sender, System.EventArgs e) {
        selectedColor = (System.Drawing.Color) ((System.Windows.Forms.Label) sender).Tag;
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }
    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorPickerForm));
        startStopButton = new System.Windows.Forms.Button();
        colorLabel = new SelectableLabel();
        colorTable = new System.Windows.Forms.TableLayoutPanel();
        redLabel = new System.Windows.Forms.Label();
        headerLabel = new System.Windows.Forms.Label();
        cyanLabel = new System.Windows.Forms.Label();
        fuchsiaLabel = new System.Windows.Forms.Label();
        yellowLabel = new System.Windows.Forms.Label();
        blueLabel = new System.Windows.Forms.Label();
        limeLabel = new System.Windows.Forms.Label();
        colorTable.SuspendLayout();
        this.SuspendLayout();
        // 
        // startStopButton
        // 
        startStopButton.AccessibleDescription = null;
        startStopButton.AccessibleName = null;
        resources.ApplyResources(startStopButton, StringTable.dlf(26433));
        startStopButton.BackColor = System.Drawing.Color.LightSteelBlue;
        startStopButton.BackgroundImage = null;
        startStopButton.Name = StringTable.dlf(26433);
        startStopButton.UseVisualStyleBackColor = false;
        startStopButton.Click += new System.EventHandler(OnStartStopClick);
        // 
        // colorLabel
        // 
        colorLabel.AccessibleDescription = null;
        colorLabel.AccessibleName = null;
        resources.ApplyResources(colorLabel, StringTable.dlf(26481));
        colorLabel.AutoEllipsis = true;
        colorLabel.BackColor = System.Drawing.Color.Brown;
        colorLabel.ForeColor = System.Drawing.Color.Black;
        colorLabel.Name = StringTable.dlf(26481);
        colorLabel.Click += new System.EventHandler(OnColorLabelClick);
        // 
        // colorTable
        // 
        colorTable.AccessibleDescription = null;
        colorTable.AccessibleName = null;
        resources.ApplyResources(colorTable, StringTable.dlf(26465));
        colorTable.BackgroundImage = null;
        colorTable.Controls.Add(redLabel, 0, 1);
        colorTable.Controls.Add(headerLabel, 0, 0);
        colorTable.Controls.Add(cyanLabel, 0, 6);
        colorTable.Controls.Add(fuchsiaLabel, 0, 5);
        colorTable.Controls.Add(yellowLabel, 0, 4);
        colorTable.Controls.Add(blueLabel, 0, 3);
        colorTable.Controls.Add(limeLabel, 0, 2);
        colorTable.Font = null;
        colorTable.Name = StringTable.dlf(26465);
        // 
        // redLabel
        // 
        redLabel.AccessibleDescription = null;
        redLabel.AccessibleName = null;
        resources.ApplyResources(redLabel, StringTable.dlf(30874));
        redLabel.BackColor = System.Drawing.Color.Red;
        redLabel.Font = null;
        redLabel.Name = StringTable.dlf(30874);
        redLabel.Click += new System.EventHandler(OnColorClick);
        // 
        // headerLabel
        // 
        headerLabel.AccessibleDescription = null;
        headerLabel.AccessibleName = null;
        resources.ApplyResources(headerLabel, StringTable.dlf(25981));
        headerLabel.Name = StringTable.dlf(25981);
        // 
        // cyanLabel
        // 
        cyanLabel.AccessibleDescription = null;
        cyanLabel.AccessibleName = null;
        resources.ApplyResources(cyanLabel, StringTable.dlf(30849));
        cyanLabel.BackColor = System.Drawing.Color.Cyan;
        cyanLabel.Font = null;
        cyanLabel.Name = StringTable.dlf(30849);
        cyanLabel.Click += new System.EventHandler(OnColorClick);
        // 
        // fuchsiaLabel
        // 
        fuchsiaLabel.AccessibleDescription = null;
        fuchsiaLabel.AccessibleName = null;
        resources.ApplyResources(fuchsiaLabel, StringTable.dlf(30863));
        fuchsiaLabel.BackColor = System.Drawing.Color.Fuchsia;
        fuchsiaLabel.Font = null;
        fuchsiaLabel.Name = StringTable.dlf(30863);
        fuchsiaLabel.Click += new System.EventHandler(OnColorClick);
        // 
        // yellowLabel
        // 
        yellowLabel.AccessibleDescription = null;
        yellowLabel.AccessibleName = null;
        resources.ApplyResources(yellowLabel, StringTable.dlf(30906));
        yellowLabel.BackColor = System.Drawing.Color.Yellow;
        yellowLabel.Font = null;
        yellowLabel.Name = StringTable.dlf(30906);
        yellowLabel.Click += new System.EventHandler(OnColorClick);
        // 
        // blueLabel
        // 
        blueLabel.AccessibleDescription = null;
        blueLabel.AccessibleName = null;
        resources.ApplyResources(blueLabel, StringTable.dlf(30886));
        blueLabel.BackColor = System.Drawing.Color.Blue;
        blueLabel.Font = null;
        blueLabel.Name = StringTable.dlf(30886);
        blueLabel.Click += new System.EventHandler(OnColorClick);
        // 
        // limeLabel
        // 
        limeLabel.AccessibleDescription = null;
        limeLabel.AccessibleName = null;
        resources.ApplyResources(limeLabel, StringTable.dlf(30892));
        limeLabel.BackColor = System.Drawing.Color.Lime;
        limeLabel.Font = null;
        limeLabel.Name = StringTable.dlf(30892);
        limeLabel.Click += new System.EventHandler(OnColorClick);
        // 
        // ColorPickerForm
        // 
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, StringTable.dlf(26744));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.BackgroundImage = null;
        this.Controls.Add(colorLabel);
        this.Controls.Add(colorTable);
        this.Controls.Add(startStopButton);
        this.Font = null;
        this.Name = StringTable.dlf(30938);
        colorTable.ResumeLayout(false);
        colorTable.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion
}
