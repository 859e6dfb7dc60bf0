using System.Windows.Forms;

    /// <summary>
    /// A panel that doesn't flicker when updating
    /// </summary>
    internal class FlickerFreePanel : System.Windows.Forms.Panel
{
    /// <summary>
    /// Opaque skips background erasing, so the panel's owner must paint every pixel or stale
    /// content stays visible.
    /// </summary>
    public FlickerFreePanel()
    {
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.Opaque, true);
        this.SetStyle(ControlStyles.UserPaint, true);
        this.SetStyle(ControlStyles.ResizeRedraw, true);
    }
}
