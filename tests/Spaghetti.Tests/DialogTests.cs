/*
 * Each test builds a real form or dialog, sets its private controls, and runs its private handlers
 * by name through DialogTestSupport, then checks what the handler saved. Where a test needs a
 * configuration, NewConfiguration makes a new one in a temp folder and installs it as
 * SpaghettiConfiguration.Instance before the form is built, so the form reads and saves that copy
 * and no other. A handler that opens a modal dialog is called inside a using of Answer, whose
 * timer fills in and confirms the dialog while the call is blocked. Results are read back from
 * disk where the form saves them (config.xml, a show map, a .dmx file, the user catalogue) and
 * otherwise from the objects the form edited. The Dialogs collection keeps these tests from
 * running in parallel with one another, since they share the static configuration instance and the
 * open-forms list.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HI.Common.Configuration;
using HI.Common.Dmx.Library;
using Spaghetti;
using Spaghetti.Dmx;
using Spaghetti.Projects;
using Xunit;
using static DialogTestSupport;

/// <summary>
/// The configuration dialogs driven through their own handlers, with the modal dialogs they open
/// answered by DialogTestSupport.Answer.
/// </summary>
[Collection("Dialogs")]
public class DialogTests
{
    [Fact]
    public void DeviceMappingFormAddsAndLinksDevicesIntoConfigXml()
    {
        string path;
        SpaghettiConfiguration config = NewConfiguration(out path);
        // The controllers are set before the form is built, so the form lists them as devices that
        // can be dragged onto configuration rows.
        config.ProjectorControllers = new[] { new ProjectorController("SoundCard", 1) };
        config.TtlDeviceControllers = new[] { new TtlDeviceController("USBMicro", 1) };

        using (DeviceMappingForm form = new DeviceMappingForm())
        {
            // Showing the form creates its controls' handles, which the row Bounds and
            // PointToScreen used in DragOver rely on.
            form.Show();
            // The add handler opens NameEntryDialog modally, and Call returns only after Answer
            // has typed Left and clicked OK; the using then stops the timer.
            using (Answer<NameEntryDialog>(d => { Field<TextBox>(d, "nameTextBox").Text = "Left"; Click(d, "okButton"); }))
                Call(form, "onAddProjectorClick", null, EventArgs.Empty);
            using (Answer<DeviceSelectionForm>(d => { Field<TextBox>(d, "nameTextBox").Text = "Smoke"; Click(d, "okButton"); }))
                Call(form, "onAddTtlClick", null, EventArgs.Empty);
            // Lets queued window messages run, so the rows added by the two handlers are laid out
            // before their bounds are read.
            Application.DoEvents();

            // A TTL controller is refused over a projector row.
            Assert.Equal(DragDropEffects.None, DragOver(form, Strings.TtlDevicesInUseGroup, Strings.ProjectorConfigHeaderLabel).Effect);
            // No Answer wraps this drop, so it must finish without opening a modal dialog; it
            // links the SoundCard controller to the projector row added as Left.
            Call(form, "lvProjectConfigs_DragDrop", null, DragOver(form, Strings.InUseGroup, Strings.ProjectorConfigHeaderLabel));
            // Dropping a TTL controller onto the TTL row asks for an address; the 4 typed here is
            // the StartBit checked after the reload.
            using (Answer<DmxAddressForm>(d => { Field<NumericUpDown>(d, "addressUpDown").Value = 4; Click(d, "okButton"); }))
                Call(form, "lvProjectConfigs_DragDrop", null, DragOver(form, Strings.TtlDevicesInUseGroup, Strings.TtlDeviceHeaderLabel));

            // btnSave writes config.xml, and the assertions below read that file back, not the
            // in-memory configuration.
            Click(form, "btnSave");
        }

        SpaghettiConfiguration saved = SpaghettiConfiguration.Load(path);
        ProjectorConfiguration projector = Assert.Single(saved.ProjectorConfigs);
        Assert.Equal("Left", projector.Name);
        Assert.Equal("SoundCard", projector.ProjectorController.Name);
        TtlDeviceConfiguration ttl = Assert.Single(saved.TtlDeviceConfigs);
        Assert.Equal("Smoke", ttl.InstanceName);
        // The test never sets an ID, so OnOff is the ID that the TTL add path itself gives the new
        // device.
        Assert.Equal("OnOff", ttl.ID);
        Assert.Equal("USBMicro", ttl.TtlDeviceController.Name);
        Assert.Equal(4, ttl.TtlDeviceController.StartBit);
        // The controllers listed in the form are saved back, not dropped.
        Assert.Single(saved.ProjectorControllers);
        Assert.Single(saved.TtlDeviceControllers);
    }

    [Fact]
    public void NameEntryDialogTakesOnlyANewName()
    {
        // Left is the only name already taken.
        using (NameEntryDialog dialog = new NameEntryDialog(new[] { "Left" }, false))
        {
            TextBox name = Field<TextBox>(dialog, "nameTextBox");
            Button ok = Field<Button>(dialog, "okButton");
            // OK starts disabled while the name box is empty.
            Assert.False(ok.Enabled);
            name.Text = " Left ";
            // The text is trimmed before the comparison, so " Left " still matches the taken name
            // and OK stays off.
            Assert.False(ok.Enabled);
            name.Text = " Right ";
            Assert.True(ok.Enabled);
            // EnteredName is also the trimmed text.
            Assert.Equal("Right", dialog.EnteredName);
        }
    }

    /// <summary>
    /// Runs the form's DragOver for the first controller of deviceGroup held over the first row of
    /// configGroup, and hands back the event for the drop.
    /// </summary>
    private static DragEventArgs DragOver(DeviceMappingForm form, string deviceGroup, string configGroup)
    {
        // The geometry below is shared with the drop: the same event object is returned so the
        // drop sees the Effect that DragOver set.
        ListView devices = Field<ListView>(form, "lvDevices");
        ListView configs = Field<ListView>(form, "lvProjectConfigs");
        ListViewItem device = devices.Groups[deviceGroup].Items[0];
        Rectangle bounds = configs.Groups[configGroup].Items[0].Bounds;
        // Aims 4 pixels in from the row's left edge, halfway down its height. The point is
        // converted to screen coordinates because DragEventArgs carries screen positions, which
        // the handler maps back onto the list view.
        Point screen = configs.PointToScreen(new Point(bounds.X + 4, bounds.Y + bounds.Height / 2));
        // The dragged ListViewItem is wrapped in a DataObject, with Move allowed and the effect
        // starting at None, so any other Effect afterwards was set by the handler.
        DragEventArgs e = new DragEventArgs(new DataObject(device), 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.None);
        Call(form, "lvProjectConfigs_DragOver", null, e);
        return e;
    }

    [Fact]
    public void SoundCardSettingsFormSavesDistinctChannels()
    {
        string path;
        SpaghettiConfiguration config = NewConfiguration(out path);

        using (SoundCardSettingsForm form = new SoundCardSettingsForm())
        {
            // Red takes the master's channel, so the master moves to the lowest free one.
            Field<ComboBox>(form, "rCB").SelectedIndex = 1;
            Field<CheckBox>(form, "redInvertCB").Checked = false;
            // The OK handler writes into config.SoundCardConfig in memory; nothing is reloaded
            // from disk here.
            Call(form, "OkButtonClick", null, EventArgs.Empty);
        }

        SoundCardConfig card = config.SoundCardConfig;
        Assert.Equal("Stand-in 7.1 sound card", card.CardName);
        Assert.Equal(1, card.redChannel);
        // With red moved to channel 1, the master goes to 2, the lowest channel still free.
        Assert.Equal(2, card.masterChannel);
        Assert.False(card.invertedRed);
    }

    [Fact]
    public void MappingEditorFormSavesTheShowMap()
    {
        string path;
        SpaghettiConfiguration config = NewConfiguration(out path);
        // Main and Smoke are the local devices that the show's Beam projector and Fog TTL are
        // mapped onto.
        config.ProjectorConfigs = new[] { new ProjectorConfiguration { Name = "Main" } };
        config.TtlDeviceConfigs = new[] { new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Smoke" } };
        string showID = Guid.NewGuid().ToString();
        TtlDeviceConfiguration[] showTtls = { new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Fog" } };
        DmxDeviceConfiguration[] showDmx = new DmxDeviceConfiguration[0];
        // The show map is saved under the data folder and not in a temp folder, so the finally
        // block deletes it to leave no map from this run behind.
        string mapFile = Path.Combine(AppDataPaths.DataFolder, StringTable.dlf(30169), showID + StringTable.dlf(30148));

        try
        {
            // An empty ShowMap, so both mappings come only from the two drags.
            using (MappingEditorForm form = new MappingEditorForm(new ShowMap(), showID, new[] { "Beam" }, showTtls, showDmx))
            {
                form.Show();
                Map(form, "projectors");
                Map(form, "ttls");
                Click(form, "okButton");
            }

            // Loads the map by show ID from its file, which proves that okButton saved it.
            ShowMap map = ShowMap.Load(showID, new[] { "Beam" }, showTtls, showDmx);
            Assert.Equal("Main", map.GetMappedProjectorName("Beam"));
            Assert.Equal("Smoke", map.GetTtlMapping(showTtls[0]).InstanceName);
        }
        finally
        {
            File.Delete(mapFile);
        }
    }

    private static void Map(MappingEditorForm form, string group)
    {
        // Drags the first show row of the group onto the first local row of the same group, aimed
        // the same way as DragOver above.
        ListView show = Field<ListView>(form, "showListView");
        ListView local = Field<ListView>(form, "spaghettiListView");
        Rectangle bounds = local.Groups[group].Items[0].Bounds;
        Point screen = local.PointToScreen(new Point(bounds.X + 4, bounds.Y + bounds.Height / 2));
        DragEventArgs e = new DragEventArgs(new DataObject(show.Groups[group].Items[0]), 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.None);
        Call(form, "SpaghettiListView_DragOver", null, e);
        // A refused drag would leave the effect at None, so the drop is made only after a Move has
        // been accepted.
        Assert.Equal(DragDropEffects.Move, e.Effect);
        Call(form, "SpaghettiListView_DragDrop", null, e);
    }

    [Fact]
    public void DmxDeviceBuilderFormExportsADeviceThatOpensAgain()
    {
        string file = Path.Combine(NewTempDirectory(), "spot.dmx");
        DmxDeviceDef opened;
        using (DmxDeviceBuilderForm form = new DmxDeviceBuilderForm())
        {
            form.Show();
            // OnNew starts an empty device, which the name, channel and value handlers below fill
            // in.
            Call(form, "OnNew", null, EventArgs.Empty);
            Field<TextBox>(form, "nameTextBox").Text = "Spot";
            using (Answer<DmxChannelForm>(d => { Field<TextBox>(d, "nameTextBox").Text = "Dimmer"; Click(d, "okButton"); }))
                Call(form, "OnInsertChannel", null, EventArgs.Empty);
            // The value dialog adds a range starting at 128 to the channel just inserted.
            using (Answer<DmxValueForm>(d =>
            {
                Field<NumericUpDown>(d, "startUpDown").Value = 128;
                Field<TextBox>(d, "nameTextBox").Text = "Full";
                Field<TextBox>(d, "descriptionTextBox").Text = "bright";
                Click(d, "okButton");
            }))
                Call(form, "OnInsertValue", null, EventArgs.Empty);

            // What OnExport and OnOpen do once their file dialogs have answered.
            Call(form, "SaveDevice", file);
            opened = (DmxDeviceDef)Call(form, "LoadDevice", file);
        }

        Assert.Equal("Spot", opened.Name);
        DmxChannelDef channel = Assert.Single(opened.Channels);
        Assert.Equal("Dimmer", channel.Name);
        // Only the 128 value was entered; the value starting at 0 ahead of it was not added by the
        // test.
        Assert.Equal(new[] { 0, 128 }, channel.DmxValues.Select(v => v.Start));
        Assert.Equal("Full", channel.DmxValues[1].Name);
        Assert.Equal("bright", channel.DmxValues[1].Description);
    }

    [Fact]
    public void DmxDeviceBuilderFormNumbersTheChannelsAgainAfterARemove()
    {
        using (DmxDeviceBuilderForm form = new DmxDeviceBuilderForm())
        {
            form.Show();
            Call(form, "OnNew", null, EventArgs.Empty);
            ListView channels = Field<ListView>(form, "channelList");
            foreach (string name in new[] { "Dimmer", "Pan", "Tilt", "Gobo" })
            {
                // Each pass answers the channel dialog with that pass's name before the insert
                // handler runs.
                using (Answer<DmxChannelForm>(d => { Field<TextBox>(d, "nameTextBox").Text = name; Click(d, "okButton"); }))
                    Call(form, "OnInsertChannel", null, EventArgs.Empty);
                // After Tilt the list holds Dimmer, Pan and Tilt; Dimmer, in row 0, is selected
                // alone and removed before Gobo is added.
                if (name == "Tilt")
                {
                    foreach (ListViewItem item in channels.Items)
                        item.Selected = item.Index == 0;
                    Call(form, "OnRemoveChannel", null, EventArgs.Empty);
                }
            }
            // Row text, name column and the channel's own Index all count again from 1: Pan moves
            // from 2 to 1 and Tilt from 3 to 2, and Gobo is appended as 3.
            Assert.Equal(new[] { "1 Pan 1", "2 Tilt 2", "3 Gobo 3" },
                channels.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text + " " + ((DmxChannelDef)i.Tag).Index));
        }
    }

    /// <summary>
    /// Runs the body with an empty personal DMX folder, then puts the user's own folder back.
    /// </summary>
    private static void WithEmptyUserDmxFolder(Action body)
    {
        string folder = Path.Combine(AppDataPaths.DataFolder, "dmx");
        // The GUID suffix gives the user's folder a side name that no other folder has.
        string aside = folder + "-" + Guid.NewGuid().ToString("N");
        bool had = Directory.Exists(folder);
        if (had)
            Directory.Move(folder, aside);
        try
        {
            body();
        }
        finally
        {
            // Removes whatever the body wrote, and then moves the user's folder back into place.
            Directory.Delete(folder, true);
            if (had)
                Directory.Move(aside, folder);
        }
    }

    private static void NewDevice(DmxDeviceBuilderForm form, string company, string name)
    {
        // OnNew runs first, so the company and name are typed into the new device and not into the
        // previous one.
        Call(form, "OnNew", null, EventArgs.Empty);
        Field<ComboBox>(form, "companyCombo").Text = company;
        Field<TextBox>(form, "nameTextBox").Text = name;
    }

    [Fact]
    public void DmxDeviceBuilderFormAddsDevicesToTheCatalogueOneAfterAnother()
    {
        WithEmptyUserDmxFolder(() =>
        {
            using (DmxDeviceBuilderForm form = new DmxDeviceBuilderForm())
            {
                form.Show();
                foreach (string name in new[] { "Spot", "Wash" })
                {
                    NewDevice(form, "", name);
                    // Adding reloads the catalogue into deviceCombo, which the next line checks
                    // after each device, not only at the end.
                    Call(form, "OnAddToCatalog", null, EventArgs.Empty);
                    // The reloaded catalogue lists the device just added.
                    Assert.Contains(name, Field<ComboBox>(form, "deviceCombo").Items.Cast<Device>().Select(d => d.Name));
                }
            }
            // Both devices were added with an empty company, so they sit under one company entry.
            Company company = Assert.Single(DmxCatalog.UserCatalog.Companies);
            // Sorted first, so the check does not depend on the order the catalogue stores them
            // in.
            Assert.Equal(new[] { "Spot", "Wash" }, company.Devices.Select(d => d.Name).OrderBy(n => n));
        });
    }

    [Fact]
    public void DmxDeviceBuilderFormCopiesACatalogueDeviceClosesTheCopyAndOpensAFileOfAnotherCompany()
    {
        WithEmptyUserDmxFolder(() =>
        {
            string file = Path.Combine(NewTempDirectory(), "zed.dmx");
            using (DmxDeviceBuilderForm form = new DmxDeviceBuilderForm())
            {
                form.Show();
                NewDevice(form, "Acme", "Alpha");
                // Two companies are added, Acme with Alpha and Beta with Spot, so a file of Beta
                // can be told apart from Beta's first catalogue device.
                Call(form, "OnAddToCatalog", null, EventArgs.Empty);
                NewDevice(form, "Beta", "Spot");
                Call(form, "OnAddToCatalog", null, EventArgs.Empty);
                TextBox description = Field<TextBox>(form, "descriptionTextBox");

                // The first company's device is shown read-only and can be copied for editing.
                Assert.Equal("Alpha", Field<DmxDeviceDef>(form, "currentDevice").Name);
                Assert.True(Field<ToolStripMenuItem>(form, "editCopyMenuItem").Enabled);
                // The copy is editable, which is why the description can be changed next.
                Call(form, "OnEditCopy", null, EventArgs.Empty);
                description.Text = "changed";

                // Closing the copy shows the catalogue device again, read-only.
                Call(form, "OnCloseDevice", null, EventArgs.Empty);
                // The changed description is not kept: the catalogue device shows its own empty
                // description again.
                Assert.Equal("", description.Text);
                Assert.True(description.ReadOnly);
                Assert.False(Field<Button>(form, "insertButton").Enabled);

                // A file of the other company opens as itself, not as that company's first device.
                NewDevice(form, "Beta", "Zed");
                Call(form, "SaveDevice", file);
                Call(form, "OnCloseDevice", null, EventArgs.Empty);
                // Mono's file dialog: its form belongs to the OpenFileDialog, which holds the name
                // box and the Open button.
                using (Answer<Form>(d =>
                {
                    // Answer<Form> matches any modal form, here the file dialog's own window.
                    object dialog = Field<object>(d, "owner");
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
                    Click(dialog, "openSaveButton");
                }))
                    Call(form, "OnOpen", null, EventArgs.Empty);
                // Opening the file shows Zed and not Spot, Beta's device in the catalogue.
                Assert.Equal("Zed", Field<DmxDeviceDef>(form, "currentDevice").Name);
                Assert.Equal("Zed", Field<TextBox>(form, "nameTextBox").Text);
            }
        });
    }

    [Fact]
    public void MappingsDialogMakesANewProjectWithTheChosenDevices()
    {
        string path;
        SpaghettiConfiguration config = NewConfiguration(out path);
        config.ProjectorConfigs = new[] { new ProjectorConfiguration { Name = "Left" }, new ProjectorConfiguration { Name = "Right" } };
        config.TtlDeviceConfigs = new[] { new TtlDeviceConfiguration { ID = "OnOff", InstanceName = "Smoke" } };
        config.DmxDeviceConfigs = new[] { new DmxDeviceConfiguration { ID = "spot", InstanceName = "Spot" } };
        string folder = NewTempDirectory();
        string audio = Path.Combine(NewTempDirectory(), "song.wav");
        // The audio file only has to exist to be copied into the project folder; its bytes are not
        // checked.
        File.WriteAllBytes(audio, new byte[] { 1, 2, 3 });

        // A null project makes the dialog create a new one on OK.
        using (MappingsDialog dialog = new MappingsDialog(null))
        {
            Field<TextBox>(dialog, "nameTextBox").Text = "Demo";
            Field<TextBox>(dialog, "folderTextBox").Text = folder;
            Field<TextBox>(dialog, "audioTextBox").Text = audio;
            Field<NumericUpDown>(dialog, "frameRateUpDown").Value = 25;
            // Index 1 is Right, so Left stays out of the project.
            Field<CheckedListBox>(dialog, "projectorsList").SetItemChecked(1, true);
            Field<CheckedListBox>(dialog, "ttlList").SetItemChecked(0, true);
            Call(dialog, "OnOkClick", null, EventArgs.Empty);

            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Project project = dialog.Project;
            Assert.Equal("Demo", project.Name);
            // The project directory is the chosen folder joined with the project name.
            Assert.Equal(Path.Combine(folder, "Demo"), project.Directory);
            Assert.NotNull(project.ID);
            Assert.Equal(25, project.FrameRate);
            // The project keeps only the audio file name, and the file itself is copied into the
            // project directory.
            Assert.Equal("song.wav", project.AudioFile);
            Assert.True(File.Exists(Path.Combine(project.Directory, "song.wav")));
            Assert.Equal(new[] { "Right" }, project.ProjectorNames);
            Assert.Equal("Smoke", Assert.Single(project.TtlDeviceConfigurations).InstanceName);
            // No DMX device was checked, so the Spot in the configuration is left out.
            Assert.Empty(project.DmxDeviceConfigurations);
        }
    }

    [Fact]
    public void MappingsDialogRefusesAnExistingProjectFolder()
    {
        string path;
        NewConfiguration(out path);
        string folder = NewTempDirectory();
        // A Demo folder already exists where the project folder would be made.
        Directory.CreateDirectory(Path.Combine(folder, "Demo"));

        using (MappingsDialog dialog = new MappingsDialog(null))
        {
            Field<TextBox>(dialog, "nameTextBox").Text = "Demo";
            Field<TextBox>(dialog, "folderTextBox").Text = folder;
            Call(dialog, "OnOkClick", null, EventArgs.Empty);

            // DialogResult stays None, so the dialog stays open, with the reason shown in
            // errorLabel.
            Assert.Equal(DialogResult.None, dialog.DialogResult);
            Assert.Null(dialog.Project);
            Assert.NotEqual(string.Empty, Field<Label>(dialog, "errorLabel").Text);
        }
    }

    [Fact]
    public void MappingsDialogChangesTheDevicesOfAProject()
    {
        string path;
        SpaghettiConfiguration config = NewConfiguration(out path);
        config.ProjectorConfigs = new[] { new ProjectorConfiguration { Name = "Left" } };
        config.DmxDeviceConfigs = new[] { new DmxDeviceConfiguration { ID = "spot", InstanceName = "Spot" } };
        Project project = new Project(30);
        // A layer on the Left projector, plus an effect layer with no device.
        project.AddLayer(LayerTypes.Animation, null, "Left");
        project.AddLayer(LayerTypes.Effect, null, null);

        using (MappingsDialog dialog = new MappingsDialog(project))
        {
            CheckedListBox projectors = Field<CheckedListBox>(dialog, "projectorsList");
            // Left starts checked because the project already uses it.
            Assert.True(projectors.GetItemChecked(0));
            projectors.SetItemChecked(0, false);
            Field<CheckedListBox>(dialog, "dmxList").SetItemChecked(0, true);
            Call(dialog, "OnOkClick", null, EventArgs.Empty);
        }

        Assert.Empty(project.ProjectorNames);
        Assert.Equal("Spot", Assert.Single(project.DmxDeviceConfigurations).InstanceName);
        // The effect layer belongs to no device and stays.
        Assert.Equal(new[] { LayerTypes.Effect, LayerTypes.Dmx }, project.Layers.Select(l => l.LayerType).ToArray());
        Assert.True(project.IsDirty);
    }

    [Fact]
    public void DmxConfigPanelWritesChannelValuesIntoTheElement()
    {
        Project project = new Project(30);
        Layer layer = project.AddLayer(LayerTypes.Dmx, "spot", "Spot");
        DmxElement element = new DmxElement(0, 1000, layer);
        Assert.True(layer.AddElement(element));
        DmxDeviceDef definition = new DmxDeviceDef();
        // Pan has a single value range; Shutter's ranges are given out of order, as 0, 200, 100.
        definition.Channels.Add(new DmxChannelDef { Name = "Pan", DmxValues = { new DmxValueDef { Start = 0 } } });
        definition.Channels.Add(new DmxChannelDef
        {
            Name = "Shutter",
            DmxValues = { new DmxValueDef { Start = 0, Name = "Closed" }, new DmxValueDef { Start = 200, Name = "Open" }, new DmxValueDef { Start = 100, Name = "Strobe" } }
        });

        using (DmxConfigPanel panel = new DmxConfigPanel())
        {
            panel.Bind(element, definition);
            // The second combo box is taken as Shutter's; the panel's controls are read in the
            // order they were added.
            ComboBox shutter = panel.Controls.OfType<ComboBox>().ElementAt(1);
            NumericUpDown[] values = panel.Controls.OfType<NumericUpDown>().ToArray();
            // Sorted by start, each range ends one below the next start and the last ends at 255:
            // 0-99, 100-199, 200-255.
            Assert.Equal(new[] { "0-99 Closed", "100-199 Strobe", "200-255 Open" }, shutter.Items.Cast<string>());

            // A range puts the value at its start; a value selects the range it falls in.
            shutter.SelectedIndex = 2;
            Assert.Equal(200, values[1].Value);
            // 150 falls in 100-199, so the combo moves to Strobe at index 1.
            values[1].Value = 150;
            Assert.Equal(1, shutter.SelectedIndex);
            values[0].Value = 17;
        }

        // Reads the two channels at time 500, inside the element's 0 to 1000 span: Pan 17 and
        // Shutter 150.
        Assert.Equal(new byte[] { 17, 150 }, layer.GetDmxValues(500, 2));
    }

    [Fact]
    public void ProjectorSettingsFormAppliesAChangedSettingIntoConfigXml()
    {
        string path;
        SpaghettiConfiguration config = NewConfiguration(out path);
        config.ProjectorConfigs = new[] { new ProjectorConfiguration { Name = "Left" } };

        using (ProjectorSettingsForm form = new ProjectorSettingsForm())
        {
            Field<CheckBox>(form, "_invertXCheckBox").Checked = true;
            // Apply writes config.xml, which the next assertion reloads from the path.
            Call(form, "ApplyButtonClicked", null, EventArgs.Empty);
        }

        Assert.True(SpaghettiConfiguration.Load(path).ProjectorConfigs[0].InvertX);

        // With a controller the form opens its device, which ends at the licence check.
        config.ProjectorConfigs[0].ProjectorController = new ProjectorController("SoundCard", 1);
        // Assert.Throws matches the exact type, so this passes only for a plain Exception thrown
        // from the constructor.
        Assert.Throws<Exception>(() => new ProjectorSettingsForm());
    }
}
