/// <summary>
/// Pairs an integer key with an unsigned value, stored as eight bytes.
/// </summary>
class HeaderEntry
{
    #region fields
    public int Key;
    public uint Value;
    #endregion fields
}
