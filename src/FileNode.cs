using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Shows one frame of an ILDA file, drawn into the largest square that fits, with Y growing
/// upward. Lit segments take the colour of their end point; a segment ending on a black point is
/// blanked. With AllowEditing the user steps through the frames with the wheel or the arrow keys,
/// and with AllowDrop a thumbnail dropped on it replaces the file; both raise IldaFrameChanged.
/// Setting the file or the frame from code raises nothing.
/// </summary>
internal class FileNode : Control
{
    /// <summary>
    /// Height of the colour bar under the frame, in pixels.
    /// </summary>
    private const int ColorBarHeight = 6;

    private StripSet ildaFile;
    private int selectedIldaFrameIndex;
    private int scrollOffset;
    private int highlightedPoint = -1;
    private bool loading;
    private bool allowEditing;
    private bool showAxes;
    private bool showBlankedLines;
    private bool showBorder = true;
    private bool showColorBar;
    private bool showFrameNumber;
    private bool showGrid;
    private bool showPoints;

    /// <summary>
    /// Raised when the user changes the shown frame or drops another file on the control.
    /// </summary>
    public event EventHandler IldaFrameChanged;

    public FileNode()
    {
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
            | ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable, true);
        BackColor = Color.Black;
    }

    #region Properties

    /// <summary>
    /// The file whose frames are shown, or null.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public StripSet IldaFile
    {
        get { return ildaFile; }
        set
        {
            ildaFile = value;
            Redraw();
        }
    }

    /// <summary>
    /// The shown file, as the file browser and the preview read it.
    /// </summary>
    [Browsable(false)]
    public StripSet Content
    {
        get { return ildaFile; }
    }

    /// <summary>
    /// Zero-based index of the shown frame; an index outside the file shows an empty frame.
    /// </summary>
    public int SelectedIldaFrameIndex
    {
        get { return selectedIldaFrameIndex; }
        set
        {
            selectedIldaFrameIndex = Math.Max(0, value);
            Redraw();
        }
    }

    /// <summary>
    /// Index of the first point shown in the colour bar, which has one pixel column per point.
    /// </summary>
    public int ScrollOffset
    {
        get { return scrollOffset; }
        set
        {
            scrollOffset = Math.Max(0, value);
            Redraw();
        }
    }

    /// <summary>
    /// Index of the point that is ringed while points are shown; -1 for none.
    /// </summary>
    public int HighlightedPoint
    {
        get { return highlightedPoint; }
        set
        {
            highlightedPoint = value;
            Redraw();
        }
    }

    /// <summary>
    /// True while the file is still being read; the frame area is then drawn grey.
    /// </summary>
    public bool Loading
    {
        get { return loading; }
        set
        {
            loading = value;
            Redraw();
        }
    }

    /// <summary>
    /// Lets the user step through the frames with the wheel and the arrow, Home and End keys.
    /// </summary>
    public bool AllowEditing
    {
        get { return allowEditing; }
        set { allowEditing = value; }
    }

    public bool ShowAxes
    {
        get { return showAxes; }
        set { showAxes = value; Redraw(); }
    }

    public bool ShowBlankedLines
    {
        get { return showBlankedLines; }
        set { showBlankedLines = value; Redraw(); }
    }

    public bool ShowBorder
    {
        get { return showBorder; }
        set { showBorder = value; Redraw(); }
    }

    public bool ShowColorBar
    {
        get { return showColorBar; }
        set { showColorBar = value; Redraw(); }
    }

    public bool ShowFrameNumber
    {
        get { return showFrameNumber; }
        set { showFrameNumber = value; Redraw(); }
    }

    public bool ShowGrid
    {
        get { return showGrid; }
        set { showGrid = value; Redraw(); }
    }

    public bool ShowPoints
    {
        get { return showPoints; }
        set { showPoints = value; Redraw(); }
    }

    #endregion

    /// <summary>
    /// The shown frame, or null when there is no file or the index lies outside it.
    /// </summary>
    private ColorStrip CurrentFrame
    {
        get
        {
            StripSet file = ildaFile;
            if (file == null || file.Strips == null)
                return null;
            if (selectedIldaFrameIndex >= file.Strips.Length)
                return null;
            return file.Strips[selectedIldaFrameIndex];
        }
    }

    /// <summary>
    /// The thumbnail loader sets the file and Loading from its own thread, so the repaint is
    /// moved to the thread that owns the window.
    /// </summary>
    private void Redraw()
    {
        if (InvokeRequired)
        {
            try
            {
                BeginInvoke(new MethodInvoker(Invalidate));
            }
            catch (InvalidOperationException)
            {
                // The window is being destroyed; nothing is left to repaint.
            }
            return;
        }
        Invalidate();
    }

    #region Frame stepping and dropping

    /// <summary>
    /// Moves to the given frame, kept inside the file, and raises IldaFrameChanged if it moved.
    /// </summary>
    private void StepTo(int index)
    {
        if (ildaFile == null || ildaFile.StripCount == 0)
            return;

        index = Math.Max(0, Math.Min(ildaFile.StripCount - 1, index));
        if (index == selectedIldaFrameIndex)
            return;

        SelectedIldaFrameIndex = index;
        OnIldaFrameChanged();
    }

    protected virtual void OnIldaFrameChanged()
    {
        if (IldaFrameChanged != null)
            IldaFrameChanged(this, EventArgs.Empty);
    }

    protected override bool IsInputKey(Keys keyData)
    {
        switch (keyData)
        {
            case Keys.Left:
            case Keys.Right:
            case Keys.Up:
            case Keys.Down:
                return allowEditing;
        }
        return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (allowEditing)
        {
            switch (e.KeyCode)
            {
                case Keys.Right:
                case Keys.Down:
                case Keys.PageDown:
                    StepTo(selectedIldaFrameIndex + 1);
                    e.Handled = true;
                    break;
                case Keys.Left:
                case Keys.Up:
                case Keys.PageUp:
                    StepTo(selectedIldaFrameIndex - 1);
                    e.Handled = true;
                    break;
                case Keys.Home:
                    StepTo(0);
                    e.Handled = true;
                    break;
                case Keys.End:
                    StepTo(int.MaxValue);
                    e.Handled = true;
                    break;
            }
        }
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Turning the wheel towards the user moves one frame on, away from the user one frame back.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
        if (allowEditing && e.Delta != 0)
            StepTo(selectedIldaFrameIndex + (e.Delta < 0 ? 1 : -1));
        base.OnMouseWheel(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // The wheel and keys reach only the focused control.
        if (allowEditing)
            Focus();
        base.OnMouseDown(e);
    }

    protected override void OnDragEnter(DragEventArgs e)
    {
        FileNode source = e.Data.GetData(typeof(FileNode)) as FileNode;
        // The thumbnails offer their drag as a link only.
        if (source != null && source != this && source.IldaFile != null && !source.Loading)
            e.Effect = DragDropEffects.Link;
        else
            e.Effect = DragDropEffects.None;
        base.OnDragEnter(e);
    }

    /// <summary>
    /// The dropped thumbnail's file replaces the shown one, starting at its first frame.
    /// </summary>
    protected override void OnDragDrop(DragEventArgs e)
    {
        base.OnDragDrop(e);
        FileNode source = e.Data.GetData(typeof(FileNode)) as FileNode;
        if (source == null || source == this || source.IldaFile == null || source.Loading)
            return;

        ildaFile = source.IldaFile;
        selectedIldaFrameIndex = 0;
        Redraw();
        OnIldaFrameChanged();
    }

    #endregion

    #region Painting

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        g.Clear(BackColor);

        int barHeight = showColorBar ? ColorBarHeight + 1 : 0;
        int side = Math.Min(ClientSize.Width, ClientSize.Height - barHeight);
        if (side > 0)
        {
            Rectangle square = new Rectangle((ClientSize.Width - side) / 2, (ClientSize.Height - barHeight - side) / 2, side, side);
            DrawFrameArea(g, square);
            if (showColorBar)
                DrawColorBar(g, new Rectangle(square.Left, square.Bottom + 1, square.Width, ColorBarHeight));
        }

        if (showBorder)
        {
            using (Pen pen = new Pen(Color.Gray))
                g.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
        base.OnPaint(e);
    }

    private void DrawFrameArea(Graphics g, Rectangle square)
    {
        if (loading)
        {
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(48, 48, 48)))
                g.FillRectangle(brush, square);
            return;
        }

        g.FillRectangle(Brushes.Black, square);

        if (showGrid)
        {
            using (Pen pen = new Pen(Color.FromArgb(40, 40, 40)))
            {
                for (int i = 1; i < 8; i++)
                {
                    int offset = square.Width * i / 8;
                    g.DrawLine(pen, square.Left + offset, square.Top, square.Left + offset, square.Bottom - 1);
                    g.DrawLine(pen, square.Left, square.Top + offset, square.Right - 1, square.Top + offset);
                }
            }
        }

        if (showAxes)
        {
            using (Pen pen = new Pen(Color.FromArgb(96, 96, 96)))
            {
                int middle = square.Width / 2;
                g.DrawLine(pen, square.Left + middle, square.Top, square.Left + middle, square.Bottom - 1);
                g.DrawLine(pen, square.Left, square.Top + middle, square.Right - 1, square.Top + middle);
            }
        }

        ColorStrip frame = CurrentFrame;
        ColoredPoint[] points = frame == null ? null : frame.Points;
        if (points != null && points.Length > 0)
        {
            DrawLines(g, square, points);
            if (showPoints)
                DrawPoints(g, square, points);
        }

        if (showFrameNumber && ildaFile != null)
        {
            TextRenderer.DrawText(g, string.Format("{0}/{1}", selectedIldaFrameIndex + 1, ildaFile.StripCount), Font,
                new Point(square.Left + 2, square.Top + 2), Color.FromArgb(160, Color.LightGreen));
        }
    }

    /// <summary>
    /// Maps an ILDA point onto the square: -32768..32767 spans the full side and Y is flipped, so
    /// (0,0) lands in the middle and positive Y above it.
    /// </summary>
    private static PointF ToScreen(Rectangle square, ColoredPoint point)
    {
        float scale = (square.Width - 1) / 65535f;
        return new PointF(square.Left + (point.X + 32768) * scale, square.Top + (32767 - point.Y) * scale);
    }

    private static bool IsBlanked(Color color)
    {
        return color.R == 0 && color.G == 0 && color.B == 0;
    }

    private void DrawLines(Graphics g, Rectangle square, ColoredPoint[] points)
    {
        using (Pen blankPen = new Pen(Color.FromArgb(90, 90, 90)))
        {
            blankPen.DashStyle = DashStyle.Dot;
            PointF previous = ToScreen(square, points[0]);
            for (int i = 1; i < points.Length; i++)
            {
                PointF current = ToScreen(square, points[i]);
                Color color = points[i].Tint;
                if (!IsBlanked(color))
                {
                    using (Pen pen = new Pen(color))
                    {
                        // A lit segment of zero length would draw nothing as a line.
                        if (previous == current)
                            g.DrawRectangle(pen, current.X, current.Y, 1, 1);
                        else
                            g.DrawLine(pen, previous, current);
                    }
                }
                else if (showBlankedLines && previous != current)
                {
                    g.DrawLine(blankPen, previous, current);
                }
                previous = current;
            }
        }
    }

    private void DrawPoints(Graphics g, Rectangle square, ColoredPoint[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            Color color = points[i].Tint;
            // Blanked points are shown only together with the blanked lines.
            if (IsBlanked(color))
            {
                if (!showBlankedLines)
                    continue;
                color = Color.Gray;
            }
            PointF p = ToScreen(square, points[i]);
            using (SolidBrush brush = new SolidBrush(color))
                g.FillRectangle(brush, p.X - 1, p.Y - 1, 3, 3);
        }

        if (highlightedPoint >= 0 && highlightedPoint < points.Length)
        {
            PointF p = ToScreen(square, points[highlightedPoint]);
            g.DrawEllipse(Pens.White, p.X - 4, p.Y - 4, 8, 8);
        }
    }

    /// <summary>
    /// One pixel column per point from ScrollOffset on, in the point's colour; blanked points are
    /// black.
    /// </summary>
    private void DrawColorBar(Graphics g, Rectangle bar)
    {
        g.FillRectangle(Brushes.Black, bar);
        ColorStrip frame = loading ? null : CurrentFrame;
        if (frame == null || frame.Points == null)
            return;

        ColoredPoint[] points = frame.Points;
        for (int column = 0; column < bar.Width && scrollOffset + column < points.Length; column++)
        {
            Color color = points[scrollOffset + column].Tint;
            if (IsBlanked(color))
                continue;
            using (Pen pen = new Pen(color))
                g.DrawLine(pen, bar.Left + column, bar.Top, bar.Left + column, bar.Bottom - 1);
        }
    }

    #endregion
}
