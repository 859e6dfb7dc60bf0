using System;

/// <summary>
/// The frame grid that element times, effects and frame files share. It is static: loading or
/// building a project sets frameRate, loading a show sets timelineFrameRate, and everything that
/// uses Timing follows. Times are in milliseconds; frame i starts at round(i * step).
/// </summary>
internal static class Timing
{
    private static int projectorFrameRate = 30;
    private static double timelineStep = 1000.0 / 30;

    /// <summary>Milliseconds between projector frames, e.g. about 33.33 at 30 fps.</summary>
    public static double frameStep = 1000.0 / 30;

    /// <summary>The length of one projector frame in milliseconds.</summary>
    public static double frameLength = 1000.0 / 30;

    /// <summary>The time one effect tick lasts: effects count frames at the projector rate.</summary>
    public static double TimeResolution = 1000.0 / 30;

    /// <summary>The time one ILDA frame lasts on the timeline in frame-based animations.</summary>
    public static double TimeUnit = 1000.0 / 30;

    /// <summary>The time between two redraws of a scrolling text.</summary>
    public static double REDRAW_INTERVAL = 1000.0 / 30;

    /// <summary>The shortest span an element can be resized to.</summary>
    public static double MinimumDuration = 1000.0 / 30;

    /// <summary>The shortest on-time a flash can have, in whole milliseconds.</summary>
    public static int MinimumElementDuration = 34;

    /// <summary>The shortest display time of one colour change, in whole milliseconds.</summary>
    public static int DisplayTimeMinimum = 34;

    /// <summary>
    /// The projector frame rate. Setting it moves every step above and the timeline grid.
    /// </summary>
    public static int frameRate
    {
        get { return projectorFrameRate; }
        set
        {
            if (value <= 0)
                return;
            projectorFrameRate = value;
            frameStep = 1000.0 / value;
            frameLength = frameStep;
            TimeResolution = frameStep;
            TimeUnit = frameStep;
            REDRAW_INTERVAL = frameStep;
            MinimumDuration = frameStep;
            MinimumElementDuration = (int)Math.Ceiling(frameStep);
            DisplayTimeMinimum = (int)Math.Ceiling(frameStep);
            timelineStep = frameStep;
        }
    }

    /// <summary>
    /// The frame rate of a show's frame file; it sets the grid that times snap to.
    /// </summary>
    public static int timelineFrameRate
    {
        set
        {
            if (value <= 0)
                return;
            timelineStep = 1000.0 / value;
        }
    }

    private static int FrameTime(long frame)
    {
        return (int)Math.Round(frame * timelineStep);
    }

    /// <summary>
    /// The start of the frame that holds time: the latest frame time at or before it, found by a
    /// binary search over the frame indices. Negative times give 0.
    /// </summary>
    public static int BinarySearch(int time)
    {
        if (time <= 0)
            return 0;
        long low = 0;
        long high = (long)Math.Ceiling(time / timelineStep) + 1;
        while (low < high)
        {
            long mid = (low + high + 1) / 2;
            if (FrameTime(mid) <= time)
                low = mid;
            else
                high = mid - 1;
        }
        return FrameTime(low);
    }

    /// <summary>
    /// The frame time nearest to time, e.g. 50 at 30 fps gives 67 and 49 gives 33.
    /// </summary>
    public static int Round(int time)
    {
        int before = BinarySearch(time);
        int after = BinarySearch(before + (int)Math.Ceiling(timelineStep));
        if (after == before)
            return before;
        return (time - before) * 2 < after - before ? before : after;
    }

    /// <summary>
    /// A span or time moved onto the frame grid (nearest frame time).
    /// </summary>
    public static int SnapToFrame(int time)
    {
        return Round(time);
    }

    /// <summary>
    /// A time picked on the timeline, moved onto the frame grid.
    /// </summary>
    public static int Snap(int time)
    {
        return Round(time);
    }

    /// <summary>
    /// An element time: on the frame grid and never before 0.
    /// </summary>
    public static int NormalizeTime(int time)
    {
        return Math.Max(0, Round(time));
    }
}
