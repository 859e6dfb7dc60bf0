using System;
using System.Drawing;
using System.Windows.Forms;

namespace Spaghetti.Dmx
{
	/// <summary>
	/// Asks for a DMX channel's name and description. OK is enabled only while the name is not
	/// blank; both texts are handed back trimmed.
	/// </summary>
	public class DmxChannelForm : Form
	{
		private Label nameLabel;
		private TextBox nameTextBox;
		private Label descriptionLabel;
		private TextBox descriptionTextBox;
		private Button okButton;
		private Button cancelButton;

		public DmxChannelForm(string channelName, string description)
		{
			InitializeComponent();
			nameTextBox.Text = channelName;
			descriptionTextBox.Text = description;
			// Setting Text raises TextChanged only when the text differs from the empty box, so
			// without this call a blank name would leave OK enabled.
			OnNameChanged(this, EventArgs.Empty);
		}

		public string ChannelName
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

		private void OnNameChanged(object sender, EventArgs e)
		{
			// A name of only spaces counts as blank, because ChannelName trims.
			okButton.Enabled = ChannelName != string.Empty;
		}

		private void InitializeComponent()
		{
			nameLabel = new Label();
			nameTextBox = new TextBox();
			descriptionLabel = new Label();
			descriptionTextBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();
			SuspendLayout();

			nameLabel.Location = new Point(12, 12);
			nameLabel.Size = new Size(300, 18);
			nameLabel.Text = "Channel name:";

			nameTextBox.Location = new Point(12, 32);
			nameTextBox.Size = new Size(300, 20);
			nameTextBox.TabIndex = 0;
			nameTextBox.TextChanged += new EventHandler(OnNameChanged);

			descriptionLabel.Location = new Point(12, 60);
			descriptionLabel.Size = new Size(300, 18);
			descriptionLabel.Text = "Description:";

			descriptionTextBox.Location = new Point(12, 80);
			descriptionTextBox.Multiline = true;
			descriptionTextBox.Size = new Size(300, 60);
			descriptionTextBox.TabIndex = 1;

			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(156, 152);
			okButton.Size = new Size(75, 23);
			okButton.TabIndex = 2;
			okButton.Text = "OK";

			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(237, 152);
			cancelButton.Size = new Size(75, 23);
			cancelButton.TabIndex = 3;
			cancelButton.Text = "Cancel";

			AcceptButton = okButton;
			CancelButton = cancelButton;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(324, 187);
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
			Text = "DMX Channel";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
