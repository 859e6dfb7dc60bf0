/*
 * Shows a checksum in a fixed dialog: the constructor builds the controls first, then fills the
 * read-only box so it can be copied.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// Shows the checksum read from an ILDA file (Tools > Test ILDA), in hexadecimal and decimal, in a
/// read-only box so it can be copied.
/// </summary>
internal class SplitCountDialog : Form
{
    private Label checksumLabel;
    private TextBox checksumTextBox;
    private Button okButton;

    public SplitCountDialog(uint checksum)
    {
        InitializeComponent();
        // Argument 0 is used twice, so a checksum of 255 reads "0x000000FF (255)".
        checksumTextBox.Text = string.Format(CultureInfo.InvariantCulture, "0x{0:X8} ({0})", checksum);
    }

    private void InitializeComponent()
    {
        checksumLabel = new Label();
        checksumTextBox = new TextBox();
        okButton = new Button();
        SuspendLayout();

        checksumLabel.Location = new Point(12, 12);
        checksumLabel.Size = new Size(260, 18);
        checksumLabel.Text = "Checksum:";

        checksumTextBox.Location = new Point(12, 34);
        checksumTextBox.ReadOnly = true;
        checksumTextBox.Size = new Size(260, 20);
        checksumTextBox.TabIndex = 1;

        okButton.BackColor = Color.LightSteelBlue;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(197, 68);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 0;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = false;

        AcceptButton = okButton;
        CancelButton = okButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        ClientSize = new Size(284, 103);
        Controls.Add(checksumLabel);
        Controls.Add(checksumTextBox);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Test ILDA";
        ResumeLayout(false);
        PerformLayout();
    }
}
