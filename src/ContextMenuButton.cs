using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A button that drops down its menu under itself when clicked, so a left click offers the same
/// items as the right click.
/// </summary>
internal class ContextMenuButton : Button
{
    private ContextMenuStrip menu;

    public ContextMenuStrip conMenu
    {
        set
        {
            menu = value;
        }
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);

        if (menu != null)
            menu.Show(this, new Point(0, Height));
    }
}
