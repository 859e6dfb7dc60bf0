using System.Runtime.InteropServices;

/// <summary>
/// Connection parameters passed by reference to the ILDA driver library's
/// ILDA_SetConnectionParameters.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct OutputParameters
{
    public int flags;
    public bool scancorrection_point;
    public int scanspeed;
}
