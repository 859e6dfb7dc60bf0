/*
 * P/Invoke declarations for the FTDI D2XX library, FTD2XX.dll. Device handles are passed as uint,
 * and every call returns an FtStatus code. The constants give the serial line settings, purge
 * masks and the list flag to pass to these calls. The drivers here call Open, Close, Write and
 * ListDevices.
 */
using System;
using System.Runtime.InteropServices;

class FtdiNative
{
    /// <summary>
    /// Line settings for SetDataCharacteristics: 8 data bits, 2 stop bits and no parity, the frame
    /// format DMX512 uses.
    /// </summary>
    internal const byte DataBits = 8;
    internal const byte StopBits = 2;
    internal const byte ParityNone = 0;
    internal const ushort FlowControlNone = 0;
    /// <summary>
    /// Masks for Purge; OR them together to clear both the receive and transmit buffers.
    /// </summary>
    internal const byte PurgeReceive = 1;
    internal const byte PurgeTransmit = 2;
    /// <summary>
    /// The high bit selects the count-only mode of ListDevices, where the first argument receives
    /// the number of devices and the second is unused.
    /// </summary>
    internal const uint ListNumberOnly = 0x80000000;

    /// <summary>
    /// deviceNumber is a zero-based index; on success, handle receives the value that the other
    /// calls take.
    /// </summary>
    [DllImport("FTD2XX.dll", EntryPoint = "FT_Open")]
    internal static extern FtStatus Open(uint deviceNumber, ref uint handle);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_Close")]
    internal static extern FtStatus Close(uint handle);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_Read")]
    internal static extern FtStatus Read(uint handle, IntPtr buffer, uint bytesToRead, ref uint bytesReturned);
    /// <summary>
    /// bytesWritten can come back lower than bytesToWrite, so callers compare the two.
    /// </summary>
    [DllImport("FTD2XX.dll", EntryPoint = "FT_Write")]
    internal static extern FtStatus Write(uint handle, IntPtr buffer, uint bytesToWrite, ref uint bytesWritten);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDataCharacteristics")]
    internal static extern FtStatus SetDataCharacteristics(uint handle, byte wordLength, byte stopBits, byte parity);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_SetFlowControl")]
    internal static extern FtStatus SetFlowControl(uint handle, char flowControl, byte xon, byte xoff);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_GetModemStatus")]
    internal static extern FtStatus GetModemStatus(uint handle, ref uint modemStatus);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_Purge")]
    internal static extern FtStatus Purge(uint handle, uint mask);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_ClrRts")]
    internal static extern FtStatus ClrRts(uint handle);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBreakOn")]
    internal static extern FtStatus SetBreakOn(uint handle);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_SetBreakOff")]
    internal static extern FtStatus SetBreakOff(uint handle);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_GetStatus")]
    internal static extern FtStatus GetStatus(uint handle, ref uint rxBytes, ref uint txBytes, ref uint eventStatus);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_ResetDevice")]
    internal static extern FtStatus ResetDevice(uint handle);
    [DllImport("FTD2XX.dll", EntryPoint = "FT_SetDivisor")]
    internal static extern FtStatus SetDivisor(uint handle, char divisor);
    /// <summary>
    /// The arguments are typed here for the count-only use, where the first receives a number.
    /// </summary>
    [DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices")]
    internal static extern FtStatus ListDevices(ref uint argument1, uint argument2, uint flags);

    /// <summary>
    /// Status codes returned by the functions above; 0 means success and any other value is a
    /// failure.
    /// </summary>
    internal enum FtStatus
    {
        Ok = 0,
        InvalidHandle = 1,
        DeviceNotFound = 2,
        DeviceNotOpened = 3,
        IoError = 4,
        InsufficientResources = 5,
        InvalidParameter = 6,
        InvalidBaudRate = 7,
        DeviceNotOpenedForErase = 8,
        DeviceNotOpenedForWrite = 9,
        FailedToWriteDevice = 10,
        EepromReadFailed = 11,
        EepromWriteFailed = 12,
        EepromEraseFailed = 13,
        EepromNotPresent = 14,
        EepromNotProgrammed = 15,
        InvalidArgs = 16,
        NotSupported = 17,
    }
}
