/*
 * Driver for a single projector. Opening maps a shared-memory region and reports exactly one
 * universe. The first Acquire creates one MonchaProjector, which is then shared and
 * reference-counted across callers. Close clears the universe count, closes the projector and
 * unmaps the memory.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

class StclDriver : DeviceDriver
{
    #region Member Variables

    private MonchaProjector projector;

    #endregion

    #region DLL Imports

    /// <summary>
    /// Loads the DLL from the drivers folder relative to the process's current directory and uses
    /// the stdcall convention.
    /// </summary>
    [DllImport(@".\drivers\stcldevices.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "OpenDll")]
    static extern int OpenDriverDll();
    [DllImport(@".\drivers\stcldevices.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CloseDll")]
    static extern void CloseDriverDll();
    [DllImport(@".\drivers\stcldevices.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateDeviceList")]
    static extern int CreateDeviceList(ref UInt16 Cnt);
    [DllImport(@".\drivers\stcldevices.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDeviceIdentifier")]
    static extern int GetDeviceIdentifier(UInt16 Num, ref StringBuilder TmpAr);
    [DllImport(@".\drivers\stcldevices.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SendFrame")]
    static extern int sendFrame(UInt32 ComPort, byte[] ptrFrame, UInt32 FrameSize, UInt32 FrameOption);
    [DllImport(@".\drivers\stcldevices.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SendBlank")]
    static extern int sendBlank(UInt32 ComPort, UInt16 BlankUniverse, UInt16 BlankOption);
    [DllImport(@".\drivers\stcldevices.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDeviceInfo")]
    static extern int GetDeviceInfo(UInt16 DevNum, StclDeviceInfo pInfo);

    #endregion
    
    #region Methods

    protected override void Open()
    {
        if (IsConnected)
            return;

        LumaxSharedMemory.MapResult result = LumaxSharedMemory.Map();
        // If mapping fails the driver stays disconnected, so Acquire returns null.
        if (result != LumaxSharedMemory.MapResult.Mapped)
            return;

        universeCount = 1;
        SetConnected(true);
    }

    public override void Close()
    {
        // The count is cleared even when the driver is not connected.
        universeCount = 0;

        if (!IsConnected)
            return;

        SetConnected(false);

        if (projector != null)
            projector.Close();

        LumaxSharedMemory.Unmap();
    }

    public override DeviceHandle Acquire(int portNumber)
    {
        Open();

        if (!IsConnected)
            return null;

        // portNumber is ignored, since there is only one universe. The projector is kept after
        // Close, so a later Acquire reuses the same instance and its count.
        if (projector == null)
            projector = new MonchaProjector();

        projector.RefCount++;
        return projector;
    }

    public override void Release(DeviceHandle handle)
    {
        // When handle is the projector that Acquire returned, this lowers its own count: 2 becomes
        // 1, and 1 becomes 0, which closes the driver.
        projector.RefCount = handle.RefCount - 1;

        if (projector.RefCount == 0)
            Close();
    }

    #endregion
}
