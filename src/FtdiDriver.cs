/*
 * Driver over FTDI devices that treats each attached device as one universe. It shares one
 * DmxUsbProHandle per port among callers by reference counting. Acquire opens the driver when
 * first needed. Release closes a handle when its count reaches zero and closes the driver once no
 * handles remain.
 */
using System.Collections.Generic;

class FtdiDriver : DeviceDriver
{
    #region Member Variables

    private Dictionary<int, DeviceHandle> handles = new Dictionary<int, DeviceHandle>();

    #endregion

    #region Methods

    protected override void Open()
    {
        if (IsConnected)
            return;

        try {
            uint DevCount = 0;
            // With this flag DevCount receives the device count.
            FtdiNative.FtStatus Status = FtdiNative.ListDevices(ref DevCount, 0, FtdiNative.ListNumberOnly);

            if (Status == FtdiNative.FtStatus.Ok) {
                universeCount = (int)DevCount;
            }

            // The driver counts as connected only for 1 to 254 devices; if the count call fails,
            // universeCount keeps its previous value.
            if ( (universeCount > 0) && (universeCount < 255) ) {
                SetConnected(true);
            }
        }
        catch { }
    }

    public override void Close()
    {
        if (!IsConnected)
            return;

        // Every stored handle is a DmxUsbProHandle, since Acquire creates no other kind.
        foreach (DmxUsbProHandle dev in handles.Values)
            dev.Close();
        handles.Clear();

        SetConnected(false);
    }

    public override DeviceHandle Acquire(int portNumber)
    {
        Open();
        if (!IsConnected)
            return null;

        // Ports run from 1 to universeCount: with 2 devices, ports 1 and 2 are valid, while 0 and
        // 3 return null.
        if (portNumber < 1 || portNumber > universeCount)
            return null;

        DeviceHandle handle;
        // A second Acquire of the same port returns the existing handle with its count raised
        // instead of opening the device again.
        if (!handles.TryGetValue(portNumber, out handle)) {
            handle = new DmxUsbProHandle(portNumber);
            handles.Add(portNumber, handle);
        }

        handle.RefCount++;
        return handle;
    }

    public override void Release(DeviceHandle handle)
    {
        handle.RefCount--;

        if (handle.RefCount != 0)
            return;

        handle.Close();
        handles.Remove(handle.Id);

        if (handles.Count == 0)
            Close();
    }

    #endregion
}
