/*
 * A Windows Forms editor for DMX device definitions, which are stored as XML compressed with
 * Deflate. Picking a catalog fills the company combo. Picking a company fills the device combo,
 * and picking a device reads its file into currentDevice. ShowDevice then lists the device's
 * channels, and each channel's values are listed by ShowValues. Every list row's Tag holds the
 * live DmxChannelDef or DmxValueDef, so dialog edits change those objects directly. isReadOnly
 * decides which edit buttons are enabled, and isEditing stops a company change from replacing the
 * device being built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml.Serialization;
using HI.Common.Configuration;
using HI.Common.Configuration.Devices;
using HI.Common.Dmx.Library;
using Spaghetti.Properties;

namespace Spaghetti.Dmx
{
	public class DmxDeviceBuilderForm : Form
	{
		/// <summary>
		/// The device on screen. When it is saved, only its ID is taken from here: company, name
		/// and description are read from the controls, and the channels come from the list rows.
		/// </summary>
		private DmxDeviceDef currentDevice;
		/// <summary>
		/// While true, OnCompanySelected does nothing, so choosing a company for a new or copied
		/// device leaves the device list and currentDevice as they are.
		/// </summary>
		private bool isEditing;
		private string officialDevicesFolder;
		private string userDmxFolder;
		private string officialCatalogPath;
		private string userCatalogPath;
		private IContainer components;
		private ListView channelList;
		private ColumnHeader indexHeader;
		private ColumnHeader nameHeader;
		private Button insertButton;
		private Button removeButton;
		private Button editButton;
		private Button upButton;
		private Button downButton;
		private ListView valueList;
		private ColumnHeader startHeader;
		private ColumnHeader endHeader;
		private ColumnHeader valueNameHeader;
		private ColumnHeader valueDescriptionHeader;
		private Button insertValueButton;
		private Button removeValueButton;
		private Button editValueButton;
		private MenuStrip mainMenu;
		private ToolStripMenuItem fileMenuItem;
		private ToolStripMenuItem newMenuItem;
		private ToolStripMenuItem openMenuItem;
		private ToolStripMenuItem exportMenuItem;
		private ToolStripMenuItem exitMenuItem;
		private ColumnHeader descriptionHeader;
		private Label companyLabel;
		private ComboBox companyCombo;
		private Label deviceLabel;
		private TextBox nameTextBox;
		private ToolStripMenuItem addToCatalogMenuItem;
		private Label descriptionLabel;
		private TextBox descriptionTextBox;
		private ToolStripMenuItem editMenu;
		private ToolStripMenuItem variableMenuItem;
		private ToolStripMenuItem dataMenuItem;
		private ComboBox deviceCombo;
		private GroupBox valueBox;
		private ToolStripSeparator fileSeparator1;
		private ToolStripMenuItem closeDeviceMenuItem;
		private ToolStripSeparator fileSeparator2;
		private ToolStripMenuItem editCopyMenuItem;
		private SplitContainer splitContainer;
		private ToolStripMenuItem officialCatalogMenuItem;
		private ToolStripMenuItem userCatalogMenuItem;
		/// <summary>
		/// Company name to company for the loaded catalog, ignoring case. Dictionary.Add throws if
		/// the catalog holds two companies whose names differ only by case.
		/// </summary>
		private Dictionary<string, Company> companies = new Dictionary<string, Company>(StringComparer.CurrentCultureIgnoreCase);
		/// <summary>
		/// Chooses the folder that OnDeviceSelected reads device files from.
		/// </summary>
		private bool isOfficialCatalog = true;
		/// <summary>
		/// When true, every channel and value edit button stays disabled. LoadCatalog and OnOpen
		/// set it; OnNew and OnEditCopy clear it.
		/// </summary>
		private bool isReadOnly = true;

		public DmxDeviceBuilderForm()
		{
			InitializeComponent();
			officialDevicesFolder = Path.Combine(Application.StartupPath, "dmx", "Devices");
			officialCatalogPath = Path.Combine(officialDevicesFolder, "Catalog");
			userDmxFolder = Path.Combine(AppDataPaths.DataFolder, "dmx");
			userCatalogPath = Path.Combine(userDmxFolder, "Catalog.dmx");
			// Device files and the user catalog are written here by OnAddToCatalog, so the folder
			// has to exist before a save or a BuildCatalog scan.
			if (!Directory.Exists(userDmxFolder))
			{
				Directory.CreateDirectory(userDmxFolder);
			}
			// Rows are ordered by the number in their first column, so "10" sorts after "9" rather
			// than after "1". Both lists have ascending sorting turned on, so this comparer runs
			// on every Sort.
			channelList.ListViewItemSorter = new ItemNumberComparer();
			valueList.ListViewItemSorter = new ItemNumberComparer();
			LoadCatalog(true);
		}

		/// <summary>
		/// Puts the form back into read-only browsing of one catalog. Setting the company index at
		/// the end fires OnCompanySelected, which selects the first device and so loads and shows
		/// it through OnDeviceSelected.
		/// </summary>
		private void LoadCatalog(bool isOfficial)
		{
			isReadOnly = true;
			companies.Clear();
			isOfficialCatalog = isOfficial;
			DmxCatalog catalog;
			if (isOfficial)
			{
				catalog = DmxCatalog.Load(true);
				Text = string.Format("{0} - {1}", Resources.Text036, Resources.Text091);
			}
			else
			{
				catalog = DmxCatalog.Load(false);
				Text = string.Format("{0} - {1}", Resources.Text036, Resources.Text116);
			}
			companyCombo.Items.Clear();
			if (catalog != null)
			{
				foreach (Company company in catalog.Companies)
				{
					companies.Add(company.Name, company);
					companyCombo.Items.Add(company);
				}
			}
			companyCombo.Enabled = true;
			if (companyCombo.Items.Count > 0)
			{
				companyCombo.SelectedIndex = 0;
			}
			nameTextBox.Visible = false;
			deviceCombo.Visible = true;
			addToCatalogMenuItem.Enabled = false;
		}

		private void OnInsertChannel(object sender, EventArgs e)
		{
			using (DmxChannelForm dmxChannelForm = new DmxChannelForm(string.Empty, string.Empty))
			{
				if (dmxChannelForm.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				// Channels are numbered from 1 with no gaps, so the next number is the row count
				// plus one.
				int channelNumber = channelList.Items.Count + 1;
				DmxChannelDef dmxChannelDef = new DmxChannelDef
				{
					Index = channelNumber,
					Name = dmxChannelForm.ChannelName,
					Description = dmxChannelForm.Description,
					DmxValues = 
					{
						new DmxValueDef
						{
							// Every new channel starts with one unnamed value at 0, so ShowValues
							// shows it as covering 0 to 255 until the range is split.
							Start = 0
						}
					}
				};
				ListViewItem listViewItem = new ListViewItem(new string[3]
				{
					channelNumber.ToString(),
					dmxChannelForm.ChannelName,
					dmxChannelForm.Description
				})
				{
					Tag = dmxChannelDef
				};
				channelList.Items.Add(listViewItem);
				// Selecting the row fires OnChannelSelectionChanged, which shows the new channel's
				// values. The call below then updates the value buttons.
				listViewItem.Selected = true;
				OnValueSelectionChanged(null, EventArgs.Empty);
			}
		}

		private void OnRemoveChannel(object sender, EventArgs e)
		{
			// The remove button is enabled only when exactly one channel is selected, so element 0
			// exists.
			channelList.Items.Remove(channelList.SelectedItems[0]);
			// The channels below move up one, so the numbers stay 1 to n and the next insert
			// takes a free one.
			foreach (ListViewItem item in channelList.Items)
			{
				item.Text = (item.Index + 1).ToString();
				(item.Tag as DmxChannelDef).Index = item.Index + 1;
			}
		}

		private void OnEditChannel(object sender, EventArgs e)
		{
			ListViewItem listViewItem = channelList.SelectedItems[0];
			// Sub-items 1 and 2 hold the name and description columns; column 0 holds the number.
			using (DmxChannelForm dmxChannelForm = new DmxChannelForm(listViewItem.SubItems[1].Text, listViewItem.SubItems[2].Text))
			{
				if (dmxChannelForm.ShowDialog() == DialogResult.OK)
				{
					listViewItem.SubItems[1].Text = dmxChannelForm.ChannelName;
					listViewItem.SubItems[2].Text = dmxChannelForm.Description;
					DmxChannelDef dmxChannelDef = listViewItem.Tag as DmxChannelDef;
					if (dmxChannelDef != null)
					{
						dmxChannelDef.Name = dmxChannelForm.ChannelName;
						dmxChannelDef.Description = dmxChannelForm.Description;
					}
				}
			}
			listViewItem.Selected = true;
			OnValueSelectionChanged(null, EventArgs.Empty);
		}

		private void OnMoveChannelUp(object sender, EventArgs e)
		{
			// The channel's position comes only from the number text in column 0. Swapping the two
			// numbers and calling Sort swaps the rows. Example: the row at index 2 shows "3"; it
			// becomes "2" and the row above becomes "3". SaveDevice then writes channels in this
			// row order.
			int index = channelList.SelectedIndices[0];
			ListViewItem listViewItem = channelList.Items[index];
			// upButton is enabled only when the selected index is above 0, so the row above
			// exists.
			ListViewItem previousItem = channelList.Items[index - 1];
			listViewItem.Text = index.ToString();
			previousItem.Text = (index + 1).ToString();
			channelList.Sort();
			listViewItem.Selected = true;
			OnChannelSelectionChanged(null, EventArgs.Empty);
		}

		private void OnMoveChannelDown(object sender, EventArgs e)
		{
			int index = channelList.SelectedIndices[0];
			ListViewItem listViewItem = channelList.Items[index];
			ListViewItem nextItem = channelList.Items[index + 1];
			// Example: the row at index 0 goes from "1" to "2", and the row below goes from "2" to
			// "1". downButton is enabled only when a next row exists.
			listViewItem.Text = (index + 2).ToString();
			nextItem.Text = (index + 1).ToString();
			channelList.Sort();
			listViewItem.Selected = true;
			OnChannelSelectionChanged(null, EventArgs.Empty);
		}

		private void OnInsertValue(object sender, EventArgs e)
		{
			// The dialog offers 1 as the starting value, because a channel's value at 0 already
			// exists when it is created.
			using (DmxValueForm valueForm = new DmxValueForm(1, string.Empty, string.Empty, string.Empty, string.Empty))
			{
				if (valueForm.ShowDialog() == DialogResult.OK)
				{
					DmxValueDef dmxValueDef = new DmxValueDef
					{
						Name = valueForm.ValueName,
						Description = valueForm.Description,
						Start = valueForm.Start
					};
					DmxChannelDef dmxChannelDef = channelList.SelectedItems[0].Tag as DmxChannelDef;
					bool startIsFree = true;
					foreach (DmxValueDef dmxValue in dmxChannelDef.DmxValues)
					{
						// Two values on one channel may not share a start, because their ranges
						// would overlap. The list is redrawn whether or not the value was added.
						if (dmxValueDef.Start == dmxValue.Start)
						{
							MessageBox.Show("That starting value already exists. Select a different starting value.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							startIsFree = false;
							break;
						}
					}
					if (startIsFree)
					{
						dmxChannelDef.DmxValues.Add(dmxValueDef);
					}
					ShowValues(dmxChannelDef.DmxValues);
				}
			}
		}

		private void OnRemoveValue(object sender, EventArgs e)
		{
			DmxChannelDef dmxChannelDef = channelList.SelectedItems[0].Tag as DmxChannelDef;
			DmxValueDef dmxValueDef = valueList.SelectedItems[0].Tag as DmxValueDef;
			dmxChannelDef.DmxValues.Remove(dmxValueDef);
			// The lowest range must still begin at 0 after a removal. The list stays sorted after
			// Remove, so element 0 is the lowest. Example: starts 0, 50 and 100 with 0 removed
			// become 0 and 100, and the first range is now 0 to 99.
			if (dmxChannelDef.DmxValues.Count > 0 && dmxChannelDef.DmxValues[0].Start != 0)
			{
				dmxChannelDef.DmxValues[0].Start = 0;
			}
			ShowValues(dmxChannelDef.DmxValues);
		}

		private void OnEditValue(object sender, EventArgs e)
		{
			DmxValueDef dmxValueDef = valueList.SelectedItems[0].Tag as DmxValueDef;
			using (DmxValueForm valueForm = new DmxValueForm(dmxValueDef.Start, dmxValueDef.Name, dmxValueDef.Description, dmxValueDef.StartTitle, dmxValueDef.EndTitle))
			{
				if (valueForm.ShowDialog() == DialogResult.OK)
				{
					DmxChannelDef dmxChannelDef = channelList.SelectedItems[0].Tag as DmxChannelDef;
					bool startIsFree = true;
					foreach (DmxValueDef dmxValue in dmxChannelDef.DmxValues)
					{
						// A clash counts only when the start was changed, so a value whose start
						// is kept does not conflict with itself.
						if (valueForm.Start != dmxValueDef.Start && valueForm.Start == dmxValue.Start)
						{
							MessageBox.Show("That starting value already exists. Select a different starting value.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							startIsFree = false;
							break;
						}
					}
					if (startIsFree)
					{
						dmxValueDef.Name = valueForm.ValueName;
						dmxValueDef.Start = valueForm.Start;
						dmxValueDef.Description = valueForm.Description;
					}
					ShowValues(dmxChannelDef.DmxValues);
				}
			}
		}

		private void OnChannelSelectionChanged(object sender, EventArgs e)
		{
			bool oneSelected = channelList.SelectedIndices.Count == 1;
			// Editing and removing need exactly one channel and an editable device.
			editButton.Enabled = (removeButton.Enabled = !isReadOnly && oneSelected);
			int selectedIndex = -1;
			if (oneSelected)
			{
				selectedIndex = channelList.SelectedIndices[0];
				DmxChannelDef dmxChannelDef = channelList.SelectedItems[0].Tag as DmxChannelDef;
				ShowValues(dmxChannelDef.DmxValues);
			}
			else
			{
				valueList.Items.Clear();
			}
			downButton.Enabled = (!isReadOnly && oneSelected && selectedIndex < channelList.Items.Count - 1);
			// selectedIndex stays -1 when no single channel is selected, so the up button is
			// disabled then too.
			upButton.Enabled = (!isReadOnly && selectedIndex > 0);
		}

		private void OnValueSelectionChanged(object sender, EventArgs e)
		{
			bool anySelected = valueList.SelectedIndices.Count != 0;
			editValueButton.Enabled = (removeValueButton.Enabled = !isReadOnly && anySelected);
			// A value can be added only when a channel is selected to hold it.
			insertValueButton.Enabled = (!isReadOnly && channelList.SelectedIndices.Count != 0);
		}

		private void ShowDevice()
		{
			channelList.Items.Clear();
			descriptionTextBox.Text = currentDevice.Description;
			// Rows are numbered from 1 in the order of the device's channel list; each channel's
			// stored Index is not used here.
			int channelNumber = 1;
			foreach (DmxChannelDef channel in currentDevice.Channels)
			{
				ListViewItem listViewItem = new ListViewItem(new string[3]
				{
					channelNumber.ToString(),
					channel.Name,
					channel.Description
				})
				{
					Tag = channel
				};
				channelList.Items.Add(listViewItem);
				channelNumber++;
			}
			insertButton.Enabled = !isReadOnly;
			// A read-only device can be copied for editing; OnOpen, OnNew and OnEditCopy turn
			// this off again.
			editCopyMenuItem.Enabled = isReadOnly;
			if (currentDevice.Channels.Count > 0)
			{
				ShowValues(currentDevice.Channels[0].DmxValues);
			}
			else
			{
				valueList.Items.Clear();
			}
		}

		/// <summary>
		/// Sorts the channel's own list by Start, which changes the stored order, and shows each
		/// value's range. Each range ends one below the next value's start, and the last one ends
		/// at 255. Example: starts 0, 128 and 200 show as 0-127, 128-199 and 200-255.
		/// </summary>
		private void ShowValues(List<DmxValueDef> values)
		{
			valueList.Items.Clear();
			values.Sort((first, second) => first.Start.CompareTo(second.Start));
			for (int index = 0; index < values.Count; index++)
			{
				int end;
				if (index != values.Count - 1)
				{
					end = values[index + 1].Start - 1;
				}
				else
				{
					end = 255;
				}
				ListViewItem listViewItem = new ListViewItem(new string[4]
				{
					values[index].Start.ToString(),
					end.ToString(),
					values[index].Name,
					values[index].Description
				})
				{
					Tag = values[index]
				};
				valueList.Items.Add(listViewItem);
			}
			// Orders the rows by the Start text through ItemNumberComparer.
			valueList.Sort();
		}

		private void OnExport(object sender, EventArgs e)
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.Title = "Select a Configuration File";
				saveFileDialog.Filter = "DMX Files|*.dmx";
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					SaveDevice(saveFileDialog.FileName);
				}
			}
		}

		/// <summary>
		/// Writes a new DmxDeviceDef built from the controls and rows, not currentDevice itself, so
		/// unsaved dialog edits to the text boxes are included. LoadDevice reads this same format
		/// back.
		/// </summary>
		private void SaveDevice(string filepath)
		{
			List<DmxChannelDef> list = new List<DmxChannelDef>();
			foreach (ListViewItem item in channelList.Items)
			{
				DmxChannelDef channel = item.Tag as DmxChannelDef;
				list.Add(channel);
			}
			DmxDeviceDef device = new DmxDeviceDef
			{
				Company = companyCombo.Text,
				Name = nameTextBox.Text,
				Description = descriptionTextBox.Text,
				ID = currentDevice.ID,
				Channels = list
			};

			// Serialize the object to the specified file
			using (FileStream stream = File.Open(filepath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				using (DeflateStream compressionStream = new DeflateStream(stream, CompressionMode.Compress))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(DmxDeviceDef));
					serializer.Serialize(compressionStream, device);
				}
			}
		}

		private void OnOpen(object sender, EventArgs e)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				openFileDialog.Title = "Select a Configuration File";
				openFileDialog.Filter = "DMX Files|*.dmx";
				if (openFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				try
				{
					// Set before loading, so a file that fails to load still leaves the form
					// read-only.
					isReadOnly = true;
					DmxDeviceDef device = LoadDevice(openFileDialog.FileName);
					// Showing the company can select it in the list, which loads that company's
					// first device, so the opened device is made current after it.
					companyCombo.Text = device.Company;
					currentDevice = device;
					companyCombo.Enabled = false;
					nameTextBox.Text = currentDevice.Name;
					nameTextBox.Visible = true;
					deviceCombo.Visible = false;
					nameTextBox.ReadOnly = true;
					exportMenuItem.Enabled = true;
					ShowDevice();
					editCopyMenuItem.Enabled = false;
					// Adding is offered only when the user folder has no file named after this
					// device's ID, because OnAddToCatalog saves under that name.
					addToCatalogMenuItem.Enabled = !File.Exists(Path.Combine(userDmxFolder, currentDevice.ID + ".dmx"));
				}
				catch
				{
					// Any exception while reading or showing the file ends up here, including bad
					// compressed data and XML that does not match DmxDeviceDef.
					MessageBox.Show("The selected configuration file is corrupt or unrecognized. Please select a file created using this application.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Reverses SaveDevice: it decompresses with Deflate and then deserializes the XML.
		/// </summary>
		private DmxDeviceDef LoadDevice(string filepath)
		{
			DmxDeviceDef device = null;
			using (FileStream stream = File.OpenRead(filepath))
			{
				using (DeflateStream decompressionStream = new DeflateStream(stream, CompressionMode.Decompress))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(DmxDeviceDef));
					device = serializer.Deserialize(decompressionStream) as DmxDeviceDef;
				}
			}
			return device;
		}

		private void BuildCatalog(string folder, string catalogFileName)
		{
			// The catalog is rebuilt from every .dmx file in the folder but itself. A device that has no
			// company is grouped under "UNKNOWN". Company keys are compared case-sensitively here,
			// although the form's own lookup ignores case.
			string[] files = Directory.GetFiles(folder, "*.dmx");
			Dictionary<string, Company> companies = new Dictionary<string, Company>();
			DeviceDefinitions instance = DeviceDefinitions.Instance;
			foreach (string file in files)
			{
				// Skips the catalog file itself, compared by exact file name.
				if (Path.GetFileName(file) == catalogFileName)
				{
					continue;
				}
				DmxDeviceDef device = LoadDevice(file);
				if (string.IsNullOrEmpty(device.Company))
				{
					device.Company = "UNKNOWN";
				}
				Company company;
				if (!companies.TryGetValue(device.Company, out company))
				{
					company = new Company
					{
						Name = device.Company
					};
					companies.Add(company.Name, company);
				}
				// The catalog records only each device's ID and name; the full definition stays in
				// its own file.
				company.Devices.Add(new Device
				{
					ID = device.ID,
					Name = device.Name
				});
			}
			Company[] companyArray = new Company[companies.Count];
			companies.Values.CopyTo(companyArray, 0);
			DmxCatalog dmxCatalog = new DmxCatalog();
			dmxCatalog.Companies = companyArray;
			dmxCatalog.Save(Path.Combine(folder, catalogFileName));
		}

		private void OnDeviceSelected(object sender, EventArgs e)
		{
			Device device = deviceCombo.SelectedItem as Device;
			// A device's file is named after its ID and is looked up in the folder of the catalog
			// in use.
			string folder = (isOfficialCatalog ? officialDevicesFolder : userDmxFolder);
			string fileName = device.ID + ".dmx";
			using (FileStream stream = File.OpenRead(Path.Combine(folder, fileName)))
			{
				using (DeflateStream decompressionStream = new DeflateStream(stream, CompressionMode.Decompress))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(DmxDeviceDef));
					currentDevice = serializer.Deserialize(decompressionStream) as DmxDeviceDef;
				}
				ShowDevice();
			}
		}

		private void OnCompanySelected(object sender, EventArgs e)
		{
			if (isEditing)
			{
				return;
			}
			deviceCombo.Items.Clear();
			if (companyCombo.SelectedItem != null)
			{
				// Leaving the company unselected leaves the device list empty.
				deviceCombo.Items.AddRange((companyCombo.SelectedItem as Company).Devices.ToArray());
			}
			if (deviceCombo.Items.Count > 0)
			{
				// Selecting the first device fires OnDeviceSelected, which loads and shows it.
				deviceCombo.SelectedIndex = 0;
			}
		}

		private void OnNew(object sender, EventArgs e)
		{
			currentDevice = new DmxDeviceDef();
			DmxDeviceDef dmxDeviceDef = currentDevice;
			// A fresh GUID gives the new device its own file name when it is added to the catalog.
			string iD = Guid.NewGuid().ToString();
			dmxDeviceDef.ID = iD;
			// This runs before isEditing is set, so OnCompanySelected can still react to the
			// cleared selection; with no company selected, it leaves the device list empty.
			companyCombo.SelectedIndex = -1;
			isEditing = true;
			isReadOnly = false;
			deviceCombo.Visible = false;
			nameTextBox.Visible = true;
			nameTextBox.Text = string.Empty;
			nameTextBox.ReadOnly = false;
			descriptionTextBox.Text = string.Empty;
			descriptionTextBox.ReadOnly = false;
			channelList.Items.Clear();
			valueList.Items.Clear();
			insertButton.Enabled = true;
			closeDeviceMenuItem.Enabled = true;
			exportMenuItem.Enabled = true;
			openMenuItem.Enabled = false;
			addToCatalogMenuItem.Enabled = true;
			editCopyMenuItem.Enabled = false;
		}

		private void OnExit(object sender, EventArgs e)
		{
			Close();
		}

		private void OnCloseDevice(object sender, EventArgs e)
		{
			isEditing = false;
			isReadOnly = true;
			descriptionTextBox.ReadOnly = true;
			nameTextBox.Visible = false;
			deviceCombo.Visible = true;
			closeDeviceMenuItem.Enabled = false;
			openMenuItem.Enabled = true;
			if (companyCombo.Items.Count > 0)
			{
				// Clearing the selection first makes the first company load its devices again,
				// even when it was selected already.
				companyCombo.SelectedIndex = -1;
				companyCombo.SelectedIndex = 0;
				return;
			}
			companyCombo.SelectedIndex = -1;
			channelList.Items.Clear();
			deviceCombo.Items.Clear();
			currentDevice = null;
		}

		private void OnAddToCatalog(object sender, EventArgs e)
		{
			// The device is saved under its ID in the user dmx folder, which is the same folder
			// BuildCatalog scans.
			string filepath = Path.Combine(AppDataPaths.DataFolder, "dmx", currentDevice.ID + ".dmx");
			SaveDevice(filepath);
			// Rebuilding the catalog from every file there picks up the new device, and also any
			// renamed company.
			BuildCatalog(userDmxFolder, "Catalog.dmx");
			// Editing ends before the reload, so selecting a company loads its devices.
			isEditing = false;
			descriptionTextBox.ReadOnly = true;
			// Shows the user catalog, which now includes the device just added.
			LoadCatalog(false);
			nameTextBox.Visible = false;
			deviceCombo.Visible = true;
			closeDeviceMenuItem.Enabled = false;
			if (companyCombo.Items.Count > 0)
			{
				companyCombo.SelectedIndex = 0;
				return;
			}
			companyCombo.SelectedIndex = -1;
			channelList.Items.Clear();
			deviceCombo.Items.Clear();
			currentDevice = null;
		}

		/// <summary>
		/// The shown device keeps its ID. Adding the copy to the catalog therefore writes a file
		/// with that ID's name in the user folder, and replaces any user file already there.
		/// </summary>
		private void OnEditCopy(object sender, EventArgs e)
		{
			isEditing = true;
			isReadOnly = false;
			deviceCombo.Visible = false;
			nameTextBox.Visible = true;
			// The copy starts with the name of the selected device.
			nameTextBox.Text = deviceCombo.Text;
			descriptionTextBox.ReadOnly = false;
			insertButton.Enabled = true;
			closeDeviceMenuItem.Enabled = true;
			exportMenuItem.Enabled = true;
			openMenuItem.Enabled = false;
			addToCatalogMenuItem.Enabled = true;
			editCopyMenuItem.Enabled = false;
		}

		private void OnOfficialCatalog(object sender, EventArgs e)
		{
			LoadCatalog(true);
		}

		private void OnUserCatalog(object sender, EventArgs e)
		{
			LoadCatalog(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and connects their events. The resource keys such as
		/// "sheetList" and "roleBox" are the controls' design-time names, and ApplyResources looks
		/// up sizes and text by those keys.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DmxDeviceBuilderForm));
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.channelList = new System.Windows.Forms.ListView();
			this.indexHeader = new System.Windows.Forms.ColumnHeader();
			this.nameHeader = new System.Windows.Forms.ColumnHeader();
			this.descriptionHeader = new System.Windows.Forms.ColumnHeader();
			this.insertButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.editButton = new System.Windows.Forms.Button();
			this.upButton = new System.Windows.Forms.Button();
			this.downButton = new System.Windows.Forms.Button();
			this.valueBox = new System.Windows.Forms.GroupBox();
			this.valueList = new System.Windows.Forms.ListView();
			this.startHeader = new System.Windows.Forms.ColumnHeader();
			this.endHeader = new System.Windows.Forms.ColumnHeader();
			this.valueNameHeader = new System.Windows.Forms.ColumnHeader();
			this.valueDescriptionHeader = new System.Windows.Forms.ColumnHeader();
			this.editValueButton = new System.Windows.Forms.Button();
			this.insertValueButton = new System.Windows.Forms.Button();
			this.removeValueButton = new System.Windows.Forms.Button();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.officialCatalogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.userCatalogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addToCatalogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.closeDeviceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.variableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.companyLabel = new System.Windows.Forms.Label();
			this.companyCombo = new System.Windows.Forms.ComboBox();
			this.deviceLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.deviceCombo = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.valueBox.SuspendLayout();
			this.mainMenu.SuspendLayout();
			this.SuspendLayout();
			//
			// splitContainer1
			//
			resources.ApplyResources(this.splitContainer, "splitContainer1");
			this.splitContainer.Name = "splitContainer1";
			//
			// splitContainer1.Panel1
			//
			this.splitContainer.Panel1.Controls.Add(this.channelList);
			this.splitContainer.Panel1.Controls.Add(this.insertButton);
			this.splitContainer.Panel1.Controls.Add(this.removeButton);
			this.splitContainer.Panel1.Controls.Add(this.editButton);
			this.splitContainer.Panel1.Controls.Add(this.upButton);
			this.splitContainer.Panel1.Controls.Add(this.downButton);
			//
			// splitContainer1.Panel2
			//
			this.splitContainer.Panel2.Controls.Add(this.valueBox);
			//
			// sheetList
			//
			resources.ApplyResources(this.channelList, "sheetList");
			this.channelList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.indexHeader,
            this.nameHeader,
            this.descriptionHeader});
			this.channelList.FullRowSelect = true;
			this.channelList.HideSelection = false;
			this.channelList.MultiSelect = false;
			this.channelList.Name = "sheetList";
			this.channelList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.channelList.UseCompatibleStateImageBehavior = false;
			this.channelList.View = System.Windows.Forms.View.Details;
			this.channelList.SelectedIndexChanged += new System.EventHandler(this.OnChannelSelectionChanged);
			//
			// indexHeader
			//
			resources.ApplyResources(this.indexHeader, "indexHeader");
			//
			// nameHeader
			//
			resources.ApplyResources(this.nameHeader, "nameHeader");
			//
			// descriptionHeader
			//
			resources.ApplyResources(this.descriptionHeader, "descriptionHeader");
			//
			// insertButton
			//
			resources.ApplyResources(this.insertButton, "insertButton");
			this.insertButton.Name = "insertButton";
			this.insertButton.UseVisualStyleBackColor = true;
			this.insertButton.Click += new System.EventHandler(this.OnInsertChannel);
			//
			// removeButton
			//
			resources.ApplyResources(this.removeButton, "removeButton");
			this.removeButton.Name = "removeButton";
			this.removeButton.UseVisualStyleBackColor = true;
			this.removeButton.Click += new System.EventHandler(this.OnRemoveChannel);
			//
			// editButton
			//
			resources.ApplyResources(this.editButton, "editButton");
			this.editButton.Name = "editButton";
			this.editButton.UseVisualStyleBackColor = true;
			this.editButton.Click += new System.EventHandler(this.OnEditChannel);
			//
			// upButton
			//
			resources.ApplyResources(this.upButton, "upButton");
			this.upButton.Name = "upButton";
			this.upButton.UseVisualStyleBackColor = true;
			this.upButton.Click += new System.EventHandler(this.OnMoveChannelUp);
			//
			// downButton
			//
			resources.ApplyResources(this.downButton, "downButton");
			this.downButton.Name = "downButton";
			this.downButton.UseVisualStyleBackColor = true;
			this.downButton.Click += new System.EventHandler(this.OnMoveChannelDown);
			//
			// roleBox
			//
			this.valueBox.Controls.Add(this.valueList);
			this.valueBox.Controls.Add(this.editValueButton);
			this.valueBox.Controls.Add(this.insertValueButton);
			this.valueBox.Controls.Add(this.removeValueButton);
			resources.ApplyResources(this.valueBox, "roleBox");
			this.valueBox.Name = "roleBox";
			this.valueBox.TabStop = false;
			//
			// roleList
			//
			resources.ApplyResources(this.valueList, "roleList");
			this.valueList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.startHeader,
            this.endHeader,
            this.valueNameHeader,
            this.valueDescriptionHeader});
			this.valueList.FullRowSelect = true;
			this.valueList.HideSelection = false;
			this.valueList.MultiSelect = false;
			this.valueList.Name = "roleList";
			this.valueList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.valueList.UseCompatibleStateImageBehavior = false;
			this.valueList.View = System.Windows.Forms.View.Details;
			this.valueList.SelectedIndexChanged += new System.EventHandler(this.OnValueSelectionChanged);
			//
			// startHeader
			//
			resources.ApplyResources(this.startHeader, "startHeader");
			//
			// endHeader
			//
			resources.ApplyResources(this.endHeader, "endHeader");
			//
			// header1
			//
			resources.ApplyResources(this.valueNameHeader, "header1");
			//
			// header2
			//
			resources.ApplyResources(this.valueDescriptionHeader, "header2");
			//
			// editDataButton
			//
			resources.ApplyResources(this.editValueButton, "editDataButton");
			this.editValueButton.Name = "editDataButton";
			this.editValueButton.UseVisualStyleBackColor = true;
			this.editValueButton.Click += new System.EventHandler(this.OnEditValue);
			//
			// insertDataButton
			//
			resources.ApplyResources(this.insertValueButton, "insertDataButton");
			this.insertValueButton.Name = "insertDataButton";
			this.insertValueButton.UseVisualStyleBackColor = true;
			this.insertValueButton.Click += new System.EventHandler(this.OnInsertValue);
			//
			// removeDataButton
			//
			resources.ApplyResources(this.removeValueButton, "removeDataButton");
			this.removeValueButton.Name = "removeDataButton";
			this.removeValueButton.UseVisualStyleBackColor = true;
			this.removeValueButton.Click += new System.EventHandler(this.OnRemoveValue);
			//
			// mainMenu
			//
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenu});
			resources.ApplyResources(this.mainMenu, "mainMenu");
			this.mainMenu.Name = "mainMenu";
			//
			// fileMenuItem
			//
			this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newMenuItem,
            this.openMenuItem,
            this.officialCatalogMenuItem,
            this.userCatalogMenuItem,
            this.editCopyMenuItem,
            this.exportMenuItem,
            this.addToCatalogMenuItem,
            this.fileSeparator1,
            this.closeDeviceMenuItem,
            this.fileSeparator2,
            this.exitMenuItem});
			this.fileMenuItem.Name = "fileMenuItem";
			resources.ApplyResources(this.fileMenuItem, "fileMenuItem");
			//
			// newMenuItem
			//
			this.newMenuItem.Name = "newMenuItem";
			resources.ApplyResources(this.newMenuItem, "newMenuItem");
			this.newMenuItem.Click += new System.EventHandler(this.OnNew);
			//
			// openMenuItem
			//
			this.openMenuItem.Name = "openMenuItem";
			resources.ApplyResources(this.openMenuItem, "openMenuItem");
			this.openMenuItem.Click += new System.EventHandler(this.OnOpen);
			//
			// saveMenuItem
			//
			this.officialCatalogMenuItem.Name = "saveMenuItem";
			resources.ApplyResources(this.officialCatalogMenuItem, "saveMenuItem");
			this.officialCatalogMenuItem.Click += new System.EventHandler(this.OnOfficialCatalog);
			//
			// reloadMenuItem
			//
			this.userCatalogMenuItem.Name = "reloadMenuItem";
			resources.ApplyResources(this.userCatalogMenuItem, "reloadMenuItem");
			this.userCatalogMenuItem.Click += new System.EventHandler(this.OnUserCatalog);
			//
			// saveAsMenuItem
			//
			this.editCopyMenuItem.Name = "saveAsMenuItem";
			resources.ApplyResources(this.editCopyMenuItem, "saveAsMenuItem");
			this.editCopyMenuItem.Click += new System.EventHandler(this.OnEditCopy);
			//
			// exportMenuItem
			//
			resources.ApplyResources(this.exportMenuItem, "exportMenuItem");
			this.exportMenuItem.Name = "exportMenuItem";
			this.exportMenuItem.Click += new System.EventHandler(this.OnExport);
			//
			// createCatalogMenuItem
			//
			resources.ApplyResources(this.addToCatalogMenuItem, "createCatalogMenuItem");
			this.addToCatalogMenuItem.Name = "createCatalogMenuItem";
			this.addToCatalogMenuItem.Click += new System.EventHandler(this.OnAddToCatalog);
			//
			// toolStripMenuItem1
			//
			this.fileSeparator1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.fileSeparator1, "toolStripMenuItem1");
			//
			// sep Bottom
			//
			resources.ApplyResources(this.closeDeviceMenuItem, "sep Bottom");
			this.closeDeviceMenuItem.Name = "sep Bottom";
			this.closeDeviceMenuItem.Click += new System.EventHandler(this.OnCloseDevice);
			//
			// toolStripMenuItem2
			//
			this.fileSeparator2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.fileSeparator2, "toolStripMenuItem2");
			//
			// exitMenuItem
			//
			this.exitMenuItem.Name = "exitMenuItem";
			resources.ApplyResources(this.exitMenuItem, "exitMenuItem");
			this.exitMenuItem.Click += new System.EventHandler(this.OnExit);
			//
			// editMenu
			//
			this.editMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.variableMenuItem,
            this.dataMenuItem});
			this.editMenu.Name = "editMenu";
			resources.ApplyResources(this.editMenu, "editMenu");
			//
			// variableMenuItem
			//
			this.variableMenuItem.Name = "variableMenuItem";
			resources.ApplyResources(this.variableMenuItem, "variableMenuItem");
			//
			// dataMenuItem
			//
			this.dataMenuItem.Name = "dataMenuItem";
			resources.ApplyResources(this.dataMenuItem, "dataMenuItem");
			//
			// companyLabel
			//
			resources.ApplyResources(this.companyLabel, "companyLabel");
			this.companyLabel.Name = "companyLabel";
			//
			// companyCombo
			//
			resources.ApplyResources(this.companyCombo, "companyCombo");
			this.companyCombo.Name = "companyCombo";
			this.companyCombo.Sorted = true;
			this.companyCombo.SelectedIndexChanged += new System.EventHandler(this.OnCompanySelected);
			//
			// deviceLabel
			//
			resources.ApplyResources(this.deviceLabel, "deviceLabel");
			this.deviceLabel.Name = "deviceLabel";
			//
			// nameEntryBox
			//
			resources.ApplyResources(this.nameTextBox, "nameEntryBox");
			this.nameTextBox.Name = "nameEntryBox";
			//
			// descriptionLabel
			//
			resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
			this.descriptionLabel.Name = "descriptionLabel";
			//
			// entryBox
			//
			resources.ApplyResources(this.descriptionTextBox, "entryBox");
			this.descriptionTextBox.Name = "entryBox";
			this.descriptionTextBox.ReadOnly = true;
			//
			// deviceCombo
			//
			this.deviceCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.deviceCombo.FormattingEnabled = true;
			resources.ApplyResources(this.deviceCombo, "deviceCombo");
			this.deviceCombo.Name = "deviceCombo";
			this.deviceCombo.Sorted = true;
			this.deviceCombo.SelectedIndexChanged += new System.EventHandler(this.OnDeviceSelected);
			//
			// DmxDeviceBuilderForm
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.deviceCombo);
			this.Controls.Add(this.descriptionTextBox);
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.deviceLabel);
			this.Controls.Add(this.companyCombo);
			this.Controls.Add(this.companyLabel);
			this.Controls.Add(this.mainMenu);
			this.MainMenuStrip = this.mainMenu;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DmxDeviceBuilderForm";
			this.ShowInTaskbar = false;
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.valueBox.ResumeLayout(false);
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Sorts list rows by the whole number in their first column, giving the result as the
		/// difference of the two numbers. Example: "9" against "10" gives -1, so "9" comes first.
		/// Text that is not a number makes Convert.ToInt32 throw FormatException.
		/// </summary>
		private class ItemNumberComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return Convert.ToInt32((x as ListViewItem).Text) - Convert.ToInt32((y as ListViewItem).Text);
			}
		}
	}
}
