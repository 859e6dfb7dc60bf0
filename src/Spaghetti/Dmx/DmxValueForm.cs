using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spaghetti.Dmx
{
	/// <summary>
	/// Asks for one named range of a DMX channel: where it starts (0 to 255; it ends below the next
	/// range's start), its name and its description. The titles of the two ends are shown for
	/// reference.
	/// </summary>
	public class DmxValueForm : Form
	{
		private Label startLabel;
		private NumericUpDown startUpDown;
		private Label titlesLabel;
		private Label nameLabel;
		private TextBox nameTextBox;
		private Label descriptionLabel;
		private TextBox descriptionTextBox;
		private Button okButton;
		private Button cancelButton;

		public DmxValueForm(int start, string name, string description, string startTitle, string endTitle)
		{
			InitializeComponent();
			// Clamped first, because setting Value outside Minimum..Maximum throws.
			startUpDown.Value = Math.Max(0, Math.Min(255, start));
			nameTextBox.Text = name;
			descriptionTextBox.Text = description;
			// With both titles empty the label stays blank. With one missing, that side of the
			// dash is empty.
			if (!string.IsNullOrEmpty(startTitle) || !string.IsNullOrEmpty(endTitle))
			{
				titlesLabel.Text = string.Format("{0} - {1}", startTitle, endTitle);
			}
		}

		public string ValueName
		{
			get
			{
				return nameTextBox.Text.Trim();
			}
		}

		public string Description
		{
			get
			{
				return descriptionTextBox.Text.Trim();
			}
		}

		public int Start
		{
			get
			{
				// Value stays within 0 to 255.
				return (int)startUpDown.Value;
			}
		}

		private void InitializeComponent()
		{
			startLabel = new Label();
			startUpDown = new NumericUpDown();
			titlesLabel = new Label();
			nameLabel = new Label();
			nameTextBox = new TextBox();
			descriptionLabel = new Label();
			descriptionTextBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();
			((System.ComponentModel.ISupportInitialize)startUpDown).BeginInit();
			SuspendLayout();

			startLabel.Location = new Point(12, 14);
			startLabel.Size = new Size(80, 18);
			startLabel.Text = "Start value:";

			startUpDown.Location = new Point(96, 12);
			startUpDown.Maximum = 255;
			startUpDown.Minimum = 0;
			startUpDown.Size = new Size(60, 20);
			startUpDown.TabIndex = 0;

			titlesLabel.Location = new Point(164, 14);
			titlesLabel.Size = new Size(148, 18);

			nameLabel.Location = new Point(12, 42);
			nameLabel.Size = new Size(300, 18);
			nameLabel.Text = "Name:";

			nameTextBox.Location = new Point(12, 62);
			nameTextBox.Size = new Size(300, 20);
			nameTextBox.TabIndex = 1;

			descriptionLabel.Location = new Point(12, 90);
			descriptionLabel.Size = new Size(300, 18);
			descriptionLabel.Text = "Description:";

			descriptionTextBox.Location = new Point(12, 110);
			descriptionTextBox.Multiline = true;
			descriptionTextBox.Size = new Size(300, 60);
			descriptionTextBox.TabIndex = 2;

			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(156, 182);
			okButton.Size = new Size(75, 23);
			okButton.TabIndex = 3;
			okButton.Text = "OK";

			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(237, 182);
			cancelButton.Size = new Size(75, 23);
			cancelButton.TabIndex = 4;
			cancelButton.Text = "Cancel";

			AcceptButton = okButton;
			CancelButton = cancelButton;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(324, 217);
			Controls.Add(startLabel);
			Controls.Add(startUpDown);
			Controls.Add(titlesLabel);
			Controls.Add(nameLabel);
			Controls.Add(nameTextBox);
			Controls.Add(descriptionLabel);
			Controls.Add(descriptionTextBox);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "DMX Value";
			((System.ComponentModel.ISupportInitialize)startUpDown).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
