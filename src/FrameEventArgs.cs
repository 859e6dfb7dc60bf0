using System;

/// <summary>
/// A frame that a player hands to the preview, with the index of its projector in the show's
/// projector names.
/// </summary>
internal sealed class FrameEventArgs : EventArgs
{
    private int projectorIndex;
    private ColorStrip strip;

    public FrameEventArgs(int projectorIndex, ColorStrip strip)
    {
        this.projectorIndex = projectorIndex;
        this.strip = strip;
    }

    public int ProjectorIndex
    {
        get { return projectorIndex; }
    }

    public ColorStrip Strip
    {
        get { return strip; }
    }
}
