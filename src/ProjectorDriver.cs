using HI.Common.Configuration;

/// <summary>
/// A laser output, reached by casting the DeviceHandle a driver hands out. SendFrame and Blackout
/// are the playback calls: they do nothing while the handle IsActive, that is while the projector
/// settings form holds the output for a test pattern, which it sends through SetData and ClearData.
/// Sending returns GraphicControllerReturn.Sent on success.
/// </summary>
interface ProjectorDriver
{
    int SendFrame(ColorStrip frame, int pps, ProjectorConfiguration cfg);

    void Blackout();

    int SetData(ColorStrip frame, int pps, ProjectorConfiguration cfg);

    int ClearData();

    /// <summary>
    /// True when the hardware keeps showing the last frame, so one send is enough.
    /// </summary>
    bool RetainsFrame { get; }
}
