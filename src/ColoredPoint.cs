/*
 * Value type pairing a 16-bit X, Y and Z position with a Color; the constructor fixes the position
 * because X, Y and Z are get-only, while Tint has a guarded setter.
 */
using System.Drawing;

public struct ColoredPoint
{
    private short x;
    private short y;
    private short z;
    private Color tint;

    public ColoredPoint(short x, short y, short z, Color tint)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.tint = tint;
    }

    public short X { get { return x; } }
    public short Y { get { return y; } }
    public short Z { get { return z; } }

    public Color Tint
    {
        get { return tint; }
        set
        {
            if (tint.R == 0 && tint.G == 0 && tint.B == 0)
                return;
            tint = value;
        }
    }
}
