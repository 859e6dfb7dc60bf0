using System;
using System.Drawing;
using System.Windows.Forms;
using Spaghetti.Projects;

/// <summary>
/// The track of one layer on the show timeline, and the whole track of a TTL or DMX layer. It
/// paints the layer's elements, finishes the resizes that Timeline previews, and takes elements
/// dragged from a track: a Move drop puts a copy at the drop time and leaves the removal of the
/// original to the dragging track, a Copy drop (Ctrl held) only adds the copy.
/// </summary>
internal class TrackControl : Timeline
{
    private int cursorTime;

    /// <summary>
    /// The show's current time, drawn as a line over the cached track image.
    /// </summary>
    public int CursorTime
    {
        get { return cursorTime; }
        set
        {
            cursorTime = value;
            Invalidate();
        }
    }

    /// <summary>
    /// The text in the track's corner: the projector or device the layer plays on.
    /// </summary>
    protected virtual string Caption
    {
        get { return OwnerLayer.InstanceName; }
    }

    protected int TimeToPixel(int time)
    {
        return Convert.ToInt32((time - ViewStartTime) * ShowOptions.Zoom);
    }

    /// <summary>
    /// The snapped time under a drag's screen position, never before 0.
    /// </summary>
    protected int DropTime(DragEventArgs e)
    {
        return Math.Max(0, Timing.Snap(PixelToTime(PointToClient(new Point(e.X, e.Y)).X)));
    }

    /// <summary>
    /// An element fits a layer of its own kind only.
    /// </summary>
    private bool Fits(TimedElement element)
    {
        switch (OwnerLayer.LayerType)
        {
            case LayerTypes.Animation:
                return element is Animation;
            case LayerTypes.Effect:
                return element is EffectElement;
            case LayerTypes.Ttl:
                return element is TtlElement;
            default:
                return element is DmxElement;
        }
    }

    /// <summary>
    /// The dragged element, found under whichever format its own type was stored as.
    /// </summary>
    private static TimedElement DraggedData(IDataObject data)
    {
        foreach (string format in data.GetFormats())
        {
            TimedElement element = data.GetData(format) as TimedElement;
            if (element != null)
                return element;
        }
        return null;
    }

    /// <summary>
    /// True when [start, end) is free on the layer, not counting ignored.
    /// </summary>
    private bool IsFree(int start, int end, TimedElement ignored)
    {
        foreach (TimedElement element in OwnerLayer.Elements)
        {
            if (element != ignored && element.StartTime < end && start < element.EndTime)
                return false;
        }
        return true;
    }

    protected override void OnDragOver(DragEventArgs e)
    {
        TimedElement element = DraggedData(e.Data);
        e.Effect = DragDropEffects.None;
        if (element != null && Fits(element))
        {
            int time = DropTime(e);
            // Key state 8 is the Ctrl key. A move within the layer may overlap the original,
            // which leaves it, but must go somewhere else.
            DragDropEffects effect = ((e.KeyState & 8) != 0 ? DragDropEffects.Copy : DragDropEffects.Move) & e.AllowedEffect;
            bool withinLayer = effect == DragDropEffects.Move && element.OwnerLayer == OwnerLayer;
            if (IsFree(time, time + element.Duration, withinLayer ? element : null) && !(withinLayer && time == element.StartTime))
                e.Effect = effect;
        }
        base.OnDragOver(e);
    }

    protected override void OnDragDrop(DragEventArgs e)
    {
        TimedElement element = DraggedData(e.Data);
        if (element != null)
        {
            e.Effect = Drop(element, DropTime(e), e.Effect);
            Refresh();
        }
        base.OnDragDrop(e);
    }

    /// <summary>
    /// Puts a copy of element at time and returns the effect to report to the dragging track.
    /// A move within this layer is finished here: the original is taken off first, so the copy
    /// may overlap where it was, and the step is recorded here. Copy is then reported, so the
    /// dragging track removes nothing more.
    /// </summary>
    private DragDropEffects Drop(TimedElement element, int time, DragDropEffects effect)
    {
        if (!Fits(element) || effect == DragDropEffects.None)
            return DragDropEffects.None;

        Layer layer = OwnerLayer;
        if (effect == DragDropEffects.Move && element.OwnerLayer == layer)
        {
            layer.RemoveElement(element.StartTime, false);
            if (layer.AddCopy(element, time) == null)
            {
                layer.AddElement(element);
                return DragDropEffects.None;
            }
            layer.Project.UndoHistory.Push(new MoveElementEdit());
            layer.Project.IsDirty = true;
            return DragDropEffects.Copy;
        }

        if (layer.AddCopy(element, time) == null)
            return DragDropEffects.None;
        layer.Project.IsDirty = true;
        return effect;
    }

    /// <summary>
    /// Finishes a resize on release: the element takes the previewed span, which Timeline has
    /// kept between its neighbours. Any release also ends a pending drag and returns to Move.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (IsResizing && SelectedElement != null)
        {
            SelectedElement.StartTime = PreviewStartTime;
            SelectedElement.EndTime = PreviewEndTime;
            SelectedElement.CreateMarkerBitmap();
            OwnerLayer.Project.IsDirty = true;
            RaiseSelectedElementChanged(new EffectsElementHost(SelectedElement, this));
        }
        IsResizing = false;
        CurrentDragMode = Timeline.DragMode.Move;
        DragBounds = Rectangle.Empty;
        Refresh();
        base.OnMouseUp(e);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        // Timeline builds the menu anew on each right click.
        if (e.Button == MouseButtons.Right)
            ElementContextMenu.MenuItems.Clear();
        base.OnMouseClick(e);
    }

    /// <summary>
    /// Left and Right select the element before or after the selected one; Ctrl+V pastes the
    /// copied element at the current time.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        TimedElement next = null;
        if (e.KeyCode == Keys.Left && SelectedElement != null)
            next = OwnerLayer.GetElementBefore(SelectedElement);
        else if (e.KeyCode == Keys.Right && SelectedElement != null)
            next = OwnerLayer.GetElementAfter(SelectedElement.StartTime);
        else if (e.KeyCode == Keys.V && e.Control && ShowOptions.CopiedElement != null)
        {
            Drop(ShowOptions.CopiedElement, Math.Max(0, Timing.Snap(cursorTime)), DragDropEffects.Copy);
            Refresh();
        }

        if (next != null)
        {
            SelectedElement = next;
            Refresh();
            RaiseSelectedElementChanged(new EffectsElementHost(next, this));
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// The layer is drawn once into CachedBitmap (Refresh drops it), and the cursor is drawn over
    /// it on each paint.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        if (OwnerLayer != null && Width > 0 && Height > 0)
        {
            if (CachedBitmap == null)
            {
                CachedBitmap = new Bitmap(Width, Height);
                using (Graphics graphics = Graphics.FromImage(CachedBitmap))
                    DrawLayer(graphics);
            }
            Bitmap bitmap = CachedBitmap;
            lock (bitmap)
                e.Graphics.DrawImage(bitmap, 0, 0);
            int x = TimeToPixel(cursorTime);
            e.Graphics.DrawLine(Pens.Red, x, 0, x, Height);
        }
        base.OnPaint(e);
    }

    private void DrawLayer(Graphics graphics)
    {
        graphics.Clear(BackColor);
        string caption = Caption;
        if (caption != null)
            graphics.DrawString(caption, Font, Brushes.DimGray, 2, 2);

        foreach (TimedElement element in OwnerLayer.Elements)
        {
            Rectangle bounds = ElementBounds(element.StartTime, element.EndTime);
            if (bounds.Right < 0 || bounds.Left > Width)
                continue;
            if (!element.DrawMarker(graphics, bounds))
                graphics.FillRectangle(Brushes.DarkSlateGray, bounds);
            if (element == SelectedElement)
            {
                using (Pen pen = new Pen(Color.Yellow, 2))
                    graphics.DrawRectangle(pen, bounds);
            }
        }

        if (IsResizing && SelectedElement != null)
        {
            using (Pen pen = new Pen(Color.White))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                graphics.DrawRectangle(pen, ElementBounds(PreviewStartTime, PreviewEndTime));
            }
        }
        graphics.DrawLine(Pens.Gray, 0, Height - 1, Width, Height - 1);
    }

    private Rectangle ElementBounds(int startTime, int endTime)
    {
        int left = TimeToPixel(startTime);
        int right = TimeToPixel(endTime);
        return new Rectangle(left, 3, Math.Max(1, right - left - 1), Height - 7);
    }
}
