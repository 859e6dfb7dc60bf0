/*
 * Carries one color, fixed at construction, as the payload of a color-change event.
 */
using System.Windows.Forms;
using System.Drawing;

internal class ColorChangedEventArgs : System.EventArgs {
    private System.Drawing.Color color;
    public ColorChangedEventArgs(System.Drawing.Color color) {
        this.color = color;
    }
    public Color Color {
        get {
            return color;
        }
    }
}
