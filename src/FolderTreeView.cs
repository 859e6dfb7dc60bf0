using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Flat list of the files of one folder, one node per file, named by file name and holding its full
/// path in Tag. Selecting a file opens it.
/// </summary>
internal class FolderTreeView : TreeView
{
    /// <summary>
    /// Raised with the full path of a file once it is selected.
    /// </summary>
    public event EventHandler<FilePathEventArgs> FileSelected;

    public FolderTreeView()
    {
        ShowLines = false;
        ShowRootLines = false;
        ShowPlusMinus = false;
        HideSelection = false;
        FullRowSelect = true;
    }

    /// <summary>
    /// Empties the list.
    /// </summary>
    public void ClearFiles()
    {
        Nodes.Clear();
    }

    /// <summary>
    /// Adds the given files, sorted by name whatever the case.
    /// </summary>
    /// <param name="files">Full paths of the files.</param>
    public void AddFiles(string[] files)
    {
        List<string> sorted = new List<string>(files);
        sorted.Sort(StringComparer.OrdinalIgnoreCase);

        BeginUpdate();
        foreach (string file in sorted)
        {
            TreeNode node = new TreeNode(Path.GetFileName(file));
            node.Tag = file;
            Nodes.Add(node);
        }
        EndUpdate();
    }

    /// <summary>
    /// Clears the selection without opening anything.
    /// </summary>
    public void ClearSelection()
    {
        SelectedNode = null;
    }

    /// <summary>
    /// Full path of the selected file, or null when none is selected.
    /// </summary>
    public string SelectedPath
    {
        get
        {
            TreeNode node = SelectedNode;
            return node == null ? null : node.Tag as string;
        }
    }

    /// <summary>
    /// A press of any button selects the file under the mouse, so a right click names the file
    /// that its menu acts on.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        TreeNode node = GetNodeAt(e.X, e.Y);
        if (node != null && node != SelectedNode)
            SelectedNode = node;
        base.OnMouseDown(e);
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
        base.OnAfterSelect(e);
        if (e.Node == null)
            return;
        if (FileSelected != null)
            FileSelected(this, new FilePathEventArgs(e.Node.Tag as string));
    }
}
