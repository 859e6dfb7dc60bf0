/*
 * Keeps one DeviceConnection per port number, with a reference count on each. Acquire opens the
 * hardware lazily and hands out a shared handle. Release closes a handle when its count reaches
 * zero, and closes the whole pool when the last handle goes.
 */
using System.Collections.Generic;

    internal class DevicePool : DeviceDriver
{
    private int OpenHardware()
    {
        return HidInterop.OpenDevice(false);
    }

    private int QueryUniverseCount()
    {
        return HidInterop.TryOpenDefault();
    }

    protected override void Open()
    {
        if (IsConnected)
        {
            return;
        }
        try
        {
            if (OpenHardware() == 0)
            {
                universeCount = 0;
                return;
            }
            // TryOpenDefault probes again and returns 1 or 0, so at most one port exists. For
            // example, Acquire(1) can succeed, while Acquire(2) always returns null.
            universeCount = QueryUniverseCount();

            if (universeCount <= 0) {
                return;
            }
            else { 
                SetConnected(true);
              
            }
        }
        catch {/* NO DEVICE FOUND */ }
    }

    public override DeviceHandle Acquire(int portNumber)
    {
        Open();
        
        if (!IsConnected)
        {
            return default(DeviceHandle);
        }
        if (portNumber < 1 || portNumber > universeCount)
        {
            return default(DeviceHandle);
        }
        DeviceHandle device;
        // The first Acquire of a port builds the connection, which opens the device and sends its
        // start-up commands. Later calls reuse that connection.
        if (!devices.TryGetValue(portNumber, out device))
        {
            device = new DeviceConnection(portNumber);
            devices.Add(portNumber, device);
        }
        device.RefCount++;
        return device;
    }

    public override void Release(DeviceHandle handle)
    {
        // Each Acquire needs exactly one matching Release. The handle is closed and removed only
        // when its count drops to 0.
        handle.RefCount--;
        if (handle.RefCount != 0)
        {
            return;
        }
        handle.Close();
        devices.Remove(handle.Id);
        if (devices.Count != 0)
        {
            return;
        }
        Close();
    }

    public override void Close()
    {
        if (!IsConnected)
        {
            return;
        }
        // Closing each connection zeroes its outputs and releases the shared HID handle, and only
        // then is the pool marked as disconnected.
        universeCount = 0;
        foreach (DeviceConnection connection in devices.Values)
        {
            connection.Close();
        }
        devices.Clear();
        SetConnected(false);
    }

    private Dictionary<int, DeviceHandle> devices = new Dictionary<int, DeviceHandle>();
}
