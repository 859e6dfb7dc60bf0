/*
 * Declares the COM interop definitions for reading Windows Media content: profile and stream-list
 * interfaces, a synchronous reader, and the enums and structs their methods pass. Each interface
 * is bound by its GUID and derives only from IUnknown, so its methods must stay in native vtable
 * order. Reordering or removing a method shifts every later slot. The methods return void, so a
 * failing HRESULT surfaces as an exception rather than as a return code. Enum values are written
 * out explicitly so they match the native constants.
 */
namespace Spaghetti.Audio
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("96406BDB-2B2B-11d3-B36B-00C04F6108FF")]
    public interface IWMProfile
    {
        void GetVersion(out WMT_VERSION pdwVersion);

        /// <summary>
        /// pcchName carries the buffer capacity in characters on entry and the written length on
        /// return, so the StringBuilder must be created with at least that capacity.
        /// </summary>
        void GetName([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszName, [In, Out] ref uint pcchName);

        void SetName([In, MarshalAs(UnmanagedType.LPWStr)] string pwszName);

        void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszDescription, [In, Out] ref uint pcchDescription);

        void SetDescription([In, MarshalAs(UnmanagedType.LPWStr)] string pwszDescription);

        void GetStreamCount(out uint pcStreams);

        /// <summary>
        /// The argument is a position below GetStreamCount's result, while GetStreamByNumber takes
        /// a stream number, and the two need not match.
        /// </summary>
        void GetStream([In] uint dwStreamIndex, [MarshalAs(UnmanagedType.Interface)] out IWMStreamConfig ppConfig);

        void GetStreamByNumber([In] ushort wStreamNum, [MarshalAs(UnmanagedType.Interface)] out IWMStreamConfig ppConfig);

        void RemoveStream([In, MarshalAs(UnmanagedType.Interface)] IWMStreamConfig pConfig);

        void RemoveStreamByNumber([In] ushort wStreamNum);

        void AddStream([In, MarshalAs(UnmanagedType.Interface)] IWMStreamConfig pConfig);

        void ReconfigStream([In, MarshalAs(UnmanagedType.Interface)] IWMStreamConfig pConfig);

        /// <summary>
        /// The GUID is passed by reference only because the native parameter is a pointer; it is
        /// not written back.
        /// </summary>
        void CreateNewStream([In] ref Guid guidStreamType, [MarshalAs(UnmanagedType.Interface)] out IWMStreamConfig ppConfig);

        void GetMutualExclusionCount(out uint pcME);

        void GetMutualExclusion([In] uint dwMEIndex, [MarshalAs(UnmanagedType.Interface)] out IWMMutualExclusion ppME);

        void RemoveMutualExclusion([In, MarshalAs(UnmanagedType.Interface)] IWMMutualExclusion pME);

        void AddMutualExclusion([In, MarshalAs(UnmanagedType.Interface)] IWMMutualExclusion pME);

        void CreateNewMutualExclusion([MarshalAs(UnmanagedType.Interface)] out IWMMutualExclusion ppME);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("96406BDD-2B2B-11d3-B36B-00C04F6108FF")]
    public interface IWMStreamList
    {
        /// <summary>
        /// pcStreams gives the array length on entry and the number of entries filled on return.
        /// </summary>
        void GetStreams([Out, MarshalAs(UnmanagedType.LPArray)] ushort[] pwStreamNumArray, [In, Out] ref ushort pcStreams);

        void AddStream([In] ushort wStreamNum);

        void RemoveStream([In] ushort wStreamNum);
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9397F121-7705-4dc9-B049-98B698188414")]
    public interface IWMSyncReader
    {
        void Open([In, MarshalAs(UnmanagedType.LPWStr)] string pwszFilename);

        void Close();

        void SetRange([In] ulong cnsStartTime, [In] long cnsDuration);

        void SetRangeByFrame([In] ushort wStreamNum, [In] ulong qwFrameNumber, [In] long cFramesToRead);

        /// <summary>
        /// Returns one sample per call, with pwStreamNum naming its stream; the sample comes back
        /// as a COM buffer object that the caller holds a reference to.
        /// </summary>
        void GetNextSample([In] ushort wStreamNum, out INSSBuffer ppSample, out ulong pcnsSampleTime, out ulong pcnsDuration, out uint pdwFlags, out uint pdwOutputNum, out ushort pwStreamNum);

        /// <summary>
        /// SizeParamIndex = 0 makes cStreamCount the element count of both arrays, so they must be
        /// at least that long and are paired by position.
        /// </summary>
        void SetStreamsSelected([In] ushort cStreamCount, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] ushort[] pwStreamNumbers, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] WMT_STREAM_SELECTION[] pSelections);

        void GetStreamSelected([In] ushort wStreamNum, out WMT_STREAM_SELECTION pSelection);

        void SetReadStreamSamples([In] ushort wStreamNum, [In, MarshalAs(UnmanagedType.Bool)] bool fCompressed);

        void GetReadStreamSamples([In] ushort wStreamNum, [MarshalAs(UnmanagedType.Bool)] out bool pfCompressed);

        /// <summary>
        /// pValue is a raw pointer with no marshalling, so the caller allocates pcbLength bytes,
        /// and the count is updated on return.
        /// </summary>
        void GetOutputSetting([In] uint dwOutputNum, [In, MarshalAs(UnmanagedType.LPWStr)] string pszName, out WMT_ATTR_DATATYPE pType, IntPtr pValue, [In, Out] ref uint pcbLength);

        /// <summary>
        /// SizeParamIndex = 4 ties the marshalled length of the byte array to cbLength.
        /// </summary>
        void SetOutputSetting([In] uint dwOutputNum, [In, MarshalAs(UnmanagedType.LPWStr)] string pszName, [In] WMT_ATTR_DATATYPE Type, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] byte[] pValue, [In] uint cbLength);

        void GetOutputCount(out uint pcOutputs);

        void GetOutputProps([In] uint dwOutputNum, [MarshalAs(UnmanagedType.Interface)] out IWMOutputMediaProps ppOutput);

        void SetOutputProps([In] uint dwOutputNum, [In, MarshalAs(UnmanagedType.Interface)] IWMOutputMediaProps pOutput);

        void GetOutputFormatCount([In] uint dwOutputNum, out uint pcFormats);

        void GetOutputFormat([In] uint dwOutputNum, [In] uint dwFormatNum, [MarshalAs(UnmanagedType.Interface)] out IWMOutputMediaProps ppProps);

        void GetOutputNumberForStream([In] ushort wStreamNum, out uint pdwOutputNum);

        void GetStreamNumberForOutput([In] uint dwOutputNum, out ushort pwStreamNum);

        void GetMaxOutputSampleSize([In] uint dwOutput, out uint pcbMax);

        void GetMaxStreamSampleSize([In] ushort wStream, out uint pcbMax);

        /// <summary>
        /// Opens from a COM stream instead of a file name, as an alternative to Open.
        /// </summary>
        void OpenStream([In, MarshalAs(UnmanagedType.Interface)] IStream pStream);
    }

    public enum WMT_ATTR_DATATYPE
    {
        WMT_TYPE_DWORD = 0,
        WMT_TYPE_STRING = 1,
        WMT_TYPE_BINARY = 2,
        WMT_TYPE_BOOL = 3,
        WMT_TYPE_QWORD = 4,
        WMT_TYPE_WORD = 5,
        WMT_TYPE_GUID = 6,
    }

    public enum WMT_STORAGE_FORMAT
    {
        WMT_Storage_Format_MP3 = 0,
        WMT_Storage_Format_V1 = 1,
    }

    public enum WMT_STREAM_SELECTION
    {
        WMT_OFF = 0,
        WMT_CLEANPOINT_ONLY = 1,
        WMT_ON = 2,
    }

    public enum WMT_TRANSPORT_TYPE
    {
        WMT_Transport_Type_Unreliable = 0,
        WMT_Transport_Type_Reliable = 1,
    }

    public enum WMT_VERSION
    {
        /// <summary>
        /// The major version sits in the upper 16 bits; for example, 0x00090000 is 9 shifted left
        /// by 16, with the minor version zero.
        /// </summary>
        WMT_VER_4_0 = 0x00040000,
        WMT_VER_7_0 = 0x00070000,
        WMT_VER_8_0 = 0x00080000,
        WMT_VER_9_0 = 0x00090000,
    }

    /// <summary>
    /// The field order mirrors the native layout as a sequential struct. The Bool fields marshal as
    /// 4-byte integers, and pbFormat stays a raw pointer, so the cbFormat-byte format block must be
    /// read through it by the caller.
    /// </summary>
    public struct WM_MEDIA_TYPE
    {
        public Guid majortype;
        public Guid subtype;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bFixedSizeSamples;
        [MarshalAs(UnmanagedType.Bool)]
        public bool bTemporalCompression;
        public uint lSampleSize;
        public Guid formattype;
        public IntPtr pUnk;
        public uint cbFormat;
        public IntPtr pbFormat;
    }

    /// <summary>
    /// The Bool attribute makes fMandatory a 4-byte value so the native record size matches.
    /// </summary>
    public struct WM_STREAM_PRIORITY_RECORD
    {
        public ushort wStreamNumber;
        [MarshalAs(UnmanagedType.Bool)]
        public bool fMandatory;
    }

    /// <summary>
    /// The values follow the wave format tags for integer PCM and IEEE float samples.
    /// </summary>
    public enum WaveFormats
    {
        Pcm = 1,
        Float = 3,
    }
}
