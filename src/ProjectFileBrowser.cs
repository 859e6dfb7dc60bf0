using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Lets the user browse folders and the files of the current project.
/// </summary>
class ProjectFileBrowser : UserControl
{
    /// <summary>
    /// Raised when a folder is picked in the directory browser.
    /// </summary>
    public event EventHandler<PathEventArgs> FolderPicked;
    /// <summary>
    /// Raised when the thumbnails ask for a refresh.
    /// </summary>
    public event EventHandler RefreshRequested;
    /// <summary>
    /// Raised when a file has been copied into the root path.
    /// </summary>
    public event EventHandler<FilePathEventArgs> FileCopied;
    /// <summary>
    /// Raised when a file is opened, or with no path when the selection is cleared.
    /// </summary>
    public event EventHandler<FilePathEventArgs> FileOpened;
    /// <summary>
    /// Raised when a project file should be removed.
    /// </summary>
    public event EventHandler<FilePathEventArgs> FileRemoveRequested;
    /// <summary>
    /// The root path of the project files.
    /// </summary>
    private string rootPath;
    private string selectedPath;
    private List<string> projectFileNames = new List<string>();

    public ProjectFileBrowser()
    {
        InitializeComponent();

        // The project files tab stays hidden until a root path is set.
        alternativeTabs.TabPages.Remove(projectFilesTabPage);
    }

    /// <summary>
    /// The root path of the project files.
    /// </summary>
    public string RootPath
    {
        set
        {
            if (value != null)
            {
                bool isInTabs = alternativeTabs.TabPages.Contains(projectFilesTabPage);
                if (!isInTabs)
                {
                    alternativeTabs.TabPages.Add(projectFilesTabPage);
                    // Index 1 is taken once the project tab is re-added after the files tab.
                    alternativeTabs.SelectedIndex = 1;
                }

                // A new root empties the list of names already in the project and all thumbnails,
                // so AddFiles must follow for the new project.
                projectFileNames.Clear();
                rootPath = value;
                projectFilesDisplay.ClearThumbnails();
            }
        }

        get
        {
            return rootPath;
        }
    }

    public string SelectedPath
    {
        set
        {
            // A null value is ignored, so the path can not be cleared here.
            if (value == null)
            {
                return;
            }

            selectedPath = value;
            directoryBrowser.CurrentPath = selectedPath;
        }

        get
        {
            return selectedPath;
        }
    }

    /// <summary>
    /// Adds thumbnails for the given files and remembers their names.
    /// </summary>
    /// <param name="files">The files to add.</param>
    public void AddFiles(StripSet[] files)
    {
        projectFilesDisplay.AddThumbnails(files);

        foreach (var file in files)
        {
            // Names are compared in lower case, so no case variant of a project file gets the copy
            // menu.
            projectFileNames.Add(Path.GetFileName(file.SourcePath).ToLower());
        }
    }

    /// <summary>
    /// Removes a specified file from the project thumbnails.
    /// </summary>
    /// <param name="fileName">The file name within the root path.</param>
    public void RemoveItem(string fileName)
    {
        // The name is lower-cased the same way AddFiles stored it, or the remove would find
        // nothing.
        projectFileNames.Remove(fileName.ToLower());
        projectFilesDisplay.RemoveThumbnail(Path.Combine(rootPath, fileName));
    }

    /// <summary>
    /// A folder was picked in the directory browser; list its files and raise this
    /// as an event for our parent object.
    /// </summary>
    /// <param name="sender">Sender item.</param>
    /// <param name="e">Event arguments.</param>
    private void OnDirectoryPathChanged(object sender, PathEventArgs e)
    {
        folderTreeView.ClearFiles();
        selectedPath = e.Path;
        try
        {
            // Folders the user can not read, or that are gone, leave the list empty instead of failing the pick.
            string[] files = Directory.GetFiles(selectedPath, "*");
            folderTreeView.AddFiles(files);
        }
        catch (UnauthorizedAccessException)
        {
        }
        catch (IOException)
        {
        }

        if (FolderPicked != null)
        {
            // Failures of handlers are swallowed so one subscriber can not break browsing; every
            // raise in this class does the same.
            try
            {
                FolderPicked.Invoke(this, e);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// A file in the folder tree was opened.
    /// </summary>
    /// <param name="sender">Sender item.</param>
    /// <param name="e">Event arguments.</param>
    private void OnFileSelected(object sender, FilePathEventArgs e)
    {
        OnFileOpened(e);
    }

    /// <summary>
    /// Shows the copy menu for a file of the folder tree that is not yet in the project.
    /// </summary>
    /// <param name="sender">Sender item.</param>
    /// <param name="e">Event arguments.</param>
    private void OnFolderTreeMouseClick(object sender, MouseEventArgs e)
    {
        if (rootPath == null || e.Button != MouseButtons.Right)
        {
            return;
        }

        FolderTreeView treeView = sender as FolderTreeView;
        // The check reads the field folderTreeView, while the path comes from sender; both are the
        // same control only while this handler is wired just to it.
        if (folderTreeView.SelectedPath == null)
        {
            return;
        }

        string fileName = Path.GetFileName(treeView.SelectedPath).ToLower();
        // Files already in the project get no copy menu.
        if (projectFileNames.Contains(fileName))
        {
            return;
        }

        MenuItem m = new MenuItem(Spaghetti.Properties.Resources.Text008, OnImportFile);
        // The tree is kept on the menu item so OnImportFile can read its path.
        m.Tag = sender;

        ContextMenu cm = new ContextMenu();
        cm.MenuItems.Add(m);
        cm.Show((Control)sender, e.Location);
    }

    /// <summary>
    /// The thumbnails ask for a refresh.
    /// </summary>
    /// <param name="sender">Sender item.</param>
    /// <param name="e">Event arguments.</param>
    private void OnSelectionUnset(object sender, EventArgs e)
    {
        OnRefreshRequested(sender, e);
    }

    /// <summary>
    /// Handle the context menu event for copying a file into the root path.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private void OnImportFile(object sender, EventArgs e)
    {
        FolderTreeView item = (FolderTreeView)((MenuItem)sender).Tag;
        string sourceFilePath = item.SelectedPath;
        DirectoryInfo rootDirectory = new DirectoryInfo(rootPath);
        DirectoryInfo sourceDirectory = Directory.GetParent(sourceFilePath);

        //If the file already lies in the root path, then don't copy the file.
        if (sourceDirectory.FullName == rootDirectory.FullName)
        {
            return;
        }

        string fileName = Path.GetFileName(sourceFilePath);
        string destFilePath = Path.Combine(rootDirectory.FullName, fileName);
        // An existing file of the same name in the root path is overwritten.
        File.Copy(sourceFilePath, destFilePath, true);

        //The file has been copied, so raise an event.
        if (FileCopied != null)
        {
            try
            {
                FileCopied.Invoke(this, new FilePathEventArgs(destFilePath));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Handle the context menu event for removing a particular project file.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private void OnRemoveFile(object sender, EventArgs e)
    {
        FileNode selectedItem = (FileNode)((MenuItem)sender).Tag;
        string sourceFilePath = selectedItem.IldaFile.SourcePath;

        if (FileRemoveRequested != null)
        {
            try
            {
                FileRemoveRequested.Invoke(this, new FilePathEventArgs(sourceFilePath));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Shows the remove menu for a project thumbnail.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Mouse event arguments.</param>
    private void OnThumbnailClicked(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            MenuItem m = new MenuItem(Spaghetti.Properties.Resources.Text070, OnRemoveFile);
            m.Tag = sender;

            ContextMenu cm = new ContextMenu();
            cm.MenuItems.Add(m);
            cm.Show((Control)sender, e.Location);
        }
    }

    /// <summary>
    /// Clears the opened file when the panel is clicked.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Mouse event arguments.</param>
    private void OnPanelClicked(object sender, MouseEventArgs e)
    {
        OnFileOpened(new FilePathEventArgs(null));
        folderTreeView.ClearSelection();
    }

    /// <summary>
    /// A tab is being selected.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Tab event arguments.</param>
    private void OnSelectingPanel(object sender, TabControlCancelEventArgs e)
    {
        // Selecting runs before the change, so SelectedTab is the tab being left: leaving project
        // files clears the opened file.
        if (alternativeTabs.SelectedTab == projectFilesTabPage)
        {
            OnFileOpened(new FilePathEventArgs(null));
            folderTreeView.ClearSelection();
        }
        else
        {
            OnRefreshRequested(null, e);
        }
    }

    /// <summary>
    /// Raises the refresh request.
    /// </summary>
    protected void OnRefreshRequested(object sender, EventArgs e)
    {
        if (RefreshRequested != null)
        {
            try
            {
                RefreshRequested(sender, e);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Raises the opening of a file.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected void OnFileOpened(FilePathEventArgs e)
    {
        if (FileOpened != null)
        {
            try
            {
                FileOpened(this, e);
            }
            catch
            {
            }
        }
    }

    #region Designer generated code

    #region Fields

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    private TabPage filesTabPage;
    private Splitter filesTabPageSplitter;
    private DirectoryBrowser directoryBrowser;
    private TabPage projectFilesTabPage;
    private ThumbnailBrowser projectFilesDisplay;
    private TabControl alternativeTabs;
    private FolderTreeView folderTreeView;
    private DoubleBufferedPanel effectsContainer;

    #region Windown Form Designer generated code. 

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectFileBrowser));
        this.filesTabPage = new System.Windows.Forms.TabPage();
        this.effectsContainer = new DoubleBufferedPanel();
        this.folderTreeView = new FolderTreeView();
        this.filesTabPageSplitter = new System.Windows.Forms.Splitter();
        this.directoryBrowser = new DirectoryBrowser();
        this.projectFilesTabPage = new System.Windows.Forms.TabPage();
        this.projectFilesDisplay = new ThumbnailBrowser();
        this.alternativeTabs = new System.Windows.Forms.TabControl();
        this.filesTabPage.SuspendLayout();
        this.effectsContainer.SuspendLayout();
        this.projectFilesTabPage.SuspendLayout();
        this.alternativeTabs.SuspendLayout();
        this.SuspendLayout();
        // 
        // filesTabPage
        // 
        this.filesTabPage.BackColor = System.Drawing.Color.AliceBlue;
        this.filesTabPage.Controls.Add(this.effectsContainer);
        this.filesTabPage.Controls.Add(this.filesTabPageSplitter);
        this.filesTabPage.Controls.Add(this.directoryBrowser);
        resources.ApplyResources(this.filesTabPage, "filesTabPage");
        this.filesTabPage.Name = "filesTabPage";
        this.filesTabPage.UseVisualStyleBackColor = true;
        // 
        // effectsContainer
        // 
        resources.ApplyResources(this.effectsContainer, "effectsContainer");
        this.effectsContainer.BackColor = System.Drawing.Color.LightSteelBlue;
        this.effectsContainer.Controls.Add(this.folderTreeView);
        this.effectsContainer.Name = "effectsContainer";
        this.effectsContainer.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnPanelClicked);
        // 
        // folderTreeView
        // 
        this.folderTreeView.BackColor = System.Drawing.Color.LightSteelBlue;
        resources.ApplyResources(this.folderTreeView, "folderTreeView");
        this.folderTreeView.Name = "folderTreeView";
        this.folderTreeView.FileSelected += new System.EventHandler<FilePathEventArgs>(this.OnFileSelected);
        this.folderTreeView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnFolderTreeMouseClick);
        // 
        // filesTabPageSplitter
        // 
        this.filesTabPageSplitter.BackColor = System.Drawing.Color.LightSteelBlue;
        this.filesTabPageSplitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        resources.ApplyResources(this.filesTabPageSplitter, "filesTabPageSplitter");
        this.filesTabPageSplitter.Name = "filesTabPageSplitter";
        this.filesTabPageSplitter.TabStop = false;
        // 
        // directoryBrowser
        // 
        resources.ApplyResources(this.directoryBrowser, "directoryBrowser");
        this.directoryBrowser.Name = "directoryBrowser";
        this.directoryBrowser.CurrentPath = "";
        this.directoryBrowser.PathChanged += new System.EventHandler<PathEventArgs>(this.OnDirectoryPathChanged);
        // 
        // projectFilesTabPage
        // 
        this.projectFilesTabPage.BackColor = System.Drawing.Color.AliceBlue;
        this.projectFilesTabPage.Controls.Add(this.projectFilesDisplay);
        resources.ApplyResources(this.projectFilesTabPage, "projectFilesTabPage");
        this.projectFilesTabPage.Name = "projectFilesTabPage";
        this.projectFilesTabPage.UseVisualStyleBackColor = true;
        // 
        // projectFilesDisplay
        // 
        this.projectFilesDisplay.DragEnabled = true;
        resources.ApplyResources(this.projectFilesDisplay, "projectFilesDisplay");
        this.projectFilesDisplay.BackColor = System.Drawing.Color.LightSteelBlue;
        this.projectFilesDisplay.Name = "projectFilesDisplay";
        this.projectFilesDisplay.Clicked += new System.EventHandler(this.OnSelectionUnset);
        this.projectFilesDisplay.ThumbnailClicked += new System.Windows.Forms.MouseEventHandler(this.OnThumbnailClicked);
        // 
        // alternativeTabs
        // 
        this.alternativeTabs.Controls.Add(this.projectFilesTabPage);
        this.alternativeTabs.Controls.Add(this.filesTabPage);
        resources.ApplyResources(this.alternativeTabs, "alternativeTabs");
        this.alternativeTabs.Name = "alternativeTabs";
        this.alternativeTabs.SelectedIndex = 0;
        this.alternativeTabs.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.OnSelectingPanel);
        // 
        // ProjectFileBrowser
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.alternativeTabs);
        this.Name = "AudioPanel";
        this.filesTabPage.ResumeLayout(false);
        this.effectsContainer.ResumeLayout(false);
        this.projectFilesTabPage.ResumeLayout(false);
        this.alternativeTabs.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion

    #endregion
}
