/*
 * Shows file thumbnails in a flow panel and fills them from disk on a background thread. LoadFiles
 * stops any running loader through the shared stop event and adds a placeholder node per sorted
 * path. It then hands those nodes to FillThumbnailMetadata, which loads each file and removes the
 * failed ones back on the UI thread. AddThumbnails adds nodes for strip sets already in memory.
 * Node mouse handlers raise the click events and start a link drag.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

internal partial class ThumbnailBrowser : UserControl {
  private FileNode mDraggedThumb;
  private Point mMouseDownLocation; //- the mouse location when the thumbnail's MouseDown event has fired
  private Thread mWorkerThread;
  private bool mDragEnabled = true;
  /// <summary>
  /// Set to ask the loader to stop. LoadFiles resets it after the join, because a loader that had
  /// already finished never consumed the signal.
  /// </summary>
  private AutoResetEvent mStopEvent = new AutoResetEvent(false);
  public event EventHandler Clicked;
  public event MouseEventHandler ThumbnailClicked;

  public ThumbnailBrowser() {
    InitializeComponent();
  }
  [Description("Specifies whether the thumbnails can be dragged/dropped or not.")]
  public bool DragEnabled {
    get { return mDragEnabled; }
    set { mDragEnabled = value; }
  }
  public void ClearThumbnails() {
    // The nodes are copied out first so each can still be disposed after Clear empties the
    // collection.
    Control[] lItems = new Control[flpThumbnails.Controls.Count];
    flpThumbnails.Controls.CopyTo(lItems, 0);
    flpThumbnails.SuspendLayout();
    flpThumbnails.Controls.Clear();
    flpThumbnails.ResumeLayout();
    foreach (var lItem in lItems)
      lItem.Dispose();
  }
  public void LoadFiles(string[] fileNames) {
    // The old loader is stopped and joined first, so two workers never fill nodes at once. The
    // join waits at most for the file being loaded.
    if (mWorkerThread != null) {
      mStopEvent.Set();
      mWorkerThread.Join();
      mStopEvent.Reset();
    }
    List<string> sortedFileNames = new List<string>(fileNames);
    // Ordinal, case-insensitive order, for example "b.ild", "A.ild" becomes "A.ild", "b.ild".
    sortedFileNames.Sort(StringComparer.OrdinalIgnoreCase);
    // The worker loads only the thumbnails added here, from this list, so the collection may
    // change on the UI thread meanwhile.
    List<FileNode> lNewItems = new List<FileNode>();
    flpThumbnails.SuspendLayout();
    for (int i = 0; i < sortedFileNames.Count; i++) {
      FileNode lItem = new FileNode();
      lItem.Loading = true;
      // The worker loads each file from this lowercased path; RemoveThumbnail finds it by name.
      lItem.Tag = sortedFileNames[i].ToLower();
      lItem.Name = sortedFileNames[i];
      lItem.Height =lItem.Width = 50;
      lItem.MouseDown += Thumbnail_MouseDown;
      lItem.MouseUp += Thumbnail_MouseUp;
      lItem.MouseMove += Thumbnail_MouseMove;
      lItem.MouseClick += Thumbnail_MouseClick;

      flpThumbnails.Controls.Add(lItem);
      lNewItems.Add(lItem);
    }

    flpThumbnails.ResumeLayout();
    // A background thread does not keep the process alive on exit.
    mWorkerThread = new Thread(FillThumbnailMetadata) { IsBackground = true };
    mWorkerThread.Start(lNewItems);
  }
  private void Thumbnail_MouseClick(object sender, MouseEventArgs e) {
    if (ThumbnailClicked != null)
      ThumbnailClicked(sender, e);
  }
  protected override void OnMouseClick(MouseEventArgs e) {
    flpThumbnails.Select();

    if(Clicked != null)
      Clicked(null, e);

    base.OnMouseClick(e);
  }
  private void FlpThumbnails_MouseClick(object sender, MouseEventArgs e) {
    flpThumbnails.Select();

    if(Clicked == null)
      return;

    Clicked(null, e);
  }
  public void AddThumbnails(StripSet[] ildaFiles) {
    flpThumbnails.SuspendLayout();
    for (int i = 0; i < ildaFiles.Length; i++) {
      FileNode lItem = new FileNode();
      lItem.Width = lItem.Height = 50;
      lItem.MouseDown += Thumbnail_MouseDown;
      lItem.MouseUp += Thumbnail_MouseUp;
      lItem.MouseMove += Thumbnail_MouseMove;
      lItem.MouseClick += Thumbnail_MouseClick;

      flpThumbnails.Controls.Add(lItem);

      lItem.IldaFile = ildaFiles[i];
      lItem.Name = ildaFiles[i].SourcePath;
    }
    flpThumbnails.ResumeLayout();
  }
  public void RemoveThumbnail(string fileName) {
    // The string indexer matches the key against each control's Name and yields null when none
    // matches, so unknown names are ignored.
    Control lItem = flpThumbnails.Controls[fileName.ToLower()];
    if(lItem != null) {
      flpThumbnails.Controls.Remove(lItem);
      lItem.Dispose();
    }
  }
  private void Thumbnail_MouseDown(object sender, MouseEventArgs e) {
    // Remembers the node as a drag candidate until MouseUp or until a drag starts.
    mDraggedThumb = (FileNode)sender;

    if(Clicked != null)
      Clicked.Invoke(sender, e);

    mMouseDownLocation = e.Location;
  }
  private void Thumbnail_MouseUp(object sender, MouseEventArgs e) {
    mDraggedThumb = null;
  }
  private void Thumbnail_MouseMove(object sender, MouseEventArgs e) {
    if(!mDragEnabled)
      return;

    var lThumb = mDraggedThumb;
    if(lThumb == null)
      return;

    // For example, a press at (10,10) and a move to (12,10) gives an offset of (2,0), which starts
    // a drag. A move to (11,11) does not.
    var lNewOffset = e.Location - new Size(mMouseDownLocation);
    var lOff = lNewOffset;
    if (lOff.X > 1 || lOff.X < -1 || lOff.Y > 1 || lOff.Y < -1) {

      (sender as Control).DoDragDrop(mDraggedThumb, DragDropEffects.Link);

      // Cleared so that one press starts only one drag.
      mDraggedThumb = null;
    }
  }
  private void FillThumbnailMetadata(object nodes) {
    List<Control> lControlsToRemove = new List<Control>();

    foreach (FileNode node in (List<FileNode>)nodes) {
      // WaitOne(0) polls without blocking. A signal ends the loop and, being auto-reset, is
      // consumed.
      if (mStopEvent.WaitOne(0))
        break;  // thread was asked to die
      StripSet ildaFile;
      try {
        // A file that fails to load leaves its node with a null strip set and queues it for
        // removal.
        ildaFile = StripSet.LoadStrips((string)node.Tag);
      } catch {
        ildaFile = null;
        lControlsToRemove.Add(node);
      }

      node.Loading = false;
      node.IldaFile = ildaFile;
    }

    // The controls belong to the UI thread, so they are removed there once this browser has a
    // window to reach it through.
    MethodInvoker lRemove = delegate {
      foreach (var item in lControlsToRemove) {
        flpThumbnails.Controls.Remove(item);
        item.Dispose();
      }
    };
    // Without a handle, BeginInvoke would throw, so the removal then runs directly on this thread.
    if (IsHandleCreated)
      BeginInvoke(lRemove);
    else
      lRemove();
  }
}
