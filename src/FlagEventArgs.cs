/*
 * Event data that carries one boolean, set at construction and read back through Flag.
 */
using System;

internal sealed class FlagEventArgs : EventArgs
{
    private bool _IsDmxDevice;

    public FlagEventArgs(bool isDmxDevice)
    {
        _IsDmxDevice = isDmxDevice;
    }

    public bool Flag
    {
        get
        {
            return _IsDmxDevice;
        }
    }
}
