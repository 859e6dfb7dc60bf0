/*
 * Manages the OpenDmx driver. Open checks whether the FTDI device at index 0 can be opened and, if
 * so, reports one universe. Acquire hands out one reference-counted DmxOutput per id, and
 * releasing the last handle closes the driver.
 */
using System.Collections.Generic;

internal class DriverHost : DeviceDriver
{
    protected override void Open()
    {
        if (IsConnected)
        {
            return;
        }

        try
        {
            uint handle = 0;
            // The probe closes the device again at once; DmxOutput opens it on its own.
            FtdiNative.FtStatus status = FtdiNative.Open(0u, ref handle);
            if (status == FtdiNative.FtStatus.Ok)
            {
                universeCount = 1;
                FtdiNative.Close(handle);
            }

            // If the probe fails, universeCount keeps its earlier value, so the driver connects
            // only when that value is already between 1 and 254.
            if (universeCount > 0 && universeCount < 255)
            {
                SetConnected(true);
            }
        }
        catch
        {
        }
    }

    public override void Close()
    {
        if (!IsConnected)
        {
            return;
        }

        SetConnected(false);
    }

    public override DeviceHandle Acquire(int id)
    {
        this.Open();
        if (!IsConnected)
        {
            return null;
        }

        // With one universe found, only id 1 passes.
        if (id < 1 || id > universeCount)
        {
            return null;
        }

        DeviceHandle handle;
        if (!handles.TryGetValue(id, out handle))
        {
            handle = new DmxOutput(id);
            handles.Add(id, handle);
        }

        handle.RefCount = handle.RefCount + 1;
        return handle;
    }

    public override void Release(DeviceHandle handle)
    {
        // The handle is closed and forgotten only when its count reaches zero, so other holders
        // keep using the same DmxOutput.
        handle.RefCount = handle.RefCount - 1;
        if (handle.RefCount == 0)
        {
            handle.Close();
            handles.Remove(handle.Id);
            if (handles.Count == 0)
            {
                Close();
            }
        }
    }

    private Dictionary<int, DeviceHandle> handles = new Dictionary<int, DeviceHandle>();
}
