/*
 * A dialog for pairing the show's devices (projector names, TTL and DMX configurations) with the
 * devices listed in SpaghettiConfiguration.Instance, writing the result to a ShowMap file. The
 * constructor fills the right-hand list with Spaghetti devices first, then the left-hand list with
 * show devices, then restores any pairings from the passed ShowMap that still resolve. The user
 * drags a show row onto a Spaghetti row. DragOver allows this only within the same group and, for
 * TTL and DMX, only when the two configurations share an ID; DragDrop then records the pairing in
 * the show row's second column. OK rebuilds all three mapping arrays from those second-column Tags
 * and saves them to the path given at construction.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using log4net;

using HI.Common.Configuration;

using Spaghetti;

internal class MappingEditorForm : Form
{
    /// <summary>
    /// Target file for ShowMap.Save when OK is clicked.
    /// </summary>
    private string showMapPath;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Left list: column 0 is the show device, column 1 the paired Spaghetti device, whose value
    /// for saving lives in SubItems[1].Tag.
    /// </summary>
    private ListView showListView;
    /// <summary>
    /// Right list and drop target, keyed by group name "projectors", "ttls" or "dmx", like the left
    /// list.
    /// </summary>
    private ListView spaghettiListView;
    private ColumnHeader spaghettiColumnHeader;
    private Button cancelButton;
    private Button okButton;
    private GroupBox showGroupBox;
    private GroupBox spaghettiGroupBox;
    private ColumnHeader mappingColumnHeader;
    private Label infoLabel;
    /// <summary>
    /// The arrays are read only here; pairings are kept in the list items, not in fields.
    /// </summary>
    public MappingEditorForm(Spaghetti.ShowMap showMap, string mapPath, string[] projectorNames, TtlDeviceConfiguration[] ttlConfigs, DmxDeviceConfiguration[] dmxConfigs)
    {
        InitializeComponent();
        showMapPath = mapPath;
        // Must run before the restore loops below, because they look up Spaghetti items by name in
        // these groups.
        FillSpaghettiDevices();

        ListViewItem item;

        showListView.Items.Clear();

        ListViewGroup showGroup = showListView.Groups["projectors"];
        int projectorIndex, ttlIndex, dmxIndex;
        for (projectorIndex = 0; projectorIndex < projectorNames.Length; projectorIndex++)
        {
            item = new ListViewItem(new string[] { projectorNames[projectorIndex], string.Empty }, showGroup);
            // Projector rows carry a string Tag (empty when unpaired), while TTL and DMX rows use
            // null, since OK casts projector Tags to string and the others to configurations.
            item.SubItems[1].Tag = string.Empty;
            showListView.Items.Add(item);
        }

        showGroup = showListView.Groups["ttls"];
        for (ttlIndex = 0; ttlIndex < ttlConfigs.Length; ttlIndex++)
        {
            item = new ListViewItem(new string[] { ttlConfigs[ttlIndex].InstanceName, string.Empty }, showGroup);
            // The show configuration is kept here so its ID can be compared in DragOver and in the
            // restore loop, and passed back in the saved TtlMapping.
            item.Tag = ttlConfigs[ttlIndex];
            item.SubItems[1].Tag = null;
            showListView.Items.Add(item);
        }

        showGroup = showListView.Groups["dmx"];
        for (dmxIndex = 0; dmxIndex < dmxConfigs.Length; dmxIndex++)
        {
            item = new ListViewItem(new string[] { dmxConfigs[dmxIndex].InstanceName, string.Empty }, showGroup);
            item.Tag = dmxConfigs[dmxIndex];
            item.SubItems[1].Tag = null;
            showListView.Items.Add(item);
        }

        //auf showmap beziehen
        showGroup = showListView.Groups["projectors"];
        // Projector pairings are matched by name only; an unknown show name is ignored.
        ListViewGroup spaghettiGroup = spaghettiListView.Groups["projectors"];
        foreach (ProjectorMapping projectorMapping in showMap.ProjectorMappings)
        {
            item = FindItem(showGroup, projectorMapping.ShowName);
            if (item != null)
            {
                ListViewItem spaghettiItem = FindItem(spaghettiGroup, projectorMapping.SpaghettiName);
                if (spaghettiItem != null)
                {
                    item.SubItems[1].Text = projectorMapping.SpaghettiName;
                    item.ForeColor = Color.Black;
                    item.SubItems[1].Tag = projectorMapping.SpaghettiName;
                }
                else
                {
                    // The Spaghetti projector is no longer configured: the row turns red and its
                    // Tag stays empty, so OK would save an empty name unless a device is dropped
                    // on it.
                    item.SubItems[1].Text = "missing...";
                    item.ForeColor = Color.Red;
                }
            }
        }

        showGroup = showListView.Groups["ttls"];
        spaghettiGroup = spaghettiListView.Groups["ttls"];
        foreach (TtlMapping ttlMapping in showMap.TtlMappings)
        {
            // Half-filled mappings are skipped, so those rows remain unpaired.
            if (ttlMapping.SpaghettiConfig != null && ttlMapping.ShowConfig != null)
            {
                item = FindItem(showGroup, ttlMapping.ShowConfig.InstanceName);
                if (item != null)
                {
                    // A restore needs five checks to pass: show row found by name, same show ID,
                    // Spaghetti row found by name, same Spaghetti ID, and both IDs equal. E.g.
                    // show "A" ID 3 saved with "P1" ID 3 is restored; if "P1" now has ID 4, the
                    // row stays blank, with no "missing..." marker.
                    if ((item.Tag as TtlDeviceConfiguration).ID == ttlMapping.ShowConfig.ID)
                    {
                        ListViewItem spaghettiItem = FindItem(spaghettiGroup, ttlMapping.SpaghettiConfig.InstanceName);
                        if (spaghettiItem != null)
                        {
                            if ((spaghettiItem.Tag as TtlDeviceConfiguration).ID == ttlMapping.SpaghettiConfig.ID)
                            {
                                if ((item.Tag as TtlDeviceConfiguration).ID == (spaghettiItem.Tag as TtlDeviceConfiguration).ID)
                                {
                                    item.SubItems[1].Text = ttlMapping.SpaghettiConfig.InstanceName;
                                    item.SubItems[1].Tag = ttlMapping.SpaghettiConfig;
                                }
                            }
                        }
                    }
                }
            }
        }

        showGroup = showListView.Groups["dmx"];
        spaghettiGroup = spaghettiListView.Groups["dmx"];
        // Same five checks as the TTL loop, using DmxDeviceConfiguration.
        foreach (DmxMapping dmxMapping in showMap.DmxMappings)
        {
            if (dmxMapping.SpaghettiConfig != null && dmxMapping.ShowConfig != null)
            {
                item = FindItem(showGroup, dmxMapping.ShowConfig.InstanceName);
                if (item != null)
                {
                    if ((item.Tag as DmxDeviceConfiguration).ID == dmxMapping.ShowConfig.ID)
                    {
                        ListViewItem spaghettiItem = FindItem(spaghettiGroup, dmxMapping.SpaghettiConfig.InstanceName);
                        if (spaghettiItem != null)
                        {
                            if ((spaghettiItem.Tag as DmxDeviceConfiguration).ID == dmxMapping.SpaghettiConfig.ID)
                            {
                                if ((item.Tag as DmxDeviceConfiguration).ID == (spaghettiItem.Tag as DmxDeviceConfiguration).ID)
                                {
                                    item.SubItems[1].Text = dmxMapping.SpaghettiConfig.InstanceName;
                                    item.SubItems[1].Tag = dmxMapping.SpaghettiConfig;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search by display text in one group; the first match wins when names repeat, and null
    /// means none.
    /// </summary>
    private ListViewItem FindItem(ListViewGroup group, string text)
    {
        foreach (ListViewItem item in group.Items)
        {
            if (item.Text == text)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Projectors are tagged with their name string, TTL and DMX devices with their configuration
    /// object; DragDrop copies this Tag straight onto the show row.
    /// </summary>
    private void FillSpaghettiDevices()
    {
        spaghettiListView.Items.Clear();

        List<ProjectorConfiguration> projectors = new List<ProjectorConfiguration>(SpaghettiConfiguration.Instance.ProjectorConfigs);
        for (int i = 0; i < projectors.Count; i++)
        {
            string name = projectors[i].Name;
            ListViewItem item = new ListViewItem(new string[] { name }, spaghettiListView.Groups["projectors"]);
            item.Name = name;
            item.Tag = name;
            spaghettiListView.Items.Add(item);
        }

        List<TtlDeviceConfiguration> ttlDevices = new List<TtlDeviceConfiguration>(SpaghettiConfiguration.Instance.TtlDeviceConfigs);
        ListViewGroup group = spaghettiListView.Groups["ttls"];
        for (int i = 0; i < ttlDevices.Count; i++)
        {
            string name = ttlDevices[i].InstanceName;
            ListViewItem item = new ListViewItem(new string[] { name }, group);
            item.Name = name;
            item.Tag = ttlDevices[i];
            spaghettiListView.Items.Add(item);
        }

        List<DmxDeviceConfiguration> dmxDevices = new List<DmxDeviceConfiguration>(SpaghettiConfiguration.Instance.DmxDeviceConfigs);
        group = spaghettiListView.Groups["dmx"];
        for (int i = 0; i < dmxDevices.Count; i++)
        {
            string name = dmxDevices[i].InstanceName;
            ListViewItem item = new ListViewItem(new string[] { name }, group);
            item.Name = name;
            item.Tag = dmxDevices[i];
            spaghettiListView.Items.Add(item);
        }
    }

    /// <summary>
    /// Every show row produces a mapping, including unpaired ones, which get an empty name
    /// (projectors) or a null Spaghetti configuration (TTL/DMX).
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
        Spaghetti.ShowMap showMap = new Spaghetti.ShowMap();

        List<ProjectorMapping> pmList = new List<ProjectorMapping>();
        ListView.ListViewItemCollection items = showListView.Groups["projectors"].Items;

        for (int i = 0; i < items.Count; i++)
            pmList.Add(new ProjectorMapping(items[i].Text, items[i].SubItems[1].Tag as string));

        showMap.ProjectorMappings = pmList.ToArray();

        List<TtlMapping> ttlList = new List<TtlMapping>();
        items = showListView.Groups["ttls"].Items;

        for (int i = 0; i < items.Count; i++)
            ttlList.Add(new TtlMapping(items[i].Tag as TtlDeviceConfiguration, items[i].SubItems[1].Tag as TtlDeviceConfiguration));

        showMap.TtlMappings = ttlList.ToArray();

        List<DmxMapping> dmxList = new List<DmxMapping>();
        items = showListView.Groups["dmx"].Items;
        for (int i = 0; i < items.Count; i++)
            dmxList.Add(new DmxMapping(items[i].Tag as DmxDeviceConfiguration, items[i].SubItems[1].Tag as DmxDeviceConfiguration));

        showMap.DmxMappings = dmxList.ToArray();

        // Overwrites the file with the whole map; on OK nothing from the ShowMap passed to the
        // constructor is kept except what the list rows now hold.
        showMap.Save(showMapPath);

        base.Close();
    }

    /// <summary>
    /// Only the left list starts drags, and only the right list has AllowDrop, so drops always go
    /// from a show row to a Spaghetti row.
    /// </summary>
    private void ShowListView_ItemDrag(object sender, ItemDragEventArgs e)
    {
        ListView view = sender as ListView;
        view.DoDragDrop(e.Item, DragDropEffects.Move);
    }

    /// <summary>
    /// Drops onto empty space (no hit item) change nothing.
    /// </summary>
    private void SpaghettiListView_DragDrop(object sender, DragEventArgs e)
    {
        ListViewItem item = (ListViewItem)e.Data.GetData(typeof(ListViewItem));
        if (item != null)
        {
            Point point = spaghettiListView.PointToClient(new Point(e.X, e.Y));
            ListViewHitTestInfo dest = spaghettiListView.HitTest(point);
            if (dest.Item != null)
            {
                ListViewItem current = dest.Item;
                ListViewGroup group = item.Group;
                // Clears any other show row in the dragged row's group that shows the same
                // Spaghetti name, so each Spaghetti device is paired with at most one show row per
                // group; this also clears the dragged row itself if it already held this name.
                for (int i = 0; i < group.Items.Count; i++)
                {
                    ListViewItem other = group.Items[i];
                    if (other.SubItems[1].Text == current.Text)
                    {
                        other.SubItems[1].Text = string.Empty;
                        other.SubItems[1].Tag = null;
                    }
                }
                // Copies both text and Tag; the black color undoes the red "missing..." marking.
                item.SubItems[1].Text = current.Text;
                item.SubItems[1].Tag = current.Tag;
                item.ForeColor = Color.Black;
            }
        }
    }

    /// <summary>
    /// Leaves e.Effect unchanged when nothing is under the cursor or the data is not a
    /// ListViewItem.
    /// </summary>
    private void SpaghettiListView_DragOver(object sender, DragEventArgs e)
    {
        ListViewItem item = (ListViewItem)e.Data.GetData(typeof(ListViewItem));
        if (item != null)
        {
            Point point = spaghettiListView.PointToClient(new System.Drawing.Point(e.X, e.Y));
            ListViewHitTestInfo info = spaghettiListView.HitTest(point);
            if (info.Item != null)
            {
                // Group names are compared, not group objects, since the two lists have separate
                // group instances.
                if (info.Item.Group.Name == item.Group.Name)
                {
                    if (item.Group.Name == "ttls")
                    {
                        if ((item.Tag as TtlDeviceConfiguration).ID == (info.Item.Tag as TtlDeviceConfiguration).ID)
                        {
                            e.Effect = DragDropEffects.Move;
                            return;
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                    }
                    else if (item.Group.Name == "dmx")
                    {
                        if ((item.Tag as DmxDeviceConfiguration).ID == (info.Item.Tag as DmxDeviceConfiguration).ID)
                        {
                            e.Effect = DragDropEffects.Move;
                            return;
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                    }
                    // Reached only for the "projectors" group, which has no ID to match, so any
                    // projector may be paired with any Spaghetti projector.
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    // Dropping across groups, e.g. a TTL row onto a DMX device, is refused.
                    e.Effect = DragDropEffects.None;
                }
            }
        }
    }

    /// <summary>
    /// Releases designer components before the base form's own disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Designer setup: the three groups of each list come from resources and must be named
    /// "projectors", "ttls" and "dmx" for the lookups above; both lists sort ascending, and Cancel
    /// closes through its DialogResult without saving.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappingEditorForm));
        this.showListView = new ListView();
        this.mappingColumnHeader = new ColumnHeader();
        this.spaghettiListView = new ListView();
        this.spaghettiColumnHeader = new ColumnHeader();
        this.cancelButton = new Button();
        this.okButton = new Button();
        this.showGroupBox = new GroupBox();
        this.spaghettiGroupBox = new GroupBox();
        this.infoLabel = new Label();
        ColumnHeader gchCurrent = new ColumnHeader();
        this.showGroupBox.SuspendLayout();
        this.spaghettiGroupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // gchCurrent
        // 
        resources.ApplyResources(gchCurrent, "gchCurrent");
        // 
        // showListView
        // 
        resources.ApplyResources(this.showListView, "alq");
        this.showListView.Columns.AddRange(new ColumnHeader[] {
            gchCurrent,
            this.mappingColumnHeader});
        this.showListView.FullRowSelect = true;
        this.showListView.Groups.AddRange(new ListViewGroup[] {
            ((ListViewGroup)(resources.GetObject("alq.Groups"))),
            ((ListViewGroup)(resources.GetObject("alq.Groups1"))),
            ((ListViewGroup)(resources.GetObject("alq.Groups2")))});
        this.showListView.MultiSelect = false;
        this.showListView.Name = "alq";
        this.showListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.showListView.UseCompatibleStateImageBehavior = false;
        this.showListView.View = System.Windows.Forms.View.Details;
        this.showListView.ItemDrag += new ItemDragEventHandler(this.ShowListView_ItemDrag);
        // 
        // mappingColumnHeader
        // 
        resources.ApplyResources(this.mappingColumnHeader, "alx");
        // 
        // spaghettiListView
        // 
        resources.ApplyResources(this.spaghettiListView, "alr");
        this.spaghettiListView.AllowDrop = true;
        this.spaghettiListView.Columns.AddRange(new ColumnHeader[] {
            this.spaghettiColumnHeader});
        this.spaghettiListView.FullRowSelect = true;
        this.spaghettiListView.Groups.AddRange(new ListViewGroup[] {
            ((ListViewGroup)(resources.GetObject("alr.Groups"))),
            ((ListViewGroup)(resources.GetObject("alr.Groups1"))),
            ((ListViewGroup)(resources.GetObject("alr.Groups2")))});
        this.spaghettiListView.LabelEdit = true;
        this.spaghettiListView.MultiSelect = false;
        this.spaghettiListView.Name = "alr";
        this.spaghettiListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
        this.spaghettiListView.UseCompatibleStateImageBehavior = false;
        this.spaghettiListView.View = System.Windows.Forms.View.Details;
        this.spaghettiListView.DragDrop += new DragEventHandler(this.SpaghettiListView_DragDrop);
        this.spaghettiListView.DragOver += new DragEventHandler(this.SpaghettiListView_DragOver);
        // 
        // spaghettiColumnHeader
        // 
        resources.ApplyResources(this.spaghettiColumnHeader, "als");
        // 
        // cancelButton
        // 
        resources.ApplyResources(this.cancelButton, "alt");
        this.cancelButton.BackColor = Color.LightSteelBlue;
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Name = "alt";
        this.cancelButton.UseVisualStyleBackColor = false;
        // 
        // okButton
        // 
        resources.ApplyResources(this.okButton, "alu");
        this.okButton.BackColor = Color.LightSteelBlue;
        this.okButton.Name = "alu";
        this.okButton.UseVisualStyleBackColor = false;
        this.okButton.Click += new EventHandler(this.OkButton_Click);
        // 
        // showGroupBox
        // 
        resources.ApplyResources(this.showGroupBox, "alv");
        this.showGroupBox.Controls.Add(this.showListView);
        this.showGroupBox.Name = "alv";
        this.showGroupBox.TabStop = false;
        // 
        // spaghettiGroupBox
        // 
        resources.ApplyResources(this.spaghettiGroupBox, "alw");
        this.spaghettiGroupBox.Controls.Add(this.spaghettiListView);
        this.spaghettiGroupBox.Name = "alw";
        this.spaghettiGroupBox.TabStop = false;
        // 
        // infoLabel
        // 
        resources.ApplyResources(this.infoLabel, "aly");
        this.infoLabel.Name = "aly";
        // 
        // MappingEditorForm
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = Color.AliceBlue;
        this.Controls.Add(this.infoLabel);
        this.Controls.Add(this.spaghettiGroupBox);
        this.Controls.Add(this.showGroupBox);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "MappingEditorForm";
        this.ShowInTaskbar = false;
        this.showGroupBox.ResumeLayout(false);
        this.spaghettiGroupBox.ResumeLayout(false);
        this.ResumeLayout(false);

    }
}
