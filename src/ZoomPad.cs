/*
 * A square control for choosing a view window over a fixed data range of -98304 to 98304 on each
 * axis. It draws the window as a red frame over a white reference square that is one third of the
 * pad. SetView places the frame from a data point and per-axis zooms, and DataCenter, ZoomX and
 * ZoomY read it back; at zoom 1 the frame matches the reference square. A mouse press picks a drag
 * mode from where it lands on the frame, moves then resize or shift the frame and raise Moved, and
 * release ends the drag and raises Released. Pixel and data coordinates differ by the scale 196608
 * / pad size, and data Y grows upward while pixel Y grows downward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Frame edges are not stored: wherever needed they are rebuilt from frameCenter plus a half-size
/// of zoom * pad / 6 on each axis.
/// </summary>
class ZoomPad : Control
{
    /// <summary>
    /// Names the frame edges a drag changes; the corner values make OnMouseMove run both the
    /// matching vertical and horizontal resize steps, and Move shifts the frame without resizing
    /// it.
    /// </summary>
    private enum DragMode
    {
        None = 0,
        ResizeTop,
        ResizeBottom,
        ResizeLeft,
        ResizeRight,
        ResizeTopLeft,
        ResizeTopRight,
        ResizeBottomLeft,
        ResizeBottomRight,
        Move,
    }
    /// <summary>
    /// Control size rounded down to an even number, so center sits exactly at half of it.
    /// </summary>
    private int padHeight, padWidth;
    /// <summary>
    /// Frame size relative to the reference square on each axis; both start at 0, so the frame has
    /// no size until SetView supplies zooms.
    /// </summary>
    private float zoomX, zoomY;
    private DragMode dragMode;
    /// <summary>
    /// Distance from the press point to frameCenter, captured on a Move press so the frame keeps
    /// its place under the cursor instead of jumping.
    /// </summary>
    private SizeF dragOffset;
    private Point center;
    /// <summary>
    /// frameCenter is the frame's middle in pixels. viewPoint is the data point last passed to
    /// SetView and is written nowhere else, so a resize places the frame back at that point rather
    /// than where a drag left it.
    /// </summary>
    private PointF frameCenter, viewPoint;

    /// <summary>
    /// Raised on each mouse move while a drag is active, after the frame has been updated and
    /// repainted.
    /// </summary>
    public event EventHandler Moved;

    /// <summary>
    /// Raised once when the press that started a drag is released.
    /// </summary>
    public event EventHandler Released;

    public ZoomPad()
    {
        this.DoubleBuffered = true;
        this.BackColor = Color.Black;
        // SetView returns early while either pad side is still zero.
        this.UpdateMetrics();
        this.dragMode = DragMode.None;
    }

    private void UpdateMetrics()
    {
        int widthRemainder;
        int heightRemainder;
        // Example: a width of 301 gives halfWidth 150 and remainder 1, so padWidth becomes 300 and
        // center.X 150.
        int halfWidth = Math.DivRem(this.Width, 2, out widthRemainder);
        int halfHeight = Math.DivRem(this.Height, 2, out heightRemainder);
        if (widthRemainder != 0)
        {
            this.padWidth = this.Width - 1;
        }
        else
        {
            this.padWidth = this.Width;
        }
        if (heightRemainder != 0)
        {
            this.padHeight = this.Height - 1;
        }
        else
        {
            this.padHeight = this.Height;
        }
        this.center = new Point(halfWidth, halfHeight);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        // Keeps the pad square by copying Height into Width; assigning a different Width raises
        // this handler again with equal sides, so the first pass returns before metrics or the
        // base event are touched.
        if (this.Width != this.Height)
        {
            this.Width = this.Height;
            return;
        }
        else
        {
            this.UpdateMetrics();
            // Rebuilds the frame position from viewPoint for the new pad size. Example: padWidth
            // 300 gives 655.36 data units per pixel, so viewPoint.X 0 maps to 98304 / 655.36 =
            // 150, the middle.
            this.frameCenter = new PointF((this.viewPoint.X + 98304f) / (196608f / this.padWidth), (98304f - this.viewPoint.Y) / (196608f / this.padHeight));
        }
        base.OnSizeChanged(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Top-left of the white reference square, which is one third of the pad and centered on
        // it.
        float x = this.center.X - this.padWidth / 6f;
        float y = this.center.Y - this.padHeight / 6f;
        using (Pen gridPen = new Pen(Color.White))
        {
            e.Graphics.DrawRectangle(gridPen, x, y, this.padWidth / 3f, this.padHeight / 3f);
        }

        using (Pen framePen = new Pen(Color.Red))
        {
            e.Graphics.DrawRectangle(framePen, (float)(this.frameCenter.X - this.padWidth * this.zoomX / 6), (float)(this.frameCenter.Y - this.padHeight * this.zoomY / 6), this.padWidth * this.zoomX / 3, this.padHeight * this.zoomY / 3);
        }

        using (SolidBrush brush = new SolidBrush(Color.FromArgb(128, Color.LightGreen)))
        {
            // Shows the frame's offset from the pad center in pixels, with Y flipped so up is
            // positive; the next line shows both zooms as percentages.
            TextRenderer.DrawText(e.Graphics, string.Format(StringTable.dlf(19954), Math.Round(this.frameCenter.X - this.center.X), Math.Round(this.center.Y - this.frameCenter.Y)), this.Font, new Point(0, this.padHeight - 15), Color.FromArgb(128, Color.LightGreen));
            TextRenderer.DrawText(e.Graphics, string.Format(StringTable.dlf(19966), this.zoomX * 100, this.zoomY * 100), this.Font, new Point(0, 3), Color.FromArgb(128, Color.LightGreen));
        }
        base.OnPaint(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        float left = (float)(this.frameCenter.X - this.zoomX * this.padWidth / 6);
        float right = (float)(this.frameCenter.X + this.zoomX * this.padWidth / 6);
        float top = (float)(this.frameCenter.Y - this.zoomY * this.padHeight / 6);
        float bottom = (float)(this.frameCenter.Y + this.zoomY * this.padHeight / 6);
        // With no drag only the cursor changes: a band 4 pixels either side of each edge picks a
        // resize cursor, testing the left and right bands with their corners first, then top, then
        // bottom, then the interior inset by 4 pixels for a move cursor. Elsewhere the cursor is
        // left as it is.
        if (this.dragMode == DragMode.None)
        {
            if (e.X > (float)(left - 4) && e.X < (float)(left + 4))
            {
                if (e.Y > (float)(top - 4) && e.Y < (float)(top + 4))
                {
                    Cursor.Current = Cursors.SizeNWSE;
                }
                else if (e.Y > (float)(bottom - 4) && e.Y < (float)(bottom + 4))
                {
                    Cursor.Current = Cursors.SizeNESW;
                }
                else
                {
                    Cursor.Current = Cursors.SizeWE;
                }
            }
            else if (e.X > (float)(right - 4) && e.X < (float)(right + 4))
            {
                if (e.Y > (float)(top - 4) && e.Y < (float)(top + 4))
                {
                    Cursor.Current = Cursors.SizeNESW;
                }
                else if (e.Y > (float)(bottom - 4) && e.Y < (float)(bottom + 4))
                {
                    Cursor.Current = Cursors.SizeNWSE;
                }
                else
                {
                    Cursor.Current = Cursors.SizeWE;
                }
            }
            else if (e.Y > (float)(top - 4) && e.Y < (float)(top + 4) && e.X > (float)(left + 4) && e.X < (float)(right - 4))
            {
                Cursor.Current = Cursors.SizeNS;
            }
            else if (e.Y > (float)(bottom - 4) && e.Y < (float)(bottom + 4))
            {
                Cursor.Current = Cursors.SizeNS;
            }
            else if (e.X >= (float)(left + 4) && e.X <= (float)(right - 4) && e.Y >= (float)(top + 4) && e.Y < (float)(bottom - 4) && e.X > (float)(left + 4) && e.X < (float)(right - 4))
            {
                Cursor.Current = Cursors.SizeAll;
            }
            // Hovering neither repaints nor raises Moved.
            base.OnMouseMove(e);
            return;
        }
        else if (dragMode == DragMode.ResizeTop || dragMode == DragMode.ResizeTopLeft || dragMode == DragMode.ResizeTopRight)
        {
            // Resizing keeps the frame symmetric about frameCenter. The dragged edge is kept at
            // least 2 pixels from the center and inside the pad, the opposite edge is mirrored,
            // and if the mirror would leave the pad it is clamped and the dragged edge is mirrored
            // back.
            top = e.Y;
            if (top > (float)(this.frameCenter.Y - 2))
            {
                top = (float)(this.frameCenter.Y - 2);
            }
            if (top < 0)
            {
                top = 0;
            }
            bottom = (float)(this.frameCenter.Y * 2 - top);
            if (bottom > (float)(this.padHeight - 1))
            {
                bottom = (float)(this.padHeight - 1);
                top = (float)(this.frameCenter.Y * 2 - bottom);
            }
            // Example: padHeight 300, frameCenter.Y 150 and the cursor at Y 100 give top 100,
            // bottom 200 and zoomY = 100 * 3 / 300 = 1.
            zoomY = (bottom - top) * 3 / this.padHeight;
        }

        // These checks are separate ifs rather than an else chain, so a corner mode passes through
        // both its vertical and its horizontal block.
        if (dragMode == DragMode.ResizeBottom || dragMode == DragMode.ResizeBottomLeft || dragMode == DragMode.ResizeBottomRight)
        {
            bottom = e.Y;
            if (bottom > (float)(this.padHeight - 1))
            {
                bottom = (float)(this.padHeight - 1);
            }
            if (bottom < (float)(this.frameCenter.Y + 2))
            {
                bottom = (float)(this.frameCenter.Y + 2);
            }
            top = (float)(this.frameCenter.Y * 2 - bottom);
            if (top < 0)
            {
                top = 0;
                bottom = (float)(this.frameCenter.Y * 2 - top);
            }
            zoomY = (bottom - top) * 3 / this.padHeight;
        }

        if (dragMode == DragMode.ResizeLeft || dragMode == DragMode.ResizeTopLeft || dragMode == DragMode.ResizeBottomLeft)
        {
            left = e.X;
            if (left > (float)(this.frameCenter.X - 2))
            {
                left = (float)(this.frameCenter.X - 2);
            }
            if (left < 0)
            {
                left = 0;
            }
            right = (float)(this.frameCenter.X * 2 - left);
            if (right > (float)(this.padWidth - 1))
            {
                right = (float)(this.padWidth - 1);
                left = (float)(this.frameCenter.X * 2 - right);
            }
            zoomX = (right - left) * 3 / this.padWidth;
        }

        if (dragMode == DragMode.ResizeRight || dragMode == DragMode.ResizeTopRight || dragMode == DragMode.ResizeBottomRight)
        {
            right = e.X;
            if (right > (float)(this.padWidth - 1))
            {
                right = (float)(this.padWidth - 1);
            }
            if (right < (float)(this.frameCenter.X + 2))
            {
                right = (float)(this.frameCenter.X + 2);
            }
            left = (float)(this.frameCenter.X * 2 - right);
            if (left < 0)
            {
                left = 0;
                right = (float)(this.frameCenter.X * 2 - left);
            }
            zoomX = (right - left) * 3 / this.padWidth;
        }

        if (dragMode == DragMode.Move)
        {
            // Moving keeps both zooms and shifts the center by the press offset, then pulls it
            // back so every edge stays within 0 to pad - 1; the half-sizes are truncated to whole
            // pixels here.
            this.frameCenter.X = e.X - this.dragOffset.Width;
            this.frameCenter.Y = e.Y - this.dragOffset.Height;
            left = (float)(this.frameCenter.X - this.zoomX * this.padWidth / 6);
            right = (float)(this.frameCenter.X + this.zoomX * this.padWidth / 6);
            top = (float)(this.frameCenter.Y - this.zoomY * this.padHeight / 6);
            bottom = (float)(this.frameCenter.Y + this.zoomY * this.padHeight / 6);
            if (top < 0)
            {
                this.frameCenter.Y = (int)(this.zoomY * this.padHeight / 6);
            }
            if (bottom > this.padHeight - 1)
            {
                this.frameCenter.Y = this.padHeight - 1 - (int)(this.zoomY * this.padHeight / 6);
            }
            if (left < 0)
            {
                this.frameCenter.X = (int)(this.zoomX * this.padWidth / 6);
            }
            // When the frame is wider than the pad, both horizontal checks fire and this later one
            // sets the final X; the vertical pair behaves the same way.
            if (right > this.padWidth - 1)
            {
                this.frameCenter.X = this.padWidth - 1 - (int)(this.zoomX * this.padWidth / 6);
            }
        }
        // Repaints before raising Moved, so handlers that read DataCenter, ZoomX or ZoomY see the
        // updated frame.
        this.Refresh();
        if (this.Moved != null)
        {
            this.Moved(this, e);
        }
        base.OnMouseMove(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        float left = (float)(this.frameCenter.X - this.zoomX * this.padWidth / 6);
        float right = (float)(this.frameCenter.X + this.zoomX * this.padWidth / 6);
        float top = (float)(this.frameCenter.Y - this.zoomY * this.padHeight / 6);
        float bottom = (float)(this.frameCenter.Y + this.zoomY * this.padHeight / 6);
        // Picks the drag mode from 4-pixel bands around the frame edges, testing the left and
        // right bands with their corners first, then top and bottom; the button pressed is not
        // checked.
        if (e.X > (float)(left - 4) && e.X < (float)(left + 4))
        {
            if (e.Y > (float)(top - 4) && e.Y < (float)(top + 4))
            {
                dragMode = DragMode.ResizeTopLeft;
            }
            else if (e.Y > (float)(bottom - 4) && e.Y < (float)(bottom + 4))
            {
                dragMode = DragMode.ResizeBottomLeft;
            }
            else
            {
                dragMode = DragMode.ResizeLeft;
            }
        }
        else if (e.X > (float)(right - 4) && e.X < (float)(right + 4))
        {
            if (e.Y > (float)(top - 4) && e.Y < (float)(top + 4))
            {
                dragMode = DragMode.ResizeTopRight;
            }
            else if (e.Y > (float)(bottom - 4) && e.Y < (float)(bottom + 4))
            {
                dragMode = DragMode.ResizeBottomRight;
            }
            else
            {
                dragMode = DragMode.ResizeRight;
            }
        }
        else if (e.Y > (float)(top - 4) && e.Y < (float)(top + 4))
        {
            dragMode = DragMode.ResizeTop;
        }
        else if (e.Y > (float)(bottom - 4) && e.Y < (float)(bottom + 4))
        {
            dragMode = DragMode.ResizeBottom;
        }
        else if (e.X >= (float)(left + 4) && e.X <= (float)(right - 4) && e.Y >= (float)(top + 4) && e.Y < (float)(bottom - 4))
        {
            dragMode = DragMode.Move;
            this.dragOffset = new SizeF(e.X - this.frameCenter.X, e.Y - this.frameCenter.Y);
        }
        else
        {
            // A press outside every band and outside the interior starts no drag, so later moves
            // only update the cursor.
            dragMode = DragMode.None;
        }
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        // Released fires only when a drag was in progress, and the mode then returns to None.
        if (dragMode != DragMode.None)
        {
            this.dragMode = DragMode.None;
            if (this.Released != null)
            {
                this.Released(this, e);
            }
        }
        base.OnMouseUp(e);
    }

    /// <summary>
    /// Stores the zooms and the data point. The frame position is computed only once the pad has a
    /// size; until then OnSizeChanged computes it later from viewPoint.
    /// </summary>
    public void SetView(PointF point, float zoomX, float zoomY)
    {
        this.zoomX = zoomX;
        this.zoomY = zoomY;
        this.viewPoint = point;
        if (this.padHeight == 0 || this.padWidth == 0)
        {
            return;
        }
        // Y is flipped, so data Y 98304 maps to pixel 0 at the top.
        this.frameCenter = new PointF((point.X + 98304f) / (196608f / this.padWidth), (98304f - point.Y) / (196608f / this.padHeight));
        this.Refresh();
    }

    public PointF DataCenter
    {
        get
        {
            // Inverse of the SetView mapping. Example: padWidth 300 and frameCenter.X 150 give 150
            // * 655.36 - 98304 = 0.
            float x = (this.frameCenter.X) * (196608f / this.padWidth) - 98304f;
            // Example: padHeight 300 and frameCenter.Y 75 give -75 * 655.36 + 98304 = 49152.
            float y = -(this.frameCenter.Y) * (196608f / this.padHeight) + 98304f;
            return new PointF(x, y);
        }
    }

    /// <summary>
    /// Current vertical zoom, as set by SetView or changed by a resizing drag.
    /// </summary>
    public float ZoomY
    {
        get
        {
            return this.zoomY;
        }
    }

    /// <summary>
    /// Horizontal counterpart of ZoomY.
    /// </summary>
    public float ZoomX
    {
        get
        {
            return this.zoomX;
        }
    }
}
