/*
 * Builds a fixed-size dialog whose constructor fills a read-only box with four lines of assembly
 * and runtime details; Enter and Escape both close it through OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Help > Info: the program's name and version from the assembly, with where it runs from and the
/// runtime it runs on, as a read-only text that can be copied into a support request.
/// </summary>
internal class InfoForm : Form
{
    private TextBox infoTextBox;
    private Button okButton;

    public InfoForm()
    {
        InitializeComponent();

        Assembly assembly = typeof(InfoForm).Assembly;
        Text = assembly.GetName().Name;
        // Joined with the platform newline so each detail sits on its own line of the multiline
        // box.
        infoTextBox.Text = string.Join(Environment.NewLine, new string[] {
            assembly.GetName().Name + " " + assembly.GetName().Version,
            assembly.Location,
            "CLR " + Environment.Version,
            Environment.OSVersion.ToString() });
    }

    private void InitializeComponent()
    {
        infoTextBox = new TextBox();
        okButton = new Button();
        SuspendLayout();

        infoTextBox.Location = new Point(12, 12);
        infoTextBox.Multiline = true;
        infoTextBox.ReadOnly = true;
        infoTextBox.ScrollBars = ScrollBars.Vertical;
        infoTextBox.Size = new Size(360, 90);
        infoTextBox.TabIndex = 1;

        okButton.BackColor = Color.LightSteelBlue;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(297, 112);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 0;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = false;

        AcceptButton = okButton;
        CancelButton = okButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        ClientSize = new Size(384, 147);
        Controls.Add(infoTextBox);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ResumeLayout(false);
        PerformLayout();
    }
}
