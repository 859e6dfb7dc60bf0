/*
 * Drives a 16-bit output value through the shared HID handle. The constructor opens the device and
 * sends four start-up commands. Write merges a bit field into the cached 16-bit state and sends
 * only the byte halves that changed. Close zeroes both halves and then releases the handle. Write
 * and Close hold the syncRoot monitor, so their command sequences cannot interleave.
 */
using System.Threading;

    internal class DeviceConnection : DeviceHandle, IChannelOutput
{
    /// <summary>
    /// Zero-based form of the port number given to the constructor.
    /// </summary>
    private byte portIndex;

    /// <summary>
    /// Last 16-bit value sent: the primary command carries the low byte and the secondary command
    /// the high byte. It starts at 0, which matches the zeroes the constructor sends.
    /// </summary>
    private ushort outputControlStage;

    private int CloseChannel(byte port)
    {
        return HidInterop.ReleaseDevice();
    }

    private int SendPrimary(byte port, byte value)
    {
        return HidInterop.SendPrimaryCommand(value);
    }

    private int SendSecondary(byte port, byte value)
    {
        return HidInterop.SendSecondaryCommand(value);
    }

    private int SendSetup(byte port, byte value, byte value2)
    {
        return HidInterop.SendSetupCommand(value, value2);
    }

    private int SendMode(byte port, byte value, byte value2)
    {
        return HidInterop.SendModeCommand(value, value2);
    }


    public DeviceConnection(int port) : base(port)
    {
        portIndex = (byte)(port - 1);
        try
        {
            HidInterop.OpenDevice(true);
            SendPrimary(portIndex, 0);
            SendSecondary(portIndex, 0);
            SendSetup(portIndex, 255, 255);
            SendMode(portIndex, 255, 255);
        }
        catch
        {

        }
    }

    public override string Description
    {
        get { return HI.Common.Configuration.DeviceHardware.USBMicro.ToString(); }
    }

    public override void Close()
    {
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(syncRoot, ref lockTaken); 
            SendPrimary(portIndex, 0);
            SendSecondary(portIndex, 0);
            CloseChannel(portIndex);
        }
        finally
        {
            if (lockTaken) System.Threading.Monitor.Exit(syncRoot);
        }
    }

    public void Write(int output, int size, uint data)
    {
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
            /* calculate 16-bit value out of single bits input */
            ushort calcMask = (ushort)((2 << size - 1) - 1);
            calcMask <<= output - 1;
            calcMask = (ushort)~calcMask;
            calcMask &= outputControlStage;

            ushort inData = (ushort)(data << (output - 1));
            inData |= calcMask;

            byte inData_LB = (byte)inData;
            byte inData_HB = (byte)(inData >> 8);

            ushort err = 0;

            byte ocsLB = (byte)outputControlStage;
            byte ocsHB = (byte)(outputControlStage >> 8);

            /* If values are different, update */
            if (ocsLB != inData_LB)
                if (SendPrimary(portIndex, inData_LB) != 0) err = ocsLB;

            if (ocsHB != inData_HB)
                if (SendSecondary(portIndex, inData_HB) != 0) 
                    err |= (ushort)(inData_HB << 8);

            // The new value is cached whatever the send calls returned, so the next Write compares
            // against it.
            outputControlStage = inData;
        }
        finally { if (lockTaken) System.Threading.Monitor.Exit(syncRoot); }
    }

}
