/*
 * A user control with two tabs: one shows a PlayList's shows for reordering and removal, the other
 * lists show files from a browsed folder so they can be added. Setting CurrentPlayList fills the
 * playlist list view from playList.Shows, and each change of the folder browser's path refills the
 * shows list view. Each row's Tag holds its show file path. Every edit updates the list view and
 * the PlayList at the same index and sets IsModified. CurrentPlayList must be set before any add,
 * move, remove or drop, because those handlers call into playList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Spaghetti.Projects;
using Spaghetti.Properties;

internal class PlaylistEditor : System.Windows.Forms.UserControl {
    /// <summary>
    /// Set from the browser on each path change and read only while that folder is listed.
    /// </summary>
    private string currentFolder;
    /// <summary>
    /// Null until CurrentPlayList is set; the edit handlers use it without a check.
    /// </summary>
    private Spaghetti.Projects.PlayList playList;
    public PlaylistEditor() {
        InitializeComponent();
    }
    /// <summary>
    /// Only the upper bound is checked, so a too-large index is ignored; with MultiSelect off,
    /// selecting a row deselects the previous one.
    /// </summary>
    public void SelectItem(int index) {
        if (index < playlistListView.Items.Count)
            playlistListView.Items[index].Selected = true;
    }
    [System.ComponentModel.Browsable(false)]
    public Spaghetti.Projects.PlayList CurrentPlayList {
        get {
            return playList;
        }
        set {
            playList = value;
            playlistListView.Items.Clear();
            // Shows that fail to load, or that are not a Show, still get a row named by their path,
            // so list rows match playList.Shows one to one for the index-based move and remove calls.
            for (int i = 0; i < playList.Shows.Length; i++) {
                try {
                    var show = SpaghettiFile.Load(playList.Shows[i]) as Show;
                    if (show == null) {
                        AddUnloadedItem(playList.Shows[i]);
                        continue;
                    }
                    var item = new System.Windows.Forms.ListViewItem(show.Name);
                    String duration;
                    // A zero duration shows a resource text instead of a time.
                    if (show.Duration == 0) {
                        duration = Resources.Text114;
                    }
                    else {
                        // Duration is in milliseconds and only the Minutes and Seconds parts are
                        // formatted, so hours are dropped: 3,725,000 ms is 1 h 2 m 5 s and is
                        // passed as 2 and 5.
                        var t = TimeSpan.FromMilliseconds(show.Duration);
                        duration = String.Format(StringTable.dlf(20312), t.Minutes, t.Seconds);
                    }
                    item.SubItems.Add(duration);
                    item.Tag = playList.Shows[i];
                    playlistListView.Items.Add(item);
                }
                catch {
                    AddUnloadedItem(playList.Shows[i]);
                }
            }
            // The buttons are disabled first; selecting row 0 then raises SelectedIndexChanged,
            // which enables remove and, when there is more than one row, move down, but never move
            // up at index 0.
            removeButton.Enabled = false;
            moveUpButton.Enabled = false;
            moveDownButton.Enabled = false;
            if (playlistListView.Items.Count > 0) {
                playlistListView.Items[0].Selected = true;
            }
        }
    }
    /// <summary>
    /// The empty sub-item keeps the row at two columns, and the Tag keeps the path so a drag-drop
    /// rebuild does not lose the show.
    /// </summary>
    private void AddUnloadedItem(string path) {
        var item = new System.Windows.Forms.ListViewItem(path);
        item.SubItems.Add(String.Empty);
        item.Tag = path;
        playlistListView.Items.Add(item);
    }
    public String FolderPath {
        set {
            // A null value is ignored, so the browser keeps its current path.
            if (value == null)
                return;
            directoryBrowser.CurrentPath = value;
        }
    }
    private void OnDirectoryPathChanged(object sender, PathEventArgs e) {
        currentFolder = e.Path;
        // Cleared first, so a folder that cannot be listed leaves the view empty rather than
        // stale.
        showsListView.Items.Clear();
        try {
            // The whole listing is abandoned if the folder cannot be read or is gone.
            foreach (var filename in System.IO.Directory.GetFiles(currentFolder, StringTable.dlf(20298))) {
                // Unlike the playlist view, a file that throws or is not a Show gets no row here.
                try {
                    var show = SpaghettiFile.Load(filename) as Show;
                    if (show == null)
                        continue;
                    var item = new System.Windows.Forms.ListViewItem(show.Name);
                    String duration;
                    if (show.Duration == 0) {
                        duration = Resources.Text114;
                    }
                    else {
                        var t = TimeSpan.FromMilliseconds(show.Duration);
                        duration = String.Format(StringTable.dlf(20312), t.Minutes, t.Seconds);
                    }
                    item.SubItems.Add(duration);
                    item.Tag = filename;
                    showsListView.Items.Add(item);
                }
                catch {
                }
            }
        }
        catch (System.UnauthorizedAccessException) {
        }
        catch (System.IO.IOException) {
        }
    }
    /// <summary>
    /// Reached only from the context menu, which is built only over a hit row that mouse-down has
    /// selected. The shown duration is reused instead of loading the file again. The new row goes
    /// at the end of both the list and playList, so indexes stay matched.
    /// </summary>
    private void OnAddShowClick(object sender, System.EventArgs e) {
        System.Windows.Forms.ListViewItem selected = showsListView.SelectedItems[0];
        System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(selected.Text);
        item.SubItems.Add(selected.SubItems[1]);
        item.Tag = selected.Tag;
        playlistListView.Items.Add(item);
        item.Selected = true;
        playList.AddShow(item.Tag.ToString());
        playList.IsModified = true;
    }
    private void OnShowsMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
        // A right click selects the row under the pointer, so Add acts on that row.
        if (e.Button != System.Windows.Forms.MouseButtons.Right)
            return;
        var item = showsListView.HitTest(e.Location).Item;
        if (item != null)
            item.Selected = true;
    }
    private void OnShowsMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
        // A new menu is built on each right-button release, but only when the pointer is over a
        // row.
        if (e.Button == System.Windows.Forms.MouseButtons.Right) {
            var item = showsListView.HitTest(e.Location).Item;
            if (item != null) {
                var addItem = new MenuItem(Resources.Text007, new System.EventHandler(OnAddShowClick));
                var menu = new ContextMenu();
                menu.MenuItems.Add(addItem);
                menu.Show(showsListView, e.Location);
            }
        }
    }
    /// <summary>
    /// Enabled only when the selected index is above 0. Removing the row drops its selection, so it
    /// is reselected after it is reinserted: a row at index 2 moves to index 1.
    /// </summary>
    private void OnMoveUpClick(object sender, System.EventArgs e) {
        var i = playlistListView.SelectedIndices[0];
        var show = playlistListView.SelectedItems[0];
        playList.MoveUp(i);
        playlistListView.Items.RemoveAt(i);
        playlistListView.Items.Insert(i - 1, show);
        show.Selected = true;
        playList.IsModified = true;
    }
    /// <summary>
    /// Enabled only when the selected row is not the last, so i + 1 stays within the list.
    /// </summary>
    private void OnMoveDownClick(object sender, System.EventArgs e) {
        var i = playlistListView.SelectedIndices[0];
        var show = playlistListView.SelectedItems[0];
        playList.MoveDown(i);
        playlistListView.Items.RemoveAt(i);
        playlistListView.Items.Insert(i + 1, show);
        show.Selected = true;
        playList.IsModified = true;
    }
    /// <summary>
    /// After the removal no row is selected, so the edit buttons depend on SelectedIndexChanged
    /// turning them off.
    /// </summary>
    private void OnRemoveClick(object sender, System.EventArgs e) {
        int i = playlistListView.SelectedIndices[0];
        {
            playList.Remove(i);
            playlistListView.Items.RemoveAt(i);
        }
        playList.IsModified = true;
    }
    private void OnPlaylistSelectedIndexChanged(object sender, System.EventArgs e) {
        // With three rows and index 2 selected, remove and up are enabled, but down is not, since
        // 2 < 2 is false.
        bool selected = playlistListView.SelectedIndices.Count > 0;
        int index = 0;
        if (selected) {
            index = playlistListView.SelectedIndices[0];
        }
        removeButton.Enabled = selected;
        moveUpButton.Enabled = selected && index > 0;
        moveDownButton.Enabled = selected && index < playlistListView.Items.Count - 1;
    }
    /// <summary>
    /// DragOver allows a drop only onto a different row of this list, so target is non-null.
    /// Removing first and then looking up the target's index puts the item before the target:
    /// dragging C onto A in A,B,C gives C,A,B, and dragging A onto C gives B,A,C.
    /// </summary>
    private void OnPlaylistDragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
        var item = (System.Windows.Forms.ListViewItem)e.Data.GetData(typeof(System.Windows.Forms.ListViewItem));
        var p = playlistListView.PointToClient(new System.Drawing.Point(e.X, e.Y));
        var target = playlistListView.HitTest(p).Item;
        playlistListView.Items.Remove(item);
        playlistListView.Items.Insert(playlistListView.Items.IndexOf(target), item);
        item.Selected = true;
        var paths = new List<string>();
        foreach (System.Windows.Forms.ListViewItem listItem in playlistListView.Items) {
            paths.Add((string)listItem.Tag);
        }
        // The playlist is rebuilt from the Tags in list order, so list and playlist stay in step,
        // and shows that failed to load on display keep their rows and paths. Like the button
        // moves, this sets IsModified.
        playList.Shows = paths.ToArray();
        playList.IsModified = true;
    }
    private void OnPlaylistItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e) {
        // The dragged ListViewItem itself is the drag data, and DragOver and DragDrop read it back
        // by that type.
        var listView = sender as System.Windows.Forms.ListView;
        listView.DoDragDrop(e.Item, System.Windows.Forms.DragDropEffects.Move);
    }
    private void OnPlaylistDragOver(object sender, System.Windows.Forms.DragEventArgs e) {
        // The default is None, and Move is set only for a row of this list dropped over a
        // different row of the same list.
        e.Effect = System.Windows.Forms.DragDropEffects.None;
        var item = e.Data.GetData(typeof(System.Windows.Forms.ListViewItem)) as System.Windows.Forms.ListViewItem;
        if (item == null)
            return;
        var sourceListView = item.ListView;
        if (sourceListView == null) return;
        if (sourceListView != playlistListView) return;
        var p = playlistListView.PointToClient(new System.Drawing.Point(e.X, e.Y));
        var targetItem = playlistListView.HitTest(p);
        if (targetItem.Item == null) return;
        if (targetItem.Item == item) return;
        e.Effect = System.Windows.Forms.DragDropEffects.Move;
    }
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage playlistTab;
    private System.Windows.Forms.TabPage showsTab;
    private System.Windows.Forms.Splitter splitter;
    private DirectoryBrowser directoryBrowser;
    private System.Windows.Forms.ToolStripContainer toolStripContainer;
    private System.Windows.Forms.ToolStrip toolStrip;
    private System.Windows.Forms.ToolStripButton moveUpButton;
    private System.Windows.Forms.ToolStripButton moveDownButton;
    private System.Windows.Forms.ToolStripButton removeButton;
    private AutoSizeListView showsListView;
    private System.Windows.Forms.ColumnHeader showNameColumn;
    private System.Windows.Forms.ColumnHeader showDurationColumn;
    private AutoSizeListView playlistListView;
    private System.Windows.Forms.ColumnHeader playlistNameColumn;
    private System.Windows.Forms.ColumnHeader playlistDurationColumn;
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Builds the tab layout, applies resources under StringTable keys and wires every handler
    /// above. The initial CurrentPath is assigned before PathChanged is subscribed.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaylistEditor));
        this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
        this.toolStrip = new System.Windows.Forms.ToolStrip();
        this.moveUpButton = new System.Windows.Forms.ToolStripButton();
        this.moveDownButton = new System.Windows.Forms.ToolStripButton();
        this.removeButton = new System.Windows.Forms.ToolStripButton();
        this.playlistListView = new AutoSizeListView();
        this.playlistNameColumn = new System.Windows.Forms.ColumnHeader();
        this.playlistDurationColumn = new System.Windows.Forms.ColumnHeader();
        this.tabControl = new System.Windows.Forms.TabControl();
        this.playlistTab = new System.Windows.Forms.TabPage();
        this.showsTab = new System.Windows.Forms.TabPage();
        this.showsListView = new AutoSizeListView();
        this.showNameColumn = new System.Windows.Forms.ColumnHeader();
        this.showDurationColumn = new System.Windows.Forms.ColumnHeader();
        this.splitter = new System.Windows.Forms.Splitter();
        this.directoryBrowser = new DirectoryBrowser();
        this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
        this.toolStripContainer.ContentPanel.SuspendLayout();
        this.toolStripContainer.SuspendLayout();
        this.toolStrip.SuspendLayout();
        this.tabControl.SuspendLayout();
        this.playlistTab.SuspendLayout();
        this.showsTab.SuspendLayout();
        this.SuspendLayout();
        this.toolStripContainer.AccessibleDescription = null;
        this.toolStripContainer.AccessibleName = null;
        resources.ApplyResources(this.toolStripContainer, StringTable.dlf(20339));
        this.toolStripContainer.BottomToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.BottomToolStripPanel.AccessibleName = null;
        this.toolStripContainer.BottomToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.BottomToolStripPanel, StringTable.dlf(20327));
        this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.toolStrip);
        this.toolStripContainer.BottomToolStripPanel.Font = null;
        this.toolStripContainer.ContentPanel.AccessibleDescription = null;
        this.toolStripContainer.ContentPanel.AccessibleName = null;
        resources.ApplyResources(this.toolStripContainer.ContentPanel, StringTable.dlf(16526));
        this.toolStripContainer.ContentPanel.BackgroundImage = null;
        this.toolStripContainer.ContentPanel.Controls.Add(this.playlistListView);
        this.toolStripContainer.ContentPanel.Font = null;
        this.toolStripContainer.Font = null;
        this.toolStripContainer.LeftToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.LeftToolStripPanel.AccessibleName = null;
        this.toolStripContainer.LeftToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.LeftToolStripPanel, StringTable.dlf(16557));
        this.toolStripContainer.LeftToolStripPanel.Font = null;
        this.toolStripContainer.Name = StringTable.dlf(20339);
        this.toolStripContainer.RightToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.RightToolStripPanel.AccessibleName = null;
        this.toolStripContainer.RightToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.RightToolStripPanel, StringTable.dlf(16630));
        this.toolStripContainer.RightToolStripPanel.Font = null;
        this.toolStripContainer.TopToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.TopToolStripPanel.AccessibleName = null;
        this.toolStripContainer.TopToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.TopToolStripPanel, StringTable.dlf(16414));
        this.toolStripContainer.TopToolStripPanel.Font = null;
        this.toolStrip.AccessibleDescription = null;
        this.toolStrip.AccessibleName = null;
        resources.ApplyResources(this.toolStrip, StringTable.dlf(16416));
        this.toolStrip.Font = null;
        this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveUpButton,
            this.moveDownButton,
            this.removeButton});
        this.toolStrip.Name = StringTable.dlf(16416);
        this.toolStrip.Stretch = true;
        this.moveUpButton.AccessibleDescription = null;
        this.moveUpButton.AccessibleName = null;
        resources.ApplyResources(this.moveUpButton, StringTable.dlf(16470));
        this.moveUpButton.BackgroundImage = null;
        this.moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.moveUpButton.Name = StringTable.dlf(16470);
        this.moveUpButton.Click += new System.EventHandler(this.OnMoveUpClick);
        this.moveDownButton.AccessibleDescription = null;
        this.moveDownButton.AccessibleName = null;
        resources.ApplyResources(this.moveDownButton, StringTable.dlf(16449));
        this.moveDownButton.BackgroundImage = null;
        this.moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.moveDownButton.Name = StringTable.dlf(16449);
        this.moveDownButton.Click += new System.EventHandler(this.OnMoveDownClick);
        this.removeButton.AccessibleDescription = null;
        this.removeButton.AccessibleName = null;
        resources.ApplyResources(this.removeButton, StringTable.dlf(16498));
        this.removeButton.BackgroundImage = null;
        this.removeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.removeButton.Name = StringTable.dlf(16498);
        this.removeButton.Click += new System.EventHandler(this.OnRemoveClick);
        this.playlistListView.AccessibleDescription = null;
        this.playlistListView.AccessibleName = null;
        resources.ApplyResources(this.playlistListView, StringTable.dlf(16509));
        this.playlistListView.AllowDrop = true;
        this.playlistListView.BackgroundImage = null;
        this.playlistListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.playlistNameColumn,
            this.playlistDurationColumn});
        this.playlistListView.Font = null;
        this.playlistListView.FullRowSelect = true;
        this.playlistListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.playlistListView.HideSelection = false;
        this.playlistListView.MultiSelect = false;
        this.playlistListView.Name = StringTable.dlf(16509);
        this.playlistListView.UseCompatibleStateImageBehavior = false;
        this.playlistListView.View = System.Windows.Forms.View.Details;
        this.playlistListView.SelectedIndexChanged += new System.EventHandler(this.OnPlaylistSelectedIndexChanged);
        this.playlistListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnPlaylistDragDrop);
        this.playlistListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnPlaylistItemDrag);
        this.playlistListView.DragOver += new System.Windows.Forms.DragEventHandler(this.OnPlaylistDragOver);
        resources.ApplyResources(this.playlistNameColumn, StringTable.dlf(16492));
        resources.ApplyResources(this.playlistDurationColumn, StringTable.dlf(16770));
        this.tabControl.AccessibleDescription = null;
        this.tabControl.AccessibleName = null;
        resources.ApplyResources(this.tabControl, StringTable.dlf(16820));
        this.tabControl.BackgroundImage = null;
        this.tabControl.Controls.Add(this.playlistTab);
        this.tabControl.Controls.Add(this.showsTab);
        this.tabControl.Font = null;
        this.tabControl.Name = StringTable.dlf(16820);
        this.tabControl.SelectedIndex = 0;
        this.playlistTab.AccessibleDescription = null;
        this.playlistTab.AccessibleName = null;
        resources.ApplyResources(this.playlistTab, StringTable.dlf(16801));
        this.playlistTab.BackColor = System.Drawing.Color.AliceBlue;
        this.playlistTab.BackgroundImage = null;
        this.playlistTab.Controls.Add(this.toolStripContainer);
        this.playlistTab.Font = null;
        this.playlistTab.Name = StringTable.dlf(16801);
        this.playlistTab.UseVisualStyleBackColor = true;
        this.showsTab.AccessibleDescription = null;
        this.showsTab.AccessibleName = null;
        resources.ApplyResources(this.showsTab, StringTable.dlf(16849));
        this.showsTab.BackColor = System.Drawing.Color.AliceBlue;
        this.showsTab.BackgroundImage = null;
        this.showsTab.Controls.Add(this.showsListView);
        this.showsTab.Controls.Add(this.splitter);
        this.showsTab.Controls.Add(this.directoryBrowser);
        this.showsTab.Font = null;
        this.showsTab.Name = StringTable.dlf(16849);
        this.showsTab.UseVisualStyleBackColor = true;
        this.showsListView.AccessibleDescription = null;
        this.showsListView.AccessibleName = null;
        resources.ApplyResources(this.showsListView, StringTable.dlf(16834));
        this.showsListView.BackgroundImage = null;
        this.showsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.showNameColumn,
            this.showDurationColumn});
        this.showsListView.Font = null;
        this.showsListView.FullRowSelect = true;
        this.showsListView.HideSelection = false;
        this.showsListView.MultiSelect = false;
        this.showsListView.Name = StringTable.dlf(16834);
        this.showsListView.UseCompatibleStateImageBehavior = false;
        this.showsListView.View = System.Windows.Forms.View.Details;
        this.showsListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnShowsMouseUp);
        this.showsListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnShowsMouseDown);
        resources.ApplyResources(this.showNameColumn, StringTable.dlf(29983));
        resources.ApplyResources(this.showDurationColumn, StringTable.dlf(16844));
        this.splitter.AccessibleDescription = null;
        this.splitter.AccessibleName = null;
        resources.ApplyResources(this.splitter, StringTable.dlf(16871));
        this.splitter.BackColor = System.Drawing.Color.LightSteelBlue;
        this.splitter.BackgroundImage = null;
        this.splitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.splitter.Font = null;
        this.splitter.Name = StringTable.dlf(16871);
        this.splitter.TabStop = false;
        this.directoryBrowser.AccessibleDescription = null;
        this.directoryBrowser.AccessibleName = null;
        resources.ApplyResources(this.directoryBrowser, StringTable.dlf(16661));
        this.directoryBrowser.BackgroundImage = null;
        this.directoryBrowser.Font = null;
        this.directoryBrowser.Name = StringTable.dlf(16661);
        this.directoryBrowser.CurrentPath = StringTable.dlf(19729);
        this.directoryBrowser.PathChanged += new System.EventHandler<PathEventArgs>(this.OnDirectoryPathChanged);
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, StringTable.dlf(26744));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImage = null;
        this.Controls.Add(this.tabControl);
        this.Font = null;
        this.Name = StringTable.dlf(16646);
        this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
        this.toolStripContainer.BottomToolStripPanel.PerformLayout();
        this.toolStripContainer.ContentPanel.ResumeLayout(false);
        this.toolStripContainer.ResumeLayout(false);
        this.toolStripContainer.PerformLayout();
        this.toolStrip.ResumeLayout(false);
        this.toolStrip.PerformLayout();
        this.tabControl.ResumeLayout(false);
        this.playlistTab.ResumeLayout(false);
        this.showsTab.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
