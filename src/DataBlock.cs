/// <summary>
/// Pairs an integer id with raw payload bytes, read and written together.
/// </summary>
class DataBlock
{
    #region fields
    public int Id;
    public byte[] Payload;
    #endregion fields
}
