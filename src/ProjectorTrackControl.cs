using System;
using System.IO;
using System.Windows.Forms;
using Spaghetti.Projects;

/// <summary>
/// The track of an animation layer, whose frames go to a projector. Besides elements from other
/// tracks it takes a thumbnail of a project ILDA file: the drop adds an Animation that plays the
/// file's frames once, one per frame step, from the drop time, cut short by the next element or
/// the project's end.
/// </summary>
internal class ProjectorTrackControl : TrackControl
{
    /// <summary>
    /// The project's copy of the dragged thumbnail's file, or null when the data is no thumbnail
    /// or the file is not in the project.
    /// </summary>
    private string ProjectFileName(IDataObject data)
    {
        FileNode node = data.GetData(typeof(FileNode)) as FileNode;
        if (node == null || node.Content == null || node.Content.SourcePath == null)
            return null;
        string fileName = Path.GetFileName(node.Content.SourcePath);
        return HasFile(fileName) ? fileName : null;
    }

    /// <summary>
    /// Looks the name up in the project's file list without counting a use.
    /// </summary>
    private bool HasFile(string fileName)
    {
        foreach (string entry in OwnerLayer.Project.IldaFileCache)
        {
            if (entry.Substring(0, entry.LastIndexOf(':')) == fileName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The end of an animation of frameCount frames dropped at time, or time when no frame fits.
    /// </summary>
    private int AnimationEnd(int time, int frameCount)
    {
        if (OwnerLayer.GetElement(time) != null)
            return time;
        int end = Timing.NormalizeTime(time + (int)Math.Round(frameCount * Timing.frameStep));
        TimedElement after = OwnerLayer.GetElementAfter(time);
        if (after != null)
            end = Math.Min(end, after.StartTime);
        if (OwnerLayer.Project.Duration > 0)
            end = Math.Min(end, OwnerLayer.Project.Duration);
        return end - time < Timing.MinimumDuration ? time : end;
    }

    protected override void OnDragOver(DragEventArgs e)
    {
        string fileName = ProjectFileName(e.Data);
        if (fileName == null)
        {
            base.OnDragOver(e);
            return;
        }
        int time = DropTime(e);
        FileNode node = (FileNode)e.Data.GetData(typeof(FileNode));
        e.Effect = AnimationEnd(time, node.Content.StripCount) > time ? DragDropEffects.Link & e.AllowedEffect : DragDropEffects.None;
    }

    protected override void OnDragDrop(DragEventArgs e)
    {
        string fileName = ProjectFileName(e.Data);
        if (fileName == null)
        {
            base.OnDragDrop(e);
            return;
        }
        Project project = OwnerLayer.Project;
        int time = DropTime(e);
        StripSet ildaFile = project.GetIldaFile(fileName);
        int end = AnimationEnd(time, ildaFile.StripCount);
        Animation animation = new Animation(time, OwnerLayer);
        animation.EndTime = end;
        animation.FrameSource = new IldaSource(ildaFile, project);
        if (end > time && OwnerLayer.AddElement(animation))
        {
            animation.CreateMarkerBitmap();
            project.IsDirty = true;
        }
        else
        {
            // GetIldaFile counted a use that no element makes.
            project.RemoveIldaFileRef(fileName);
            e.Effect = DragDropEffects.None;
        }
        Refresh();
    }
}
