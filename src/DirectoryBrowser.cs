/*
 * A user control that shows a folder tree rooted at the desktop, with a computer node that has one
 * entry per drive, plus a path box and buttons to refresh the selection or hide the tree. The tree
 * fills lazily: ExpandTree lists a node's visible subfolders only while it has no children, and
 * AfterExpand lists each child one level ahead. Drive nodes carry a DriveInfo in Tag and folder
 * nodes a DirectoryInfo, while the computer node carries none, which the handlers treat as having
 * no path. Selecting a node, by click or through the CurrentPath setter, puts its full path in the
 * text box and raises PathChanged, except for drives that are not ready.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

class DirectoryBrowser : UserControl
{
    /// <summary>
    /// Raised with the folder's full path after a selection or refresh, but not for a drive that is
    /// not ready.
    /// </summary>
    public event EventHandler<PathEventArgs> PathChanged;

    /// <summary>
    /// Compared with the normalized path in CurrentPath to decide whether a folder is searched from
    /// the desktop node.
    /// </summary>
    private string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
    private string currentPath;
    /// <summary>
    /// Set when the tree is hidden, so showing it again grows the control by the same amount.
    /// </summary>
    private int treeHeight;
    /// <summary>
    /// Starts true, so the first toggle click hides the tree.
    /// </summary>
    private bool treeVisible = true;

    private IContainer components;
    private ToolStrip buttonToolStrip;
    private ToolStrip pathToolStrip;
    private DirectoryTreeView treeView;
    private ToolStripTextBox pathTextBox;
    private ToolStripButton goButton;
    private ToolStripButton refreshButton;
    private ImageList imageList;
    private ToolStripContainer toolStripContainer;
    private ToolStripButton toggleButton;
    private ToolStripSeparator separator;

    static DirectoryBrowser()
    {
        Bootstrapper.dlm();
    }

    public DirectoryBrowser()
    {
        InitializeComponent();

        // The text box, its tooltip and currentPath start with the same looked-up text that labels
        // the root node, which uses image 0.
        currentPath = pathTextBox.Text = pathTextBox.ToolTipText = StringTable.dlf(19729);
        TreeNode desktopNode = new TreeNode(StringTable.dlf(19729), 0, 0);
        DirectoryInfo desktopInfo = new DirectoryInfo(desktopPath);

        desktopNode.Tag = desktopInfo;
        treeView.SuspendLayout();

        treeView.Nodes.Add(desktopNode);
        desktopNode.Expand();

        // With top set, the desktop's visible folders are listed and the computer node is then
        // inserted at index 0, so Nodes[0].Nodes[0] is the computer node that CurrentPath searches
        // drives from.
        ExpandTree(desktopNode, false, true);
    }

    /// <summary>
    /// Builds the computer node with one child per drive, picking image and label by drive type.
    /// The catch is inside the loop and before the Add, so an exception on one drive leaves out
    /// just that drive.
    /// </summary>
    private TreeNode CreateComputerNode()
    {
        TreeNode computerNode = new TreeNode(StringTable.dlf(19737), 1, 1);
        DriveInfo[] drives = DriveInfo.GetDrives();
        string text = string.Empty;

        for (int index = 0; index < drives.Length; index++)
        {
            bool isFloppy = false;

            try
            {
                int imageIndex;
                switch (drives[index].DriveType)
                {
                    case DriveType.Removable:
                        // Letter order separates floppies from other removable drives: A:\ gets
                        // image 5 and is never listed ahead, while E:\ gets image 2.
                        if (drives[index].Name[0] < 'C')
                        {
                            imageIndex = 5;
                            text = string.Format(StringTable.dlf(19712), drives[index].Name.Split('\\')[0]);
                            isFloppy = true;
                        }
                        else
                        {
                            imageIndex = 2;
                            text = string.Format(StringTable.dlf(19768), drives[index].Name.Split('\\')[0]);
                        }
                        break;
                    case DriveType.Fixed:
                        {
                            imageIndex = 4;
                            string label = drives[index].VolumeLabel;
                            if (label == string.Empty)
                                label = StringTable.dlf(19795);
                            text = string.Format(StringTable.dlf(19800), label, drives[index].Name.Split('\\')[0]);
                        }
                        break;
                    case DriveType.CDRom:
                        imageIndex = 6;
                        // VolumeLabel is read only when the disc is ready; an empty drive gets a
                        // label without it.
                        if (drives[index].IsReady)
                            text = string.Format(StringTable.dlf(19782), drives[index].Name.Split('\\')[0], drives[index].VolumeLabel);
                        else
                            text = string.Format(StringTable.dlf(19835), drives[index].Name.Split('\\')[0]);
                        break;
                    case DriveType.Network:
                        imageIndex = 7;
                        text = string.Format(StringTable.dlf(19800), drives[index].VolumeLabel.ToLower(), drives[index].Name.Split('\\')[0]);
                        break;
                    default:
                        imageIndex = 1;
                        break;
                }

                TreeNode driveNode = new TreeNode(text, imageIndex, imageIndex);
                driveNode.Tag = drives[index];
                // Ready drives other than floppies have their root folders listed now, so they
                // show an expand glyph.
                if (!isFloppy && drives[index].IsReady)
                    ExpandTree(driveNode, false, false);

                computerNode.Nodes.Add(driveNode);
            }
            catch
            {
            }
        }

        return computerNode;
    }

    /// <summary>
    /// Setting this selects the matching node, creating nodes for folders not yet listed; a value
    /// that names no existing directory, or starts with the looked-up prefix, is ignored without
    /// error.
    /// </summary>
    public string CurrentPath
    {
        get
        {
            return currentPath;
        }
        set
        {
            if (!Directory.Exists(value))
                return;
            if (value.StartsWith(StringTable.dlf(19812)))
                return;

            currentPath = Path.GetFullPath(value);
            if (currentPath.EndsWith(StringTable.dlf(19817)))
                currentPath = currentPath.Substring(0, currentPath.Length - 1);

            TreeNode node;
            string relativePath;

            if (currentPath == desktopPath)
            {
                // if this directory is the desktop, select the desktop
                node = treeView.Nodes[0];
            }
            else if (currentPath.StartsWith(desktopPath + Path.DirectorySeparatorChar))
            {
                // see if this directory is a descendent of the desktop
                relativePath = currentPath.Substring(desktopPath.Length + 1);
                // For a desktop subfolder Docs\A, relativePath is Docs\A and the parts {Docs, A}
                // are matched from the desktop node down.
                node = GetNode(treeView.Nodes[0], relativePath.Split(Path.DirectorySeparatorChar));
            }
            else
            {
                // neither the desktop, or a descendent,
                // so start from the root (My computer)
                relativePath = currentPath;
                // Paths outside the desktop are resolved from the drive node, which is the
                // desktop's first child. A trailing separator is dropped so a drive root such as
                // "/" resolves to its drive.
                node = GetNode(treeView.Nodes[0].Nodes[0], relativePath.TrimEnd(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar));
            }

            // make sure it is visible
            node.EnsureVisible();
            // Assigning SelectedNode raises AfterSelect when the selection changes, so
            // OnTreeViewAfterSelect updates the path box and raises PathChanged.
            treeView.SelectedNode = node;
        }
    }

    /// <summary>
    /// Walks down one part per call: a child matches when its drive name before the separator (C:
    /// for C:\), its folder name or its text equals parts[0], ignoring case. A match is filled and
    /// returned if it was the last part, or searched for the rest. With no match, a node for
    /// parts[0] is built under the parent's folder or drive root, added, and the search runs again
    /// on the same parent, which now finds it.
    /// </summary>
    private TreeNode GetNode(TreeNode parent, string[] parts)
    {
        // Loop through the childnodes to see if any of them match the first element in the string:
        foreach (TreeNode entry in parent.Nodes)
        {
            string compare;
            if (entry.Tag is DriveInfo)
                compare = ((DriveInfo)entry.Tag).Name.Split(Path.DirectorySeparatorChar)[0];
            else if (entry.Tag is DirectoryInfo)
                compare = ((DirectoryInfo)entry.Tag).Name;
            else
                compare = entry.Text;

            // Check the string comparison:
            if (string.Compare(compare, parts[0], true) != 0)
                continue;

            ExpandTree(entry, false, false);
            int length = parts.Length - 1;
            if (length <= 0)
                return entry;

            // Otherwise, copy the remaining elements for the next call to this method.
            string[] remaining = new string[length];
            Array.Copy(parts, 1, remaining, 0, length);
            return GetNode(entry, remaining);
        }

        // Otherwise, search failed. create this path:
        TreeNode newEntry = new TreeNode(parts[0]);
        DirectoryInfo info = parent.Tag as DirectoryInfo;
        DriveInfo drive = parent.Tag as DriveInfo;
        if (info == null && drive != null)
            info = drive.RootDirectory;
        // Example: under the C:\ drive node with parts[0] Users, info is C:\ and the new Tag is
        // C:\Users, whose Name matches on the retry.
        newEntry.Tag = new DirectoryInfo(Path.Combine(info.FullName, parts[0]));
        // place the new entry in the tree:
        ExpandTree(newEntry, false, false);
        parent.Nodes.Add(newEntry);
        return GetNode(parent, parts);
    }

    /// <summary>
    /// Fills node with its visible subfolders; refresh clears the children first, and a node that
    /// already has children is left unchanged. Drives lettered below C, or not ready, stay empty.
    /// With top set, the computer node goes in at index 0 after the folders.
    /// </summary>
    private void ExpandTree(TreeNode node, bool refresh, bool top)
    {
        if (refresh)
            node.Nodes.Clear();
        if (node.Nodes.Count > 0)
            return;

        DriveInfo drive = node.Tag as DriveInfo;
        DirectoryInfo directory;
        if (drive != null)
        {
            if (drive.Name[0] < 'C' || !drive.IsReady)
                return;
            directory = drive.RootDirectory;
        }
        else
        {
            directory = node.Tag as DirectoryInfo;
        }

        // Access, missing-folder and device errors while listing are swallowed, so the node just
        // shows no subfolders.
        try
        {
            DirectoryInfo[] subDirectories = directory.GetDirectories();
            foreach (DirectoryInfo subDirectory in subDirectories)
            {
                // Not a hidden, system or temporary folder
                if ((subDirectory.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Temporary)) == 0)
                {
                    TreeNode child = new TreeNode(subDirectory.Name);
                    child.Tag = subDirectory;
                    node.Nodes.Add(child);
                }
            }
        }
        catch (UnauthorizedAccessException)
        {
            /* Problem getting directory contents */
        }
        catch (DirectoryNotFoundException)
        {
            // A folder that is gone (or a desktop that the system does not have) lists nothing.
        }
        catch (IOException)
        {
            /* Device error while reading contents */
        }

        if (top)
        {
            // Add the drives collection to the "My Computer" node:
            node.Nodes.Insert(0, CreateComputerNode());
        }
    }

    /// <summary>
    /// A drive maps to its root directory and a folder to its DirectoryInfo. The computer node has
    /// neither, so refresh is disabled and the path box keeps its old text. A drive that is not
    /// ready still shows its root path but raises no PathChanged.
    /// </summary>
    private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
    {
        DriveInfo drive = e.Node.Tag as DriveInfo;
        bool notify = true;
        DirectoryInfo directory;

        if (drive != null)
        {
            directory = drive.RootDirectory;
            if (!drive.IsReady)
                notify = false;
        }
        else
        {
            directory = e.Node.Tag as DirectoryInfo;
        }

        if (directory == null)
        {
            refreshButton.Enabled = false;
            return;
        }

        refreshButton.Enabled = true;
        string path = directory.FullName;
        pathTextBox.Text = path;
        pathTextBox.ToolTipText = path;

        if (notify && PathChanged != null)
            PathChanged(this, new PathEventArgs(path));
    }

    private void OnPathToolStripLayout(object sender, LayoutEventArgs e)
    {
        // Leaves room for the go button plus 5 pixels: a 300-wide strip with a 23-wide button
        // gives 272.
        pathTextBox.Size = new Size(pathToolStrip.Width - goButton.Width - 5, Height);
    }

    /// <summary>
    /// Listing one level ahead gives children that have subfolders an expand glyph; children
    /// already filled return early in ExpandTree.
    /// </summary>
    private void OnTreeViewAfterExpand(object sender, TreeViewEventArgs e)
    {
        // Create child elements
        foreach (TreeNode child in e.Node.Nodes)
            ExpandTree(child, false, false);
    }

    // a toggle button for expanding the treeview.
    private void OnToggleButtonClick(object sender, EventArgs e)
    {
        treeVisible = !treeVisible;

        if (treeVisible)
        {
            Height += treeHeight;
            toggleButton.Text = toggleButton.ToolTipText = Spaghetti.Properties.Resources.Text088;
            toggleButton.Image = Spaghetti.Properties.Resources.Bitmap11;
        }
        else
        {
            // The height is taken before shrinking, so showing restores what was removed: hiding a
            // 200-pixel tree in a 250-high control leaves 50, and showing it brings back 250.
            treeHeight = treeView.Height;
            Height -= treeHeight;
            toggleButton.Text = toggleButton.ToolTipText = Spaghetti.Properties.Resources.Text043;
            toggleButton.Image = Spaghetti.Properties.Resources.Bitmap10;
        }
    }

    /// <summary>
    /// Rebuilds the selected node's children from disk, then reports its path as a selection does.
    /// Collapsing first and expanding afterwards fires AfterExpand again, so the new children are
    /// listed ahead too. The root is rebuilt with top set, so its cleared computer node is
    /// recreated.
    /// </summary>
    private void OnRefreshButtonClick(object sender, EventArgs e)
    {
        TreeNode node = treeView.SelectedNode;
        if (node == null)
            return;

        bool wasExpanded = node.IsExpanded;
        if (wasExpanded)
            node.Collapse();
        ExpandTree(node, true, node == treeView.Nodes[0]);
        if (wasExpanded)
            node.Expand();

        DriveInfo drive = node.Tag as DriveInfo;
        DirectoryInfo directory;
        bool notify = true;
        if (drive != null)
        {
            directory = drive.RootDirectory;
            if (!drive.IsReady)
                notify = false;
        }
        else
        {
            directory = node.Tag as DirectoryInfo;
        }

        if (directory == null)
            return;

        string path = directory.FullName;
        pathTextBox.Text = path;
        pathTextBox.ToolTipText = path;

        if (notify && PathChanged != null)
            PathChanged(this, new PathEventArgs(path));
    }

    private void OnGoButtonClick(object sender, EventArgs e)
    {
    }

    #region Component Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // components owns the image list, so disposing it releases the images; base.Dispose runs
        // in both cases.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the strips, tree and image list, applies their resource layout and wires the events.
    /// The image slots used by node code are 0 desktop, 1 computer and unknown drives, 2 removable,
    /// 4 fixed, 5 floppy, 6 CD and 7 network.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoryBrowser));
        this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
        this.treeView = new DirectoryTreeView();
        this.imageList = new System.Windows.Forms.ImageList(this.components);
        this.pathToolStrip = new System.Windows.Forms.ToolStrip();
        this.pathTextBox = new System.Windows.Forms.ToolStripTextBox();
        this.goButton = new System.Windows.Forms.ToolStripButton();
        this.buttonToolStrip = new System.Windows.Forms.ToolStrip();
        this.toggleButton = new System.Windows.Forms.ToolStripButton();
        this.refreshButton = new System.Windows.Forms.ToolStripButton();
        this.separator = new System.Windows.Forms.ToolStripSeparator();
        this.toolStripContainer.ContentPanel.SuspendLayout();
        this.toolStripContainer.TopToolStripPanel.SuspendLayout();
        this.toolStripContainer.SuspendLayout();
        this.pathToolStrip.SuspendLayout();
        this.buttonToolStrip.SuspendLayout();
        this.SuspendLayout();
        //
        // toolStripContainer
        //
        this.toolStripContainer.AccessibleDescription = null;
        this.toolStripContainer.AccessibleName = null;
        resources.ApplyResources(this.toolStripContainer, StringTable.dlf(19823));
        this.toolStripContainer.BottomToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.BottomToolStripPanel.AccessibleName = null;
        this.toolStripContainer.BottomToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.BottomToolStripPanel, StringTable.dlf(20124));
        this.toolStripContainer.BottomToolStripPanel.Font = null;
        this.toolStripContainer.ContentPanel.AccessibleDescription = null;
        this.toolStripContainer.ContentPanel.AccessibleName = null;
        resources.ApplyResources(this.toolStripContainer.ContentPanel, StringTable.dlf(20132));
        this.toolStripContainer.ContentPanel.BackgroundImage = null;
        this.toolStripContainer.ContentPanel.Controls.Add(this.treeView);
        this.toolStripContainer.ContentPanel.Font = null;
        this.toolStripContainer.Font = null;
        this.toolStripContainer.LeftToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.LeftToolStripPanel.AccessibleName = null;
        this.toolStripContainer.LeftToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.LeftToolStripPanel, StringTable.dlf(20164));
        this.toolStripContainer.LeftToolStripPanel.Font = null;
        this.toolStripContainer.Name = StringTable.dlf(19823);
        this.toolStripContainer.RightToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.RightToolStripPanel.AccessibleName = null;
        this.toolStripContainer.RightToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.RightToolStripPanel, StringTable.dlf(20206));
        this.toolStripContainer.RightToolStripPanel.Font = null;
        this.toolStripContainer.TopToolStripPanel.AccessibleDescription = null;
        this.toolStripContainer.TopToolStripPanel.AccessibleName = null;
        this.toolStripContainer.TopToolStripPanel.BackgroundImage = null;
        resources.ApplyResources(this.toolStripContainer.TopToolStripPanel, StringTable.dlf(20023));
        this.toolStripContainer.TopToolStripPanel.Controls.Add(this.buttonToolStrip);
        this.toolStripContainer.TopToolStripPanel.Controls.Add(this.pathToolStrip);
        this.toolStripContainer.TopToolStripPanel.Font = null;
        //
        // treeView
        //
        this.treeView.AccessibleDescription = null;
        this.treeView.AccessibleName = null;
        resources.ApplyResources(this.treeView, StringTable.dlf(20058));
        this.treeView.BackgroundImage = null;
        this.treeView.Font = null;
        this.treeView.HideSelection = false;
        this.treeView.ImageList = this.imageList;
        this.treeView.Name = StringTable.dlf(20058);
        this.treeView.ShowLines = false;
        this.treeView.ShowRootLines = false;
        this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterSelect);
        this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterExpand);
        //
        // imageList
        //
        this.imageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject(StringTable.dlf(20042));
        this.imageList.TransparentColor = System.Drawing.Color.Transparent;
        this.imageList.Images.SetKeyName(0, StringTable.dlf(20092));
        this.imageList.Images.SetKeyName(1, StringTable.dlf(20072));
        this.imageList.Images.SetKeyName(2, StringTable.dlf(20379));
        this.imageList.Images.SetKeyName(3, StringTable.dlf(20360));
        this.imageList.Images.SetKeyName(4, StringTable.dlf(20415));
        this.imageList.Images.SetKeyName(5, StringTable.dlf(20393));
        this.imageList.Images.SetKeyName(6, StringTable.dlf(20441));
        this.imageList.Images.SetKeyName(7, StringTable.dlf(20421));
        //
        // pathToolStrip
        //
        this.pathToolStrip.AccessibleDescription = null;
        this.pathToolStrip.AccessibleName = null;
        resources.ApplyResources(this.pathToolStrip, StringTable.dlf(20468));
        this.pathToolStrip.BackgroundImage = Spaghetti.Properties.Resources.Bitmap18;
        this.pathToolStrip.Font = null;
        this.pathToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.pathToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.pathTextBox, this.goButton });
        this.pathToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
        this.pathToolStrip.Name = StringTable.dlf(20468);
        this.pathToolStrip.Stretch = true;
        this.pathToolStrip.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnPathToolStripLayout);
        //
        // pathTextBox
        //
        this.pathTextBox.AccessibleDescription = null;
        this.pathTextBox.AccessibleName = null;
        this.pathTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
        this.pathTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
        resources.ApplyResources(this.pathTextBox, StringTable.dlf(20452));
        this.pathTextBox.Name = StringTable.dlf(20452);
        //
        // goButton
        //
        this.goButton.AccessibleDescription = null;
        this.goButton.AccessibleName = null;
        resources.ApplyResources(this.goButton, StringTable.dlf(20240));
        this.goButton.BackgroundImage = null;
        this.goButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.goButton.Image = Spaghetti.Properties.Resources.Bitmap13;
        this.goButton.Name = StringTable.dlf(20240);
        this.goButton.Click += new System.EventHandler(this.OnGoButtonClick);
        //
        // buttonToolStrip
        //
        this.buttonToolStrip.AccessibleDescription = null;
        this.buttonToolStrip.AccessibleName = null;
        resources.ApplyResources(this.buttonToolStrip, StringTable.dlf(20255));
        this.buttonToolStrip.BackColor = System.Drawing.SystemColors.Control;
        this.buttonToolStrip.BackgroundImage = Spaghetti.Properties.Resources.Bitmap18;
        this.buttonToolStrip.Font = null;
        this.buttonToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.buttonToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toggleButton, this.refreshButton, this.separator });
        this.buttonToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
        this.buttonToolStrip.Name = StringTable.dlf(20255);
        this.buttonToolStrip.Stretch = true;
        //
        // toggleButton
        //
        this.toggleButton.AccessibleDescription = null;
        this.toggleButton.AccessibleName = null;
        resources.ApplyResources(this.toggleButton, StringTable.dlf(20234));
        this.toggleButton.BackgroundImage = null;
        this.toggleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toggleButton.Image = Spaghetti.Properties.Resources.Bitmap11;
        this.toggleButton.Name = StringTable.dlf(20234);
        this.toggleButton.Click += new System.EventHandler(this.OnToggleButtonClick);
        //
        // refreshButton
        //
        this.refreshButton.AccessibleDescription = null;
        this.refreshButton.AccessibleName = null;
        resources.ApplyResources(this.refreshButton, StringTable.dlf(20285));
        this.refreshButton.BackgroundImage = null;
        this.refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.refreshButton.Image = Spaghetti.Properties.Resources.Bitmap25;
        this.refreshButton.Name = StringTable.dlf(20285);
        this.refreshButton.Click += new System.EventHandler(this.OnRefreshButtonClick);
        //
        // separator
        //
        this.separator.AccessibleDescription = null;
        this.separator.AccessibleName = null;
        resources.ApplyResources(this.separator, StringTable.dlf(28327));
        this.separator.Name = StringTable.dlf(28327);
        //
        // DirectoryBrowser
        //
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, StringTable.dlf(26744));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImage = null;
        this.Controls.Add(this.toolStripContainer);
        this.Font = null;
        this.Name = StringTable.dlf(20271);
        this.toolStripContainer.ContentPanel.ResumeLayout(false);
        this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
        this.toolStripContainer.TopToolStripPanel.PerformLayout();
        this.toolStripContainer.ResumeLayout(false);
        this.toolStripContainer.PerformLayout();
        this.pathToolStrip.ResumeLayout(false);
        this.pathToolStrip.PerformLayout();
        this.buttonToolStrip.ResumeLayout(false);
        this.buttonToolStrip.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion
}
