/*
 * These tests drive the project file browser, the thumbnail browser, the folder and directory
 * trees, FileNode frame stepping and drawing, and MapRenderControl route stepping. Each writes
 * small ILDA files into a fresh temporary folder with the EditorTestSupport helpers. Private
 * handlers are called by name through Call and private controls are read through Field. Several
 * tests wire events by hand to play the main form's part, such as registering a copied file with a
 * Project.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static EditorTestSupport;

/// <summary>
/// The file browser, the ILDA frame viewer and the preview's route stepping.
/// </summary>
[Collection("Editors")]
public class EditorFileTests
{
    [Fact]
    public void ImportedFileIsCopiedIntoTheProjectListedAndRemoved()
    {
        string source = NewTempDirectory();
        string project = NewTempDirectory();
        // Two frames are written, which later shows up as the frame count in the project's cache
        // entry and in the thumbnail's StripCount.
        WriteFrames(source, "show.ild", 2);

        using (ProjectFileBrowser browser = new ProjectFileBrowser())
        {
            // The project points the browser at its folder, and answers a copy as MainForm does.
            Spaghetti.Projects.Project owner = new Spaghetti.Projects.Project(30) { FileName = Path.Combine(project, "p.xml") };
            owner.FileWriter = browser;
            List<string> copied = new List<string>();
            // The handler records each copied path and registers it with the project, so both the
            // event and the project's reaction can be checked.
            browser.FileCopied += (s, e) => { copied.Add(e.FilePath); owner.AddIldaFile(e.FilePath); };
            // Removal is answered by file name only, which is how RemoveItem finds the thumbnail.
            browser.FileRemoveRequested += (s, e) => browser.RemoveItem(Path.GetFileName(e.FilePath));

            // A folder is picked, its file is selected and "copy into the project" is chosen.
            Call(browser, "OnDirectoryPathChanged", browser, new PathEventArgs(source));
            FolderTreeView tree = Field<FolderTreeView>(browser, "folderTreeView");
            tree.SelectedNode = tree.Nodes[0];
            // The menu item is built only to carry the tree in its Tag, standing in for the
            // context menu the user would click.
            Call(browser, "OnImportFile", new MenuItem { Tag = tree }, EventArgs.Empty);

            string target = Path.Combine(project, "show.ild");
            Assert.Equal(new[] { target }, copied);
            Assert.True(File.Exists(target));
            // The cache entry pairs the file name with its frame count: show.ild with the 2 frames
            // written above.
            Assert.Equal(new[] { "show.ild:2" }, owner.IldaFileCache);
            // The thumbnails sit two private fields deep, in the browser's project display and
            // then its flow panel.
            Control.ControlCollection thumbnails = Field<FlowLayoutPanel>(Field<ThumbnailBrowser>(browser, "projectFilesDisplay"), "flpThumbnails").Controls;
            FileNode thumbnail = Assert.IsType<FileNode>(Assert.Single(thumbnails));
            Assert.Equal(2, thumbnail.IldaFile.StripCount);

            // Its remove menu asks the project to drop it, and the thumbnail goes.
            Call(browser, "OnRemoveFile", new MenuItem { Tag = thumbnail }, EventArgs.Empty);
            Assert.Empty(thumbnails);
        }
    }

    [Fact]
    public void LoadedThumbnailsJoinTheAddedOnesAndAreRemovedByName()
    {
        string folder = NewTempDirectory();
        string added = WriteFrames(folder, "added.ild", 1);
        string loaded = WriteFrames(folder, "loaded.ild", 1);
        // The browser is placed on a shown form so it has a window handle before the background
        // loading starts.
        using (Form form = new Form())
        {
            ThumbnailBrowser browser = new ThumbnailBrowser();
            form.Controls.Add(browser);
            form.Show();
            // AddThumbnails takes already loaded strips, so this thumbnail is present at once.
            browser.AddThumbnails(new[] { StripSet.LoadStrips(added) });
            // The second path is never written, so its file is missing when the loader reaches it.
            browser.LoadFiles(new[] { loaded, Path.Combine(folder, "missing.ild") });

            // The loader fills the new thumbnails and drops the one whose file is missing; the
            // added one stays.
            Control.ControlCollection thumbnails = Field<FlowLayoutPanel>(browser, "flpThumbnails").Controls;
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            // LoadFiles finishes later, so the test pumps the message loop every 10 ms until two
            // thumbnails are present or 5 seconds have passed; on timeout it falls through to the
            // assertion, which then fails.
            while (thumbnails.Count != 2 && clock.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // The added thumbnail comes first and the loaded one second, with no entry for the
            // missing file.
            Assert.Equal(new[] { "added.ild", "loaded.ild" }, thumbnails.Cast<FileNode>().Select(t => Path.GetFileName(t.IldaFile.SourcePath)));

            // RemoveThumbnail takes the full source path, unlike RemoveItem above, which takes a
            // file name.
            browser.RemoveThumbnail(loaded);
            Assert.Equal(added, Assert.IsType<FileNode>(Assert.Single(thumbnails)).IldaFile.SourcePath);
        }
    }

    [Fact]
    public void FileFromTheProjectFolderIsNotCopiedAgain()
    {
        string project = NewTempDirectory();
        WriteFrames(project, "show.ild", 1);

        using (ProjectFileBrowser browser = new ProjectFileBrowser())
        {
            // RootPath is the very folder the file sits in, so importing it should find it already
            // in the project and raise no FileCopied.
            browser.RootPath = project;
            bool copied = false;
            browser.FileCopied += (s, e) => copied = true;
            Call(browser, "OnDirectoryPathChanged", browser, new PathEventArgs(project));
            FolderTreeView tree = Field<FolderTreeView>(browser, "folderTreeView");
            tree.SelectedNode = tree.Nodes[0];
            Call(browser, "OnImportFile", new MenuItem { Tag = tree }, EventArgs.Empty);
            Assert.False(copied);
        }
    }

    [Fact]
    public void AFolderThatIsGoneListsNothing()
    {
        string gone = NewTempDirectory();
        // The folder is created and then deleted, which gives a real path that no longer exists.
        Directory.Delete(gone);
        using (ProjectFileBrowser browser = new ProjectFileBrowser())
        {
            Call(browser, "OnDirectoryPathChanged", browser, new PathEventArgs(gone));
            Assert.Equal(0, Field<FolderTreeView>(browser, "folderTreeView").Nodes.Count);
        }
    }

    [Fact]
    public void FolderTreeListsFilesSortedAndOpensTheSelectedOne()
    {
        using (FolderTreeView tree = new FolderTreeView())
        {
            // The paths go in as b then A; the nodes come out as A.ild then b.ild and show only
            // the file name.
            tree.AddFiles(new[] { "/x/b.ild", "/x/A.ild" });
            Assert.Equal(new[] { "A.ild", "b.ild" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text });
            Assert.Null(tree.SelectedPath);

            tree.SelectedNode = tree.Nodes[1];
            // SelectedPath returns the full path of the selected node, not the text it shows.
            Assert.Equal("/x/b.ild", tree.SelectedPath);
            tree.ClearSelection();
            Assert.Null(tree.SelectedPath);
            tree.ClearFiles();
            Assert.Equal(0, tree.Nodes.Count);
        }
    }

    [Fact]
    public void DirectoryBrowserFindsAFolderOutsideTheDesktopFromItsDrive()
    {
        string folder = NewTempDirectory();
        using (DirectoryBrowser browser = new DirectoryBrowser())
        {
            // Setting CurrentPath should select the tree node whose DirectoryInfo tag names this
            // temporary folder.
            browser.CurrentPath = folder;
            TreeNode selected = Field<DirectoryTreeView>(browser, "treeView").SelectedNode;
            Assert.Equal(folder, ((DirectoryInfo)selected.Tag).FullName);
        }
    }

    /// <summary>
    /// Exposes the key handling a user reaches with the arrow keys.
    /// </summary>
    private class SteppedFileNode : FileNode
    {
        /// <summary>
        /// OnKeyDown is protected, so this subclass raises it the way a key press would.
        /// </summary>
        public void Press(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
    }

    [Fact]
    public void FileNodeStepsThroughTheFramesAndReportsEachStep()
    {
        string directory = NewTempDirectory();
        // Three frames give indexes 0 to 2.
        StripSet file = StripSet.LoadFile(WriteFrames(directory, "steps.ild", 3));

        using (SteppedFileNode node = new SteppedFileNode())
        {
            node.IldaFile = file;
            int changes = 0;
            node.IldaFrameChanged += (s, e) => changes++;

            // Without AllowEditing the keys do nothing; setting the frame from code reports nothing.
            node.Press(Keys.Right);
            node.SelectedIldaFrameIndex = 1;
            Assert.Equal(0, changes);

            node.AllowEditing = true;
            // From index 1, Right moves to 2 and reports the first change.
            node.Press(Keys.Right);
            Assert.Equal(2, node.SelectedIldaFrameIndex);
            // The last frame is the end: a further step neither moves nor reports.
            node.Press(Keys.Right);
            // Home returns to 0 and reports the second change; the Right on the last frame added
            // none, so the total is 2.
            node.Press(Keys.Home);
            Assert.Equal(0, node.SelectedIldaFrameIndex);
            Assert.Equal(2, changes);
        }
    }

    [Fact]
    public void FileNodeDrawsTheSelectedFrameWithYUpward()
    {
        string directory = NewTempDirectory();
        string path = Path.Combine(directory, "cross.ild");
        // Frame 1 is a red line along the upper quarter, frame 2 a green one along the lower.
        WriteIlda(path,
            new (short, short, Color)[] { (-30000, 16384, Color.Black), (30000, 16384, Color.Red) },
            new (short, short, Color)[] { (-30000, -16384, Color.Black), (30000, -16384, Color.Lime) });

        // The 101-pixel size puts the centre on pixel 50, and the border is off so it covers none
        // of the pixels checked.
        using (FileNode node = new FileNode { Size = new Size(101, 101), ShowBorder = false })
        using (Bitmap bitmap = new Bitmap(101, 101))
        {
            node.IldaFile = StripSet.LoadFile(path);
            // Index 1 selects the second frame, the green line at y = -16384.
            node.SelectedIldaFrameIndex = 1;
            node.DrawToBitmap(bitmap, new Rectangle(0, 0, 101, 101));

            // With Y drawn upward, -16384 is half the full scale below the centre, so the green
            // line lands on row 50 + 25 = 75; row 25 stays black because the red frame is not
            // drawn.
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(50, 25).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), bitmap.GetPixel(50, 75).ToArgb());
        }
    }

    [Fact]
    public void PreviewStepsThroughItsRouteAndWrapsAround()
    {
        string directory = NewTempDirectory();
        ColorStrip[] frames = StripSet.LoadFile(WriteFrames(directory, "route.ild", 3)).Strips;

        using (MapRenderControl preview = new MapRenderControl())
        {
            List<ColorStrip> shown = new List<ColorStrip>();
            // Each RouteChanged carries the strip now shown, so the list records the order of
            // display.
            preview.RouteChanged += (s, e) => shown.Add(e.Device);
            // Assigning the route shows its first strip, which is the first entry in the list
            // before any click.
            preview.Route = frames;
            Assert.Equal(3, preview.Route.Length);

            ToolStripButton next = Field<ToolStripButton>(preview, "nextButton");
            ToolStripButton previous = Field<ToolStripButton>(preview, "previousButton");
            next.PerformClick();
            next.PerformClick();
            next.PerformClick();
            previous.PerformClick();

            // Traced: the route starts at 0, next gives 1 and then 2, a third next wraps to 0, and
            // previous wraps back to 2.
            Assert.Equal(new[] { frames[0], frames[1], frames[2], frames[0], frames[2] }, shown);

            // A file that is not ILDA, picked next, leaves the preview blank (as MainForm shows it).
            string bad = Path.Combine(directory, "bad.ild");
            File.WriteAllText(bad, "not ilda");
            // StripSet.LoadFile gives no strips for a file that is not ILDA, so the route becomes
            // empty.
            preview.Route = StripSet.LoadFile(bad).Strips;
            preview.Playing = true;
            Assert.Empty(preview.Route);
            // With an empty route, setting Playing leaves the play timer off.
            Assert.False(Field<Timer>(preview, "playTimer").Enabled);
        }
    }
}
