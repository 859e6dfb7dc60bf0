/*
 * The constructor lists this machine's projectors by name and its TTL and DMX devices as
 * DeviceItem entries, then, for an existing project, checks the devices that project already uses.
 * OK either validates the form and builds a new project in a fresh folder, or goes straight on for
 * an existing one. Both paths then run ApplyDevices, which compares the checked items with the
 * project's layers and adds or removes layers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using HI.Common.Configuration;
using Spaghetti.Projects;

/// <summary>
/// New Project and Project Settings. Given null it makes a new project: a folder named after the
/// project inside the chosen folder holds the project file and a copy of its audio file. Given a
/// project it edits that project, whose name, folder, audio and frame rate then stay as they are.
/// In both cases it chooses which of this machine's projectors, TTL and DMX devices the project
/// uses: a chosen device the project lacks gets a new layer, and the layers of a device that is no
/// longer chosen are removed. Project gives the result after OK.
/// </summary>
internal class MappingsDialog : Form
{
    /// <summary>
    /// Appended to the project name to name the project file, so a project called Intro is saved as
    /// Intro.xml inside its Intro folder.
    /// </summary>
    private const string ProjectExtension = ".xml";

    /// <summary>
    /// Null for a new project until OK succeeds; after Cancel it stays null, and Project then
    /// returns null.
    /// </summary>
    private Project project;
    private Label nameLabel;
    private TextBox nameTextBox;
    private Label folderLabel;
    private TextBox folderTextBox;
    private Button folderButton;
    private Label audioLabel;
    private TextBox audioTextBox;
    private Button audioButton;
    private Label frameRateLabel;
    private NumericUpDown frameRateUpDown;
    private Label projectorsLabel;
    private CheckedListBox projectorsList;
    private Label ttlLabel;
    private CheckedListBox ttlList;
    private Label dmxLabel;
    private CheckedListBox dmxList;
    private Label errorLabel;
    private Button okButton;
    private Button cancelButton;

    public MappingsDialog(Project project)
    {
        InitializeComponent();
        this.project = project;

        // The machine's own devices are listed first, unchecked; the project's devices are matched
        // against these entries below.
        SpaghettiConfiguration configuration = SpaghettiConfiguration.Instance;
        foreach (ProjectorConfiguration projector in configuration.ProjectorConfigs)
            projectorsList.Items.Add(projector.Name);
        foreach (TtlDeviceConfiguration ttl in configuration.TtlDeviceConfigs)
            ttlList.Items.Add(new DeviceItem(ttl.ID, ttl.InstanceName));
        foreach (DmxDeviceConfiguration dmx in configuration.DmxDeviceConfigs)
            dmxList.Items.Add(new DeviceItem(dmx.ID, dmx.InstanceName));

        if (project == null)
        {
            Text = "New Project";
            return;
        }

        Text = "Project Settings";
        nameTextBox.Text = project.Name;
        folderTextBox.Text = project.Directory;
        audioTextBox.Text = project.AudioFile;
        // NumericUpDown throws when Value is set outside Minimum and Maximum, so the stored rate
        // is clamped to 1..100 first: 120 shows as 100, and 0 as 1. The control is disabled here,
        // so the clamped value is never written back.
        frameRateUpDown.Value = Math.Max(frameRateUpDown.Minimum, Math.Min(frameRateUpDown.Maximum, project.FrameRate));
        nameTextBox.ReadOnly = folderTextBox.ReadOnly = audioTextBox.ReadOnly = true;
        folderButton.Enabled = audioButton.Enabled = frameRateUpDown.Enabled = false;

        // Devices the project uses are checked; one that this machine does not configure is
        // listed too, so that leaving it checked keeps its layers.
        foreach (string name in project.ProjectorNames)
            CheckItem(projectorsList, name);
        foreach (TtlDeviceConfiguration ttl in project.TtlDeviceConfigurations)
            CheckItem(ttlList, new DeviceItem(ttl.ID, ttl.InstanceName));
        foreach (DmxDeviceConfiguration dmx in project.DmxDeviceConfigurations)
            CheckItem(dmxList, new DeviceItem(dmx.ID, dmx.InstanceName));
    }

    public Project Project
    {
        get
        {
            return project;
        }
    }

    private static void CheckItem(CheckedListBox list, object item)
    {
        // IndexOf goes by Equals, so a project's projector matches the listed string, and a new
        // DeviceItem matches a listed one with the same ID and instance name. Without a match the
        // item is appended, and Items.Add returns its index.
        int index = list.Items.IndexOf(item);
        if (index < 0)
            index = list.Items.Add(item);
        list.SetItemChecked(index, true);
    }

    private void OnFolderClick(object sender, EventArgs e)
    {
        using (FolderBrowserDialog dialog = new FolderBrowserDialog())
        {
            dialog.SelectedPath = folderTextBox.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                folderTextBox.Text = dialog.SelectedPath;
        }
    }

    private void OnAudioClick(object sender, EventArgs e)
    {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            if (dialog.ShowDialog(this) == DialogResult.OK)
                audioTextBox.Text = dialog.FileName;
        }
    }

    /// <summary>
    /// A new project needs a name that can be a folder name, an existing folder to put it in, a
    /// project folder that is not there yet and, when one is given, an existing audio file. On an
    /// error the dialog stays open and says what is wrong.
    /// </summary>
    private void OnOkClick(object sender, EventArgs e)
    {
        // Checks apply only to a new project; an existing one keeps its name, folder and audio and
        // goes straight to the device changes.
        if (project == null)
        {
            string name = nameTextBox.Text.Trim();
            string folder = folderTextBox.Text.Trim();
            string audio = audioTextBox.Text.Trim();
            // The invalid file name characters include the path separators, so the name cannot
            // reach outside the chosen folder.
            if (name == string.Empty || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                errorLabel.Text = "Enter a project name that can be a folder name.";
                return;
            }
            if (!Directory.Exists(folder))
            {
                errorLabel.Text = "Choose an existing folder for the project.";
                return;
            }
            string projectFolder = Path.Combine(folder, name);
            // Refused, so the new project never shares a folder that is already there.
            if (Directory.Exists(projectFolder))
            {
                errorLabel.Text = "A folder with this name already exists there.";
                return;
            }
            if (audio != string.Empty && !File.Exists(audio))
            {
                errorLabel.Text = "The audio file does not exist.";
                return;
            }

            // Every check has passed before anything is created on disk, so a refused OK leaves no
            // folder behind.
            Directory.CreateDirectory(projectFolder);
            Project newProject = new Project((int)frameRateUpDown.Value);
            newProject.FileName = Path.Combine(projectFolder, name + ProjectExtension);
            // The project names its audio file relative to its own folder, so the file is copied
            // there.
            if (audio != string.Empty)
            {
                File.Copy(audio, Path.Combine(projectFolder, Path.GetFileName(audio)));
                newProject.AudioFile = Path.GetFileName(audio);
            }
            project = newProject;
        }

        ApplyDevices();
        DialogResult = DialogResult.OK;
        Close();
    }

    private void ApplyDevices()
    {
        bool changed = false;
        // Taken before any layer is added; the removal loop walks this array, so layers added
        // below are not checked for removal.
        Layer[] layers = project.Layers;

        // Projectors are compared by name alone, and TTL and DMX devices by ID and instance name
        // through DeviceItem.Equals.
        List<string> projectorNames = new List<string>(project.ProjectorNames);
        foreach (string name in projectorsList.CheckedItems)
        {
            if (!projectorNames.Contains(name))
            {
                project.AddLayer(LayerTypes.Animation, null, name);
                changed = true;
            }
        }

        List<DeviceItem> ttlUsed = new List<DeviceItem>();
        foreach (TtlDeviceConfiguration ttl in project.TtlDeviceConfigurations)
            ttlUsed.Add(new DeviceItem(ttl.ID, ttl.InstanceName));
        foreach (DeviceItem item in ttlList.CheckedItems)
        {
            if (!ttlUsed.Contains(item))
            {
                project.AddLayer(LayerTypes.Ttl, item.ID, item.InstanceName);
                changed = true;
            }
        }

        List<DeviceItem> dmxUsed = new List<DeviceItem>();
        foreach (DmxDeviceConfiguration dmx in project.DmxDeviceConfigurations)
            dmxUsed.Add(new DeviceItem(dmx.ID, dmx.InstanceName));
        foreach (DeviceItem item in dmxList.CheckedItems)
        {
            if (!dmxUsed.Contains(item))
            {
                project.AddLayer(LayerTypes.Dmx, item.ID, item.InstanceName);
                changed = true;
            }
        }

        // Layers of devices no longer chosen go; effect layers belong to no device and stay.
        foreach (Layer layer in layers)
        {
            bool keep;
            switch (layer.LayerType)
            {
                case LayerTypes.Animation:
                    // An animation layer with no instance name is tied to no projector and is kept
                    // whatever is checked.
                    keep = layer.InstanceName == null || projectorsList.CheckedItems.Contains(layer.InstanceName);
                    break;
                case LayerTypes.Ttl:
                    // A new DeviceItem equals the listed one when ID and instance name match, so
                    // Contains finds the checked entry.
                    keep = ttlList.CheckedItems.Contains(new DeviceItem(layer.DeviceID, layer.InstanceName));
                    break;
                case LayerTypes.Dmx:
                    keep = dmxList.CheckedItems.Contains(new DeviceItem(layer.DeviceID, layer.InstanceName));
                    break;
                default:
                    keep = true;
                    break;
            }
            if (!keep)
            {
                project.RemoveLayer(layer);
                changed = true;
            }
        }

        // IsDirty is set only when a layer was added or removed; OK with unchanged choices leaves
        // it as it was.
        if (changed)
            project.IsDirty = true;
    }

    /// <summary>
    /// A TTL or DMX device as listed: its definition ID and instance name, shown by the name.
    /// </summary>
    private class DeviceItem
    {
        public readonly string ID;
        public readonly string InstanceName;

        public DeviceItem(string id, string instanceName)
        {
            ID = id;
            InstanceName = instanceName;
        }

        public override bool Equals(object obj)
        {
            DeviceItem other = obj as DeviceItem;
            // Both parts use string equality, so two items with the same ID and null instance
            // names are equal.
            return other != null && other.ID == ID && other.InstanceName == InstanceName;
        }

        public override int GetHashCode()
        {
            // Hashes the same pair that Equals compares, so equal items always hash alike; the
            // newline stops ("ab", "c") and ("a", "bc") from forming the same string.
            return (ID + "\n" + InstanceName).GetHashCode();
        }

        public override string ToString()
        {
            // The checked lists draw each item from ToString, so only the instance name is shown.
            return InstanceName;
        }
    }

    /// <summary>
    /// The OK button has no DialogResult, unlike Cancel, so Enter or a click only runs OnOkClick,
    /// and a failed check keeps the dialog open.
    /// </summary>
    private void InitializeComponent()
    {
        nameLabel = new Label();
        nameTextBox = new TextBox();
        folderLabel = new Label();
        folderTextBox = new TextBox();
        folderButton = new Button();
        audioLabel = new Label();
        audioTextBox = new TextBox();
        audioButton = new Button();
        frameRateLabel = new Label();
        frameRateUpDown = new NumericUpDown();
        projectorsLabel = new Label();
        projectorsList = new CheckedListBox();
        ttlLabel = new Label();
        ttlList = new CheckedListBox();
        dmxLabel = new Label();
        dmxList = new CheckedListBox();
        errorLabel = new Label();
        okButton = new Button();
        cancelButton = new Button();
        ((System.ComponentModel.ISupportInitialize)frameRateUpDown).BeginInit();
        SuspendLayout();

        nameLabel.Location = new Point(12, 15);
        nameLabel.Size = new Size(80, 18);
        nameLabel.Text = "Name:";
        nameTextBox.Location = new Point(96, 12);
        nameTextBox.Size = new Size(300, 20);
        nameTextBox.TabIndex = 0;

        folderLabel.Location = new Point(12, 43);
        folderLabel.Size = new Size(80, 18);
        folderLabel.Text = "Folder:";
        folderTextBox.Location = new Point(96, 40);
        folderTextBox.Size = new Size(300, 20);
        folderTextBox.TabIndex = 1;
        folderButton.BackColor = Color.LightSteelBlue;
        folderButton.Location = new Point(402, 39);
        folderButton.Size = new Size(30, 22);
        folderButton.TabIndex = 2;
        folderButton.Text = "...";
        folderButton.UseVisualStyleBackColor = false;
        folderButton.Click += new EventHandler(OnFolderClick);

        audioLabel.Location = new Point(12, 71);
        audioLabel.Size = new Size(80, 18);
        audioLabel.Text = "Audio file:";
        audioTextBox.Location = new Point(96, 68);
        audioTextBox.Size = new Size(300, 20);
        audioTextBox.TabIndex = 3;
        audioButton.BackColor = Color.LightSteelBlue;
        audioButton.Location = new Point(402, 67);
        audioButton.Size = new Size(30, 22);
        audioButton.TabIndex = 4;
        audioButton.Text = "...";
        audioButton.UseVisualStyleBackColor = false;
        audioButton.Click += new EventHandler(OnAudioClick);

        frameRateLabel.Location = new Point(12, 99);
        frameRateLabel.Size = new Size(80, 18);
        frameRateLabel.Text = "Frame rate:";
        frameRateUpDown.Location = new Point(96, 96);
        frameRateUpDown.Maximum = 100;
        frameRateUpDown.Minimum = 1;
        frameRateUpDown.Size = new Size(60, 20);
        frameRateUpDown.TabIndex = 5;
        frameRateUpDown.Value = 30;

        projectorsLabel.Location = new Point(12, 128);
        projectorsLabel.Size = new Size(136, 18);
        projectorsLabel.Text = "Projectors:";
        projectorsList.CheckOnClick = true;
        projectorsList.Location = new Point(12, 148);
        projectorsList.Size = new Size(136, 120);
        projectorsList.TabIndex = 6;

        ttlLabel.Location = new Point(154, 128);
        ttlLabel.Size = new Size(136, 18);
        ttlLabel.Text = "TTL devices:";
        ttlList.CheckOnClick = true;
        ttlList.Location = new Point(154, 148);
        ttlList.Size = new Size(136, 120);
        ttlList.TabIndex = 7;

        dmxLabel.Location = new Point(296, 128);
        dmxLabel.Size = new Size(136, 18);
        dmxLabel.Text = "DMX devices:";
        dmxList.CheckOnClick = true;
        dmxList.Location = new Point(296, 148);
        dmxList.Size = new Size(136, 120);
        dmxList.TabIndex = 8;

        errorLabel.ForeColor = Color.Red;
        errorLabel.Location = new Point(12, 276);
        errorLabel.Size = new Size(420, 18);

        okButton.BackColor = Color.LightSteelBlue;
        okButton.Location = new Point(276, 300);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 9;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = false;
        okButton.Click += new EventHandler(OnOkClick);

        cancelButton.BackColor = Color.LightSteelBlue;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(357, 300);
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 10;
        cancelButton.Text = "Cancel";
        cancelButton.UseVisualStyleBackColor = false;

        AcceptButton = okButton;
        CancelButton = cancelButton;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        ClientSize = new Size(444, 335);
        Controls.AddRange(new Control[] {
            nameLabel, nameTextBox, folderLabel, folderTextBox, folderButton,
            audioLabel, audioTextBox, audioButton, frameRateLabel, frameRateUpDown,
            projectorsLabel, projectorsList, ttlLabel, ttlList, dmxLabel, dmxList,
            errorLabel, okButton, cancelButton });
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ((System.ComponentModel.ISupportInitialize)frameRateUpDown).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
