/*
 * Writes a project file and a settings file to disk, opens the main window on that project, then
 * checks through private fields that tracks, file thumbnails, undo and the effect editors came up
 * from it. The settings go into the real application data folder before the form is created. The
 * finally block restores or deletes config.xml. It also removes files named after the project id.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HI.Common.Configuration;
using Spaghetti.Effects;
using Spaghetti.Projects;
using Xunit;
using static EditorTestSupport;

/// <summary>
/// The main window, started the way Program.Main starts it.
/// </summary>
[Collection("MainForm")]
public class MainFormTests
{
    [Fact]
    public void AProjectGivenOnTheCommandLineOpensWithItsTracksAndFiles()
    {
        string directory = NewTempDirectory();
        WriteFrames(directory, "circle.ild", 3);
        string path = Path.Combine(directory, "demo.xml");
        // A format string whose two placeholders take the element's start and end times, giving
        // two P1 layers: one from 0 to 1000 ms, one from 500 to 1500 ms.
        string layer = "<Layer type=\"Animation\" instanceName=\"P1\"><Elements><TimedElement xsi:type=\"Animation\" startTime=\"{0}\" endTime=\"{1}\">"
            + "<FrameSource xsi:type=\"IldaSource\" ildaFile=\"circle.ild\" firstFrame=\"0\" lastFrame=\"2\" repeat=\"0\" mode=\"FrameBased\" /></TimedElement></Elements></Layer>";
        // The id mainform-test is the prefix the cleanup in finally matches files on.
        File.WriteAllText(path, "<?xml version=\"1.0\"?><Project xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" id=\"mainform-test\" frameRate=\"30\" version=\"20613\">"
            + "<IldaFileCache><string>circle.ild:3</string></IldaFileCache><Layers>" + string.Format(layer, 0, 1000) + string.Format(layer, 500, 1500) + "</Layers></Project>");

        // The form reads config.xml from the settings folder: one projector there lets the
        // project's P1 be mapped without asking. What was there is put back afterwards.
        string configPath = Path.Combine(AppDataPaths.DataFolder, "config.xml");
        // null records that no config.xml existed before, so the cleanup deletes the file instead
        // of restoring it.
        byte[] saved = File.Exists(configPath) ? File.ReadAllBytes(configPath) : null;
        SpaghettiConfiguration configuration = SpaghettiConfiguration.Load(configPath);
        configuration.ProjectorConfigs = new[] { new ProjectorConfiguration { Name = "Stage" } };
        // ILDAPath is pointed at the same temp folder that holds the project and circle.ild.
        configuration.ILDAPath = directory;
        // As on a first start, no window bounds have been saved yet.
        configuration.WindowPosition = Rectangle.Empty;
        // Saved before MainForm is constructed, so the form sees these values.
        configuration.Save();
        try
        {
            // The form is disposed at the end of this using block, before the finally block cleans
            // up the files.
            using (MainForm form = new MainForm(path))
            {
                // The window title carries the name taken from demo.xml.
                Assert.Contains("demo", form.Text);
                Project project = Field<Project>(form, "mProject");
                List<TrackControl> tracks = Field<List<TrackControl>>(Field<ShowOptions>(form, "mShowControlTablet"), "tracks");
                // One track control per project layer, in layer order; the two layers both named
                // P1 each get their own track.
                Assert.Equal(project.Layers, tracks.Select(track => track.OwnerLayer));
                Assert.Equal(2, tracks.Count);

                ProjectFileBrowser browser = Field<ProjectFileBrowser>(form, "mFileBrowser");
                Control.ControlCollection thumbnails = Field<FlowLayoutPanel>(Field<ThumbnailBrowser>(browser, "projectFilesDisplay"), "flpThumbnails").Controls;
                // The folder's single ILDA file gives exactly one thumbnail, although two elements
                // use it.
                FileNode thumbnail = Assert.IsType<FileNode>(Assert.Single(thumbnails));
                Assert.Equal(Path.Combine(directory, "circle.ild"), thumbnail.IldaFile.SourcePath);
                Assert.Equal(3, thumbnail.IldaFile.StripCount);

                // Undo with nothing done yet changes nothing.
                Call(form, "UndoMenuClick", null, System.EventArgs.Empty);
                // The undo handler, called directly with a null sender, left both tracks in place.
                Assert.Equal(2, tracks.Count);

                // Selecting any effect finds its editor among those the form creates.
                foreach (System.Type type in typeof(Effect).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Effect)) && !t.IsAbstract))
                    Assert.NotNull(Call(form, "FindEffectEditor", ((Effect)System.Activator.CreateInstance(type, true)).ConfigPanelType));

                // The designer size is read before Show; with WindowPosition empty, showing the
                // form must not resize it.
                Size designed = form.Size;
                form.Show();
                Assert.Equal(designed, form.Size);
            }
        }
        finally
        {
            // Puts back the earlier config.xml bytes, or deletes the file this test created.
            if (saved != null)
                File.WriteAllBytes(configPath, saved);
            else
                File.Delete(configPath);
            // Removes files in the folder named by the string table whose names start with the
            // project id.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDataPaths.DataFolder, StringTable.dlf(30169)), "mainform-test*"))
                File.Delete(file);
        }
    }
}
