partial class TtlValueSelector {
    private void OnValueSelected(object sender, System.EventArgs e) {
        element.TtlValue = valueMap[valueComboBox.SelectedItem.ToString()];
        element.CreateMarkerBitmap();
    }
    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TtlValueSelector));
        valueLabel = new System.Windows.Forms.Label();
        valueComboBox = new System.Windows.Forms.ComboBox();
        this.SuspendLayout();
        // 
        // valueLabel
        // 
        resources.ApplyResources(valueLabel, StringTable.dlf(30963));
        valueLabel.Name = StringTable.dlf(30963);
        // 
        // valueComboBox
        // 
        resources.ApplyResources(valueComboBox, StringTable.dlf(30945));
        valueComboBox.BackColor = System.Drawing.Color.LightSteelBlue;
        valueComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        valueComboBox.FormattingEnabled = true;
        valueComboBox.Name = StringTable.dlf(30945);
        // 
        // TtlValueSelector
        // 
        resources.ApplyResources(this, StringTable.dlf(26744));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.Controls.Add(valueLabel);
        this.Controls.Add(valueComboBox);
        this.Name = StringTable.dlf(30741);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
    static TtlValueSelector() {
        Bootstrapper.dlm();
    }
}
