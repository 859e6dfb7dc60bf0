/*
 * Drives one DMX universe through an FTDI device. A 512-byte buffer holds the channel values, and
 * a background thread resends it about every 25 ms while callers update it with Write. The
 * constructor opens the device at index ID - 1 and starts the thread, which sets up the port
 * before its first send. Close stops the thread and then closes the device.
 */
using System;
using System.Runtime.InteropServices;
using HI.Common.Configuration;
using System.Threading;

internal class DmxOutput : DeviceHandle, DmxDeviceHandle
{
    byte _id;
    byte[] _labels = new Byte[512];
    Thread _th;
    AutoResetEvent exitEvent = new AutoResetEvent(false);
    uint nDevice;

    public DmxOutput(int ID)
        : base(ID)
    {
        // Universe 1 maps to device index 0.
        _id = (byte) (ID - 1);

        System.Array.Clear(_labels, 0, 0x200);

        FtdiNative.Open(_id, ref nDevice);

        _th = new Thread(IntervalThreadProc);
        _th.IsBackground = true;
        _th.Start();
        Write(0, _labels);
    }

    /// <summary>
    /// DeviceFactory.Release looks up the driver under this name.
    /// </summary>
    public override string Description
    {
        get { return DeviceHardware.OpenDmx.ToString(); }
    }

    void InitializePort()
    {
        FtdiNative.ResetDevice(nDevice);
        FtdiNative.SetDivisor(nDevice, '\u000C');
        FtdiNative.SetDataCharacteristics(nDevice, FtdiNative.DataBits, FtdiNative.StopBits, FtdiNative.ParityNone);
        FtdiNative.SetFlowControl(nDevice, '\0', 0, 0);
        FtdiNative.ClrRts(nDevice);
        FtdiNative.Purge(nDevice, FtdiNative.PurgeTransmit);
        FtdiNative.Purge(nDevice, FtdiNative.PurgeReceive);
    }

    public override void Close()
    {
        exitEvent.Set();
        _th.Join();
        FtdiNative.Close(nDevice);
        nDevice = 0;
    }

    /// <summary>
    /// Copies buf into the channel buffer at offset under the same lock the sender holds, so a
    /// frame never goes out half updated. Offset plus buf.Length must not exceed 512, or BlockCopy
    /// throws.
    /// </summary>
    public void Write(int offset, byte[] buf)
    {
        lock (_labels)
        {
            Buffer.BlockCopy(buf, 0, _labels, offset, buf.Length);
        }
    }

    private void IntervalThreadProc()
    {
        InitializePort();
        // WaitOne returns false on each 25 ms timeout and true once Close signals exitEvent, which
        // ends the loop.
        while (!exitEvent.WaitOne(25))
        {
            // Each frame starts with a break, then the whole 512-byte buffer is written.
            FtdiNative.SetBreakOn(nDevice);
            FtdiNative.SetBreakOff(nDevice);
            lock (_labels)
            {
                WriteData(nDevice, _labels, _labels.Length);
            }
        }
    }

    private int WriteData(uint dev, byte[] data, int datalen)
    {
        // The bytes are copied to unmanaged memory for the native write, and the block is freed on
        // every call. The return value is the byte count the driver reported.
        IntPtr destination = Marshal.AllocHGlobal(datalen);
        Marshal.Copy(data, 0, destination, datalen);

        uint temp = 0;
        FtdiNative.Write(dev, destination, (uint)datalen, ref temp);
        Marshal.FreeHGlobal(destination);

        return (int)temp;
    }
}
