/*
 * Draws each ColorStrip's points as coloured line segments into its own 50x50 bitmap once, at
 * construction, then tiles those bitmaps in a wrapping grid on a black double-buffered canvas each
 * time it paints. Resizing the form repaints the canvas so the grid reflows, and closing the form
 * disposes the bitmaps. Canvas_Paint reads the thumbnails array, so RenderGlyphs must run first,
 * as the constructor ensures.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

internal class GlyphThumbnailForm : Form
{
    private Bitmap[] thumbnails;
    private System.ComponentModel.IContainer components = null;
    private DoubleBufferedPanel canvas;

    public GlyphThumbnailForm(ColorStrip[] strips)
    {
        InitializeComponent();
        RenderGlyphs(strips);
    }

    public void RenderGlyphs(ColorStrip[] strips)
    {
        // Integer scale of 1310 maps coordinates from -32768..32767 onto 0..50; for example X = 0
        // gives 32768 / 1310 = 25, the centre.
        const int scale = 65536 / 50;

        this.thumbnails = new Bitmap[strips.Length];

        for (int index = 0; index < strips.Length; index++)
        {
            this.thumbnails[index] = new Bitmap(50, 50);
            using (Graphics graphics = Graphics.FromImage(this.thumbnails[index]))
            {
                ColoredPoint previous, current = new ColoredPoint();
                // Starts at 1 because each step draws from the previous point, so a strip with
                // fewer than two points gets only the border.
                for (int pointIndex = 1; pointIndex < strips[index].Points.Length; pointIndex++)
                {
                    previous = strips[index].Points[pointIndex - 1];
                    current = strips[index].Points[pointIndex];

                    Color color = current.Tint;
                    // A segment whose end point is pure black is skipped and leaves a gap; alpha
                    // is not checked.
                    if ((color.R == 0) && (color.G == 0) && (color.B == 0)) continue;

                    Pen pen = new Pen(color);

                    int x0 = (previous.X + 32768) / scale;
                    int x1 = (current.X + 32768) / scale;
                    // Y is flipped so larger values sit higher in the image: Y = 32767 maps to 50
                    // - 50 = 0.
                    int y0 = 50 - (previous.Y + 32768) / scale;
                    int y1 = 50 - (current.Y + 32768) / scale;

                    // A zero-length segment is drawn as a tiny ellipse so a repeated point still
                    // shows.
                    if ((x0 == x1) && (y1 == y0))
                    {
                        graphics.DrawEllipse(pen, x0, y0, 1, 1);
                    }
                    else
                    {
                        graphics.DrawLine(pen, x0, y0, x1, y1);
                    }

                    pen.Dispose();
                }

                graphics.DrawRectangle(Pens.White, 0, 0, 49, 49);
            }
        }
    }

    private void Canvas_Paint(Object sender, PaintEventArgs e)
    {
        int row = 0;
        int column = 0;

        // Each cell is 55 px wide (50 image plus 5 gap); the column > 0 test keeps at least one
        // thumbnail per row on a narrow canvas.
        for (int index = 0; index < this.thumbnails.Length; index++)
        {
            // If we don't have enough room to fit in the next box
            // horizontally, go to the start of the next line.
            if ((column + 1) * 55 > this.canvas.Width && column > 0)
            {
                column = 0;
                row++;
            }

            e.Graphics.DrawImage(this.thumbnails[index], column * 55 + 5, row * 55 + 5);
            column++;
        }

        // Update the height of the canvas.
        this.canvas.Height = 55 * row + 60;
    }

    private void Form_Resize(Object sender, EventArgs e)
    {
        // The docked canvas follows the form's width, so repainting recomputes the wrap and the
        // canvas height, which the form's AutoScroll then scrolls.
        this.canvas.Invalidate();
    }

    private void Form_FormClosed(Object sender, FormClosedEventArgs e)
    {
        for (int index = 0; index < this.thumbnails.Length; index++)
        {
            if (this.thumbnails[index] != null)
            {
                this.thumbnails[index].Dispose();
                this.thumbnails[index] = null;
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.canvas = new DoubleBufferedPanel();
        this.SuspendLayout();
        // 
        // canvas
        // 
        this.canvas.BackColor = Color.Black;
        this.canvas.Dock = DockStyle.Top;
        this.canvas.Location = new Point(0, 0);
        this.canvas.Name = "cbx";
        this.canvas.Size = new Size(574, 343);
        this.canvas.TabIndex = 0;
        this.canvas.Paint += new PaintEventHandler(this.Canvas_Paint);
        // 
        // FRM_LineViewer
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoScroll = true;
        this.BackColor = Color.Black;
        this.ClientSize = new Size(574, 509);
        this.Controls.Add(this.canvas);
        this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
        this.Name = "FRM_LineViewer";
        this.ShowInTaskbar = false;
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Line Viewer";
        this.FormClosed += new FormClosedEventHandler(this.Form_FormClosed);
        this.Resize += new EventHandler(this.Form_Resize);
        this.ResumeLayout(false);
    }
}
