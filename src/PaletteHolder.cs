/*
 * Wraps a colour array; Palette returns that same array reference, not a copy.
 */
using System.Drawing;

class PaletteHolder
{
    private Color[] colors;

    public PaletteHolder(Color[] colors)
    {
        this.colors = colors;
    }

    public Color[] Palette { get { return colors; } }
}
