/*
 * Builds evenly spaced points between two endpoints, interpolating both position and RGB color in
 * a straight line. SubdivideSegment turns the XY distance and a spacing into a point count and
 * passes it to InterpolateSegment. Both return results through out arrays, with neither endpoint
 * included.
 */
using System;
using SharpDX;
using System.Drawing;
using Color = System.Drawing.Color;

public class PointColorBuffer
{
    public Vector3[] Vertices;
    public Color[] Colors;

    public PointColorBuffer() { }
    public PointColorBuffer(Vector3[] _positions, Color[] _colors) { Vertices = _positions; Colors = _colors; }
    public static void InterpolateSegment(Vector3 StartPos, Color StartColor, Vector3 EndPos, Color EndColor, int COUNT, out Vector3[] LightPositions, out Color[] LightColors)
    {
        // Dividing by COUNT + 1 leaves out both endpoints. For example, COUNT = 3 from X = 0 to X
        // = 8 gives a step of 2 and points at 2, 4 and 6.
        int Pathlength = COUNT + 1;
        float Dx = (EndPos.X - StartPos.X) / Pathlength;
        float Dy = (EndPos.Y - StartPos.Y) / Pathlength;
        float Dz = (EndPos.Z - StartPos.Z) / Pathlength;
        float Dr = (float)(EndColor.R - StartColor.R) / Pathlength;
        float Dg = (float)(EndColor.G - StartColor.G) / Pathlength;
        float Db = (float)(EndColor.B - StartColor.B) / Pathlength;
        LightPositions = new Vector3[COUNT];
        LightColors = new Color[COUNT];
        for (int i = 1; i <= COUNT; i++)
        {
            LightPositions[i - 1] = new Vector3(
                StartPos.X + (Dx * (i)),
                StartPos.Y + (Dy * (i)),
                StartPos.Z + (Dz * (i)));
            // Each channel's offset is cut toward zero. Alpha is not carried over, so every point
            // is opaque.
            LightColors[i - 1] = Color.FromArgb(StartColor.R + (int)(Dr * (i)),
                StartColor.G + (int)(Dg * (i)),
                StartColor.B + (int)(Db * (i)));
        }
    }

    public static void SubdivideSegment(Vector3 StartPos, Color StartColor, Vector3 EndPos, Color EndColor, int INTERVAL, out Vector3[] LightPositions, out Color[] LightColors)
    {
        float xdis = StartPos.X - EndPos.X;
        float ydis = StartPos.Y - EndPos.Y;
        double Distance = Math.Sqrt((xdis * xdis) + (ydis * ydis));
        // Only X and Y count toward the distance. For example, a distance of 1000 with INTERVAL
        // 250 gives 3 points spaced 250 apart. Any distance under 2 × INTERVAL gives empty arrays.
        int pointCount = (int)(Distance / INTERVAL) - 1;
        if (pointCount < 1)
        {
            LightPositions = new Vector3[0];
            LightColors = new Color[0];
        }
        else
        {
            InterpolateSegment(StartPos, StartColor, EndPos, EndColor, pointCount, out LightPositions, out LightColors);
        }
    }
}
