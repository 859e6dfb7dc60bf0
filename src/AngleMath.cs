using System;
using SharpDX;
using Spaghetti.Effects;

using Color = System.Drawing.Color;

/// <summary>
/// Angle conversions for the rotating effects, and the run of an element's effects over a frame.
/// </summary>
internal static class AngleMath
{
    /// <summary>
    /// Degrees to radians, e.g. 180 gives pi.
    /// </summary>
    public static float ConvertToRadians(float degrees)
    {
        return (float)(degrees * Math.PI / 180.0);
    }

    /// <summary>
    /// Degrees to radians, with the angle first brought into 0..360 so that long runs of turns
    /// keep their precision (e.g. 450 is taken as 90).
    /// </summary>
    public static float ConvertToRadiansWrapped(float degrees)
    {
        float angle = degrees % 360f;
        if (angle < 0)
            angle += 360f;
        return ConvertToRadians(angle);
    }

    /// <summary>
    /// Runs the effects in order over the frame. The frame's points become a vertex and colour
    /// buffer, each effect gets the buffer the previous one returned, and the result becomes a new
    /// strip, with coordinates clamped to the 16-bit range. A null frame stays null and no effects
    /// leave the frame as it is.
    /// </summary>
    public static ColorStrip ProcessEffects(ColorStrip frame, Effect[] effects, int ticks, int tick, int frameRate)
    {
        if (frame == null || effects == null || effects.Length == 0)
            return frame;

        ColoredPoint[] points = frame.Points;
        Vector3[] vertices = new Vector3[points.Length];
        Color[] colors = new Color[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            vertices[i] = new Vector3(points[i].X, points[i].Y, points[i].Z);
            colors[i] = points[i].Tint;
        }

        PointColorBuffer buffer = new PointColorBuffer(vertices, colors);
        foreach (Effect effect in effects)
        {
            buffer = effect.Apply(buffer, ticks, tick, frameRate);
        }

        int count = Math.Min(buffer.Vertices.Length, buffer.Colors.Length);
        ColoredPoint[] result = new ColoredPoint[count];
        for (int i = 0; i < count; i++)
        {
            Vector3 v = buffer.Vertices[i];
            result[i] = new ColoredPoint(ToShort(v.X), ToShort(v.Y), ToShort(v.Z), buffer.Colors[i]);
        }

        ColorStrip processed = new ColorStrip(result);
        processed.Rank = frame.Rank;
        return processed;
    }

    private static short ToShort(float value)
    {
        if (float.IsNaN(value))
            return 0;
        return (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(value)));
    }
}
