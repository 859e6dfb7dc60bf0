/// <summary>
/// A DMX universe of a device: copies values into the universe from startChannel on.
/// </summary>
interface DmxDeviceHandle
{
    void Write(int startChannel, byte[] values);
}
