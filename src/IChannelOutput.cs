/// <summary>
/// Switched (TTL) outputs of a device: sets bitCount outputs from the 1-based startBit to the
/// bits of value.
/// </summary>
interface IChannelOutput
{
    void Write(int startBit, int bitCount, uint value);
}
