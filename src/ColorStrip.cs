/*
 * Holds an ordered run of colored points, and offers joining, interpolation of in-between points
 * and bitmap drawing for it. Black points act as blanked moves. AppendStrip bridges the gap
 * between two strips with black in-between points from InterpolateSegment and Interpolate, and
 * RenderBitmap draws no segment that ends on a black point. Concatenate clones the first strip and
 * appends the rest to that clone, so the input strips keep their arrays. Rank and Weight are only
 * stored here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

public class ColorStrip
{
    #region fields
    /// <summary>
    /// Ordered points of the strip. Every method here walks them by index, and AppendStrip replaces
    /// the array rather than growing it.
    /// </summary>
    ColoredPoint[] m_waveNodes;
    int m_rank;
    int m_weight;
    #endregion fields

    #region constructors
    /// <summary>
    /// Keeps the given array itself, so later changes to that array show through Points.
    /// </summary>
    public ColorStrip(ColoredPoint[] waveNodes)
    {
        m_waveNodes = waveNodes;
    }
    #endregion constructors

    #region properties
    public ColoredPoint[] Points
    {
        get { return m_waveNodes; }
        set { m_waveNodes = value; }
    }
    public int Rank
    {
        get { return m_rank; }
        set { m_rank = value; }
    }
    public int Weight
    {
        get { return m_weight; }
        set { m_weight = value; }
    }
    #endregion properties

    #region methods
    #region public methods
    /// <summary>
    /// Builds a new array holding the same elements in the same order and carries Rank over.
    /// Replacing or resizing the copy's array leaves this strip alone.
    /// </summary>
    public ColorStrip Clone()
    {
        ColoredPoint[] nodes = new ColoredPoint[m_waveNodes.Length];
        for (int i = 0; i < m_waveNodes.Length; i++)
        {
            nodes[i] = m_waveNodes[i];
        }

        ColorStrip wave = new ColorStrip(nodes);
        wave.Rank = m_rank;
        return wave;
    }
    /// <summary>
    /// Joins addWave onto the end of this strip with a blanked bridge: black in-between points from
    /// the last node toward the first added point, then a black copy of that first point, then all
    /// of addWave's points. An empty addWave changes nothing. When this strip is empty, it takes
    /// addWave's array itself.
    /// </summary>
    public void AppendStrip(ColorStrip addWave)
    {
        if (addWave.Points.Length == 0) { return; }

        if (m_waveNodes.Length == 0) { m_waveNodes = addWave.Points; return; }
        else
        {
            List<ColoredPoint> nodes = new List<ColoredPoint>(m_waveNodes);
            // The bridge starts at the last node's position, including its Z, but with a black
            // tint so the move is blanked.
            ColoredPoint lastNode = m_waveNodes[m_waveNodes.Length - 1];

            short addWaveX = addWave.Points[0].X;
            short addWaveY = addWave.Points[0].Y;
            short addWaveZ = addWave.Points[0].Z;
            // The bridge end is black as well, so every point interpolated between the two ends is
            // black too.
            Color addWaveC = Color.FromArgb(0, 0, 0);

            // InterpolateSegment returns only interior points, so the endpoint is added separately
            // next. A gap shorter than twice InterpolationStep yields none.
            nodes.AddRange(InterpolateSegment(
                new ColoredPoint(lastNode.X, lastNode.Y, lastNode.Z, Color.FromArgb(0,0,0)),
                new ColoredPoint(addWaveX, addWaveY, addWaveZ, addWaveC),
                InterpolationStep));

            // The black copy lets addWave's first lit point start from a blank point at the same
            // spot.
            nodes.Add(new ColoredPoint(addWaveX, addWaveY, addWaveZ, addWaveC));
            nodes.AddRange(addWave.Points);
            m_waveNodes = nodes.ToArray();
        }
    }
    /// <summary>
    /// Returns an empty strip for null or empty input. Cloning the first element keeps every input
    /// strip unchanged, since AppendStrip only alters the strip it is called on.
    /// </summary>
    public static ColorStrip Concatenate(ColorStrip[] addWaves)
    {
        if (addWaves == null || addWaves.Length == 0)
        {
            return new ColorStrip(new ColoredPoint[0]);
        }

        ColorStrip wave = addWaves[0].Clone();
        for (int i = 1; i < addWaves.Length; i++)
        {
            wave.AppendStrip(addWaves[i]);
        }
        return wave;
    }
    /// <summary>
    /// Draws each segment between consecutive points onto a new size-by-size bitmap, in the color
    /// of the segment's end point, and skips segments whose end point is black. The caller owns the
    /// returned Bitmap and must dispose it.
    /// </summary>
    public Bitmap RenderBitmap(int size)
    {
        // Scales the coordinate range down to pixels: for size 256, divide is 65535 / 256 = 255.
        int divide = ushort.MaxValue / size;

        int x1, x2, y1, y2;
        Bitmap bmp = new Bitmap(size, size);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            for (int i = 1; i < m_waveNodes.Length; i++)
            {
                ColoredPoint prevNode = m_waveNodes[i - 1];
                ColoredPoint currNode = m_waveNodes[i];
                Color c = currNode.Tint;
                if (c.R != 0 || c.G != 0 || c.B != 0)
                {
                    using (Pen p = new Pen(c))
                    {
                        // Adding 32768 shifts a short's range to 0..65535 before scaling. With
                        // size 256, X 0 maps to 32768 / 255 = 128.
                        x1 = (prevNode.X + 32768) / divide;
                        x2 = (currNode.X + 32768) / divide;
                        // Y is flipped so that larger Y sits higher in the image: Y 0 with size
                        // 256 gives 256 - 128 = 128.
                        y1 = size - (prevNode.Y + 32768) / divide;
                        y2 = size - (currNode.Y + 32768) / divide;
                        g.DrawLine(p, x1, y1, x2, y2);
                    }
                }
            }
        }
        return bmp;
    }
    #endregion
    #region static methods
    /// <summary>
    /// Returns step points evenly spaced strictly between from and to, with the endpoints excluded;
    /// position and color are stepped alike. For X from 0 to 300 with step 2, listCount is 3 and x
    /// is 100, so the points get X 100 and 200. The casts truncate toward zero.
    /// </summary>
    public static ColoredPoint[] Interpolate(ColoredPoint from, ColoredPoint to, int step)
    {
        int listCount = step + 1;
        float x = (to.X - from.X) / (float)listCount;
        float y = (to.Y - from.Y) / (float)listCount;
        float z = (to.Z - from.Z) / (float)listCount;
        float r = (to.Tint.R - from.Tint.R) / (float)listCount;
        float g = (to.Tint.G - from.Tint.G) / (float)listCount;
        float b = (to.Tint.B - from.Tint.B) / (float)listCount;

        ColoredPoint[] nodes = new ColoredPoint[step];
        for (int i = 1; i <= step; i++)
        {
            nodes[i - 1] = new ColoredPoint(
                (short)(from.X + (x * i)),
                (short)(from.Y + (y * i)),
                (short)(from.Z + (z * i)),
                Color.FromArgb(from.Tint.R + (int)(r * i), from.Tint.G + (int)(g * i), from.Tint.B + (int)(b * i)));
        }

        return nodes;
    }
    /// <summary>
    /// Picks how many interior points to place so they sit about density apart, measuring distance
    /// in X and Y only; Z is ignored. For a distance of 7200 and density 2400, pointCount is 3 - 1
    /// = 2, and Interpolate places those points a third and two thirds of the way along.
    /// </summary>
    public static ColoredPoint[] InterpolateSegment(ColoredPoint prev, ColoredPoint curr, int density)
    {
        // long keeps the squared differences from overflowing int: two shorts can differ by up to
        // 65535, and that squared exceeds the int range.
        long X = prev.X - curr.X;
        long Y = prev.Y - curr.Y;

        double distance = Math.Sqrt(X * X + Y * Y);
        int pointCount = (int)(distance / density) - 1;

        if (pointCount < 1)
        {
            return new ColoredPoint[0];
        }
        else
        {
            return Interpolate(prev, curr, pointCount);
        }
    }
    /// <summary>
    /// Spacing that AppendStrip passes to InterpolateSegment for its bridge points. Because this is
    /// a public static field, changing it affects every later append.
    /// </summary>
    public static int InterpolationStep = 2400;
    #endregion
    #endregion methods
}
