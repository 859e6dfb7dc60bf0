using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks for a new projector name. OK is enabled only while the trimmed name is not empty and is
/// not one of the names passed in (compared exactly, as the other device dialogs do).
/// </summary>
internal class NameEntryDialog : Form
{
    private List<string> existingNames;
    private Label promptLabel;
    private TextBox nameTextBox;
    private Button okButton;
    private Button cancelButton;

    /// <summary>
    /// configuration is true when the name is for a projector configuration of this machine
    /// (DeviceMappingForm), false when it is a projector name inside a show (Timeline); it only
    /// changes the caption.
    /// </summary>
    public NameEntryDialog(string[] names, bool configuration)
    {
        InitializeComponent();
        existingNames = new List<string>(names);
        Text = configuration ? "New projector configuration" : "New projector";
        UpdateOkButton(this, EventArgs.Empty);
    }

    public string EnteredName
    {
        get
        {
            return nameTextBox.Text.Trim();
        }
    }

    private void UpdateOkButton(object sender, EventArgs e)
    {
        string name = EnteredName;
        okButton.Enabled = name != string.Empty && !existingNames.Contains(name);
    }

    private void InitializeComponent()
    {
        promptLabel = new Label();
        nameTextBox = new TextBox();
        okButton = new Button();
        cancelButton = new Button();
        SuspendLayout();

        promptLabel.Location = new Point(12, 12);
        promptLabel.Size = new Size(260, 18);
        promptLabel.Text = "Name:";

        nameTextBox.Location = new Point(12, 34);
        nameTextBox.Size = new Size(260, 20);
        nameTextBox.TabIndex = 0;
        nameTextBox.TextChanged += new EventHandler(UpdateOkButton);

        okButton.BackColor = Color.LightSteelBlue;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(116, 68);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 1;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = false;

        cancelButton.BackColor = Color.LightSteelBlue;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(197, 68);
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 2;
        cancelButton.Text = "Cancel";
        cancelButton.UseVisualStyleBackColor = false;

        AcceptButton = okButton;
        CancelButton = cancelButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        ClientSize = new Size(284, 103);
        Controls.Add(promptLabel);
        Controls.Add(nameTextBox);
        Controls.Add(okButton);
        Controls.Add(cancelButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ResumeLayout(false);
        PerformLayout();
    }
}
