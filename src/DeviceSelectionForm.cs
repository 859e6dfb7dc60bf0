/*
 * Dialog for adding a device instance. In TTL mode it lists the TTL device definitions and
 * disables the company box. Otherwise it fills the company box from the combined DMX catalog and
 * lists the devices of the chosen company. OK is accepted only when the trimmed name is non-empty
 * and not among the names passed in. After that the caller reads TtlConfiguration or
 * DmxConfiguration, which build a configuration from the selected row and the name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using HI.Common.Configuration;
using HI.Common.Configuration.Devices;
using HI.Common.Dmx.Library;
using HI.Common.Properties;

internal class DeviceSelectionForm : Form
{
    private List<string> existingNames;
    private bool isTtl;
    private IContainer components;
    private ListBox deviceListBox;
    private Button okButton;
    private Button cancelButton;
    private Label nameLabel;
    private TextBox nameTextBox;
    private Label deviceLabel;
    private Label hintLabel;
    private ComboBox companyComboBox;
    private Label companyLabel;

    public DeviceSelectionForm(bool ttl, string[] names)
    {
        InitializeComponent();
        isTtl = ttl;
        // Copied into a list so that OkButton_Click can reject duplicates; Contains compares
        // exactly, so names that differ only in case both pass.
        existingNames = new List<string>(names);

        if (ttl)
        {
            TtlDeviceDefinition[] definitions = DeviceDefinitions.Instance.TtlDeviceDefinitions;
            for (int i = 0; i < definitions.Length; i++)
            {
                deviceListBox.Items.Add(definitions[i].Name);
            }
            companyComboBox.Enabled = false;
        }
        else
        {
            foreach (Company company in DmxCatalog.CombinedCatalog.Companies)
            {
                companyComboBox.Items.Add(company);
            }
            // InitializeComponent has already wired the handler, so selecting the first company
            // fills deviceListBox before the check below runs.
            if (companyComboBox.Items.Count > 0)
                companyComboBox.SelectedIndex = 0;
        }

        if (deviceListBox.Items.Count > 0)
            deviceListBox.SelectedIndex = 0;
    }

    public TtlDeviceConfiguration TtlConfiguration
    {
        get
        {
            TtlDeviceConfiguration configuration = new TtlDeviceConfiguration();
            // Relies on the list rows being in the same order as the definitions array, as the
            // constructor adds them; read it after OK, which is enabled only while a row is
            // selected.
            configuration.ID = DeviceDefinitions.Instance.TtlDeviceDefinitions[deviceListBox.SelectedIndex].ID;
            configuration.InstanceName = nameTextBox.Text.Trim();
            return configuration;
        }
    }

    public DmxDeviceConfiguration DmxConfiguration
    {
        get
        {
            DmxDeviceConfiguration configuration = new DmxDeviceConfiguration();
            // In DMX mode the list rows are the catalog Device objects themselves, so the cast
            // recovers their ID.
            configuration.ID = (deviceListBox.SelectedItem as Device).ID;
            configuration.InstanceName = nameTextBox.Text.Trim();
            return configuration;
        }
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        string name = nameTextBox.Text.Trim();

        // A blank or duplicate name shows a warning and leaves the dialog open with DialogResult
        // unset.
        if (name == string.Empty || existingNames.Contains(name))
        {
            MessageBox.Show(Resources.ResourceText08, Resources.ResourceText07, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }

        DialogResult = DialogResult.OK;
        Close();
    }

    private void DeviceListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // OK stays disabled whenever no device row is selected.
        okButton.Enabled = deviceListBox.SelectedIndex >= 0;
    }

    private void CompanyComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The device list is rebuilt for each company change, so it never shows devices from two
        // companies at once.
        deviceListBox.Items.Clear();

        Company company = companyComboBox.SelectedItem as Company;
        if (company != null)
            deviceListBox.Items.AddRange(company.Devices.ToArray());

        if (deviceListBox.Items.Count > 0)
            deviceListBox.SelectedIndex = 0;

        okButton.Enabled = deviceListBox.Items.Count > 0;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls, applies their layout and text from the form's resources keyed by each
    /// control's name, and wires the event handlers; the constructor depends on this running first.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceSelectionForm));
        deviceListBox = new ListBox();
        okButton = new Button();
        cancelButton = new Button();
        nameLabel = new Label();
        nameTextBox = new TextBox();
        deviceLabel = new Label();
        hintLabel = new Label();
        companyComboBox = new ComboBox();
        companyLabel = new Label();
        SuspendLayout();

        deviceListBox.FormattingEnabled = true;
        resources.ApplyResources(deviceListBox, StringTable.Get(8549));
        deviceListBox.Name = StringTable.Get(8549);
        deviceListBox.SelectedIndexChanged += new EventHandler(DeviceListBox_SelectedIndexChanged);

        okButton.BackColor = Color.LightSteelBlue;
        resources.ApplyResources(okButton, StringTable.Get(26694));
        okButton.Name = StringTable.Get(26694);
        okButton.UseVisualStyleBackColor = false;
        okButton.Click += new EventHandler(OkButton_Click);

        cancelButton.BackColor = Color.LightSteelBlue;
        cancelButton.DialogResult = DialogResult.Cancel;
        resources.ApplyResources(cancelButton, StringTable.Get(26701));
        cancelButton.Name = StringTable.Get(26701);
        cancelButton.UseVisualStyleBackColor = false;

        resources.ApplyResources(nameLabel, StringTable.Get(26807));
        nameLabel.Name = StringTable.Get(26807);

        resources.ApplyResources(nameTextBox, StringTable.Get(8854));
        nameTextBox.Name = StringTable.Get(8854);

        resources.ApplyResources(deviceLabel, StringTable.Get(26871));
        deviceLabel.Name = StringTable.Get(26871);

        resources.ApplyResources(hintLabel, StringTable.Get(26877));
        hintLabel.Name = StringTable.Get(26877);

        companyComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        companyComboBox.FormattingEnabled = true;
        resources.ApplyResources(companyComboBox, StringTable.Get(27719));
        companyComboBox.Name = StringTable.Get(27719);
        companyComboBox.SelectedIndexChanged += new EventHandler(CompanyComboBox_SelectedIndexChanged);

        resources.ApplyResources(companyLabel, StringTable.Get(26859));
        companyLabel.Name = StringTable.Get(26859);

        AcceptButton = okButton;
        resources.ApplyResources(this, StringTable.Get(26744));
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.AliceBlue;
        CancelButton = cancelButton;
        Controls.Add(companyLabel);
        Controls.Add(companyComboBox);
        Controls.Add(hintLabel);
        Controls.Add(deviceLabel);
        Controls.Add(nameTextBox);
        Controls.Add(nameLabel);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        Controls.Add(deviceListBox);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = StringTable.Get(8842);
        ShowInTaskbar = false;
        ResumeLayout(false);
        PerformLayout();
    }
}
