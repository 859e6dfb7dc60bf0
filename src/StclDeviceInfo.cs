using System.Runtime.InteropServices;

/// <summary>
/// Device information block that stcldevices.dll's GetDeviceInfo fills in; nothing reads it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
class StclDeviceInfo
{
}
