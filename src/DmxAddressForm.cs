/*
 * Modal prompt that asks for a DMX address in the range 0 to 255, starting at 1, and returns it as
 * Address. The PromptKind passed in picks the prompt text, and any kind other than Undefined or
 * Primary also changes the window title.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class DmxAddressForm : Form
{
    private IContainer components;
    private NumericUpDown addressUpDown;
    private Button okButton;
    private Label promptLabel;

    public DmxAddressForm(PromptKind kind)
    {
        InitializeComponent();

        if (kind == PromptKind.Undefined)
        {
            promptLabel.Text = StringTable.Get(8894);
            return;
        }

        if (kind == PromptKind.Primary)
        {
            promptLabel.Text = StringTable.Get(8930);
        }
        else
        {
            promptLabel.Text = StringTable.Get(8708);
            Text = StringTable.Get(8740);
        }
    }

    public int Address
    {
        get
        {
            // The control holds a decimal; within 0 to 255 it converts to an int without loss.
            return (int)addressUpDown.Value;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        addressUpDown = new NumericUpDown();
        okButton = new Button();
        promptLabel = new Label();
        ((ISupportInitialize)addressUpDown).BeginInit();
        SuspendLayout();

        addressUpDown.Location = new Point(16, 58);
        addressUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
        addressUpDown.Name = StringTable.Get(8791);
        addressUpDown.Size = new Size(50, 20);
        addressUpDown.TabIndex = 0;
        addressUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });

        okButton.BackColor = Color.LightSteelBlue;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(89, 110);
        okButton.Name = StringTable.Get(26694);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 1;
        okButton.Text = StringTable.Get(8797);
        okButton.UseVisualStyleBackColor = false;

        promptLabel.Location = new Point(13, 13);
        promptLabel.Name = StringTable.Get(30963);
        promptLabel.Size = new Size(233, 42);
        promptLabel.TabIndex = 2;
        promptLabel.Text = StringTable.Get(8769);

        AcceptButton = okButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        ClientSize = new Size(258, 145);
        ControlBox = false;
        Controls.Add(promptLabel);
        Controls.Add(okButton);
        Controls.Add(addressUpDown);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Name = StringTable.Get(8783);
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterScreen;
        Text = StringTable.Get(8826);
        ((ISupportInitialize)addressUpDown).EndInit();
        ResumeLayout(false);
    }

    public enum PromptKind
    {
        Undefined = 0,
        Primary = 1,
        Secondary = 2,
    }
}
