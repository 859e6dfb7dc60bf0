using System;

/// <summary>
/// Base of the players that MainForm drives: a project through ShowPlayer, a compiled show through
/// PlaybackController or WmpProjectorPlayer. The players run on their own threads, so the events
/// below are raised off the UI thread.
/// </summary>
internal abstract class ControllerBase
{
    // Whether frames, TTL values and DMX values go to the mapped devices. Without output, frames
    // are handed to FrameReady for the on-screen preview instead. Read by the worker threads.
    protected volatile bool outputEnabled;

    public abstract void Start();

    public abstract void Stop(bool stopMedia);

    public abstract void Pause();

    public abstract void Resume();

    public abstract void Seek(int position);

    public abstract event EventHandler Finished;

    public event EventHandler<TimeEventArgs> TimeChanged;

    public event EventHandler SeekCompleted;

    public event EventHandler<FrameEventArgs> FrameReady;

    public bool OutputEnabled
    {
        set { this.outputEnabled = value; }
    }

    /// <summary>
    /// Reports the show time in milliseconds.
    /// </summary>
    protected void OnPositionChanged(int time)
    {
        EventHandler<TimeEventArgs> handler = this.TimeChanged;
        if (handler != null)
        {
            handler(this, new TimeEventArgs(time));
        }
    }

    /// <summary>
    /// Hands a projector's frame to the preview.
    /// </summary>
    protected void DisplayFrame(int projectorIndex, ColorStrip strip)
    {
        EventHandler<FrameEventArgs> handler = this.FrameReady;
        if (handler != null)
        {
            handler(this, new FrameEventArgs(projectorIndex, strip));
        }
    }

    /// <summary>
    /// Called when the player runs again after a start, a seek or a resume; a pending seek is then
    /// complete, and MainForm gives the time bar back to the user.
    /// </summary>
    protected void OnPlaybackStarted()
    {
        EventHandler handler = this.SeekCompleted;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }
}
