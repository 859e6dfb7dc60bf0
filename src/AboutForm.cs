/*
 * Builds a fixed-size About dialog in code, then fills its title and labels from the assembly's
 * name and version; the OK button answers both Enter and Escape.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Help > About: the program's name and version, both read from the assembly.
/// </summary>
internal class AboutForm : Form
{
    private Label nameLabel;
    private Label versionLabel;
    private Button okButton;

    public AboutForm()
    {
        // Must run first, because the labels written below are only created here.
        InitializeComponent();

        AssemblyName assembly = typeof(AboutForm).Assembly.GetName();
        Text = "About " + assembly.Name;
        nameLabel.Text = assembly.Name;
        versionLabel.Text = "Version " + assembly.Version;
    }

    private void InitializeComponent()
    {
        nameLabel = new Label();
        versionLabel = new Label();
        okButton = new Button();
        SuspendLayout();

        nameLabel.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);
        nameLabel.Location = new Point(12, 12);
        nameLabel.Size = new Size(260, 24);

        versionLabel.Location = new Point(12, 42);
        versionLabel.Size = new Size(260, 18);

        okButton.BackColor = Color.LightSteelBlue;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(197, 72);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 0;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = false;

        AcceptButton = okButton;
        CancelButton = okButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        ClientSize = new Size(284, 107);
        Controls.Add(nameLabel);
        Controls.Add(versionLabel);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ResumeLayout(false);
    }
}
