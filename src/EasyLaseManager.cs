/*
 * Manages EasyLase laser cards through the native jmlaser library. Open asks the library for the
 * number of cards and counts the driver as connected when there is at least one. Acquire gives
 * each card id from 1 to that count one shared EasyLaseProjector with a reference count. Release
 * closes a projector when its count drops to zero, and the last release also closes the library.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class EasyLaseManager : DeviceDriver
{
    [DllImport(".\\drivers\\jmlaser.dll", EntryPoint = "EasyLaseGetCardNum", CallingConvention = CallingConvention.StdCall)]
    private static extern int EasyLaseGetCardNum();
    [DllImport(".\\drivers\\jmlaser.dll", EntryPoint = "EasyLaseClose", CallingConvention = CallingConvention.StdCall)]
    private static extern bool EasyLaseClose();

    protected override void Open()
    {
        if (IsConnected)
        {
            return;
        }

        // A failed native call, such as the library not loading, is swallowed and leaves the
        // driver disconnected, so Acquire returns null.
        try
        {
            universeCount = EasyLaseGetCardNum();
            if (universeCount > 0)
            {
                SetConnected(true);
            }
        }
        catch
        {
        }
    }

    public override DeviceHandle Acquire(int id)
    {
        this.Open();
        if (!IsConnected)
        {
            return null;
        }

        // Ids are 1-based card numbers: with two cards, ids 1 and 2 are accepted, and 0 or 3 get
        // null.
        if (id < 1 || id > universeCount)
        {
            return null;
        }

        DeviceHandle projector;
        if (!projectors.TryGetValue(id, out projector))
        {
            projector = new EasyLaseProjector(id);
            projectors.Add(id, projector);
        }

        projector.RefCount = projector.RefCount + 1;
        return projector;
    }

    public override void Release(DeviceHandle projector)
    {
        // The map entry is removed only when the count reaches zero, so every Acquire needs one
        // matching Release.
        projector.RefCount = projector.RefCount - 1;
        if (projector.RefCount == 0)
        {
            projector.Close();
            projectors.Remove(projector.Id);
            if (projectors.Count == 0)
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Closes the projectors before the library they depend on and removes their map entries.
    /// </summary>
    public override void Close()
    {
        if (!IsConnected)
        {
            return;
        }

        // Once the count is reset, a later Acquire accepts ids only after Open has queried the
        // card number again.
        universeCount = 0;
        foreach (EasyLaseProjector projector in projectors.Values)
        {
            projector.Close();
        }
        projectors.Clear();
        EasyLaseClose();
        SetConnected(false);
    }

    private Dictionary<int, DeviceHandle> projectors = new Dictionary<int, DeviceHandle>();
}
