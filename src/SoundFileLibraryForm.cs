/*
 * Manages a folder under the application's start-up directory. The constructor creates the folder
 * if needed and lists its matching files by name. The open handler copies a chosen file in, and
 * the delete handler removes the selected file after the user confirms. libraryFolder is set once
 * in the constructor and is the path both handlers work in.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using HI.Common.Configuration;
using HI.Common.Properties;

internal class SoundFileLibraryForm : Form
{
	#region Stuff
	
	private string libraryFolder;

	public SoundFileLibraryForm ()
	{
		InitializeComponent();

		libraryFolder = Path.Combine(Application.StartupPath, Resources.cga);
		if (!Directory.Exists(libraryFolder))
			Directory.CreateDirectory(libraryFolder);

		// The same resource string serves as this search pattern and as the open dialog's filter.
		string[] filenames = Directory.GetFiles(libraryFolder, Resources.bae);
		foreach (string file in filenames)
			listBox.Items.Add(Path.GetFileName(file));
	}
	#endregion
	#region Event Handlers
	
	private void OpenButtonClick
	(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Filter = Resources.bae;
		if (openFileDialog.ShowDialog()==DialogResult.OK)
		{
			// Only the file name is kept, so the copy lands directly in the library folder. A name
			// already present is refused with a message rather than overwritten.
			string filename=Path.GetFileName(openFileDialog.FileName);
			string destinationPath=Path.Combine(libraryFolder, filename);
			if (! File.Exists(destinationPath))
			{
				try
				{
					File.Copy(openFileDialog.FileName, destinationPath, true);
					// The list box is sorted, so the new name takes its ordered place.
					listBox.Items.Add( filename );
				}
				catch (Exception err)
				{
					MessageBox.Show( Resources.ResourceText23 + Resources.nrq + err.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				}
			}
			else
				MessageBox.Show( Resources.ResourceText20, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
		}
	}
	
	private void DeleteButtonClick
	(object sender, EventArgs e)
	{
		if (MessageBox.Show(Resources.ResourceText06, Resources.ResourceText02, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			try
			{
				// With nothing selected, SelectedItem is null and the catch below reports the
				// resulting exception. The entry is removed only after the file delete succeeds.
				File.Delete(Path.Combine(libraryFolder, listBox.SelectedItem.ToString()));
				listBox.Items.Remove(listBox.SelectedItem);
			}
			catch (Exception err)
			{
				MessageBox.Show( Resources.ResourceText19 + Resources.nrq + err.ToString(), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
			}
		}
	}
	#endregion
	#region Dispose
	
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
     System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundFileLibraryForm));
     this.listBox = new System.Windows.Forms.ListBox();
     this.openButton = new System.Windows.Forms.Button();
     this.deleteButton = new System.Windows.Forms.Button();
     this.okButton = new System.Windows.Forms.Button();
     this.SuspendLayout();
     // 
     // listBox
     // 
     resources.ApplyResources(this.listBox, "listBox");
     this.listBox.FormattingEnabled = true;
     this.listBox.Name = "listBox";
     this.listBox.Sorted = true;
     // 
     // openButton
     // 
     this.openButton.BackColor = System.Drawing.Color.LightSteelBlue;
     resources.ApplyResources(this.openButton, "openButton");
     this.openButton.Name = "openButton";
     this.openButton.UseVisualStyleBackColor = false;
     this.openButton.Click += new System.EventHandler(this.OpenButtonClick);
     // 
     // deleteButton
     // 
     this.deleteButton.BackColor = System.Drawing.Color.LightSteelBlue;
     resources.ApplyResources(this.deleteButton, "deleteButton");
     this.deleteButton.Name = "deleteButton";
     this.deleteButton.UseVisualStyleBackColor = false;
     this.deleteButton.Click += new System.EventHandler(this.DeleteButtonClick);
     // 
     // okButton
     // 
     this.okButton.BackColor = System.Drawing.Color.LightSteelBlue;
     this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
     resources.ApplyResources(this.okButton, "okButton");
     this.okButton.Name = "okButton";
     this.okButton.UseVisualStyleBackColor = false;
     // 
     // StimulusForm
     // 
     resources.ApplyResources(this, "$this");
     this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
     this.BackColor = System.Drawing.Color.AliceBlue;
     this.Controls.Add(this.okButton);
     this.Controls.Add(this.deleteButton);
     this.Controls.Add(this.openButton);
     this.Controls.Add(this.listBox);
     this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
     this.MaximizeBox = false;
     this.MinimizeBox = false;
     this.Name = "StimulusForm";
     this.ShowInTaskbar = false;
     this.ResumeLayout(false);

	}
	#endregion

	private System.Windows.Forms.ListBox listBox;
	private System.Windows.Forms.Button openButton;
	private System.Windows.Forms.Button deleteButton;
	private System.Windows.Forms.Button okButton;
	private System.ComponentModel.IContainer components;
}
