using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A black borderless window covering one screen during playback. Escape closes it, and MainForm
/// then removes the overlays of every screen.
/// </summary>
internal class ScreenOverlayForm : Form
{
    public ScreenOverlayForm(Screen screen)
    {
        this.BackColor = Color.Black;
        this.FormBorderStyle = FormBorderStyle.None;
        this.ShowInTaskbar = false;
        this.TopMost = true;
        this.StartPosition = FormStartPosition.Manual;
        this.Bounds = screen.Bounds;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Escape)
        {
            this.Close();
        }
        base.OnKeyDown(e);
    }
}
