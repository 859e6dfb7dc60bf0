/*
 * Base for hardware drivers: subclasses open and close the hardware, hand out DeviceHandles per
 * port and set universeCount, while the base keeps the connected flag they update through
 * SetConnected.
 */
#region Device Driver Class

abstract class DeviceDriver
{
    #region Member Variables

    private bool _connected;
    protected int universeCount;

    #endregion

    #region Constructors

    #endregion

    #region Methods

    protected abstract void Open();
    public abstract void Close();

    public abstract DeviceHandle Acquire(int portNumber);
    public abstract void Release(DeviceHandle handle);

    /// <summary>
    /// Opens the driver only to read universeCount and then closes it again; if the driver is
    /// already connected, it returns 0.
    /// </summary>
    public virtual int GetUniverseCount() {
        int count = 0;

        if (!IsConnected) {
            Open();
            count = universeCount;
            Close();
        }

        return count;
    }

    #endregion

    #region Interface

    protected void SetConnected(bool connected)
    {
        _connected = connected;
    }

    #endregion

    #region Properties

    public bool IsConnected
    {
        get
        {
            return _connected;
        }
    }

    #endregion
}

#endregion
