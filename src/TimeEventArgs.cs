using System;

/// <summary>
/// The show time in milliseconds that a player reports.
/// </summary>
internal sealed class TimeEventArgs : EventArgs
{
    private int time;

    public TimeEventArgs(int time)
    {
        this.time = time;
    }

    public int Time
    {
        get { return time; }
    }
}
