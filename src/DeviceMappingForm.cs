/*
 * Lets the user pair projector, TTL and DMX device configurations with available controllers, then
 * writes the result back to SpaghettiConfiguration.Instance. The constructor fills six working
 * lists from Clone() of each configuration array. fillList then shows the configurations in
 * lvProjectConfigs and fillDevices shows the controllers in lvDevices, with each row carrying its
 * object in Tag. Dragging a controller row onto a configuration row assigns a new controller built
 * from its name and instance number; for TTL and DMX this prompts for a start bit or channel and
 * unassigns overlapping configurations on the same controller. btnSave_Click and deleteConfig
 * rebuild the working lists from the rows, so once editing starts the list views hold the state,
 * and only btnSave_Click writes the configuration and calls Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using HI.Common.Configuration;
using HI.Common.Configuration.Devices;
using System.Windows.Forms;
using HI.Common.Properties; 

internal partial class DeviceMappingForm : Form
{
    #region List of Project and Devices / Controlers

    /// <summary>
    /// Working lists the form edits; nothing reaches SpaghettiConfiguration.Instance until
    /// btnSave_Click copies them back. The controller lists feed lvDevices and the configuration
    /// lists feed lvProjectConfigs.
    /// </summary>
    private List<ProjectorController> projectorControlers = new List<ProjectorController>();
    private List<ProjectorConfiguration> projectors = new List<ProjectorConfiguration>();
    private List<TtlDeviceConfiguration> ttlDevices = new List<TtlDeviceConfiguration>();
    private List<TtlDeviceController> ttlDeviceControlers = new List<TtlDeviceController>();
    private List<DmxDeviceConfiguration> dmxDevices = new List<DmxDeviceConfiguration>();
    private List<DmxDeviceController> dmxDeviceControlers = new List<DmxDeviceController>();

    #endregion

    /// <summary>
    /// btnNext starts disabled and no code in this class enables it. Each array is walked element
    /// by element and the result of Clone() is added, so the form edits its own lists rather than
    /// the arrays held by the configuration; btnCancel closes with DialogResult.Cancel and no
    /// write.
    /// </summary>
    public DeviceMappingForm()
    {
        InitializeComponent();

        btnNext.Enabled = false;

        for (int i = 0; i < SpaghettiConfiguration.Instance.ProjectorConfigs.Length; i++)
            projectors.Add(SpaghettiConfiguration.Instance.ProjectorConfigs[i].Clone());

        for (int i = 0; i < SpaghettiConfiguration.Instance.ProjectorControllers.Length; i++)
            projectorControlers.Add(SpaghettiConfiguration.Instance.ProjectorControllers[i].Clone());

        for (int i = 0; i < SpaghettiConfiguration.Instance.TtlDeviceConfigs.Length; i++)
            ttlDevices.Add(SpaghettiConfiguration.Instance.TtlDeviceConfigs[i].Clone());

        for (int i = 0; i < SpaghettiConfiguration.Instance.TtlDeviceControllers.Length; i++)
            ttlDeviceControlers.Add(SpaghettiConfiguration.Instance.TtlDeviceControllers[i].Clone());

        for (int i = 0; i < SpaghettiConfiguration.Instance.DmxDeviceConfigs.Length; i++)
            dmxDevices.Add(SpaghettiConfiguration.Instance.DmxDeviceConfigs[i].Clone());

        for (int i = 0; i < SpaghettiConfiguration.Instance.DmxDeviceControllers.Length; i++) 
            dmxDeviceControlers.Add(SpaghettiConfiguration.Instance.DmxDeviceControllers[i].Clone());

        // Both fill methods read the working lists, so they must run after the loops above; each
        // clears its view first, which lets them be called again later.
        fillList();
        fillDevices();
        UpdateControls();
    }

    /// <summary>
    /// Lists the controllers in the "in use" groups of lvDevices, where btnSave and deleteConfig
    /// read them back by group, so a save keeps them. DMX rows start with the DMX prefix, which
    /// lvDevices_SelectedIndexChanged looks for.
    /// </summary>
    private void fillDevices()
    {
        lvDevices.Items.Clear();

        foreach (ProjectorController pc in projectorControlers)
            addDevice(pc, pc.Name, Strings.InUseGroup);

        foreach (TtlDeviceController tc in ttlDeviceControlers)
            addDevice(tc, tc.Name, Strings.TtlDevicesInUseGroup);

        foreach (DmxDeviceController dc in dmxDeviceControlers)
            addDevice(dc, Strings.DmxConfigurationItemPrefix + " " + dc.Name, Strings.DmxDevicesInUseGroup);
    }

    /// <summary>
    /// Builds a two-column row: the display text, then InstanceSeparator followed by the instance
    /// number, so instance 3 shows the separator plus "3". The group is looked up by name in
    /// lvDevices.Groups, and Tag keeps the controller so that dragging and saving can recover it.
    /// </summary>
    private void addDevice(DeviceController controller, string text, string groupName)
    {
        ListViewItem lvi = new ListViewItem(
            new string[] { text, Strings.InstanceSeparator + controller.InstanceNumber },
            lvDevices.Groups[groupName]);
        lvi.Tag = controller;
        lvDevices.Items.Add(lvi);
    }


    private void UpdateControls()
    {
        
    }

    #region Controls - Fill with list

    /// <summary>
    /// Rebuilds lvProjectConfigs from projectors, ttlDevices and dmxDevices, one group each, with
    /// the configuration object in Tag. A configuration with a controller is drawn black with the
    /// controller name, separator and instance number; one without is drawn red with
    /// ResourceText15. Because it clears all rows, no row is selected after it runs.
    /// </summary>
    private void fillList()
    {
        lvProjectConfigs.Items.Clear();

        ListViewGroup projectorgroup = lvProjectConfigs.Groups[Strings.ProjectorConfigHeaderLabel];

        #region Projector Configuration list
        for (int i = 0; i < projectors.Count; i++)
        {
            ProjectorController pc = projectors[i].ProjectorController;
            ListViewItem lvi;
            if (projectors[i].ProjectorController != null)
            {
                lvi = new ListViewItem(
                    new string[] { 
                        projectors[i].Name,
                        projectors[i].ProjectorController.Name + Strings.InstanceSeparator  + projectors[i].ProjectorController.InstanceNumber
                    }, projectorgroup);
                lvi.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                lvi = new ListViewItem( 
                    new string[] { 
                        projectors[i].Name,
                        Resources.ResourceText15
                    }, projectorgroup);
                lvi.ForeColor = System.Drawing.Color.Red;
            }
            lvi.Tag = projectors[i];
            lvProjectConfigs.Items.Add(lvi);
        }
        #endregion

        #region TTL Device Configuration list

        ListViewGroup ttlgroup = lvProjectConfigs.Groups[Strings.TtlDeviceHeaderLabel];
        for (int i = 0; i < ttlDevices.Count; i++)
        {
            ListViewItem lvi;
            if (ttlDevices[i].TtlDeviceController != null)
            {
                // For example, controller "A", instance 2, start bit 8 gives "A" +
                // InstanceSeparator + "2" + StartBitLabel + "8".
                lvi = new ListViewItem(
                    new string[] {
                        ttlDevices[i].InstanceName,
                        ttlDevices[i].TtlDeviceController.Name + Strings.InstanceSeparator + ttlDevices[i].TtlDeviceController.InstanceNumber + Strings.StartBitLabel + ttlDevices[i].TtlDeviceController.StartBit
                    }, ttlgroup);
                lvi.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                lvi = new ListViewItem(
                    new string[] {
                        ttlDevices[i].InstanceName,
                        Resources.ResourceText15
                    }, ttlgroup);
                lvi.ForeColor = System.Drawing.Color.Red;
            }
            lvi.Tag = ttlDevices[i];
            lvProjectConfigs.Items.Add(lvi);
        }
        #endregion

        #region DMX Device Configuration list

        ListViewGroup dmxgroup = lvProjectConfigs.Groups[Strings.DmxDeviceHeaderLabel];
        for (int i = 0; i < dmxDevices.Count; i++)
        {
            ListViewItem lvi;
            if (dmxDevices[i].DmxDeviceController != null)
            {
                // DMX rows reuse StartBitLabel but show the controller's StartChannel.
                lvi = new ListViewItem(
                    new string[] {
                        dmxDevices[i].InstanceName,
                        dmxDevices[i].DmxDeviceController.Name + Strings.InstanceSeparator + dmxDevices[i].DmxDeviceController.InstanceNumber + Strings.StartBitLabel + dmxDevices[i].DmxDeviceController.StartChannel
                    }, dmxgroup);
                lvi.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                lvi = new ListViewItem(
                    new string[] { 
                        dmxDevices[i].InstanceName,
                        Resources.ResourceText15
                    }, dmxgroup);
                lvi.ForeColor = System.Drawing.Color.Red;
            }
            lvi.Tag = dmxDevices[i];
            lvProjectConfigs.Items.Add(lvi);
        }
        #endregion
    }

    #endregion
    #region Control handlers

    private void button1_Click_1(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Rebuilds every working list from what the views show, so rows removed by the delete buttons
    /// are dropped, while objects changed by a rename or a drag are kept. List order follows the
    /// rows, which are sorted ascending by text. Each list is assigned to the matching property of
    /// SpaghettiConfiguration.Instance before Save(), and then the form closes.
    /// </summary>
    private void btnSave_Click(object sender, EventArgs e)
    {
        // Projector Configs
        projectors.Clear();
        ttlDevices.Clear();
        dmxDevices.Clear();
        // Rows are sorted into lists by the runtime type of Tag; a row whose Tag matches none of
        // the three types is skipped.
        for (int i = 0; i < lvProjectConfigs.Items.Count; i++)
        {
            Object tag = lvProjectConfigs.Items[i].Tag;
            if (tag is ProjectorConfiguration)
            {
                projectors.Add(tag as ProjectorConfiguration);
            }
            else if (tag is TtlDeviceConfiguration)
            {
                ttlDevices.Add(tag as TtlDeviceConfiguration);
            }
            else if (tag is DmxDeviceConfiguration)
            {
                dmxDevices.Add(tag as DmxDeviceConfiguration);
            }
        }

        SpaghettiConfiguration.Instance.ProjectorConfigs = projectors.ToArray();
        SpaghettiConfiguration.Instance.TtlDeviceConfigs = ttlDevices.ToArray();
        SpaghettiConfiguration.Instance.DmxDeviceConfigs = dmxDevices.ToArray();

        // Controller Configs
        projectorControlers.Clear();
        // Controllers are read only from the three in-use groups, the only groups fillDevices
        // fills. Each Tag is cast with as, so a Tag of another type would add null.
        ListViewGroup g = lvDevices.Groups[Strings.InUseGroup];
        for (int i = 0; i < g.Items.Count; i++)
        {
            projectorControlers.Add(g.Items[i].Tag as ProjectorController);
        }

        SpaghettiConfiguration.Instance.ProjectorControllers = projectorControlers.ToArray();


        ttlDeviceControlers.Clear();
        g = lvDevices.Groups[Strings.TtlDevicesInUseGroup];
        for (int i = 0; i < g.Items.Count; i++)
        {
            ttlDeviceControlers.Add(g.Items[i].Tag as TtlDeviceController);
        }
        SpaghettiConfiguration.Instance.TtlDeviceControllers = ttlDeviceControlers.ToArray();

        dmxDeviceControlers.Clear();
        g = lvDevices.Groups[Strings.DmxDevicesInUseGroup];
        for (int i = 0; i < g.Items.Count; i++)
        {
            dmxDeviceControlers.Add(g.Items[i].Tag as DmxDeviceController);
        }
        SpaghettiConfiguration.Instance.DmxDeviceControllers = dmxDeviceControlers.ToArray();

        // Write them all
        SpaghettiConfiguration.Instance.Save();


        this.Close();
    }

    /// <summary>
    /// Runs the same rebuild as btnSave_Click but does not write to SpaghettiConfiguration.Instance
    /// or close. It is called after a row is removed so the working lists match the views. Only
    /// lvProjectConfigs is refilled, since lvDevices has already lost its removed row.
    /// </summary>
    private void deleteConfig()
    {
        // Projector Configs
        projectors.Clear();
        ttlDevices.Clear();
        dmxDevices.Clear();
        for (int i = 0; i < lvProjectConfigs.Items.Count; i++)
        {
            Object tag = lvProjectConfigs.Items[i].Tag;
            if (tag is ProjectorConfiguration)
            {
                projectors.Add(tag as ProjectorConfiguration);
            }
            else if (tag is TtlDeviceConfiguration)
            {
                ttlDevices.Add(tag as TtlDeviceConfiguration);
            }
            else if (tag is DmxDeviceConfiguration)
            {
                dmxDevices.Add(tag as DmxDeviceConfiguration);
            }
        }

        // Controller Configs
        projectorControlers.Clear();
        ListViewGroup g = lvDevices.Groups[Strings.InUseGroup];
        for (int i = 0; i < g.Items.Count; i++)
        {
            projectorControlers.Add(g.Items[i].Tag as ProjectorController);
        }


        ttlDeviceControlers.Clear();
        g = lvDevices.Groups[Strings.TtlDevicesInUseGroup];
        for (int i = 0; i < g.Items.Count; i++)
        {
            ttlDeviceControlers.Add(g.Items[i].Tag as TtlDeviceController);
        }


        dmxDeviceControlers.Clear();
        g = lvDevices.Groups[Strings.DmxDevicesInUseGroup];
        for (int i = 0; i < g.Items.Count; i++)
        {
            dmxDeviceControlers.Add(g.Items[i].Tag as DmxDeviceController);
        }

        // re-fill the list
        fillList();
        UpdateControls();
    }
    /// <summary>
    /// Runs after an in-place rename in lvProjectConfigs. When the new label differs from the
    /// current text, it is compared with the Name of every projector configuration, and this holds
    /// for rows in all three groups. A match shows a warning and cancels the edit, so the old text
    /// stays. e.Label is null when the edit is cancelled, which is why each assignment below checks
    /// it.
    /// </summary>
    private void listView1_AfterLabelEdit(object sender, LabelEditEventArgs e)
    {
        // check if the name already exsts.            
        if (lvProjectConfigs.Items[e.Item].Text != e.Label) 
        {
            for (int i = 0; i < projectors.Count; i++)
            {
                if (projectors[i].Name == e.Label)
                {
                    MessageBox.Show(Resources.ResourceText21, Resources.ResourceText07,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    e.CancelEdit = true;
                    return;
                }
            }
        }

        // Only one of the three casts succeeds for a given Tag. Projectors store the label in
        // Name; TTL and DMX configurations store it in InstanceName.
        ProjectorConfiguration renamed = lvProjectConfigs.Items[e.Item].Tag as ProjectorConfiguration;
        if (e.Label != null && renamed != null)
            renamed.Name = e.Label;
        TtlDeviceConfiguration renamedTtl = lvProjectConfigs.Items[e.Item].Tag as TtlDeviceConfiguration;
        if (e.Label != null && renamedTtl != null)
            renamedTtl.InstanceName = e.Label;
        DmxDeviceConfiguration renamedDmx = lvProjectConfigs.Items[e.Item].Tag as DmxDeviceConfiguration;
        if (e.Label != null && renamedDmx != null)
            renamedDmx.InstanceName = e.Label;

        return;
    }

    /// <summary>
    /// Wired to btnAddAsProjector. It removes the selected controller row, then deleteConfig drops
    /// that controller from the working lists. lvDevices_SelectedIndexChanged disables the button
    /// when nothing is selected, which keeps SelectedItems[0] in range.
    /// </summary>
    private void removeDeviceButton_Click(object sender, EventArgs e)
    {
        lvDevices.Items.Remove(lvDevices.SelectedItems[0]);
        deleteConfig();
    }


    /// <summary>
    /// Wired to lvDevices.ItemDrag. It starts a Move drag that carries the ListViewItem, and
    /// lvProjectConfigs_DragDrop reads that item back by type.
    /// </summary>
    private void lvDevices_ItemDrag(object sender, ItemDragEventArgs e)
    {
        ListView lv = sender as ListView;
        lv.DoDragDrop(e.Item, DragDropEffects.Move);
    }

    /// <summary>
    /// Receives a controller row dragged from lvDevices and gives the configuration under the
    /// pointer a new controller, built from the dragged controller's Name and InstanceNumber.
    /// lvProjectConfigs_DragOver sets the effect to None when no row is under the pointer or the
    /// groups do not match, so a drop reaches this handler only for a matching pair.
    /// </summary>
    private void lvProjectConfigs_DragDrop(object sender, DragEventArgs e)
    {
        ListViewItem lvi =
           (ListViewItem)e.Data.GetData(typeof(ListViewItem));
        DeviceController devCon = lvi.Tag as DeviceController;

        // determine which list we are droping in.
        Point cp = lvProjectConfigs.PointToClient(new Point(e.X, e.Y));
        ListViewHitTestInfo lvht = lvProjectConfigs.HitTest(cp);
        ListViewItem lviTarget = lvht.Item;

        // is a cofiguration...
        // if this config is a  projector configuration
        ProjectorConfiguration projConf = lviTarget.Tag as ProjectorConfiguration;
        // A projector controller serves one projector configuration. After assigning it here, the
        // first other projector row holding the same name and instance number loses its
        // controller.
        if (projConf != null)
        {
            projConf.ProjectorController = new ProjectorController(devCon.Name, devCon.InstanceNumber);

            // Remove old project controller if user droped a new one over.
            foreach (ListViewItem item in lvProjectConfigs.Groups[Strings.ProjectorConfigHeaderLabel].Items)
            {
                if (item == lviTarget) // skip the one we are droping in.
                    continue;

                ProjectorConfiguration otherpConf = item.Tag as ProjectorConfiguration;
                if (otherpConf.ProjectorController != null &&
                    otherpConf.ProjectorController.Name == devCon.Name &&
                    otherpConf.ProjectorController.InstanceNumber == devCon.InstanceNumber)
                {
                    otherpConf.ProjectorController = null;
                    break;
                }

            }
        }

        // if configuration is for a TTL Device
        TtlDeviceConfiguration ttlDevConfig = lviTarget.Tag as TtlDeviceConfiguration;
        if (ttlDevConfig != null)
        {
            // The definition supplies BitLength, which sets the range of bits the new assignment
            // covers.
            TtlDeviceDefinition ttlDevDef = DeviceDefinitions.Instance.GetTtlDefinition(ttlDevConfig.ID);

            // ask what bit to start using...
            using (DmxAddressForm getBit = new DmxAddressForm(DmxAddressForm.PromptKind.Primary))
            {
                // Cancel returns before anything is assigned and also skips fillList, so the
                // configuration is left unchanged.
                if (getBit.ShowDialog() == DialogResult.Cancel)
                    return;

                ttlDevConfig.TtlDeviceController = new TtlDeviceController (devCon.Name, devCon.InstanceNumber);
                ttlDevConfig.TtlDeviceController.StartBit = getBit.Address;

                int newStart = getBit.Address;
                // The range is inclusive: start 10 with a BitLength of 4 covers bits 10 to 13.
                int newStop = getBit.Address + ttlDevDef.BitLength - 1;

                // Remove old config if user droped a new one over. 
                foreach (ListViewItem item in lvProjectConfigs.Groups[Strings.TtlDeviceHeaderLabel].Items)
                {
                    if (item == lviTarget) // skip the one we are droping in.
                        continue;

                    TtlDeviceConfiguration otherTtlConf = item.Tag as TtlDeviceConfiguration;
                    TtlDeviceDefinition otherTtlDef = DeviceDefinitions.Instance.GetTtlDefinition(otherTtlConf.ID);
                   
                    TtlDeviceController otherttlDevCont = otherTtlConf.TtlDeviceController;

                    // Check if we need to remove a configuration.
                    if (otherTtlConf.TtlDeviceController != null)
                    {
                        // Get range of the oldTtlDevCon being deleted.
                        int otherStop = otherttlDevCont.StartBit + otherTtlDef.BitLength -1 ;

                        // is the new one within the ranage of the other?
                        if (otherttlDevCont.Name == devCon.Name && otherttlDevCont.InstanceNumber == devCon.InstanceNumber &&
                            ((otherttlDevCont.StartBit >= newStart && otherttlDevCont.StartBit <= newStop ) ||
                            (newStart >= otherttlDevCont.StartBit && newStart <= otherStop)))
                        {
                            // Reached when the other configuration uses the same controller and
                            // the two inclusive ranges overlap, tested as either start lying
                            // inside the other range. With a new range of 10-13, another
                            // configuration at 12 with length 3 (12-14) or at 5 with length 8
                            // (5-12) is cleared, while one starting at 14 is kept. Every
                            // overlapping configuration is cleared, not only the first.
                            otherTtlConf.TtlDeviceController = null;
                            item.SubItems[1].Text = String.Empty;
                        }
                    }
                }
            }
        }

        // if configuration if for a DMX device.
        DmxDeviceConfiguration dmxDevConfig = lviTarget.Tag as DmxDeviceConfiguration;
        if (dmxDevConfig != null)
        {
            // The definition's channel count plays the role of BitLength: start 100 with 6
            // channels covers channels 100 to 105.
            DmxDeviceDef dmxDevDef = DeviceDefinitions.Instance.GetDmxDefinition(dmxDevConfig.ID);

            // ask what channel to start using...
            using (DmxAddressForm getChannel = new DmxAddressForm(DmxAddressForm.PromptKind.Secondary))
            {
                if (getChannel.ShowDialog() == DialogResult.Cancel)
                    return;

                dmxDevConfig.DmxDeviceController = new DmxDeviceController(devCon.Name, devCon.InstanceNumber);
                dmxDevConfig.DmxDeviceController.StartChannel = getChannel.Address;

                int newStart = getChannel.Address;
                int newStop = getChannel.Address + dmxDevDef.Channels.Count - 1;

                // Remove old config if user droped a new one over. 
                foreach (ListViewItem item in lvProjectConfigs.Groups[Strings.DmxDeviceHeaderLabel].Items)
                {
                    if (item == lviTarget) // skip the one we are droping in.
                        continue;

                    DmxDeviceConfiguration otherDmxConf = item.Tag as DmxDeviceConfiguration;
                    DmxDeviceDef otherDmxDef = DeviceDefinitions.Instance.GetDmxDefinition(otherDmxConf.ID);

                    DmxDeviceController otherDmxDevCont = otherDmxConf.DmxDeviceController;

                    // Check if we need to remove a configuration.
                    if (otherDmxConf.DmxDeviceController != null)
                    {
                        // Get range of the oldTtlDevCon being deleted.
                        int otherStop = otherDmxDevCont.StartChannel + otherDmxDef.Channels.Count - 1;

                        // is the new one within the ranage of the other?
                        if (otherDmxDevCont.Name == devCon.Name && otherDmxDevCont.InstanceNumber == devCon.InstanceNumber &&
                            ((otherDmxDevCont.StartChannel >= newStart && otherDmxDevCont.StartChannel <= newStop) ||
                            (newStart >= otherDmxDevCont.StartChannel && newStart <= otherStop)))
                        {
                            // Same overlap rule as the TTL case, applied to channels; the cleared
                            // configurations show red with ResourceText15 once fillList runs.
                            otherDmxConf.DmxDeviceController = null;
                            item.SubItems[1].Text = String.Empty;
                        }
                    }
                }
            }
        }

        // Redraws the rows so new and cleared assignments show; this rebuild replaces the SubItems
        // text set above.
        fillList();
    }

    /// <summary>
    /// Sets the drop effect while dragging over lvProjectConfigs. Move is allowed only when the row
    /// under the pointer and the dragged row belong to matching groups: TTL configurations with TTL
    /// controllers in use, DMX with DMX, and projector configurations with InUseGroup. Everything
    /// else gets None, including empty space below the rows.
    /// </summary>
    private void lvProjectConfigs_DragOver(Object sender, DragEventArgs e)
    {
        // determine which list we are droping in.
        Point cp = lvProjectConfigs.PointToClient(new Point(e.X, e.Y));
        ListViewHitTestInfo lvht = lvProjectConfigs.HitTest(cp);
        ListViewItem lviTarget = lvht.Item;



        if (lviTarget == null)
        {
            e.Effect = DragDropEffects.None;
            return;
        }

        // The data is the ListViewItem passed to DoDragDrop by lvDevices_ItemDrag, and its group
        // identifies the kind of controller.
        ListViewItem lvi = (ListViewItem)e.Data.GetData(typeof(ListViewItem));

        // If in right list and over proper list
        if (lvht.Item.Group.Name == Strings.TtlDeviceHeaderLabel &&
            lvi.Group.Name == Strings.TtlDevicesInUseGroup)
        {
            e.Effect = DragDropEffects.Move;
        }
        else if (lvht.Item.Group.Name == Strings.DmxDeviceHeaderLabel &&
                 lvi.Group.Name == Strings.DmxDevicesInUseGroup)
        {
            e.Effect = DragDropEffects.Move;
        } 
        else if (lvht.Item.Group.Name == Strings.ProjectorConfigHeaderLabel)
        { // in either proj configs
         
            if (lvi.Group.Name == Strings.InUseGroup)
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        else
        {
            e.Effect = DragDropEffects.None;
        }
    }

    /// <summary>
    /// lvProjectConfigs_SelectedIndexChanged sets btnDelete.Enabled from whether a row is selected,
    /// and MultiSelect is off, so SelectedItems[0] is the single row removed. deleteConfig then
    /// drops that configuration from the working lists.
    /// </summary>
    private void deleteButton_Click(object sender, EventArgs e)
    {
        lvProjectConfigs.Items.Remove(lvProjectConfigs.SelectedItems[0]);
        deleteConfig(); 
    }

    private void lvProjectConfigs_SelectedIndexChanged(object sender, EventArgs e)
    {
        btnDelete.Enabled = lvProjectConfigs.SelectedItems.Count > 0;
    }

    private void lvDevices_SelectedIndexChanged(object sender, EventArgs e)
    {
        // btnAddAsProjector runs removeDeviceButton_Click, which needs a selected row.
        btnAddAsProjector.Enabled = lvDevices.SelectedItems.Count > 0;
        
        // you have to do a catch all beacuse doing -1 on enabled
        // doesnt disable the button...
        bool enableDmx = false;
        if (lvDevices.SelectedItems.Count > 0)
        {
            enableDmx = lvDevices.SelectedItems[0].Text.StartsWith(Strings.DmxConfigurationItemPrefix);
        }
        
        btnSendDmxPacket.Visible = enableDmx;

        
    }
    #endregion

    #region  Configuration Items added from the complete list on the left.

    /// <summary>
    /// Passes the current projector names to NameEntryDialog and, on OK, adds a projector
    /// configuration with no controller; fillList shows it in red until a controller is dropped on
    /// it. btnDelete is disabled first because fillList rebuilds the rows and leaves none selected.
    /// </summary>
    private void onAddProjectorClick(object sender, EventArgs e)
    {
        btnDelete.Enabled = false;

        List<string> projectorNames = new List<string>();
        foreach (ProjectorConfiguration p in projectors)
        {
            projectorNames.Add(p.Name); 
        }

        using (NameEntryDialog configAdder = new NameEntryDialog(projectorNames.ToArray(), true))
        {
            if (configAdder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ProjectorConfiguration pc = new ProjectorConfiguration();
                pc.Name = configAdder.EnteredName;
                projectors.Add(pc);
                fillList();
            }
        }
    }

    /// <summary>
    /// Shows DeviceSelectionForm with true and the current TTL instance names, and on OK adds the
    /// TtlConfiguration it returns. onAddDmxClick does the same with false and DmxConfiguration.
    /// </summary>
    private void onAddTtlClick(object sender, EventArgs e)
    {
        btnDelete.Enabled = false;

        List<string> ttlDevInstanceNames = new List<string>();
        List<string> ttlNames = new List<string>();
        TtlDeviceDefinition[] ttlDevDefs = DeviceDefinitions.Instance.TtlDeviceDefinitions;
        for (int i = 0; i < ttlDevDefs.Length; i++) 
        {
            ttlNames.Add(ttlDevDefs[i].Name);                 
        }

        foreach (TtlDeviceConfiguration ttlConf in ttlDevices)
        {
            ttlDevInstanceNames.Add(ttlConf.InstanceName);
        }
        
        using (DeviceSelectionForm ttlChooser = new DeviceSelectionForm(true, ttlDevInstanceNames.ToArray()))
        {
            if (ttlChooser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TtlDeviceConfiguration ttlDevConf = ttlChooser.TtlConfiguration;

                ttlDevices.Add(ttlDevConf);

                fillList();
            }
        }
    }

    /// <summary>
    /// DMX counterpart of onAddTtlClick; the added configuration appears in the DMX group after
    /// fillList.
    /// </summary>
    private void onAddDmxClick(object sender, EventArgs e)
    {
        btnDelete.Enabled = false;

        List<string> dmxDevInstanceNames = new List<string>();
        foreach (DmxDeviceConfiguration dmxDevConf in dmxDevices)
        {
            dmxDevInstanceNames.Add(dmxDevConf.InstanceName);
        }

        using (DeviceSelectionForm dmxChooser = new DeviceSelectionForm(false, dmxDevInstanceNames.ToArray()))
        {
            if (dmxChooser.ShowDialog() == DialogResult.OK)
            {
                DmxDeviceConfiguration dmxDevConf = dmxChooser.DmxConfiguration;

                dmxDevices.Add(dmxDevConf);

                fillList();
            }
        }

    }

    /// <summary>
    /// Opens SoundCardSettingsForm modally. lvDevices_SelectedIndexChanged shows this button only
    /// while a selected controller row's text starts with the DMX prefix.
    /// </summary>
    private void onSendDmxPacketClick(object sender, EventArgs e)
    {
        SoundCardSettingsForm soundSettings = new SoundCardSettingsForm();
        soundSettings.ShowDialog();
    }

    #endregion
}
