/*
 * Handle for one FTDI port that sends DMX frames as packets made of a start byte, a label, a
 * two-byte length sent low byte first, the data and an end byte. The constructor opens the device
 * and sends one all-zero 513-byte frame. Close signals the stop event, waits for the worker thread
 * if there is one, and closes the native handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using HI.Common.Configuration;

class DmxUsbProHandle : DeviceHandle, DmxDeviceHandle
{
    #region Constants

    private const int HeaderLength = 4;
    private const byte StartOfMessage = 126;
    private const byte EndOfMessage = 231;
    private const int SendDmxLabel = 6;
    private const byte LengthMask = 255;
    private const int LengthShift = 8;

    #endregion

    #region Member Variables

    private byte deviceIndex;
    private Thread worker;
    private uint handle;
    private byte[] buffer = new byte[513];
    private AutoResetEvent stopEvent = new AutoResetEvent(false);

    #endregion

    #region Constructors

    public DmxUsbProHandle(int portNumber) : base(portNumber)
    {
        // Ports are numbered from 1 while FTDI device indexes start at 0, so port 1 opens device
        // 0.
        deviceIndex = (byte)(portNumber - 1);
        OpenDevice();
        Array.Clear(buffer, 0, 513);
        Write(0, buffer);
    }

    #endregion

    #region Methods

    public override string Description
    {
        get
        {
            return DeviceHardware.DmxUsbPro.ToString();
        }
    }

    private void OpenDevice()
    {
        FtdiNative.Open(deviceIndex, ref handle);
    }

    public override void Close()
    {
        stopEvent.Set();
        if (worker != null)
            worker.Join();
        FtdiNative.Close(handle);
        handle = 0;
    }

    public void Write(int universe, byte[] data)
    {
        byte[] header = new byte[HeaderLength];
        header[0] = StartOfMessage;
        header[1] = SendDmxLabel;
        // Example: for 513 bytes (0x201), header[2] is 1 and header[3] is 2.
        header[2] = (byte)(data.Length & LengthMask);
        header[3] = (byte)(data.Length >> LengthShift);

        int written = Write(handle, header, HeaderLength);
        // A short write ends the packet early, so no data or end byte follows an incomplete
        // header.
        if (written != HeaderLength)
            return;

        written = Write(handle, data, data.Length);
        if (written != data.Length)
            return;

        Write(handle, new byte[] { EndOfMessage }, 1);
    }

    private int Write(uint deviceHandle, byte[] data, int length)
    {
        // The bytes are copied into unmanaged memory for the native call, and that memory is freed
        // afterwards; the result is the count the driver reports as written.
        IntPtr pointer = Marshal.AllocHGlobal(length);
        Marshal.Copy(data, 0, pointer, length);

        uint written = 0;
        FtdiNative.Write(deviceHandle, pointer, (uint)length, ref written);

        Marshal.FreeHGlobal(pointer);
        return (int)written;
    }

    #endregion
}
