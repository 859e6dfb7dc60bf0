partial class ThumbnailBrowser {
  /// <summary> 
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components = null;
  private System.Windows.Forms.FlowLayoutPanel flpThumbnails;

  protected override void Dispose(bool disposing) {
    if (disposing) {
      // The loader is stopped before the thumbnails it fills are disposed.
      if (mWorkerThread != null) {
        mStopEvent.Set();
        mWorkerThread.Join();
      }
      ClearThumbnails();
    }
    if (disposing && components != null)
      components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    this.flpThumbnails = new System.Windows.Forms.FlowLayoutPanel();
    this.SuspendLayout();
    // 
    // flpThumbnails
    // 
    this.flpThumbnails.AutoSize = true;
    this.flpThumbnails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.flpThumbnails.Dock = System.Windows.Forms.DockStyle.Top;
    this.flpThumbnails.Location = new System.Drawing.Point(0, 0);
    this.flpThumbnails.Name = "flpThumbnails";
    this.flpThumbnails.Size = new System.Drawing.Size(187, 0);
    this.flpThumbnails.TabIndex = 0;
    this.flpThumbnails.MouseClick += new System.Windows.Forms.MouseEventHandler(FlpThumbnails_MouseClick);
    // 
    // ThumbnailBrowser
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.AutoScroll = true;
    this.Controls.Add(this.flpThumbnails);
    this.DoubleBuffered = true;
    this.Name = "ThumbnailBrowser";
    this.Size = new System.Drawing.Size(187, 180);
    this.ResumeLayout(false);
    this.PerformLayout();

  }
}
