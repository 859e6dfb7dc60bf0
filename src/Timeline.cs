/// <summary>
/// An abstract WinForms control that draws one layer's timed elements along a horizontal time axis.
/// It lets the user select, drag-and-drop, resize, copy or delete those elements, and change the
/// layer's projector and source layers through a right-click menu. OnMouseDown picks the element
/// under the cursor and sets CurrentDragMode: within 1–2 pixels of an edge it is a resize,
/// otherwise a move guarded by a drag rectangle. OnMouseMove then starts drag-and-drop, updates the
/// snapped and clamped resize preview, or only sets the cursor. Adding layers and opening projector
/// settings are left to the host through events. OwnerLayer must be set before mouse input, because
/// every mouse handler dereferences ActiveLayer.
/// </summary>
internal abstract class Timeline : System.Windows.Forms.Control {
    /// <summary>
    /// Set only by OnMouseDown when the press lands on an element, so a press on empty space keeps
    /// the previous mode; it starts as Move, the first enum member.
    /// </summary>
    protected Timeline.DragMode CurrentDragMode;
    /// <summary>
    /// Element hit by the last mouse down, or null; the resize branch of OnMouseMove reads its
    /// StartTime and EndTime.
    /// </summary>
    protected Spaghetti.Projects.TimedElement SelectedElement;
    /// <summary>
    /// Copy of SelectedElement taken when drag-and-drop starts, so the original can be removed from
    /// this layer if the drop reports a move.
    /// </summary>
    protected Spaghetti.Projects.TimedElement DraggedElement;
    /// <summary>
    /// Time shown at pixel x = 0; PixelToTime and the edge-pixel formulas both measure from it.
    /// </summary>
    protected int ViewStartTime;
    protected Spaghetti.Projects.Layer ActiveLayer;
    /// <summary>
    /// Proposed start and end times while resizing, always passed through Timing.Snap; OnMouseDown
    /// resets them to the element's current bounds.
    /// </summary>
    protected int PreviewStartTime;
    protected int PreviewEndTime;
    /// <summary>
    /// True while OnMouseMove is producing a resize preview; cleared by each mouse down that lands
    /// on an element.
    /// </summary>
    protected bool IsResizing;
    /// <summary>
    /// Disposed and set to null by Refresh and OnResize so the next paint rebuilds it.
    /// </summary>
    protected System.Drawing.Bitmap CachedBitmap;

    /// <summary>
    /// Raised with the layer type chosen in the "add layer" submenu; the handler is expected to
    /// create the layer.
    /// </summary>
    public event System.EventHandler<LayerTypeEventArgs> LayerTypeRequested;

    public event System.EventHandler<EffectsElementHost> SelectedElementChanged;

    public event System.EventHandler LayersChanged;

    public event System.EventHandler ProjectorRequested;

    public event System.EventHandler SourceLayerRequested;

    /// <summary>
    /// Non-empty only between a move-mode mouse down and the moment the cursor leaves it; Empty
    /// means no drag is pending.
    /// </summary>
    protected System.Drawing.Rectangle DragBounds = System.Drawing.Rectangle.Empty;
    /// <summary>
    /// One menu instance reused; OnMouseClick clears and rebuilds its items on every right click.
    /// </summary>
    protected System.Windows.Forms.ContextMenu ElementContextMenu = new System.Windows.Forms.ContextMenu();

    public Timeline() {
        // Selectable lets Focus() in OnMouseDown succeed, so arrow keys reach this control;
        // ResizeRedraw repaints the whole control on every size change.
        this.AllowDrop = true;
        this.BackColor = System.Drawing.Color.LightSteelBlue;
        this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, true);
        this.SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
        this.DoubleBuffered = true;
    }

    /// <summary>
    /// Left and Right are reported as input keys so they reach this control's key handling instead
    /// of moving focus; every other key keeps the base behaviour.
    /// </summary>
    protected override bool IsInputKey(System.Windows.Forms.Keys keyData) {
        System.Windows.Forms.Keys keys = keyData;
        if (keys != System.Windows.Forms.Keys.Left
            && keys != System.Windows.Forms.Keys.Right) {
            return base.IsInputKey(keyData);
        }
        return true;
    }

    /// <summary>
    /// Dropping the cached bitmap before repainting forces the next paint to redraw from the
    /// layer's current data.
    /// </summary>
    public override void Refresh() {
        System.Drawing.Bitmap bitmap = this.CachedBitmap;
        if (bitmap != null) {
            this.CachedBitmap.Dispose();
            this.CachedBitmap = null;
        }
        base.Refresh();
    }

    /// <summary>
    /// The item's Tag is the element's start time, set in OnMouseClick, and serves as the key for
    /// RemoveElement. The selection is then cleared and listeners receive a host with a null
    /// element.
    /// </summary>
    private void DeleteElementMenuClicked(object sender, System.EventArgs e) {
        Spaghetti.Projects.Layer layer = this.ActiveLayer;
        int tag = (int)(sender as System.Windows.Forms.MenuItem).Tag;
        bool flag = false;
        layer.RemoveElement(tag, flag);
        this.SelectedElement = null;
        this.Refresh();
        this.RaiseSelectedElementChanged(new EffectsElementHost(null, this));
    }

    private void CopyElementMenuClicked(object sender, System.EventArgs e) {
        // The Tag here is the element itself, stored in a static slot on ShowOptions so another
        // timeline can paste it.
        ShowOptions.CopiedElement = ((sender as System.Windows.Forms.MenuItem).Tag as Spaghetti.Projects.TimedElement);
    }

    protected virtual void RaiseSelectedElementChanged(EffectsElementHost e) {
        if (this.SelectedElementChanged != null) {
            this.SelectedElementChanged(this, e);
        }
    }

    /// <summary>
    /// Three branches: a pending drag checks whether to start drag-and-drop, a resize mode updates
    /// the preview, and otherwise only the hover cursor is set.
    /// </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
        if (this.DragBounds != System.Drawing.Rectangle.Empty) {
            if (!this.DragBounds.Contains(e.X, e.Y)) {
                this.DragBounds = System.Drawing.Rectangle.Empty;
                this.DraggedElement = this.SelectedElement;
                // DoDragDrop blocks until the drop finishes and returns the effect the drop target
                // chose.
                System.Windows.Forms.DragDropEffects dragDropEffects = this.DoDragDrop(this.DraggedElement, System.Windows.Forms.DragDropEffects.Copy | System.Windows.Forms.DragDropEffects.Move);
                // Only a Move result removes the original, looked up by its start time, and
                // records an undo entry; Copy or None leave this layer untouched.
                if (dragDropEffects == System.Windows.Forms.DragDropEffects.Move) {
                    this.ActiveLayer.RemoveElement(this.DraggedElement.StartTime, false);
                    this.ActiveLayer.Project.UndoHistory.Push(new MoveElementEdit());
                    this.Refresh();
                }
            }
        } else if (this.CurrentDragMode != Timeline.DragMode.Move) {
            // Runs while CurrentDragMode holds ResizeStart or ResizeEnd from the last mouse down.
            this.IsResizing = true;
            int dragTime = this.PixelToTime(e.X);
            dragTime = Timing.Snap(dragTime);
            if (this.CurrentDragMode == Timeline.DragMode.ResizeEnd) {
                // The end may not reach the start: with start 1000, dragging to 900 gives 1000
                // plus the rounded MinimumDuration. Shrinking between start and end is taken as
                // is.
                if (dragTime <= this.SelectedElement.StartTime) {
                    dragTime = this.SelectedElement.StartTime + (int)System.Math.Round(Timing.MinimumDuration);
                } else if (dragTime > this.SelectedElement.EndTime) {
                    Spaghetti.Projects.TimedElement elementAfter = this.ActiveLayer.GetElementAfter(this.SelectedElement.StartTime);
                    int nextStart = (elementAfter == null) ? this.ActiveLayer.Project.Duration : elementAfter.StartTime;
                    if (dragTime > nextStart) {
                        dragTime = nextStart;
                    }
                }
                this.PreviewStartTime = this.SelectedElement.StartTime;
                this.PreviewEndTime = Timing.Snap(dragTime);
            } else {
                // Mirror of the end case: the start stays MinimumDuration before the end, and
                // moving earlier is capped at the previous element's end, or 0 if none.
                if (dragTime >= this.SelectedElement.EndTime) {
                    dragTime = this.SelectedElement.EndTime - (int)System.Math.Round(Timing.MinimumDuration);
                } else if (dragTime < this.SelectedElement.StartTime) {
                    Spaghetti.Projects.TimedElement elementBefore = this.ActiveLayer.GetElementBefore(this.SelectedElement);
                    int previousEnd = (elementBefore == null) ? 0 : elementBefore.EndTime;
                    if (dragTime < previousEnd) {
                        dragTime = previousEnd;
                    }
                }
                this.PreviewStartTime = Timing.Snap(dragTime);
                this.PreviewEndTime = this.SelectedElement.EndTime;
            }
            this.Refresh();
        } else {
            // No drag in progress: the cursor becomes SizeWE when it is over either edge zone of
            // the element under it.
            int time = this.PixelToTime(e.X);
            Spaghetti.Projects.TimedElement element = this.ActiveLayer.GetElement(time);
            if (element != null) {
                // Edge pixels are (time − ViewStartTime) × Zoom. Example: ViewStartTime 500,
                // StartTime 1000, Zoom 0.1 gives x = 50.
                int startX = System.Convert.ToInt32((double)(element.StartTime - this.ViewStartTime) * ShowOptions.Zoom);
                int endX = System.Convert.ToInt32((double)(element.EndTime - this.ViewStartTime) * ShowOptions.Zoom);
                // Elements narrower than 4 px get a 1 px edge zone instead of 2, so the two zones
                // do not cover the whole element.
                int tolerance = (endX - startX < 4) ? 1 : 2;
                if (e.X - startX <= tolerance || endX - e.X <= tolerance) {
                    this.Cursor = System.Windows.Forms.Cursors.SizeWE;
                } else {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            } else {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        base.OnMouseMove(e);
    }

    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
        // A press on empty space leaves element null, so CurrentDragMode and DragBounds keep their
        // earlier values.
        int time = this.PixelToTime(e.X);
        Spaghetti.Projects.TimedElement element = this.ActiveLayer.GetElement(time);
        if (element != null) {
            this.IsResizing = false;
            int startX = System.Convert.ToInt32((double)(element.StartTime - this.ViewStartTime) * ShowOptions.Zoom);
            int endX = System.Convert.ToInt32((double)(element.EndTime - this.ViewStartTime) * ShowOptions.Zoom);
            int tolerance = (endX - startX < 4) ? 1 : 2;
            // The start edge is tested first, so on a tiny element where both zones match,
            // ResizeStart wins.
            if (e.X - startX <= tolerance) {
                this.CurrentDragMode = Timeline.DragMode.ResizeStart;
            } else if (endX - e.X <= tolerance) {
                this.CurrentDragMode = Timeline.DragMode.ResizeEnd;
            } else {
                this.CurrentDragMode = Timeline.DragMode.Move;
                // The rectangle is the system drag size centred on the press point; OnMouseMove
                // starts drag-and-drop only once the cursor leaves it.
                System.Drawing.Size dragSize = System.Windows.Forms.SystemInformation.DragSize;
                this.DragBounds = new System.Drawing.Rectangle(new System.Drawing.Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
            }
        }
        if (element != this.SelectedElement) {
            this.SelectedElement = element;
            // For a resize, the preview starts at the element's current bounds so the first
            // OnMouseMove clamps from there.
            if (this.CurrentDragMode != Timeline.DragMode.Move) {
                this.PreviewStartTime = this.SelectedElement.StartTime;
                this.PreviewEndTime = this.SelectedElement.EndTime;
            }
            this.Refresh();
        }
        // Raised on every press, even when the selection did not change.
        this.RaiseSelectedElementChanged(new EffectsElementHost(this.SelectedElement, this));
        this.Focus();
        base.OnMouseDown(e);
    }

    protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e) {
        // Only right clicks build and show the menu; the menu is rebuilt from scratch each time to
        // reflect the current layer and element.
        if (e.Button == System.Windows.Forms.MouseButtons.Right) {
            int time = this.PixelToTime(e.X);
            Spaghetti.Projects.TimedElement element = this.ActiveLayer.GetElement(time);
            this.ElementContextMenu.MenuItems.Clear();
            if (element != null) {
                // The copy item's Tag is the element and the delete item's Tag is its start time;
                // the two handlers cast Tag accordingly.
                this.ElementContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text026 + StringTable.Get(28582) + element.Name, new System.EventHandler(this.CopyElementMenuClicked)) {
                    Tag = element
                });
                this.ElementContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text029 + StringTable.Get(28582) + element.Name, new System.EventHandler(this.DeleteElementMenuClicked)) {
                    Tag = element.StartTime
                });
                this.ElementContextMenu.MenuItems.Add(StringTable.Get(28580));
            }
            System.Windows.Forms.MenuItem addLayerMenu = new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text005);
            this.ElementContextMenu.MenuItems.Add(addLayerMenu);
            addLayerMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text002, new System.EventHandler(this.AddAnimationLayerMenuClicked)));
            addLayerMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text010, new System.EventHandler(this.AddTtlLayerMenuClicked)));
            addLayerMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text003, new System.EventHandler(this.AddDmxLayerMenuClicked)));
            addLayerMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text004, new System.EventHandler(this.AddEffectLayerMenuClicked)));
            // Offered only when the project has more than one layer.
            if (this.ActiveLayer.Project.Layers.Length > 1) {
                this.ElementContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text034, new System.EventHandler(this.AddSourceLayerMenuClicked)));
            }
            // Projector items appear only for these two subclasses. The current InstanceName is
            // shown checked, and a final item with a null Tag asks for a new name.
            if (this is ProjectorTrackControl || this is SourceTrackControl) {
                System.Windows.Forms.MenuItem projectorMenu = new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text016);
                this.ElementContextMenu.MenuItems.Add(projectorMenu);
                string[] projectorNames = this.ActiveLayer.Project.ProjectorNames;
                for (int i = 0; i < projectorNames.Length; i++) {
                    System.Windows.Forms.MenuItem projectorItem = new System.Windows.Forms.MenuItem(projectorNames[i], new System.EventHandler(this.ProjectorMenuClicked));
                    projectorItem.Tag = projectorNames[i];
                    if (projectorNames[i] == this.ActiveLayer.InstanceName) {
                        projectorItem.Checked = true;
                    }
                    projectorMenu.MenuItems.Add(projectorItem);
                }
                System.Windows.Forms.MenuItem newProjectorItem = new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text063 + StringTable.Get(28586), new System.EventHandler(this.ProjectorMenuClicked));
                newProjectorItem.Tag = null;
                projectorMenu.MenuItems.Add(newProjectorItem);
                this.ElementContextMenu.MenuItems.Add(new System.Windows.Forms.MenuItem(Spaghetti.Properties.Resources.Text044, new System.EventHandler(this.ProjectorSettingsMenuClicked)));
            }
            // Only source tracks list candidate sources: other animation layers, and effect layers
            // that do not already depend on this layer. Layers of other types are skipped. Items
            // are checked when already among this layer's sources.
            if (this is SourceTrackControl) {
                System.Windows.Forms.MenuItem sourcesMenu = new System.Windows.Forms.MenuItem(StringTable.Get(28590));
                this.ElementContextMenu.MenuItems.Add(sourcesMenu);
                Spaghetti.Projects.Layer[] layers = this.ActiveLayer.Project.Layers;
                System.Collections.Generic.List<Spaghetti.Projects.Layer> currentSources = new System.Collections.Generic.List<Spaghetti.Projects.Layer>(this.ActiveLayer.SourceLayers);
                for (int j = 0; j < layers.Length; j++) {
                    Spaghetti.Projects.LayerTypes layerType = layers[j].LayerType;
                    string text;
                    if (layerType == Spaghetti.Projects.LayerTypes.Animation) {
                        if (layers[j] == this.ActiveLayer) {
                            continue;
                        }
                        // TypeIndex is shown one-based.
                        text = string.Format(StringTable.Get(28637), layers[j].TypeIndex + 1);
                    } else if (layerType == Spaghetti.Projects.LayerTypes.Effect) {
                        if (layers[j] == this.ActiveLayer || !this.IsIndependentOf(layers[j].SourceLayers, this.ActiveLayer)) {
                            continue;
                        }
                        text = string.Format(StringTable.Get(28608), layers[j].TypeIndex + 1);
                    } else {
                        continue;
                    }
                    System.Windows.Forms.MenuItem sourceItem = new System.Windows.Forms.MenuItem(text, new System.EventHandler(this.SourceLayerMenuClicked));
                    sourceItem.Tag = layers[j];
                    if (currentSources.Contains(layers[j])) {
                        sourceItem.Checked = true;
                    }
                    sourcesMenu.MenuItems.Add(sourceItem);
                }
            }
            this.ElementContextMenu.Show(this, e.Location);
        }
        base.OnMouseClick(e);
    }

    /// <summary>
    /// Depth-first search through the source graph; returns false when target is reachable.
    /// Example: effect E has sources [A] and A has sources [this], so E is not independent. With no
    /// visited set, it terminates only if the graph has no cycles.
    /// </summary>
    private bool IsIndependentOf(Spaghetti.Projects.Layer[] layers, Spaghetti.Projects.Layer target) {
        for (int i = 0; i < layers.Length; i++) {
            Spaghetti.Projects.Layer layer = layers[i];
            if (layer == target || !this.IsIndependentOf(layer.SourceLayers, target)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checked still reflects the state when the menu was built: an unchecked item adds the layer
    /// and a checked one removes it. The chosen layer is marked IsSource either way.
    /// </summary>
    private void SourceLayerMenuClicked(object sender, System.EventArgs e) {
        System.Windows.Forms.MenuItem menuItem = (System.Windows.Forms.MenuItem)sender;
        Spaghetti.Projects.Layer layer = (Spaghetti.Projects.Layer)menuItem.Tag;
        layer.IsSource = true;
        // SourceLayers is replaced with a new array rather than modified in place;
        // UpdateSourceFlags then recomputes the flags across the project.
        System.Collections.Generic.List<Spaghetti.Projects.Layer> list = new System.Collections.Generic.List<Spaghetti.Projects.Layer>(this.ActiveLayer.SourceLayers);
        if (!menuItem.Checked) {
            if (!list.Contains(layer)) {
                list.Add(layer);
                this.ActiveLayer.SourceLayers = list.ToArray();
            }
        } else if (list.Contains(layer)) {
            list.Remove(layer);
            this.ActiveLayer.SourceLayers = list.ToArray();
        }
        this.ActiveLayer.Project.UpdateSourceFlags();
    }

    private void AddSourceLayerMenuClicked(object sender, System.EventArgs e) {
        if (this.SourceLayerRequested != null) {
            this.SourceLayerRequested(this, System.EventArgs.Empty);
        }
    }

    private void ProjectorMenuClicked(object sender, System.EventArgs e) {
        // A non-null Tag is an existing projector name. Null opens a dialog that receives the
        // existing names; on cancel the name stays but the refresh and event still run.
        object tag = (sender as System.Windows.Forms.Menu).Tag;
        if (tag != null) {
            this.ActiveLayer.InstanceName = (string)(sender as System.Windows.Forms.MenuItem).Tag;
        } else {
            using (NameEntryDialog dialog = new NameEntryDialog(this.ActiveLayer.Project.ProjectorNames, false)) {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    this.ActiveLayer.InstanceName = dialog.EnteredName;
                }
            }
        }
        this.Refresh();
        this.RaiseLayersChanged();
    }

    protected void RaiseLayersChanged() {
        if (this.LayersChanged != null) {
            this.LayersChanged(this, System.EventArgs.Empty);
        }
    }

    private void ProjectorSettingsMenuClicked(object sender, System.EventArgs e) {
        if (this.ProjectorRequested != null) {
            this.ProjectorRequested(this, System.EventArgs.Empty);
        }
    }

    private void AddAnimationLayerMenuClicked(object sender, System.EventArgs e) {
        if (this.LayerTypeRequested != null) {
            this.LayerTypeRequested(this, new LayerTypeEventArgs(Spaghetti.Projects.LayerTypes.Animation));
        }
    }

    private void AddEffectLayerMenuClicked(object sender, System.EventArgs e) {
        if (this.LayerTypeRequested != null) {
            this.LayerTypeRequested(this, new LayerTypeEventArgs(Spaghetti.Projects.LayerTypes.Effect));
        }
    }

    private void AddTtlLayerMenuClicked(object sender, System.EventArgs e) {
        if (this.LayerTypeRequested != null) {
            this.LayerTypeRequested(this, new LayerTypeEventArgs(Spaghetti.Projects.LayerTypes.Ttl));
        }
    }

    private void AddDmxLayerMenuClicked(object sender, System.EventArgs e) {
        if (this.LayerTypeRequested != null) {
            this.LayerTypeRequested(this, new LayerTypeEventArgs(Spaghetti.Projects.LayerTypes.Dmx));
        }
    }

    [System.ComponentModel.Browsable(false)]
    public Spaghetti.Projects.Layer OwnerLayer {
        get => this.ActiveLayer;
        // Subscribing here makes element redraws in the layer repaint this control.
        set {
            this.ActiveLayer = value;
            this.ActiveLayer.ElementRedrawn += new System.EventHandler(this.ActiveLayerElementRedrawn);
        }
    }

    /// <summary>
    /// ElementRedrawn may arrive off the UI thread; BeginInvoke re-enters this method on the UI
    /// thread, which then refreshes.
    /// </summary>
    private void ActiveLayerElementRedrawn(object sender, System.EventArgs e) {
        if (this.InvokeRequired) {
            System.EventHandler method = new System.EventHandler(this.ActiveLayerElementRedrawn);
            this.BeginInvoke(method, new object[]
            {
                sender,
                e
            });
            return;
        }
        this.Refresh();
    }

    [System.ComponentModel.Browsable(false)]
    public int ViewStart {
        // Write-only: setting it scrolls the view and repaints at once.
        set {
            this.ViewStartTime = value;
            this.Refresh();
        }
    }

    protected override void OnResize(System.EventArgs e) {
        // The cached bitmap no longer matches the new size, so it is disposed under a lock on the
        // bitmap object.
        System.Drawing.Bitmap bitmap = this.CachedBitmap;
        if (bitmap != null) {
            lock (bitmap) {
                this.CachedBitmap.Dispose();
                this.CachedBitmap = null;
            }
        }
        base.OnResize(e);
    }

    public void ClearSelection() {
        this.SelectedElement = null;
        this.Refresh();
    }

    /// <summary>
    /// Inverse of the edge formula, truncated toward zero. Example: ViewStartTime 500, Zoom 0.1, x
    /// = 55 gives 500 + 550 = 1050.
    /// </summary>
    protected int PixelToTime(int x) => this.ViewStartTime + (int)(x / ShowOptions.Zoom);

    private void InitializeComponent() {
        this.SuspendLayout();
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Move drags the whole element via drag-and-drop; ResizeStart and ResizeEnd change one edge
    /// through the preview times.
    /// </summary>
    protected enum DragMode {
        Move,
        ResizeStart,
        ResizeEnd
    }
}
