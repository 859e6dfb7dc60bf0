using System;
using System.Linq;
using Vector3 = SharpDX.Vector3;
using Spaghetti.Effects;
using Spaghetti.Projects;
using Xunit;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

/// <summary>
/// Each effect's Apply on a small frame, at 30 frames per second.
/// </summary>
[Collection("Model")]
public class ModelEffectTests
{
    private static PointColorBuffer Frame(params (float x, float y, Color c)[] points)
    {
        return new PointColorBuffer(points.Select(p => new Vector3(p.x, p.y, 0)).ToArray(), points.Select(p => p.c).ToArray());
    }

    private static (int, int)[] Positions(PointColorBuffer buffer)
    {
        return buffer.Vertices.Select(v => ((int)Math.Round(v.X), (int)Math.Round(v.Y))).ToArray();
    }

    [Fact]
    public void ScaleTranslateMovesAlongEachRepeat()
    {
        // Repeats every 11 frames, so frame 15 is 4 of 10 steps in: scale 1.4, center (400, 0).
        ScaleTranslate effect = new ScaleTranslate(1f, 1f, new Point(0, 0), 2f, 2f, new Point(1000, 0), false, ScaleTranslate.ScaleTranslateRepeatType.Frames, 11);
        Assert.Equal(new[] { (1800, 1400) }, Positions(effect.Apply(Frame((1000, 1000, Color.Red)), 30, 15, 30)));
        // Kept the same size, the start values hold all along.
        effect.keepSameSize = true;
        Assert.Equal(new[] { (1000, 1000) }, Positions(effect.Apply(Frame((1000, 1000, Color.Red)), 30, 15, 30)));
    }

    [Fact]
    public void StrobeBlanksOutsideEachFlash()
    {
        // 60 flashes a minute at 30 fps: a flash every 30 frames, lit for 0.1 s = 3 frames.
        Strobe effect = new Strobe(false, 60, 0.1, 1);
        Assert.Equal(Color.Red.ToArgb(), effect.Apply(Frame((0, 0, Color.Red)), 300, 32, 30).Colors[0].ToArgb());
        Assert.Equal(Color.Black.ToArgb(), effect.Apply(Frame((0, 0, Color.Red)), 300, 33, 30).Colors[0].ToArgb());
    }

    [Fact]
    public void ColorChangeBlendsFromTheStartColourToTheEndColour()
    {
        ColorChange effect = new ColorChange(ColorChange.ColorTypes.Custom, Color.Red, ColorChange.ColorTypes.Custom, Color.Blue, true, 1, false, 1, 1);
        new EffectElement(0, 1000, null).AddEffect(effect);
        // Halfway through the one change; black points stay black.
        PointColorBuffer result = effect.Apply(Frame((0, 0, Color.Black), (0, 0, Color.White)), 30, 15, 30);
        Assert.Equal(new[] { Color.Black.ToArgb(), Color.FromArgb(127, 0, 128).ToArgb() }, result.Colors.Select(c => c.ToArgb()));
        // Two rainbows: the second begins halfway along, from red towards yellow again.
        Assert.Equal(Color.FromArgb(255, 204, 0).ToArgb(), effect.GetSpectrumFrame(2).Points[850].Tint.ToArgb());
    }

    [Fact]
    public void DrawShowsTheShareDrawnSoFar()
    {
        // Holds of 10 and 20 of 100 frames leave 70; frame 44 is 35 of them, half the points.
        Draw effect = new Draw(Draw.DrawModes.DrawFromStart, false, 0.1f, false, 0.2f);
        PointColorBuffer frame = Frame((0, 0, Color.Red), (1, 0, Color.Red), (2, 0, Color.Red), (3, 0, Color.Red));
        Assert.Equal(new[] { (0, 0), (1, 0) }, Positions(effect.Apply(frame, 100, 44, 30)));
    }

    [Fact]
    public void FadeDimsDuringTheFadeIn()
    {
        // A fade-in over 10% of 200 frames is 20 frames; frame 10 is at half brightness.
        Fade effect = new Fade(false, false, 10, 0);
        Assert.Equal(Color.FromArgb(127, 0, 0).ToArgb(), effect.Apply(Frame((0, 0, Color.Red)), 200, 10, 30).Colors[0].ToArgb());
    }

    [Fact]
    public void PerspectiveProjectsThroughTheCamera()
    {
        PointColorBuffer frame = Frame((1000, 2000, Color.Red));
        PointColorBuffer result = new Perspective().Apply(frame, 30, 0, 30);
        // 33000 units from the camera, the scale is 25000 / 33000.
        Assert.Equal(new[] { (758, 1515) }, Positions(result));
        Assert.Equal(new[] { (1000, 2000) }, Positions(frame));
    }

    [Fact]
    public void RotateTurnsByTheDegreesPerFrame()
    {
        // 90 degrees a frame about z: at frame 1 (1000, 0) turns to (0, -1000).
        Rotate effect = new Rotate(0, 0, 0, 0, 90, 0);
        Assert.Equal(new[] { (0, -1000) }, Positions(effect.Apply(Frame((1000, 0, Color.Red)), 30, 1, 30)));
    }

    [Fact]
    public void RotateToAngleTurnsPartWayToTheFinalAngle()
    {
        // From 0 to 90 degrees about z over 30 frames: 45 at frame 15.
        RotateToAngle effect = new RotateToAngle(0, 0, 0, 0, 90, 0);
        Assert.Equal(new[] { (707, -707) }, Positions(effect.Apply(Frame((1000, 0, Color.Red)), 30, 15, 30)));
    }

    [Fact]
    public void WavesOffsetsByThePhase()
    {
        // Frequency 0 leaves only the phase: speed 9 at frame 100 is 1 radian, 200 sin 1 = 168.
        Waves effect = new Waves(1, 0, 0, 0, 0, 0, 9, 0, 0);
        Assert.Equal(new[] { (168, 0) }, Positions(effect.Apply(Frame((0, 0, Color.Red)), 300, 100, 30)));
    }

    [Fact]
    public void EffectsRunInOrderOverAFrame()
    {
        // Scaling by 2 then moving by 1000 differs from the other order.
        Effect[] effects =
        {
            new ScaleTranslate(2f, 2f, new Point(0, 0), 2f, 2f, new Point(0, 0), true, ScaleTranslate.ScaleTranslateRepeatType.None, 0),
            new ScaleTranslate(1f, 1f, new Point(1000, 0), 1f, 1f, new Point(1000, 0), true, ScaleTranslate.ScaleTranslateRepeatType.None, 0),
        };
        ColorStrip frame = new ColorStrip(new[] { new ColoredPoint(100, 50, 0, Color.Red) });
        ColorStrip result = AngleMath.ProcessEffects(frame, effects, 30, 0, 30);
        Assert.Equal((1200, 100), (result.Points[0].X, result.Points[0].Y));
        Assert.Equal(100, frame.Points[0].X);
    }
}
