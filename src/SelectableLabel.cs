using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A framed label that can take the focus and reacts to keys like a click.
/// </summary>
class SelectableLabel : Label
{
    public SelectableLabel()
    {
        SetStyle(ControlStyles.Selectable, true);
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
        // Width - 1 and Height - 1 keep the frame inside the client area.
        pe.Graphics.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
        base.OnPaint(pe);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Any key counts as a click, before normal key handling.
        base.OnClick(EventArgs.Empty);
        base.OnKeyDown(e);
    }
}
