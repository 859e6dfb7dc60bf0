/*
 * Event data that carries an instance name and its ColorStrip definition; both are set at
 * construction and exposed read-only as Name and Device.
 */
using System;

internal sealed class DeviceEventArgs : EventArgs
{
    private string _InstanceName;
    private ColorStrip _Definition;

    public DeviceEventArgs(string instanceName, ColorStrip definition)
    {
        _InstanceName = instanceName;
        _Definition = definition;
    }

    public string Name
    {
        get
        {
            return _InstanceName;
        }
    }

    public ColorStrip Device
    {
        get
        {
            return _Definition;
        }
    }
}
