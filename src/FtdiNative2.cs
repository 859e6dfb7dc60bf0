using System.Runtime.InteropServices;

/// <summary>
/// Native access to the FTDI USB adapter
/// </summary>
class FtdiNative2
{
	private const uint FT_LIST_NUMBER_ONLY			= 0x80000000;
	public const ushort DefaultTimeout				= 4000;

	[DllImport("FTD2XX.dll", EntryPoint = "FT_Close")]
	private static extern unsafe int FT_Close(byte* pHandle);

	[DllImport("FTD2XX.dll", EntryPoint = "FT_CreateDeviceInfoList")]
	private static extern unsafe int FT_CreateDeviceInfoList(uint* pDevice);

	[DllImport("FTD2XX.dll", EntryPoint = "FT_GetDeviceInfoDetail")]
	private static extern unsafe int FT_GetDeviceInfoDetail(uint index, uint* pFlags, uint* pType, uint* pID, uint* pLocID, byte* pSerialNumber, byte* pDescription, byte** ppHandle);

	[DllImport("FTD2XX.dll", EntryPoint = "FT_ListDevices")]
	private static extern unsafe int FT_ListDevices(byte* pArg1, byte* pArg2, uint dwFlags);

	[DllImport("FTD2XX.dll", EntryPoint = "FT_Open")]
	private static extern unsafe int FT_Open(int deviceNumber, byte** ppHandle);

	[DllImport("FTD2XX.dll", EntryPoint = "FT_SetTimeouts")]
	private static extern unsafe int FT_SetTimeouts(byte* pHandle, uint readTimeoutMilliseconds, uint writeTimeoutMilliseconds);

	[DllImport("FTD2XX.dll", EntryPoint = "FT_Write")]
	private static extern unsafe int FT_Write(byte* pHandle, byte* pBuff, uint bytesToWrite, uint* pBytesWritten);


	/// <summary>
	/// Closes the device.
	/// </summary>
	public static unsafe void CloseDevice(byte* pHandle)
	{
		// The status from FT_Close is ignored.
		FT_Close(pHandle);
	}


	/// <summary>
	/// Open Device.
	/// </summary>
	public static unsafe byte* OpenDevice()
	{
		uint numDevs = 0;

		// How many devices are there?
		int stat = FT_CreateDeviceInfoList(&numDevs);
		if (stat != 0)
			return null;

		// Search the devices for the one with the expected id.
		uint pid;
		uint p;
		uint type;
		uint locId;
		uint index;
		byte* pHandle = null;

		// Loop exits with index equal to numDevs when no device matches, which the check below
		// relies on.
		for (index = 0; index < numDevs; index++)
		{
			// Buffers are sized for the serial number and description strings the driver writes
			// back for each device.
			byte[] serial = new byte[16];
			byte[] desc = new byte[64];

			fixed (byte* pSerial = serial,
						  pDesc = desc)
			{
				FT_GetDeviceInfoDetail(
					index,
					&p, &type, &pid, &locId, pSerial, pDesc, &pHandle);
			}

			// Each device reports a combined vendor and product id, vendor in the high 16 bits.
			if (pid == 0x0403B2B8)		// vid=0x0403(FTDI)
				break;		// found match
		}

		// if we didn't find a match then return null
		if (index == numDevs)
			return null;

		// on exit pHandle contains the correct handle value
		stat = FT_Open((int)index, &pHandle);
		if (stat != 0)
			return null;

		// Read and write timeouts are 10 seconds each; a failure returns null without closing the
		// opened handle.
		if (FT_SetTimeouts(pHandle, 10000, 10000) != 0)
			return null;
		
		return pHandle;
	}

	/// <summary>
	/// Write the data and check that all of it was written.
	/// </summary>
	public static unsafe bool WriteChecked(byte* pHandle, byte* pRotBits, uint sizeOfData)
	{
		uint byteWritten;
		if (FT_Write(pHandle, pRotBits, sizeOfData, &byteWritten) != 0)
			return false;
		
		if (byteWritten != sizeOfData)
			return false;

		return true;
	}

	private unsafe byte* m_pHandle = null;

	public FtdiNative2()
	{
	}

	private enum DeviceState : int
	{
		State0 = 0,
		State1 = 1,
		State2 = 2,
		State3 = 3,
		State4 = 4,
		State5 = 5,
		State6 = 6,
		State7 = 7,
		State8 = 8,
		State9 = 9,
		State10 = 10,
		State11 = 11,
		State12 = 12,
		State13 = 13,
		State14 = 14,
		State15 = 15,
		State16 = 16,
		State17 = 17,
		State18 = 18,
	}
}
