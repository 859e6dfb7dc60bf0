/// <summary>
/// Result codes of ProjectorDriver's send calls.
/// </summary>
static class GraphicControllerReturn
{
    public const int Sent = 0;
}
