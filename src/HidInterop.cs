/*
 * Wraps the Windows SetupAPI, HID and kernel file functions to find a HID device by its product
 * string and talk to it through one static handle. FindDevice walks the present HID interfaces,
 * opens each one, reads its strings and attributes, and keeps the first match open in hObj.
 * OpenDevice tries three product strings in turn. WriteReport puts report ID 0 in front of a
 * payload and writes it with WriteFile. The Send*Command methods build small command reports on
 * top of WriteReport and do nothing while hObj is Zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;

    internal class HidInterop
{
        /// <summary>
        /// Flags for SetupDiGetClassDevs. They limit the list to devices that are present now and
        /// make the GUID an interface class rather than a setup class.
        /// </summary>
        private const uint DIGCF_PRESENT = 0x02;
        private const uint DIGCF_DEVICEINTERFACE = 0x10;

        /// <summary>
        /// Gets the interface class GUID shared by all HID devices. FindDevice uses it both to list
        /// the devices and to enumerate them.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        internal static extern void HidD_GetHidGuid(ref System.Guid gHid);

        /// <summary>
        /// Returns a device information set for the class. FindDevice frees it with
        /// SetupDiDestroyDeviceInfoList.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SetupDiGetClassDevs(ref System.Guid ClassGuid,
                                                          [MarshalAs(UnmanagedType.LPTStr)] string Enumerator,
                                                          IntPtr parent,
                                                          UInt32 Flags);

        /// <summary>
        /// Fills oInterfaceData for the interface at dwIndex. It returns false once the index
        /// passes the last interface, which ends the FindDevice loop.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Boolean SetupDiEnumDeviceInterfaces(IntPtr lpDeviceInfoSet,
                                                             IntPtr nullKludge,
                                                             ref Guid lpGuid,
                                                             UInt32 dwIndex,
                                                             ref DeviceInterfaceData oInterfaceData);

        /// <summary>
        /// Copies the interface's device path into oDetailData. The caller must set that struct's
        /// Size field first.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Boolean SetupDiGetDeviceInterfaceDetail(IntPtr lpDeviceInfoSet,
                                                                 ref DeviceInterfaceData oInterfaceData,
                                                                 ref DeviceInterfaceDetail oDetailData,
                                                                 UInt32 nDeviceInterfaceDetailDataSize,
                                                                 out UInt32 nRequiredSize,
                                                                 IntPtr oSDD);

        /// <summary>
        /// Opens a device path like a file. On failure it returns INVALID_HANDLE_VALUE, which
        /// FindDevice tests as -1.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr CreateFile(String lpFileName,
                                           [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess,
                                           [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode,
                                           IntPtr lpSecurityAttributes,
                                           [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition,
                                           int dwFlagsAndAttributes,
                                           IntPtr hTemplateFile);

        [DllImport("kernel32", SetLastError = true)]
        internal static extern Boolean CloseHandle(IntPtr hObject);

        /// <summary>
        /// These string getters write a null-terminated wide string into the caller's buffer and
        /// return false when the device gives none.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern Boolean HidD_GetProductString(IntPtr HidDeviceObject, IntPtr Buffer, uint BufferLength);

        [DllImport("hid.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern Boolean HidD_GetManufacturerString(IntPtr HidDeviceObject, IntPtr Buffer, uint BufferLength);

        /// <summary>
        /// Reads the vendor, product and version ids into HidAttributes.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_GetAttributes(IntPtr HidDeviceObject, out HidAttributes Attributes);

        [DllImport("hid.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern Boolean HidD_GetSerialNumberString(IntPtr HidDeviceObject, IntPtr Buffer, uint BufferLength);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern Boolean SetupDiDestroyDeviceInfoList(IntPtr lpDeviceInfoSet);

        /// <summary>
        /// Every call here passes a null overlapped pointer, so the write is synchronous.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal static extern Boolean WriteFile(IntPtr hFile,
                                                 byte[] lpBuffer,
                                                 uint nNumberOfBytesToWrite,
                                                 out uint lpNumberOfBytesWritten,
                                                 IntPtr lpOverlapped);

        /// <summary>
        /// Mirrors SP_DEVICE_INTERFACE_DATA. Size must hold the marshaled struct size before each
        /// enumeration call.
        /// </summary>
        public struct DeviceInterfaceData
        {
            public uint Size;
            public System.Guid InterfaceClassGuid;
            public uint Flags;
            public IntPtr Reserved;
        }

        /// <summary>
        /// Mirrors SP_DEVINFO_DATA.
        /// </summary>
        public struct DeviceInfoData
        {
            public uint Size;
            public System.Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        /// <summary>
        /// Mirrors SP_DEVICE_INTERFACE_DETAIL_DATA, with the path stored inline up to 256
        /// characters. CharSet.Auto matches the Auto import of the detail call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DeviceInterfaceDetail
        {
            public uint Size;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string DevicePath;
        }

        /// <summary>
        /// Mirrors HIDD_ATTRIBUTES: a size field followed by vendor id, product id and version.
        /// </summary>
        internal struct HidAttributes
        {
            public Int32 Size;
            public UInt16 VendorId;
            public UInt16 ProductId;
            public UInt16 VersionNumber;
        }

        /// <summary>
        /// The single device handle shared by every method here, and so by all callers, where Zero
        /// means closed. FindDevice sets it to the matching device and CloseDevice clears it. The
        /// Send methods check it before writing.
        /// </summary>
        internal static IntPtr hObj = System.IntPtr.Zero;

        /// <summary>
        /// Returns true, with the device left open in hObj, when a present HID device passes every
        /// active filter. An empty string or zero id turns that filter off. Example: with "X" as
        /// the product name and "" as the manufacturer, a device whose product string is "X" is
        /// accepted whatever its manufacturer and ids.
        /// </summary>
        internal static bool FindDevice(string ProductName, string ManufacturerName, ushort VendorID = 0, ushort ProductID = 0, ushort VersionNumber = 0, string TargetSerialNumber = "")
        {
            var HidGuid = new Guid();
            Int32 Index = 0;
            Boolean bMatch = false;

            HidD_GetHidGuid(ref HidGuid);
            IntPtr hInfoSet = SetupDiGetClassDevs(ref HidGuid, null, System.IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);

            // A Zero set handle ends the search with no match.
            if( hInfoSet == System.IntPtr.Zero )
            {
                return false;
            }

            while (true)
            {
                DeviceInterfaceData oInterface = new DeviceInterfaceData();
                DeviceInterfaceDetail oDetail = new DeviceInterfaceDetail();
                // Size must be set on each new struct, or SetupDiEnumDeviceInterfaces fails.
                oInterface.Size = (uint)Marshal.SizeOf(oInterface);
                oDetail = new DeviceInterfaceDetail();

                bool Result = SetupDiEnumDeviceInterfaces(hInfoSet, System.IntPtr.Zero, ref HidGuid, (uint)Index, ref oInterface);

                if (Result == false) break;

                // The Size field gives the size of the fixed header, not of the whole struct, as
                // SetupAPI requires. That is 8 on 64-bit, and 4 plus one character on 32-bit (6
                // with Unicode).
                if ((IntPtr.Size == 8))
                    oDetail.Size = 8;
                else
                    oDetail.Size = (uint)(4 + Marshal.SystemDefaultCharSize);

                UInt32 nRequiredSize = 0;

                // If the detail read fails, the method throws, so the search ends with an
                // exception rather than false.
                Result = SetupDiGetDeviceInterfaceDetail(hInfoSet, ref oInterface, ref oDetail, 256, out nRequiredSize, System.IntPtr.Zero);
                if (Result == false)
                {
                    throw new Exception("DoesDeviceExist: get details");
                }

                System.String DeviceIdStr = oDetail.DevicePath;
                // create device
                hObj = CreateFile(DeviceIdStr, FileAccess.ReadWrite, FileShare.ReadWrite, System.IntPtr.Zero, FileMode.Open, 0, System.IntPtr.Zero);

                // When the open fails, this device is skipped and hObj is set to Zero.
                if(((int)hObj) != -1)
                {
                    string str_product = string.Empty;
                    string str_manufacturer = string.Empty; 
                    string str_serial = string.Empty;

                    // One 126-byte unmanaged buffer is reused for all three strings and freed
                    // before the attributes are read. A getter that fails leaves its string empty.
                    var descInfoPtr = Marshal.AllocHGlobal(126);
                    if (HidD_GetProductString(hObj, descInfoPtr, 126))
                    {
                        str_product = Marshal.PtrToStringAuto(descInfoPtr);
                    }

                    if (HidD_GetManufacturerString(hObj, descInfoPtr, 126))
                    {
                        str_manufacturer = Marshal.PtrToStringAuto(descInfoPtr);
                    }

                    str_serial = string.Empty;
                    if (HidD_GetSerialNumberString(hObj, descInfoPtr, 126))
                    {
                        str_serial = Marshal.PtrToStringAuto(descInfoPtr);
                    }
                    Marshal.FreeHGlobal(descInfoPtr);
                    HidAttributes Attributes = new HidAttributes();
                    ushort VendorId=0, ProductId=0, VerNumber=0;

                    if (HidD_GetAttributes(hObj, out Attributes ))
                    {
                        VendorId = Attributes.VendorId;
                        ProductId = Attributes.ProductId;
                        VerNumber = Attributes.VersionNumber;
                    }

                    // A device counts only if it reported at least one string or a nonzero id. So
                    // a device that gave nothing is never matched, even when every filter is off.
                    bMatch = str_product !=  string.Empty || str_manufacturer !=  string.Empty || VendorId != 0 || ProductId != 0 || VerNumber != 0 || str_serial !=  string.Empty;

                    // The filters below can only reject a device. An empty name or a zero id
                    // leaves bMatch as it is.
                    if (ProductName != String.Empty)
                        if (str_product != ProductName)
                            bMatch = false;

                    if (ManufacturerName != String.Empty)
                        if (str_manufacturer != ManufacturerName)
                            bMatch = false;

                    if (VendorID != 0)
                        if (VendorId != VendorID)
                            bMatch = false;

                    if (ProductID != 0)
                        if (ProductId != ProductID)
                            bMatch = false;

                    if (VersionNumber != 0)
                        if (VerNumber != VersionNumber)
                            bMatch = false;

                    // A rejected device's handle is closed here and hObj is cleared.
                    if(!bMatch)
                    {
                        CloseHandle(hObj);
                        hObj = System.IntPtr.Zero;
                    }
                }
                else
                    hObj = System.IntPtr.Zero;

                // Index moves on before the match test. On a match the loop stops with the device
                // still open in hObj.
                Index++;

                if (bMatch)
                    break;
            }

            // The information set is freed both after a match and after the enumeration runs out.
            SetupDiDestroyDeviceInfoList(hInfoSet);
            return bMatch;
        }

        /// <summary>
        /// DISPOSE
        /// </summary>
        internal static void CloseDevice()
        {
            // The guard makes a second close do nothing, and clearing hObj stops the Send methods
            // from writing.
            if (hObj != IntPtr.Zero)
            {
                CloseHandle(hObj);
                hObj = IntPtr.Zero;
            }
        }
        /// <summary>
        /// WRITE TO HID DEVICE
        /// </summary>
        internal static void WriteReport(byte[] buffer)
        {
            // Byte 0 of the report is the HID report ID, 0 here, and the payload follows it, so
            // the write length is the payload length plus one. For example, an 8-byte command goes
            // out as 9 bytes.
            byte[] ByteArray = new byte[256];

            // Input longer than 254 bytes throws before anything is written.
            if (buffer.Length > (256 - 2))
            {
                throw new Exception("maximum 254 bytes");
            }
            else
            {
                System.Buffer.BlockCopy(buffer, (int)0, ByteArray, (int)1, buffer.Length);
                ByteArray[0] = 0;

                UInt32 BytesWritten = 0;
                NativeOverlapped lpOverlapped = new NativeOverlapped();
                lpOverlapped.EventHandle = System.IntPtr.Zero;
                lpOverlapped.OffsetHigh = 0;
                lpOverlapped.OffsetLow = 0;
                // Writes through hObj, so the handle must already be open.
                WriteFile(hObj, ByteArray, (uint)(buffer.Length + 1), out BytesWritten, System.IntPtr.Zero);
            }
        }


        /// <summary>
        /// Tries the known product names in order and returns 1 on the first hit. With keepOpen
        /// false it only probes and closes again; with true the handle stays open in hObj.
        /// </summary>
        internal static int OpenDevice(bool keepOpen = false)
        {
            // The product strings are tried in a fixed order, with only the product-name filter
            // active. The first hit returns 1, and a handle opened by a rejected device was closed
            // along the way.
            var GlassVar = HidInterop.FindDevice(esConst.MOES_GLASS_DEVICE_PATH, "", 0, 0, 0, "");
            if(GlassVar)
            {
                if (!keepOpen)
                    HidInterop.CloseDevice();
                return 1;
            }

            var micro1 = HidInterop.FindDevice(esConst.HID_DEVICE_PATH_1v, "", 0, 0, 0, "");
            if (micro1)
            {
                if (!keepOpen) HidInterop.CloseDevice();
                return 1;
            }

            var micro2 = HidInterop.FindDevice(esConst.HID_DEVICE_PATH_2v, "", 0, 0, 0, "");
            if (micro2)
            {
                if (!keepOpen) HidInterop.CloseDevice();
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Probes with keepOpen false and returns 1 or 0. DevicePool takes this result as its
        /// universe count.
        /// </summary>
        internal static int TryOpenDefault()
        {
            return OpenDevice(false);
        }

        /// <summary>
        /// Closes the shared handle and always returns 0.
        /// </summary>
        internal static int ReleaseDevice()
        {
            CloseDevice();
            return 0;
        }

        /// <summary>
        /// Command 1 carries one byte, so the report written is 0, 1, the value, then zeroes. It
        /// writes only while hObj is open and returns 0 in both cases.
        /// </summary>
        internal static int SendPrimaryCommand(byte port)
        {
            bool b = hObj != IntPtr.Zero;
            if (b == true)
            {
                Byte[] arr = new Byte[8];

                arr[0] = 1;
                arr[1] = port;
                HidInterop.WriteReport(arr);
            }
            return 0;
        }
        /// <summary>
        /// Command 2 uses the same layout as command 1.
        /// </summary>
        internal static int SendSecondaryCommand(byte port)
        {
            bool b = hObj != IntPtr.Zero;
            if (b == true)
            {
                Byte[] arr = new Byte[8];

                arr[0] = 2;
                arr[1] = port;
                HidInterop.WriteReport(arr);
            }
            return 0;
        }
        /// <summary>
        /// Command 9 carries two bytes: the first argument goes at arr[1] and PL at arr[2].
        /// </summary>
        internal static int SendSetupCommand(byte port, byte PL)
        {
            bool b = hObj != IntPtr.Zero;
            if (b == true)
            {
                Byte[] arr = new Byte[8];

                arr[0] = (Byte)9;
                arr[1] = port;
                arr[2] = PL;
                HidInterop.WriteReport(arr);
            }
            return 0;
        }
        /// <summary>
        /// Command 10 uses the same two-byte layout as command 9.
        /// </summary>
        internal static int SendModeCommand(byte port, byte PL)
        {
            bool b = hObj != IntPtr.Zero;
            if (b == true)
            {
                Byte[] arr = new Byte[8];

                arr[0] = (Byte)10;
                arr[1] = port;
                arr[2] = PL;
                HidInterop.WriteReport(arr);
            }
            return 0;
        }

}
