/*
 * Lists DirectSound devices whose speaker setup gives six or eight channels, lets the user assign
 * channels to X, Y, red, green, blue and intensity, and writes the choices into the shared
 * SpaghettiConfiguration instance on OK. The constructor fills cardInfo, and CardSelect reads it
 * to size the six channel boxes and load stored values into them. ComboBoxSelectedIndexChanged and
 * NextAvailableSlot move any box that clashes with a newly chosen index to the lowest free index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using HI.Common.Configuration;
using SharpDX.DirectSound;
using System.Collections.Generic;

internal class SoundCardSettingsForm : Form
{
	#region Stuff
	/// <summary>
	/// Maps each usable device description to its channel count, 8 or 6. Its keys are the only
	/// items placed in cardCB, so CardSelect's lookup finds the selected item.
	/// </summary>
	private Dictionary<string, int> cardInfo = new Dictionary<string, int> ();
	
	public SoundCardSettingsForm
	()
	{
		InitializeComponent();
		var speakerConfig = new SpeakerConfiguration ();
		var speakerGeo    = new SpeakerGeometry ();
		var devices       = DirectSound.GetDevices ();
		foreach (var device in devices)
		{
			if (device.DriverGuid != Guid.Empty)
			{
				try
				{
					using (var ds = new DirectSound (device.DriverGuid))
					{
						ds.GetSpeakerConfiguration (out speakerConfig, out speakerGeo);
						// This relies on the enum's order. Configurations at or above
						// SevenPointOne count as 8 channels, except FivePointOneSurround. Others
						// at or above FivePointOne count as 6, and lower ones are left out. A
						// second device with the same description makes Add throw, and the catch
						// drops that device.
						if (speakerConfig >= SpeakerConfiguration.SevenPointOne && speakerConfig != SpeakerConfiguration.FivePointOneSurround)
							cardInfo.Add (device.Description, 8);
						else if (speakerConfig >= SpeakerConfiguration.FivePointOne)
							cardInfo.Add (device.Description, 6);
					}
				}
				catch { /* do nothing */ }
			}
		}
		// With no usable card, cardCB stays empty and the channel boxes are never filled, so OK
		// closes without storing anything.
		if (cardInfo.Count == 0)
			return;

		foreach (var cardName in cardInfo.Keys)
			cardCB.Items.Add (cardName);

		var config   = SpaghettiConfiguration.Instance;
		int selected = 0;
		// Reselects the stored card. IndexOf gives -1 for a name that is no longer present, which
		// falls back to the first card. Setting SelectedIndex raises CardSelect.
		if (config.SoundCardConfig != null && config.SoundCardConfig.CardName != null)
		{
			selected = cardCB.Items.IndexOf (config.SoundCardConfig.CardName);
			if (selected == -1)
				selected = 0;
		}
		cardCB.SelectedIndex = selected;
	}
	#endregion
	
	#region Event Handlers
	
	/// <summary>
	/// Stores zero-based channel indexes, so item "1" is saved as 0. With no card selected the
	/// dialog closes without storing anything.
	/// </summary>
	private void OkButtonClick
	(object sender, EventArgs e)
	{
		var config                                   = SpaghettiConfiguration.Instance;
		if (cardCB.SelectedItem == null)
		{
			Close();
			return;
		}
                                                     config.SoundCardConfig.deviceChannel      = xCB.SelectedIndex;
                                                     config.SoundCardConfig.masterChannel      = yCB.SelectedIndex;
                                                     config.SoundCardConfig.redChannel         = rCB.SelectedIndex;
                                                     config.SoundCardConfig.invertedRed        = redInvertCB.Checked;
                                                     config.SoundCardConfig.greenChannel       = gCB.SelectedIndex;
                                                     config.SoundCardConfig.invertedGreen      = greenInvertCB.Checked;
                                                     config.SoundCardConfig.blueChannel        = bCB.SelectedIndex;
                                                     config.SoundCardConfig.invertedBlue       = blueInvertCB.Checked;
                                                     config.SoundCardConfig.intensityChannel   = iCB.SelectedIndex;
                                                     config.SoundCardConfig.invertedIntensity  = intInvertCB.Checked;
                                                     config.SoundCardConfig.CardName           = cardCB.SelectedItem.ToString ();
                                                     Close();
	}
	
	private void CardSelect
	(object sender, EventArgs e)
	{
		int numChannels = cardInfo [cardCB.SelectedItem.ToString ()];
		xCB.Items.Clear       ();
		yCB.Items.Clear       ();
		rCB.Items.Clear       ();
		gCB.Items.Clear       ();
		bCB.Items.Clear       ();
		iCB.Items.Clear       ();

		// The items are the ints 1 to numChannels, so in every box index i-1 stands for channel i.
		for (int i = 1; i <= numChannels; i++)
		{
			xCB.Items.Add (i);
			yCB.Items.Add (i);
			rCB.Items.Add (i);
			gCB.Items.Add (i);
			bCB.Items.Add (i);
			iCB.Items.Add (i);
		}

		var config      = SpaghettiConfiguration.Instance.SoundCardConfig;
		// Clamps stored indexes to the new card's range. Each assignment raises the clash handler,
		// so an earlier box can move. For example, device 7 and master 6 on a 6-channel card both
		// clamp to 5, and setting yCB to 5 moves xCB to index 0.
		int cardCBCount = xCB.Items.Count - 1;
		xCB.SelectedIndex     = Math.Min (config.deviceChannel, cardCBCount);
		yCB.SelectedIndex     = Math.Min (config.masterChannel, cardCBCount);
		rCB.SelectedIndex     = Math.Min (config.redChannel, cardCBCount);
                                                        redInvertCB.Checked   = config.invertedRed;
		gCB.SelectedIndex     = Math.Min (config.greenChannel, cardCBCount);
                                                        greenInvertCB.Checked = config.invertedGreen;
		bCB.SelectedIndex     = Math.Min (config.blueChannel, cardCBCount);
                                                        blueInvertCB.Checked  = config.invertedBlue;
		iCB.SelectedIndex     = Math.Min (config.intensityChannel, cardCBCount);
                                                        intInvertCB.Checked   = config.invertedIntensity;
	}
	
	private void ComboBoxSelectedIndexChanged
	(object sender, EventArgs e)
	{
		// The box that just changed keeps its index. Any other box with the same index is
		// reassigned, and that assignment raises this handler again for the moved box.
		var currentCB = sender as ComboBox;
		if (currentCB != xCB && xCB.SelectedIndex == currentCB.SelectedIndex)
			xCB.SelectedIndex = NextAvailableSlot ();
		if (currentCB != yCB && yCB.SelectedIndex == currentCB.SelectedIndex)
			yCB.SelectedIndex = NextAvailableSlot ();
		if (currentCB != rCB && rCB.SelectedIndex == currentCB.SelectedIndex)
			rCB.SelectedIndex = NextAvailableSlot ();
		if (currentCB != gCB && gCB.SelectedIndex == currentCB.SelectedIndex)
			gCB.SelectedIndex = NextAvailableSlot ();
		if (currentCB != bCB && bCB.SelectedIndex == currentCB.SelectedIndex)
			bCB.SelectedIndex = NextAvailableSlot ();
		if (currentCB != iCB && iCB.SelectedIndex == currentCB.SelectedIndex)
            iCB.SelectedIndex = NextAvailableSlot ();
	}

	private int NextAvailableSlot ()
	{
		// CardSelect fills all six boxes together, so xCB's item count stands for each. Example:
		// selections are x0 y1 r2 g3 b4 i5 and r is set to 4. Removing 0, 1, 4, 3 and 5 leaves 2,
		// so b becomes 2.
		List <int> slots = new List<int>();
		for (int i = 0; i < xCB.Items.Count; ++i)
			slots.Add (i);

		if (slots.Contains (xCB.SelectedIndex))
			slots.Remove (xCB.SelectedIndex);
		if (slots.Contains (yCB.SelectedIndex))
			slots.Remove (yCB.SelectedIndex);
		if (slots.Contains (rCB.SelectedIndex))
			slots.Remove (rCB.SelectedIndex);
		if (slots.Contains (gCB.SelectedIndex))
			slots.Remove (gCB.SelectedIndex);
		if (slots.Contains (bCB.SelectedIndex))
			slots.Remove (bCB.SelectedIndex);
		if (slots.Contains (iCB.SelectedIndex))
			slots.Remove (iCB.SelectedIndex);
		return slots [0];
	}
	#endregion
	
	#region Dispose

	/// <summary>
	/// Disposes the component container only on explicit disposal and when it exists, then lets
	/// Form dispose its controls.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#endregion
	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundCardSettingsForm));
        this.cancelButton = new System.Windows.Forms.Button();
        this.okButton = new System.Windows.Forms.Button();
        this.configGB = new System.Windows.Forms.GroupBox();
        this.intInvertCB = new System.Windows.Forms.CheckBox();
        this.blueInvertCB = new System.Windows.Forms.CheckBox();
        this.greenInvertCB = new System.Windows.Forms.CheckBox();
        this.redInvertCB = new System.Windows.Forms.CheckBox();
        this.iCB = new System.Windows.Forms.ComboBox();
        this.bCB = new System.Windows.Forms.ComboBox();
        this.gCB = new System.Windows.Forms.ComboBox();
        this.rCB = new System.Windows.Forms.ComboBox();
        this.yCB = new System.Windows.Forms.ComboBox();
        this.xCB = new System.Windows.Forms.ComboBox();
        this.iLabel = new System.Windows.Forms.Label();
        this.bLabel = new System.Windows.Forms.Label();
        this.gLabel = new System.Windows.Forms.Label();
        this.rLabel = new System.Windows.Forms.Label();
        this.yLabel = new System.Windows.Forms.Label();
        this.xLabel = new System.Windows.Forms.Label();
        this.cardLB = new System.Windows.Forms.Label();
        this.cardCB = new System.Windows.Forms.ComboBox();
        this.configGB.SuspendLayout();
        this.SuspendLayout();
        // 
        // cancelButton
        // 
        this.cancelButton.BackColor = System.Drawing.Color.LightSteelBlue;
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(168, 251);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.TabIndex = 14;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = false;
        // 
        // okButton
        // 
        this.okButton.BackColor = System.Drawing.Color.LightSteelBlue;
        this.okButton.Location = new System.Drawing.Point(87, 251);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.TabIndex = 15;
        this.okButton.Text = "Ok";
        this.okButton.UseVisualStyleBackColor = false;
        this.okButton.Click += new System.EventHandler(this.OkButtonClick);
        // 
        // configGB
        // 
        this.configGB.Controls.Add(this.intInvertCB);
        this.configGB.Controls.Add(this.blueInvertCB);
        this.configGB.Controls.Add(this.greenInvertCB);
        this.configGB.Controls.Add(this.redInvertCB);
        this.configGB.Controls.Add(this.iCB);
        this.configGB.Controls.Add(this.bCB);
        this.configGB.Controls.Add(this.gCB);
        this.configGB.Controls.Add(this.rCB);
        this.configGB.Controls.Add(this.yCB);
        this.configGB.Controls.Add(this.xCB);
        this.configGB.Controls.Add(this.iLabel);
        this.configGB.Controls.Add(this.bLabel);
        this.configGB.Controls.Add(this.gLabel);
        this.configGB.Controls.Add(this.rLabel);
        this.configGB.Controls.Add(this.yLabel);
        this.configGB.Controls.Add(this.xLabel);
        this.configGB.Location = new System.Drawing.Point(14, 56);
        this.configGB.Name = "configGB";
        this.configGB.Size = new System.Drawing.Size(302, 178);
        this.configGB.TabIndex = 16;
        this.configGB.TabStop = false;
        this.configGB.Text = " Card Channel Configuration ";
        // 
        // intInvertCB
        // 
        this.intInvertCB.AutoSize = true;
        this.intInvertCB.Checked = true;
        this.intInvertCB.CheckState = System.Windows.Forms.CheckState.Checked;
        this.intInvertCB.Location = new System.Drawing.Point(168, 141);
        this.intInvertCB.Name = "intInvertCB";
        this.intInvertCB.Size = new System.Drawing.Size(100, 17);
        this.intInvertCB.TabIndex = 14;
        this.intInvertCB.Text = "Normally closed";
        this.intInvertCB.UseVisualStyleBackColor = true;
        // 
        // blueInvertCB
        // 
        this.blueInvertCB.AutoSize = true;
        this.blueInvertCB.Checked = true;
        this.blueInvertCB.CheckState = System.Windows.Forms.CheckState.Checked;
        this.blueInvertCB.Location = new System.Drawing.Point(168, 118);
        this.blueInvertCB.Name = "blueInvertCB";
        this.blueInvertCB.Size = new System.Drawing.Size(100, 17);
        this.blueInvertCB.TabIndex = 14;
        this.blueInvertCB.Text = "Normally closed";
        this.blueInvertCB.UseVisualStyleBackColor = true;
        // 
        // greenInvertCB
        // 
        this.greenInvertCB.AutoSize = true;
        this.greenInvertCB.Checked = true;
        this.greenInvertCB.CheckState = System.Windows.Forms.CheckState.Checked;
        this.greenInvertCB.Location = new System.Drawing.Point(168, 95);
        this.greenInvertCB.Name = "greenInvertCB";
        this.greenInvertCB.Size = new System.Drawing.Size(100, 17);
        this.greenInvertCB.TabIndex = 14;
        this.greenInvertCB.Text = "Normally closed";
        this.greenInvertCB.UseVisualStyleBackColor = true;
        // 
        // redInvertCB
        // 
        this.redInvertCB.AutoSize = true;
        this.redInvertCB.Checked = true;
        this.redInvertCB.CheckState = System.Windows.Forms.CheckState.Checked;
        this.redInvertCB.Location = new System.Drawing.Point(168, 72);
        this.redInvertCB.Name = "redInvertCB";
        this.redInvertCB.Size = new System.Drawing.Size(100, 17);
        this.redInvertCB.TabIndex = 14;
        this.redInvertCB.Text = "Normally closed";
        this.redInvertCB.UseVisualStyleBackColor = true;
        // 
        // iCB
        // 
        this.iCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.iCB.FormattingEnabled = true;
        this.iCB.Location = new System.Drawing.Point(85, 139);
        this.iCB.Name = "iCB";
        this.iCB.Size = new System.Drawing.Size(56, 21);
        this.iCB.TabIndex = 13;
        this.iCB.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
        // 
        // bCB
        // 
        this.bCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.bCB.FormattingEnabled = true;
        this.bCB.Location = new System.Drawing.Point(85, 116);
        this.bCB.Name = "bCB";
        this.bCB.Size = new System.Drawing.Size(56, 21);
        this.bCB.TabIndex = 13;
        this.bCB.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
        // 
        // gCB
        // 
        this.gCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.gCB.FormattingEnabled = true;
        this.gCB.Location = new System.Drawing.Point(85, 93);
        this.gCB.Name = "gCB";
        this.gCB.Size = new System.Drawing.Size(56, 21);
        this.gCB.TabIndex = 13;
        this.gCB.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
        // 
        // rCB
        // 
        this.rCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.rCB.FormattingEnabled = true;
        this.rCB.Location = new System.Drawing.Point(85, 70);
        this.rCB.Name = "rCB";
        this.rCB.Size = new System.Drawing.Size(56, 21);
        this.rCB.TabIndex = 13;
        this.rCB.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
        // 
        // yCB
        // 
        this.yCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.yCB.FormattingEnabled = true;
        this.yCB.Location = new System.Drawing.Point(85, 47);
        this.yCB.Name = "yCB";
        this.yCB.Size = new System.Drawing.Size(56, 21);
        this.yCB.TabIndex = 13;
        this.yCB.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
        // 
        // xCB
        // 
        this.xCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.xCB.FormattingEnabled = true;
        this.xCB.Location = new System.Drawing.Point(85, 24);
        this.xCB.Name = "xCB";
        this.xCB.Size = new System.Drawing.Size(56, 21);
        this.xCB.TabIndex = 13;
        this.xCB.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
        // 
        // iLabel
        // 
        this.iLabel.AutoSize = true;
        this.iLabel.Location = new System.Drawing.Point(35, 142);
        this.iLabel.Name = "iLabel";
        this.iLabel.Size = new System.Drawing.Size(46, 13);
        this.iLabel.TabIndex = 12;
        this.iLabel.Text = "Intensity";
        // 
        // bLabel
        // 
        this.bLabel.AutoSize = true;
        this.bLabel.Location = new System.Drawing.Point(35, 119);
        this.bLabel.Name = "bLabel";
        this.bLabel.Size = new System.Drawing.Size(28, 13);
        this.bLabel.TabIndex = 12;
        this.bLabel.Text = "Blue";
        // 
        // gLabel
        // 
        this.gLabel.AutoSize = true;
        this.gLabel.Location = new System.Drawing.Point(35, 96);
        this.gLabel.Name = "gLabel";
        this.gLabel.Size = new System.Drawing.Size(36, 13);
        this.gLabel.TabIndex = 12;
        this.gLabel.Text = "Green";
        // 
        // rLabel
        // 
        this.rLabel.AutoSize = true;
        this.rLabel.Location = new System.Drawing.Point(35, 73);
        this.rLabel.Name = "rLabel";
        this.rLabel.Size = new System.Drawing.Size(27, 13);
        this.rLabel.TabIndex = 12;
        this.rLabel.Text = "Red";
        // 
        // yLabel
        // 
        this.yLabel.AutoSize = true;
        this.yLabel.Location = new System.Drawing.Point(35, 50);
        this.yLabel.Name = "yLabel";
        this.yLabel.Size = new System.Drawing.Size(14, 13);
        this.yLabel.TabIndex = 12;
        this.yLabel.Text = "Y";
        // 
        // xLabel
        // 
        this.xLabel.AutoSize = true;
        this.xLabel.Location = new System.Drawing.Point(35, 27);
        this.xLabel.Name = "xLabel";
        this.xLabel.Size = new System.Drawing.Size(14, 13);
        this.xLabel.TabIndex = 12;
        this.xLabel.Text = "X";
        // 
        // cardLB
        // 
        this.cardLB.AutoSize = true;
        this.cardLB.Location = new System.Drawing.Point(10, 13);
        this.cardLB.Name = "cardLB";
        this.cardLB.Size = new System.Drawing.Size(63, 13);
        this.cardLB.TabIndex = 17;
        this.cardLB.Text = "Sound Card";
        // 
        // cardCB
        // 
        this.cardCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cardCB.FormattingEnabled = true;
        this.cardCB.Location = new System.Drawing.Point(14, 29);
        this.cardCB.Name = "cardCB";
        this.cardCB.Size = new System.Drawing.Size(302, 21);
        this.cardCB.TabIndex = 18;
        this.cardCB.SelectedIndexChanged += new System.EventHandler(this.CardSelect);
        // 
        // SoundCardConfigForm
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.AliceBlue;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(331, 285);
        this.Controls.Add(this.cardCB);
        this.Controls.Add(this.cardLB);
        this.Controls.Add(this.configGB);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SoundCardConfigForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Soundcard Channel Configuration";
        this.configGB.ResumeLayout(false);
        this.configGB.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

	}
	#endregion

	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Button cancelButton;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.GroupBox configGB;
	private System.Windows.Forms.Label cardLB;
	/// <summary>
	/// The six channel boxes share ComboBoxSelectedIndexChanged, and once CardSelect has run they
	/// hold the same items.
	/// </summary>
	private System.Windows.Forms.ComboBox iCB;
	private System.Windows.Forms.ComboBox bCB;
	private System.Windows.Forms.ComboBox gCB;
	private System.Windows.Forms.ComboBox rCB;
	private System.Windows.Forms.ComboBox yCB;
	private System.Windows.Forms.ComboBox xCB;
	private System.Windows.Forms.Label iLabel;
	private System.Windows.Forms.Label bLabel;
	private System.Windows.Forms.Label gLabel;
	private System.Windows.Forms.Label rLabel;
	private System.Windows.Forms.Label yLabel;
	private System.Windows.Forms.Label xLabel;
	private System.Windows.Forms.ComboBox cardCB;
    /// <summary>
    /// These start checked in the designer, and CardSelect overwrites them from the stored
    /// configuration.
    /// </summary>
    private System.Windows.Forms.CheckBox intInvertCB;
    private System.Windows.Forms.CheckBox blueInvertCB;
    private System.Windows.Forms.CheckBox greenInvertCB;
    private System.Windows.Forms.CheckBox redInvertCB;
}
