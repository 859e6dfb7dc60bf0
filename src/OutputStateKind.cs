/// <summary>
/// What the preview pump is fed from: the file browser's preview or the route selected in the
/// timeline.
/// </summary>
internal enum OutputStateKind
{
    FilePreview,
    TimelinePreview
}
